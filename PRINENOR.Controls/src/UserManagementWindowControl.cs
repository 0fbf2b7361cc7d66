/*
 * Two bindable models for user management. UserData pairs a feature text with a status.
 * UserDetails holds a user's name, security group, restricted tag group list and an update flag.
 * Every setter stores the value and then raises a property-changed notification named after the
 * property.
 */
using System;
using DPI.Core;
using System.Collections.ObjectModel;

namespace PRINENOR.Controls
{
    public class UserData : DPIBase
    {
        private String _DCMlinkFeature = String.Empty;
        public String DCMlinkFeature
        {
            get { return _DCMlinkFeature; }
            set { _DCMlinkFeature = value; OnPropertyChanged("DCMlinkFeature"); }
        }

        private String _Status = String.Empty;
        public String Status
        {
            get { return _Status; }
            set { _Status = value; OnPropertyChanged("Status"); }
        }
    }

    public class UserDetails : DPIBase
    {
        /// <summary>
        /// Unlike the UserData fields, these text fields start as null rather than empty, so
        /// consumers must handle null until a value is assigned.
        /// </summary>
        private String _UserName = (String)null;
        public String UserName
        {
            get { return _UserName; }
            set { _UserName = value; OnPropertyChanged("UserName"); }
        }

        private String _SelectedSecurityGroup = (String)null;
        public String SelectedSecurityGroup
        {
            get { return _SelectedSecurityGroup; }
            set { _SelectedSecurityGroup = value; OnPropertyChanged("SelectedSecurityGroup"); }
        }

        /// <summary>
        /// Stays null until assigned. Replacing the list notifies through this setter, while adding
        /// or removing entries is reported only by the collection's own change events.
        /// </summary>
        private ObservableCollection<String> _RestrictedTagGroupList = null;
        public ObservableCollection<String> RestrictedTagGroupList
        {
            get { return _RestrictedTagGroupList; }
            set { _RestrictedTagGroupList = value; OnPropertyChanged("RestrictedTagGroupList"); }
        }

        private Boolean _IsUpdated = false;
        public Boolean IsUpdated
        {
            get { return _IsUpdated; }
            set { _IsUpdated = value; OnPropertyChanged("IsUpdated"); }
        }
    }
}
