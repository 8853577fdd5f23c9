/*
 * Android activity that starts Xamarin.Forms on itself and then shows a new App.
 */
using Android.App;
using Android.Content.PM;
using Android.OS;

namespace Secreto.Droid
{
    /// <summary>
    /// For the listed changes, such as rotation or screen resizing, Android keeps the activity, so
    /// OnCreate does not build a second App.
    /// </summary>
    [Activity(Label = "Secreto", Theme = "@style/MainTheme",
    ConfigurationChanges = ConfigChanges.Orientation | ConfigChanges.ScreenLayout | ConfigChanges.UiMode | ConfigChanges.ScreenSize | ConfigChanges.SmallestScreenSize)]
    public class MainActivity : global::Xamarin.Forms.Platform.Android.FormsAppCompatActivity
    {
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            global::Xamarin.Forms.Forms.Init(this, savedInstanceState);
            LoadApplication(new App());
        }
    }
}
