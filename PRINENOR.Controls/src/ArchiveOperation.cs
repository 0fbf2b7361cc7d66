/*
 * Writes an archive command to the device on a background worker while a modal progress window
 * holds the caller, then reports whether that write succeeded. Execute wires the worker's
 * handlers, starts it and shows the dialog. The DoWork handler picks the item to write from the
 * protocol type and the control's value, then writes it with a retry count of three. The
 * completion handler runs back on the UI thread, stores the outcome in _Result and disposes the
 * operation, which closes the window. _Result is the only state passed from the worker back to
 * Execute, which reads it after ShowDialog returns.
 */
using System;
using System.Threading;
using DPI.Common;
using DPI.Controls;
using DPI.Core;
using DPI.Data;
using DPI.Interface;
using DPI.UI;
using DPI.SnapOn;
using System.ComponentModel;
using System.Windows;
using DPI.DeviceUI;
using PRINENOR.Controls.Common;
using PRINENOR.Hart.Controls;

namespace PRINENOR.Controls
{
    /// <summary>
    /// Each run builds a new worker and window, and the completion handler disposes and nulls both,
    /// so an instance is torn down after every Execute.
    /// </summary>
    public class ArchiveOperation : OperationBase
    {
        //Variable
        private VAProgressWindow _ProgressWindow;
        private BackgroundWorker _TorqueArchiveThread;
        /// <summary>
        /// Stays false unless the completion handler sees a good StatusCode from the write; Execute
        /// returns it as the outcome.
        /// </summary>
        private bool _Result;

        #region .Ctor
        /// <summary>
        /// Initializes a new instance of the <see cref="ArchiveOperation" /> class.
        /// </summary>
        /// <param name="deviceDataConfiguration">The device data configuration.</param>
        public ArchiveOperation(IWidgetController deviceDataConfiguration) : base(deviceDataConfiguration) { }
        #endregion .Ctor

        #region Methods

        #region ExecuteOperation

        /// <summary>
        /// Executes this instance.
        /// </summary>
        /// <returns></returns>
        public bool Execute()
        {
            Device.SetCommunicationStatus(StatusCode.Good);
            _TorqueArchiveThread = new BackgroundWorker();
            _TorqueArchiveThread.WorkerSupportsCancellation = true;
            _TorqueArchiveThread.DoWork += new DoWorkEventHandler(OnTorqueArchiveDoWork);
            _TorqueArchiveThread.RunWorkerCompleted
                += new RunWorkerCompletedEventHandler(OnTorqueArchiveWorkerCompleted);

            _ProgressWindow = new VAProgressWindow((this.Device as DeviceUI).UnityContainer);
            _ProgressWindow.WindowStartupLocation = WindowStartupLocation.CenterScreen;
            _ProgressWindow.AttachWorker(_TorqueArchiveThread);

            // The worker must start before ShowDialog, because ShowDialog blocks this thread until
            // the window closes; the completion handler then runs through the dialog's message
            // loop.
            _TorqueArchiveThread.RunWorkerAsync();

            _ProgressWindow.ShowDialog();

            // Read only after ShowDialog returns; the completion handler sets it before Dispose
            // closes the window.
            return _Result;
        }
        #endregion ExecuteOperation

        #region Thread Operation

        /// <summary>
        /// Called when [torque archive do work].
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="DoWorkEventArgs"/> instance containing the event data.</param>
        private void OnTorqueArchiveDoWork(object sender, DoWorkEventArgs e)
        {
            // The half-second delay runs on the worker thread, so it holds back the write without
            // blocking the UI.
            Thread.Sleep(500);

            ItemValueCollection setValue = new ItemValueCollection();

            // With no device, identity or protocol type nothing is written and e.Result stays
            // null, which the completion handler treats as failure.
            if (Device == null || Device.Identity == null || String.IsNullOrEmpty(Device.Identity.ProtocolType))
            {
                return;
            }
            // For Modbus and HART the control's Value selects a PST or FST archive command.
            // Otherwise Modbus writes the general torque archive flag and HART writes
            // VA_ConfigurationCommand 0x05, while Fieldbus writes 0x08 whatever the value.
            switch (Device.Identity.ProtocolType)
            {
                case "Modbus":
                    // ControlDefinition is null-checked before each comparison, so a null
                    // definition falls through to the general archive command.
                    if (ControlDefinition != null && ControlDefinition.Value.Equals("LoadArchievedPSTProfile"))
                    {
                        setValue.Add(new ItemValue("VA_CommandToArchivePSTTorqueProfile", true));
                    }
                    else
                    {
                        if (ControlDefinition != null && ControlDefinition.Value.Equals("LoadArchievedFSTProfile"))
                        {
                            setValue.Add(new ItemValue("VA_CommandToArchiveFSTTorqueProfile", true));
                        }
                        else
                        {
                            setValue.Add(new ItemValue("VA_CommandToArchiveTorqueProfile", true));
                        }
                    }
                    break;
                case "HART":
                    if (ControlDefinition != null && ControlDefinition.Value.Equals("LoadArchievedPSTProfile"))
                    {
                        setValue.Add(new ItemValue("VA_CommandToArchivePSTTorqueProfile", true));
                    }
                    else
                    {
                        if (ControlDefinition != null && ControlDefinition.Value.Equals("LoadArchievedFSTProfile"))
                        {
                            setValue.Add(new ItemValue("VA_CommandToArchiveFSTTorqueProfile", true));
                        }
                        else
                        {
                            setValue.Add(new ItemValue("VA_ConfigurationCommand", (int)0x05));
                        }
                    }
                    break;
                case "Fieldbus":
                    setValue.Add(new ItemValue("VA_ConfigurationCommand", (int)0x08));
                    break;
                default:
                    break;
            }
            ItemResultCollection itemSetValueResultCollection = null;
            DiagnosticInfoCollection diagnostics = null;
            // The StatusCode returned by this write becomes e.Result and is the only value the
            // completion handler judges; NumberOfRetry is set to 3 through the OperationContext.
            e.Result = Device.Write(new OperationContext() { NumberOfRetry = 3 }, setValue, out itemSetValueResultCollection, out diagnostics);

            // TEC2000 only: after the archive write, setup mode is switched off and the worker
            // waits five seconds. The mode returned by GetActutorMode is then passed to
            // UpdateActuatorMode. None of these steps changes e.Result.
            if (Device.Identity.DeviceModel.Equals("TEC2000"))
            {
                Device.Write("VA_SetupMode", false);
                System.Threading.Thread.Sleep(5000);
                (Device as DeviceUI).UpdateActuatorMode((Device as DeviceUI).GetActutorMode());
            }
        }

        /// <summary>
        /// Called when [torque archive worker completed].
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="RunWorkerCompletedEventArgs"/> instance containing the event data.</param>
        private void OnTorqueArchiveWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // If Device or its ResourceProvider is null, _Result keeps whatever value it already
            // had.
            if (Device != null && Device.ResourceProvider != null)
            {
                // Success needs three things: no exception from DoWork, a non-null StatusCode
                // result, and StatusCode.IsGood on it. The null result left by the early return
                // fails this test.
                if (e.Error == null && e.Result != null && e.Result is StatusCode && StatusCode.IsGood((e.Result as StatusCode)))
                {
                    this._Result = true;
                }
                else
                {
                    this._Result = false;
                }


            }
            // Disposing here removes the worker and closes the progress window, which lets
            // ShowDialog in Execute return.
            Dispose(true);
        }
        #endregion Thread Operation

        #region Disposable
        /// <summary>
        /// Releases unmanaged and - optionally - managed resources.
        /// </summary>
        /// <param name="isDisposable"></param>
        protected override void Dispose(bool isDisposable)
        {
            if (isDisposable)
            {
                if (_TorqueArchiveThread != null)
                {
                    // When Dispose is called from the completion handler the worker is no longer
                    // busy. CancelAsync only sets CancellationPending and does not stop a running
                    // DoWork.
                    if (_TorqueArchiveThread.IsBusy)
                    {
                        _TorqueArchiveThread.CancelAsync();
                    }
                    // Removing with new delegate instances works because delegates compare equal
                    // by target and method.
                    _TorqueArchiveThread.DoWork -= new DoWorkEventHandler(OnTorqueArchiveDoWork);
                    _TorqueArchiveThread.RunWorkerCompleted
                        -= new RunWorkerCompletedEventHandler(OnTorqueArchiveWorkerCompleted);
                    _TorqueArchiveThread.Dispose();
                    _TorqueArchiveThread = null;

                }

                if (_ProgressWindow != null)
                {
                    _ProgressWindow.CloseWindow();
                    _ProgressWindow.Dispose();
                    _ProgressWindow = null;
                }

            }

        }
        #endregion Disposable
        #endregion Methods
    }
}
