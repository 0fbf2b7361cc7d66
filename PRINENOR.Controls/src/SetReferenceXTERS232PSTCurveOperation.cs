/*
 * Writes a reference curve value to the device on a background worker behind a modal progress
 * window, choosing between an EFS curve item and a PST curve item by the device's widget set name.
 * Execute sets the station communication status, wires and starts the worker, and blocks in
 * ShowDialog. The completion handler converts the write's StatusCode into _Result and disposes the
 * worker and window, after which Execute returns that result. An exception while setting up or
 * showing the dialog is logged, and Execute then returns whatever _Result holds.
 */
using System;
using System.ComponentModel;
using System.Reflection;
using System.Threading;
using DPI.UI;
using DPI.Common;
using DPI.Data;
using DPI.Core;
using DPI.DeviceUI;

namespace PRINENOR.Controls
{
    public class SetReferenceXTERS232PSTCurveOperation : OperationBase
    {
        VAProgressWindow _ProgressWindow;
        BackgroundWorker _TorqueSetReferenceThread = null;
        bool _Result;
        public SetReferenceXTERS232PSTCurveOperation(IWidgetController deviceDataConfiguration)
            : base(deviceDataConfiguration)
        {

        }

        public bool Execute()
        {
            // An exception here, for example when Device is not a DeviceUI and UnityContainer is
            // read from null, is logged rather than rethrown, so the caller sees false unless an
            // earlier run on this instance set _Result.
            try
            {
                this.Device.SetCommunicationStatus((int)Enums.StationCommStatus.STATUS_INSTALATION_RECORDED_ON_FILE);
                _TorqueSetReferenceThread = new BackgroundWorker();
                _TorqueSetReferenceThread.WorkerSupportsCancellation = true;
                _TorqueSetReferenceThread.DoWork += new DoWorkEventHandler(OnSetReferencePSTCurveDoWork);
                _TorqueSetReferenceThread.RunWorkerCompleted += new RunWorkerCompletedEventHandler(OnSetReferencePSTCurveWorkerCompleted);

                _ProgressWindow = new VAProgressWindow((this.Device as DeviceUI).UnityContainer);
                _ProgressWindow.WindowStartupLocation = System.Windows.WindowStartupLocation.CenterScreen;
                _ProgressWindow.AttachWorker(_TorqueSetReferenceThread);
                _TorqueSetReferenceThread.RunWorkerAsync();
                _ProgressWindow.ShowDialog();
            }
            catch (Exception ex)
            {
                // The log source name is the assembly name, the declaring type name and the method
                // name joined by dots.
                DPI.Log.ErrorException(Thread.CurrentThread.ManagedThreadId, Assembly.GetExecutingAssembly().GetName().Name + "." + MethodInfo.GetCurrentMethod().DeclaringType.Name + "." + MethodInfo.GetCurrentMethod().Name,
                    "Exception raised:" + ex.Message, ex);

            }
            return _Result;

        }

        private void OnSetReferencePSTCurveDoWork(object sender, DoWorkEventArgs e)
        {
            Thread.Sleep(500);
            ItemValueCollection itemValueCollection = new ItemValueCollection();
             // Returning here leaves e.Result null, which the completion handler treats as
             // failure.
             if (this.Device == null || this.Device.Identity == null || string.IsNullOrEmpty(this.Device.Identity.ProtocolType))
                return;

           
            // With no control definition or no value, the collection stays empty and Write is
            // still called with it.
            if (this.ControlDefinition != null && this.ControlDefinition.Value != null)
            {
                // Only the widget set name picks the item: EFSCurveWidget writes the EFS curve
                // item, any other name writes the PST curve item, and both carry the same control
                // value.
                if (this.Device.WidgetSetName == "EFSCurveWidget")
                {
                    itemValueCollection.Add(new ItemValue("VA_SetReferenceEFSCurve", this.ControlDefinition.Value));
                }
                else
                {
                    itemValueCollection.Add(new ItemValue("VA_SetReferenceXTERS232PSTCurve", this.ControlDefinition.Value));
                }
            }
            DPI.Data.ItemResultCollection resultCollection = null;
            DPI.Common.DiagnosticInfoCollection diagnostics = null;

            // Three retries are requested; the returned value is passed on through e.Result to the
            // completion handler.
            e.Result = this.Device.Write(
                                    new OperationContext() { NumberOfRetry = 3 }, // operation context   
                                    itemValueCollection,
                                    out resultCollection,
                                    out diagnostics);
        }


        private void OnSetReferencePSTCurveWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            if (this.Device != null && this.Device.ResourceProvider != null)
            {
                // No service or communication status check is made here; the outcome depends only
                // on the worker error, the result type and StatusCode.IsGood.
                if (e.Error == null && e.Result != null && e.Result is StatusCode == true && StatusCode.IsGood((StatusCode)e.Result))
                {
                    _Result = true;
                }
                else
                {
                    _Result = false;
                }
            }
            // Called on every path, so the worker and progress window are released even when the
            // device or its resource provider is missing.
            Dispose(true);
        }

        protected override void Dispose(bool isDisposable)
        {
            if (isDisposable)
            {
                if (_TorqueSetReferenceThread != null)
                {
                    if (_TorqueSetReferenceThread.IsBusy)
                    {
                        _TorqueSetReferenceThread.CancelAsync();
                    }
                    // Unhooking both handlers before disposing keeps a later Execute on this
                    // instance from wiring the same handler twice.
                    _TorqueSetReferenceThread.DoWork -= new DoWorkEventHandler(OnSetReferencePSTCurveDoWork);
                    _TorqueSetReferenceThread.RunWorkerCompleted -= new RunWorkerCompletedEventHandler(OnSetReferencePSTCurveWorkerCompleted);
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
