/*
 * Reads the current device values into the widget controllers of the active device, either for
 * every controller or only for the selected page, while a progress window is shown. Execute checks
 * a chain of preconditions, gets the controllers from the device and starts a BackgroundWorker.
 * Its DoWork handler refreshes each controller synchronously and stops reading at the first one
 * that fails. The completion handler copies the worker's boolean into _Result, updates the tab
 * headers and device flags, and calls Dispose, which closes the progress window. Execute returns
 * _Result after ShowDialog comes back. Execute sets _OnlySelectedTab and _Controllers before the
 * worker starts, and the worker thread reads them.
 */
using System;
using System.Collections.Generic;
using DPI;
using DPI.Controls;
using DPI.Core;
using DPI.UI;
using System.Windows;
using System.Windows.Controls;
using DPI.Common;
using DPI.Configuration;
using PRINENOR.Controls.Events;
using System.Runtime.CompilerServices;
using Microsoft.Practices.Composite.Events;

namespace PRINENOR.Controls
{
    /// <summary>Operation for Read Control Values</summary>   
    [Serializable]
    public class ReadAllOperation : DPI.DeviceUI.OperationBase
    {

        #region Members
        /// <summary>
        /// True when the control definition's value is "ReadPage". Execute resets it to false on
        /// each run. The worker and the completion handler read it to limit the read and the header
        /// colouring to the selected tab.
        /// </summary>
        private bool _OnlySelectedTab;
        private System.ComponentModel.BackgroundWorker _WorkerThread;
        private VAProgressWindow _ProgressWindow;
        /// <summary>
        /// Controllers the device returns for the current control definition. Execute fills the
        /// list, the worker walks it, and Dispose clears it and sets it to null.
        /// </summary>
        private List<IWidgetController> _Controllers;
        /// <summary>
        /// Value that Execute returns. It is reset to true before each run and overwritten from the
        /// worker's result in the completion handler, so it stays true if the worker leaves no
        /// result.
        /// </summary>
        private bool _Result = true;
        /// <summary>
        /// Every tab item that GetControllerFromTab visits, selected or not, rebuilt on each call
        /// with a non-null layout.
        /// </summary>
        private List<VATabItemControl> _TabItems;
        #endregion

        #region Constructor

        /// <summary>
        /// The controller is handed to OperationBase; Device, ControlDefinition and
        /// _WidgetController used below come from that base class.
        /// </summary>
        public ReadAllOperation(IWidgetController deviceDataConfiguration)
            : base(deviceDataConfiguration)
        {
        }
        #endregion
        
        /// <summary>Method for Execute the operation</summary>        
        /// 
        public bool Execute()
        {
            // Unless the archive upload flag is set in the application properties, the widget-set
            // check below applies when the next application property converts to true.
            if (!Convert.ToBoolean(System.Windows.Application.Current.Properties["IsPSTUplaodArchiveOperation"]))
            {
                if (Convert.ToBoolean(Application.Current.Properties[false]))
                {
                    // For any of these six widget set names the run ends with false before
                    // anything is read; any other name goes on to the remaining checks.
                    if (Device.WidgetSetName.Equals("TorqueProfileWidget") || Device.WidgetSetName.Equals("TorqueCurveWidget") || Device.WidgetSetName.Equals("XTERS232TorqueCurveWidget") || Device.WidgetSetName.Equals("PSTFSTTorqueProfileWidget") || Device.WidgetSetName.Equals("PressureProfileWidget") || Device.WidgetSetName.Equals("SelfCalibrationPressureProfileWidget"))
                    {
                        return false;
                    }
                }
            }
            (Device as DeviceUI).UpdateWidgetInfo((Device as DeviceUI).WidgetSetName);
            // With a database node selected, no device read takes place and the result is false.
            if ((Device as DeviceUI).IsDataBaseNodeSelected)
            {
                return false;
            }
            // Both flags are reset because the same instance can run Execute again, and an earlier
            // run may have left _Result false or _OnlySelectedTab true.
            _Result = true; _OnlySelectedTab = false;

            // A false or missing IsServiceRunning setting shows an error message box and ends the
            // run before any worker is created.
            if (Convert.ToBoolean((GlobalSetting.GetSetting("IsServiceRunning"))) == false)
            {
                VAMessageBox.Show(AppLocalizationConverter.AppResourceProvider, "res_ServiceIsNotRunning", "res_ApplicationTitle", MessageIcon.ErrorIcon, true);
                return false;
            }
            
            // An empty or missing widget collection ends the run with false.
            if (Device == null || Device.WidgetCollection == null || Device.WidgetCollection.Count <= 0)
            {
                return false;
            }

            // "ReadPage" limits reading to the selected tab; any other definition value reads
            // every controller in the list.
            if (ControlDefinition.Value == "ReadPage")
            {
                _OnlySelectedTab = true;
            }

            // Only the first widget is inspected. It must be a WidgetControl with both content and
            // a container before reading is allowed.
            WidgetControl widgetControl = Device.WidgetCollection[0].Widget as WidgetControl;
            if (widgetControl == null || widgetControl.Content == null || widgetControl.Container == null)
            {
                return false;
            }

            // The device chooses the controllers for this definition value. If it returns none,
            // there is nothing to read and the result is false.
            _Controllers = (Device as DeviceUI).GetControllers(ControlDefinition.Value, false);
            if (_Controllers == null || _Controllers.Count <= 0)
            {
                return false;
            }

            // The worker supports cancellation so that Dispose can call CancelAsync if it is still
            // busy. Both handlers are attached before RunWorkerAsync.
            _WorkerThread = new System.ComponentModel.BackgroundWorker();
            _WorkerThread.WorkerSupportsCancellation = true;
            _WorkerThread.DoWork += OnReadTabItemsWork;
            _WorkerThread.RunWorkerCompleted += OnReadTabItemsWorkCompleted;
            // The progress window is built from the device's Unity container and attached to the
            // worker. It is shown only after RunWorkerAsync has started the read.
            _ProgressWindow = new VAProgressWindow((Device as DeviceUI).UnityContainer);
            _ProgressWindow.Information = Device.ResourceProvider.GetString("res_ReadingConfiguartion");
            _ProgressWindow.AttachWorker(_WorkerThread);
            _ProgressWindow.WindowStartupLocation = WindowStartupLocation.CenterScreen;
            _WorkerThread.RunWorkerAsync();
            _ProgressWindow.ShowDialog();
            
            return _Result;
        }

        /// <summary>
        /// Shows the second valve analog output control when VA_AuxiliaryControlModule reads 1 and
        /// collapses it when it reads 2; any other value leaves its visibility as it was. If the
        /// control is missing, the method returns before any device read.
        /// </summary>
        private void ShoworHideAnalogOutput()
        {
            StatusCode status = StatusCode.Bad;
            object auxulliryValue = null;
            VATextRangeControl valveAnalogOutput2 = base._WidgetController.GetControl("VA_ValveAnalogOutput2") as VATextRangeControl;
            if (valveAnalogOutput2 == null)
            {
                return;
            }
            base.Device.Read("VA_AuxiliaryControlModule", out auxulliryValue);
            if (auxulliryValue.Equals(1))
            {
                valveAnalogOutput2.Visibility = Visibility.Visible;
                return;
            }
            else if (auxulliryValue.Equals(2))
            {
                valveAnalogOutput2.Visibility = Visibility.Collapsed;
            }
        }

        /// <summary>
        /// Builds a controller list from the tab layout. With _OnlySelectedTab set, only the
        /// selected tab's controller is added; otherwise there is one entry per tab. An entry is
        /// null when a tab's content has no WidgetController. _TabItems receives every tab either
        /// way. A null layout returns an empty list and leaves _TabItems untouched.
        /// </summary>
        private List<WidgetController> GetControllerFromTab(TabControlLayout tabControlLayout)
        {
            List<WidgetController> controllers = new List<WidgetController>();
            if (tabControlLayout == null)
            {
                return controllers;
            }
            _TabItems = new List<VATabItemControl>();
            if (tabControlLayout.Items != null)
            {
                foreach (VATabItemControl tabItem in tabControlLayout.Items)
                {
                    if (_OnlySelectedTab && tabItem.IsSelected)
                    {
                        controllers.Add(GetController(tabItem.Content));
                    }
                    else if (!_OnlySelectedTab)
                    {
                        controllers.Add(GetController(tabItem.Content));
                    }

                    _TabItems.Add(tabItem);
                }
            }
            return controllers;
        }

        /// <summary>
        /// Returns the content's controller only when the content is a WidgetControl whose
        /// controller is a WidgetController; otherwise it returns null.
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
        /// <summary>
        /// Sets the device's communication status to 0, then refreshes the controller
        /// synchronously. The widget's IsReadOnce records whether the refresh status was good, and
        /// that flag is returned, so a bad status stops the caller's loop.
        /// </summary>
        private bool ReadTabItemValues(IWidgetController controller)
        {
            Device.SetCommunicationStatus(0);
            StatusCode returnCode = StatusCode.Bad;
            controller.RefreshSync(out returnCode);
            controller.Widget.IsReadOnce = StatusCode.IsGood(returnCode) ? true : false;
            return controller.Widget.IsReadOnce;
        }

        /// <summary>Read the given tab items</summary>
        private void OnReadTabItemsWork(object sender, System.ComponentModel.DoWorkEventArgs e)
        {
            // result is also the loop's stop flag. After one controller returns false, ForEach
            // still visits the rest but reads none of them. Example: with three controllers where
            // the second fails, the sequence is true, false, skipped, and e.Result ends as false.
            bool result = true;
            try
            {
                (Device as DeviceUI).IsOperationCompleted = false;
                // IsOperationCompleted, cleared just above, stays false until the completion
                // handler sets it back to true.
                if (_OnlySelectedTab)
                {
                    _Controllers.ForEach((C) =>
                    {
                        if (result && _OnlySelectedTab && C != null)
                        {
                            result = ReadTabItemValues(C);
                        }
                    });
                }
                else
                {
                    _Controllers.ForEach((C) =>
                    {
                        if (result && C != null)
                        {
                            result = ReadTabItemValues(C);
                        }
                    });
                }
            }
            catch (Exception exp)
            {
                Log.ErrorException("Exception occurred while reading values ", exp);
                result = false;
            }
            // If an exception is thrown, result is set to false, so the operation reports failure.
            e.Result = result;
        }

        /// <summary>
        /// Runs when the worker finishes. It colours the tab headers for the selected tab or for
        /// all tabs, marks the operation complete and data monitoring off, takes the worker's
        /// result, then disposes.
        /// </summary>
        private void OnReadTabItemsWorkCompleted(object sender, System.ComponentModel.RunWorkerCompletedEventArgs e)
        {
            if (Device != null)
            {                
                (Device as DeviceUI).SetAllTabItemHeaderColor(_OnlySelectedTab);
                (Device as DeviceUI).IsOperationCompleted = true;
                (Device as DeviceUI).IsDataMonitoring = false;
            }

            // If the worker left no result, _Result keeps the true that Execute set.
            if (e.Result != null)
            {
                _Result = (bool)e.Result;
            }

            // Disposing here releases the worker and closes the progress window that Execute is
            // waiting on.
            Dispose(true);
        }

        /// <summary>
        /// Cancels the worker if it is busy, detaches both handlers, disposes it, closes and
        /// disposes the progress window, and empties the controller list. Each field is set to
        /// null, so a repeated call skips those steps.
        /// </summary>
        protected override void Dispose(bool isDisposable)
        {
            if (isDisposable)
            {
                if (_WorkerThread != null)
                {
                    if (_WorkerThread.IsBusy)
                        _WorkerThread.CancelAsync();
                    _WorkerThread.DoWork -= OnReadTabItemsWork;
                    _WorkerThread.RunWorkerCompleted -= OnReadTabItemsWorkCompleted;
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
    }
}
