// Stand-in for the device part of Xamarin.Essentials (the served build throws off a device):
// only the members that the app calls.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;

namespace Xamarin.Essentials
{
    /// <summary>Values kept in a file in the app's folder, so that they last from one launch to the next.</summary>
    public static class Preferences
    {
        static readonly string arquivo = Path.Combine(AppContext.BaseDirectory, "preferencias.txt");

        public static string Get(string key, string defaultValue) =>
            Ler().TryGetValue(key, out var valor) ? valor : defaultValue;

        public static void Set(string key, string value)
        {
            var valores = Ler();
            valores[key] = value;
            File.WriteAllLines(arquivo, valores.Select(v => v.Key + "=" + v.Value));
        }

        static Dictionary<string, string> Ler() => !File.Exists(arquivo) ? new Dictionary<string, string>() :
            File.ReadAllLines(arquivo).Select(l => l.Split(new[] { '=' }, 2)).ToDictionary(p => p[0], p => p[1]);
    }

    public static class AppInfo
    {
        public static string VersionString => Assembly.GetEntryAssembly()?.GetName().Version.ToString();
    }

    public class ShareTextRequest
    {
        public string Text { get; set; }
        public string Title { get; set; }
    }

    /// <summary>The device's share sheet: one line on standard output.</summary>
    public static class Share
    {
        public static Task RequestAsync(ShareTextRequest request)
        {
            Console.WriteLine(request.Title + ": " + request.Text);
            return Task.CompletedTask;
        }
    }
}
