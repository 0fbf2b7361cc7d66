/*
 * Bindable row for a tag report: a name, its content and a checked flag, each of which notifies
 * listeners through the DPIBase property-changed call when set.
 */
using DPI.Core;
using System;

namespace PRINENOR.Controls
{
    public class TagReportData : DPIBase
    {
        private String _Name = String.Empty;
        public String Name
        {
            get { return _Name; }
            // The notification fires on every assignment, even when the new value equals the old
            // one.
            set { _Name = value; OnPropertyChanged("Name"); }
        }
        public String _Content = String.Empty;
        public String Content
        {
            get { return _Content; }
            set { _Content = value; OnPropertyChanged("Content"); }
        }
        public bool _IsChecked = false;
        public bool IsChecked
        {
            get { return _IsChecked; }
            set { _IsChecked = value; OnPropertyChanged("IsChecked"); }
        }
    }
}
