/*
 * Resets the values shown for a device's dataset. Execute gathers the device's widget controllers
 * and creates a BackgroundWorker. It then shows a progress window attached to that worker.
 * DoResetWork sends the actual reset to the WPF UI thread. There, each controller's bindable items
 * are either re-announced through their device variables (for a fixed set of profile and curve
 * widget sets) or reset through their own controls, and the notes view is cleared. When the worker
 * completes, OnResetWorkCompleted resets the tab header colours and Dispose tears down the worker,
 * the window and the controller list.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;

using DPI.Common;
using DPI.Data;
using DPI.DeviceUI;
using DPI.UI;
using PRINENOR.Controls.UserControls;

namespace PRINENOR.Controls
{
    /// <summary>
    /// Represents a class to provide the functionality to reset the dataset
    /// </summary>
    public class ResetDatasetOperation : OperationBase
    {
        #region private fields

        /// <summary>
        /// Created anew by each Execute call and released in Dispose. Its completion callback is
        /// what ends the operation.
        /// </summary>
        private BackgroundWorker _WorkerThread;
        /// <summary>
        /// Attached to the worker before the worker starts, shown from Execute, and closed by
        /// Dispose once the worker has completed.
        /// </summary>
        private VAProgressWindow _ProgressWindow;
        /// <summary>
        /// Filled in Execute and read on the UI thread by DoResetWork. Dispose clears it and sets
        /// it to null.
        /// </summary>
        private List<IWidgetController> _Controllers;
        #endregion

        #region constructor

        /// <summary>
        /// Initializes a new instance of <c>ResetDatasetOperation</c> class.
        /// </summary>
        /// <param name="deviceDataConfiguration">reference to the <c>IWidgetController</c>.</param>
        public ResetDatasetOperation(IWidgetController deviceDataConfiguration)
            : base(deviceDataConfiguration)
        {

        }
        #endregion

        #region public members

        /// <summary>
        /// Method to execute a procedure.
        /// </summary>
        /// <remarks>
        /// <para>execute the 'reset dataset' operation for the associated device. </para>
        /// </remarks>
        /// <returns>true if the procedure is executed successfully, otherwise false.</returns>
        public bool Execute()
        {
            DPI.Log.Info("Reset dataset operation is initialized");

            // Without a device that has at least one widget there is nothing to reset. Execute
            // then returns false before any worker or window is created.
            if (Device == null || Device.WidgetCollection == null || Device.WidgetCollection.Count == 0)
            {
                return false;
            }

            _Controllers = (Device as DeviceUI).GetControllers(string.Empty, false);
            // A null or empty controller list also aborts with false, so DoResetWork never runs
            // with nothing to do.
            if (_Controllers == null || _Controllers.Count <= 0)
            {
                return false;
            }

            // Cancellation is enabled so that Dispose can call CancelAsync. Both handlers are
            // attached before RunWorkerAsync, so the completion callback cannot be missed.
            _WorkerThread = new BackgroundWorker();
            _WorkerThread.WorkerSupportsCancellation = true;
            _WorkerThread.DoWork += new DoWorkEventHandler(DoResetWork);
            _WorkerThread.RunWorkerCompleted += new RunWorkerCompletedEventHandler(OnResetWorkCompleted);

            _ProgressWindow = new VAProgressWindow((Device as DeviceUI).UnityContainer);
            _ProgressWindow.AttachWorker(_WorkerThread);
            // The worker starts before the window is shown. Execute returns true once ShowDialog
            // returns, whether or not the reset logged an exception.
            _WorkerThread.RunWorkerAsync();
            _ProgressWindow.ShowDialog();

            return true;
        }

        /// <summary>
        /// Resets every bindable item of one controller, and the device's widget set name decides
        /// how. For the listed profile and curve widget sets, each item with a definition gets the
        /// device variable of the same name, fetched or created, and that variable raises its
        /// value-changed notification. For any other widget set, the control registered under the
        /// item's name resets itself from the item. Items without a matching control are skipped.
        /// </summary>
        private void ResetDataSetItems(IWidgetController widgetController)
        {
            foreach (DataItem item in widgetController.BindableItemCollection)
            {
                // The widget set name belongs to the device, not to the item, so every item in
                // this loop takes the same branch.
                if ((Device as DeviceUI).WidgetSetName == "TorqueProfileWidget" || (Device as DeviceUI).WidgetSetName == "PSTFSTTorqueProfileWidget"
                    || (Device as DeviceUI).WidgetSetName == "TorqueCurveWidget"
                    || (Device as DeviceUI).WidgetSetName == "PSTCurveWidget"
                    || (Device as DeviceUI).WidgetSetName == "EFSCurveWidget"
                    || (Device as DeviceUI).WidgetSetName == "XTERS232TorqueCurveWidget" ||
                    (Device as DeviceUI).WidgetSetName == "PressureProfileWidget" ||
                (Device as DeviceUI).WidgetSetName == "SelfCalibrationPressureProfileWidget")
                {
                    if (item != null && item.Definition != null)
                    {
                        IVariable variable = Device.GetOrCreateVariable(item.Name);
                        if (variable != null)
                        {
                            variable.FireValueChanged();
                        }
                    }
                }
                else if (item != null)
                {
                    IControl control = widgetController.GetControl(item.Name);
                    if (control != null)
                    {
                        control.Reset(item);
                    }
                }
            }
        }

        /// <summary>
        /// Works only on the first widget's NotesView. If that control is missing or has a
        /// different type, the method returns without changing anything.
        /// </summary>
        private void ResetNotesAndDescription()
        {
            IControl control = Device.WidgetCollection[0].GetControl("NotesView");
            if (control == null)
            {
                return;
            }

            NotesView notesView = control as NotesView;
            if (notesView == null)
            {
                return;
            }
            // Both text boxes are emptied in one chained assignment, and then the save button is
            // disabled.
            notesView.txtNote.Text = notesView.txtDatasetDescription.Text = string.Empty;
            notesView.btnSaveChanges.IsEnabled = false;
        }

        /// <summary>
        /// Runs on the worker thread, but only IsDataSetSelected is changed there. All item and
        /// notes resets go to the UI thread through Dispatcher.Invoke, which blocks the worker
        /// until they finish, because they change controls.
        /// </summary>
        private void DoResetWork(object sender, DoWorkEventArgs e)
        {
            (Device as DeviceUI).IsDataSetSelected = false;
            if (_Controllers != null && _Controllers.Count > 0)
            {
                System.Windows.Application.Current.Dispatcher.Invoke((Action)(() =>
                {
                    // One try block covers all controllers and the notes view. An exception from
                    // one controller stops the remaining resets, but it is logged and swallowed,
                    // so the worker still completes normally and the completion handler runs.
                    try
                    {
                        _Controllers.ForEach((Action<IWidgetController>)((IWidgetController C) =>
                        {
                            if (C != null)
                            {
                                ResetDataSetItems(C);
                            }
                        }));

                        ResetNotesAndDescription();
                    }
                    catch (Exception ex)
                    {
                        DPI.Log.ErrorException("Exception occurred while reseting values ", ex);
                    }
                }));
            }
        }

        /// <summary>
        /// Runs after DoResetWork returns. It resets all tab header colours with false and then
        /// disposes, which closes the progress window shown by Execute.
        /// </summary>
        private void OnResetWorkCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            if (Device != null)
            {
                (Device as DeviceUI).SetAllTabItemHeaderColor(false);
            }

            Dispose(true);
            DPI.Log.Info("Reset dataset operation is completed");
        }

        #endregion

        #region protected members

        /// <summary>
        /// Releases all resources used by this ResetDatasetOperation.
        /// </summary>
        protected override void Dispose(bool isDisposable)
        {
            // Only the disposing path releases anything. The handlers are removed with new
            // delegate instances, and these match the attached ones because delegate equality
            // compares target and method.
            if (isDisposable)
            {
                if (_WorkerThread != null)
                {
                    if (_WorkerThread.IsBusy)
                    {
                        _WorkerThread.CancelAsync();
                    }
                    _WorkerThread.DoWork -= new DoWorkEventHandler(DoResetWork);
                    _WorkerThread.RunWorkerCompleted -= new RunWorkerCompletedEventHandler(OnResetWorkCompleted);
                    _WorkerThread.Dispose();
                    _WorkerThread = null;
                }

                if (_ProgressWindow != null)
                {
                    _ProgressWindow.CloseWindow();
                    _ProgressWindow.Dispose();
                    _ProgressWindow = null;
                }

                if (_Controllers != null)
                {
                    _Controllers.Clear();
                    _Controllers = null;
                }
            }
        }

        #endregion
    }
}
