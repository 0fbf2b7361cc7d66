/*
 * Keeps the grid of input characterization points in step with the selected characterization type
 * after each device write or read. Both overrides call AssignEnumValue, which finds the type
 * selector and the points grid. On the UI dispatcher it then either fills each point textbox from
 * an enumeration chosen by the selected type name, or unlocks the textboxes for "Custom". A write
 * also starts DoWork on its own STA thread, which shows a modal progress window over the widget's
 * container while the fill runs. The thread and the window are kept in fields so that
 * AssignEnumValue's finally block can reach the thread.
 */
using DPI.Client;
using DPI.Common;
using DPI.Controls;
using DPI.Data;
using DPI.DeviceUI.Mediators;
using DPI.Network;
using DPI.UI;
using System;
using System.ComponentModel;
using System.Reflection;
using System.Threading;
using System.Windows;

namespace PRINENOR.Controls
{
    /// <summary>
    /// Class                 : InputCharacterizationType.cs
    /// Description           : Handle the input characterization points
    /// Multi Lingual Content : YES
    /// </summary>
    public class InputCharacterizationType : WidgetMediatorBase
    {
        #region Class Members

        /// <summary>
        /// Member variable to hold the progress window instance
        /// </summary>
        private VAProgressWindow _ProgressWindow;

        /// <summary>
        /// Member variable for thread
        /// </summary>
        private Thread _WorkerThread;

        #endregion

        #region Constructor

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="name"></param>
        /// <param name="dataConfiguration"></param>
        /// <param name="widgetDefinition"></param>
        public InputCharacterizationType(string name, IWidgetController dataConfiguration, WidgetDefinition widgetDefinition)
            : base(name, dataConfiguration, widgetDefinition)
        {

        }

        #endregion

        #region Private method

        /// <summary>
        /// Method to get enum item
        /// </summary>
        /// <param name="enumName"></param>
        /// <param name="enumDefinition"></param>
        /// <returns></returns>
        private EnumItemDefinition GetEnumItem(string enumName, EnumerationDefinition enumDefinition)
        {
            // Searches the enumeration's children in order by Name and returns the first match. It
            // returns null when Children is null or no child matches; callers use the result's
            // Value directly. For example, the name "Point3" returns the child named "Point3".
            EnumItemDefinition enumItem = null;
            if (enumDefinition.Children != null)
            {
                foreach (IConfigurationElement item in enumDefinition.Children)
                {
                    // Each child is cast directly, so any child that is not an EnumItemDefinition
                    // throws InvalidCastException instead of being skipped.
                    EnumItemDefinition itemTemp = (EnumItemDefinition)item;
                    // The comparison is ordinal and case-sensitive.
                    if (itemTemp.Name == enumName)
                    {
                        enumItem = itemTemp;
                        // Stopping here means that when two children share a name, the earlier one
                        // wins.
                        break;
                    }
                }
            }

            return enumItem;
        }

        /// <summary>
        /// Method to do the work for background worker
        /// </summary>
        private void DoWork()
        {
            try
            {
                // This flag is set inside the dispatcher delegate. Dispatcher.Invoke is
                // synchronous, so the flag holds its final value once Invoke returns.
                bool hasWidgetContainer = false;
                // Takes the first widget of the device; an empty collection throws, and the catch
                // below logs it.
                WidgetControl widget = base.Device.WidgetCollection[0].Widget as WidgetControl;
                // The widget's Content and Container are checked on the UI thread, since WPF
                // objects may only be read on their dispatcher's thread.
                System.Windows.Application.Current.Dispatcher.Invoke(
                        delegate
                        {
                            if (widget == null || widget.Content == null || widget.Container == null)
                            {
                                // This return leaves only the delegate; DoWork then skips the
                                // window because the flag stays false.
                                return;
                            }

                            hasWidgetContainer = true;
                        }
                    );

                if (hasWidgetContainer)
                {
                    // The window is created on this worker thread, which AssignEnumValue makes
                    // STA, as WPF windows require.
                    _ProgressWindow = new VAProgressWindow(widget.Container);
                    _ProgressWindow.Information = "Refreshing characterization points...";
                    // ShowDialog blocks this worker thread for as long as the window is open, so
                    // DoWork does not return while the dialog is shown.
                    _ProgressWindow.ShowDialog();
                }
            }
            catch (Exception ex)
            {
                // The log source is built as "Assembly.Class.Method" and paired with the current
                // managed thread id.
                DPI.Log.ErrorException(Thread.CurrentThread.ManagedThreadId, Assembly.GetExecutingAssembly().GetName().Name + "." + MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, "Exception raised:" + ex.Message, ex);
            }
        }

        /// <summary>
        /// Event to call on work complete
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void WorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            if (e.Error != null)
            {
                DPI.Log.Fatal(Thread.CurrentThread.ManagedThreadId, Assembly.GetExecutingAssembly().GetName().Name + "." + MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, e.Error.Message);
            }

            if (_ProgressWindow != null)
            {
                _ProgressWindow.CloseWindow();
            }
        }

        /// <summary>
        /// Method to set the enum value
        /// </summary>
        /// <param name="isAfterWrite"></param>
        private void AssignEnumValue(bool isAfterWrite)
        {
            IControl inputCharacterizationType;
            IControl inputCharacterizationPoints;
            try
            {
                // Both controls are looked up by name. If either is missing or of another type,
                // the method returns quietly and the grid is left unchanged.
                inputCharacterizationType = _DeviceWidget.GetControl("VA_InputCharacterizationType");
                if (inputCharacterizationType == null || !(inputCharacterizationType is VAReadWriteSelectControl))
                {
                    return;
                }

                inputCharacterizationPoints = _DeviceWidget.GetControl("InputCharacterizationPoints");
                if (inputCharacterizationPoints == null || !(inputCharacterizationPoints is VAReadWriteGridControl))
                {
                    return;
                }

                // Only a write shows the progress window; a read refreshes the grid without one.
                if (isAfterWrite)
                {
                    _WorkerThread = new Thread(this.DoWork);
                    // WPF needs an STA thread for the window in DoWork. IsBackground keeps the
                    // thread from holding the process open at exit.
                    _WorkerThread.SetApartmentState(ApartmentState.STA);
                    _WorkerThread.IsBackground = true;
                    _WorkerThread.Start();
                }

                // Invoke blocks until the grid is filled, so the finally block runs only after the
                // fill has finished or thrown.
                System.Windows.Application.Current.Dispatcher.Invoke(
                    delegate
                    {
                        VAReadWriteSelectControl inputCharType = inputCharacterizationType as VAReadWriteSelectControl;
                        if (inputCharType == null || inputCharType.cmbDatasetValue == null || inputCharType.DataItem == null)
                        {
                            return;
                        }

                        // The Name of the selected enumeration value picks one of four branches
                        // below. The comparisons are case-sensitive and exact.
                        EnumDataItem actuatorTypeItem = inputCharType.DataItem as EnumDataItem;
                        if (actuatorTypeItem == null || actuatorTypeItem.CurrentEnumDataValue == null || actuatorTypeItem.EnumerationDefinition == null)
                        {
                            return;
                        }

                        VAReadWriteGridControl inputCharPoints = inputCharacterizationPoints as VAReadWriteGridControl;
                        // For a fixed curve, each point textbox is looked up by its DataItem name
                        // in the type's enumeration. That item's Value becomes the textbox value,
                        // and the textbox is made read-only so the user cannot edit the curve. For
                        // example, a textbox bound to item "P5" gets the Value of the enumeration
                        // item named "P5".
                        if (actuatorTypeItem.CurrentEnumDataValue.Name.Equals("Linear"))
                        {
                            // If the configuration lacks this enumeration, GetEnumItem is handed
                            // null and the loop throws; the outer catch logs it.
                            EnumerationDefinition enumDefinition = this.Device.FDADeviceConfiguration.GetEnumeration("VA_InputCharLinear_Enumeration");
                            if (inputCharPoints.tblDatasetValue.ControlList != null)
                            {
                                foreach (IControl item in inputCharPoints.tblDatasetValue.ControlList)
                                {
                                    if (item is VAValueTextBoxControl)
                                    {
                                        VAValueTextBoxControl valueTextbox = item as VAValueTextBoxControl;
                                        EnumItemDefinition enumItemDefinition = GetEnumItem(valueTextbox.DataItem.Name, enumDefinition);
                                        // A point name missing from the enumeration yields a null
                                        // item here; the resulting exception ends the loop and is
                                        // logged by the outer catch.
                                        valueTextbox.SetDatasetValueFromMediator(enumItemDefinition.Value);
                                        valueTextbox.txtDatasetValue.IsReadOnly = true;
                                    }
                                }
                            }
                        }
                        else if (actuatorTypeItem.CurrentEnumDataValue.Name.Equals("QuickOpen"))
                        {
                            // Same fill as the Linear branch, but the values come from the
                            // QuickOpen enumeration.
                            EnumerationDefinition enumDefinition = this.Device.FDADeviceConfiguration.GetEnumeration("VA_InputCharQuickOpen_Enumeration");
                            if (inputCharPoints.tblDatasetValue.ControlList != null)
                            {
                                foreach (IControl item in inputCharPoints.tblDatasetValue.ControlList)
                                {
                                    if (item is VAValueTextBoxControl)
                                    {
                                        VAValueTextBoxControl valueTextbox = item as VAValueTextBoxControl;
                                        EnumItemDefinition enumItemDefinition = GetEnumItem(valueTextbox.DataItem.Name, enumDefinition);
                                        valueTextbox.SetDatasetValueFromMediator(enumItemDefinition.Value);
                                        valueTextbox.txtDatasetValue.IsReadOnly = true;
                                    }
                                }
                            }
                        }
                        else if (actuatorTypeItem.CurrentEnumDataValue.Name.Equals("EqualPercent"))
                        {
                            // Same fill as the Linear branch, but the values come from the
                            // EqualPercent enumeration.
                            EnumerationDefinition enumDefinition = this.Device.FDADeviceConfiguration.GetEnumeration("VA_InputCharEqualPercent_Enumeration");
                            if (inputCharPoints.tblDatasetValue.ControlList != null)
                            {
                                foreach (IControl item in inputCharPoints.tblDatasetValue.ControlList)
                                {
                                    if (item is VAValueTextBoxControl)
                                    {
                                        VAValueTextBoxControl valueTextbox = item as VAValueTextBoxControl;
                                        EnumItemDefinition enumItemDefinition = GetEnumItem(valueTextbox.DataItem.Name, enumDefinition);
                                        valueTextbox.SetDatasetValueFromMediator(enumItemDefinition.Value);
                                        valueTextbox.txtDatasetValue.IsReadOnly = true;
                                    }
                                }
                            }
                        }
                        else if (actuatorTypeItem.CurrentEnumDataValue.Name.Equals("Custom"))
                        {
                            // A custom curve writes no values. It only unlocks the textboxes, so
                            // the points already shown stay and the user can edit them.
                            if (inputCharPoints.tblDatasetValue.ControlList != null)
                            {
                                foreach (IControl item in inputCharPoints.tblDatasetValue.ControlList)
                                {
                                    if (item is VAValueTextBoxControl)
                                    {
                                        (item as VAValueTextBoxControl).txtDatasetValue.IsReadOnly = false;
                                    }
                                }
                            }
                        }
                        else
                        {
                            // Any other type name leaves the grid values and their read-only state
                            // as they were.
                            return;
                        }
                    });
            }
            catch (Exception ex)
            {
                // Logs in the same source format as DoWork. The finally block still runs
                // afterwards.
                DPI.Log.ErrorException(Thread.CurrentThread.ManagedThreadId, Assembly.GetExecutingAssembly().GetName().Name + "." + MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, "Exception raised:" + ex.Message, ex);
            }
            finally
            {
                // The progress thread is ended once the points are filled or the fill fails; after a read the field
                // may still hold a thread from an earlier write.
                if (_WorkerThread != null)
                {
                    _WorkerThread.Abort();
                }
            }
        }

        #endregion

        #region Public Method

        /// <summary>
        /// After the widget items are written to the device, refreshes the characterization points.
        /// </summary>
        /// <param name="source"></param>
        /// <param name="eventArgs"></param>
        public override void AfterWriteItems(object source, ResultItemsEventArgs eventArgs)
        {
            // The base handling runs before the refresh, so the points are set from the state the
            // base leaves.
            base.AfterWriteItems(source, eventArgs);
            // Passing true starts the progress thread before the fill.
            this.AssignEnumValue(true);
        }

        /// <summary>
        /// After the widget items are read from the device, refreshes the characterization points.
        /// </summary>
        /// <param name="source"></param>
        /// <param name="eventArgs"></param>
        public override void AfterReadItems(object source, DPI.Client.ResultValueItemsEventArgs eventArgs)
        {
            base.AfterReadItems(source, eventArgs);
            // Passing false fills the grid without starting a progress thread.
            this.AssignEnumValue(false);
        }

        #endregion
    }
}
