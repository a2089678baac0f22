/*
 * Turns one formatted string of computer names into a list. ComputerNamesFormatted holds the text
 * and raises change notification. ComputerNames asks the container-resolved
 * IComputerSelectionModel to split that text on every read, and returns a fresh empty list when
 * the text is null or empty. InitViewModel resets the text to empty.
 */
using System.Collections.Generic;
using SolroRix.Helper;
using SolroRix.Interfaces.Models;
using SolroRix.Interfaces.ViewModels;

namespace SolroRix.ViewModels
{
    /// <summary>
    /// computer selection view model.
    /// </summary>
    public class ComputerSelectionViewModel : ViewModelBase, IComputerSelectionViewModel
    {
        #region Declaration
        /// <summary>
        /// cpmputer names formatted.
        /// </summary>
        private string _computerNamesFormatted;

        /// <summary>
        /// Computer selection model.
        /// </summary>
        private IComputerSelectionModel _computerSelectionModel;
        #endregion

        #region Constructor

        /// <summary>
        /// constructor.
        /// </summary>
        public ComputerSelectionViewModel()
        {
            // Resolved once from the container; every non-empty read of ComputerNames goes through
            // this instance.
            this._computerSelectionModel = MelretroAppContainer.ResolveInstance<IComputerSelectionModel>();
        }
        #endregion

        #region IComputerSelectionViewModel Members
        /// <summary>
        /// Computer names.
        /// </summary>
        public List<string> ComputerNames
        {
            get
            {
                // Whitespace-only text passes this check and is handed to the model unchanged.
                if (!string.IsNullOrEmpty(this.ComputerNamesFormatted))
                {
                    return this._computerSelectionModel.GetComputers(this.ComputerNamesFormatted);
                }

                return new List<string>();
            }
        }

        /// <summary>
        /// Computer names formatted.
        /// </summary>
        public string ComputerNamesFormatted
        {
            get
            { return this._computerNamesFormatted; }

            set
            {
                this._computerNamesFormatted = value;
                this.NotifyPropertyChanged("ComputerNamesFormatted");
            }
        }

        /// <summary>
        /// Inititalize view model.
        /// </summary>
        public void InitViewModel()
        {
            this.ComputerNamesFormatted = string.Empty;
        }
        #endregion
    }
}
