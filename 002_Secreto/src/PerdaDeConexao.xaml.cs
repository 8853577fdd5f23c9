using System;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Plugin.Connectivity;


namespace Secreto
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PerdaDeConexao : ContentPage
    {
        public PerdaDeConexao()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Retry checks only for a connection; MainPage itself then probes whether the web service
        /// is reachable.
        /// </summary>
        async void Atualizar(System.Object sender, System.EventArgs e)
        {
            if (CrossConnectivity.Current.IsConnected)
            {
                // A new MainPage is pushed on top, so the earlier pages stay on the navigation
                // stack.
                await Navigation.PushAsync(new MainPage());
            }
            else
            {
                await DisplayAlert("Ainda sem Conexão", "Verifique sua Internet ou tente mais tarde.", "OK");
            }
        }
    }
}
