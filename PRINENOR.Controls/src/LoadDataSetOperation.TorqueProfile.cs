/*
 * Loads a saved torque, pressure or curve profile data set from the database into the device's
 * bindable data items and variables, and prepares the graph widget to show it.
 * UpdateTorqueProfileValues reads the TagProfile row for the selected data set and splits its
 * OpenProfile and CloseProfile columns into value arrays. Depending on device model, widget set
 * and profile type, it may first rebuild a PST or EFS graph by position or by time. It then walks
 * _BindableCollection once, handing out array values by column through two shared cursors. Finally
 * it sets border colour and tab visibility, and for listed widget sets publishes a subscription
 * event through _UpdateControlEvent.
 */
using DPI;
using DPI.Common;
using DPI.Configuration;
using DPI.Data;
using DPI.DeviceUI;
using System;
using System.Data;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using PRINENOR.Controls.Events;
using VA.Core;
using VA.Database;

namespace PRINENOR.Controls
{
    public partial class LoadDataSetOperation : OperationBase, IOperation
    {

        #region Methods

        /// <summary>
        /// Works on the data set named by _SelectedDataSetID and returns nothing. The device model
        /// and widget set name decide which graph set-up runs and which profile-type branches the
        /// item loop may take. The profile type stored in the row then picks how each item is
        /// filled. Only the per-item work inside the loop is wrapped in try/catch. An exception
        /// raised during graph set-up, the row lookups or the steps after the loop leaves this
        /// method without being caught here.
        /// </summary>
        void UpdateTorqueProfileValues()
        {
            // These cursors into the torque and pressure arrays are shared by every item in the
            // loop, so the order of items in _BindableCollection decides which value each item
            // gets. They stay at 0 unless the first device-model branch moves them to the last
            // index. Descending branches test >= 0 and count down; forward branches test < Count()
            // and count up.
            int torqueValueIndex = 0;
            int pressureValueIndex = 0;
            // Passed to the graph set-up calls to choose reference-curve drawing. After the loop
            // it is recomputed from the profile type for the XTERS232 widget border colour.
            bool isReferenceCurve = false;

            // This single TagProfile row for the selected data set supplies the profile type, both
            // dash-separated value strings, and raw values for any other mapped columns copied
            // later.
            DataRow selectedProfileValue = _Database.GetRowbyDataSetID("TagProfile", "DatasetID", this._SelectedDataSetID);

            // A row with no TagKey counts as having no profile. Returning here means no widget,
            // variable or tab is changed and no event is published.
            if (DBNull.Value.Equals(selectedProfileValue["TagKey"]))
            {
                return;
            }

            // The numeric profile type is compared throughout against ProfileType members
            // converted the same way with Convert.ToInt16. A value of zero routes models outside
            // the listed groups to the untyped branch at the end of the loop.
            int profileType = Convert.ToInt16(selectedProfileValue["ProfileType"]);

            // Tells the widget controller it is showing a stored data set of this profile type.
            // The as casts assume the controller is a VATorqueProfileWidgetController; another
            // type would give null at the member access.
            if (this._WidgetController != null)
            {
                (this._WidgetController as VATorqueProfileWidgetController).IsDataset = true;
                (this._WidgetController as VATorqueProfileWidgetController).ProfileType = profileType;
            }

            // Each column string is split on '-', so "12-15-18" gives the strings "12", "15" and
            // "18", which are later passed on as strings. An empty or DBNull column converts to an
            // empty string and so yields one empty element, not an empty array.
            String[] selectedDataSetTorqueValues = selectedProfileValue["OpenProfile"].ToString().Split('-');
            String[] selectedDataSetPressureValues = selectedProfileValue["CloseProfile"].ToString().Split('-');

            // Because && binds tighter than ||, models in the last group enter here only with the
            // TorqueCurveWidget or XTERS232TorqueCurveWidget set. The model gated on widget set
            // enters only with the two named torque profile widget sets. Every other combination
            // falls to the time-based check or skips graph set-up.
            if (Device.Identity.DeviceModel.Equals("TEC2") ||
                Device.Identity.DeviceModel.Equals("EHO") ||
                (Device.Identity.DeviceModel.Equals("M2CP") && (Device as DeviceUI).WidgetSetName.Equals("PSTFSTTorqueProfileWidget")) ||
                (Device.Identity.DeviceModel.Equals("M2CP") && (Device as DeviceUI).WidgetSetName.Equals("MaxTorqueProfileWidget")) ||
                Device.Identity.DeviceModel.Equals("Model500") ||
                Device.Identity.DeviceModel.Equals("RTS") ||
                (Device.Identity.DeviceModel.Equals("XTE3000")
                || Device.Identity.DeviceModel.Equals("ICON3000")
                || Device.Identity.DeviceModel.Equals("ICON2000")
                || Device.Identity.DeviceModel.Equals("EFS")
                || Device.Identity.DeviceModel.Equals("F01"))
                && ((Device as DeviceUI).WidgetSetName.Equals("TorqueCurveWidget") ||
                    (Device as DeviceUI).WidgetSetName.Equals("XTERS232TorqueCurveWidget")))
            {
                // Only the pressure array is reversed, and both arrays are later read from the
                // end, so the two come out in opposite orders. OpenProfile "10-20-30" is handed
                // out as 30, 20, 10. CloseProfile "1-2-3" becomes [3,2,1] and is handed out as 1,
                // 2, 3.
                Array.Reverse(selectedDataSetPressureValues);

                // Only the four PST torque and pressure types, live or archive, rebuild the graph
                // by position here. Other profile types on these models go straight to the loop
                // with end-based cursors.
                if ((profileType == Convert.ToInt16(ProfileType.PSTTorqueProfileType)) ||
                    (profileType == Convert.ToInt16(ProfileType.PSTPressureProfileType)) ||
                       (profileType == Convert.ToInt16(ProfileType.PSTArchiveTorqueProfileType)) ||
                       (profileType == Convert.ToInt16(ProfileType.PSTArchivePressureProfileType)))
                {

                    // Sets the application-wide property stored under the Boolean key false to
                    // true. The time-based branch below makes the same write for its PST and EFS
                    // types.
                    Application.Current.Properties[false] = true;

                    // Pressure profiles, live or archive, are drawn as the reference curve; torque
                    // profiles are not.
                    if (profileType == Convert.ToInt16(ProfileType.PSTPressureProfileType) ||
                        profileType == Convert.ToInt16(ProfileType.PSTArchivePressureProfileType))
                    {
                        isReferenceCurve = true;
                    }
                    else
                    {
                        isReferenceCurve = false;
                    }
                    // The wait cursor spans the partial-widget launch and the graph rebuild below.
                    // It is set back to the default only at the end of this block.
                    System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.WaitCursor;
                    // Only a load that finds no previous selection records selectedDataSetItem;
                    // later loads keep the earlier value.
                    if (((this.Device as DeviceUI).PreviousSelectedDataSetItem == null))
                    {
                        (this.Device as DeviceUI).PreviousSelectedDataSetItem = selectedDataSetItem;
                    }

                    // The PST start position and travel limit come from the configuration row of
                    // the same data set, not from TagProfile. Both are kept on this operation and
                    // mirrored into the application-wide properties under their own names.
                    DataRow Tagkeyrow = _Database.GetRowbyDataSetID("TagConfigurationParams", "DatasetID", this._SelectedDataSetID);
                    this.PSTStartPosition = Convert.ToInt32(Tagkeyrow["PSTStartPosition"]);
                    this.PSTTravelLimit = Convert.ToInt32(Tagkeyrow["PSTTravelLimit"]);
                    Application.Current.Properties["PSTStartPosition"] = this.PSTStartPosition;
                    Application.Current.Properties["PSTTravelLimit"] = this.PSTTravelLimit;

                    // The travel limit also sets how many data points the torque profile widget
                    // controller is given.
                    if (this._WidgetController != null)
                    {
                        (this._WidgetController as VATorqueProfileWidgetController).DataPointsCount = Convert.ToInt32(Tagkeyrow["PSTTravelLimit"]);
                    }

                    // Together with the next check, this decides whether the partial widget is
                    // relaunched. When the device reports its operation completed, the flag is
                    // cleared and the relaunch is skipped, and the flag is set again at the end. A
                    // relaunch happens only when a previous load left the flag true and the
                    // device's completed flag is false. The relaunch itself then sets the device
                    // flag true.
                    if ((Device as DeviceUI).IsOperationCompleted)
                    {
                        IsPSTFirstTimeLoaded = false;
                    }

                    if (IsPSTFirstTimeLoaded == true && !(Device as DeviceUI).IsOperationCompleted)
                    {
                        (Device as DeviceUI).IsOperationCompleted = true;
                        (this.Device as DeviceUI).LaunchPartialWidget(this.Device.WidgetSetName);
                        // Blocks the calling thread for 2 ms after starting the partial widget and
                        // before tab index selection is enabled.
                        Thread.Sleep(2);
                        IsApplicableToSelectTabIndex = true;
                    }
                    // Variables are cleared before the graph is rebuilt from positions. Both calls
                    // receive the reference flag chosen above.
                    this.ClearPSTVariables(isReferenceCurve);
                    this.SetGraphAsPerPositions(isReferenceCurve);
                    // Records that a PST load has run, which arms the relaunch check on the next
                    // call.
                    IsPSTFirstTimeLoaded = true;

                    System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.Default;
                }

                // Every profile type on these models starts both cursors at the last index, and
                // the descending branches count them down to -1. With "10-20-30" the torque cursor
                // starts at 2.
                torqueValueIndex = selectedDataSetTorqueValues.Count() - 1;
                pressureValueIndex = selectedDataSetPressureValues.Count() - 1;
            }
            else if (Device.Identity.DeviceModel.Equals("XTE3000") || Device.Identity.DeviceModel.Equals("ICON3000") || Device.Identity.DeviceModel.Equals("ICON2000") || Device.Identity.DeviceModel.Equals("EFS") || Device.Identity.DeviceModel.Equals("F01"))
            {
                // The remaining models of the last group rebuild the graph by elapsed time, and
                // only with the PST or EFS curve widget sets and one of the four PST or EFS curve
                // types. Their cursors are left at 0.
                if (Device.WidgetSetName.Equals("PSTCurveWidget") || Device.WidgetSetName.Equals("EFSCurveWidget"))
                {
                    if ((profileType == Convert.ToInt16(ProfileType.PSTTorqueProfileType)) ||
                        (profileType == Convert.ToInt16(ProfileType.PSTReferenceCurveType)) ||
                         (profileType == Convert.ToInt16(ProfileType.EFSCurve)) ||
                            (profileType == Convert.ToInt16(ProfileType.EFSReferenceCurve)))

                    {
                        Application.Current.Properties[false] = true;
                        // Reference types of either family draw the reference curve. Only
                        // non-reference loads rename the bindable collection below.
                        if (profileType == Convert.ToInt16(ProfileType.PSTReferenceCurveType) ||
                            profileType == Convert.ToInt16(ProfileType.EFSReferenceCurve))
                        {
                            isReferenceCurve = true;
                        }
                        else
                        {
                            isReferenceCurve = false;
                        }

                        // As in the position branch, the first load remembers selectedDataSetItem
                        // as the previous selection.
                        if (((this.Device as DeviceUI).PreviousSelectedDataSetItem == null))
                        {
                            (this.Device as DeviceUI).PreviousSelectedDataSetItem = selectedDataSetItem;
                        }


                        // Same relaunch rule as the position branch: a completed device operation
                        // clears the flag, so no relaunch occurs on this call.
                        if ((Device as DeviceUI).IsOperationCompleted)
                        {
                            IsPSTFirstTimeLoaded = false;
                        }

                        if (IsPSTFirstTimeLoaded == true && !(Device as DeviceUI).IsOperationCompleted)
                        {
                            (Device as DeviceUI).IsOperationCompleted = true;
                            (this.Device as DeviceUI).LaunchPartialWidget(this.Device.WidgetSetName);
                            Thread.Sleep(2);
                            IsApplicableToSelectTabIndex = true;
                        }
                        // UpdateBindableCollectionName runs before the item loop, so any change it
                        // makes to _BindableCollection affects which items the loop fills.
                        if (!isReferenceCurve)
                        {
                            this.UpdateBindableCollectionName(this.Device.WidgetSetName);
                        }
                        if (this.Device != null)
                        {
                            // This branch clears variables through the device itself, whereas the
                            // position branch calls ClearPSTVariables.
                            this.Device.ClearVariableCollection();
                        }
                        // The flag is set before drawing here, so it is already true while
                        // SetGraphAsPerTime runs. In the position branch it is set after drawing.
                        IsPSTFirstTimeLoaded = true;
                        this.SetGraphAsPerTime(isReferenceCurve, this.Device.WidgetSetName);
                        System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.Default;
                    }
                }

            }
            // Makes one pass over the bindable items. Each item with a definition gets its
            // variable by name, created if needed, and is filled according to its table column and
            // TorqueType. An item whose column or type matches no branch is left unchanged.
            foreach (DataItem dataItem in _BindableCollection)
            {
                // Null items and items without a definition are skipped without any log entry.
                if (dataItem != null)
                {
                    if (dataItem.Definition != null)
                    {
                        // The variable is looked up by the item's name. A null result skips the
                        // item without logging.
                        IVariable variable = this.Device.GetOrCreateVariable(dataItem.Name);
                        if (variable != null)
                        {
                            // An item without a table or column name has no database source, so it
                            // is only logged at debug level and left unchanged.
                            if (String.IsNullOrWhiteSpace(dataItem.Definition.TableName) || String.IsNullOrWhiteSpace(dataItem.Definition.TableColumnName))
                            {
                                Log.Debug(String.Format("LoadDataSetOperation::UpdateTorqueProfileValues(): Database item not mapped for {0}", dataItem.Name));
                            }
                            else
                            {
                                // The try wraps a single item, so a failing item is logged and the
                                // loop moves on. An item can fail on unparsable number text or a
                                // missing column. Its cursor is not advanced, because each
                                // decrement or increment comes after the updates.
                                try
                                {
                                    // Covers the same models as the graph set-up, except that the
                                    // last group enters regardless of widget set. The model gated
                                    // on widget set still needs one of its two sets. All other
                                    // models use the two simpler branches at the end, which match
                                    // on profile type 0 or TorqueType 1.
                                    if (Device.Identity.DeviceModel.Equals("TEC2") ||
                                    Device.Identity.DeviceModel.Equals("EHO") ||
                                    Device.Identity.DeviceModel.Equals("XTE3000") ||
                                    Device.Identity.DeviceModel.Equals("ICON3000") ||
                                    Device.Identity.DeviceModel.Equals("ICON2000") ||
                                    Device.Identity.DeviceModel.Equals("EFS") ||
                                    Device.Identity.DeviceModel.Equals("F01") ||
                                    (Device.Identity.DeviceModel.Equals("M2CP") && (Device as DeviceUI).WidgetSetName.Equals("PSTFSTTorqueProfileWidget")) ||
                                    (Device.Identity.DeviceModel.Equals("M2CP") && (Device as DeviceUI).WidgetSetName.Equals("MaxTorqueProfileWidget")) ||
                                    (Device.Identity.DeviceModel.Equals("Model500")) ||
                                    Device.Identity.DeviceModel.Equals("RTS"))
                                    {
                                        // Profile type and item TorqueType must name the same
                                        // kind. A PST torque load therefore fills only items
                                        // defined for PST torque and leaves pressure, reference
                                        // and EFS items alone.
                                        if (((profileType == Convert.ToInt16(ProfileType.PSTTorqueProfileType)) &&
                                        (dataItem.Definition.TorqueType == Convert.ToInt16(ProfileTorqueType.PSTTorqueProfileType))) ||
                                        ((profileType == Convert.ToInt16(ProfileType.PSTPressureProfileType)) &&
                                        (dataItem.Definition.TorqueType == Convert.ToInt16(ProfileTorqueType.PSTPressureProfileType))) ||
                                         ((profileType == Convert.ToInt16(ProfileType.PSTReferenceCurveType)) &&
                                         (dataItem.Definition.TorqueType == Convert.ToInt16(ProfileTorqueType.PSTReferenceCurveProfile))) ||
                                        ((profileType == Convert.ToInt16(ProfileType.EFSCurve)) &&
                                         (dataItem.Definition.TorqueType == Convert.ToInt16(ProfileTorqueType.EFSCurve))) ||
                                        ((profileType == Convert.ToInt16(ProfileType.EFSReferenceCurve)) && //EfsReferenceCurve
                                         (dataItem.Definition.TorqueType == Convert.ToInt16(ProfileTorqueType.EFSReferenceCurve))))
                                        {
                                            // Torque values are handed out from the current cursor
                                            // downward. With four OpenProfile items and "5-6-7"
                                            // starting at index 2, the items get 7, 6 and 5, and
                                            // the fourth is left as it was.
                                            if (dataItem.Definition.TableColumnName == "OpenProfile" &&
                                               torqueValueIndex >= 0)
                                            {
                                                // The same string goes to the device variable, which
                                                // then raises its change notification, and to both
                                                // the item's displayed value and its device-side
                                                // value.
                                                variable.UpdateValue(selectedDataSetTorqueValues[torqueValueIndex]);
                                                variable.FireValueChanged();
                                                if (dataItem != null)
                                                {
                                                    dataItem.Value = selectedDataSetTorqueValues[torqueValueIndex];
                                                }
                                                dataItem.SetDeviceValueInternal(selectedDataSetTorqueValues[torqueValueIndex]);
                                                // Advances only after all updates succeeded, so the
                                                // next OpenProfile item receives the next value.
                                                torqueValueIndex = torqueValueIndex - 1;
                                            }
                                            else if (dataItem.Definition.TableColumnName == "CloseProfile" &&
                                            pressureValueIndex >= 0)
                                            {
                                                // Pressure values use their own cursor, independent
                                                // of torque, so OpenProfile and CloseProfile items
                                                // may be interleaved in the collection in any order.
                                                variable.UpdateValue(selectedDataSetPressureValues[pressureValueIndex]);
                                                variable.FireValueChanged();
                                                if (dataItem != null)
                                                {
                                                    dataItem.Value = selectedDataSetPressureValues[pressureValueIndex];
                                                }
                                                dataItem.SetDeviceValueInternal(selectedDataSetPressureValues[pressureValueIndex]);
                                                pressureValueIndex = pressureValueIndex - 1;
                                            }
                                            else if (dataItem.Definition.TableColumnName == "PSTCurvePart1" &&
                                                PositionWiseTimeLapsedPart1 != null &&
                                                PositionWiseTimeLapsedPart1.Count() > 0)
                                            {
                                                // Splits the item name into its digit groups. For a
                                                // non-reference name such as "Curve1Part2Point30",
                                                // the result is ["", "1", "2", "30"], because the
                                                // leading letters produce an empty first element.
                                                // words[3] then gives position 30.
                                                string[] words = Regex.Split(dataItem.Definition.Name, @"\D+");
                                                int postion = 0;
                                                // Reference names take the third element instead:
                                                // "Reference2Point30Item" splits to ["", "2", "30",
                                                // ""] and yields 30. Fewer than four elements leaves
                                                // the position at 0. An empty element at the chosen
                                                // index makes Convert.ToInt32 throw, and the
                                                // per-item catch logs it.
                                                if (!dataItem.Definition.Name.Contains("Reference"))
                                                {
                                                    if (words.Count() > 3)
                                                    {
                                                        postion = Convert.ToInt32(words[3]);
                                                    }
                                                }
                                                else
                                                {
                                                    if (words.Count() > 3)
                                                    {
                                                        postion = Convert.ToInt32(words[2]);
                                                    }
                                                }

                                                double value;
                                                // The parsed position keys the part 1 time map. An
                                                // item whose position has no entry keeps its old
                                                // value.
                                                if (PositionWiseTimeLapsedPart1.TryGetValue(postion, out value))
                                                {
                                                    variable.UpdateValue(value);
                                                    variable.FireValueChanged();
                                                    if (dataItem != null)
                                                    {
                                                        dataItem.Value = value;
                                                    }
                                                    // Unlike the profile columns, curve-part items also
                                                    // get SetValue, and they receive a double rather
                                                    // than a string.
                                                    dataItem.SetDeviceValueInternal(value);
                                                    dataItem.SetValue(value);
                                                }

                                            }
                                            else if (dataItem.Definition.TableColumnName == "PSTCurvePart2" &&
                                                PositionWiseTimeLapsedPart2 != null &&
                                                PositionWiseTimeLapsedPart2.Count() > 0)
                                            {
                                                // Part 2 items parse positions exactly as part 1
                                                // does but read from the second map, so the two
                                                // halves keep separate position keys.
                                                string[] words = Regex.Split(dataItem.Definition.Name, @"\D+");
                                                int postion = 0;
                                                if (!dataItem.Definition.Name.Contains("Reference"))
                                                {
                                                    if (words.Count() > 3)
                                                    {
                                                        postion = Convert.ToInt32(words[3]);
                                                    }
                                                }
                                                else
                                                {
                                                    if (words.Count() > 3)
                                                    {
                                                        postion = Convert.ToInt32(words[2]);
                                                    }
                                                }

                                                double value;
                                                if (PositionWiseTimeLapsedPart2.TryGetValue(postion, out value))
                                                {
                                                    variable.UpdateValue(value);
                                                    variable.FireValueChanged();
                                                    if (dataItem != null)
                                                    {
                                                        dataItem.Value = value;
                                                    }
                                                    dataItem.SetDeviceValueInternal(value);
                                                    dataItem.SetValue(value);
                                                }
                                            }
                                            else if ((Device.Identity.DeviceModel.Equals("XTE3000") ||
                                            Device.Identity.DeviceModel.Equals("ICON3000") ||
                                            Device.Identity.DeviceModel.Equals("ICON2000") ||
                                            Device.Identity.DeviceModel.Equals("EFS") ||
                                            Device.Identity.DeviceModel.Equals("F01")) &&
                                            ((Device as DeviceUI).WidgetSetName.Equals("PSTCurveWidget") ||
                                             (Device as DeviceUI).WidgetSetName.Equals("EFSCurveWidget")) &&
                                             dataItem.Definition.TableColumnName != "OpenProfile" &&
                                             dataItem.Definition.TableColumnName != "CloseProfile" &&
                                             dataItem.Definition.TableColumnName != "PSTCurvePart1" &&
                                             dataItem.Definition.TableColumnName != "PSTCurvePart2")
                                            {
                                                // Any other mapped column on the time-based PST or
                                                // EFS widget sets is copied raw from the TagProfile
                                                // row. A column the row lacks makes the DataRow
                                                // indexer throw, which the per-item catch handles.
                                                dataItem.SetDeviceValueInternal(selectedProfileValue[dataItem.Definition.TableColumnName]);
                                                dataItem.SetValue(selectedProfileValue[dataItem.Definition.TableColumnName]);
                                            }
                                        }

                                        else if (((profileType == Convert.ToInt16(ProfileType.FSTTorqueProfileType)) &&
                                        (dataItem.Definition.TorqueType == Convert.ToInt16(ProfileTorqueType.FSTTorqueProfileType))))
                                        {
                                            // FST torque, both archive families, max torque and
                                            // self-calibration all use the same descending
                                            // hand-out and handle no other columns. Items in other
                                            // columns, or items arriving after a cursor has passed
                                            // zero, are left unchanged.
                                            if (dataItem.Definition.TableColumnName == "OpenProfile" &&
                                                torqueValueIndex >= 0)
                                            {
                                                variable.UpdateValue(selectedDataSetTorqueValues[torqueValueIndex]);
                                                variable.FireValueChanged();
                                                if (dataItem != null)
                                                {
                                                    dataItem.Value = selectedDataSetTorqueValues[torqueValueIndex];
                                                }
                                                dataItem.SetDeviceValueInternal(selectedDataSetTorqueValues[torqueValueIndex]);
                                                torqueValueIndex = torqueValueIndex - 1;
                                            }
                                            else if (dataItem.Definition.TableColumnName == "CloseProfile" &&
                                            pressureValueIndex >= 0)
                                            {
                                                variable.UpdateValue(selectedDataSetPressureValues[pressureValueIndex]);
                                                variable.FireValueChanged();
                                                if (dataItem != null)
                                                {
                                                    dataItem.Value = selectedDataSetPressureValues[pressureValueIndex];
                                                }
                                                dataItem.SetDeviceValueInternal(selectedDataSetPressureValues[pressureValueIndex]);
                                                pressureValueIndex = pressureValueIndex - 1;
                                            }
                                        }
                                        else if (((profileType == Convert.ToInt16(ProfileType.PSTArchiveTorqueProfileType)) &&
                                        (dataItem.Definition.TorqueType == Convert.ToInt16(ProfileTorqueType.PSTArchiveTorqueProfileType))) ||
                                        ((profileType == Convert.ToInt16(ProfileType.PSTArchivePressureProfileType)) &&
                                        (dataItem.Definition.TorqueType == Convert.ToInt16(ProfileTorqueType.PSTArchivePressureProfileType))))
                                        {
                                            // Archive PST types are matched to their own archive
                                            // TorqueType, so items defined for live PST are not
                                            // filled from an archive load.
                                            if (dataItem.Definition.TableColumnName == "OpenProfile" &&
                                               torqueValueIndex >= 0)
                                            {
                                                variable.UpdateValue(selectedDataSetTorqueValues[torqueValueIndex]);
                                                variable.FireValueChanged();
                                                if (dataItem != null)
                                                {
                                                    dataItem.Value = selectedDataSetTorqueValues[torqueValueIndex];
                                                }
                                                dataItem.SetDeviceValueInternal(selectedDataSetTorqueValues[torqueValueIndex]);
                                                torqueValueIndex = torqueValueIndex - 1;
                                            }
                                            else if (dataItem.Definition.TableColumnName == "CloseProfile" &&
                                            pressureValueIndex >= 0)
                                            {
                                                variable.UpdateValue(selectedDataSetPressureValues[pressureValueIndex]);
                                                variable.FireValueChanged();
                                                if (dataItem != null)
                                                {
                                                    dataItem.Value = selectedDataSetPressureValues[pressureValueIndex];
                                                }
                                                dataItem.SetDeviceValueInternal(selectedDataSetPressureValues[pressureValueIndex]);
                                                pressureValueIndex = pressureValueIndex - 1;
                                            }

                                        }
                                        else if (((profileType == Convert.ToInt16(ProfileType.FSTArchiveTorqueProfileType)) &&
                                        (dataItem.Definition.TorqueType == Convert.ToInt16(ProfileTorqueType.FSTArchiveTorqueProfileType))))
                                        {
                                            if (dataItem.Definition.TableColumnName == "OpenProfile" &&
                                                torqueValueIndex >= 0)
                                            {
                                                variable.UpdateValue(selectedDataSetTorqueValues[torqueValueIndex]);
                                                variable.FireValueChanged();
                                                if (dataItem != null)
                                                {
                                                    dataItem.Value = selectedDataSetTorqueValues[torqueValueIndex];
                                                }
                                                dataItem.SetDeviceValueInternal(selectedDataSetTorqueValues[torqueValueIndex]);
                                                torqueValueIndex = torqueValueIndex - 1;
                                            }
                                            else if (dataItem.Definition.TableColumnName == "CloseProfile" &&
                                            pressureValueIndex >= 0)
                                            {
                                                variable.UpdateValue(selectedDataSetPressureValues[pressureValueIndex]);
                                                variable.FireValueChanged();
                                                if (dataItem != null)
                                                {
                                                    dataItem.Value = selectedDataSetPressureValues[pressureValueIndex];
                                                }
                                                dataItem.SetDeviceValueInternal(selectedDataSetPressureValues[pressureValueIndex]);
                                                pressureValueIndex = pressureValueIndex - 1;
                                            }
                                        }
                                        else if (profileType == Convert.ToInt16(ProfileType.MaxTorqueProfileType))
                                        {
                                            // Max torque, like self-calibration below, is matched
                                            // on profile type alone. Any item reaching this branch
                                            // can be filled if it maps to one of the two profile
                                            // columns, whatever its TorqueType.
                                            if (dataItem.Definition.TableColumnName == "OpenProfile" &&
                                                torqueValueIndex >= 0)
                                            {
                                                variable.UpdateValue(selectedDataSetTorqueValues[torqueValueIndex]);
                                                variable.FireValueChanged();
                                                if (dataItem != null)
                                                {
                                                    dataItem.Value = selectedDataSetTorqueValues[torqueValueIndex];
                                                }
                                                dataItem.SetDeviceValueInternal(selectedDataSetTorqueValues[torqueValueIndex]);
                                                torqueValueIndex = torqueValueIndex - 1;
                                            }
                                            else if (dataItem.Definition.TableColumnName == "CloseProfile" &&
                                                pressureValueIndex >= 0)
                                            {
                                                variable.UpdateValue(selectedDataSetPressureValues[pressureValueIndex]);
                                                variable.FireValueChanged();
                                                if (dataItem != null)
                                                {
                                                    dataItem.Value = selectedDataSetPressureValues[pressureValueIndex];
                                                }
                                                dataItem.SetDeviceValueInternal(selectedDataSetPressureValues[pressureValueIndex]);
                                                pressureValueIndex = pressureValueIndex - 1;
                                            }
                                        }
                                        else if (profileType == Convert.ToInt16(ProfileType.SelfCalibrationPressureProfileType))
                                        {
                                            if (dataItem.Definition.TableColumnName == "OpenProfile" &&
                                                torqueValueIndex >= 0)
                                            {
                                                variable.UpdateValue(selectedDataSetTorqueValues[torqueValueIndex]);
                                                variable.FireValueChanged();
                                                if (dataItem != null)
                                                {
                                                    dataItem.Value = selectedDataSetTorqueValues[torqueValueIndex];
                                                }
                                                dataItem.SetDeviceValueInternal(selectedDataSetTorqueValues[torqueValueIndex]);
                                                torqueValueIndex = torqueValueIndex - 1;
                                            }
                                            else if (dataItem.Definition.TableColumnName == "CloseProfile" &&
                                                pressureValueIndex >= 0)
                                            {
                                                variable.UpdateValue(selectedDataSetPressureValues[pressureValueIndex]);
                                                variable.FireValueChanged();
                                                if (dataItem != null)
                                                {
                                                    dataItem.Value = selectedDataSetPressureValues[pressureValueIndex];
                                                }
                                                dataItem.SetDeviceValueInternal(selectedDataSetPressureValues[pressureValueIndex]);
                                                pressureValueIndex = pressureValueIndex - 1;
                                            }
                                        }
                                        else if ((profileType == Convert.ToInt16(ProfileType.TorqueCurveType) &&
                                        dataItem.Definition.TorqueType == Convert.ToInt16(ProfileTorqueType.TorqueCurveType)) ||
                                        (profileType == Convert.ToInt16(ProfileType.ReferenceTorqueCurveType) &&
                                        dataItem.Definition.TorqueType == Convert.ToInt16(ProfileTorqueType.ReferenceTorqueCurveType)))
                                        {
                                            // XTERS232 curve items also call UpdateOldValue after
                                            // the new value. Every other column, including a
                                            // profile column whose cursor has run out, gets the
                                            // raw row value; for OpenProfile that is the whole
                                            // dash-separated string.
                                            if ((Device as DeviceUI).WidgetSetName.Equals("XTERS232TorqueCurveWidget"))
                                            {
                                                if (dataItem.Definition.TableColumnName == "OpenProfile" &&
                                                torqueValueIndex >= 0)
                                                {
                                                    variable.UpdateValue(selectedDataSetTorqueValues[torqueValueIndex]);
                                                    variable.UpdateOldValue();
                                                    variable.FireValueChanged();
                                                    if (dataItem != null)
                                                    {
                                                        dataItem.Value = selectedDataSetTorqueValues[torqueValueIndex];
                                                    }
                                                    dataItem.SetDeviceValueInternal(selectedDataSetTorqueValues[torqueValueIndex]);
                                                    torqueValueIndex = torqueValueIndex - 1;
                                                }
                                                else if (dataItem.Definition.TableColumnName == "CloseProfile" &&
                                                pressureValueIndex >= 0)
                                                {
                                                    variable.UpdateValue(selectedDataSetPressureValues[pressureValueIndex]);
                                                    variable.UpdateOldValue();
                                                    variable.FireValueChanged();
                                                    if (dataItem != null)
                                                    {
                                                        dataItem.Value = selectedDataSetPressureValues[pressureValueIndex];
                                                    }
                                                    dataItem.SetDeviceValueInternal(selectedDataSetPressureValues[pressureValueIndex]);
                                                    pressureValueIndex = pressureValueIndex - 1;
                                                }
                                                else
                                                {
                                                    // Only the device-side value is set here; the
                                                    // variable and the displayed Value are not touched.
                                                    dataItem.SetDeviceValueInternal(selectedProfileValue[dataItem.Definition.TableColumnName]);
                                                }
                                            }//end Xters232 if

                                            else if (dataItem.Definition.TableColumnName == "OpenProfile" &&
                                            torqueValueIndex >= 0)
                                            {
                                                variable.UpdateValue(selectedDataSetTorqueValues[torqueValueIndex]);
                                                variable.FireValueChanged();
                                                if (dataItem != null)
                                                {
                                                    dataItem.Value = selectedDataSetTorqueValues[torqueValueIndex];
                                                }
                                                dataItem.SetDeviceValueInternal(selectedDataSetTorqueValues[torqueValueIndex]);
                                                torqueValueIndex = torqueValueIndex - 1;
                                            }
                                            else if (dataItem.Definition.TableColumnName == "CloseProfile" &&
                                            pressureValueIndex >= 0)
                                            {
                                                variable.UpdateValue(selectedDataSetPressureValues[pressureValueIndex]);
                                                variable.FireValueChanged();
                                                if (dataItem != null)
                                                {
                                                    dataItem.Value = selectedDataSetPressureValues[pressureValueIndex];
                                                }
                                                dataItem.SetDeviceValueInternal(selectedDataSetPressureValues[pressureValueIndex]);
                                                pressureValueIndex = pressureValueIndex - 1;
                                            }
                                            else if (dataItem.Definition.Name.Contains("Temperature"))
                                            {
                                                // On the other torque curve widgets, items whose
                                                // name contains "Temperature" take their raw column
                                                // value. Any other column, or a profile column whose
                                                // cursor has run out, goes through
                                                // UpdateUserValueInDataItem.
                                                dataItem.SetDeviceValueInternal(selectedProfileValue[dataItem.Definition.TableColumnName]);
                                            }
                                            else
                                            {
                                                UpdateUserValueInDataItem(dataItem);
                                            }
                                        }


                                        else if (((profileType == Convert.ToInt16(ProfileType.TorqueProfileType)) &&
                                        (dataItem.Definition.TorqueType == Convert.ToInt16(ProfileTorqueType.TorqueProfileType))))
                                        {
                                            // Reads forward from the cursor while it is below
                                            // Count(). An item whose profile column has no value
                                            // left, or whose column is neither profile column,
                                            // goes through UpdateUserValueInDataItem.
                                            if (dataItem.Definition.TableColumnName == "OpenProfile" &&
                                                torqueValueIndex < selectedDataSetTorqueValues.Count())
                                            {
                                                variable.UpdateValue(selectedDataSetTorqueValues[torqueValueIndex]);
                                                variable.FireValueChanged();
                                                if (dataItem != null)
                                                {
                                                    dataItem.Value = selectedDataSetTorqueValues[torqueValueIndex];
                                                }
                                                dataItem.SetDeviceValueInternal(selectedDataSetTorqueValues[torqueValueIndex]);
                                                torqueValueIndex++;
                                            }
                                            else if (dataItem.Definition.TableColumnName == "CloseProfile" &&
                                            pressureValueIndex < selectedDataSetPressureValues.Count())
                                            {
                                                variable.UpdateValue(selectedDataSetPressureValues[pressureValueIndex]);
                                                variable.FireValueChanged();
                                                if (dataItem != null)
                                                {
                                                    dataItem.Value = selectedDataSetPressureValues[pressureValueIndex];
                                                }
                                                dataItem.SetDeviceValueInternal(selectedDataSetPressureValues[pressureValueIndex]);
                                                pressureValueIndex++;
                                            }
                                            else
                                            {
                                                UpdateUserValueInDataItem(dataItem);
                                            }
                                        }
                                    }
                                    else if (profileType == 0 && dataItem.Definition.TorqueType == 0)
                                    {
                                        // Models outside the listed groups use only forward
                                        // reading and two cases. An untyped row (type 0) fills
                                        // only items with TorqueType 0. With "4-8" and three
                                        // OpenProfile items, the items get 4, 8 and nothing.
                                        if (dataItem.Definition.TableColumnName == "OpenProfile" &&
                                             torqueValueIndex < selectedDataSetTorqueValues.Count())
                                        {
                                            variable.UpdateValue(selectedDataSetTorqueValues[torqueValueIndex]);
                                            variable.FireValueChanged();
                                            if (dataItem != null)
                                            {
                                                dataItem.Value = selectedDataSetTorqueValues[torqueValueIndex];
                                            }
                                            dataItem.SetDeviceValueInternal(selectedDataSetTorqueValues[torqueValueIndex]);
                                            torqueValueIndex++;
                                        }
                                        else if (dataItem.Definition.TableColumnName == "CloseProfile" &&
                                             pressureValueIndex < selectedDataSetPressureValues.Count())
                                        {
                                            variable.UpdateValue(selectedDataSetPressureValues[pressureValueIndex]);
                                            variable.FireValueChanged();
                                            if (dataItem != null)
                                            {
                                                dataItem.Value = selectedDataSetPressureValues[pressureValueIndex];
                                            }
                                            dataItem.SetDeviceValueInternal(selectedDataSetPressureValues[pressureValueIndex]);
                                            pressureValueIndex++;
                                        }
                                    }
                                    else if (profileType != 0 && dataItem.Definition.TorqueType == 1)
                                    {
                                        // Any typed row on these models fills only items whose
                                        // TorqueType is 1, with the same forward hand-out as the
                                        // untyped case.
                                        if (dataItem.Definition.TableColumnName == "OpenProfile" &&
                                             torqueValueIndex < selectedDataSetTorqueValues.Count())
                                        {
                                            variable.UpdateValue(selectedDataSetTorqueValues[torqueValueIndex]);
                                            variable.FireValueChanged();
                                            if (dataItem != null)
                                            {
                                                dataItem.Value = selectedDataSetTorqueValues[torqueValueIndex];
                                            }
                                            dataItem.SetDeviceValueInternal(selectedDataSetTorqueValues[torqueValueIndex]);
                                            torqueValueIndex++;
                                        }
                                        else if (dataItem.Definition.TableColumnName == "CloseProfile" &&
                                             pressureValueIndex < selectedDataSetPressureValues.Count())
                                        {
                                            variable.UpdateValue(selectedDataSetPressureValues[pressureValueIndex]);
                                            variable.FireValueChanged();
                                            if (dataItem != null)
                                            {
                                                dataItem.Value = selectedDataSetPressureValues[pressureValueIndex];
                                            }
                                            dataItem.SetDeviceValueInternal(selectedDataSetPressureValues[pressureValueIndex]);
                                            pressureValueIndex++;
                                        }
                                    }

                                }
                                catch (Exception ex)
                                {
                                    // Logs the exception and continues with the next item, so a
                                    // failure in one item's update does not end the loop.
                                    Log.ErrorException("UpdateProfileValues :: Exception occurred while updating dataset values to UI.", ex);
                                }

                            }

                        }
                    }
                }
            }

            // After the loop, the XTERS232 curve widget on the last model group sets its border by
            // curve kind. Only ReferenceTorqueCurveType counts as reference; TorqueCurveType and
            // every other type do not. This overwrites any flag chosen during graph set-up.
            if (Device.Identity.DeviceModel.Equals("XTE3000") || Device.Identity.DeviceModel.Equals("ICON3000") || Device.Identity.DeviceModel.Equals("ICON2000") || Device.Identity.DeviceModel.Equals("EFS") || Device.Identity.DeviceModel.Equals("F01"))
            {
                if ((this.Device as DeviceUI).WidgetSetName.Equals("XTERS232TorqueCurveWidget"))
                {
                    if (profileType == Convert.ToInt16(ProfileType.ReferenceTorqueCurveType))
                    {
                        isReferenceCurve = true;
                    }
                    else
                    {
                        isReferenceCurve = false;
                    }


                    UpdateBorderColourForTorqueCurve(isReferenceCurve);
                }
            }


            // Tab visibility follows the profile type on every path that gets past the early
            // TagKey return.
            SetTabVisibility(profileType);

            // The subscription event is published only for the listed profile and curve widget
            // sets. It goes out after all items have been filled and the tabs set.
            if ((Device as DeviceUI).WidgetSetName == "MaxTorqueProfileWidget" || (Device as DeviceUI).WidgetSetName == "TorqueProfileWidget"
                 || (Device as DeviceUI).WidgetSetName == "TorqueCurveWidget" || (Device as DeviceUI).WidgetSetName == "XTERS232TorqueCurveWidget" || (Device as DeviceUI).WidgetSetName == "PressureProfileWidget"
                 || (Device as DeviceUI).WidgetSetName == "SelfCalibrationPressureProfileWidget" || (Device as DeviceUI).WidgetSetName == "PSTFSTTorqueProfileWidget" || (Device as DeviceUI).WidgetSetName == "PSTCurveWidget" || (Device as DeviceUI).WidgetSetName == "EFSCurveWidget")
            {
                // The published WidgetInfo is new and carries only the event name.
                _UpdateControlEvent.Publish(new WidgetInfo { EventName = "OnSubscribtionEvent" });
            }
        }

        #endregion

    }
}
