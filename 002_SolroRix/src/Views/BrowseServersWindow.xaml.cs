using SolroRix.Interfaces.Views;
using System;
using System.Windows;

namespace SolroRix.Views
{
    // SKELETON: to be written for real.
    public partial class BrowseServersWindow : Window, IBrowseServers
    {
        public BrowseServersWindow()
        {
            InitializeComponent();
        }

        public string ErrorMessage { get; private set; }
        public string ShowBrowseServers(bool dontShowMessage) { throw new NotImplementedException(); }
        public void HideDailog() { Hide(); }
        public void ProcessCompleted() { }
    }
}
