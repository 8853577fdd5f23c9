/*
 * Warning page that MainPage pushes when the network or the web app's host is unreachable. Its
 * Atualizar handler checks only the device's connection: it pops back if one exists and otherwise
 * shows an alert.
 */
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

        async void Atualizar(System.Object sender, System.EventArgs e)
        {
            if (CrossConnectivity.Current.IsConnected)
            {
                // Returns to the MainPage below, which checks the web app again as it appears.
                await Navigation.PopAsync();
            }
            else
            {
                // The page stays on the stack, so the user can retry.
                await DisplayAlert("Ainda sem Conexão", "Verifique sua Internet ou tente mais tarde.", "OK");
            }
        }
    }
}
