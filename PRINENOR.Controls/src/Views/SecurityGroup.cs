/*
 * Holds one security group's name and its permission flags as bindable properties. Each setter
 * stores the value and then raises a change notification through OnPropertyChanged, passing a
 * string that matches the property name, so bindings refresh.
 */
using System;

using SOLRELIO.Core;
using SOLRELIO.Database;

using VA.Database;

namespace PRINENOR.Controls.Views
{
    public class SecurityGroup : SOLRELIOBase
    {
        /// <summary>
        /// The fields start at null and false, so a new group has no name and every flag off until
        /// set.
        /// </summary>
        private String _GroupName;
        private Boolean _IsChangeProtocolMode;
        private Boolean _IsRunValveSignatureTest;
        private Boolean _IsCalibrateDevice;
        private Boolean _IsConfigureDevice;
        private Boolean _IsChangeDeviceProtection;
        private Boolean _IsAddDeleteModifyTag;
        private Boolean _IsUserandSystemAdministration;
        private Boolean _IsAppSetup;
        private Boolean _IsUpdated;

        /// <summary>
        /// The notification fires on every set, even when the value is unchanged. Renaming a
        /// property also requires changing its string to match.
        /// </summary>
        public String GroupName { get { return this._GroupName; } set { this._GroupName = value; OnPropertyChanged("GroupName"); } }
        public Boolean IsChangeProtocolMode { get { return this._IsChangeProtocolMode; } set { this._IsChangeProtocolMode = value; OnPropertyChanged("IsChangeProtocolMode"); } }
        public Boolean IsRunValveSignatureTest { get { return this._IsRunValveSignatureTest; } set { this._IsRunValveSignatureTest = value; OnPropertyChanged("IsRunValveSignatureTest"); } }
        public Boolean IsCalibrateDevice { get { return this._IsCalibrateDevice; } set { this._IsCalibrateDevice = value; OnPropertyChanged("IsCalibrateDevice"); } }
        public Boolean IsConfigureDevice { get { return this._IsConfigureDevice; } set { this._IsConfigureDevice = value; OnPropertyChanged("IsConfigureDevice"); } }
        public Boolean IsChangeDeviceProtection { get { return this._IsChangeDeviceProtection; } set { this._IsChangeDeviceProtection = value; OnPropertyChanged("IsChangeDeviceProtection"); } }
        public Boolean IsAddDeleteModifyTag { get { return this._IsAddDeleteModifyTag; } set { this._IsAddDeleteModifyTag = value; OnPropertyChanged("IsAddDeleteModifyTag"); } }
        public Boolean IsUserandSystemAdministration { get { return this._IsUserandSystemAdministration; } set { this._IsUserandSystemAdministration = value; OnPropertyChanged("IsUserandSystemAdministration"); } }
        public Boolean IsAppSetup { get { return this._IsAppSetup; } set { this._IsAppSetup = value; OnPropertyChanged("IsAppSetup"); } }
        /// <summary>
        /// IsUpdated is an ordinary flag: no setter here changes it when another property changes.
        /// </summary>
        public Boolean IsUpdated { get { return this._IsUpdated; } set { this._IsUpdated = value; OnPropertyChanged("IsUpdated"); } }



    }
}
