/*
 * Holds one history log event as bindable properties. Each setter stores its value and raises a
 * property-change notification through the base class, so bound views refresh on every assignment.
 * Clone returns a shallow copy from MemberwiseClone, so the copy and the original share the same
 * Attributes dictionary.
 */
using DPI.Core;
using DPI.SnapOn.Core;
using DPI.SnapOn.Unity;
using DPI.UI;
using System;
using System.Collections.Generic;

namespace PRINENOR.Controls.ViewModels
{
    public class HistoryLogInfo : DPIBase, ICloneable
    {
        private int _ID;
        public int ID
        {
            get { return _ID; }
            set { _ID = value; OnPropertyChanged("ID"); }
        }

        private DateTime _EventTimeStamp;
        public DateTime EventTimeStamp
        {
            get { return _EventTimeStamp; }
            set { _EventTimeStamp = value; OnPropertyChanged("EventTimeStamp"); }
        }

        private string _stringEventTimeStamp;
        public string StringEventTimeStamp
        {
            get { return _stringEventTimeStamp; }
            set { _stringEventTimeStamp = value; OnPropertyChanged("StringEventTimeStamp"); }
        }


        private int _EventNumber;
        public int EventNumber
        {
            get { return _EventNumber; }
            set { _EventNumber = value; OnPropertyChanged("EventNumber"); }
        }

        private string _EventName;
        public string EventName
        {
            get { return _EventName; }
            set { _EventName = value; OnPropertyChanged("EventName"); }
        }

        private string _EventDescription;
        public string EventDescription
        {
            get { return _EventDescription; }
            set { _EventDescription = value; OnPropertyChanged("EventDescription"); }
        }

        private bool _IsSelected;
        public bool IsSelected
        {
            get { return _IsSelected; }
            set { _IsSelected = value; OnPropertyChanged("IsSelected"); }
        }
        private string _ImageSource;
        public string ImageSource
        {
            get { return _ImageSource; }
            set { _ImageSource = value; OnPropertyChanged("ImageSource"); }
        }

        private Dictionary<string, string> _Attributes;
        public Dictionary<string, string> Attributes
        {
            get { return _Attributes; }
            set { _Attributes = value; OnPropertyChanged("Attributes"); }
        }


        #region Implementation of ICloneable

        /// <summary>
        /// MemberwiseClone already copies every field, including StringEventTimeStamp and
        /// ImageSource. The assignments that follow repeat the same values on the copy.
        /// </summary>
        public object Clone()
        {
            var Info = (HistoryLogInfo)this.MemberwiseClone();
            // ID, EventTimeStamp and IsSelected are set through their properties, so each raises a
            // notification on the new object. EventNumber, EventName, EventDescription and
            // Attributes are written to their fields directly and raise none.
            Info.ID = _ID;
            Info.EventTimeStamp = _EventTimeStamp;
            Info._EventNumber = _EventNumber;
            Info._EventName = _EventName;
            Info._EventDescription = _EventDescription;
            Info.IsSelected = _IsSelected;
            // Only the reference is assigned here, so adding a key through either object's
            // Attributes is visible through the other.
            Info._Attributes = _Attributes;
            return Info;
        }

        #endregion
    }
}
