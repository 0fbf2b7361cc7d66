/*
 * Sends a squawk command to EHO and TEC2 devices. HART writes the value 2; Modbus, or the
 * Bluetooth Modbus serial connection, writes true. An error status shows a failure message. The
 * method returns true only when a write was made and its status is good.
 */
using System;
using System.Reflection;
using System.Threading;
using DPI.Common;
using DPI.UI;
using DPI.DeviceUI;

namespace PRINENOR.Controls {
    public class SquawkOperation : OperationBase, IOperation {

        public SquawkOperation(IWidgetController deviceDataConfiguration) : base(deviceDataConfiguration) {
        }

        public bool Execute() {
            bool result = true;
            StatusCode writeStatus = StatusCode.Bad;
            try {
                // Other models write nothing, so writeStatus stays Bad and the method returns
                // false without a message.
                if ((Device.Identity.DeviceModel == Database.DeviceModel.EHO.ToString()) ||
                    (Device.Identity.DeviceModel == Database.DeviceModel.TEC2.ToString())) {
                    // A protocol that matches neither branch writes nothing: result stays true, so
                    // no message is shown, yet the method returns false.
                    if (Device.Identity.ProtocolType == Database.ProtocolType.HART.ToString()) {
                        writeStatus = Device.Write("VA_Squawk", 2);
                        if (StatusCode.IsError(writeStatus)) {
                            result = false;
                        }
                    } else if (((Device.Identity.ProtocolType == Database.ProtocolType.Modbus.ToString())) || 
                        ((Device.Identity.ConnectionType == "dpi.modbus.serial.bluetooth"))) {
                        writeStatus = Device.Write("VA_Squawk", true);
                        if (StatusCode.IsError(writeStatus)) {
                            result = false;
                        }
                    }
                    if (!result) {
                        VAMessageBox.Show(Device.ResourceProvider, Device.ResourceProvider.GetString("res_SquawkFailureMsg"), "res_ApplicationTitle", MessageIcon.InformationIcon, true);
                    }
                }
            } catch (Exception ex) {
                Log.ErrorException(Thread.CurrentThread.ManagedThreadId,
                                Assembly.GetExecutingAssembly().GetName().Name + "." + MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name,
                                "Exception occurred while SquawkOperation", ex);
            }
            // A thrown write leaves writeStatus Bad, so the exception is logged and false is
            // returned.
            return StatusCode.IsGood(writeStatus) ? true : false;
        }
    }
}
