// Replaces Xam.Plugin.Connectivity (not served here): the members that the app calls, doing the
// real work on this machine.
using System;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Threading.Tasks;
using Plugin.Connectivity.Abstractions;

namespace Plugin.Connectivity.Abstractions
{
    public class ConnectivityChangedEventArgs : EventArgs
    {
        public bool IsConnected { get; set; }
    }
}

namespace Plugin.Connectivity
{
    public static class CrossConnectivity
    {
        public static ConnectivityImplementation Current { get; } = new ConnectivityImplementation();
    }

    public class ConnectivityImplementation
    {
        public ConnectivityImplementation()
        {
            NetworkChange.NetworkAvailabilityChanged += (s, e) =>
                ConnectivityChanged?.Invoke(this, new ConnectivityChangedEventArgs { IsConnected = e.IsAvailable });
        }

        public event EventHandler<ConnectivityChangedEventArgs> ConnectivityChanged;

        public bool IsConnected => NetworkInterface.GetIsNetworkAvailable();

        /// <summary>True when a TCP connection to host:port succeeds within msTimeout milliseconds.</summary>
        public async Task<bool> IsRemoteReachable(string host, int port, int msTimeout)
        {
            using (var cliente = new TcpClient())
            {
                var conexao = cliente.ConnectAsync(host, port);
                return await Task.WhenAny(conexao, Task.Delay(msTimeout)) == conexao && cliente.Connected;
            }
        }
    }
}
