/*
 * Static helpers shared by the application. They read and write appSettings, persist objects to
 * XML files, look up local IPv4 addresses, and parse and validate dotted-quad strings. They also
 * fill a discovery result with available patches and copy lists to the clipboard as tab-separated
 * text. The config and serialization helpers log failures through a Logger resolved from
 * MelretroAppContainer instead of rethrowing them, so callers see empty strings or null results.
 * The IP helpers pack an address into a long with the first octet in the top byte, and GetOctet
 * and LongToIP unpack what Parse and IPToLong produce.
 */
using SolroRix.Common;
using SolroRix.Exceptions;
using SolroRix.Interfaces.ViewModels;
using SolroRix.Interfaces.Views;
using SolroRix.Models;
using SolroRix.ViewModels;
using SolroRix.Views;
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Linq;
using System.Net;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Reflection;
using System.Security.Principal;
using System.IO;
using System.Text;
using System.Xml;
using System.Xml.Serialization;
using System.Text.RegularExpressions;
using TracerX;
using System.Windows;
using System.Windows.Controls;
using System.Collections.ObjectModel;

namespace SolroRix.Helper
{
    public static class Utility
    {
        /// <summary>
        /// Cached instance behind TracerXLogger; it stays null until that property is first read.
        /// </summary>
        private static Logger _logger;

        /// <summary>
        /// Fills result.Updates and result.LatestVersion from the patches PatchAnalyserHelper
        /// reports for the given SQL Server version.
        /// </summary>
        public static void FetchUpdates(string sqlServerVersion, DiscoveryResult result)
        {
            var availableUpdates = PatchAnalyserHelper.GetAvailableUpdates(sqlServerVersion);
            // Count() enumerates the sequence, so a lazily produced sequence is walked here and
            // again below.
            if (availableUpdates != null && availableUpdates.Count() > 0)
            {
                result.Updates = new ObservableCollection<PatchFileVersion>(availableUpdates);
                // The first entry returned is taken as the latest version, so the helper's
                // ordering decides which build is reported.
                result.LatestVersion = availableUpdates.First().Build;
            }
            else
            {
                // With null or no updates, Updates is cleared but LatestVersion keeps whatever
                // value it already had.
                result.Updates = null;
            }
        }

        /// <summary>
        /// Resolves the Logger from the container on first access only and reuses it for all later
        /// calls.
        /// </summary>
        public static Logger TracerXLogger { get { return _logger ?? (_logger = MelretroAppContainer.ResolveInstance<Logger>()); } }

        #region Configuration File

        /// <summary>
        /// Adds the key when it is absent and overwrites its value when present, then persists the
        /// change to the executable's config file.
        /// </summary>
        public static void WriteToConfig(string key, string value)
        {
            var _log = MelretroAppContainer.ResolveInstance(typeof(Logger)) as Logger;

            try
            {
                var configFile = ConfigurationManager.OpenExeConfiguration(ConfigurationUserLevel.None);
                var settings = configFile.AppSettings.Settings;
                if (settings[key] == null)
                {
                    settings.Add(key, value);
                }
                else
                {
                    settings[key].Value = value;
                }
                // Saving with Modified writes only changed settings. RefreshSection makes later
                // ConfigurationManager.AppSettings reads return the new value instead of the
                // cached section.
                configFile.Save(ConfigurationSaveMode.Modified);
                ConfigurationManager.RefreshSection(configFile.AppSettings.SectionInformation.Name);
            }
            catch (ConfigurationErrorsException ex)
            {
                // Only configuration errors are caught and logged; any other exception reaches the
                // caller.
                _log.Error(ex.Message, ex.StackTrace);
            }
        }

        /// <summary>
        /// Returns the appSettings value for the key, or string.Empty when the key is missing or no
        /// settings exist.
        /// </summary>
        public static string ReadFromConfig(string keyToFetch)
        {
            var result = string.Empty;

            var _log = MelretroAppContainer.ResolveInstance(typeof(Logger)) as Logger;

            if (ConfigurationManager.AppSettings.Count > 0)
            {
                foreach (var key in ConfigurationManager.AppSettings.AllKeys)
                {
                    // The match is an exact, case-sensitive string comparison, and keyToFetch must
                    // be non-null for Equals to be called on it.
                    if (keyToFetch.Equals(key))
                    {
                        result = ConfigurationManager.AppSettings[key];
                        _log.Info("ReadConfig - Key: {0}, Value: {1}", key, result);
                    }
                }
            }
            else
            {
                _log.Info("No data in AppSettings for Key = "+ keyToFetch);
            }
            return result;
        }

        #endregion

        #region BrowseServers

        /// <summary>
        /// Replaces any registered browse-servers view model and window with new instances and
        /// returns the new window, so each call yields a fresh pair.
        /// </summary>
        public static IBrowseServers GetBrowseServer()
        {
            //Check if the window has been instantiated
            if (MelretroAppContainer.ResolveInstance(typeof(IBrowseServersViewModel)) != null)
            {
                // An existing registration is removed first so that the Add below does not meet a
                // key already present.
                MelretroAppContainer.Context.Remove(typeof(IBrowseServersViewModel));
            }

            //Instantiate the View and ViewModel
            MelretroAppContainer.Context.Add(typeof(IBrowseServersViewModel), new BrowseServersViewModel());

            if (MelretroAppContainer.ResolveInstance(typeof(IBrowseServers)) != null)
            {
                MelretroAppContainer.Context.Remove(typeof(IBrowseServers));
            }

            // The view model is already registered at this point, so the container holds the new
            // view model while the window is built.
            var browseServer = new BrowseServersWindow();

            MelretroAppContainer.Context.Add(typeof(IBrowseServers), browseServer);
            return browseServer;
        }

        #endregion

        #region Serialization and Deserialization

        public static void SaveData<T>(string filePath, string fileName, T objectToBeSerialized)
        {
            // Joins folder and file name with Path.Combine and delegates to the full-path
            // overload.
            SaveData<T>(Path.Combine(filePath, fileName), objectToBeSerialized);
        }

        public static void SaveData<T>(string fullFileName, T objectToBeSerialized)
        {
            var _log = MelretroAppContainer.ResolveInstance(typeof(Logger)) as Logger;
            try
            {
                // The empty default namespace is passed so the serializer writes elements without
                // a default namespace.
                var formatter = new XmlSerializer(typeof(T), String.Empty);
                
                // XmlWriter.Create creates the file or overwrites an existing one.
                using (var writer = XmlWriter.Create(fullFileName))
                {
                    formatter.Serialize(writer, objectToBeSerialized);
                }
            }
            catch (Exception ex)
            {
                // Any failure, such as a missing folder or an unserializable type, is only logged,
                // so the caller gets no signal that nothing was saved.
                _log.Error(ex.Message);
            }
        }

        public static T LoadData<T>(string filePath, string fileName) where T : class
        {
            return LoadData<T>(Path.Combine(filePath, fileName));
        }

        /// <summary>
        /// Returns the deserialized object, or null when the file cannot be read, its XML does not
        /// match T, or the result is not a T.
        /// </summary>
        public static T LoadData<T>(string fullFilePath) where T : class
        {
            T result = null;

            var _log = MelretroAppContainer.ResolveInstance(typeof(Logger)) as Logger;
            try
            {
                var formatter = new XmlSerializer(typeof(T), String.Empty);

                using (var reader = XmlReader.Create(fullFilePath))
                {
                    // The as-cast yields null instead of throwing when the deserialized object is
                    // not a T.
                    result = formatter.Deserialize(reader) as T;
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex.Message);
            }
            return result;
        }
        #endregion

        #region IP Addresses and Hosts

        /// <summary>
        /// Resolves a host name for an address, trying GetHostEntry first and treating any failure
        /// there as an empty name.
        /// </summary>
        public static string GetHostFromIP(string ipAddress)
        {
            string hostName = "";
            try
            {
                hostName = Dns.GetHostEntry(ipAddress).HostName;
            }
            catch
            {
                hostName = "";
            }
            if (hostName == "")
            {
                // The fallback lookup is not wrapped in a try, so its exceptions propagate to the
                // caller.
                hostName = Dns.GetHostByAddress(ipAddress).HostName;
            }
            return hostName;
        }

        public static string GetIP4AddressString()
        {
            return GetIP4AddressString(null);
        }

        public static string GetIP4AddressString(string host)
        {
            // Convert.ToString turns a null address into an empty string, which is how GetLocalIP
            // and GetLocalSubnet detect that no IPv4 address was found.
            return Convert.ToString(GetIP4Address(host));
        }

        public static IPAddress GetIP4Address()
        {
            return GetIP4Address(null);
        }

        /// <summary>
        /// Returns the first IPv4 address, in the order DNS lists them, for the host, or null when
        /// it has only IPv6 or other families.
        /// </summary>
        public static IPAddress GetIP4Address(string host)
        {
            IPAddress ip4Address = null;
            // A null or empty host means the local machine's own name.
            if (string.IsNullOrEmpty(host))
                host = Dns.GetHostName();
            foreach (IPAddress address in Dns.GetHostAddresses(host))
            {
                if (address.AddressFamily == AddressFamily.InterNetwork)
                {
                    ip4Address = address;
                    break;
                }
            }
            return ip4Address;
        }

        internal static void WriteDebug(string message)
        {
            TracerXLogger.Debug(message);
        }

        public static void WriteDebug(string ip, string debugInfo)
        {
            WriteDebug(string.Format("IP: {0}  Details: {1}", ip, debugInfo));
        }

        /// <summary>
        /// Returns the local IPv4 address as text; on failure it returns "Error - " followed by the
        /// reason instead of throwing.
        /// </summary>
        public static string GetLocalIP()
        {
            var localIP = string.Empty;
            try
            {
                localIP = GetIP4AddressString();
                // An empty string here means GetIP4Address found no IPv4 address.
                if (localIP.Length <= 0)
                {
                    throw new Exception("Failed to get local IP address.");
                }
            }
            catch (Exception ex)
            {
                localIP = string.Format("Error - {0}", ex.Message);
            }
            return localIP;
        }

        /// <summary>
        /// Builds the /24 range around the local IPv4 address; failures come back as an "Error - "
        /// string rather than an exception.
        /// </summary>
        public static string GetLocalSubnet()
        {
            string localIP = string.Empty;
            try
            {
                localIP = GetIP4AddressString();
                if (localIP.Length <= 0)
                {
                    throw new Exception("Failed to get local subnet address.");
                }
                var startIP = localIP.Substring(0, localIP.LastIndexOf(".") + 1) + "1";
                var endIP = localIP.Substring(0, localIP.LastIndexOf(".") + 1) + "254";
                localIP = string.Format("{0} - {1}", startIP, endIP);
            }
            catch (Exception ex)
            {
                localIP = string.Format("Error - {0}", ex.Message);
            }
            return localIP;
        }        

        #endregion

        #region IP Addresses format

        /// <summary>
        /// Checks for exactly four dot-separated parts, each non-empty and converting to an integer
        /// from 0 to 255.
        /// </summary>
        public static bool ValidateIPAddress(string ipAddress)
        {
            string[] splitValues = ipAddress.Split('.');
            for (int i = 0; i < splitValues.Length; i++)
            {
                // Trimming lets spaces around an octet pass, so " 10. 0 .0.1" is accepted.
                splitValues[i] = splitValues[i].Trim();
            }            
            // A wrong part count fails at once: "10.0.0" and "10.0.0.1.5" give false, and the loop
            // below never runs.
            bool isValid = (splitValues.Length == 4);            
            for (int i = 0; isValid && i < 4; i++)
            {
                try
                {
                    if (splitValues[i].Length == 0)
                        isValid = false;
                    else
                    {
                        // A part that is not a number, such as "1a", makes Convert throw; the
                        // catch turns that into false.
                        int octet = Convert.ToInt32(splitValues[i]);
                        if (octet < 0 || octet > 255)
                            isValid = false;
                    }
                }
                catch { isValid = false; }
            }
            return isValid;
        }

        

        #region Decimal to IP conversion

        /// <summary>
        /// True when Parse accepts the string, false when it throws a format or range error.
        /// </summary>
        public static bool IsValid(string sIP)
        {
            try
            {
                Utility.Parse(sIP);
                return true;
            }
            catch (FormatException)
            {
                return false;
            }
            catch (OverflowException) {
                return false;
            }
        }

        /// <summary>
        /// Converts a dotted-decimal (eg 43.5.6.1) long (292413)
        /// throws an overflow exception if an octet is out of range i.e. 256.1.1.1, so always make sure you pass in an IP (999.1.1.1) string.
        /// </summary>
        /// <param name="sIPAddress"></param>
        /// <returns></returns>
        public static long Parse(string sIPAddress)
        {
            Match match = Regex.Match(sIPAddress, @"^(\d{1,3})\.(\d{1,3})\.(\d{1,3})\.(\d{1,3})$");
            //has to be a valid Regex otherwise the other tests may  fail
            //ie, a 4th int32 may appear in a string with invalid characters such as 23.2.3.2kjkj23.5454.445 which is not valid but will pass the other tests.
            long nFirst=0,nSecond=0,nThird=0,nFourth=0;
            if (match.Success)
            {
                try
                {
                    nFirst = Convert.ToInt64(match.Groups[1].ToString());
                    nSecond = Convert.ToInt64(match.Groups[2].ToString());
                    nThird = Convert.ToInt64(match.Groups[3].ToString());
                    nFourth = Convert.ToInt64(match.Groups[4].ToString());
                }
                catch (FormatException ex)
                {
                    throw ex;
                }
                catch (OverflowException oex)
                {
                    throw oex;
                }
                catch { }

                if(nFirst < 0 || nFirst > 255 || nSecond < 0 || nSecond > 255
                  ||nThird < 0 || nThird > 255 || nFourth < 0 || nFourth > 255 ){
                    throw new OverflowException("Invalid Octet range for "+sIPAddress);
                }
                return (nFirst<<24) + (nSecond << 16) + (nThird << 8) + nFourth;
            }
            else {
                throw new FormatException("Invalid IPAddress: "+sIPAddress);
            }
        }

        #endregion

        public static bool ValidateSameSubnet(string startingIp, string endingIp)
        {
            string[] startSplitValues = startingIp.Split('.');
            string[] endSplitValues = endingIp.Split('.');
            for (int i = 0; i < startSplitValues.Length; i++)
            {
                startSplitValues[i] = startSplitValues[i].Trim();
            }
            for (int i = 0; i < endSplitValues.Length; i++)
            {
                endSplitValues[i] = endSplitValues[i].Trim();
            }
            // Part counts are checked before indexing so that a short string cannot index past the
            // array.
            if (startSplitValues.Length != 4 || endSplitValues.Length != 4) 
                return false;
            bool isValid = true;
            // Only indexes 0 to 2 are compared; the last octet may differ freely.
            for (int i = 0; i < 3; i++)  
            {
                if (startSplitValues[i] != endSplitValues[i])
                {
                    isValid = false;
                    break;
                }
            }
            return isValid;
        }

        /// <summary>
        /// Returns an IP's part as long, Pass in 0 to 3 where
        /// 0 is the most significant octet.
        /// 192.168.2.1 would return
        /// 0 ==> 192
        /// 1 ==> 168
        /// 2 ==> 2
        /// 3 ==> 1
        /// There are no range checks on the long being passed in, so you must confirm
        /// that the data is correct before calling this
        /// </summary>
        /// <param name="lIP"></param>
        /// <param name="nOctet"></param>
        /// <returns></returns>
        /// 
        public static int GetOctet(long lIP, int nOctet)
        {
            if (nOctet < 0 || nOctet > 3)
            {
                throw new ArgumentException("Octet out of range, only valid from 1-4");
            }

            // Shifts a one-byte mask to the requested octet and shifts the result back down. For
            // 3232236033 with nOctet 2, the shift is 8, the mask keeps 0x200, and the result is 2.
            int nval = (int)((lIP & (0xFF << ((3 - nOctet) * 8))) >> ((3 - nOctet) * 8));
            return nval;
        }

        /// <summary>
        /// This function converts a long into a dotted decimal formatted string
        /// it doesnt process exceptions
        /// </summary>
        /// <param name="lIP"></param>
        /// <returns></returns>
        /// 
        public static string LongToIP(long lIP)
        {
            return (GetOctet(lIP, 0).ToString() + "." +
                GetOctet(lIP, 1).ToString() + "." +
                GetOctet(lIP, 2).ToString() + "." +
                GetOctet(lIP, 3).ToString());
        }


        public static long IPToLong(string sIPAddress)
        {
            Match match = Regex.Match(sIPAddress, @"^(\d{1,3})\.(\d{1,3})\.(\d{1,3})\.(\d{1,3})$");
            //has to be a valid Regex otherwise the other tests may  fail
            //ie, a 4th int32 may appear in a string with invalid characters such as 23.2.3.2kjkj23.5454.445 which is not valid but will pass the other tests.
            long nFirst = 0, nSecond = 0, nThird = 0, nFourth = 0;
            if (match.Success)
            {
                try
                {
                    nFirst = Convert.ToInt64(match.Groups[1].ToString());
                    nSecond = Convert.ToInt64(match.Groups[2].ToString());
                    nThird = Convert.ToInt64(match.Groups[3].ToString());
                    nFourth = Convert.ToInt64(match.Groups[4].ToString());
                }
                catch (FormatException ex)
                {
                    throw ex;
                }
                catch (OverflowException oex)
                {
                    throw oex;
                }
                catch { }

                if (nFirst < 0 || nFirst > 255 || nSecond < 0 || nSecond > 255
                  || nThird < 0 || nThird > 255 || nFourth < 0 || nFourth > 255)
                {
                    throw new OverflowException("Invalid Octet range for " + sIPAddress);
                }
                return (nFirst << 24) + (nSecond << 16) + (nThird << 8) + nFourth;
            }
            else
            {
                throw new FormatException("Invalid IPAddress: " + sIPAddress);
            }
        }
        #endregion

        #region Clipboard handling

        /// <summary>
        /// Copies the list to the clipboard as tab separated text, with a header row.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="list"></param>
        /// <param name="requiredPropertiesOrder">the properties written for each item, in this order</param>
        /// <param name="filterProperties">the properties that are not included in the copy to the clipboard functionality</param>
        internal static void CopyToClipboard<T>(IEnumerable<T> list, string[] requiredPropertiesOrder, string[] filterProperties = null) where T : class
        {
            StringBuilder copyToClipBoardBuilder = new StringBuilder();
            List<PropertyInfo> validProperties = new List<PropertyInfo>();

            foreach (var property in typeof(T).GetProperties())
            {
                // Properties named in filterProperties are dropped. Every name in
                // requiredPropertiesOrder must remain in validProperties, or the First call below
                // throws.
                if (filterProperties != null && filterProperties.Any(x => x == property.Name))
                {
                    continue;
                }

                validProperties.Add(property);
            }

            foreach (string validPropertyName in requiredPropertiesOrder)
            {
                // A tab goes before every header except the first, since the builder is only empty
                // at that point.
                if (copyToClipBoardBuilder.Length > 0)
                {
                    copyToClipBoardBuilder.Append("\t");
                }

                // Headers use display names from RenameHeaders instead of the raw property names.
                RenameHeaders(copyToClipBoardBuilder, validPropertyName);
            }
            copyToClipBoardBuilder.Append("\r\n");

            foreach (var item in list)
            {
                bool isAfterFirst = false;
                foreach (string validPropertyName in requiredPropertiesOrder)
                {
                    if (isAfterFirst)
                    {
                        copyToClipBoardBuilder.Append("\t");
                    }
                    else
                    {
                        // Flips to true after the first column, so each row gets tabs only between
                        // values.
                        isAfterFirst = !isAfterFirst;
                    }

                    // A null value leaves an empty cell, and the column alignment is kept by the
                    // tab already written.
                    object propertyValue = validProperties.First(x => x.Name == validPropertyName).GetValue(item);
                    if (propertyValue != null)
                        copyToClipBoardBuilder.Append(propertyValue);
                }
                copyToClipBoardBuilder.Append("\r\n");
            }

            if (copyToClipBoardBuilder.Length > 0)
            {
                Clipboard.SetText(copyToClipBoardBuilder.ToString());
            }
        }

        /// <summary>
        /// Appends a display header for known property names; any other name is appended as it is.
        /// </summary>
        private static void RenameHeaders(StringBuilder copyToClipBoardBuilder, string property)
        {
            switch (property)
            {
                case "ServerName":
                    copyToClipBoardBuilder.Append("SQL Server");
                    break;
                case "ServerIP":
                    copyToClipBoardBuilder.Append("IP");
                    break;
                case "CurrentVersion":
                    copyToClipBoardBuilder.Append("Current Version");
                    break;
                case "LatestVersion":
                    copyToClipBoardBuilder.Append("Latest Version");
                    break;
                case "ProbeType":
                    copyToClipBoardBuilder.Append("Detected by Probes");
                    break;
                case "IsClustered":
                    copyToClipBoardBuilder.Append("Clustered");
                    break;
                case "Title":
                    copyToClipBoardBuilder.Append("Description");
                    break;
                case "Url":
                    copyToClipBoardBuilder.Append("KB Address");
                    break;
                case "Status":
                    copyToClipBoardBuilder.Append("Support Status");
                    break;
                default:
                    copyToClipBoardBuilder.Append(property);
                    break;
            }
        }


        #endregion
    }
}
