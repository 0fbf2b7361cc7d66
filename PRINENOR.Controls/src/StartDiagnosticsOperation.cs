/*
 * Sends a start or abort command for PST or FST diagnostics to the device on a background thread.
 * The command is chosen from the device model and the ControlDefinition.Value string. Execute
 * marks communication as Good, creates a new worker, starts it and returns true immediately
 * without waiting for the write. The worker stores the write status in e.Result, but the
 * completion handler does not read it; it only logs any error, unhooks both handlers and disposes
 * the worker.
 */
using System;
using System.ComponentModel;
using System.Reflection;
using System.Threading;
using DPI;
using DPI.Common;
using DPI.Configuration;
using DPI.Data;
using DPI.Network;
using DPI.UI;
using DPI.DeviceUI;

namespace PRINENOR.Controls {
    public class StartDiagnosticsOperation : OperationBase, IOperation {
        /// <summary>
        /// Set by each Execute call and cleared by the completion handler, so each worker is used
        /// for a single command.
        /// </summary>
        private BackgroundWorker _StartDiagnosticsThread;

        public StartDiagnosticsOperation(IWidgetController deviceDataConfiguration)
            : base(deviceDataConfiguration) {
        }

        public bool Execute() {
            (Device as DeviceUI).SetCommunicationStatus(CommunicationStatus.Good);
            _StartDiagnosticsThread = new BackgroundWorker();
            _StartDiagnosticsThread.WorkerSupportsCancellation = true;
            _StartDiagnosticsThread.DoWork += new DoWorkEventHandler(OnStartDiagnosticsDoWork);
            _StartDiagnosticsThread.RunWorkerCompleted += new RunWorkerCompletedEventHandler(OnStartDiagnosticsWorkerCompleted);
            // The return value does not reflect whether the command was accepted, because the
            // write happens later on the worker thread.
            _StartDiagnosticsThread.RunWorkerAsync();
            return true;
        }

        /// <summary>
        /// Storing Bad in e.Result first means an exception, or a Value that matches no command,
        /// leaves the result Bad.
        /// </summary>
        private void OnStartDiagnosticsDoWork(object sender, DoWorkEventArgs e) {
            StatusCode result = StatusCode.Bad;
            try {
                e.Result = result;
                ItemValueCollection viewItems = new ItemValueCollection();

                // TEC2 and Model500 always take this path. M2CP takes it only while the
                // PSTFSTTorqueProfileWidget set is shown. All three accept all four commands.
                if (((Device.Identity.DeviceModel.Equals("TEC2"))
                || ((Device.Identity.DeviceModel.Equals("Model500")))
                || ((Device.Identity.DeviceModel.Equals("M2CP")) && ((Device as DeviceUI).WidgetSetName.Equals("PSTFSTTorqueProfileWidget")))) &&
                    (ControlDefinition != null)) {
                    // A null Value throws here and is logged by the catch as a fatal message. A
                    // Value that matches no command writes nothing.
                    if (ControlDefinition.Value.Equals("StartPSTProfile")) {
                        result = Device.Write("VA_CommandToStartPSTDiagnostics", true);
                    } else if (ControlDefinition.Value.Equals("StartFSTProfile")) {
                        result = Device.Write("VA_CommandToStartFSTDiagnostics", true);
                    } else if (ControlDefinition.Value.Equals("AbortPSTProfile")) {
                        result = Device.Write("VA_CommandToAbortPSTDiagnostics", true);
                    } else if (ControlDefinition.Value.Equals("AbortFSTProfile")) {
                        result = Device.Write("VA_CommandToAbortFSTDiagnostics", true);
                    }
                }

                // EHO accepts only the PST start and abort commands. FST values write nothing for
                // this model.
                if ((Device.Identity.DeviceModel.Equals("EHO")) && (ControlDefinition != null)) {
                    if (ControlDefinition.Value.Equals("StartPSTProfile")) {
                        result = Device.Write("VA_CommandToStartPSTDiagnostics", true);
                    } else if (ControlDefinition.Value.Equals("AbortPSTProfile")) {
                        result = Device.Write("VA_CommandToAbortPSTDiagnostics", true);
                    }
                }

                e.Result = result;
            } catch (Exception ex) {
                Log.Fatal(Thread.CurrentThread.ManagedThreadId,
                   Assembly.GetExecutingAssembly().GetName().Name + "." + MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, ex.Message);
            }
        }

        void OnStartDiagnosticsWorkerCompleted(object sender, RunWorkerCompletedEventArgs e) {
            try {
                if (e.Error != null) {
                    Log.Fatal(Thread.CurrentThread.ManagedThreadId,
                       Assembly.GetExecutingAssembly().GetName().Name + "." + MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, e.Error.Message);
                }
                // Unhooking and disposing here releases the worker once its single run is
                // finished.
                if (_StartDiagnosticsThread != null) {
                    _StartDiagnosticsThread.DoWork -= new DoWorkEventHandler(OnStartDiagnosticsDoWork);
                    _StartDiagnosticsThread.RunWorkerCompleted -= new RunWorkerCompletedEventHandler(OnStartDiagnosticsWorkerCompleted);
                    _StartDiagnosticsThread.Dispose();
                    _StartDiagnosticsThread = null;
                }
            } catch (Exception ex) {
                Log.ErrorException(Thread.CurrentThread.ManagedThreadId,
                    Assembly.GetExecutingAssembly().GetName().Name + "." + MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name,
                    "Exception raised:" + ex.Message, ex);
            }
        }
    }
}
