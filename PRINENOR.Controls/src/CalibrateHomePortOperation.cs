/*
 * Asks for a password and writes 2048 to the device item VA_CalibratePort only when the dialog's
 * PwdMatchStatus is true. It then tells the user whether that write succeeded. Execute runs
 * synchronously and returns the same flag it reports.
 */
using System;
using DPI;
using DPI.Common;
using DPI.Controls;
using DPI.DeviceUI;
using DPI.UI;

namespace PRINENOR.Controls
{
   public class CalibrateHomePortOperation : OperationBase, IOperation, IDisposable
   {
      public CalibrateHomePortOperation(IWidgetController deviceDataConfiguration) : base(deviceDataConfiguration)
      {
      }

      public bool Execute()
      {
         // Without a Device there is nothing to write to and no resource text, so the operation
         // fails before any dialog is shown.
         if (Device == null)
         {
            return false;
         }

         bool bResult = false;

         string validPassword = "43";
         VAPasswordDialog passwordDialog = new VAPasswordDialog(AppLocalizationConverter.AppResourceProvider, validPassword, Device.ResourceProvider.GetString("res_EnterHomePortCalibrationPassword"));
         if (passwordDialog.PwdMatchStatus)
         {
            object Value = 2048;

            StatusCode writeStatus = StatusCode.Bad;
            bResult = StatusCode.IsGood(Device.Write("VA_CalibratePort", Value)) ? true : false;
         }

         // A wrong password leaves bResult false, so it gets the same not-successful message as a
         // failed write.
         if (bResult)
         {
            VAMessageBox.Show(Device.ResourceProvider, Device.ResourceProvider.GetString("res_HomePortCalibrationSuccess"), "res_ApplicationTitle", MessageIcon.InformationIcon);
         }
         else
         {
            VAMessageBox.Show(Device.ResourceProvider, Device.ResourceProvider.GetString("res_HomePortCalibrationNotSuccess"), "res_ApplicationTitle", MessageIcon.InformationIcon);
         }

         return bResult;
      }
      protected override void Dispose(bool isDisposable)
      {
         base.Dispose(isDisposable);
      }
   }
}
