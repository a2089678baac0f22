/*
 * Turns two check boxes into the list of probe kinds to run. SelectedProbes builds a new list on
 * each read, with BRO first and then AD, and the list is empty when both boxes are cleared.
 * InitViewModel ticks both boxes, so call it before the choice is shown for it to start from both
 * probes.
 */
using SolroRix.Helper;
using SolroRix.Interfaces.ViewModels;
using System.Collections.Generic;

namespace SolroRix.ViewModels
{
    /// <summary>
    /// The stealth probes, which need no address: the network browse list and Active Directory.
    /// </summary>
    public class StealthProbesSelectionViewModel : ViewModelBase, IStealthProbesSelectionViewModel
    {
        private bool _isBrowseServerProbeSelected;
        private bool _isActiveDirectoryProbeSelected;

        public bool IsBrowseServerProbeSelected
        {
            get { return _isBrowseServerProbeSelected; }
            set { _isBrowseServerProbeSelected = value; NotifyPropertyChanged("IsBrowseServerProbeSelected"); }
        }

        public bool IsActiveDirectoryProbeSelected
        {
            get { return _isActiveDirectoryProbeSelected; }
            set { _isActiveDirectoryProbeSelected = value; NotifyPropertyChanged("IsActiveDirectoryProbeSelected"); }
        }

        public List<DetectionMethod> SelectedProbes
        {
            get
            {
                var probes = new List<DetectionMethod>();
                if (IsBrowseServerProbeSelected)
                {
                    probes.Add(DetectionMethod.BRO);
                }
                if (IsActiveDirectoryProbeSelected)
                {
                    probes.Add(DetectionMethod.AD);
                }
                return probes;
            }
        }

        public void InitViewModel()
        {
            // The assignment runs both setters, and each raises its own change notice, so both
            // bound boxes show the reset.
            IsBrowseServerProbeSelected = IsActiveDirectoryProbeSelected = true;
        }
    }
}
