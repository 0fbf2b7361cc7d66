/*
 * Writes 1 to VA_SetLSC and returns true only when the write status is good. A null device returns
 * false without writing anything.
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
    public class SetLimitSwitchClose : OperationBase
    {
        #region Constructor

        public SetLimitSwitchClose(IWidgetController deviceDataConfiguration) : base(deviceDataConfiguration) { }

        #endregion Constructor

        #region Public Methods

        public bool Execute()
        {
            if (Device == null)
                return false;

            StatusCode status = StatusCode.Bad;

            bool result = StatusCode.IsGood(Device.Write("VA_SetLSC", 1)) ? true : false;

            // For the Modbus serial RTU slave connection, the RDM map is pushed to the device
            // after the command, whatever the write returned.
            if (Device.Identity.ConnectionType == "dpi.modbus.serial.rtuSlave")
            {
                Device.DataSource.WriteRDMMapToDevice();
            }

            return result;
        }

        #endregion Public Methods
    }
}
