// Stand-in for the Android device (Mono.Android), Google Mobile Ads and Xamarin.Forms' Android
// platform: only what the app's code calls; the screen is standard output.
using System;
using System.Threading;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace Android.Content
{
    /// <summary>
    /// StartActivity here builds the activity and runs its OnCreate on the caller's thread before
    /// returning. On Android the call returns first and OnCreate runs later on the UI thread.
    /// </summary>
    public class Context
    {
        /// <summary>The OS's part: creates the activity that the intent names and runs its OnCreate.</summary>
        public void StartActivity(Intent intent) => ((App.Activity)Activator.CreateInstance(intent.Type)).OnCreate(null);
    }

    public class Intent
    {
        public Intent(Context context, Type type) => Type = type;

        public Type Type { get; }
    }
}

namespace Android.Content.PM
{
    [Flags]
    public enum ConfigChanges { Orientation = 0x80, ScreenLayout = 0x100, UiMode = 0x200, ScreenSize = 0x400, SmallestScreenSize = 0x800 }
}

namespace Android.OS
{
    public class Bundle { }
}

namespace Android.Runtime
{
    public static class ResourceIdManager
    {
        public static void UpdateIdValues() { }
    }

    [AttributeUsage(AttributeTargets.Assembly)]
    public class ResourceDesignerAttribute : Attribute
    {
        public ResourceDesignerAttribute(string fullName) { }

        public bool IsApplication { get; set; }
    }
}

namespace Android.App
{
    public class Application : Content.Context
    {
        public static Content.Context Context { get; } = new Application();
    }

    public class Activity : Content.Context
    {
        public Content.Context ApplicationContext => Application.Context;

        protected internal virtual void OnCreate(OS.Bundle savedInstanceState) { }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public class ActivityAttribute : Attribute
    {
        public string Label { get; set; }
        public bool MainLauncher { get; set; }
        public bool NoHistory { get; set; }
        public string Theme { get; set; }
        public Content.PM.ConfigChanges ConfigurationChanges { get; set; }
    }
}

namespace Android.Gms.Ads
{
    /// <summary>Ad service stand-in: there is nothing to initialize.</summary>
    public static class MobileAds
    {
        public static void Initialize(Content.Context context) { }
    }
}

namespace Xamarin.Forms
{
    public static class Forms
    {
        public static bool IsInitialized { get; private set; }

        public static void Init(Android.Content.Context activity, Android.OS.Bundle bundle)
        {
            if (IsInitialized)
                return;
            IsInitialized = true;
            var plataforma = new Platform.Android.Plataforma();
            Device.PlatformServices = plataforma;
            DependencyService.RegisterSingleton<ISystemResourcesProvider>(plataforma);
            MessagingCenter.Subscribe<Page, AlertArguments>(plataforma, Page.AlertSignalName, (pagina, alerta) =>
            {
                Console.WriteLine($"{alerta.Title}: {alerta.Message} [{alerta.Cancel}]");
                // Every alert is printed and answered false at once. No dialog is shown and
                // nothing waits for the user, unlike the Android platform.
                alerta.SetResult(false);
            });
        }
    }
}

namespace Xamarin.Forms.Platform.Android
{
    public class FormsAppCompatActivity : global::Android.App.Activity
    {
        Page visivel;

        /// <summary>Shows the main page as a renderer would: the page on top appears, the one it covers disappears.</summary>
        public void LoadApplication(Application application)
        {
            if (application.MainPage is NavigationPage navegacao)
            {
                navegacao.Pushed += (s, e) => Mostrar(e.Page);
                navegacao.Popped += (s, e) => Mostrar(navegacao.CurrentPage);
                Mostrar(navegacao.CurrentPage);
            }
            else
                Mostrar(application.MainPage);
        }

        void Mostrar(Page pagina)
        {
            visivel?.SendDisappearing();
            visivel = pagina;
            pagina.IsPlatformEnabled = true;
            pagina.SendAppearing();
        }
    }

    class Plataforma : IPlatformServices, ISystemResourcesProvider
    {
        static readonly double[] tamanhos = { 14, 12, 14, 16, 22, 14, 96, 20, 16, 12 };

        public bool IsInvokeRequired => false;
        public OSAppTheme RequestedTheme => OSAppTheme.Light;
        public string RuntimePlatform => Device.Android;
        /// <summary>
        /// The action runs at once on the calling thread. Android instead posts it to the UI
        /// thread's queue.
        /// </summary>
        public void BeginInvokeOnMainThread(Action action) => action();
        public System.Reflection.Assembly[] GetAssemblies() => AppDomain.CurrentDomain.GetAssemblies();
        public double GetNamedSize(NamedSize size, Type targetElementType, bool useOldSizes) => tamanhos[(int)size];
        public IResourceDictionary GetSystemResources() => new ResourceDictionary();

        /// <summary>
        /// The callback runs on a thread-pool thread. Android runs timer callbacks on the UI
        /// thread.
        /// </summary>
        public void StartTimer(TimeSpan interval, Func<bool> callback) =>
            Task.Run(async () => { do await Task.Delay(interval); while (callback()); });

        public Ticker CreateTicker() => throw new NotSupportedException();
        public string GetHash(string input) => throw new NotSupportedException();
        public string GetMD5Hash(string input) => throw new NotSupportedException();
        public Color GetNamedColor(string name) => throw new NotSupportedException();
        public Task<System.IO.Stream> GetStreamAsync(Uri uri, CancellationToken cancellationToken) => throw new NotSupportedException();
        public IIsolatedStorageFile GetUserStoreForApplication() => throw new NotSupportedException();
        public void OpenUriAction(Uri uri) => throw new NotSupportedException();
        public void QuitApplication() => throw new NotSupportedException();
        public SizeRequest GetNativeSize(VisualElement view, double widthConstraint, double heightConstraint) => throw new NotSupportedException();
    }
}
