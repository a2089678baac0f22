using System;
using System.Linq;
using System.Globalization;
using System.Net;
using SolroRix.Exceptions;
using SolroRix.Helper;
using SolroRix.Interfaces.Models;
using System.Net.NetworkInformation;
using TracerX;

namespace SolroRix.Models
{
    /// <summary>
    /// Downloads a page, reads its date meta tag and compares it with the date saved in config. The
    /// outcome is reported through OnUpdateReceived.
    /// </summary>
    public class NotificationRoutine : INotificationRoutine
    {
        /// <summary>
        /// A Key value combination used to identify the individual instances
        /// </summary>
        private string DateTimeKey = string.Empty;

        private TracerX.Logger _log;

        /// <summary>
        /// Web page data
        /// </summary>
        private string _webData = string.Empty;

        /// <summary>
        /// Indicates first time execution, mostly setting the default values
        /// </summary>
        private bool isFirstRun;

        /// <summary>
        /// Default constructor
        /// </summary>
        public NotificationRoutine()
        {
            _log = MelretroAppContainer.ResolveInstance(typeof(Logger)) as Logger;
        }

        /// <summary>
        /// Performs a connectivity check to a html page to see if the content in that page has changed from last time
        /// </summary>
        /// <param name="key"></param>
        public void CheckServerDataStatus(DynamicServerPageKeysEnum key)
        {
            try
            {
                var url = Utility.ReadFromConfig(key.ToString());
                var result = CheckInternetConnectivity(url);

                if (result)
                {
                    // For example, ResourcesPage gives "ResourcesPageDateTimeKey". It is set only
                    // after a successful download and is used both to read and to write the config
                    // value.
                    DateTimeKey = string.Format("{0}DateTimeKey", key);
                    result = CheckWithServerWebPage();
                }


                // Raised with false when the download fails. In that case isFirstRun keeps its
                // value from the previous call.
                if (OnUpdateReceived != null)
                {
                    // Every key other than ResourcesPage and LevelUpPage maps to MoreFreeTools.
                    OnUpdateReceived(result, isFirstRun, key == DynamicServerPageKeysEnum.ResourcesPage ? MainTabs.Resources
                                                                            : key == DynamicServerPageKeysEnum.LevelUpPage ? MainTabs.LevelUp : MainTabs.MoreFreeTools);
                }
            }
            catch (Exception ex)
            {
                // Failures stop here. Nothing propagates to the caller, and OnUpdateReceived is
                // not raised.
                new NotificationRoutineException(string.Format("Failed to Check Server Data Status for key {0}", key), ex);
            }
        }

        /// <summary>
        /// Connects to the html page to read the data into memory 
        /// </summary>
        /// <param name="url"> The server url to connect too </param>
        /// <returns></returns>
        private bool CheckInternetConnectivity(string url)
        {
            var success = false;
            try
            {
                // With no network, or when the download throws, _webData keeps whatever an earlier
                // call stored.
                if (NetworkInterface.GetIsNetworkAvailable())
                {
                    using (var wc = new WebClient())
                    {
                        _webData = wc.DownloadString(url);
                    }

                    if (!string.IsNullOrEmpty(_webData))
                    {
                        success = true;
                    }
                }
            }
            catch (Exception ex)
            {
                new NotificationRoutineException(string.Format("Unable to reach to site {0} due to {1}", url, ex.Message), ex);
            }
            return success;
        }

        /// <summary>
        /// Begins the data extraction from the html content
        /// </summary>
        /// <returns></returns>
        private bool CheckWithServerWebPage()
        {
            bool foundNewContent = false;
            try
            {
                // Read the master datetime of the web content
                var value = ReadDataFromSite();
                // Compare with local configuration data, if they are different return true
                foundNewContent = CompareContent(DateTimeKey, value);
            }
            catch (Exception ex)
            {
                _log.Error(ex.Message, ex.StackTrace);
            }
            return foundNewContent;
        }

        /// <summary>
        /// Extract master datetime from the html meta tags
        /// </summary>
        /// <returns></returns>
        private DateTime  ReadDataFromSite()
        {
            DateTime date = new DateTime();
            try
            {
                // Matches the exact text of the tag, ignoring case. The name attribute must come
                // before content and use double quotes.
                int idx = _webData.IndexOf("<meta name=\"date\" content=\"", StringComparison.InvariantCultureIgnoreCase);

                if (idx < 0)
                {
                    throw new ApplicationException("Date meta tag not found in the html page.");
                }

                int start = _webData.IndexOf(">", idx, StringComparison.InvariantCultureIgnoreCase);

                // Attributes are split on spaces, so a content or scheme value containing a space
                // is cut at the first space.
                string[] attributes = _webData.Substring(idx, start - idx).Split(' ');

                string dateFormat = "";
                string dateValue = "";



                foreach (string pair in attributes)
                {
                    if (pair.Trim().StartsWith("content", StringComparison.InvariantCultureIgnoreCase))
                    {
                        dateValue = pair.Replace("content=\"", "").Replace("\"", "");
                    }
                    if (pair.Trim().StartsWith("scheme", StringComparison.InvariantCultureIgnoreCase))
                    {
                        dateFormat = pair.Replace("scheme=\"", "").Replace("\"", "");
                    }
                }

                // A free-form parse is tried first. If it fails, the scheme is converted to a .NET
                // format. For example, "YYYY-mm-DD" becomes "yyyy-MM-dd", with mm read as month.
                // It is then parsed with the current UI culture.
                if (!DateTime.TryParse(dateValue, out date))
                {
                    dateFormat = dateFormat.Replace("YYYY", "yyyy").Replace("DD", "dd").Replace("mm", "MM");

                    if (DateTime.TryParseExact(dateValue, dateFormat, CultureInfo.CurrentUICulture,
                                                DateTimeStyles.None, out date))
                    {
                        Console.WriteLine(date);
                    }
                    else
                    {
                        throw new ApplicationException("Unable to parse date from the web page.");
                    }
                }
                
            }
            catch(Exception ex)
            {
               _log.Error(ex.Message, ex.StackTrace);
               // Rethrown after logging. CheckWithServerWebPage logs the error again and reports
               // no new content.
               throw;
            }
            return date;
        }

        /// <summary>
        /// Compare local configuration data with what was extracted from the html content. Detect changes and indicate to the caller.
        /// </summary>
        /// <param name="key">Key in configuration data</param>
        /// <param name="value">Value for the specific key</param>
        /// <returns></returns>
        private bool CompareContent(string key, DateTime value) 
        {
            var result = false;

            // Read configuration
            var dateVal = Utility.ReadFromConfig(key);
            // A missing stored date counts as a first run and always reports new content.
            if (string.IsNullOrEmpty(dateVal))
            {
                isFirstRun = true;
            }
            else
                isFirstRun = false;

            // Compare and detect changes
            if (string.IsNullOrEmpty(dateVal) || value.Date != Convert.ToDateTime(dateVal).Date)
            {
                // Found new content on the server. Save this to local config.
                Utility.WriteToConfig(DateTimeKey, value.ToShortDateString());
                // Only the date part is compared, so changes within the same day are not detected.
                // The value is stored as a culture-dependent short date and read back with
                // Convert.ToDateTime.
                result = true;
            }

            return result;
        }

        /// <summary>
        /// Arguments: whether new content was found, whether this was a first run, and the tab that
        /// the key maps to.
        /// </summary>
        public event NotifyUpdate OnUpdateReceived;
    }
}
