/*
 * Clears the device's ESD state by writing false to VA_ClearESD. For most models it first reads
 * VA_HostCommandESDEnabledStatus; when that value is 0 it shows an information message and reports
 * success without writing anything. Listed models skip this check and write directly. Any
 * exception is logged. The method returns whether the last status stored in result is good.
 */
using System;
using System.Threading;
using System.Reflection;
using DPI.Common;
using DPI.UI;
using DPI.DeviceUI;

namespace PRINENOR.Controls {
    public class ClearESDOperation : OperationBase, IOperation {

        public ClearESDOperation(IWidgetController deviceDataConfiguration) : base(deviceDataConfiguration) {
        }

        public bool Execute() {
            StatusCode result = StatusCode.Bad;
            try {
                // These nine models go straight to the write. Every other model must have
                // host-command ESD enabled before the clear is sent.
                if (Device.Identity.DeviceModel != Database.DeviceModel.MPA.ToString() &&
                    Device.Identity.DeviceModel != Database.DeviceModel.M2CP.ToString() &&
                    Device.Identity.DeviceModel != Database.DeviceModel.HQDCM33.ToString() &&
                    Device.Identity.DeviceModel != Database.DeviceModel.HQDCM32.ToString() &&
                    Device.Identity.DeviceModel != Database.DeviceModel.XTE3000.ToString() &&
                    Device.Identity.DeviceModel != Database.DeviceModel.ICON3000.ToString() &&
                    Device.Identity.DeviceModel != Database.DeviceModel.ICON2000.ToString() &&
                    Device.Identity.DeviceModel != Database.DeviceModel.EFS.ToString() &&
                    Device.Identity.DeviceModel != Database.DeviceModel.F01.ToString()) {
                    object hostCommandESDValue = null;
                    // An error status or a null value throws into the catch below. The method then
                    // returns whatever status the read left in result.
                    result = Device.Read("VA_HostCommandESDEnabledStatus", out hostCommandESDValue);
                    if (StatusCode.IsError(result) || hostCommandESDValue == null) {
                        throw new Exception("Error while reading VA_HostCommandESDEnabledStatus");
                    }
                    // Convert.ToInt16 accepts numeric values and numeric strings. Anything else
                    // throws into the catch.
                    if (Convert.ToInt16(hostCommandESDValue) == 0) {

                        VAMessageBox.Show(Device.ResourceProvider, "res_HostCommandESDIsDisable", "res_ApplicationTitle", MessageIcon.InformationIcon, true);
                        // Returns true even though VA_ClearESD is never written, so callers treat
                        // "host command ESD disabled" as a handled outcome.
                        return true;
                    }
                }

                result = Device.Write("VA_ClearESD", false);
            } catch (Exception ex) {
                Log.ErrorException(Thread.CurrentThread.ManagedThreadId,
                                Assembly.GetExecutingAssembly().GetName().Name + "." + MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name,
                                "Exception occurred while ClearESDOperation", ex);
            }
            // Here result holds the write status, or the read status when an exception cut the
            // method short.
            return StatusCode.IsGood(result) ? true : false;
        }
    }
}
