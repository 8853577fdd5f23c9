// Stand-in for the Android device's launcher and touch screen: it starts the MainLauncher
// activity, prints the screen and relays typed commands (back, tap TEXT, link URL).
using System;
using System.Linq;
using System.Threading;
using Secreto;
using Secreto.Droid;
using Xamarin.Forms;
using Contexto = Android.App.Application;

Contexto.Context.StartActivity(new Android.Content.Intent(Contexto.Context, typeof(SplashActivity)));
for (var comando = ""; comando != null; comando = Console.ReadLine())
{
    var navegacao = (NavigationPage)Application.Current.MainPage;
    var browser = (navegacao.CurrentPage as MainPage)?.FindByName<WebView>("browser");
    if (comando == "back" && !navegacao.SendBackButtonPressed())
        return;
    // A tap on text that no button shows makes First throw, which ends the program, while a touch
    // on an empty spot of a real screen does nothing.
    if (comando.StartsWith("tap "))
        ((IButtonController)navegacao.CurrentPage.Descendants().OfType<Button>().First(b => b.Text == comando.Substring(4))).SendClicked();
    if (comando.StartsWith("link ") && browser != null)
    {
        var navegando = new WebNavigatingEventArgs(WebNavigationEvent.NewPage, browser.Source, comando.Substring(5));
        ((IWebViewController)browser).SendNavigating(navegando);
        if (!navegando.Cancel)
            browser.Source = navegando.Url;
    }
    Thread.Sleep(1000);
    Console.WriteLine("tela: " + string.Join(" > ", navegacao.Navigation.NavigationStack.Select(p => p.GetType().Name)));
    if (navegacao.CurrentPage is MainPage topo)
        Console.WriteLine("web: " + (topo.FindByName<WebView>("browser").Source as UrlWebViewSource)?.Url);
}
