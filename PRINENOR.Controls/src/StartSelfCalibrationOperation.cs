/*
 * Writes 1 to VA_SelfCalibrationCommand, shows a success or error message, and returns whether the
 * write status was good.
 */
using System;
using System.Reflection;
using System.Threading;
using DPI;
using DPI.Common;
using DPI.DeviceUI;
using DPI.UI;

namespace PRINENOR.Controls
{
   public class StartSelfCalibrationOperation : OperationBase, IOperation, IDisposable
   {
      public StartSelfCalibrationOperation(IWidgetController deviceDataConfiguration) : base(deviceDataConfiguration)
      {
      }

      public bool Execute()
      {
         StatusCode statusCode = StatusCode.Bad;
         try
         {
            object value = 1;
            statusCode = Device.Write("VA_SelfCalibrationCommand", value);
            if (StatusCode.IsGood(statusCode))
            {
               VAMessageBox.Show(AppLocalizationConverter.AppResourceProvider, "res_CommandExecutedSuccessfully", "res_ApplicationTitle", MessageIcon.InformationIcon);
            }
            else
            {
               VAMessageBox.Show(AppLocalizationConverter.AppResourceProvider, "res_CommandNotExecutedSuccessfully", "res_ApplicationTitle", MessageIcon.ErrorIcon);
               // The throw lands in the catch below, so a bad status is logged as well as shown,
               // and the method still returns false instead of propagating.
               throw new Exception("Error while setting coil: " + "VA_SelfCalibrationCommand");
            }

         }
         catch (Exception ex)
         {
            Log.ErrorException(Thread.CurrentThread.ManagedThreadId, Assembly.GetExecutingAssembly().GetName().Name + "." + MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, "Exception occurred while StartSelfCalibrationOperation", ex);
         }
         // statusCode starts as Bad, so an exception from Device.Write, or a missing Device, also
         // gives false.
         return StatusCode.IsGood(statusCode) ? true : false;

      }
   }
}
