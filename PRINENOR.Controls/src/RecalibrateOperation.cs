/*
 * Writes the text of eight raw port-position fields to the device and then saves the
 * configuration, but only while the Loadmpafile button shows the res_ShowLiveEncoder text. In that
 * case Execute starts a BackgroundWorker with a progress window. OnDoWork calls
 * UpdatePortWithFileValue to write VA_Port0Position to VA_Port7Position from the matching text
 * controls, then writes 0x1000 to VA_SaveConfiguration and shows the save result itself.
 * OnWorkCompleted only logs an error and closes the window. When the button shows any other text,
 * Execute re-enables the eight port-calibration buttons instead.
 */
using System;
using System.ComponentModel;
using System.Reflection;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using DPI;
using DPI.Common;
using DPI.Controls;
using DPI.DeviceUI;
using DPI.UI;

namespace PRINENOR.Controls
{
   public class RecalibrateOperation : OperationBase, IOperation, IDisposable
   {
      private BackgroundWorker _WorkerThread;
      private VAProgressWindow _ProgressWindow;
      /// <summary>
      /// Shared by UpdatePortWithFileValue and OnDoWork. Each device write overwrites it, so it
      /// holds only the latest result.
      /// </summary>
      StatusCode statusCode = StatusCode.Bad;
      public RecalibrateOperation(IWidgetController deviceDataConfiguration) : base(deviceDataConfiguration)
      {
      }

      
      public bool Execute()
      {
         // The progress window is attached to the container of the widget at WidgetCollection[1].
         // Without that widget, Execute returns false before any other step.
         var widget = Device.WidgetCollection[1].Widget as WidgetControl;

         if (widget == null || widget.Content == null || widget.Container == null)
         {
            return false;
         }

         _WidgetController.GetControl("Recalibrate");

         VAButtonControl btnControl = _WidgetController.GetControl("Loadmpafile") as VAButtonControl;
         // The button's inner content is compared with the localized res_ShowLiveEncoder string,
         // so the branch follows the text in the current UI language. A missing button takes the
         // else branch.
         if (btnControl != null && btnControl.btnControl.Content.Equals(Device.ResourceProvider.GetString("res_ShowLiveEncoder")))
         {
            _WorkerThread = new BackgroundWorker();
            _WorkerThread.WorkerReportsProgress = true;
            _WorkerThread.WorkerSupportsCancellation = true;

            _WorkerThread.DoWork += OnDoWork;
            _WorkerThread.ProgressChanged += OnWorkProgress;
            _WorkerThread.RunWorkerCompleted += OnWorkCompleted;
            _ProgressWindow = new VAProgressWindow(widget.Container);
            _ProgressWindow.Information = Device.ResourceProvider.GetString("res_UpdatingEEPROM"); ;
            // No stop handler is attached here, unlike the port 6 and port 7 calibrations.
            _ProgressWindow.AttachWorker(_WorkerThread);
            
            
            _WorkerThread.RunWorkerAsync();
         }
         else
         {
            // Re-enables the CalibratePort buttons that the port 6 and port 7 calibrations disable
            // after a good write.
            this.EnableDisableButtons(true);
         }
         
         
          // Returns true whenever the widget check passed, whether the save was started or the
          // buttons were re-enabled. The save outcome is shown only by the message in OnDoWork.
          return true;
      }

      private void OnWorkProgress(object sender, ProgressChangedEventArgs e)
      {
         // Uses the small progress display, without a stop button.
         _ProgressWindow.ShowProgress(ProgressType.Small);
      }

      /// <summary>
      /// Shows no result message, since OnDoWork already did. An exception from the worker is
      /// logged here as fatal before the window is closed.
      /// </summary>
      private void OnWorkCompleted(object sender, RunWorkerCompletedEventArgs e)
      {
         try
         {
            if (e.Error != null)
            {
               Log.Fatal(Thread.CurrentThread.ManagedThreadId, Assembly.GetExecutingAssembly().GetName().Name + "." + MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, e.Error.Message);
            }

            if (_ProgressWindow != null)
            {
               _ProgressWindow.CloseWindow();
            }
         }
         catch (Exception ex)
         {
            Log.ErrorException(Thread.CurrentThread.ManagedThreadId, Assembly.GetExecutingAssembly().GetName().Name + "." + MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, "Exception raised:" + ex.Message, ex);
         }
      }

      public void OnDoWork(object sender, DoWorkEventArgs e)
      {
         _WorkerThread.ReportProgress(5);
         // The port positions are written first and the save follows. The save's status replaces
         // the port writes' status in statusCode, so only the save decides which message appears.
         this.UpdatePortWithFileValue();
         
         statusCode = Device.Write("VA_SaveConfiguration", 0x1000);
         if (StatusCode.IsGood(statusCode))
         {
            VAMessageBox.Show(Device.ResourceProvider, Device.ResourceProvider.GetString("res_WritingtoEEPROMISSuccessful"), "res_ApplicationTitle", MessageIcon.InformationIcon);
         }
         else
         {
            VAMessageBox.Show(Device.ResourceProvider, Device.ResourceProvider.GetString("res_WritingtoEEPROMISNotSuccessful"), "res_ApplicationTitle", MessageIcon.ErrorIcon);
         }
      }

      /// <summary>
      /// Same eight-button routine as in the port operations. Missing buttons are skipped, the
      /// IsEnabled change is marshalled with Dispatcher.Invoke, and exceptions are logged.
      /// </summary>
      public void EnableDisableButtons(bool enableStatus)
      {
         try
         {
            VAButtonControl btnPort0 = _WidgetController.GetControl("CalibratePort0") as VAButtonControl;
            VAButtonControl btnPort1 = _WidgetController.GetControl("CalibratePort1") as VAButtonControl;
            VAButtonControl btnPort2 = _WidgetController.GetControl("CalibratePort2") as VAButtonControl;
            VAButtonControl btnPort3 = _WidgetController.GetControl("CalibratePort3") as VAButtonControl;
            VAButtonControl btnPort4 = _WidgetController.GetControl("CalibratePort4") as VAButtonControl;
            VAButtonControl btnPort5 = _WidgetController.GetControl("CalibratePort5") as VAButtonControl;
            VAButtonControl btnPort6 = _WidgetController.GetControl("CalibratePort6") as VAButtonControl;
            VAButtonControl btnPort7 = _WidgetController.GetControl("CalibratePort7") as VAButtonControl;
            _WidgetController.GetControl("Recalibrate");


            Application.Current.Dispatcher.Invoke(() => {

               //Enable or Disable buttons based on state 
               if (btnPort0 != null) btnPort0.IsEnabled = enableStatus;
               if (btnPort1 != null) btnPort1.IsEnabled = enableStatus;
               if (btnPort2 != null) btnPort2.IsEnabled = enableStatus;
               if (btnPort3 != null) btnPort3.IsEnabled = enableStatus;
               if (btnPort4 != null) btnPort4.IsEnabled = enableStatus;
               if (btnPort5 != null) btnPort5.IsEnabled = enableStatus;
               if (btnPort6 != null) btnPort6.IsEnabled = enableStatus;
               if (btnPort7 != null) btnPort7.IsEnabled = enableStatus;
            });


         }
         catch (Exception ex)
         {
            Log.ErrorException(Thread.CurrentThread.ManagedThreadId, Assembly.GetExecutingAssembly().GetName().Name + "." + MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, "Exception occurred while ReCalibration", ex);
         }

      }

      /// <summary>
      /// Called from OnDoWork on the worker thread. Each VA_PortNPositionRaw text control that
      /// exists has its Text written as a string to the matching VA_PortNPosition item, in order 0
      /// to 7, and missing controls get no write. A failed write does not stop the later ones, and
      /// statusCode keeps only the last write's result.
      /// </summary>
      public void UpdatePortWithFileValue()
      {
         VATextControl txtPort0 = _WidgetController.GetControl("VA_Port0PositionRaw") as VATextControl;
         VATextControl txtPort1 = _WidgetController.GetControl("VA_Port1PositionRaw") as VATextControl;
         VATextControl txtPort2 = _WidgetController.GetControl("VA_Port2PositionRaw") as VATextControl;
         VATextControl txtPort3 = _WidgetController.GetControl("VA_Port3PositionRaw") as VATextControl;
         VATextControl txtPort4 = _WidgetController.GetControl("VA_Port4PositionRaw") as VATextControl;
         VATextControl txtPort5 = _WidgetController.GetControl("VA_Port5PositionRaw") as VATextControl;
         VATextControl txtPort6 = _WidgetController.GetControl("VA_Port6PositionRaw") as VATextControl;
         VATextControl txtPort7 = _WidgetController.GetControl("VA_Port7PositionRaw") as VATextControl;

         if (txtPort0 != null)
         {

            statusCode = Device.Write("VA_Port0Position", txtPort0.Text);
         }
         if (txtPort1 != null)
         {

            statusCode = Device.Write("VA_Port1Position", txtPort1.Text);
         }
         if (txtPort2 != null)
         {
            statusCode = Device.Write("VA_Port2Position", txtPort2.Text);
         }
         if (txtPort3 != null)
         {
            statusCode = Device.Write("VA_Port3Position", txtPort3.Text);
         }
         if (txtPort4 != null)
         {
            statusCode = Device.Write("VA_Port4Position", txtPort4.Text);
         }
         if (txtPort5 != null)
         {
            statusCode = Device.Write("VA_Port5Position", txtPort5.Text);
         }
         if (txtPort6 != null)
         {
            statusCode = Device.Write("VA_Port6Position", txtPort6.Text);
         }
         if (txtPort7 != null)
         {
            statusCode = Device.Write("VA_Port7Position", txtPort7.Text);
         }

      }
      /// <summary>
      /// Cancels a busy worker, detaches the three handlers, and releases the worker and the window
      /// before the base dispose.
      /// </summary>
      protected override void Dispose(bool isDisposable)
      {
         if (isDisposable)
         {
            if (_WorkerThread != null)
            {
               if (_WorkerThread.IsBusy)
               {
                  _WorkerThread.CancelAsync();
               }
               _WorkerThread.DoWork -= OnDoWork;
               _WorkerThread.ProgressChanged -= OnWorkProgress;
               _WorkerThread.RunWorkerCompleted -= OnWorkCompleted;
               _WorkerThread.Dispose();
               _WorkerThread = null;
            }
            if (_ProgressWindow != null)
            {
               _ProgressWindow.Dispose();
               _ProgressWindow = null;
            }
         }
         base.Dispose(isDisposable);
      }
   }
}
