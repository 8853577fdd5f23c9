// Stand-in for the ad service (Plugin.MtAdmob): no ads are fetched; the members that the app calls.
using System;
using Xamarin.Forms;

namespace MarcTron.Plugin
{
    public static class CrossMTAdmob
    {
        public static MTAdmobImplementation Current { get; } = new MTAdmobImplementation();
    }

    public class MTAdmobImplementation
    {
        string anuncio;

        public event EventHandler OnInterstitialLoaded;

        public void LoadInterstitial(string adUnitId)
        {
            anuncio = adUnitId;
            OnInterstitialLoaded?.Invoke(this, EventArgs.Empty);
        }

        public void ShowInterstitial() => Console.WriteLine("Anúncio intersticial: " + anuncio);
    }
}

namespace MarcTron.Plugin.Controls
{
    /// <summary>The banner: a view that holds its ad unit id.</summary>
    public class MTAdView : View
    {
        public static readonly BindableProperty AdsIdProperty = BindableProperty.Create(nameof(AdsId), typeof(string), typeof(MTAdView));

        public string AdsId
        {
            get => (string)GetValue(AdsIdProperty);
            set => SetValue(AdsIdProperty, value);
        }
    }
}
