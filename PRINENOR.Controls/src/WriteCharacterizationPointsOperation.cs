/*
 * Writes the edited characterization point values from a grid control on the current widget
 * straight to the device, one data item at a time, behind a modal progress window. Execute
 * validates the first widget, starts a BackgroundWorker and shows the window. DoWork walks the
 * grid's value controls, writes each hot item by name and stops at the first write whose status is
 * not good. WorkerCompleted closes the window, and Execute returns the negation of _SaveFailed.
 * The tab helpers build controller lists from a tab layout and write each controller's hot items
 * in one batch.
 */
using System;
using System.Collections.Generic;
using DPI;
using DPI.Controls;
using DPI.Data;
using DPI.UI;
using System.Windows;
using System.Windows.Controls;
using System.Reflection;
using DPI.Common;

namespace PRINENOR.Controls
{
    [Serializable]
    public class WriteCharacterizationPointsOperation : DPI.DeviceUI.OperationBase
    {

        #region Members

        private System.ComponentModel.BackgroundWorker _WorkerThread;
        private VAProgressWindow _ProgressWindow;
        private List<WidgetController> _Controllers;
        /// <summary>
        /// First widget of the device, stored by Execute; its container parents the progress
        /// window.
        /// </summary>
        private WidgetControl widgetControl;
        /// <summary>
        /// Cleared by Execute before the worker starts and set only by DoWork's exception handler.
        /// </summary>
        private bool _SaveFailed;
        #endregion


        #region Constructor

        public WriteCharacterizationPointsOperation(IWidgetController deviceDataConfiguration)
            : base(deviceDataConfiguration)
        {
        }
        #endregion


        /// <summary>Method for Execute the operation</summary>        
        /// 
        public bool Execute()
        {
            // An empty widget collection, or a first widget without content or container, ends the
            // save with false before any worker is created.
            if (Device == null || Device.WidgetCollection == null || Device.WidgetCollection.Count <= 0)
            {
                return false;
            }

            widgetControl = Device.WidgetCollection[0].Widget as WidgetControl;
            if (widgetControl == null || widgetControl.Content == null || widgetControl.Container == null)
            {
                return false;
            }

            _WorkerThread = new System.ComponentModel.BackgroundWorker();
            _WorkerThread.WorkerSupportsCancellation = true;
            _WorkerThread.DoWork += DoWork;
            _WorkerThread.RunWorkerCompleted += WorkerCompleted;
            _ProgressWindow = new VAProgressWindow(widgetControl.Container);
            _ProgressWindow.Information = Device.ResourceProvider.GetString("res_SavingConfiguration");
            _ProgressWindow.AttachWorker(_WorkerThread);
            // Clearing the flag before RunWorkerAsync keeps a failure from an earlier run out of
            // this result.
            _SaveFailed = false;
            _WorkerThread.RunWorkerAsync();
            _ProgressWindow.ShowDialog();

            // Returns true even when a point write returned a bad status; an exception during the save returns false.
            return !_SaveFailed;
        }

        /// <summary>
        /// Sets _Controllers from the tab layout: "ReadEntireConfiguration" takes every tab and
        /// "ReadPage" only the selected one. A null, empty or other value leaves _Controllers
        /// unchanged.
        /// </summary>
        private void UpdateControllerLists(WidgetControl widgetControl, string itemToRead)
        {
            if (!string.IsNullOrEmpty(itemToRead))
            {
                if (itemToRead == "ReadEntireConfiguration")
                {
                    _Controllers = GetControllerFromTab(widgetControl.Content as TabControlLayout, false);
                    return;
                }
                if (itemToRead == "ReadPage")
                {
                    _Controllers = GetControllerFromTab(widgetControl.Content as TabControlLayout, true);
                    return;
                }
            }

        }

        /// <summary>
        /// Returns one entry per tab, or only the selected tab's entry, with null for tabs whose
        /// content has no WidgetController. A null layout gives an empty list.
        /// </summary>
        private List<WidgetController> GetControllerFromTab(TabControlLayout tabControlLayout,  bool onlySelectedTab = false)
        {
            List<WidgetController> controllers = new List<WidgetController>();
            if (tabControlLayout == null)
            {
                return controllers;
            }

            if (tabControlLayout.Items != null)
            {
                foreach (VATabItemControl tabItem in tabControlLayout.Items)
                {
                    if (onlySelectedTab && tabItem.IsSelected)
                    {
                        controllers.Add(GetController(tabItem.Content));
                    }
                    else if (!onlySelectedTab)
                    {
                        controllers.Add(GetController(tabItem.Content));
                    }
                }
            }
            return controllers;
        }
        /// <summary>
        /// Writes the controller's hot items in one call and starts an asynchronous refresh. A null
        /// controller, or one with no hot items, writes nothing.
        /// </summary>
        private void WriteUserValues(WidgetController controller)
        {
            if (controller == null)
                return;

            ItemValueCollection hotItems = controller.GetHotItems();
            if (hotItems != null && hotItems.Count > 0)
            {
                controller.WriteHotItems(hotItems);
                controller.RefreshAsync();
            }
        }

        /// <summary>
        /// Returns null unless the content is a WidgetControl whose controller is a
        /// WidgetController.
        /// </summary>
        private WidgetController GetController(object tabContent)
        {
            WidgetControl WidgetControl = tabContent as WidgetControl;
            if (WidgetControl == null || WidgetControl.Controller == null || !(WidgetControl.Controller is WidgetController))
            {
                return null;
            }

            return WidgetControl.Controller as WidgetController;
        }

        /// <summary>Write the given tab items</summary>
        private void DoWork(object sender, System.ComponentModel.DoWorkEventArgs e)
        {
            try
            {
                DPI.Data.ItemValueCollection hotItems = new DPI.Data.ItemValueCollection();

                // The points come from the control named InputCharacterizationPoints. If that
                // control is missing or is not a VAReadWriteGridControl, nothing is written and
                // the save still counts as successful.
                IControl control = base._WidgetController.GetControl("InputCharacterizationPoints");
                if (control != null && control is VAReadWriteGridControl)
                {
                    VAReadWriteGridControl readWriteControl = control as VAReadWriteGridControl;
                    StatusCode returnCode = StatusCode.Bad;

                    if (readWriteControl.tblDatasetValue.ControlList != null)
                    {
                        // Controls are visited in list order, and only value text boxes whose data
                        // item is hot are written, using the item's name and user value. Example:
                        // with hot points two and four, a bad status on point two means point four
                        // is never written.
                        foreach (IControl dataControl in readWriteControl.tblDatasetValue.ControlList)
                        {
                            if (dataControl is VAValueTextBoxControl)
                            {
                                VAValueTextBoxControl itemControl = dataControl as VAValueTextBoxControl;
                                if (itemControl.DataItem.IsHot == true)
                                {
                                    if (!StatusCode.IsGood(Device.Write(itemControl.DataItem.Name, itemControl.DataItem.UserValue)))
                                        break;
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception exp)
            {
                // An exception is the only path that sets _SaveFailed.
                _SaveFailed = true;
                Log.ErrorException(System.Threading.Thread.CurrentThread.ManagedThreadId, Assembly.GetExecutingAssembly().GetName().Name + "." + System.Reflection.MethodBase.GetCurrentMethod().DeclaringType.Name + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, "Exceptionoccurred while reading values", exp);
            }
        }

        /// <summary>
        /// Runs after DoWork ends. It logs any error that escaped DoWork and closes the progress
        /// window that Execute opened.
        /// </summary>
        private void WorkerCompleted(object sender, System.ComponentModel.RunWorkerCompletedEventArgs e)
        {
            if (e.Error != null)
            {
                Log.Fatal(System.Threading.Thread.CurrentThread.ManagedThreadId, Assembly.GetExecutingAssembly().GetName().Name + "." + System.Reflection.MethodBase.GetCurrentMethod().DeclaringType.Name + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, e.Error.Message);
            }

            if (_ProgressWindow != null)
            {
                _ProgressWindow.CloseWindow();
            }
        }

        /// <summary>
        /// Cancels a busy worker, detaches both handlers and disposes the worker and the window. It
        /// clears the controller list, then lets the base class dispose.
        /// </summary>
        protected override void Dispose(bool isDisposable)
        {
            if (isDisposable)
            {
                if (_WorkerThread != null)
                {
                    if (_WorkerThread.IsBusy)
                        _WorkerThread.CancelAsync();
                    _WorkerThread.DoWork -= DoWork;
                    _WorkerThread.RunWorkerCompleted -= WorkerCompleted;
                    _WorkerThread.Dispose();
                    _WorkerThread = null;
                }
                if (_ProgressWindow != null)
                {
                    _ProgressWindow.Dispose();
                    _ProgressWindow = null;
                }
                if (_Controllers != null)
                {
                    _Controllers.Clear();
                    _Controllers = null;
                }
            }
            base.Dispose(isDisposable);
        }
    }
}
