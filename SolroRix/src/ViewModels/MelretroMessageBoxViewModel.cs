/*
 * Holds the text, icon and button caption a message box shows, and records which button ended it.
 * Setting Message clears IsPositive, so every new message starts as not positive. Both commands
 * run Close, which stores the result and hides the message box resolved from the container. Hiding
 * ends that box's ShowDialog, and its ShowWindow then reads IsPositive.
 */
using SolroRix.Helper;
using SolroRix.Interfaces.ViewModels;
using SolroRix.Interfaces.Views;
using SolroRix.Models;
using System.Windows.Input;

namespace SolroRix.ViewModels
{
    /// <summary>
    /// View model of the message box: the positive button (OK, Delete, Yes) sets IsPositive, the
    /// other closes it unset.
    /// </summary>
    public class MelretroMessageBoxViewModel : ViewModelBase, IMelretroMessageBoxViewModel
    {
        private string _message;
        private string _iconPath;
        private MelretroMessageBoxButtonCaption _buttonCaption;
        private ICommand _positiveCommand;
        private ICommand _closeCommand;

        public string Message
        {
            get { return _message; }
            set { _message = value; IsPositive = false; NotifyPropertyChanged("Message"); }
        }

        public string IconPath
        {
            get { return _iconPath; }
            set { _iconPath = value; NotifyPropertyChanged("IconPath"); }
        }

        public MelretroMessageBoxButtonCaption ButtonCaption
        {
            get { return _buttonCaption; }
            set { _buttonCaption = value; NotifyPropertyChanged("ButtonCaption"); }
        }

        public bool IsPositive { get; private set; }

        public ICommand PositiveCommand
        {
            // Created on the first read and kept, so every binding gets the same command instance.
            get { return _positiveCommand ?? (_positiveCommand = new RelayCommand(x => Close(true))); }
        }

        public ICommand CloseCommand
        {
            get { return _closeCommand ?? (_closeCommand = new RelayCommand(x => Close(false))); }
        }

        private void Close(bool isPositive)
        {
            IsPositive = isPositive;
            MelretroAppContainer.ResolveInstance<IMelretroMessageBox>().HideWindow();
        }
    }
}
