using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Threading;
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
    readonly StringWriter saida = new StringWriter();
    TcpListener servidor;

    public SecretoTests() => Console.SetOut(saida);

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
        for (var i = 0; i < 100 && !condicao(); i++)
            Thread.Sleep(50);
    }

    static WebView Browser(Page pagina) => pagina.FindByName<WebView>("browser");

    static WebNavigatingEventArgs Navegar(WebView browser, string url)
    {
        var navegando = new WebNavigatingEventArgs(WebNavigationEvent.NewPage, browser.Source, url);
        ((IWebViewController)browser).SendNavigating(navegando);
        return navegando;
    }

    [Fact]
    public void Lancamento_MostraMainPageEOAnuncio()
    {
        Assert.IsType<MainPage>(Lancar().RootPage);
        Assert.Contains("ca-app-pub-XXXXXXXXXXXXXXXX/XXXXXXXXXX", saida.ToString());
    }

    [Fact]
    public void WebApp_CarregaComIdVersaoEIdioma()
    {
        Servidor();
        var pagina = Lancar().RootPage;
        Esperar(() => Browser(pagina).Source != null);
        Assert.Equal("https://webapp.example?id=" + Preferences.Get("my_deviceId", null) + "&vrs=" + AppInfo.VersionString
            + "&lng=" + CultureInfo.CurrentUICulture.TwoLetterISOLanguageName, ((UrlWebViewSource)Browser(pagina).Source).Url);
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
    public void ConexaoPerdida_MostraAviso()
    {
        Servidor();
        var navegacao = Lancar();
        Esperar(() => Browser(navegacao.RootPage).Source != null);
        typeof(MainPage).GetMethod("Current_ConnectivityChanged", BindingFlags.NonPublic | BindingFlags.Instance)
            .Invoke(navegacao.RootPage, new object[] { null, new ConnectivityChangedEventArgs { IsConnected = false } });
        Esperar(() => navegacao.CurrentPage is PerdaDeConexao);
        Assert.IsType<PerdaDeConexao>(navegacao.CurrentPage);
    }

    [Fact]
    public void IdDoAparelho_OMesmoEmCadaLancamentoEBrancoSubstituido()
    {
        var id = ((MainPage)Lancar().RootPage).deviceId;
        Assert.Equal(id, ((MainPage)Lancar().RootPage).deviceId);
        Preferences.Set("my_deviceId", " ");
        var novo = ((MainPage)Lancar().RootPage).deviceId;
        Assert.True(Guid.TryParse(novo, out _));
        Assert.Equal(novo, Preferences.Get("my_deviceId", null));
    }

    [Fact]
    public void Atualizar_EmpilhaMainPageEVoltarRetornaAoAviso()
    {
        var navegacao = Lancar();
        Esperar(() => navegacao.CurrentPage is PerdaDeConexao);
        var aviso = navegacao.CurrentPage;
        Servidor();
        ((IButtonController)aviso.Descendants().OfType<Button>().Single(b => b.Text == "Atualizar")).SendClicked();
        Esperar(() => navegacao.CurrentPage is MainPage nova && Browser(nova).Source != null);
        Assert.NotNull(Browser(navegacao.CurrentPage).Source);
        Assert.Equal(3, navegacao.Navigation.NavigationStack.Count);
        Assert.True(navegacao.SendBackButtonPressed());
        Esperar(() => navegacao.CurrentPage == aviso);
        Assert.Same(aviso, navegacao.CurrentPage);
    }

    [Fact]
    public void Compartilhar_CancelaANavegacaoECompartilhaOTexto()
    {
        var browser = Browser(Lancar().RootPage);
        Assert.True(Navegar(browser, "https://webapp.example/compartilhar?txt=Ola").Cancel);
        Assert.Contains(": Ola" + Environment.NewLine, saida.ToString());
        Assert.False(Navegar(browser, "https://webapp.example/outra").Cancel);
    }
}
