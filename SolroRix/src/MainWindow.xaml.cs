/*
 * Code-behind for the main window. It resolves the four tab views, the main view model and the
 * Logger from the container, and shows one tab view at a time in UserControlGrid. ShowTab first
 * resets every tab button and view flag, then puts the chosen view in the grid and clears that
 * tab's notification flag. Maximize and restore go through ChangeWindowState, reached from the
 * view model or by double-clicking named title elements. Window_SizeChanged keeps the button image
 * and tooltip in step with the actual size. A message hook, attached once the native handle
 * exists, brings this window to the front on request.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Interop;
using SolroRix.Helper;
using SolroRix.Interfaces.ViewModels;
using SolroRix.Interfaces.Views;
using SolroRix.Models;
using TracerX;

namespace SolroRix
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow : Window, IMainWindowView
    {
        #region Private members

        private IMainWindowViewModel _mainWindowViewModel;
        private Logger _log;
        private IDashboardView _dashboardView;
        private ILevelUpView _levelUpView;
        private IResourcesView _resourcesView;
        private IMoreFreeToolsView _moreFreeToolsView;

        #endregion

        #region Public Constructor

        public MainWindow()
        {
            InitializeComponent();
            // The native handle does not exist yet in the constructor, so the WndProc hook is
            // attached from the SourceInitialized handler.
            SourceInitialized += MainWindow_SourceInitialized;
            // Pressing the left button on the title grid drags the window. DragMove needs that
            // button to be down, which this event ensures.
            melretroTitle.MouseLeftButtonDown += (sender, args) => DragMove();
            // Caps the height at the primary screen's maximized height, the same bound that
            // Window_SizeChanged compares against.
            MaxHeight = SystemParameters.MaximizedPrimaryScreenHeight;
            // Runs after InitializeComponent because it ends in ShowTab, which sets styles on the
            // named tab buttons.
            InitSpecificData();
        }

        #endregion


        #region  IMainWindowView Members

        public void ShowTab(MainTabs maintab)
        {
            try
            {
                // The order matters: resetting first leaves all four buttons with the plain style,
                // so only the chosen tab's button then gets the image style.
                var styleWithImage = SetDefaultState();
                ActivateContentControl(maintab, styleWithImage);
                NotifyToOffNotificationSymbol(maintab);
            }
            catch (Exception ex)
            {
                _log.Error($"Failed to Show Tab. {ex.Message}", ex.StackTrace);
            }
        }

        /// <summary>
        /// The grid holds one view at a time: each case clears it before adding the chosen view, so
        /// the previous view leaves the visual tree. The same container-resolved instances are
        /// reused on every switch. An unknown tab value leaves the grid's current view in place,
        /// with every button already reset to the plain style.
        /// </summary>
        private void ActivateContentControl(MainTabs maintab, Style styleWithImage)
        {
            switch (maintab)
            {
                case MainTabs.Dashboard:
                    btnDashboard.Style = styleWithImage;
                    _dashboardView.MakeVisible = true;
                    UserControlGrid.Children.Clear();
                    UserControlGrid.Children.Add((System.Windows.Controls.UserControl)_dashboardView);
                    break;
                case MainTabs.LevelUp:
                    btnLevelUp.Style = styleWithImage;
                    _levelUpView.MakeVisible = true;
                    UserControlGrid.Children.Clear();
                    UserControlGrid.Children.Add((System.Windows.Controls.UserControl)_levelUpView);
                    break;
                case MainTabs.Resources:
                    btnResources.Style = styleWithImage;
                    _resourcesView.MakeVisible = true;
                    UserControlGrid.Children.Clear();
                    UserControlGrid.Children.Add((System.Windows.Controls.UserControl)_resourcesView);
                    break;
                case MainTabs.MoreFreeTools:
                    btnMoreFreeTools.Style = styleWithImage;
                    _moreFreeToolsView.MakeVisible = true;
                    UserControlGrid.Children.Clear();
                    UserControlGrid.Children.Add((System.Windows.Controls.UserControl)_moreFreeToolsView);
                    break;
                default:
                    break;
            }
        }

        public void ShowWindow()
        {
            Show();
        }

        public void MinimizeWindow()
        {
            WindowState = WindowState.Minimized;
        }

        /// <summary>
        /// Returns the new button image path from ChangeWindowState for the caller to apply.
        /// </summary>
        public string MaximizeWindow(bool isRestore)
        {
            return ChangeWindowState();
        }

        public void ExitWindow()
        {
            Close();
        }
        #endregion

        #region Pivate methods

        /// <summary>
        /// This method is a specificly initialise MainWindow data context with all views
        /// and resolve Logger instance
        /// /// </summary>
        private void InitSpecificData()
        {
            // All four views must be resolved before ShowTab below, which uses each of them in
            // SetDefaultState.
            _dashboardView = MelretroAppContainer.ResolveInstance(typeof(IDashboardView)) as IDashboardView;
            _levelUpView = MelretroAppContainer.ResolveInstance(typeof(ILevelUpView)) as ILevelUpView;
            _resourcesView = MelretroAppContainer.ResolveInstance(typeof(IResourcesView)) as IResourcesView;
            _moreFreeToolsView = MelretroAppContainer.ResolveInstance(typeof(IMoreFreeToolsView)) as IMoreFreeToolsView;
            _mainWindowViewModel = MelretroAppContainer.ResolveInstance(typeof(IMainWindowViewModel)) as IMainWindowViewModel;
            // The Logger is resolved before ShowTab so its catch block can log a failure.
            _log = MelretroAppContainer.ResolveInstance(typeof(Logger)) as Logger;
            // set viewmodel to datacontext
            if (_mainWindowViewModel != null)
                DataContext = _mainWindowViewModel;

            // The dashboard is the opening tab.
            ShowTab(MainTabs.Dashboard);
            this.Closed += (a, b) => { this.Close(); };
        }

        /// <summary>
        /// set default visbiliity of tabs and return specifc style to
        /// set to selected tab.
        /// </summary>
        /// <returns></returns>
        private Style SetDefaultState()
        {
            // FindResource throws if a key is missing, while as gives null if the resource is not
            // a Style.
            var styleWithImage = this.FindResource("WindowButtonStyleWithImage") as Style;
            var defaultTabView = this.FindResource("WindowButtonStyle") as Style;
            btnDashboard.Style = defaultTabView;
            btnLevelUp.Style = defaultTabView;
            btnResources.Style = defaultTabView;
            btnMoreFreeTools.Style = defaultTabView;
            // The dashboard view stays flagged visible here. The grid still shows only the view
            // that ActivateContentControl adds.
            _dashboardView.MakeVisible = true;
            _levelUpView.MakeVisible = false;
            _resourcesView.MakeVisible = false;
            _moreFreeToolsView.MakeVisible = false;
            return styleWithImage;
        }

        /// <summary>
        /// Clears a tab's notification flag only if it is set, and marks that tab as clicked in
        /// HostInformation at the same time. Dashboard has no notification, so it is a no-op.
        /// HostInformation is looked up from the container on every call.
        /// </summary>
        private void NotifyToOffNotificationSymbol(MainTabs maintab)
        {
            var hostInformation = MelretroAppContainer.ResolveInstance(typeof(HostInformation)) as HostInformation;
            switch (maintab)
            {
                case MainTabs.Dashboard:
                    break;
                case MainTabs.LevelUp:
                    if (_mainWindowViewModel.LevelUpNotification)
                    {
                        _mainWindowViewModel.LevelUpNotification = false;
                        hostInformation.IsLevelUpClicked = true;
                    }
                    break;
                case MainTabs.MoreFreeTools:
                    if (_mainWindowViewModel.MoreFreeToolsNotification)
                    {
                        _mainWindowViewModel.MoreFreeToolsNotification = false;
                        hostInformation.IsMoreFreeToolsClicked = true;
                    }
                    break;
                case MainTabs.Resources:
                    if (_mainWindowViewModel.ResourcesNotification)
                    {
                        _mainWindowViewModel.ResourcesNotification = false;
                        hostInformation.IsResourceesClicked = true;
                    }
                    break;
                default:
                    break;
            }
        }

        #endregion


        #region Private Methods
        /// <summary>
        /// This method is catch a MainWindow SizeChnaged event  and set MaxButtonImage 
        /// according Size to maximize to restore image and vice a versa.
        /// /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Window_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            // The window is treated as maximized only when both height and width reach the primary
            // screen's maximized size; any smaller size sets Normal. Unlike ChangeWindowState, this sets
            // the button image on the view model directly.
            if (e.NewSize.Height >= SystemParameters.MaximizedPrimaryScreenHeight && e.NewSize.Width >= SystemParameters.MaximizedPrimaryScreenWidth)
            {
                WindowState = WindowState.Maximized;
                _mainWindowViewModel.MaxButtonImagePath = "../Assets/Restore-Icon-Orange.png";
                maxRestBtn.ToolTip = "Restore";
            }
            else
            {
                WindowState = WindowState.Normal;
                maxRestBtn.ToolTip = "Maximize";
                _mainWindowViewModel.MaxButtonImagePath = "../Assets/Maximize-Melretro.png";
            }
        }

        /// <summary>
        /// This method is catch MainWindow double click action from the specified controls
        /// and simulate maximize/normal button click.
        /// /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Window_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            // Only double-clicks whose direct target is one of the named title elements toggle the
            // state. The match uses both the type name and the element name, so double-clicks on
            // other controls are ignored.
            if ((e.MouseDevice.Target != null && e.MouseDevice.Target.GetType().Name == "Border" && ((System.Windows.Controls.Border)e.MouseDevice.Target).Name == "appBorder") ||
                (e.MouseDevice.Target != null && e.MouseDevice.Target.GetType().Name == "Grid" && ((Grid)e.MouseDevice.Target).Name == "melretroTitle") ||
                (e.MouseDevice.Target != null && e.MouseDevice.Target.GetType().Name == "Image" && ((Image)e.MouseDevice.Target).Name == "melretroImage") ||
                (e.MouseDevice.Target != null && e.MouseDevice.Target.GetType().Name == "TextBlock" && (((TextBlock)e.MouseDevice.Target).Name == "melretroText1" || ((TextBlock)e.MouseDevice.Target).Name == "melretroText2")) ||
                (e.MouseDevice.Target != null && e.MouseDevice.Target.GetType().Name == "TextBlock" && ((TextBlock)e.MouseDevice.Target).Name == "melretroVersion"))
            {
                // The returned image path is discarded here. When the size changes,
                // Window_SizeChanged sets the image on the view model instead.
                ChangeWindowState();
            }

        }

        /// <summary>
        /// Toggles the window between maximized and normal state and returns
        /// the image path for the maximize/restore button.
        /// </summary>
        /// <returns></returns>
        private string ChangeWindowState()
        {
            // Example: a maximized window goes to Normal and returns the maximize icon path, with
            // the tooltip "Maximize". Any other state, including Minimized, goes to Maximized and
            // returns the restore icon.
            string imagePath = string.Empty;
            if (WindowState == WindowState.Maximized)
            {
                WindowState = WindowState.Normal;
                imagePath = "../Assets/Maximize-Melretro.png";
                maxRestBtn.ToolTip = "Maximize";
            }
            else
            {
                WindowState = WindowState.Maximized;
                imagePath = "../Assets/Restore-Icon-Orange.png";
                maxRestBtn.ToolTip = "Restore";
            }
            return imagePath;
        }

        /// <summary>
        /// Hooks WndProc to the window once it has a handle.
        /// </summary>
        private void MainWindow_SourceInitialized(object sender, EventArgs e)
        {
            // The hook then sees every message sent to this window's handle.
            HwndSource.FromHwnd(new WindowInteropHelper(this).Handle).AddHook(WndProc);
        }

        private IntPtr WndProc(IntPtr hwnd, int msg, IntPtr wParam, IntPtr lParam, ref bool handled)
        {
            // Only SingleInstance.WM_SHOWFIRSTINSTANCE is acted on. handled stays false and
            // IntPtr.Zero is returned, so every message, this one included, continues to WPF's own
            // processing.
            if (msg == SingleInstance.WM_SHOWFIRSTINSTANCE)
            {
                WinApi.ShowToFront(hwnd);
            }
            return IntPtr.Zero;
        }
        #endregion
    }
}
