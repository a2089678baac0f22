/*
 * Shows a page served under the MoreFreeToolsPage key in an embedded web browser and lets
 * WebBrowserExtension handle its navigation. The constructor loads the page and forwards the
 * browser's Navigating, Navigated and LoadCompleted events to the extension, passing the browser
 * with each. ReloadPage loads the same key again. The container's OnDispose event detaches the
 * three handlers. MakeVisible shows or collapses the control.
 */
using SolroRix.Helper;
using SolroRix.Interfaces.Views;
using SolroRix.Models;
using System.Windows;
using System.Windows.Navigation;

namespace SolroRix
{
    /// <summary>
    /// Interaction logic for MoreFreeToolsView.xaml
    /// </summary>
    public partial class MoreFreeToolsView : System.Windows.Controls.UserControl, IMoreFreeToolsView, INotifyReloadPage
    {
        #region Private Members

        private bool _makeVisible;
        /// <summary>
        /// One extension instance serves the first load, every reload and every forwarded event of
        /// this browser.
        /// </summary>
        private WebBrowserExtension _webBrowserExtension;
        #endregion

        #region Public Constructor

        public MoreFreeToolsView()
        {
            InitializeComponent();
            _webBrowserExtension = new WebBrowserExtension();
            // The handlers are attached before the first load, so that load's events are forwarded
            // too.
            moreFreeToolsWebBrowser.Navigating += WebBrowser_Navigating;
            moreFreeToolsWebBrowser.LoadCompleted += WebBrowser_LoadCompleted;
            moreFreeToolsWebBrowser.Navigated += WebBrowser_Navigated;            
            _webBrowserExtension.LoadDynamicPage(moreFreeToolsWebBrowser, DynamicServerPageKeysEnum.MoreFreeToolsPage);
            // Hooking the container's dispose event ties the removal of the browser handlers to
            // the container's lifetime.
            MelretroAppContainer.ResolveInstance<MelretroAppContainer>().OnDispose += Instance_OnDispose;
        }

        private void Instance_OnDispose()
        {
            moreFreeToolsWebBrowser.Navigating -= WebBrowser_Navigating;
            moreFreeToolsWebBrowser.LoadCompleted -= WebBrowser_LoadCompleted;
            moreFreeToolsWebBrowser.Navigated -= WebBrowser_Navigated;
        }

        void WebBrowser_Navigated(object sender, NavigationEventArgs e)
        {
           // Each handler passes the browser as the first argument, alongside sender and args, so
           // the extension always works on this control's browser.
           _webBrowserExtension.WebBrowser_Navigated(moreFreeToolsWebBrowser, sender, e);
        }

        void WebBrowser_LoadCompleted(object sender, NavigationEventArgs e)
        {
           _webBrowserExtension.WebBrowser_LoadCompleted(moreFreeToolsWebBrowser,sender, e);
        }

        void WebBrowser_Navigating(object sender, NavigatingCancelEventArgs e)
        {
            _webBrowserExtension.WebBrowser_Navigating(moreFreeToolsWebBrowser, sender, e);
        }
        #endregion

        #region INotifyReloadPage Members
        public void ReloadPage()
        {
            _webBrowserExtension.LoadDynamicPage(moreFreeToolsWebBrowser, DynamicServerPageKeysEnum.MoreFreeToolsPage);
        }
        #endregion

        #region IMoreFreeToolsView Members

        public bool MakeVisible
        {
            get { return _makeVisible; }
            set
            {
                _makeVisible = value;    
                // Collapsed, unlike Hidden, leaves no empty space in the layout while the view is
                // not shown.
                this.Visibility = _makeVisible ? Visibility.Visible : Visibility.Collapsed;
            }
        }
        #endregion
    }
}
