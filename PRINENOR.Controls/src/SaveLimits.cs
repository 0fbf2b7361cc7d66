/*
 * Sends the save-limits command by writing 1 to VA_SaveLimits and returns true only for a good
 * status. A null device gives false without any write.
 */
using System.Windows;

using DPI.DeviceUI;
using DPI.Core;
using DPI.Client;
using DPI.UI;
using DPI.Common;
using DPI.Instruments;
using DPI.Data;
using DPI.Network;

namespace PRINENOR.Controls
{
    public class SaveLimits : OperationBase
    {
        #region Constructor

        public SaveLimits(IWidgetController deviceDataConfiguration) : base(deviceDataConfiguration) { }

        #endregion Constructor

        #region Public Methods

        public bool Execute()
        {
            if (Device == null)
                return false;

            StatusCode status = StatusCode.Bad;

            bool result = StatusCode.IsGood(Device.Write("VA_SaveLimits", 1)) ? true : false;

            // For the Modbus serial RTU slave connection, the RDM map is pushed to the device
            // after the command, even when the write failed.
            if (Device.Identity.ConnectionType == "dpi.modbus.serial.rtuSlave")
            {
                Device.DataSource.WriteRDMMapToDevice();
            }

            return result;
        }

        #endregion Public Methods
    }
}
