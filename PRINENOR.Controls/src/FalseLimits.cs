/*
 * Saves the device's limits and then clears them, as two writes of 1 to VA_SaveLimits and then
 * VA_ClearLimits. A null device or a failed save returns false before anything else is sent,
 * including the RDM map.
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
    public class FalseLimits : OperationBase
    {
        #region Constructor

        public FalseLimits(IWidgetController deviceDataConfiguration) : base(deviceDataConfiguration) { }

        #endregion Constructor

        #region Public Methods

        public bool Execute()
        {
            if (Device == null)
                return false;

            bool result = false;
            StatusCode status = StatusCode.Bad;
            result = StatusCode.IsGood(Device.Write("VA_SaveLimits", 1)) ? true : false;
            if (!result)
                return result;
            status = StatusCode.Bad;
            // From here on, the result depends only on the clear write, because the save has
            // already succeeded.
            result = StatusCode.IsGood(Device.Write("VA_ClearLimits", 1)) ? true : false;
            // The RDM map push on the RTU slave connection runs even if the clear failed.
            if (Device.Identity.ConnectionType == "dpi.modbus.serial.rtuSlave")
            {
                Device.DataSource.WriteRDMMapToDevice();
            }

            return result;
        }

        #endregion Public Methods
    }
}
