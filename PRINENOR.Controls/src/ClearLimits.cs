/*
 * Clears the device's limits by writing 1 to VA_ClearLimits and returns whether that write came
 * back with a good status. A null device returns false and nothing is written.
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
    public class ClearLimits : OperationBase
    {
        #region Constructor

        public ClearLimits(IWidgetController deviceDataConfiguration) : base(deviceDataConfiguration) { }

        #endregion Constructor

        #region Public Methods

        public bool Execute()
        {
            if (Device == null)
                return false;

            StatusCode status = StatusCode.Bad;

            bool result = StatusCode.IsGood(Device.Write("VA_ClearLimits", 1)) ? true : false;

            // On the Modbus serial RTU slave connection, the RDM map is written to the device
            // after the command even if the write failed. This step does not change the return
            // value.
            if (Device.Identity.ConnectionType == "dpi.modbus.serial.rtuSlave")
            {
                Device.DataSource.WriteRDMMapToDevice();
            }

            return result;
        }

        #endregion Public Methods
    }
}
