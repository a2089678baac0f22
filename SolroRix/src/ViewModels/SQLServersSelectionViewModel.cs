/*
 * Backs the SQL server selection field. SQLServersFormatted holds semicolon-separated server text
 * that starts as "(local)". SQLServers passes that text to ISQLServersSelectionModel on every read
 * to get the parsed list. The browse command opens the server browser and, when machines were
 * selected, replaces the text with their names. Otherwise it shows the browser's error message, if
 * any.
 */
using SolroRix.Helper;
using SolroRix.Interfaces.ViewModels;
using SolroRix.Interfaces.Models;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using SolroRix.Interfaces.Views;

namespace SolroRix.ViewModels
{
    public class SQLServersSelectionViewModel : ViewModelBase,ISQLServersSelectionViewModel
    {

        public SQLServersSelectionViewModel()
        {
            // The default server text is set during construction. Calling InitViewModel again
            // resets the field to that default.
            InitViewModel();
        }
        #region private members

        string _sqlServersFormatted;
        #endregion

        #region public properties

        /// <summary>
        /// returns a collection of servers
        /// </summary>
        public List<string> SQLServers
        {
            get
            {
                // Nothing is cached: each read resolves the model and parses the current text
                // again.
                return GetServers();
            }
        }

        /// <summary>
        /// bindable property to use in UI
        /// </summary>
        public string SQLServersFormatted
        {
            get
            {
                return _sqlServersFormatted;
            }
            set
            {
                _sqlServersFormatted = value;
                NotifyPropertyChanged("SQLServersFormatted");
            }
        }

        ICommand _launchServerBrowser;
        public ICommand LaunchServerBrowserCommand
        {
            get
            {
                return _launchServerBrowser ?? (_launchServerBrowser = new RelayCommand(x =>
                {
                    LaunchServerBrowser();
                }));
            }
        }


        #endregion

        public void InitViewModel()
        {
            SQLServersFormatted = "(local)";
        }

        /// <summary>
        /// creates the model and calls MOdels methods to get the parsed format of the servers
        /// </summary>
        /// <returns></returns>
        private List<string> GetServers()
        {
            //create the model and call the method
            var serversSelectionModel = MelretroAppContainer.ResolveInstance<ISQLServersSelectionModel>();
            return serversSelectionModel.GetServers(SQLServersFormatted);
        }

        private void LaunchServerBrowser()
        {
            var browseServer = Utility.GetBrowseServer();
            var browseServerViewModel = MelretroAppContainer.ResolveInstance<IBrowseServersViewModel>();
            // The selection is read only after this call returns, from the browse view model
            // resolved from the container.
            browseServer.ShowBrowseServers(true);
            if ((browseServerViewModel != null) && (browseServerViewModel.SelectedMachines != null) && browseServerViewModel.SelectedMachines.Count > 0)
            {
                var selectedMachines = new List<Models.HostMachineInfo>();
                foreach (var item in browseServerViewModel.SelectedMachines)
                {
                    // This is an explicit cast, so an item of another type throws
                    // InvalidCastException.
                    selectedMachines.Add((Models.HostMachineInfo)item);
                }
                var selectedHostMachines = selectedMachines.Select(x => x.MachineName);
                // For example, machines SRV1 and SRV2 give "SRV1;SRV2", replacing whatever was
                // typed.
                SQLServersFormatted = string.Join(";", selectedHostMachines);
            }
            else if(!string.IsNullOrEmpty(browseServer.ErrorMessage))
            {
                // This runs only when nothing was selected. An empty selection with no error
                // message leaves the text unchanged.
                MelretroAppContainer.ResolveInstance<IMelretroMessageBox>().ShowWindow(browseServer.ErrorMessage,Models.MelretroMessageBoxIcon.Warning,Models.MelretroMessageBoxButtonCaption.OK);
            }
        }
    }
}
