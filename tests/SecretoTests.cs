/*
 * xUnit tests that launch the app through SplashActivity, as the device does, then check the page
 * stack, the web view's address and what the app prints. Console output is captured in a
 * StringWriter, and the ad and share stubs write their results there. A listener on loopback port
 * 80 makes TCP connections to this machine succeed. Tests that skip it see the app fail to
 * connect. Waits poll a condition instead of sleeping a fixed time, and stored preferences carry
 * over from one launch to the next.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Threading;
using Plugin.Connectivity;
using Plugin.Connectivity.Abstractions;
using Secreto;
using Secreto.Droid;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xunit;
using Contexto = Android.App.Application;

// Forms keeps its state per process, so every test stays in this one class.
public class SecretoTests : IDisposable
{
    /// <summary>
    /// xUnit makes a new instance for each test, so each test starts with an empty writer and sees
    /// only its own output.
    /// </summary>
    readonly StringWriter saida = new StringWriter();
    TcpListener servidor;

    public SecretoTests() => Console.SetOut(saida);

    /// <summary>
    /// Stopping the listener frees port 80, so the next test can bind it again.
    /// </summary>
    public void Dispose() => servidor?.Stop();

    void Servidor()
    {
        servidor = new TcpListener(IPAddress.Loopback, 80);
        servidor.Start();
    }

    // Starts the app as the device does, through SplashActivity.
    static NavigationPage Lancar()
    {
        Contexto.Context.StartActivity(new Android.Content.Intent(Contexto.Context, typeof(SplashActivity)));
        return (NavigationPage)Application.Current.MainPage;
    }

    static void Esperar(Func<bool> condicao)
    {
        // Polls at most 100 times, 50 ms apart, for about five seconds. On timeout it returns
        // without failing, and the assert that follows reports the problem.
        for (var i = 0; i < 100 && !condicao(); i++)
            Thread.Sleep(50);
    }

    static WebView Browser(Page pagina) => pagina.FindByName<WebView>("browser");

    /// <summary>
    /// Raises the Navigating event that a web view sends before it leaves a page. The caller reads
    /// Cancel to learn whether a handler stopped the navigation.
    /// </summary>
    static WebNavigatingEventArgs Navegar(WebView browser, string url)
    {
        var navegando = new WebNavigatingEventArgs(WebNavigationEvent.NewPage, browser.Source, url);
        ((IWebViewController)browser).SendNavigating(navegando);
        return navegando;
    }

    // The network change as the device reports it to the app.
    static void MudarConexao(bool conectado) =>
        (typeof(ConnectivityImplementation).GetField("ConnectivityChanged", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(CrossConnectivity.Current)
            as EventHandler<ConnectivityChangedEventArgs>)?.Invoke(CrossConnectivity.Current, new ConnectivityChangedEventArgs { IsConnected = conectado });

    [Fact]
    public void Lancamento_MostraMainPageEOAnuncio()
    {
        Assert.IsType<MainPage>(Lancar().RootPage);
        // The interstitial stub prints the ad unit id when the ad is shown, so finding it shows
        // the launch loaded and showed the ad.
        Assert.Contains("ca-app-pub-XXXXXXXXXXXXXXXX/XXXXXXXXXX", saida.ToString());
    }

    [Fact]
    public void WebApp_CarregaComIdVersaoEIdioma()
    {
        Servidor();
        var pagina = Lancar().RootPage;
        Esperar(() => Browser(pagina).Source != null);
        // The expected address is built from the same stored id, version and UI language the app
        // reads, so it holds on any machine or culture.
        Assert.Equal("https://webapp.example?id=" + Preferences.Get("my_deviceId", null) + "&vrs=" + AppInfo.VersionString
            + "&lng=" + CultureInfo.CurrentUICulture.TwoLetterISOLanguageName, ((UrlWebViewSource)Browser(pagina).Source).Url);
        // A single page means no connection warning was pushed while the server was reachable.
        Assert.Single(pagina.Navigation.NavigationStack);
    }

    [Fact]
    public void SemServidor_MostraAviso()
    {
        var navegacao = Lancar();
        Esperar(() => navegacao.CurrentPage is PerdaDeConexao);
        Assert.IsType<PerdaDeConexao>(navegacao.CurrentPage);
    }

    [Fact]
    public void ConexaoPerdida_MostraUmAviso()
    {
        Servidor();
        var navegacao = Lancar();
        Esperar(() => Browser(navegacao.RootPage).Source != null);
        MudarConexao(false);
        Esperar(() => navegacao.CurrentPage is PerdaDeConexao);
        Assert.IsType<PerdaDeConexao>(navegacao.CurrentPage);
        // A second loss report must not push another warning, so the stack stays at the main page
        // plus one warning, a count of 2.
        MudarConexao(false);
        Assert.Equal(2, navegacao.Navigation.NavigationStack.Count);
    }

    [Fact]
    public void IdDoAparelho_OMesmoEmCadaLancamentoEBrancoSubstituido()
    {
        var id = ((MainPage)Lancar().RootPage).deviceId;
        // The preferences stub keeps the id in a file, so a second launch reads back the same
        // value.
        Assert.Equal(id, ((MainPage)Lancar().RootPage).deviceId);
        // A stored id of only whitespace must be replaced by a new GUID, which is then saved.
        Preferences.Set("my_deviceId", " ");
        var novo = ((MainPage)Lancar().RootPage).deviceId;
        Assert.True(Guid.TryParse(novo, out _));
        Assert.Equal(novo, Preferences.Get("my_deviceId", null));
    }

    [Fact]
    public void Atualizar_VoltaAMainPageQueCarregaOWebApp()
    {
        var navegacao = Lancar();
        Esperar(() => navegacao.CurrentPage is PerdaDeConexao);
        // The listener starts only after the warning is showing, so only the retry from Atualizar
        // can reach it.
        Servidor();
        ((IButtonController)navegacao.CurrentPage.Descendants().OfType<Button>().Single(b => b.Text == "Atualizar")).SendClicked();
        Esperar(() => Browser(navegacao.RootPage).Source != null);
        Assert.NotNull(Browser(navegacao.RootPage).Source);
        // After a successful retry the warning page is gone, leaving only the main page.
        Assert.Single(navegacao.Navigation.NavigationStack);
    }

    [Fact]
    public void Compartilhar_CancelaANavegacaoECompartilhaOTexto()
    {
        var browser = Browser(Lancar().RootPage);
        // A compartilhar link is cancelled. The Share stub prints "title: text", so ": Ola"
        // followed by a newline shows that the txt value was shared.
        Assert.True(Navegar(browser, "https://webapp.example/compartilhar?txt=Ola").Cancel);
        Assert.Contains(": Ola" + Environment.NewLine, saida.ToString());
        // Other addresses on the same host are not cancelled.
        Assert.False(Navegar(browser, "https://webapp.example/outra").Cancel);
    }
}
