/*
 * Copies the current device values of widget items into their dataset fields while a progress
 * window is shown. The widgets are those selected by the control definition's Value. Execute
 * gathers the controllers, starts a BackgroundWorker and then calls ShowDialog. The worker visits
 * each controller and pushes each dataset-enabled item's DeviceValue into its control. The
 * completion handler recolours the tab headers and disposes the worker, progress window and
 * controller list, which also closes the window.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using DPI;
using DPI.Common;
using DPI.Configuration;
using DPI.Core;
using DPI.Data;
using DPI.DeviceUI;
using DPI.UI;

namespace PRINENOR.Controls
{
    public class WriteAllToDataSetOperation : OperationBase
    {
        #region Private Fields

        /// <summary>
        /// True only when Value is ReadPage; it is passed to SetAllTabItemHeaderColor on
        /// completion.
        /// </summary>
        private bool _OnlySelectedTab;
        private BackgroundWorker _WorkerThread;
        private VAProgressWindow _ProgressWindow;
        private List<IWidgetController> _Controllers;

        #endregion Private Fields

        #region Constructor

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="deviceDataConfiguration"></param>
        public WriteAllToDataSetOperation(IWidgetController deviceDataConfiguration)
            : base(deviceDataConfiguration)
        {
        }

        #endregion Constructor

        #region Public Methods

        /// <summary>
        /// Returns false without starting anything when the device has no widgets or no controllers
        /// match Value. Otherwise it returns true after ShowDialog returns.
        /// </summary>
        public bool Execute()
        {
            Log.Info(string.Format("Write to dataset is performed for {0}", ControlDefinition.Value));
            _OnlySelectedTab = false;
            if (Device == null || Device.WidgetCollection == null || Device.WidgetCollection.Count <= 0)
                return false;

            if (ControlDefinition.Value == "ReadPage")
                _OnlySelectedTab = true;

            _Controllers = (Device as DeviceUI).GetControllers(ControlDefinition.Value, false);
            if (_Controllers == null || _Controllers.Count <= 0)
                return false;

            _WorkerThread = new BackgroundWorker();
            _WorkerThread.WorkerSupportsCancellation = true;
            _WorkerThread.DoWork += OnWriteDatasetItemsWork;
            _WorkerThread.RunWorkerCompleted += OnWriteDatasetItemsWorkCompleted;
            _ProgressWindow = new VAProgressWindow((Device as DPI.Core.DPIBase).UnityContainer);
            _ProgressWindow.AttachWorker(_WorkerThread);

            _WorkerThread.RunWorkerAsync();
            _ProgressWindow.ShowDialog();
            return true;
        }

        private void WriteItemsToDataset(DataItemCollection dataItemCollection, IWidgetController widgetController)
        {
            // The whole loop runs synchronously on the application dispatcher because it touches
            // UI controls, so the worker thread waits for each controller in turn.
            Application.Current.Dispatcher.Invoke(new Action(() =>
            {
                foreach (DataItem dataItem in dataItemCollection)
                {
                    // Items without a dataset are skipped, and an item whose control is missing is
                    // logged and left hot.
                    if (dataItem.Definition.IsDataSetAvailable)
                    {
                        if (dataItem != null && widgetController != null)
                        {
                            IControl control = widgetController.GetControl(dataItem.Name);
                            if (control == null)
                            {
                                Log.Info(string.Format("Control is not available for {0}", dataItem.Name));
                                continue;
                            }

                            control.UpdateDataSetValue(dataItem.DeviceValue);
                            // Clearing IsHot marks the item as no longer pending once its dataset
                            // value is set.
                            dataItem.IsHot = false;
                        }
                    }
                }
            }));
        }

        private void OnWriteDatasetItemsWork(object sender, DoWorkEventArgs e)
        {
            DataItemCollection dataItemCollection = new DataItemCollection();
            try
            {
                // Any exception stops the remaining controllers and is only logged, and the
                // completion handler still runs.
                _Controllers.ForEach(C =>
                {
                    if (C != null)
                    {
                        WriteItemsToDataset(C.BindableItemCollection, C);
                    }
                });
            }
            catch (Exception ex)
            {
                Log.ErrorException("Exception occurred while reading values", ex);
            }
        }

        /// <summary>
        /// Tab header colours are refreshed for the selected tab only or for all tabs, then
        /// Dispose(true) releases the worker and closes the progress window.
        /// </summary>
        private void OnWriteDatasetItemsWorkCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            if (Device != null)
                (Device as DeviceUI).SetAllTabItemHeaderColor(_OnlySelectedTab);
            Dispose(true);
        }

        /// <summary>
        /// Unhooks both handlers before disposing the worker, and clears the controller list. A
        /// second call does nothing because each field is set to null.
        /// </summary>
        protected override void Dispose(bool isDisposable)
        {
            if (isDisposable)
            {
                if (_WorkerThread != null)
                {
                    if (_WorkerThread.IsBusy)
                        _WorkerThread.CancelAsync();

                    _WorkerThread.DoWork -= OnWriteDatasetItemsWork;
                    _WorkerThread.RunWorkerCompleted -= OnWriteDatasetItemsWorkCompleted;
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

        #endregion Private Methods
    }
}
