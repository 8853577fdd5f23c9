/*
 * Hosts the web app in a WebView. When the page appears, and on each connectivity change, it
 * checks both the network and the web app's host, and pushes PerdaDeConexao if either is
 * unavailable. Otherwise it loads the web app, passing this install's device id, the app version
 * and the UI language. The bSet flag, shared by both paths, limits that load to the first success.
 * Navigations to share URLs are cancelled and their text is sent to the system share sheet, while
 * interstitial ads are requested at startup and every five minutes and shown as soon as each one
 * loads.
 */
using System;
using System.Globalization;
using System.Net.Http;
using System.Threading.Tasks;
using Plugin.Connectivity;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Xamarin.Forms.PlatformConfiguration;
using Xamarin.Forms.PlatformConfiguration.AndroidSpecific;
using Xamarin.Forms.PlatformConfiguration.iOSSpecific;
using MarcTron.Plugin;
using System.Runtime.InteropServices;

namespace Secreto
{
    public partial class MainPage : ContentPage
    {
        /// <summary>
        /// Version string sent to the web app as the vrs parameter.
        /// </summary>
        string versionapp;
        string id = string.Empty;
        /// <summary>
        /// Becomes true once the web app source is assigned, so later appearances or reconnections
        /// leave the user where they are instead of reloading.
        /// </summary>
        bool bSet;
        public bool initCapt { get; private set; }
        bool backButtonBlocked = false;
        public string deviceId { get; private set; }
        public int NavigationStackCount { get; private set; }
        public MainPage()
        {
            InitializeComponent();

            //Ads
            // The ad service is shared by every page, so its handler is added once.
            CrossMTAdmob.Current.OnInterstitialLoaded -= MostrarAnuncio;
            CrossMTAdmob.Current.OnInterstitialLoaded += MostrarAnuncio;
            // First ad request; when it loads, MostrarAnuncio shows it.
            CrossMTAdmob.Current.LoadInterstitial("ca-app-pub-XXXXXXXXXXXXXXXX/XXXXXXXXXX");
              


            // Kept in Preferences so the same id survives restarts; on the first run it is empty.
            deviceId = Preferences.Get("my_deviceId", string.Empty);
            
            if (String.IsNullOrWhiteSpace(deviceId))
            {
                deviceId = Guid.NewGuid().ToString();
                Preferences.Set("my_deviceId", deviceId);
            }

            // interstitial Timer, one for the whole app
            if (!timerAnuncio)
            {
                timerAnuncio = true;
                // Returning true keeps the timer repeating, so every five minutes another
                // interstitial is requested and shown once it loads.
                Device.StartTimer(TimeSpan.FromMinutes(5), () =>
                {
                    CrossMTAdmob.Current.LoadInterstitial("ca-app-pub-XXXXXXXXXXXXXXXX/XXXXXXXXXX");
                    return (true);
                });
            }
       
            versionapp = AppInfo.VersionString;
            
        }

        protected override async void OnAppearing()
        {
            base.OnAppearing();
            //Verifica Internet
            // Only while the page is on screen: OnDisappearing stops listening.
            CrossConnectivity.Current.ConnectivityChanged += Current_ConnectivityChanged;
            NavigationStackCount = Navigation.NavigationStack.Count;
            
            // With no network at all the warning page is pushed without probing the host.
            if (!CrossConnectivity.Current.IsConnected)
            {
                await Navigation.PushAsync(new PerdaDeConexao());
            }
            else
            {
                // Probes port 80 with a 5000 ms timeout; a working network whose host does not
                // answer also gets the warning page.
                if (await CrossConnectivity.Current.IsRemoteReachable("webapp.example", 80, 5000) == true)
                {
                    // For example, id abc, version 1.2 and a Portuguese UI give the query
                    // id=abc&vrs=1.2&lng=pt.
                    if (bSet == false)
                    {
                        bSet = true;
                        // Direciona para WEB App
                        browser.Source = "https://webapp.example?id=" + deviceId + "&vrs=" + versionapp + "&lng=" + CultureInfo.CurrentUICulture.TwoLetterISOLanguageName;
                    }


                }
                else
                {
                    await Navigation.PushAsync(new PerdaDeConexao());
                }
            }
            
            
        }
        /// <summary>
        /// Repeats the OnAppearing checks on each connectivity change while the page is subscribed.
        /// </summary>
        async void Current_ConnectivityChanged(object sender, Plugin.Connectivity.Abstractions.ConnectivityChangedEventArgs e)
        {
            if (!e.IsConnected)
            {
                // The warning page covers this one, which then stops listening, so it is pushed once.
                await Navigation.PushAsync(new PerdaDeConexao());
            }
            else
            {
                if (await CrossConnectivity.Current.IsRemoteReachable("webapp.example", 80, 5000) == true)
                {
                    if (bSet == false)
                    {
                        bSet = true;
                        // Direciona para WEB App
                        browser.Source = "https://webapp.example?id=" + deviceId + "&vrs=" + versionapp + "&lng=" + CultureInfo.CurrentUICulture.TwoLetterISOLanguageName;
                    }


                }
                else
                {
                    await Navigation.PushAsync(new PerdaDeConexao());
                }
            }

        }

        protected override bool OnBackButtonPressed()
        {
            // While blocked, Back loads the web app's menu path and returns true, which consumes
            // the press; otherwise default handling pops the page.
            if (backButtonBlocked)
            {
                browser.Source= "https://webapp.example/mnudrh";

                return true;
            }
            else
            {
                return base.OnBackButtonPressed();
            }
        }

        protected override void OnDisappearing()
        {
            // Matches the += in OnAppearing; each appearance subscribes again, so without this the
            // handler would run once more per change.
            CrossConnectivity.Current.ConnectivityChanged -= Current_ConnectivityChanged;
        }


        private async void browser_Navigating(object sender, WebNavigatingEventArgs e)
        {
            int IndexTxt = 0;
            string sText = "";


            // Contains matches anywhere in the URL, query included.
            if (e.Url.Contains("compartilhar")) // usado para compartilhar o texto enviado pela página
            {
                // Set first so the WebView never loads the share URL, even when there is no text.
                e.Cancel = true;

                // Without "?txt=" there is no text, and nothing is shared.
                IndexTxt = e.Url.IndexOf("?txt=");
                if (IndexTxt < 0)
                    return;
                // Adding 5 skips the length of "?txt=", so ".../compartilhar?txt=Ola" shares
                // "Ola".
                sText = e.Url.Substring(IndexTxt + 5);

                await CompartilharMensagem(sText);
            }
            
        }

        /// <summary>
        /// Opens the platform share sheet titled "Compartilhar" with the given text.
        /// </summary>
        public async Task CompartilharMensagem(String mensagem)
        {

            await Share.RequestAsync(new ShareTextRequest
            {
                Text = mensagem,
                Title = "Compartilhar"
            });

        }

        /// <summary>
        /// Static, so that the -= and += in the constructor refer to the same delegate on every
        /// MainPage instance.
        /// </summary>
        static void MostrarAnuncio(object sender, EventArgs e)
        {
            CrossMTAdmob.Current.ShowInterstitial();
        }

        public class Ticket
        {
            public string name;
            public string content;
            public int itilcategories_id;
        }

        /// <summary>
        /// Static, so that it is shared by all instances and guards the single timer.
        /// </summary>
        static bool timerAnuncio;
        bool iniCapt;
        bool exibindoMsg;

        string _codigoCapturado;
        
    }
    
}
