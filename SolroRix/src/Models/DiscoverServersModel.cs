/*
 * Starts discovery probes as background tasks. It runs them either per IP address for the UDP,
 * TCP, WMI, SCM and registry methods, or as a single network-wide run for AD and BRO. Each Run
 * method appends one task to the shared Tasks list for the caller to wait on. The credential
 * overloads first store a user name, password, instance name and target result in fields. A
 * non-empty user name then switches every probe from a broad scan to a targeted one that fills
 * that result. Tasks read these fields when they run, so a later SetCredentials or
 * ClearCredentials call changes what still-running tasks use.
 */
using System;
using System.Collections.Generic;
using SolroRix.Helper;
using System.Threading.Tasks;
using SolroRix.Interfaces.Models;
using System.Threading;
using System.Security;

namespace SolroRix.Models
{
    public class DiscoverServersModel : IDiscoverServersModel
    {
        /// <summary>
        /// Empty selects broad-scan mode in every probe; non-empty selects targeted mode against
        /// _discoveryResult.
        /// </summary>
        private string _userName;
        private SecureString _password;
        private string _instanceName;
        /// <summary>
        /// Result object that targeted probes fill; null after ClearCredentials.
        /// </summary>
        private DiscoveryResult _discoveryResult;
        /// <summary>
        /// Every started probe task is appended here; nothing in this class removes them.
        /// </summary>
        private List<Task> _tasks = new List<Task>();

        public DiscoverServersModel()
        {
            // Sets empty strings rather than nulls, so the probes' IsNullOrEmpty checks select
            // broad-scan mode from the start.
            ClearCredentials();
        }

        #region IDiscoverServersModel implementation
        /// <summary>
        /// Hosts that fail the ping check get no probes at all. Otherwise each listed method starts
        /// its own task, so a method listed twice starts twice. AD and BRO match no case here and
        /// are skipped.
        /// </summary>
        public void ExecuteScan(List<DetectionMethod> detectionMethod, long ipAddress, CancellationTokenSource tokenSource)
        {
            using (Utility.TracerXLogger.DebugCall())
            {
                var ping = new Ping(750);
                var ip = Utility.LongToIP(ipAddress);
                if (!ping.CheckByIpAddr(ip))
                {
                    Utility.WriteDebug(ip, string.Format("ScanIP: Skipping IP as ping test failed for {0}", ip));
                    return;
                }
                else
                {
                    foreach (var tech in detectionMethod)
                    {
                        switch (tech)
                        {
                            case DetectionMethod.UDP:
                                RunUDPTask(ipAddress, tokenSource);
                                break;
                            case DetectionMethod.TCP:
                                RunTCPTask(ipAddress, tokenSource);
                                break;
                            case DetectionMethod.WMI:
                                RunWMITask(ipAddress, tokenSource);
                                break;
                            case DetectionMethod.SCM:
                                RunSCMTask(ipAddress, tokenSource);
                                break;
                            case DetectionMethod.REG:
                                RunREGTask(ipAddress, tokenSource);
                                break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Only AD and BRO start a task here; every other method is ignored.
        /// </summary>
        public void ExecuteScan(DetectionMethod detectionMethod, CancellationTokenSource tokenSource)
        {
            switch (detectionMethod)
            {
                case DetectionMethod.AD:
                    RunADTask(tokenSource);
                    break;
                case DetectionMethod.BRO:
                    RunBROTask(tokenSource);
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Stores the targeted-scan fields and then scans. An exception from either step is logged
        /// by message only and not rethrown. Exceptions inside the started tasks are handled by the
        /// tasks themselves.
        /// </summary>
        public void ExecuteScan(List<DetectionMethod> detectionMethod, long ipAddress, CancellationTokenSource tokenSource, string userName, SecureString password, string instanceName, DiscoveryResult result)
        {
            try
            {
                this.SetCredentials(userName, password, instanceName, result);
                this.ExecuteScan(detectionMethod, ipAddress, tokenSource);
            }
            catch (Exception ex)
            {
                Utility.WriteDebug(ex.Message);
            }
        }

        /// <summary>
        /// Same as the list overload, but for the AD and BRO methods.
        /// </summary>
        public void ExecuteScan(DetectionMethod detectionMethod, CancellationTokenSource tokenSource, string userName, SecureString password, string instanceName, DiscoveryResult result)
        {
            try
            {
                this.SetCredentials(userName, password, instanceName, result);
                this.ExecuteScan(detectionMethod, tokenSource);
            }
            catch (Exception ex)
            {
                Utility.WriteDebug(ex.Message);
            }
        }

        /// <summary>
        /// Returns the live list rather than a copy, so the caller also sees tasks added later.
        /// </summary>
        public List<Task> Tasks { get { return _tasks; } }
        #endregion

        /// <summary>
        /// Returns every probe to broad-scan mode; tasks still running read the reset values.
        /// </summary>
        public void ClearCredentials()
        {
            _userName = _instanceName = string.Empty;
            _password = null;
            _discoveryResult = null;
        }

        /// <summary>
        /// Overwrites the shared fields read by every later task and by any task still running.
        /// </summary>
        private void SetCredentials(string userName, SecureString password, string instance, DiscoveryResult result )
        {
             _userName = userName;
            _instanceName = instance;
            _password = password;
            _discoveryResult = result;
        }

        private void RunBROTask(CancellationTokenSource tokenSource)
        {
            using (Utility.TracerXLogger.DebugCall())
            {
                // With the token passed in, a task cancelled before it starts never runs; once
                // running, only the broad Scan receives the token source.
                _tasks.Add(Task.Factory.StartNew(() =>
                {
                    try
                    {
                        Utility.WriteDebug("BRO Probe - Enter");
                        var probe = new BrowserCheck(_userName, _password, _instanceName);
                        // Targeted mode asks the probe for the version of _discoveryResult; broad
                        // mode scans with the token source.
                        if (!string.IsNullOrEmpty(_userName))
                        {
                            probe.ScanForVersion(_discoveryResult);
                        }
                        else
                        {
                            probe.Scan(tokenSource);
                        }
                        Utility.WriteDebug("BRO Probe - Leave");
                    }
                    catch (Exception ex)
                    {
                        // The exception stays inside the task, so the task completes normally and
                        // waiting on Tasks does not surface it.
                        Utility.WriteDebug(string.Format("BRO Probe: Exception: - Message: {0}", ex.Message));
                    }
                }, tokenSource.Token));
            }
        }

        private void RunADTask(CancellationTokenSource tokenSource)
        {
            using (Utility.TracerXLogger.DebugCall())
            {
                // Same shape as the BRO task, but with ActiveDirectoryCheck as the probe.
                _tasks.Add(Task.Factory.StartNew(() =>
                {
                    try
                    {
                        Utility.WriteDebug("BRO Probe - Enter");
                        var probe = new ActiveDirectoryCheck(_userName, _password, _instanceName);
                        if (!string.IsNullOrEmpty(_userName))
                        {
                            probe.ScanForVersion(_discoveryResult);
                        }
                        else
                        {
                            probe.Scan(tokenSource);
                        }
                        Utility.WriteDebug("BRO Probe - Leave");
                    }
                    catch (Exception ex)
                    {
                        Utility.WriteDebug(string.Format("BRO Probe: Exception: - Message: {0}", ex.Message));
                    }
                }, tokenSource.Token));
            }
        }

        private void RunUDPTask(long ipAddress, CancellationTokenSource tokenSource)
        {
            using (Utility.TracerXLogger.DebugCall())
            {
                _tasks.Add(Task.Factory.StartNew(() =>
                {
                    // The address string is built inside the task so the exception log below can
                    // name it.
                    var ip = Utility.LongToIP(ipAddress);
                    try
                    {
                        Utility.WriteDebug(ip, "UDP Probe - Enter");
                        // This probe gets no user name, but _userName still decides which mode
                        // runs.
                        var scan = new UdpCheck(ip, 0, _instanceName, _password);

                        if (!string.IsNullOrEmpty(_userName))
                        {
                            scan.Scan(_discoveryResult);
                        }
                        else
                        {
                            // Broad mode sends a single probe with the token source; targeted mode
                            // scans into _discoveryResult.
                            scan.SendSingle(tokenSource);
                        }
                        Utility.WriteDebug(ip, "UDP Probe - Leave");
                    }
                    catch (Exception ex)
                    {
                        Utility.WriteDebug(ip, string.Format("UDP Probe: Exception: - IP: {0} Message: {1}", ip, ex.Message));
                    }
                }, tokenSource.Token));
            }
        }

        private void RunTCPTask(long ipAddress, CancellationTokenSource tokenSource)
        {
            using (Utility.TracerXLogger.DebugCall())
            {
                _tasks.Add(Task.Factory.StartNew(() =>
                {
                    var ip = Utility.LongToIP(ipAddress);
                    try
                    {
                        Utility.WriteDebug(ip, "TCP Probe - Enter");
                        // Targeted mode checks port 1433 only.
                        var scan = new TcpCheck(ip, 1433, 0, _userName, _password, _instanceName);
                        if (!string.IsNullOrEmpty(_userName))
                        {
                            scan.Scan(_discoveryResult);
                        }
                        else
                        {
                            // Broad mode checks port 1433 and then port 2433, one after the other
                            // in the same task; neither call gets the token source.
                            scan.Scan();
                            var alternatePortScan = new TcpCheck(ip, 2433, 0, _userName, _password, _instanceName);
                            alternatePortScan.Scan();
                        }
                        Utility.WriteDebug(ip, "TCP Probe - Leave");
                    }
                    catch (Exception tcpEx)
                    {
                        Utility.WriteDebug(ip, string.Format("TCP Probe Exception - IP: {0} Message: {1}", ip, tcpEx.Message));
                    }
                }, tokenSource.Token));
            }
        }

        private void RunWMITask(long ipAddress, CancellationTokenSource tokenSource)
        {
            using (Utility.TracerXLogger.DebugCall())
            {
                _tasks.Add(Task.Factory.StartNew(() =>
                {
                    var ip = Utility.LongToIP(ipAddress);
                    try
                    {
                        Utility.WriteDebug(ip, "WMI Probe - Enter");
                        // Targeted mode fills _discoveryResult; broad mode scans with the token
                        // source.
                        var probe = new WMICheck(ip, _userName, _password, _instanceName);
                        if (!string.IsNullOrEmpty(_userName))
                        {
                            probe.Scan(_discoveryResult);
                        }
                        else
                        {
                            probe.Scan(tokenSource);
                        }
                        Utility.WriteDebug(ip, "WMI Probe - Leave");
                    }
                    catch (Exception ex)
                    {
                        Utility.WriteDebug(ip, string.Format("WMI Probe Exception - IP: {0} Message: {1}", ip, ex.Message));
                    }
                }, tokenSource.Token));
            }
        }

        private void RunSCMTask(long ipAddress, CancellationTokenSource tokenSource)
        {
            using (Utility.TracerXLogger.DebugCall())
            {
                _tasks.Add(Task.Factory.StartNew(() =>
                {
                    var ip = Utility.LongToIP(ipAddress);
                    try
                    {
                        Utility.WriteDebug(ip, "SCM Probe - Enter");
                        // Same mode switch as the WMI task, using the SCM probe.
                        var probe = new SCMCheck(ip, _userName, _password, _instanceName);
                        if (!string.IsNullOrEmpty(_userName))
                        {
                            probe.Scan(_discoveryResult);
                        }
                        else
                        {
                            probe.Scan(tokenSource);
                        }
                        Utility.WriteDebug(ip, "SCM Probe - Leave");
                    }
                    catch (Exception ex)
                    {
                        Utility.WriteDebug(ip, string.Format("SCM Probe Exception - IP: {0} Message: {1}", ip, ex.Message));
                    }
                }, tokenSource.Token));
            }
        }

        private void RunREGTask(long ipAddress, CancellationTokenSource tokenSource)
        {
            using (Utility.TracerXLogger.DebugCall())
            {
                _tasks.Add(Task.Factory.StartNew(() =>
                {
                    var ip = Utility.LongToIP(ipAddress);
                    try
                    {
                        Utility.WriteDebug(ip, "REG Probe - Enter");
                        var probe = new RegistryCheck(ip, _userName, _password, _instanceName);
                        if (!string.IsNullOrEmpty(_userName))
                        {
                            probe.Scan(_discoveryResult);
                        }
                        else
                        {
                            // The broad registry scan receives no token source, unlike the WMI and
                            // SCM broad scans.
                            probe.Scan();
                        }
                        Utility.WriteDebug(ip, "REG Probe - Leave");
                    }
                    catch (Exception ex)
                    {
                        Utility.WriteDebug(ip, string.Format("REG Probe: Exception:  - IP: {0} Message: {1}", ip, ex.Message));
                    }
                }, tokenSource.Token));
            }
        }
    }
}
