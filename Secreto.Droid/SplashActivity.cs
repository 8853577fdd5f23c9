/*
 * Launcher screen that starts the mobile ads SDK and then opens MainActivity.
 */
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Gms.Ads;
using Android.OS;

namespace Secreto.Droid
{
    /// <summary>
    /// NoHistory drops this screen from the back stack, so Back from MainActivity does not return
    /// here, and the listed configuration changes do not recreate the activity or rerun OnCreate.
    /// </summary>
    [Activity(MainLauncher = true, NoHistory = true, Theme = "@style/SplashTheme",
    ConfigurationChanges = ConfigChanges.Orientation | ConfigChanges.ScreenLayout | ConfigChanges.UiMode | ConfigChanges.ScreenSize | ConfigChanges.SmallestScreenSize)]
    public class SplashActivity : Activity
    {
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            MobileAds.Initialize(ApplicationContext);
            StartActivity(new Intent(Application.Context, typeof(MainActivity)));
        }
    }
}
