/*
 * Runs a device decommission in the background while a progress dialog is shown, then reports the
 * outcome in a message box. Execute checks the setup widget, sets the communication status to
 * uploading, wires a BackgroundWorker to OnDoWork and OnWorkerCompleted, and starts it before
 * opening the dialog. OnDoWork takes one of two write sequences, chosen by the device's connection
 * type, and leaves a StatusCode in the worker result. OnWorkerCompleted turns that code into a
 * success or failure message, closes the dialog and unhooks and disposes the worker. The two
 * private fields carry the dialog and worker from Execute to the completion handler, which resets
 * both to null.
 */
using System;
using System.Reflection;
using System.Threading;
using System.ComponentModel;
using DPI.UI;
using DPI.Controls;
using DPI.DataManager;
using DPI.Common;
using DPI.DeviceUI;

namespace PRINENOR.Controls
{
   public class DecommssionOperation : OperationBase, IOperation, IDisposable
   {
      /// <summary>
      /// Created in Execute and closed and cleared in OnWorkerCompleted, so it is non-null only
      /// while a run is in progress.
      /// </summary>
      private VAProgressWindow _ProgressWindow = null;
      private BackgroundWorker _WorkerThread = null;

      public DecommssionOperation(IWidgetController deviceDataConfiguration)
         : base(deviceDataConfiguration)
      {
      }

      /// <summary>
      /// Starts the decommission process.
      /// </summary>
      /// <returns>False if the setup widget is not available, otherwise true.</returns>
      public bool Execute()
      {
         // The dialog needs this widget's Container as its owner, so a missing widget, content or
         // container stops the run before any device state changes.
         WidgetControl setupWidget = this.Device.WidgetCollection[1].Widget as WidgetControl;

         if (setupWidget == null || setupWidget.Content == null || setupWidget.Container == null)
         {
            return false;
         }

         (this.Device as DeviceUI).SetCommunicationStatus(CommunicationStatus.Uploading);

         // A new worker is made on each call; OnWorkerCompleted unhooks and disposes it, so
         // repeated runs do not pile up handlers.
         _WorkerThread = new BackgroundWorker();
         _WorkerThread.WorkerSupportsCancellation = true;

         _WorkerThread.DoWork += new DoWorkEventHandler(OnDoWork);
         _WorkerThread.RunWorkerCompleted += new RunWorkerCompletedEventHandler(OnWorkerCompleted);

         // The message text depends on the connection type, matching the two write sequences in
         // OnDoWork.
         _ProgressWindow = new VAProgressWindow(setupWidget.Container);
         if (this.Device.Identity.ConnectionType == "dpi.modbus.serial.rtuSlave")
         {
            _ProgressWindow.Information = this.ResourceProvider.GetString("res_RDMSlaveSendingDataInfo");
         }
         else
         {
            _ProgressWindow.Information = this.Device.ResourceProvider.GetString("res_PleaseWait");
         }

         _ProgressWindow.WindowStartupLocation = System.Windows.WindowStartupLocation.CenterScreen;
         // The worker is started before ShowDialog, so the device writes run while the dialog is
         // on screen.
         _ProgressWindow.AttachWorker(_WorkerThread);
         _WorkerThread.RunWorkerAsync();
         _ProgressWindow.ShowDialog();

         return true;
      }

      /// <summary>
      /// Runs on the worker thread. The result starts as Bad so that any early return is reported
      /// as a failure.
      /// </summary>
      public void OnDoWork(object sender, DoWorkEventArgs e)
      {
         StatusCode status = StatusCode.Bad;

         try
         {
            e.Result = (StatusCode)status;

            // For this connection type, the actuator is put into stop mode first, then three clear
            // writes are made, each only if the previous one succeeded.
            if (this.Device.Identity.ConnectionType == "dpi.modbus.serial.rtuSlave")
            {
               // If stop mode cannot be confirmed, none of the clear writes are sent and the
               // result stays Bad.
               if (!PutActuatorInStopMode())
               {
                  return;
               }

               status = this.Device.Write("VA_ClearLimits", 1);

               if (StatusCode.IsGood(status))
               {
                  status = this.Device.Write("VA_ClearMotorArchiveMotorLog", 1);
               }

               if (StatusCode.IsGood(status))
               {
                  status = this.Device.Write("VA_ClearTorqueArchive", 1);
               }

               // The map is written and the thread waits 20 seconds only if every clear write
               // succeeded.
               if (StatusCode.IsGood(status))
               {
                  this.Device.DataSource.WriteRDMMapToDevice();
                  Thread.Sleep(20000);
               }
            }
            else
            {
               // For all other connection types, the decommission flag is written, then setup mode
               // is switched off by hand.
               status = this.Device.Write("VA_Decommssion", true);

               if (StatusCode.IsGood(status))
               {
                  // The one-second pause separates the decommission write from the setup mode
                  // write.
                  Thread.Sleep(1000);
                  //In local mode we have to set setup mode manually.
                  status = this.Device.Write("VA_SetupMode", false);
               }

               // Returning here leaves e.Result at the Bad value set at the start, not at the
               // failing status.
               if (StatusCode.IsError(status))
               {
                  Log.Error(Thread.CurrentThread.ManagedThreadId, Assembly.GetExecutingAssembly().GetName().Name + "."
                                                                        + MethodBase.GetCurrentMethod().DeclaringType.Name + "."
                                                                        + MethodBase.GetCurrentMethod().Name,
                            "Error while writting Setup Mode coil");
                  return;
               }

               // Waits five seconds before reading the actuator mode back and updating the UI with
               // it.
               Thread.Sleep(5000);
               (this.Device as DeviceUI).UpdateActuatorMode((this.Device as DeviceUI).GetActutorMode());
            }
         }
         catch (Exception ex)
         {
            // An exception is logged and not rethrown, so e.Error stays unset and the last status
            // reached is still stored below.
            Log.Fatal(Thread.CurrentThread.ManagedThreadId, Assembly.GetExecutingAssembly().GetName().Name + "."
                                                                  + MethodBase.GetCurrentMethod().DeclaringType.Name + "."
                                                                  + MethodBase.GetCurrentMethod().Name,
                      ex.Message);
         }

         e.Result = (StatusCode)status;
      }

      /// <summary>
      /// The lookup of the result fails only when the worker result is a StatusCode that is not
      /// good; a null result or a result of another type still shows the success text.
      /// </summary>
      private void OnWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
      {
        try
        {
            if (e.Error != null)
            {
               Log.Fatal(Thread.CurrentThread.ManagedThreadId, Assembly.GetExecutingAssembly().GetName().Name + "."
                                                                     + MethodBase.GetCurrentMethod().DeclaringType.Name + "."
                                                                     + MethodBase.GetCurrentMethod().Name,
                         e.Error.Message);
            }

            // The message box is skipped when the device or its resource provider is missing, but
            // the dialog and the worker are still cleaned up below.
            if (this.Device != null && this.Device.ResourceProvider != null)
            {
               String messageText = this.Device.ResourceProvider.GetString("res_DecommssionSuccess");

               if (e.Result != null && e.Result is StatusCode && !StatusCode.IsGood(e.Result as StatusCode))
               {
                  //This may be false alarm because decommission process reset controller.
                  //Reading NvdsCompleted coil may throw exception.
                  messageText = this.Device.ResourceProvider.GetString("res_DecommssionNotSuccess");
               }

               VAMessageBox.Show(this.Device.ResourceProvider, messageText, "res_ApplicationTitle", MessageIcon.InformationIcon, true);
            }

            // Closing the progress window here ends the modal dialog opened in Execute.
            if (_ProgressWindow != null)
            {
               _ProgressWindow.CloseWindow();
               _ProgressWindow = null;
            }

            if (_WorkerThread != null)
            {
               // Unhooking both handlers before disposing means this worker cannot call back into
               // the operation again.
               _WorkerThread.DoWork -= new DoWorkEventHandler(OnDoWork);
               _WorkerThread.RunWorkerCompleted -= new RunWorkerCompletedEventHandler(OnWorkerCompleted);
               _WorkerThread.Dispose();
               _WorkerThread = null;
            }
         }
         catch (Exception ex)
         {
            Log.ErrorException(Thread.CurrentThread.ManagedThreadId, Assembly.GetExecutingAssembly().GetName().Name + "."
                                                                  + MethodBase.GetCurrentMethod().DeclaringType.Name + "."
                                                                  + MethodBase.GetCurrentMethod().Name, "Exception raised:" + ex.Message,ex);
        }
      }

      /// <summary>
      /// Returns true when the actuator already reports stop mode, or when writing stop mode
      /// succeeds. A failed read, a failed write or an exception returns false.
      /// </summary>
      public bool PutActuatorInStopMode()
      {
         StatusCode status = StatusCode.Bad;

      try
      {
         bool setStopMode = false;
         Object ActuatatorMode = null;
         // A read error or a null value counts as failure, so no write is attempted.
         status = this.Device.Read("VA_StopMode", out ActuatatorMode);

         if (StatusCode.IsError(status) || ActuatatorMode == null)
         {
            Log.Error(Thread.CurrentThread.ManagedThreadId, Assembly.GetExecutingAssembly().GetName().Name + "."
                                                           + MethodBase.GetCurrentMethod().DeclaringType.Name + "."
                                                           + MethodBase.GetCurrentMethod().Name,
                                                           "Error while reading Stop Mode coil");
            return false;
         }


         // Convert.ToInt16 maps a boolean true or a numeric 1 to 1. Any other value leads to a
         // stop mode write.
         if (Convert.ToInt16(ActuatatorMode) == 1)
         {
            setStopMode = true;
         }
         else
         {
            setStopMode = false;
         }

         // When stop mode is already set, status still holds the good read result, so the method
         // returns true without writing.
         if (!setStopMode)
         {
            status = StatusCode.Bad;
            status = this.Device.Write("VA_StopMode", true);

            if (!StatusCode.IsGood(status))
            {
               Log.Error(Thread.CurrentThread.ManagedThreadId, Assembly.GetExecutingAssembly().GetName().Name + "."
                                                           + MethodBase.GetCurrentMethod().DeclaringType.Name + "."
                                                           + MethodBase.GetCurrentMethod().Name,
                                                           "Error while writting Stop Mode coil");
               return false;
            }

            if (StatusCode.IsGood(status))
            {
               // Waits four seconds after a good write before the caller goes on to the clear
               // writes.
               Thread.Sleep(4000);
            }
         }
             
        }
      catch (Exception ex)
      {
         // An exception is logged here, and the method then returns from the status reached so
         // far.
         Log.Fatal(Thread.CurrentThread.ManagedThreadId, Assembly.GetExecutingAssembly().GetName().Name + "."
                                                               + MethodBase.GetCurrentMethod().DeclaringType.Name + "."
                                                               + MethodBase.GetCurrentMethod().Name,
                   ex.Message);
      }
    
         // OnDoWork checks the return value, so a failure to enter stop mode skips the
         // clear-limits and log writes that follow.
         return StatusCode.IsGood(status) ? true : false;
      }
   }
}
