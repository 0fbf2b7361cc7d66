/*
 * Handles curve-number selection in the device work area, with helpers that check PST settings and
 * store FST settings. When the curve dropdown changes and data monitoring is not running, PST and
 * EFS curve widgets redraw their time-based graph and upload a profile. The XTERS232 torque curve
 * widget instead renames every curve-numbered tag in the bindable items, subscriptions, table
 * layouts and graph points, then uploads the curve and flags percent points that exceed the preset
 * torque limits. The renaming methods share the _IndexOfAt, _IndexOfCurve,
 * _BeforeCurveNumberString and _AfterCurveNumberString fields as scratch space, overwriting them
 * on every name they touch.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using DPI;
using DPI.Data;
using DPI.IO;
using DPI.Network;
using DPI.State;
using DPI.UI;
using DPI.Configuration;
using DPI.Common;
using DPI.Controls;
using DPI.Client;

namespace PRINENOR.Controls.Views
{
    /// <summary>
    /// Interaction logic for DeviceWorkAreaView.xaml
    /// </summary>
    public partial class DeviceWorkAreaView : UserControl, IDisposable
    {
        /// <summary>
        /// DeviceWorkAreaView -> OnSizeChanged.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnSizeChanged(object sender, SizeChangedEventArgs e)
        {
            // Keeps the widget holder as wide as the control that raised the resize, so the
            // widgets stretch with the view.
            WidgetHolder.Width = (sender as FrameworkElement).ActualWidth;
        }

        /// <summary>
        /// On XTERS232 and 600 PST supported Devices this event use to update time Widget in Workarea as per dropdown curve number.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void CmbCurveList_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            //During Upload the combobox selection should not do anything.
            //To avoid problem if user change the selection during upload process.
            if (!Device.IsDataMonitoring)
            {
                //To disable another combobox item from using context menu
                if (cmbCurveList.SelectedValue != null && !cmbCurveList.SelectedValue.Equals(((DPI.Network.Device)Device).ResourceProvider.GetString("res_UploadCurve")))
                {
                    // PST and EFS widgets take the same path and differ only in the graph loader
                    // called and the profile constant passed to the upload operation.
                    if (Device.WidgetSetName == VAClientConstants.PSTCurveWidget || Device.WidgetSetName == VAClientConstants.EFSCurveWidget)
                    {
                        bool retval;
                        if (Device.WidgetSetName == VAClientConstants.PSTCurveWidget)
                        {
                            // The selected value is converted to an int and used as the curve
                            // number; the upload-curve entry has already been excluded above, so
                            // only the other entries reach this conversion.
                            retval = SetGraphAsPerTime(false, Convert.ToInt32(cmbCurveList.SelectedValue));
                        }
                        else
                        {
                            // EFS curves use their own loader with the same first argument and the
                            // same curve number.
                            retval = SetEFSCurveAsPerTime(false, Convert.ToInt32(cmbCurveList.SelectedValue));
                        }
                        // A false result from the loader means the graph was not built, so nothing
                        // is uploaded and the user is told instead.
                        if (retval)
                        {
                            // Notes are cleared only once the graph loaded, just before the
                            // upload, so a failed load leaves the previous notes in place.
                            ClearNotesAndDescription();
                            // The upload's result decides whether the reference torque profile
                            // button is usable, so the button can be pressed only when a profile
                            // was actually loaded.
                            if (_WidgetController.ExecuteOperation(new ControlDefinition() { 
                                Name = VAClientConstants.UploadProfileOperation, 
                                Value = (Device.WidgetSetName == VAClientConstants.PSTCurveWidget)? VAClientConstants.LoadPSTProfile : VAClientConstants.LoadEFSCurveProfile
                            }))
                            {
                                SetReferenceTorqueProfileButton.IsEnabled = true;
                            }
                            else
                            {
                                SetReferenceTorqueProfileButton.IsEnabled = false;
                            }
                            // Runs whether or not the upload succeeded, so the dataset control
                            // always moves back to its first item after a successful graph load.
                            SetFirstItemToDatasetControl();
                        }
                        else
                        {
                            // Shown only when the graph loader returned false.
                            VAMessageBox.Show(((DPI.Network.Device)Device).ResourceProvider, "res_GraphLoadingFailureMessage", "res_ApplicationTitle", MessageIcon.InformationIcon, true);
                            // Resetting to index 0 raises SelectionChanged again when it changes
                            // the selection, so this handler runs a second time for the first
                            // dropdown entry.
                            cmbCurveList.SelectedIndex = 0;
                        }
                    }
                    else if (Device.WidgetSetName == VAClientConstants.XTERS232TorqueCurveWidget)
                    {
                        //Update Tag Value and line chart colour on torque curve widget.
                        if (UpdateTorqueCurveParameterAsPerCurveNumber())
                        {
                            // Reached only when every renaming step succeeded; if any step threw,
                            // notes, upload and buttons are left untouched.
                            ClearNotesAndDescription();
                            //Upload relative graph data information
                            if (_WidgetController.ExecuteOperation(new ControlDefinition()
                                { Name = VAClientConstants.UploadXTERS232TorqueCurveOperation, Value = cmbCurveList.SelectedValue.ToString() }))
                            {
                                // Both reference buttons follow the upload result together;
                                // neither is enabled on its own.
                                SetReferenceOpenTorqueCurveButton.IsEnabled = true;
                                SetReferenceCloseTorqueCurveButton.IsEnabled = true;
                                // The limit check runs only after a successful upload, and with
                                // false it checks the non-reference tags against the non-reference
                                // preset limits.
                                UpdateBorderColourForTorqueCurve(false);
                            }
                            else
                            {
                                SetReferenceOpenTorqueCurveButton.IsEnabled = false;
                                SetReferenceCloseTorqueCurveButton.IsEnabled = false;
                            }
                            // As in the PST branch, this runs after the upload whatever its
                            // outcome.
                            SetFirstItemToDatasetControl();
                        }
                    }
                }
                else
                {
                    // Reached when nothing is selected or the upload-curve entry is chosen; the
                    // widget is relaunched by its definition name instead of loading a curve.
                    if (Device != null && _WidgetController != null)
                    {
                        // The chained assignment clears the device flag and disables the save
                        // button in one step, keeping the two in agreement.
                        SaveDataSetButton.IsEnabled = Device.IsSaveDatasetButtonEnabled = false;
                        // Clears instantaneous data on Widgets when device is not connected
                        Device.ClearVariableCollection();
                        // Launching the device Widgets
                        Device.LaunchWidget(_WidgetController.Definition.Name);
                    }
                }
            }
        }

        /// <summary>
        /// On XTERS232 device this method marks each torque curve data point that exceeds the preset torque limit with a red border and a tooltip,
        /// and updates the data points tab header accordingly.
        /// </summary>
        /// <param name="IsReferenceCurve"></param>
        private void UpdateBorderColourForTorqueCurve(bool IsReferenceCurve)
        {
            // Any exception is logged and swallowed, so a failure part way leaves some borders
            // updated and others not.
            try
            {
                // current_value is reused for each data point; TryParse resets it to 0 whenever a
                // value cannot be parsed.
                int Preset_Open_torque_value = 0, Preset_Close_torque_value = 0, current_value = 0;
                bool IsAnyItemOutofLimit = false;

                string strTorqueCurveDataTable = string.Empty, Preset_Open_torque = string.Empty, Preset_Close_torque = string.Empty;
                // With an empty or null collection the method does nothing and the tab header
                // keeps its current state.
                if (_WidgetController.BindableItemCollection != null && _WidgetController.BindableItemCollection.Count > 0)
                {
                    // The flag picks three names together: the tab to mark and the two limit tags
                    // that values are compared against.
                    if (IsReferenceCurve)
                    {
                        strTorqueCurveDataTable = "TorqueCurveReferenceDataPoints";
                        Preset_Open_torque = "VA_ReferencePresetOpeningTorqueLimit";
                        Preset_Close_torque = "VA_ReferencePresetClosingTorqueLimit";
                    }
                    else
                    {
                        strTorqueCurveDataTable = "XTERS232TorqueCurveDataPoints";
                        Preset_Open_torque = "VA_PresetOpeningTorqueLimit";
                        Preset_Close_torque = "VA_PresetClosingTorqueLimit";
                    }

                    // Both limit tags must be present; if either is missing, no border or tab
                    // header is changed.
                    if (_WidgetController.BindableItemCollection.Contains(Preset_Open_torque) && _WidgetController.BindableItemCollection.Contains(Preset_Close_torque))
                    {
                        //Get preset opening and closing torque data item
                        DataItem preset_opening_torque = _WidgetController.BindableItemCollection[Preset_Open_torque] as DataItem;
                        DataItem preset_closing_torque = _WidgetController.BindableItemCollection[Preset_Close_torque] as DataItem;
                        //Get device value of preset opening and closing torque data item
                        if ((preset_opening_torque != null && preset_opening_torque.DeviceValue != null) && (preset_closing_torque != null && preset_closing_torque.DeviceValue != null))
                        {
                            // TryParse leaves 0 on failure, so an unparsable limit counts as 0 and
                            // every positive percentage is then flagged; for example a limit of
                            // "abc" with a point value of 5 marks that point red.
                            int.TryParse(Convert.ToString(preset_opening_torque.DeviceValue), out Preset_Open_torque_value);
                            int.TryParse(Convert.ToString(preset_closing_torque.DeviceValue), out Preset_Close_torque_value);
                        }
                        else
                        {
                            // Returning here when either limit item or its device value is null
                            // leaves earlier markings in place rather than clearing them.
                            return;
                        }

                        foreach (DataItem dataItem in _WidgetController.BindableItemCollection)
                        {
                            // The two clauses together keep an item only when whether its name
                            // contains "Reference" matches IsReferenceCurve, so reference and live
                            // points are never checked against each other's limits.
                            if ((IsReferenceCurve || !dataItem.Name.Contains("Reference")) && (!IsReferenceCurve || dataItem.Name.Contains("Reference")))
                            {
                                // Only items whose names end in "Percent" are compared; all other
                                // items keep their current border and tooltip.
                                if (dataItem != null && !string.IsNullOrEmpty(dataItem.Name) && dataItem.DeviceValue != null && dataItem.Name.EndsWith("Percent"))
                                {
                                    // A value that cannot be parsed becomes 0, so it is never
                                    // flagged against a non-negative limit.
                                    int.TryParse(Convert.ToString(dataItem.DeviceValue), out current_value);

                                    // The comparison is strict: with an opening limit of 80, a
                                    // value of 80 stays unmarked and 81 turns red. A percent item
                                    // whose name contains neither curve marker falls to the else
                                    // branch and is cleared.
                                    if ((dataItem.Name.Contains("OpenTorqueCurve") && current_value > Preset_Open_torque_value) || (dataItem.Name.Contains("CloseTorqueCurve") && current_value > Preset_Close_torque_value))
                                    {
                                        dataItem.DataItemBorderBrushColor = Colors.Red.ToString();
                                        dataItem.DataItemTooltipIsEnable = true;
                                        IsAnyItemOutofLimit = true;
                                        // The tooltip quotes the limit that was exceeded, opening
                                        // or closing, taken from the matching resource string.
                                        if (dataItem.Name.Contains("OpenTorqueCurve"))
                                        {
                                            dataItem.DataItemTooltip = string.Format(((DPI.Network.Device)Device).ResourceProvider.GetString("res_DataItemTooltipOpeningCurve"), Preset_Open_torque_value);
                                        }
                                        else
                                        {
                                            dataItem.DataItemTooltip = string.Format(((DPI.Network.Device)Device).ResourceProvider.GetString("res_DataItemTooltipClosingCurve"), Preset_Close_torque_value);
                                        }
                                    }
                                    else
                                    {
                                        // Clearing here removes markings left by an earlier run,
                                        // for example after a new curve was uploaded.
                                        dataItem.DataItemBorderBrushColor = Colors.Transparent.ToString();
                                        dataItem.DataItemTooltip = string.Empty;
                                        dataItem.DataItemTooltipIsEnable = false; 
                                    }
                                }
                            }
                        }

                        // The tab is looked up by the name chosen at the start, so the reference
                        // and live data point tabs are marked separately.
                        TabItemControl tabCurveVariables = _WidgetController.GetControl(strTorqueCurveDataTable) as TabItemControl;
                        if (tabCurveVariables != null && Device != null)
                        {
                            // One out-of-limit point is enough to give the whole tab the warning
                            // background and header; otherwise the normal brush and header are
                            // restored and Tag is cleared.
                            if (IsAnyItemOutofLimit)
                            {
                                tabCurveVariables.Background = Application.Current.FindResource("TabHeaderBackgroundWithExclamatoryMark") as Brush;
                                // Tag receives the same warning brush as Background, so both hold
                                // the same brush while the tab shows a warning.
                                tabCurveVariables.Tag = Application.Current.FindResource("TabHeaderBackgroundWithExclamatoryMark") as System.Windows.Media.Brush;
                                tabCurveVariables.Header = ((DPI.Network.Device)Device).ResourceProvider.GetString("res_DataPointsWithExclaimatory");
                            }
                            else
                            {
                                tabCurveVariables.Background = Application.Current.FindResource("ButtonNormalBackground") as Brush;
                                tabCurveVariables.Tag = null;
                                tabCurveVariables.Header = ((DPI.Network.Device)Device).ResourceProvider.GetString("res_DataPoints");
                            } 
                        }
                    }
                }

            }
            catch (Exception e)
            {
                // The log source is built from the assembly, class and method names, followed by a
                // fixed message.
                Log.ErrorException(System.Threading.Thread.CurrentThread.ManagedThreadId, Assembly.GetExecutingAssembly().GetName().Name + "." + MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, "UpdateBorderColourForTorqueCurve():: Exception raised while Updating Font style of each data point", e);
            }
        }

        /// <summary>
        /// Reads the archived PST start position and travel limit and returns true only when a
        /// configuration exists and its travel limit is between 10 and 30 inclusive.
        /// Convert.ToInt32 turns a null read into 0. Examples: start 0 and limit 20 gives true, 0
        /// and 0 gives false, and 50 and 5 gives false. The start position is not range-checked
        /// here.
        /// </summary>
        private bool ValidateArchivePSTConfig()
        {
            bool needtoUpdateAsDefaultProfiling = true;
            object tagValueStartPosition;
            object tagValuePSTTravelLimit = null;
            Device.Read("VA_PSTArchiveStartPosition", out tagValueStartPosition);
            Device.Read("VA_PSTArchiveTravelLimit", out tagValuePSTTravelLimit);
            int StartPosition = Convert.ToInt32(tagValueStartPosition);
            int TravelLimit = Convert.ToInt32(tagValuePSTTravelLimit);

            //If PST configuration not done
            if (StartPosition == 0 && TravelLimit == 0)
            {
                // Both values being 0 is treated as "no configuration", which is why a start of 0
                // with a valid limit still passes.
                return needtoUpdateAsDefaultProfiling = false;
            }
            else
            {
                //If invalid PST configuration present 
                if (TravelLimit < 10 || TravelLimit > 30)
                {
                    return needtoUpdateAsDefaultProfiling = false;
                }
            }
            // Reached only when at least one value is non-zero and the travel limit lies in
            // 10..30.
            return needtoUpdateAsDefaultProfiling;
        }

        /// <summary>
        /// On PSTcurve Widget this method use to checking current or Archive PST configuration is correct or not
        /// </summary>
        /// <param name="PSTStartPosition"></param>
        /// <param name="PSTTravelLimit"></param>
        /// <param name="IsArchivedPSTProfile"></param>
        /// <returns>boolean value 'true' if PST configuration is valid</returns>
        /// <returns>boolean value 'false' if PST configuration is not valid</returns>
        /// 
        /// For EHO devices any travel limit between 1-30 is allowed.
        private bool IsPSTConfigCorrect(object PSTStartPosition, object PSTTravelLimit, bool IsArchivedPSTProfile)
        {
            // The start position must be exactly 0 or 100; any other value, such as 50, shows the
            // configuration message and fails. Every false return shows its own message, so
            // callers need not show another.
            if (Convert.ToInt32(PSTStartPosition) == 0 || Convert.ToInt32(PSTStartPosition) == 100)
            {
                // The model is compared as an exact string; EHO devices accept a travel limit from
                // 1 to 30, and all others from 10 to 30.
                if (((DPI.Network.Device)Device).Identity.DeviceModel == "EHO")
                { 
                    if (Convert.ToInt32(PSTTravelLimit) < 1 || Convert.ToInt32(PSTTravelLimit) > 30)
                    {
                        VAMessageBox.Show(((DPI.Network.Device)Device).ResourceProvider, "res_CheckPSTConfigurationMassage", "res_ApplicationTitle", MessageIcon.InformationIcon, true);
                        return false;
                    }
                }
                else if (Convert.ToInt32(PSTTravelLimit) < 10 || Convert.ToInt32(PSTTravelLimit) > 30)
                {
                    // Only the message differs by profile source. For example, a non-EHO device
                    // with start 100 and limit 5 shows the no-archive message for an archived
                    // profile and the configuration message otherwise.
                    if (IsArchivedPSTProfile)
                    {
                        VAMessageBox.Show(((DPI.Network.Device)Device).ResourceProvider, "res_NoArchivePSTPresentMessage", "res_ApplicationTitle", MessageIcon.InformationIcon, true);
                        return false;
                    }
                    else
                    {
                        VAMessageBox.Show(((DPI.Network.Device)Device).ResourceProvider, "res_CheckPSTConfigurationMassage", "res_ApplicationTitle", MessageIcon.InformationIcon, true);
                        return false;
                    }                    
                }
            }
            else
            {
                //Show PST config messages otherwise graph does not display.
                VAMessageBox.Show(((DPI.Network.Device)Device).ResourceProvider, "res_CheckPSTConfigurationMassage", "res_ApplicationTitle", MessageIcon.InformationIcon, true);
                return false;
            }
            // Reached when the start is 0 or 100 and the travel limit is inside the allowed range
            // for the model.
            return true;
        }

        /// <summary>
        /// Initializing FST profile
        /// </summary>
        /// <param name="IsArchivedFSTProfile"></param>
        /// <returns>boolean value 'true' if Initializing successfully done</returns>
        /// <returns>boolean value 'false' if Initializing successfully not done</returns>
        private bool InitializeFSTParameters(bool IsArchivedFSTProfile)
        {
            // Both branches store a start position and pause time in application-wide properties
            // under the same keys, taking them from either the archive tags or the current tags.
            // The results of the reads are not checked, so the method always returns true.
            bool retValue = false;
            object tagvalue = null;
            object fstPauseTime = null;
            if (IsArchivedFSTProfile)
            {
                Device.Read(VAClientConstants.VA_FSTArchiveStartPosition, out tagvalue);
                Device.Read(VAClientConstants.VA_FSTArchivePauseTime, out fstPauseTime);
                // Using shared keys for both sources means later readers see whichever pair was
                // stored last, without knowing where it came from.
                Application.Current.Properties["FSTStartPosition"] = tagvalue;
                Application.Current.Properties["FSTPauseTime"] = fstPauseTime;
                retValue = true;
            }
            else
            {
                Device.Read(VAClientConstants.VA_FSTStartPosition, out tagvalue);
                Device.Read(VAClientConstants.VA_FSTPauseTime, out fstPauseTime);
                Application.Current.Properties["FSTStartPosition"] = tagvalue;
                Application.Current.Properties["FSTPauseTime"] = fstPauseTime;
                retValue = true;
            }
            return retValue;
        }

        /// <summary>
        /// Checking Dataitem contains curve string or not.
        /// If yes then we need to change curve number as per user selecetd dropdown value
        /// </summary>
        /// <param name="dataItem"></param>
        public void GetUpdatedDataItem(DataItem dataItem)
        {
            // Items whose names contain "Curve" but not "Reference" get their curve number
            // replaced by splicing the selected number between "Curve" and the "At" part. For
            // example, "OpenTorqueCurve3At10Percent" with 5 selected becomes
            // "OpenTorqueCurve5At10Percent". The name is read from dataItem.Name but written to
            // Definition.Name.
            if (dataItem.Name.Contains("Curve") && !dataItem.Name.Contains("Reference"))
            {
                // A name without "At" gives -1 here, and Substring then throws; when called
                // through the torque curve update, that exception makes the whole update report
                // false.
                _IndexOfAt = dataItem.Name.IndexOf("At");
                _IndexOfCurve = dataItem.Name.IndexOf("Curve") + 5;
                // Adding 5, the length of "Curve", puts the cut point right after that word, so
                // the old number is dropped along with everything up to "At".
                _BeforeCurveNumberString = dataItem.Name.Substring(0, _IndexOfCurve);
                _AfterCurveNumberString = dataItem.Name.Substring(_IndexOfAt);
                //update datapoitn parameter name
                dataItem.Definition.Name = _BeforeCurveNumberString + cmbCurveList.SelectedValue.ToString() + _AfterCurveNumberString;
                //update datapoint curve-ID
                dataItem.Definition.CurveID = Convert.ToInt16(cmbCurveList.SelectedValue);
            }
            else if (dataItem.Name.Equals("VA_PresetClosingTorqueLimit") || dataItem.Name.Equals("VA_PresetOpeningTorqueLimit"))
            {
                //update datapoint curve-ID
                dataItem.Definition.CurveID = Convert.ToInt16(cmbCurveList.SelectedValue);
            }
        }

        /// <summary>
        /// Update bindabl collction as per curve number slection by user
        /// </summary>
        public void UpdateBindableCollection()
        {
            // Without a controller or collection nothing is renamed and _BindableCollection is
            // left as it was.
            if (_WidgetController != null && _WidgetController.BindableItemCollection != null)
            {
                // A new empty collection is assigned, but the loop renames items in place in the
                // controller's collection and adds nothing to this new one.
                _BindableCollection = new DataItemCollection();
                foreach (DataItem dataItem in _WidgetController.BindableItemCollection)
                {
                    if (dataItem != null)
                    {
                        GetUpdatedDataItem(dataItem);
                    }
                }
            }
        }

        /// <summary>
        /// Update widget subscription information as per curve number
        /// </summary>
        public void UpdateWidgetSubscription()
        {
            // Each subscription's text form is split on ';' and every curve tag in it is swapped:
            // the old tag is removed from the subscription and a renamed tag is added. This uses
            // the same "Curve"…"At" splice as the data items.
            List<string> resultList = new List<string>();
            Item item = new Item();
            // k counts subscriptions in step with the foreach, so WidgetSubscriptions[k] is the
            // subscription whose text is being processed.
            int k = 0;
            foreach (var widgetsubscription in _WidgetController.WidgetSubscriptions)
            {
                resultList = widgetsubscription.ToString().Split(';').ToList();
                // List.Remove deletes only the first empty entry, such as the one left by a
                // trailing ';'.
                resultList.Remove("");
                for (int iCount = 0; iCount < resultList.Count; iCount++)
                {
                    if (resultList[iCount].Contains("Curve") && !resultList[iCount].Contains("Reference"))
                    {
                        _IndexOfAt = resultList[iCount].IndexOf("At");
                        _IndexOfCurve = resultList[iCount].IndexOf("Curve") + 5;
                        _BeforeCurveNumberString = resultList[iCount].Substring(0, _IndexOfCurve);
                        _AfterCurveNumberString = resultList[iCount].Substring(_IndexOfAt);
                        //Remove the tag recorded for the previous curve number.
                        _WidgetController.WidgetSubscriptions[k].RemoveItem(resultList[iCount]);
                        //Add the tag for the selected curve number
                        item = new Item(resultList[iCount] = _BeforeCurveNumberString + cmbCurveList.SelectedValue.ToString() + _AfterCurveNumberString);
                        _WidgetController.WidgetSubscriptions[k].AddItem(item);
                    }
                }
                // Incremented once per subscription, whether or not that subscription held any
                // curve tag.
                k++;
            }
        }
        
        /// <summary>
        /// Update 600XTERS232Torquecurve Widget header information 
        /// This method update data point tab and information tab on widget
        /// as per curve number dropdown value.
        /// </summary>
        public void UpdateHeaderInformation()
        {
            // Looks up the data point and information table layouts, copies their rows into lists,
            // renames curve headers and curve tags, then rebinds both tables to the edited lists.
            // If either lookup returns null, the first member access throws and the torque curve
            // update returns false.
            string strDatapointTableLayout = VAClientConstants.XTERS232TorqueCurveDataPointsTableLayout;
            string strInformationTableLayout = VAClientConstants.XTERS232TorqueCurveInformationTableLayout;

            _DataPointsTable = _WidgetController.GetControl(strDatapointTableLayout) as TableLayoutControl;
            _InformationTable = _WidgetController.GetControl(strInformationTableLayout) as TableLayoutControl;
            // List for data points coming from the table layout control
            List<ObservableCollection<UIElement>> listOfDataPoints = new List<ObservableCollection<UIElement>>(_DataPointsTable.TableRows);
            // The copied lists hold the same row collections, so renaming controls through these
            // lists changes the controls the tables already show.
            List<ObservableCollection<UIElement>> listOfInformation = new List<ObservableCollection<UIElement>>(_InformationTable.TableRows);
            //Update the header in Data point table
            for (int iCount = 0; iCount < _DataPointsTable.Columns.Count; iCount++)
            {
                // Only the first Columns.Count entries of ControlList are checked as header
                // labels, and only labels containing "Curve" without "Reference" are changed.
                if (_DataPointsTable.ControlList[iCount] is VAStaticTextBlock && (_DataPointsTable.ControlList[iCount] as VAStaticTextBlock).txtLabel.Text.Contains("Curve") && !(_DataPointsTable.ControlList[iCount] as VAStaticTextBlock).txtLabel.Text.Contains("Reference"))
                {
                    // Everything after "Curve" is replaced, so a label "Open Torque Curve 3 Logs"
                    // with 5 selected becomes "Open Torque Curve 5 Logs"; the word " Logs" is
                    // always appended.
                    _IndexOfCurve = (_DataPointsTable.ControlList[iCount] as VAStaticTextBlock).txtLabel.Text.IndexOf("Curve") + 5;
                    _BeforeCurveNumberString = (_DataPointsTable.ControlList[iCount] as VAStaticTextBlock).txtLabel.Text.Substring(0, _IndexOfCurve);

                    (_DataPointsTable.ControlList[iCount] as VAStaticTextBlock).LabelText = _BeforeCurveNumberString + " " + cmbCurveList.SelectedValue.ToString() + " Logs";
                    (_DataPointsTable.ControlList[iCount] as VAStaticTextBlock).txtLabel.Text = _BeforeCurveNumberString + " " + cmbCurveList.SelectedValue.ToString() + " Logs";
                }
            }
            // Update the table layout header and datapoint definition name corresponding to selected combobox entry
            foreach (ObservableCollection<UIElement> listItem in listOfDataPoints)
            {
                for (int iCount = 0; iCount < listItem.Count; iCount++)
                {
                    // Data point controls get the same "Curve"…"At" splice as data items, and then
                    // their data item is registered again so value changes arrive under the new
                    // tag.
                    if (listItem[iCount] is VADataPointTextControl && (listItem[iCount] as VADataPointTextControl).Definition.Name.Contains("Curve") && !(listItem[iCount] as VADataPointTextControl).Definition.Name.Contains("Reference"))
                    {
                        _IndexOfAt = (listItem[iCount] as VADataPointTextControl).Definition.Name.IndexOf("At");
                        _IndexOfCurve = (listItem[iCount] as VADataPointTextControl).Definition.Name.IndexOf("Curve") + 5;
                        _BeforeCurveNumberString = (listItem[iCount] as VADataPointTextControl).Definition.Name.Substring(0, _IndexOfCurve);
                        _AfterCurveNumberString = (listItem[iCount] as VADataPointTextControl).Definition.Name.Substring(_IndexOfAt);
                        (listItem[iCount] as VADataPointTextControl).Definition.Name = _BeforeCurveNumberString + cmbCurveList.SelectedValue.ToString() + _AfterCurveNumberString;
                        //Re-register value change event for the updated data point
                        _WidgetController.RegisterDeviceValueChangedEvent((listItem[iCount] as VADataPointTextControl).DataItem); 
                    }
                }
            }
            //Update the header property in Information table like in above
            for (int iCount = 0; iCount < _InformationTable.Columns.Count; iCount++)
            {
                // The information table headers use the same truncation after "Curve", with "
                // Information" appended instead of " Logs".
                if (_InformationTable.ControlList[iCount] is VAStaticTextBlock && (_InformationTable.ControlList[iCount] as VAStaticTextBlock).txtLabel.Text.Contains("Curve") && !(_InformationTable.ControlList[iCount] as VAStaticTextBlock).txtLabel.Text.Contains("Reference"))
                {
                    _IndexOfCurve = (_InformationTable.ControlList[iCount] as VAStaticTextBlock).txtLabel.Text.IndexOf("Curve") + 5;
                    _BeforeCurveNumberString = (_InformationTable.ControlList[iCount] as VAStaticTextBlock).txtLabel.Text.Substring(0, _IndexOfCurve);

                    (_InformationTable.ControlList[iCount] as VAStaticTextBlock).LabelText = _BeforeCurveNumberString + " " + cmbCurveList.SelectedValue.ToString() + " Information";
                    (_InformationTable.ControlList[iCount] as VAStaticTextBlock).txtLabel.Text = _BeforeCurveNumberString + " " + cmbCurveList.SelectedValue.ToString() + " Information";
                }
            }
            // In the information rows only value text and temperature controls are renamed; every
            // other control type is left as it is.
            foreach (ObservableCollection<UIElement> listItem in listOfInformation)
            {
                for (int iCount = 0; iCount < listItem.Count; iCount++)
                {
                    // Both control types follow the same steps: splice the name, then register the
                    // data item again for value changes.
                    if (listItem[iCount] is VAValueTextControl)
                    {
                        if ((listItem[iCount] as VAValueTextControl).Definition.Name.Contains("Curve") && !(listItem[iCount] as VAValueTextControl).Definition.Name.Contains("Reference"))
                        {
                            _IndexOfAt = (listItem[iCount] as VAValueTextControl).Definition.Name.IndexOf("At");
                            _IndexOfCurve = (listItem[iCount] as VAValueTextControl).Definition.Name.IndexOf("Curve") + 5;
                            _BeforeCurveNumberString = (listItem[iCount] as VAValueTextControl).Definition.Name.Substring(0, _IndexOfCurve);
                            _AfterCurveNumberString = (listItem[iCount] as VAValueTextControl).Definition.Name.Substring(_IndexOfAt);
                            (listItem[iCount] as VAValueTextControl).Definition.Name = _BeforeCurveNumberString + cmbCurveList.SelectedValue.ToString() + _AfterCurveNumberString;
                            //Re-register value change event for the updated information item
                            _WidgetController.RegisterDeviceValueChangedEvent((listItem[iCount] as VAValueTextControl).DataItem); 
                        }
                    }
                    else if (listItem[iCount] is VATemperatureControl)
                    {
                        if ((listItem[iCount] as VATemperatureControl).Definition.Name.Contains("Curve") && !(listItem[iCount] as VATemperatureControl).Definition.Name.Contains("Reference"))
                        {
                            _IndexOfAt = (listItem[iCount] as VATemperatureControl).Definition.Name.IndexOf("At");
                            _IndexOfCurve = (listItem[iCount] as VATemperatureControl).Definition.Name.IndexOf("Curve") + 5;
                            _BeforeCurveNumberString = (listItem[iCount] as VATemperatureControl).Definition.Name.Substring(0, _IndexOfCurve);
                            _AfterCurveNumberString = (listItem[iCount] as VATemperatureControl).Definition.Name.Substring(_IndexOfAt);
                            (listItem[iCount] as VATemperatureControl).Definition.Name = _BeforeCurveNumberString + cmbCurveList.SelectedValue.ToString() + _AfterCurveNumberString;
                            //Re-register value change event for the updated information item
                            _WidgetController.RegisterDeviceValueChangedEvent((listItem[iCount] as VATemperatureControl).DataItem);
                        }
                    }
                }
            }

            //Update the data point table completely with the updated data point definition name (xml configuration )
            _DataPointsTable.ItemsSource = null;
            // ItemsSource is cleared first so the table drops its current rows before it is bound
            // to the edited lists, and UpdateLayout then forces the new layout right away.
            _DataPointsTable.ItemsSource = listOfDataPoints;
            _DataPointsTable.UpdateLayout();
            //Update the information table completely with the updated definition name (xml configuration)
            _InformationTable.ItemsSource = null;
            // The information table is rebound the same way, after the data point table.
            _InformationTable.ItemsSource = listOfInformation;
            _InformationTable.UpdateLayout();
        }

        /// <summary>
        /// Update 600XTERS232Torquecurve Widget Graph
        /// This method update Graph widget datapoints as per curve numner selection by user.
        /// </summary>
        public void UpdateGraphDatapoints()
        {
            //Store all the Graph definition tag name in a string list 
            List<string> ListOfGraphParameter = new List<string>();
            // Renames the curve points in each chart item of the torque curve graph and registers
            // every point for data changes. If the graph lookup returns null, reading ChartItems
            // throws and the torque curve update returns false.
            string strGraphLayout = VAClientConstants.XTERS232TorqueCurveGraphLayout;
            _GraphControl = _WidgetController.GetControl(strGraphLayout) as VAStaticGraphControl;

            // With no chart items nothing is renamed and no layout update is forced.
            if (_GraphControl.ChartItems.Count > 0)
            {
                foreach (VAStaticChartItemControl chartItem in _GraphControl.ChartItems)
                {
                    //Graph should update both open and close torque curve after changing Curve number drop down
                    chartItem.DataPoints.ForEach(datapoints =>
                    {
                        // The same "Curve"…"At" splice as the data items; reference points keep
                        // their names.
                        if (datapoints.Name.Contains("Curve") && !datapoints.Name.Contains("Reference"))
                        {
                            _IndexOfAt = datapoints.Name.IndexOf("At");
                            _IndexOfCurve = datapoints.Name.IndexOf("Curve") + 5;
                            _BeforeCurveNumberString = datapoints.Name.Substring(0, _IndexOfCurve);
                            _AfterCurveNumberString = datapoints.Name.Substring(_IndexOfAt);
                            //update datapoitn parameter name
                            datapoints.Name = _BeforeCurveNumberString + cmbCurveList.SelectedValue.ToString() + _AfterCurveNumberString;
                            //update tag name in a string list which will be used in registration of device value changes event
                            ListOfGraphParameter.Add(datapoints.Name);
                        }
                    });
                    //Update tag subscription
                    if (ListOfGraphParameter.Count > 0)
                    {
                        // Names are copied back in order from the renamed list to the live curve
                        // points only. Each point is then registered for data-change events under
                        // its tag.
                        int j = 0;
                        // The loop covers every point, so each one is registered, including
                        // reference points and points that were not renamed.
                        for (int k = 0; k < chartItem.DataPoints.Count; k++)
                        {
                          if (chartItem.DataPoints[k].Name.Contains("Curve") && !chartItem.DataPoints[k].Name.Contains("Reference") && j < ListOfGraphParameter.Count)
                              chartItem.DataPoints[k].Name = ListOfGraphParameter[j++];
                          chartItem.RegisterDataChangedEvent(chartItem.DataPoints[k]);
                        }
                        // Clearing after each chart item keeps one item's names from being copied
                        // into the next.
                        ListOfGraphParameter.Clear();
                    }
                }
                //Forecfully update layout so that graph title will remain center
                _GraphControl.UpdateLayout();
            }
        }

        /// <summary>
        /// Update TorqueCurve parameter as per curve number selected
        /// 1. Bindable collection
        /// 2. Resubscription
        /// 3. Header information in Datapoint tab
        /// 4. Header information in Information tab
        /// 5. Graph tab (third tab)
        /// </summary>
        /// <returns></returns>
        private bool UpdateTorqueCurveParameterAsPerCurveNumber()
        {
            // The steps run in order: data items, subscriptions, table headers and tags, then
            // graph points. An exception stops the remaining steps, but the renames already made
            // stay in place.
            try
            {
                UpdateBindableCollection();
                UpdateWidgetSubscription();
                UpdateHeaderInformation();
                UpdateGraphDatapoints();
            }
            catch (Exception e)
            {
                Log.ErrorException(System.Threading.Thread.CurrentThread.ManagedThreadId, Assembly.GetExecutingAssembly().GetName().Name + "." + MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, "UpdateTorqueCurveParameterAsPerCurveNumber():: Exception raised while Updating TorqueCurve Parameter As Per CurveNumber", e);
                // Returning false tells the selection handler to skip clearing notes, uploading
                // and changing buttons.
                return false;
            }
            return true;
        }
    }
}
