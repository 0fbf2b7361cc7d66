/*
 * Runs the port 7 calibration in the same way as the port 6 one, except that the value 128 is
 * written to VA_CalibratePort and the Port7 resource texts are used. Execute asks for a yes/no
 * confirmation that shows the raw position, then starts a BackgroundWorker with a progress window
 * that has a stop button. OnDoWork writes on the worker thread and stores the outcome in e.Result,
 * and OnWorkCompleted closes the window and reports the result. A good write disables all eight
 * port-calibration buttons through the UI dispatcher. OnStopClick and Dispose release the worker
 * and window held in the fields.
 */
using System;
using System.ComponentModel;
using System.Reflection;
using System.Threading;
using System.Windows;
using DPI;
using DPI.Common;
using DPI.Controls;
using DPI.DeviceUI;
using DPI.UI;

namespace PRINENOR.Controls
{
   public class CalibratePort7Operation : OperationBase, IOperation, IDisposable
   {
      /// <summary>
      /// Set in Execute and cleared by OnStopClick or Dispose. OnDoWork calls ReportProgress on it,
      /// so it must not be cleared before the worker starts running.
      /// </summary>
      private BackgroundWorker _WorkerThread;
      /// <summary>
      /// Attached to the container of the widget at WidgetCollection[1], and closed by
      /// OnWorkCompleted or OnStopClick.
      /// </summary>
      private VAProgressWindow _ProgressWindow;

      public CalibratePort7Operation(IWidgetController deviceDataConfiguration) : base(deviceDataConfiguration)
      {
      }

      
      public bool Execute()
      {
         string strPositionValue = string.Empty;

         // A missing controller or VA_PositionRaw control leaves the position empty in the
         // confirmation text rather than aborting.
         if (_WidgetController != null)
         {
            var textControl = _WidgetController.GetControl("VA_PositionRaw") as VATextControl;
            if (textControl != null)
            {
               strPositionValue = textControl.Text;
            }
         }

         var result = VAMessageBox.Show_YesNo(Device.ResourceProvider, string.Format(Device.ResourceProvider.GetString("res_CalibratePort7Message"), strPositionValue),
                                             "res_ApplicationTitle", MessageIcon.QuestionIcon);
         
         if (result == MessageBoxResult.Yes)
         {
            // The progress window is built on this widget's container. A missing widget, content
            // or container returns false with no worker started.
            var widget = Device.WidgetCollection[1].Widget as WidgetControl;
            if (widget == null || widget.Content == null || widget.Container == null)
            {
               return false;
            }

            _WorkerThread = new BackgroundWorker();
            _WorkerThread.WorkerReportsProgress = true;
            _WorkerThread.WorkerSupportsCancellation = true;

            _WorkerThread.DoWork += OnDoWork;
            _WorkerThread.ProgressChanged += OnWorkProgress;
            _WorkerThread.RunWorkerCompleted += OnWorkCompleted;
            _ProgressWindow = new VAProgressWindow(widget.Container);
            _ProgressWindow.Information = Device.ResourceProvider.GetString("res_LoadingDataIsInProgress");
            _ProgressWindow.AttachWorker(_WorkerThread);
            _ProgressWindow.StopButon.Click += OnStopClick;
            _WorkerThread.RunWorkerAsync();
            // Returning true reports only that the background write was started, not that it
            // succeeded.
            return true;
         }

         return false;
      }

      /// <summary>
      /// Cancels and disposes the worker and closes and disposes the window, nulling both fields.
      /// RunWorkerCompleted stays subscribed here, unlike in Dispose.
      /// </summary>
      private void OnStopClick(object sender, RoutedEventArgs e)
      {
         try
         {
            if (_WorkerThread != null)
            {
               _WorkerThread.CancelAsync();
               _WorkerThread.DoWork -= OnDoWork;
               _WorkerThread.ProgressChanged -= OnWorkProgress;
               _WorkerThread.Dispose();
               _WorkerThread = null;
            }

            if (_ProgressWindow != null)
            {
               _ProgressWindow.StopButon.Click -= OnStopClick;
               _ProgressWindow.CloseWindow();
               _ProgressWindow.Dispose();
               _ProgressWindow = null;
            }
         }
         catch (Exception ex)
         {
            Log.ErrorException(Thread.CurrentThread.ManagedThreadId, Assembly.GetExecutingAssembly().GetName().Name + "." + MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, "Exception raised:" + ex.Message, ex);
         }
      }

      /// <summary>
      /// Triggered by the ReportProgress call in OnDoWork and raised on the thread that started the
      /// worker. It only shows the small progress display with a stop button; the percentage is
      /// ignored.
      /// </summary>
      private void OnWorkProgress(object sender, ProgressChangedEventArgs e)
      {
         _ProgressWindow.ShowProgress(ProgressType.SmallWithStop);
      }

      private void OnWorkCompleted(object sender, RunWorkerCompletedEventArgs e)
      {
         try
         {
            // A failure inside OnDoWork shows up as e.Error and is logged as fatal before the
            // window is closed.
            if (e.Error != null)
            {
               Log.Fatal(Thread.CurrentThread.ManagedThreadId, Assembly.GetExecutingAssembly().GetName().Name + "." + MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, e.Error.Message);
            }

            if (_ProgressWindow != null)
            {
               _ProgressWindow.CloseWindow();
            }

            // Checking e.Error first matters because BackgroundWorker throws when e.Result is read
            // after an error. Any error therefore goes to the not-successful message.
            if (e.Error == null && Convert.ToBoolean(e.Result))
            {
               VAMessageBox.Show(Device.ResourceProvider, Device.ResourceProvider.GetString("res_Port7CalibrationSuccess"), "res_ApplicationTitle", MessageIcon.InformationIcon);
            }
            else
            {
               VAMessageBox.Show(Device.ResourceProvider, Device.ResourceProvider.GetString("res_Port7CalibrationNotSuccess"), "res_ApplicationTitle", MessageIcon.ErrorIcon);
            }
         }
         catch (Exception ex)
         {
            Log.ErrorException(Thread.CurrentThread.ManagedThreadId, Assembly.GetExecutingAssembly().GetName().Name + "." + MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, "Exception raised:" + ex.Message, ex);
         }
      }

      /// <summary>
      /// Executes on the worker thread. It stores false in e.Result before the write and replaces
      /// it with the write outcome afterwards.
      /// </summary>
      public void OnDoWork(object sender, DoWorkEventArgs e)
      {
         _WorkerThread.ReportProgress(5);
         bool bResult = false;
         e.Result = bResult;
         object value = 128;
         
         StatusCode writeStatus = StatusCode.Bad;
         bResult = StatusCode.IsGood(Device.Write("VA_CalibratePort", value)) ? true : false;
         if (bResult)
         {
            // Disables every port-calibration button after a good write. Because this runs off the
            // UI thread, EnableDisableButtons marshals the change through the dispatcher.
            this.EnableDisableButtons(false);
         }
         e.Result = bResult;
      }

      /// <summary>
      /// Fetches the eight CalibratePort0 to CalibratePort7 controls and sets IsEnabled on each one
      /// that is a VAButtonControl; any others are skipped. Dispatcher.Invoke runs the change on
      /// the UI thread and waits for it, and any exception is logged instead of thrown.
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
            Log.ErrorException(Thread.CurrentThread.ManagedThreadId, Assembly.GetExecutingAssembly().GetName().Name + "." + MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, "Exception occurred while Port-7 Calibration", ex);
         }

      }

      /// <summary>
      /// When disposing, cancels a busy worker, detaches its three handlers, disposes the worker
      /// and the window, and then calls the base dispose.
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
