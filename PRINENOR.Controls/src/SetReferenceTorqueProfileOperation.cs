/*
 * Asks the device to take its current torque profile as the reference by writing one true flag on
 * a background worker while a modal progress window is shown. Execute marks the station
 * communication status, wires the worker's handlers, attaches the worker to the progress window,
 * starts it and then blocks in ShowDialog. The completion handler turns the write's StatusCode
 * into _Result and calls Dispose, which releases the worker and closes the window; Execute returns
 * _Result once ShowDialog returns. The worker, the window and _Result are the state shared between
 * Execute and the two handlers.
 */
using DPI.UI;
using System;
using System.ComponentModel;
using System.Threading;
using DPI.Data;
using DPI.Common;
using DPI.DeviceUI;
using DPI.Core;

namespace PRINENOR.Controls
{
    public class SetReferenceTorqueProfileOperation : OperationBase
    {
        VAProgressWindow _ProgressWindow;
        BackgroundWorker _TorqueSetReferenceThread = null;
        /// <summary>
        /// Outcome that Execute returns after the dialog; it stays false when the completion
        /// handler takes its early-failure path or the write does not produce a good StatusCode.
        /// </summary>
        bool _Result;
        public SetReferenceTorqueProfileOperation(IWidgetController deviceDataConfiguration) : base(deviceDataConfiguration)
        {
        }

        public bool Execute()
        {
            this.Device.SetCommunicationStatus((int)Enums.StationCommStatus.STATUS_INSTALATION_RECORDED_ON_FILE);
            _TorqueSetReferenceThread = new BackgroundWorker();
            _TorqueSetReferenceThread.WorkerSupportsCancellation = true;
            _TorqueSetReferenceThread.DoWork += new DoWorkEventHandler(OnSetReferenceTorqueDoWork);
            _TorqueSetReferenceThread.RunWorkerCompleted += new RunWorkerCompletedEventHandler(OnSetReferenceTorqueWorkerCompleted);

            _ProgressWindow = new VAProgressWindow((this.Device as DeviceUI).UnityContainer);
            _ProgressWindow.WindowStartupLocation = System.Windows.WindowStartupLocation.CenterScreen;
            _ProgressWindow.AttachWorker(_TorqueSetReferenceThread);
            // ShowDialog blocks this thread, so the worker has to be running before it; Dispose,
            // called from the completion handler, closes the window.
            _TorqueSetReferenceThread.RunWorkerAsync();
            _ProgressWindow.ShowDialog();
            return _Result;
        }

        private void OnSetReferenceTorqueDoWork(object sender, DoWorkEventArgs e)
        {
            Thread.Sleep(500);
            ItemValueCollection itemValueCollection = new ItemValueCollection();
            // Returning here leaves e.Result null, so the completion handler reports failure.
            if (this.Device == null || this.Device.Identity == null || string.IsNullOrEmpty(this.Device.Identity.ProtocolType) )
                return;
            itemValueCollection.Add(new ItemValue("VA_SetReferenceTorqueProfile", true));

            DPI.Data.ItemResultCollection resultCollection = null;
            DPI.Common.DiagnosticInfoCollection diagnostics = null;

            // Write gets three retries; its return value travels through e.Result and is judged as
            // a StatusCode in the completion handler.
            e.Result = this.Device.Write(
                                    new OperationContext() { NumberOfRetry = 3 }, // operation context   
                                    itemValueCollection,
                                    out resultCollection,
                                    out diagnostics);
        }


        private void OnSetReferenceTorqueWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            if (this.Device != null && this.Device.ResourceProvider != null)
            {
                var image = MessageIcon.ErrorIcon;

                string message = string.Empty;
                message = String.Format(this.Device.ResourceProvider.GetString("res_SetReferenceTorqueFailed"));
                // When the service setting is false or the data source reports a nonzero
                // communication status, the failure message is shown and the write result is never
                // examined, so _Result keeps its earlier value.
                if (!Convert.ToBoolean(GlobalSetting.GetSetting("IsServiceRunning")) ||
                                    (this.Device as DeviceUI).DataSource.GetCommunicationStatus() != 0)
                {
                    VAMessageBox.Show(this.Device.ResourceProvider, message, "res_ApplicationTitle", image, true);
                    Dispose(true);
                    return;
                }

                // Success needs all of these: no exception in DoWork, a non-null result, a result
                // of type StatusCode, and StatusCode.IsGood; anything else gives false.
                if (e.Error == null && e.Result != null && e.Result is StatusCode == true && StatusCode.IsGood((StatusCode)e.Result))
                {
                    _Result = true;
                }
                else
                {
                    _Result = false;
                }
            }
            // Reached on every path except the early message path above, so the worker and window
            // are released even when the device or its resource provider is missing.
            Dispose(true);
        }

        protected override void Dispose(bool isDisposable)
        {
            if (isDisposable)
            {
                // The handlers are removed and the worker disposed and nulled, so a later Execute
                // on this instance builds new objects.
                if (_TorqueSetReferenceThread != null)
                {
                    if (_TorqueSetReferenceThread.IsBusy)
                    {
                        _TorqueSetReferenceThread.CancelAsync();
                    }
                    _TorqueSetReferenceThread.DoWork -= new DoWorkEventHandler(OnSetReferenceTorqueDoWork);
                    _TorqueSetReferenceThread.RunWorkerCompleted -= new RunWorkerCompletedEventHandler(OnSetReferenceTorqueWorkerCompleted);
                    _TorqueSetReferenceThread.Dispose();
                    _TorqueSetReferenceThread = null;
                }
                if (_ProgressWindow != null)
                {
                    _ProgressWindow.CloseWindow();
                    _ProgressWindow.Dispose();
                    _ProgressWindow = null;
                }
            }
        }
    }
}
