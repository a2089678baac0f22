/*
 * Drives the connect-to-server window: it holds the host list, the chosen host, the authentication
 * type and the credentials. When the app container signals launch, it restores these from the
 * container's HostInformation, and it connects through IConnectToServerModel. A browse sentinel at
 * the head of the host list opens the browse dialog instead of being selected. Connect runs as an
 * AsyncRelayCommand whose work hides the window and calls the model. Its completion or failure
 * callback writes the current fields back into HostInformation and shows the window again when the
 * connection did not succeed. Cancel hides the window and reloads the fields from HostInformation.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Net;
using System.Windows.Input;
using SolroRix.Helper;
using SolroRix.Interfaces.Models;
using SolroRix.Interfaces.ViewModels;
using SolroRix.Interfaces.Views;
using TracerX;
using SolroRix.Models;

namespace SolroRix.ViewModels
{
    /// <summary>
    /// This class represents the view model for Connect to server window.
    /// </summary>
    public class ConnectToServerViewModel : ViewModelBase, IConnectToServerViewModel
    {
        #region Declaration

        /// <summary>
        /// Selecte host name.
        /// </summary>
        private string _hostNameSelected;

        /// <summary>
        /// Host names observable collection.
        /// </summary>
        private ObservableCollection<string> _hostNames;

        /// <summary>
        /// Connect to server window handle.
        /// </summary>
        private IConnectToServer _connectToServerHandler;

        /// <summary>
        /// Connect relay command.
        /// </summary>
        private ICommand _connectCommand;

        /// <summary>
        /// Cancel relay command.
        /// </summary>
        private ICommand _cancelCommand;

        /// <summary>
        /// USer name.
        /// </summary>
        private string _userName;

        /// <summary>
        /// Password.
        /// </summary>
        private string _password;

        /// <summary>
        /// Initial text.
        /// </summary>
        private string _initialText;

        /// <summary>
        /// is remember checked or not.
        /// </summary>
        private bool _isRemember;

        /// <summary>
        /// Connect with provided credentials or not.
        /// </summary>
        private bool _isConnected;

        /// <summary>
        /// Connect to server model.
        /// </summary>
        private readonly IConnectToServerModel _connectToServerModel;

        /// <summary>
        /// Host information.
        /// </summary>
        private HostInformation _hostInformation;

        /// <summary>
        /// Load host asynchronous call.
        /// </summary>
        private AsyncRelayCommand _loadHostAsyncHandle;

        /// <summary>
        /// Computer names.
        /// </summary>
        private List<string> _computerNames;

        /// <summary>
        /// Logging.
        /// </summary>
        private TracerX.Logger _log;

        /// <summary>
        /// Selected host name.
        /// </summary>
        private string _enteredHostName;

        /// <summary>
        /// Authentication type.
        /// </summary>
        private string _authenticationTypeSelected;

        /// <summary>
        /// Authentication types.
        /// </summary>
        private List<string> _authenticationTypes;

        /// <summary>
        /// User name kept while Windows authentication is selected, so that switching back to SQL
        /// Server authentication can restore it.
        /// </summary>
        private string _previousUser;

        /// <summary>
        /// Sentinel entry kept first in every host list; choosing it opens the browse dialog, and
        /// it is never stored as the selected host.
        /// </summary>
        private const string _browseForMore = "<Browse for more...>";
        /// <summary>
        /// Shown as InitialText whenever no host is selected; the leading space is part of the
        /// caption.
        /// </summary>
        private const string overrideListCaption = " Select Server";
        private bool _isLocalhost;
        private bool _isAutoConnect;
        #endregion

        #region Propeties
        /// <summary>
        /// Host information.
        /// </summary>
        private HostInformation HostInfo
        {
            get
            {
                // Resolved lazily on first use and cached; if the container returns something
                // other than HostInformation, the cast gives null and later reads resolve again.
                if (this._hostInformation == null)
                {
                    this._hostInformation = MelretroAppContainer.ResolveInstance(typeof(HostInformation)) as HostInformation;
                }

                return this._hostInformation;
            }
        }
        #endregion

        string LocalhostUserInfo = string.Format("{0}\\{1}", Environment.UserDomainName, Environment.UserName);
       
        #region Constructor

        /// <summary>
        /// constructor.
        /// </summary>
        public ConnectToServerViewModel()
        {
            this._connectToServerModel = MelretroAppContainer.ResolveInstance(typeof(IConnectToServerModel)) as IConnectToServerModel;
            MelretroAppContainer container = MelretroAppContainer.ResolveInstance(typeof(MelretroAppContainer)) as MelretroAppContainer;
            // The container raises OnNotifyToLaunch with a first-run flag; this handler restores
            // saved settings and may start an auto-connect.
            container.OnNotifyToLaunch += this.AppOnNotifyToLaunch;

            this._log = MelretroAppContainer.ResolveInstance(typeof(TracerX.Logger)) as TracerX.Logger;

            // On container dispose, only the host-loading command is cancelled.
            container.OnDispose += this.ExecuteDispose;
            this._authenticationTypes = new List<string>() { "Windows Authentication", "SQL Server Authentication" };
            // Index 1 is SQL Server authentication; its setter runs with no previous user, so
            // UserName starts null.
            this.AuthenticationTypeSelected = this._authenticationTypes[1];
            // Until loading completes the list holds only the sentinel. AppOnNotifyToLaunch may
            // append saved servers to it before LoadHostNameCompleted replaces the collection.
            HostNames = new ObservableCollection<string>() { _browseForMore }; 
            // The host list loads once the settings are there, after AppOnNotifyToLaunch.
            this.InitialText = "Loading...";
            // LoadHostNames does the work, LoadHostNameCompleted publishes the result, and
            // OnException only logs a failure.
            this._loadHostAsyncHandle = new AsyncRelayCommand(x => this.LoadHostNames(), null, this.LoadHostNameCompleted, this.OnException, null);
            container.OnNotifyToLaunch += x => this._loadHostAsyncHandle.Execute(null);
        }

        #endregion

        #region IConnectToServerViewModel Members
        /// <summary>
        /// host names observable collection.
        /// </summary>
        public ObservableCollection<string> HostNames
        {
            get
            {
                return this._hostNames;
            }

            set
            {
                this._hostNames = value;
                this.NotifyPropertyChanged("HostNames");
            }
        }

        /// <summary>
        /// Selected host name.
        /// </summary>
        public string HostNameSelected
        {
            get
            {
                return this._hostNameSelected;
            }

            set
            {
                // A blank value is not stored: only the caption changes, and the previous host
                // stays selected.
                if (string.IsNullOrEmpty(value) || string.IsNullOrWhiteSpace(value))
                {
                    InitialText = overrideListCaption;
                }
                else
                {
                    InitialText = string.Empty;
                    if (value == _browseForMore)
                    {
                        if (this._connectToServerHandler == null)
                        {
                            this._connectToServerHandler = MelretroAppContainer.ResolveInstance(typeof(IConnectToServer)) as IConnectToServer;
                        }


                        // The browse dialog opens only once the connect window has launched;
                        // before that, choosing the sentinel just clears the caption and raises
                        // the change.
                        if (this._connectToServerHandler.IsConnectToServerLaunched)
                        {
                            IBrowseServers serverDlg = Utility.GetBrowseServer();
                            if (serverDlg == null)
                            {
                                this._log.Error("Failed to get browse server dialog handle.");
                                return;
                            }

                            string hostName = serverDlg.ShowBrowseServers(false);
                            // A non-blank result is fed back through this setter, where the
                            // ordinary branch stores it and mirrors it to EnteredHostName.
                            if (!string.IsNullOrEmpty(hostName) && !string.IsNullOrWhiteSpace(hostName))
                            {
                                 this.HostNameSelected = hostName;
                            }
                            else
                            {
                                InitialText = overrideListCaption;
                                // Reassigning the current value re-enters the setter. A null
                                // previous host leads to the blank branch and its caption; a
                                // stored one changes nothing but raises the change again for that
                                // host.
                                HostNameSelected = _hostNameSelected;
                            }
                        }
                    }
                    else if (_hostNameSelected != value)
                    {
                        // Only a real change is stored, and it also becomes EnteredHostName, the
                        // name that validation and Connect use.
                        this._hostNameSelected = value;
                        this.EnteredHostName = value;
                    }
                }
                
                // Raised on every path except the failed dialog lookup above, even when nothing
                // was stored.
                this.NotifyPropertyChanged("HostNameSelected");
            }
        }

        /// <summary>
        /// Entered host name property.
        /// </summary>
        public string EnteredHostName
        {
            get
            {
                return this._enteredHostName;
            }

            set
            {
                // The sentinel never becomes the entered name and is swapped for the current
                // selection; for example, with "srv1" selected, setting the sentinel stores
                // "srv1".
                this._enteredHostName = value != _browseForMore ? value : HostNameSelected;
                // An empty string also clears the caption; only null leaves it.
                if (this._enteredHostName != null)
                {
                    this.InitialText = string.Empty;
                }

                this.NotifyPropertyChanged("EnteredHostName");
            }
        }

        /// <summary>
        /// is auto connect property.
        /// </summary>
        public bool IsAutoConnect
        {
            get
            {
                return this._isAutoConnect;
            }

            set
            {
                this._isAutoConnect = value;
                this.NotifyPropertyChanged("IsAutoConnect");
            }
        }

        /// <summary>
        /// is remember property.
        /// </summary>
        public bool IsRemember
        {
            get
            {
                return this._isRemember;
            }

            set
            {
                this._isRemember = value;
                this.NotifyPropertyChanged("IsRemember");
            }
        }

        /// <summary>
        /// USer name property.
        /// </summary>
        public string UserName
        {
            get
            {
                return this._userName;
            }

            set
            {
                this._userName = value;
                NotifyPropertyChanged("UserName");
            }
        }

        /// <summary>
        /// Password property.
        /// </summary>
        public string Password
        {
            get
            {
                return this._password;
            }

            set
            {
                this._password = value;
                NotifyPropertyChanged("Password");
            }
        }

        /// <summary>
        /// Authentication type selected property.
        /// </summary>
        public string AuthenticationTypeSelected
        {
            get
            {
                return this._authenticationTypeSelected;
            }

            set
            {
                this._authenticationTypeSelected = value;
                NotifyPropertyChanged("AuthenticationTypeSelected");

                // The two authentication types are told apart by substring, so renaming the
                // entries in the constructor's list changes this test and the "SQL" tests
                // elsewhere.
                if (this._authenticationTypeSelected.Contains("Windows"))
                {
                    _previousUser = UserName;
                    UserName = LocalhostUserInfo;
                    Password = string.Empty;
                }
                else
                {
                    // The local account is never restored as a SQL Server user; it becomes an
                    // empty user name instead.
                    if (!string.IsNullOrEmpty(_previousUser) && _previousUser.Equals(LocalhostUserInfo))
                        _previousUser = string.Empty;
                    UserName = _previousUser;
                }
            }
        }


        /// <summary>
        /// Authentication types property.
        /// </summary>
        public List<string> AuthenticationTypes
        {
            get
            {
                return this._authenticationTypes;
            }
        }

        /// <summary>
        /// Intila text property.
        /// </summary>
        public string InitialText
        {
            get
            {
                return this._initialText;
            }

            set
            {
                this._initialText = value;
                this.NotifyPropertyChanged("InitialText");
            }
        }

        /// <summary>
        /// Cancel command.
        /// </summary>
        public ICommand CancelCommand
        {
            get
            {
                return this._cancelCommand ?? (this._cancelCommand = new RelayCommand(this.CancelWindow));
            }
        }

        /// <summary>
        /// Connect Command.
        /// </summary>
        public ICommand ConnectCommand
        {
            get
            {
                // Created once. ConnectMachine is the work, CanConnectMachine gates it, and
                // ConnectCompleted and OnConnectFailure finish it.
                return this._connectCommand ?? (this._connectCommand =
                    new AsyncRelayCommand(this.ConnectMachine,
                        this.CanConnectMachine,
                        this.ConnectCompleted,
                        this.OnConnectFailure,
                        null));
            }
        }

        private void OnConnectFailure(Exception obj)
        {
            // Even a failed attempt saves the current fields to HostInformation, so a later Cancel
            // restores what was tried.
            SetHostInformation();
            this._log.Error(obj.Message, obj.StackTrace, obj);
            IMelretroMessageBox messageBox = MelretroAppContainer.ResolveInstance(typeof(IMelretroMessageBox)) as IMelretroMessageBox;            
            if (messageBox != null)
                messageBox.ShowWindow(obj.Message, MelretroMessageBoxIcon.Error);
            // Reopens the window that ConnectMachine hid.
            this._connectToServerHandler.ShowWindow();
        }

        /// <summary>
        /// Hit connect command.
        /// </summary>
        public void ReConnect()
        {
            // Runs the cached connect command with a null argument, reusing its completion and
            // failure handling.
            ConnectCommand.Execute(null);
        }


        /// <summary>
        /// Checks if Localhost is selected
        /// </summary>
        public bool IsLocalhost
        {
            get
            {
                return _isLocalhost;
            }
            set
            {
                _isLocalhost = value;
                NotifyPropertyChanged("IsLocalhost");
            }
        }
        #endregion

        #region Private Methods

        /// <summary>
        /// Validate data before connect.
        /// </summary>
        /// <param name="obj">RelayCommand object.</param>
        /// <returns>Validation result.</returns>
        private bool CanConnectMachine(object obj)
        {
            bool canConnect = false;
            // For SQL Server authentication, the user and password must be both empty or both
            // non-blank, and a whitespace-only value fails both tests. For example, host "srv1"
            // with user "sa" and no password gives false, while no user and no password gives
            // true.
            if (this.AuthenticationTypeSelected.Contains("SQL"))
            {
                canConnect = !string.IsNullOrEmpty(EnteredHostName)
                    && !string.IsNullOrWhiteSpace(EnteredHostName)
                    && IsValidIPAddressFormat(EnteredHostName)
                    &&
                    ((string.IsNullOrEmpty(this.UserName)
                         && string.IsNullOrWhiteSpace(this.UserName)
                         && string.IsNullOrEmpty(this.Password)
                         && string.IsNullOrWhiteSpace(this.Password))

                    ||

                    ((!string.IsNullOrEmpty(this.UserName)
                        && !string.IsNullOrWhiteSpace(this.UserName))
                        && (!string.IsNullOrEmpty(this.Password)
                            && !string.IsNullOrWhiteSpace(this.Password))));
            }
            else
            {
                // Windows authentication needs only a non-blank host that passes the address
                // check.
                canConnect = !string.IsNullOrEmpty(EnteredHostName)
                    && !string.IsNullOrWhiteSpace(EnteredHostName)
                    && IsValidIPAddressFormat(EnteredHostName);

            }
            return canConnect;
        }
        /// <summary>
        /// Validates the IP address provided by user
        /// </summary>
        /// <param name="enteredHostName">user provided IP address</param>
        /// <returns>bool true if IP is valid</returns>
        private bool IsValidIPAddressFormat(string enteredHostName)
        {
            bool isValidIp = false;
           
            // Names without a dot are always accepted, and so are dotted DNS names such as
            // "db.corp.local". A dotted host of digits only is treated as IPv4 and must be four
            // numeric parts of at most 255.
            if(enteredHostName.Contains(".") && enteredHostName.Split('\\')[0].All(x => char.IsDigit(x) || x == '.'))
            {
                string []instance= enteredHostName.Split('\\');
                // Empty parts are removed before the parts are counted.
                string[] ipAddressChunks=instance[0].Split(new char[] { '.' }, StringSplitOptions.RemoveEmptyEntries);
               
                // Any count other than four leaves the result false; for example, "10.0.0" is
                // rejected.
                if (ipAddressChunks.Length == 4)
                {
                    foreach (string chunk in ipAddressChunks)
                    {
                        int value = 0;                        
                        if (int.TryParse(chunk, out value))
                        {
                            if( value <= 255)
                            {
                                isValidIp=true;
                                continue;
                            }
                            isValidIp = false;
                            break;
                        }
                        isValidIp = false;
                        break;
                    }

                }
            }
            else
            {
                isValidIp = true;
            }
            return isValidIp;
        }

        /// <summary>
        /// Cancel window.
        /// </summary>
        /// <param name="obj">RelayCommand object.</param>
        private void CancelWindow(object obj)
        {
            // Resolved lazily, as in ConnectMachine and AppOnNotifyToLaunch.
            if (this._connectToServerHandler == null)
            {
                this._connectToServerHandler = MelretroAppContainer.ResolveInstance(typeof(IConnectToServer)) as IConnectToServer;
            }

            this._connectToServerHandler.HideWindow();
            // Cancel restores the settings from the last save or launch so unsaved edits are lost.
            // The password is not restored, and the auth type is set last, with the restored user
            // as the one its setter brings back for SQL Server authentication.
            if (this.HostInfo != null)
            {
                this.IsAutoConnect = this.HostInfo.IsAutoConnected;
                this.HostNameSelected = this.HostInfo.ConnectionParameters.ServerName;
                this.UserName = this.HostInfo.ConnectionParameters.UserName;
                this.IsRemember = this.HostInfo.ConnectionParameters.RememberMe;
                // Set again explicitly because the HostNameSelected setter skips EnteredHostName
                // when the saved name is blank or already selected.
                this.EnteredHostName = this.HostInfo.ConnectionParameters.ServerName;
                this._previousUser = this.UserName;
                this.AuthenticationTypeSelected = this.HostInfo.ConnectionParameters.AuthType == AuthenticationType.SQLServer ? AuthenticationTypes[1]:AuthenticationTypes[0];
            }
            else
            {
                // Without saved host information every field is cleared, but the authentication
                // type is left as it is.
                this.IsAutoConnect = false;
                this.HostNameSelected = null;
                this.UserName = string.Empty;
                this.Password = string.Empty;
            }
        }

        /// <summary>
        /// Connect machine.
        /// </summary>
        /// <param name="obj">RelayCommand object.</param>
        private void ConnectMachine(object obj)
        {
            if (this._connectToServerHandler == null)
            {
                this._connectToServerHandler = MelretroAppContainer.ResolveInstance(typeof(IConnectToServer)) as IConnectToServer;
            }

            // The window is hidden before the connect call; ConnectCompleted or OnConnectFailure
            // shows it again.
            this._connectToServerHandler.HideWindow();
            // Reset so that a result from an earlier attempt never reaches ConnectCompleted.
            this._isConnected = false;

            // Credentials are passed only when both are non-empty; otherwise the model gets just
            // the host and the authentication type.
            if (!string.IsNullOrEmpty(UserName) && !string.IsNullOrEmpty(Password))
            {
                this._isConnected = this._connectToServerModel.Connect(UserName, Password, EnteredHostName, this.AuthenticationTypeSelected.Contains("SQL") ? AuthenticationType.SQLServer : AuthenticationType.Windows);
            }
            else
            {
                this._isConnected = this._connectToServerModel.Connect(EnteredHostName, this.AuthenticationTypeSelected.Contains("SQL") ? AuthenticationType.SQLServer : AuthenticationType.Windows);
            }
        }

        /// <summary>
        /// On Connect completed.
        /// </summary>
        /// <param name="obj">RelayCommand object.</param>
        private void ConnectCompleted(object obj)
        {
            // Settings are saved whether or not the connection succeeded.
            this.SetHostInformation();
            // On failure the window comes back, so the fields can be edited and the connection
            // retried.
            if (!_isConnected)
            {
                _connectCommand.CanExecute(null);
                this._connectToServerHandler.ShowWindow();
            }
        }

        /// <summary>
        /// Set host information.
        /// </summary>
        private void SetHostInformation()
        {
            this.HostInfo.IsAutoConnected = this.IsAutoConnect;
            this.HostInfo.ConnectionParameters.AuthType = this.AuthenticationTypeSelected.Contains("SQL") ? AuthenticationType.SQLServer : AuthenticationType.Windows;
            this.HostInfo.ConnectionParameters.UserName = this.UserName;
            this.HostInfo.ConnectionParameters.ServerName = this.EnteredHostName;
            this.HostInfo.ConnectionParameters.RememberMe = this.IsRemember;
            this.HostInfo.ConnectionParameters.Password = this.Password.ConvertToSecureString();
            // Only a remembered password is kept, and only encrypted.
            this.HostInfo.ConnectionParameters.EncryptedString = this.IsRemember ? CryptoHelper.Encrypt(this.Password) : null;
        }

        /// <summary>
        /// Load host names.
        /// </summary>
        private void LoadHostNames()
        {
            // Built into a field rather than HostNames, and handed over only in
            // LoadHostNameCompleted.
            this._computerNames = new List<string> { _browseForMore };
            // Except drops the sentinel and any duplicates, as LINQ set difference does; for
            // example, saved ["a","b","a"] gives [sentinel,"a","b"].
            this._computerNames.AddRange(this.HostInfo.ConnectedServers.Except(this._computerNames));
        }

        /// <summary>
        /// Load host names completed.
        /// </summary>
        /// <param name="obj">RelayCommand object.</param>
        private void LoadHostNameCompleted(object obj)
        {
            // The caption is shown only when neither a selection nor an entered name has been
            // restored.
            if (string.IsNullOrEmpty(this.HostNameSelected) && string.IsNullOrEmpty(this.EnteredHostName))
            {
                this.InitialText = overrideListCaption;
            }

            // A new collection replaces the old one, so any names AppOnNotifyToLaunch appended to
            // it are superseded by this list.
            this.HostNames = new ObservableCollection<string>(this._computerNames);
        }

        /// <summary>
        /// Exception handling.
        /// </summary>
        /// <param name="obj">Exception obj.</param>
        private void OnException(Exception obj)
        {
            this._log.Error(obj.Message, obj.StackTrace, obj);
        }

        /// <summary>
        /// Compares the entered name case-sensitively with the machine name, the last address that
        /// name resolves to, and "localhost". A match sets IsLocalhost and fills in the local
        /// account; anything else clears both credentials.
        /// </summary>
        private void IsSelectedHostnameLocalhost(string enteredHostName)
        {
            string hostName, ipAddress;
            hostName = GetHostName();
            ipAddress = GetIP(hostName);

            if (!string.IsNullOrEmpty(enteredHostName) )
            {
                if (enteredHostName.Equals(hostName) || enteredHostName.Equals(ipAddress) || enteredHostName.Equals("localhost"))
                {
                    IsLocalhost = true;
                    UserName = LocalhostUserInfo;
                    Password = LocalhostUserInfo;
                    return;
                }
            }
            IsLocalhost = false;
            UserName = string.Empty;
            Password = string.Empty;
        }

        private string GetHostName()
        {
            return System.Net.Dns.GetHostName();
        }

        private string GetIP(string strHostName)
        {
            System.Net.IPAddress[] addresslist = Dns.GetHostEntry(strHostName).AddressList;
            // Takes the last entry of the resolved address list.
            return addresslist[addresslist.Length - 1].ToString();
        }

        private void AppOnNotifyToLaunch(bool isFirstRun)
        {
            // Saved fields are restored only when auto-connect was on; otherwise the constructor's
            // defaults stay.
            if (HostInfo.IsAutoConnected)
            {
                EnteredHostName = HostNameSelected = HostInfo.ConnectionParameters.ServerName;
                // The type is set before UserName because its setter overwrites UserName, and for
                // Windows also clears Password; the saved user is applied afterwards.
                AuthenticationTypeSelected = HostInfo.ConnectionParameters.AuthType == AuthenticationType.Windows ? AuthenticationTypes[0] : AuthenticationTypes[1];         
                UserName = HostInfo.ConnectionParameters.UserName;
                IsAutoConnect = HostInfo.IsAutoConnected;

                if (HostInfo.ConnectedServers.Count > 0)
                {
                    foreach (string hostName in HostInfo.ConnectedServers)
                    {
                        // Appended to the constructor's sentinel-only list; LoadHostNameCompleted
                        // later replaces the whole collection.
                        HostNames.Add(hostName);
                    }
                }

                IsRemember = HostInfo.ConnectionParameters.RememberMe;
                if (this.IsRemember)
                {
                    // Only with RememberMe is the stored encrypted string decrypted, kept as a
                    // SecureString in HostInformation, and shown in Password.
                    this.HostInfo.ConnectionParameters.Password = CryptoHelper.Decrypt(HostInfo.ConnectionParameters.EncryptedString).ConvertToSecureString();
                    Password = HostInfo.ConnectionParameters.Password.ConvertToUnsecureString();
                }
                
            }

            if (this._connectToServerHandler == null)
            {
                this._connectToServerHandler = MelretroAppContainer.ResolveInstance(typeof(IConnectToServer)) as IConnectToServer;
            }

            // On first run nothing further happens: the caption stays and no connection is
            // attempted.
            if (!isFirstRun)
            {
                // True when any of these holds; it is false only for auto-connect with no user, no
                // stored password and no host.
                if ((!string.IsNullOrEmpty(UserName) || !IsAutoConnect || HostInfo.ConnectionParameters.Password != null || !string.IsNullOrEmpty(EnteredHostName)))
                {
                    // Only the constructor's loading caption is cleared; another caption, such as
                    // the select-server prompt, stays.
                    if (this.InitialText == "Loading...")
                    {
                        this.InitialText = string.Empty;
                    }
                    if (HostInfo.IsAutoConnected)
                    {
                        // Auto-connect starts the same command as the Connect button.
                        this.ConnectCommand.Execute(null);
                    }
                }
            }
        }

        private void ExecuteDispose()
        {
            if (this._loadHostAsyncHandle != null)
            {
                this._loadHostAsyncHandle.Cancel();
            }
        }
        #endregion
    } 
}
