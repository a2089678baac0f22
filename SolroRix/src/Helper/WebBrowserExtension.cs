/*
 * Drives a WPF WebBrowser that shows a page whose URL is read from appSettings under the name of a
 * DynamicServerPageKeysEnum value. LoadDynamicPage checks that the page answers before navigating
 * to it, and otherwise falls back to a bundled HTML file in the StaticHTML folder under the
 * application base directory. The handlers are meant to be wired to the browser's events.
 * Navigated silences script error dialogs, and both Navigated and LoadCompleted swap in the static
 * page when the browser shows one of its own error pages. Navigating keeps the browser on the
 * current URL and hands other web links to the shell. LoadDynamicPage must run before navigation
 * starts, because Navigating compares each target against _url. Dispose kills the external
 * processes that were started.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Windows.Controls;
using System.Windows.Navigation;
using TracerX;
using System.Diagnostics;
using System.Net;
using SolroRix.Models;
using System.Windows.Threading;

namespace SolroRix.Helper
{
    public class WebBrowserExtension:IDisposable
    {
        #region Fields

        /// <summary>
        /// The page the browser is allowed to stay on; it holds the configured address, or the
        /// static file path after a fallback.
        /// </summary>
        private string _url;
        private Logger _log;
        /// <summary>
        /// Processes started for external links, kept so that Dispose can end them.
        /// </summary>
        private List<Process> _processes = new List<Process>();
        /// <summary>
        /// Set by LoadDynamicPage; GetURL uses it to choose the fallback file.
        /// </summary>
        private DynamicServerPageKeysEnum _dynamicServerPageKeysEnum;
        #endregion

        #region InternalInterfaceAndClass

        /// <summary>
        /// COM IServiceProvider declaration, used to reach the browser's IWebBrowser2 object from
        /// its document.
        /// </summary>
        [ComImport, Guid("6D5140C1-7436-11CE-8034-00AA006009FA"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
        private interface IOleServiceProvider
        {
            [PreserveSig]
            int QueryService([In]ref Guid guidService, [In]ref Guid riid, [MarshalAs(UnmanagedType.IDispatch)] out object ppvObject);
        }

        #endregion

        #region Public
        public void WebBrowser_Navigated(WebBrowser webBrowser,object sender, NavigationEventArgs e)
        {
            SetSilent(webBrowser, true);

            if (webBrowser.Document != null)
            {
                var title = ((mshtml.HTMLDocument)webBrowser.Document).nameProp.Trim();
                // These titles are the browser's own error pages, so a failed navigation is
                // replaced by the local page.
                if (title == "Navigation Canceled" || title == "Page Not Found" || title == "This page can’t be displayed" || title == "This program cannot display the webpage")
                {
                    LoadStaticHtmlPage(webBrowser);
                }
            }
        }

        public void WebBrowser_LoadCompleted(WebBrowser webBrowser,object sender, NavigationEventArgs e)
        {
            if (webBrowser.Document == null)
            {
                LoadStaticHtmlPage(webBrowser);
            }
            else
            {
                var title = ((mshtml.HTMLDocument)webBrowser.Document).nameProp.Trim();
                if (title == "Navigation Canceled" || title == "Page Not Found" || title == "This page can’t be displayed" || title == "This program cannot display the webpage")
                {
                    LoadStaticHtmlPage(webBrowser);
                }
            }
            // Hides the document's overflow so that the page shows no scrollbars.
            var disableWebPageScrollJs = @"document.documentElement.style.overflow ='hidden'";
            // Checked again because a fallback navigation above is asynchronous and may leave
            // Document still null.
            if (webBrowser.Document != null)
            {
                webBrowser.InvokeScript("execScript", new Object[] { disableWebPageScrollJs, @"JavaScript" });
            }
        }

        public void WebBrowser_Navigating(WebBrowser webBrowser,object sender, NavigatingCancelEventArgs e)
        {
            // Any target whose text does not contain _url, compared case-insensitively, is
            // cancelled in the browser; links under the current page stay inline.
            if (!e.Uri.ToString().Trim().ToLower().Contains(_url.Trim().ToLower()))
            {
                e.Cancel = true;
                // Only web links are handed to the shell; other schemes, files and programs are not started.
                if (e.Uri.Scheme != Uri.UriSchemeHttp && e.Uri.Scheme != Uri.UriSchemeHttps)
                {
                    return;
                }
                // With only the URI as FileName, the shell opens the link in the system's default
                // handler.
                var startInfo = new ProcessStartInfo { FileName = e.Uri.ToString() };
                try
                {
                    var process = Process.Start(startInfo);
                    // The shell may hand the link to a running browser and return no process.
                    if (process != null)
                    {
                        _processes.Add(process);
                    }
                }
                catch (Exception ex)
                {
                    if (_log == null)
                    {
                        _log = MelretroAppContainer.ResolveInstance(typeof(Logger)) as Logger;
                    }
                    _log.Error(string.Format("Failed to open {0}. {1}", e.Uri, ex.Message), ex.StackTrace);
                }
            }
        }

        /// <summary>
        /// Reads the page URL for the key from config and issues a synchronous HTTP request. It
        /// navigates only on a 200 response whose final path does not contain "404"; otherwise it
        /// loads the static page.
        /// </summary>
        public void LoadDynamicPage(WebBrowser webBrowser,DynamicServerPageKeysEnum dynamicServerPageKeysEnum)
        {
            try
            {
                _dynamicServerPageKeysEnum = dynamicServerPageKeysEnum;
                _url = Utility.ReadFromConfig(_dynamicServerPageKeysEnum.ToString());
                // GetResponse throws a WebException for error statuses and network failures, which
                // the catch below turns into the static fallback.
                var request = (HttpWebRequest)WebRequest.Create(_url);
                using (var response = (HttpWebResponse)request.GetResponse())
                {
                    // ResponseUri is the address after any redirects, so a redirect to a not-found
                    // page is also treated as failure.
                    if (response != null && response.StatusCode == HttpStatusCode.OK && response.ResponseUri != null && !response.ResponseUri.AbsolutePath.Contains("404"))
                    {
                        UseDispatcherIfNecessary(webBrowser, () => { webBrowser.Navigate(new Uri(_url)); });
                    }
                    else
                    {
                        LoadStaticHtmlPage(webBrowser);
                    }
                }
            }
            catch (Exception ex)
            {
                if (_log == null)
                {
                    _log = MelretroAppContainer.ResolveInstance(typeof(Logger)) as Logger;
                }
                _log.Error(string.Format("Failed to load Dynamic HTML page. {0}", ex.Message), ex.StackTrace);
                LoadStaticHtmlPage(webBrowser);
            }
        }

        #endregion

        #region Private
        /// <summary>
        /// Uses the dispatcher in case the browser was created in a different thread
        /// </summary>
        /// <param name="webBrowser"></param>
        /// <param name="actionToBeExecuted"></param>
        private void UseDispatcherIfNecessary(WebBrowser webBrowser,Action actionToBeExecuted)
        {
            // Runs the action directly on the browser's thread; from any other thread it is
            // marshalled synchronously through the browser's Dispatcher.
            if (webBrowser.Dispatcher.CheckAccess())
            {
                actionToBeExecuted();
            }
            else
            {
                webBrowser.Dispatcher.Invoke(actionToBeExecuted);
            }
        }

        /// <summary>
        /// Navigates to the bundled file for the current key when it exists; if it is missing, the
        /// browser keeps its current content.
        /// </summary>
        private void LoadStaticHtmlPage(WebBrowser webBrowser)
        {
            try
            {
                var path = GetURL();
                if (System.IO.File.Exists(path))
                {
                    // Backslashes become forward slashes for the file Uri. _url now points at the
                    // local file, so Navigating keeps navigation inside the static page.
                    _url = path.Replace(@"\", @"/");
                    UseDispatcherIfNecessary(webBrowser, () => { webBrowser.Navigate(new Uri(_url)); });
                }
            }
            catch (Exception ex)
            {
                if (_log == null)
                {
                    _log = MelretroAppContainer.ResolveInstance(typeof(Logger)) as Logger;
                }
                _log.Error(string.Format("Failed to load  HTML page. {0}", ex.Message), ex.StackTrace);
            }
        }

        /// <summary>
        /// Builds the full path of the static page for the current key; a key with no case here
        /// gives an empty string, which File.Exists rejects.
        /// </summary>
        private string GetURL()
        {
            var startupPath = AppDomain.CurrentDomain.BaseDirectory;
            var url = string.Empty;
            switch (_dynamicServerPageKeysEnum)
            {
                case DynamicServerPageKeysEnum.LevelUpPage:
                    url = string.Format("{0}StaticHTML\\InventoryCheck-levelup.htm", startupPath);
                    break;
                case DynamicServerPageKeysEnum.ResourcesPage:
                    url = string.Format("{0}StaticHTML\\InventoryCheck-resources.htm", startupPath);
                    break;
                case DynamicServerPageKeysEnum.MoreFreeToolsPage:
                    url = string.Format("{0}StaticHTML\\InventoryCheck-morefreetools.htm", startupPath);
                    break;
            }            
            return url;
        }

        /// <summary>
        /// Sets the underlying browser's Silent property so that it shows no script error or other
        /// dialog boxes; it does nothing when the document does not expose the service provider.
        /// </summary>
        private void SetSilent(WebBrowser browser, bool silent)
        {
            if (browser == null)
                throw new ArgumentNullException("browser");

            // get an IWebBrowser2 from the document
            IOleServiceProvider sp = browser.Document as IOleServiceProvider;
            if (sp != null)
            {
                Guid IID_IWebBrowserApp = new Guid("0002DF05-0000-0000-C000-000000000046");
                Guid IID_IWebBrowser2 = new Guid("D30C1661-CDAF-11d0-8A3E-00C04FC9E26E");

                object webBrowser;
                // Asks the document's service provider for the browser object as IWebBrowser2.
                sp.QueryService(ref IID_IWebBrowserApp, ref IID_IWebBrowser2, out webBrowser);
                if (webBrowser != null)
                {
                    // Silent is set through late-bound IDispatch, because the returned object is
                    // only known as an IDispatch.
                    webBrowser.GetType().InvokeMember("Silent", BindingFlags.Instance | BindingFlags.Public | BindingFlags.PutDispProperty, null, webBrowser, new object[] { silent });
                }
            }

        }
        #endregion

        #region IDisposable Implementation
        /// <summary>
        /// Kills every started process that is still running and releases each process handle.
        /// </summary>
        public void Dispose()
        {
            foreach (var process in _processes)
            {
                if (!process.HasExited)
                {
                    process.Kill();
                }
                process.Dispose();
            }
        }
        #endregion
    }
}
