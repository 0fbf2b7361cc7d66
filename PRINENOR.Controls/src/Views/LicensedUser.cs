/*
 * Holds one licensed feature and its status as strings that start empty. Each setter raises a
 * change notification with the property's name so bound views refresh.
 */
using SOLRELIO.Core;

namespace PRINENOR.Controls.Views
{
    public class LicensedUser : SOLRELIOBase
    {
        private string _DCMlinkFeature = string.Empty;
        public string DCMlinkFeature
        {
            get
            {
                return _DCMlinkFeature;
            }
            set
            {
                _DCMlinkFeature = value;
                // The notification is raised on every set, even when the value is unchanged.
                OnPropertyChanged("DCMlinkFeature");
            }
        }

        private string _Status = string.Empty;
        public string Status
        {
            get
            {
                return _Status;
            }
            set
            {
                _Status = value;
                OnPropertyChanged("Status");
            }
        }

        public LicensedUser()            
        {
           
        }
    }
}
