/*
 * Bindings for the connect-to-server dialog: host names, authentication choice, credentials, and
 * remember and auto-connect flags, with Connect and Cancel commands.
 */
using SolroRix.Models;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows.Input;

namespace SolroRix.Interfaces.ViewModels
{
    public interface IConnectToServerViewModel
    {
        #region Properties
        ObservableCollection<string> HostNames { get; }
        List<string> AuthenticationTypes { get; }
        /// <summary>
        /// Held as a string rather than the AuthenticationType enum, which matches the element type
        /// of AuthenticationTypes.
        /// </summary>
        String AuthenticationTypeSelected { get; set; }
        string HostNameSelected { get; set; }
        string EnteredHostName { get; set; }
        Boolean IsAutoConnect { get; set; }
        Boolean IsRemember { get; set; }
        String UserName { get; set; }
        String Password { get; set; }
        String InitialText { get; set; }

        ICommand CancelCommand { get; }
        ICommand ConnectCommand { get; }
        #endregion

        #region Methods
        void ReConnect();

        #endregion
    }
}
