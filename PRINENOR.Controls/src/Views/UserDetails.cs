/*
 * Holds one user's editable details for binding: a name, the chosen security group, a list of
 * restricted tag groups and an updated flag. Each setter stores its value and then calls the
 * inherited OnPropertyChanged with the property's name, so bound controls re-read it.
 */
using System.Collections.ObjectModel;

using DPI.Core;

namespace PRINENOR.Controls.Views
{
    public class UserDetails : DPIBase
    {
        private string _UserName;
        private string _SelectedSecurityGroup;
        /// <summary>
        /// Assigning a new collection raises RestrictedTagGroupList; adding or removing items is
        /// reported by the ObservableCollection itself, not by this class.
        /// </summary>
        private ObservableCollection<string> _RestrictedTagGroupList;

        private bool _IsUpdated;

        public string UserName
        {
            get { return _UserName; }

            set
            {
                _UserName = value;
                // Notification is raised on every assignment, even when the new value equals the
                // old one.
                OnPropertyChanged("UserName");
            }
        }

        public string SelectedSecurityGroup
        {
            get { return _SelectedSecurityGroup; }

            set
            {
                _SelectedSecurityGroup = value;
                OnPropertyChanged("SelectedSecurityGroup");
            }
        }

        public ObservableCollection<string> RestrictedTagGroupList
        {
            get { return _RestrictedTagGroupList; }

            set
            {
                _RestrictedTagGroupList = value;
                OnPropertyChanged("RestrictedTagGroupList");
            }
        }

        public bool IsUpdated
        {
            get { return _IsUpdated; }

            set
            {
                // Like the other setters, this stores the flag without checking it, so any
                // assignment notifies listeners.
                _IsUpdated = value;
                OnPropertyChanged("IsUpdated");
            }
        }
    }
}
