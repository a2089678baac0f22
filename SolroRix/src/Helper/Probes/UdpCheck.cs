using SolroRix.Common;
using SolroRix.Interfaces.Models;
using SolroRix.Models;
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Security;
using System.Text;
using System.Threading;

namespace SolroRix.Helper
{
    /// <summary>
    /// Asks the SQL Server Browser service of a host (UDP 1434, SQL Server Resolution Protocol) for
    /// its instances.
    /// </summary>
    public class UdpCheck
    {
        private const int BrowserPort = 1434;
        private const int DefaultTimeout = 2000;
        private const string DefaultInstance = "MSSQLSERVER";
        private const byte ClientUnicastEx = 0x03;
        private const byte ClientUnicastInstance = 0x04;
        private const byte ServerResponse = 0x05;

        private readonly string _ip;
        private readonly int _timeout;
        private readonly string _instanceName;

        /// <param name="timeout">How long to wait for the answer, in milliseconds; 0 for the default.</param>
        /// <param name="password">Not used: the Browser service asks for no credentials.</param>
        public UdpCheck(string ip, int timeout, string instanceName, SecureString password)
        {
            _ip = ip;
            _timeout = timeout > 0 ? timeout : DefaultTimeout;
            _instanceName = instanceName;
        }

        #region Public methods

        /// <summary>
        /// Asks the host for all its instances (CLNT_UCAST_EX) and hands each one to the dashboard.
        /// </summary>
        public void SendSingle(CancellationTokenSource tokenSource)
        {
            var answer = Ask(new[] { ClientUnicastEx }, tokenSource.Token);
            if (answer == null)
            {
                return;
            }

            var dashboard = MelretroAppContainer.ResolveInstance<IDashboardModel>();
            foreach (var instance in ParseInstances(answer))
            {
                var result = new DiscoveryResult();
                Fill(result, instance);
                dashboard.PushResults(result);
            }
        }

        /// <summary>
        /// Asks the host for the one instance (CLNT_UCAST_INST) and fills the given result with it.
        /// </summary>
        public void Scan(DiscoveryResult result)
        {
            var instanceName = string.IsNullOrEmpty(_instanceName) ? DefaultInstance : _instanceName;
            var request = new List<byte> { ClientUnicastInstance };
            request.AddRange(Encoding.ASCII.GetBytes(instanceName));
            request.Add(0x00);

            var answer = Ask(request.ToArray(), CancellationToken.None);
            if (answer == null)
            {
                return;
            }

            var instances = ParseInstances(answer);
            if (instances.Count > 0)
            {
                Fill(result, instances[0]);
            }
        }

        #endregion

        #region Private methods

        /// <summary>
        /// Sends the request to the Browser service and returns the text of its SVR_RESP answer, or
        /// null when none comes within the timeout.
        /// </summary>
        private string Ask(byte[] request, CancellationToken token)
        {
            using (var client = new UdpClient())
            {
                token.ThrowIfCancellationRequested();
                client.Client.ReceiveTimeout = _timeout;
                client.Send(request, request.Length, new IPEndPoint(IPAddress.Parse(_ip), BrowserPort));
                var from = new IPEndPoint(IPAddress.Any, 0);
                byte[] answer;
                try
                {
                    // A blocking receive, so a busy thread pool cannot make the answer come too late.
                    answer = client.Receive(ref from);
                }
                catch (SocketException)
                {
                    Utility.WriteDebug(_ip, "UDP Probe: no answer from the SQL Server Browser");
                    return null;
                }

                if (answer.Length < 3 || answer[0] != ServerResponse)
                {
                    Utility.WriteDebug(_ip, "UDP Probe: the answer is not a SVR_RESP");
                    return null;
                }
                var text = Encoding.ASCII.GetString(answer, 3, Math.Min(BitConverter.ToUInt16(answer, 1), answer.Length - 3));
                Utility.WriteDebug(_ip, string.Format("UDP Probe: answer {0}", text));
                return text;
            }
        }

        /// <summary>
        /// Splits the answer into its instances ("key;value;...;;" each) as key to value.
        /// </summary>
        private static List<Dictionary<string, string>> ParseInstances(string answer)
        {
            var instances = new List<Dictionary<string, string>>();
            foreach (var record in answer.Split(new[] { ";;" }, StringSplitOptions.RemoveEmptyEntries))
            {
                var parts = record.Split(';');
                var instance = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
                for (var i = 0; i + 1 < parts.Length; i += 2)
                {
                    instance[parts[i]] = parts[i + 1];
                }
                instances.Add(instance);
            }
            return instances;
        }

        private void Fill(DiscoveryResult result, Dictionary<string, string> instance)
        {
            string name, instanceName, isClustered, version, port;
            instance.TryGetValue("ServerName", out name);
            instance.TryGetValue("InstanceName", out instanceName);
            instance.TryGetValue("IsClustered", out isClustered);
            instance.TryGetValue("Version", out version);
            instance.TryGetValue("tcp", out port);

            result.ServerName = string.Equals(instanceName, DefaultInstance, StringComparison.OrdinalIgnoreCase) ? name : string.Format("{0}\\{1}", name, instanceName);
            result.Computer = name;
            result.ServerIP = _ip;
            result.Port = port ?? MelretroConstants.NA;
            result.IsClustered = isClustered;
            result.ProbeType = DetectionMethod.UDP.ToString();
            result.CurrentVersion = version ?? MelretroConstants.ConnectToGetVersion;
            result.LatestVersion = MelretroConstants.NA;
            if (version != null)
            {
                Utility.FetchUpdates(version, result);
            }
        }

        #endregion
    }
}
