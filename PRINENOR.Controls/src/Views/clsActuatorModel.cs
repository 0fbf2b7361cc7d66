using System.Collections.Generic;
using SOLRELIO.Core;

namespace PRINENOR.Controls.Views
{
    /// <summary>
    /// One actuator model choice: the enum name is shown in the combo box, and the enum description
    /// is carried as the device revision number.
    /// </summary>
    public class clsActuatorModel : SOLRELIOBase
    {
        /// <summary>
        /// Both fields start as empty strings, so bindings never see null before they are set.
        /// </summary>
        private string _ActuatorModel = string.Empty;
        /// <summary>
        /// To get few Actuator Model values to  List  for Actuator ComboBox
        /// </summary>
        public string ActuatorModel
        {
            get { return _ActuatorModel; }
            set
            {
                _ActuatorModel = value;
                OnPropertyChanged("ActuatorModel");
            }
        }
        private string _DeviceRevisionNumber = string.Empty;
        /// <summary>
        /// To get Description for Actuator Model values
        /// </summary>
        public string DeviceRevisionNumber
        {
            get { return _DeviceRevisionNumber; }
            set
            {
                _DeviceRevisionNumber = value;
                OnPropertyChanged("DeviceRevisionNumber");
            }
        }


    }
}
