/*
 * Holds five checkbox flags for the detection probes and turns them into a list of DetectionMethod
 * values. InitViewModel clears any earlier list and selects every probe. Reading SelectedProbes
 * rebuilds the list from the current flags each time, in a fixed order. The list instance is
 * created once and refilled in place, so a caller holding an earlier result sees it change on the
 * next read.
 */
using SolroRix.Common;
using SolroRix.Helper;
using SolroRix.Interfaces.Views;
using SolroRix.Interfaces.ViewModels;
using SolroRix.Models;
using System.Collections.Generic;

namespace SolroRix.ViewModels
{
    public class ProbeSelectionViewModel : ViewModelBase,IProbeSelectionViewModel
    {
        #region private members

        bool _isServiceControlManagerProbeSelected;
        bool _isSQLProbeSelected;
        bool _isTCPProbeSelected;
        bool _isWindowsRegistryProbeSelected;
        bool _isWMIProbeSelected;
        /// <summary>
        /// The list is created lazily by SelectedProbes and then reused. GetProbeSelection empties
        /// and refills it.
        /// </summary>
        List<DetectionMethod> _selectedProbes;
        #endregion

        #region public properties

        public bool IsServiceControlManagerProbeSelected
        {
            get
            {
                return _isServiceControlManagerProbeSelected;
            }
            set
            {
                _isServiceControlManagerProbeSelected = value;
                NotifyPropertyChanged("IsServiceControlManagerProbeSelected");
            }
        }

        public bool IsSQLProbeSelected
        {
            get
            {
                return _isSQLProbeSelected;
            }
            set
            {
                _isSQLProbeSelected = value;
                NotifyPropertyChanged("IsSQLProbeSelected");
            }
        }

        public bool IsTCPProbeSelected
        {
            get
            {
                return _isTCPProbeSelected;
            }
            set
            {
                _isTCPProbeSelected = value;
                NotifyPropertyChanged("IsTCPProbeSelected");
            }
        }

        public bool IsWindowsRegistryProbeSelected
        {
            get
            {
                return _isWindowsRegistryProbeSelected;
            }
            set
            {
                _isWindowsRegistryProbeSelected = value;
                NotifyPropertyChanged("IsWindowsRegistryProbeSelected");
            }
        }
       

        public bool IsWMIProbeSelected
        {
            get
            {
                return _isWMIProbeSelected;
            }
            set
            {
                _isWMIProbeSelected = value;
                NotifyPropertyChanged("IsWMIProbeSelected");
            }
        }

        /// <summary>
        /// properties to return the probes selected by the user
        /// </summary>
        public List<DetectionMethod> SelectedProbes
        {
            get
            {
                // The list is created on first read, and later reads keep the same instance.
                _selectedProbes = _selectedProbes ?? new List<DetectionMethod>();
                // The list is rebuilt on every read, so the result always matches the current
                // checkbox state.
                GetProbeSelection();
                return _selectedProbes;
            }
        }     
        #endregion
        /// <summary>
        /// initial method when VM is constructed
        /// </summary>
        public void InitViewModel()
        {
            // The list stays null until SelectedProbes is first read, so there may be nothing to
            // clear yet.
            if(_selectedProbes != null)
            {
                _selectedProbes.Clear();
            }

            // All five probes start selected.
            IsWindowsRegistryProbeSelected = IsWMIProbeSelected = true;
            IsTCPProbeSelected = true;
            IsSQLProbeSelected = true;
            IsServiceControlManagerProbeSelected = true;
        }

        private void GetProbeSelection()
        {
            // The list is cleared first so repeated reads do not duplicate entries. The order is
            // fixed whatever was ticked: with only SQL and WMI checked, the list is UDP then WMI.
            _selectedProbes.Clear();
            if(IsServiceControlManagerProbeSelected)
            {
                _selectedProbes.Add(DetectionMethod.SCM);
            }
            if(IsSQLProbeSelected)
            {
                // The SQL probe flag maps to DetectionMethod.UDP.
                _selectedProbes.Add(DetectionMethod.UDP);
            }
            if(IsTCPProbeSelected)
            {
                _selectedProbes.Add(DetectionMethod.TCP);
            }
            if(IsWindowsRegistryProbeSelected)
            {
                _selectedProbes.Add(DetectionMethod.REG);
            }
            if(IsWMIProbeSelected)
            {
                _selectedProbes.Add(DetectionMethod.WMI);
            }
        }




    }
}
