/*
 * Fits the device work area's profile graphs and data-point tables to the values the device
 * reports. SetGraphAsPerPositions reads a start position and travel limit from archived or live
 * parameters. It then trims and reorders the chart points and table rows to match, refreshes
 * subscriptions and bindings, and rebinds the tables. SetEFSCurveAsPerTime reads a curve in two
 * 128-byte parts and decodes them into position-keyed sample dictionaries, a timestamp, a
 * direction flag and an axis maximum. It publishes these through Application.Current.Properties
 * and hands each dictionary to ManageEFSCurveDataPointTable, which renames, registers and prunes
 * one table's rows. The methods share _WidgetController, _GraphControl and the table fields with
 * the rest of the partial class, log and swallow exceptions, and report success as a bool.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using DPI;
using DPI.Client;
using DPI.Common;
using DPI.Configuration;
using DPI.Controls;
using DPI.Data;
using DPI.FF;
using DPI.Network;
using DPI.UI;
using Microsoft.Practices.Composite;
using Microsoft.Practices.Composite.Events;
using PRINENOR.Controls.ActionService;
using VA.Database;
using VA.FF;

namespace PRINENOR.Controls.Views
{
    /// <summary>
    /// Interaction logic for DeviceWorkAreaView.xaml
    /// </summary>
    public partial class DeviceWorkAreaView : UserControl
    {
        #region Methods
        #region "Pressure Sensor Test Methods"
        /// <summary>
        /// Sets the graph as per positions.
        /// </summary>
        /// <param name="IsArchivedPSTProfile">if set to <c>true</c> [is archived PST profile].</param>
        /// <returns></returns>
        private bool SetGraphAsPerPositions(bool IsArchivedPSTProfile)
        {
            // Any exception is logged by the handler below and turns into a false return. This
            // includes a malformed parameter set version or a RemoveRange call on too few rows.
            // _WidgetController is used here without being assigned, so it must already be set.
            try
            {
                Log.Info("Inside DeviceWorkArea - SetGraphAsPerPositions() - start - 1");
                string GraphName = string.Empty;
                string DataPointTableOpenName = string.Empty;
                string DataPointTableCloseName = string.Empty;

                // Archived profiles use their own graph and table layouts. Live profiles use
                // pressure layouts for model "EHO" and torque layouts for any other model.
                if (IsArchivedPSTProfile)
                {
                    GraphName = "ArchivedProfileGraphLayout";
                    DataPointTableOpenName = "PSTOpenArchivedTorqueProfileDataPointsTableLayout";
                    DataPointTableCloseName = "PSTCloseArchivedTorqueProfileDataPointsTableLayout";
                }
                else
                {
                    if (Device.Identity.DeviceModel == "EHO")
                    {
                        GraphName = "PressureProfileGraphLayout";
                        DataPointTableOpenName = "PSTOpenPressureProfileDataPointsTableLayout";
                        DataPointTableCloseName = "PSTClosePressureProfileDataPointsTableLayout";
                    }
                    else
                    {
                        GraphName = "TorqueProfileGraphLayout";
                        DataPointTableOpenName = "PSTOpenTorqueProfileDataPointsTableLayout";
                        DataPointTableCloseName = "PSTCloseTorqueProfileDataPointsTableLayout";
                    }
                }
                // Both values stay boxed objects from Device.Read and are converted with
                // Convert.ToInt32 later. A null converts to 0 there.
                object StartPostion = null;
                object TravelLimit = null;
                if (IsArchivedPSTProfile)
                {
                    object PauseTime = null;
                    // The archived start, travel and pause values are read and validated before
                    // being stored in Application.Current.Properties. A failed check returns false
                    // before anything is stored or trimmed.
                    Device.Read("VA_PSTArchiveStartPosition", out StartPostion);
                    Device.Read("VA_PSTArchiveTravelLimit", out TravelLimit);
                    Device.Read("VA_PSTArchivePauseTime", out PauseTime);
                    // verify the configuration accrodingly before moving ahead.
                    if (IsPSTConfigCorrect(StartPostion, TravelLimit, IsArchivedPSTProfile) == false)
                    {
                        return false;
                    }
                    //store the PST start position and travel limit values
                    Application.Current.Properties["PSTStartPosition"] = StartPostion;
                    Application.Current.Properties["PSTTravelLimit"] = TravelLimit;
                    Application.Current.Properties["PSTPauseTime"] = PauseTime;
                }
                else
                {
                    // For "EHO" with parameter set 5.0.0 or newer, the start position is derived
                    // from drive sleeve and close direction instead of being read. new Version
                    // throws on a malformed version string, which ends in the catch below.
                    if (Device.Identity.DeviceModel == "EHO" && !string.IsNullOrEmpty(Device.Identity.ParameterSetVersion) &&
                    new Version(Device.Identity.ParameterSetVersion).CompareTo(new Version("5.0.0")) >= 0)
                    {
                        //Get FF Drive Sleeve & Valve Close Direction Configuration
                        object driveSleeve = null;
                        // Foundation Fieldbus devices expose the drive sleeve under a separate
                        // parameter name.
                        if (Device.Identity.ProtocolType == ProtocolType.FOUNDATION_FIELDBUS)
                        {
                            Device.Read("VA_FFDriveSleeve", out driveSleeve);
                        }
                        else
                        {
                            Device.Read("VA_DriveSleeve", out driveSleeve);
                        }
                        object closeDirection;
                        Device.Read("VA_ValveCloseDirection", out closeDirection);
                        // Drive sleeve is accepted as "true" or "false" in any case, or as "1" or
                        // "0". Any other value, or a close direction that does not parse as a
                        // bool, leaves StartPostion null for the check below.
                        bool validDriveSleeveValue = !string.IsNullOrEmpty(Convert.ToString(driveSleeve)) &&
                            (Convert.ToString(driveSleeve).Equals(Boolean.TrueString, StringComparison.InvariantCultureIgnoreCase) ||
                            Convert.ToString(driveSleeve).Equals(Boolean.FalseString, StringComparison.InvariantCultureIgnoreCase) ||
                            Convert.ToString(driveSleeve).Equals("1") ||
                            Convert.ToString(driveSleeve).Equals("0"));
                        bool closeToOpen;
                        if (driveSleeve != null && closeDirection != null
                            && validDriveSleeveValue == true
                            && Boolean.TryParse(Convert.ToString(closeDirection), out closeToOpen))
                        {
                            bool driveSleeveFlag;
                            if (Convert.ToString(driveSleeve).Equals(Boolean.TrueString, StringComparison.InvariantCultureIgnoreCase) ||
                                    Convert.ToString(driveSleeve).Equals("1"))
                            {
                                driveSleeveFlag = true;
                            }
                            else
                            {
                                driveSleeveFlag = false;
                            }
                            // Matching flags (both true or both false) give a start position of 0.
                            // Differing flags give 100.
                            if ((driveSleeveFlag == false && closeToOpen == false) || (driveSleeveFlag == true && closeToOpen == true))
                            {
                                StartPostion = 0;
                            }
                            else
                            {
                                StartPostion = 100;
                            }
                        }
                    }
                    else
                    {
                        Device.Read("VA_PSTStartPosition", out StartPostion);
                    }
                    // The live travel limit is read on both live paths, whether or not the start
                    // position was derived.
                    Device.Read("VA_PSTTravelLimit", out TravelLimit);

                    // verify the configuration accrodingly before moving ahead.
                    if (IsPSTConfigCorrect(StartPostion, TravelLimit, IsArchivedPSTProfile) == false)
                    {
                        return false;
                    }
                }

                // The extra points to drop grow with how far the travel differs from a fixed span:
                // 70 for a start of 100, and 30 for a start of 0. Example: start 100 and travel 50
                // give diff 50 and dataPointsExlcude |50-70| = 20, so 51 points are cut below.
                // Start 0 and travel 40 give diff 40 and dataPointsExlcude 10.
                int MinTravelLimit = 70;
                if (Convert.ToInt32(StartPostion) == 0)
                {
                    MinTravelLimit = 30;
                }
                int diff = Math.Abs(Convert.ToInt32(StartPostion) - Convert.ToInt32(TravelLimit));
                int dataPointsExlcude = Math.Abs(diff - MinTravelLimit);
                Log.Info("Inside DeviceWorkArea - SetGraphAsPerPositions() - Reading all required Parameters Completed - 2");

                // These fields are reassigned here and read by ManageProfileSubscriptions,
                // ManageBindableCollection and other members of the class. If a table lookup
                // returns null, reading its TableRows throws into the catch.
                _GraphControl = this._WidgetController.GetControl(GraphName) as VAStaticGraphControl;
                _OpenDataPointsTable = this._WidgetController.GetControl(DataPointTableOpenName) as TableLayoutControl;
                _CloseDataPointsTable = this._WidgetController.GetControl(DataPointTableCloseName) as TableLayoutControl;
                //We need to remove datapoints from two list as both curves have same data points.
                List<ObservableCollection<UIElement>> OpenCurveDataPoints = new List<ObservableCollection<UIElement>>(_OpenDataPointsTable.TableRows);
                List<ObservableCollection<UIElement>> CloseCurveDataPoints = new List<ObservableCollection<UIElement>>(_CloseDataPointsTable.TableRows);
                if (_GraphControl != null && _GraphControl.ChartItems != null && _GraphControl.ChartItems.Count > 0
                    && OpenCurveDataPoints != null && CloseCurveDataPoints != null)
                {
                    Log.Info("Inside DeviceWorkArea - SetGraphAsPerPositions() - Change Graph and dataPoints - 3");
                    // For start 100, the first 31 + dataPointsExlcude entries are dropped from the
                    // open rows, the close rows and each chart item; in the example above that is
                    // 51. RemoveRange throws if a table has fewer rows than that.
                    if (Convert.ToInt32(StartPostion) == 100)
                    {
                        OpenCurveDataPoints.RemoveRange(0, 31 + dataPointsExlcude);
                        // Only the open rows are reversed for this start; the close rows keep
                        // their order.
                        OpenCurveDataPoints.Reverse();
                        CloseCurveDataPoints.RemoveRange(0, 31 + dataPointsExlcude);
                        foreach (VAStaticChartItemControl item in _GraphControl.ChartItems)
                        {
                            if (item.DataPoints.Count > (31 + dataPointsExlcude))
                            {
                                item.DataPoints.RemoveRange(0, 31 + dataPointsExlcude);
                            }
                            // An item is trimmed only when it has more points than the cut. Its
                            // points are then numbered 0, 1, 2 in their remaining order and
                            // reversed, so the IDs run downward along the list.
                            int i = 0;
                            item.DataPoints.ForEach(z => z.ID = i++);
                            item.DataPoints.Reverse();
                        }
                    }
                    else if (Convert.ToInt32(StartPostion) == 0)
                    {
                        // For start 0, each chart item is reversed first, so the trim removes what
                        // was its tail. Points are not renumbered on this path.
                        foreach (VAStaticChartItemControl item in _GraphControl.ChartItems)
                        {
                            item.DataPoints.Reverse();
                            if (item.DataPoints.Count > 31 + dataPointsExlcude)
                            {
                                item.DataPoints.RemoveRange(0, 31 + dataPointsExlcude);
                            }
                        }
                        // The table cut begins just after index TravelLimit. With start 0 and
                        // travel 40 it removes 41 rows from index 41, so each table needs at least
                        // 82 rows. Only the close rows are reversed here.
                        OpenCurveDataPoints.RemoveRange(Convert.ToInt32(TravelLimit) + 1, 31 + dataPointsExlcude);
                        CloseCurveDataPoints.RemoveRange(Convert.ToInt32(TravelLimit) + 1, 31 + dataPointsExlcude);
                        CloseCurveDataPoints.Reverse();
                    }
                    //Once Dps are updates update new datapoints in graph and subscriptions
                    ManageProfileSubscriptions(_GraphControl, IsArchivedPSTProfile);
                    // ManageBindableCollection runs after ManageProfileSubscriptions. Start
                    // positions other than 0 and 100 reach both calls without any trimming.
                    ManageBindableCollection(_GraphControl, IsArchivedPSTProfile);
                    Log.Info("Inside DeviceWorkArea - SetGraphAsPerPositions() - Manage Code completed - 4");

                    // When start and travel are equal, diff is 0 and the tables keep their current
                    // binding. Setting ItemsSource to null first makes each table drop its old
                    // rows before it binds the trimmed copy.
                    if (diff != 0 && OpenCurveDataPoints != null && CloseCurveDataPoints != null)
                    {
                        _OpenDataPointsTable.ItemsSource = null;
                        _OpenDataPointsTable.ItemsSource = OpenCurveDataPoints;
                        _OpenDataPointsTable.UpdateLayout();
                        _CloseDataPointsTable.ItemsSource = null;
                        _CloseDataPointsTable.ItemsSource = CloseCurveDataPoints;
                        _CloseDataPointsTable.UpdateLayout();
                        _GraphControl.UpdateLayout();
                    }
                }
                Log.Info("Inside DeviceWorkArea - SetGraphAsPerPositions() - End - 5");
            }
            catch (Exception ex)
            {
                Log.ErrorException(Thread.CurrentThread.ManagedThreadId, Assembly.GetExecutingAssembly().GetName().Name + "." + MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, "Exception raised while loading PST Profile", ex);
                return false;
            }
            // Reached after a passed configuration check with no exception. This also happens when
            // the graph had no chart items and nothing was changed.
            return true;
        }

        /// <summary>
        /// Method for changing EFS Curve datapoints as per build in Efs curve time
        /// Used to set graph according to data points 
        /// </summary>

        private bool SetEFSCurveAsPerTime(bool IsReferenceEFSCurve, int CurveIdToLoad = 0)
        {
            // This flag starts true. Every failed read, type check or size check clears it, and so
            // does the catch, so the return value tells whether both curve parts were decoded.
            bool isEFSCurveDataPointsRead = true;
            try
            {
                string GraphName = string.Empty;
                string GraphLayoutName = string.Empty;
                string InformationTableName = string.Empty;
                string DataPointTable1Name = string.Empty;
                string DataPointTable2Name = string.Empty;
                object EFSCurveDataPoints_part2 = null;
                object EFSCurveDataPoints_part1 = null;
                bool IsCloseToOpen = true;
                // Format used to parse the timestamp assembled from the part 2 bytes.
                string format = "MM/dd/yyyy HH:mm:ss";
                // _WidgetController is refreshed from the widget hosted in WidgetHolder. Content
                // that is not a WidgetControl throws into the catch.
                _WidgetController = (((this.WidgetHolder.Content as WidgetControl).Controller)) as WidgetController;
                //set graph name as per EFS Curve tab
                ConfigurationElement widgetDefination = this.Device.DeviceConfiguration.GetWidgetDefinition("EFSCurveWidget");
                // The reference curve uses fixed "Reference" parameter names and reference
                // layouts. Otherwise the parameter names carry CurveIdToLoad.
                if (IsReferenceEFSCurve == true)
                {
                    GraphName = "EFSCurveReferenceGraph";
                    GraphLayoutName = "EFSCurveReferenceGraphLayout";
                    InformationTableName = "EFSCurveReferenceInformationTableLayout";
                    DataPointTable1Name = "EFSCurveRefPart1DataPointsTableLayout";
                    DataPointTable2Name = "EFSCurveRefPart2DataPointsTableLayout";
                }
                else
                {
                    GraphName = "EFSCurveGraph";
                    GraphLayoutName = "EFSCurveGraphLayout";
                    InformationTableName = "EFSCurveInformationTableLayout";
                    DataPointTable1Name = "EFSCurvePart1DataPointsTableLayout";
                    DataPointTable2Name = "EFSCurvePart2DataPointsTableLayout";
                }

                StatusCode part1Status = StatusCode.Bad;
                StatusCode part2Status = StatusCode.Bad;
                int maxXAxisValue = 0;
                // Keys are sample positions from 0 to 100 and values are the decoded samples. Part
                // 1 fills the first dictionary and part 2 the second.
                Dictionary<int, float> pressureCurveDataDictionary = new Dictionary<int, float>();
                Dictionary<int, float> backPressureCurveDataDictionary = new Dictionary<int, float>();
                //Step-1. Get Curve data if it is retrived.
                if (IsReferenceEFSCurve == false)
                {
                    part1Status = Device.Read("VA_XTERS232EFS_Part1_Curve_" + CurveIdToLoad.ToString(), out EFSCurveDataPoints_part1);
                    // The calling thread blocks for one second between the two part reads, so each
                    // call takes at least that long.
                    Thread.Sleep(1000);

                    part2Status = Device.Read("VA_XTERS232EFS_Part2_Curve_" + CurveIdToLoad.ToString(), out EFSCurveDataPoints_part2);
                }
                else
                {
                    part1Status = Device.Read("VA_XTERS232EFS_Part1_Curve_Reference", out EFSCurveDataPoints_part1);
                    Thread.Sleep(1000);
                    part2Status = Device.Read("VA_XTERS232EFS_Part2_Curve_Reference", out EFSCurveDataPoints_part2);
                }
                // Decoding needs both reads good, part 2 as a byte array, and both parts exactly
                // 128 bytes. Any other outcome returns false without touching the graph.
                if (StatusCode.IsGood(part1Status) && StatusCode.IsGood(part2Status))
                {
                    //Step-2. Set Curve Datapoints to Graph              

                    #region SetCurveDataPointToGraph
                    if (EFSCurveDataPoints_part2 is byte[])
                    {
                        byte[] EFSCurveValue_part2 = EFSCurveDataPoints_part2 as byte[];
                        byte[] EFSCurveValue_part1 = EFSCurveDataPoints_part1 as byte[];

                        if (EFSCurveValue_part2.Count<byte>() == 128 && EFSCurveValue_part1.Count<byte>() == 128)
                        {
                            int index = 0;
                            // Each sample is two bytes with the first byte high: bytes 0x01 and
                            // 0x2C become the hex text "012C" and then 300. Part 1 keeps pairs
                            // starting at offsets 0 to 100, which map to keys 0 to 50.
                            for (int i = 0; i < EFSCurveValue_part1.Count<byte>(); i = i + 2)
                            {
                                int intValue = int.Parse(BitConverter.ToString(new byte[] { EFSCurveValue_part1[i], EFSCurveValue_part1[i + 1] }).Replace("-", string.Empty), System.Globalization.NumberStyles.HexNumber);
                                // A zero sample is skipped, but index still advances. Keys
                                // therefore stay tied to positions, with gaps where the device
                                // reported 0.
                                if (intValue != 0 && i < 101)
                                {
                                    if (pressureCurveDataDictionary.ContainsKey(index))
                                    {
                                        pressureCurveDataDictionary[index] = intValue;
                                    }
                                    else
                                    {
                                        pressureCurveDataDictionary.Add(index, (float)intValue);
                                    }
                                }
                                index++;
                            }

                            // Part 2 keys continue at 51, and offsets 0 to 98 map to keys 51 to
                            // 100. Bytes from offset 100 onward hold the metadata read below.
                            index = 51;
                            for (int i = 0; i < EFSCurveValue_part2.Count<byte>(); i = i + 2)
                            {
                                int intValue = int.Parse(BitConverter.ToString(new byte[] { EFSCurveValue_part2[i], EFSCurveValue_part2[i + 1] }).Replace("-", string.Empty), System.Globalization.NumberStyles.HexNumber);
                                if (intValue != 0 && i < 100)
                                {
                                    if (backPressureCurveDataDictionary.ContainsKey(index))
                                    {
                                        backPressureCurveDataDictionary[index] = intValue;
                                    }
                                    else
                                    {
                                        backPressureCurveDataDictionary.Add(index, (float)intValue);
                                    }
                                }
                                index++;
                            }
                            //Step-3. update PST info if graph data is available                 
                            string pstMinuteValue = EFSCurveValue_part2[100].ToString("X").PadLeft(2, '0');
                            string pstMonthValue = EFSCurveValue_part2[101].ToString("X").PadLeft(2, '0');
                            int pstYearValue = 0;
                            Int32.TryParse(EFSCurveValue_part2[102].ToString("X"), out pstYearValue);
                            string pstFullYearValue = Convert.ToString(2000 + pstYearValue);
                            string pstSecondValue = EFSCurveValue_part2[103].ToString("X").PadLeft(2, '0');
                            string pstHourValue = EFSCurveValue_part2[104].ToString("X").PadLeft(2, '0');
                            string pstDayValue = EFSCurveValue_part2[105].ToString("X").PadLeft(2, '0');

                            DateTime pstDateTime;
                            // The string is built in MM/dd/yyyy HH:mm:ss order, whatever the
                            // variable names say. Byte 101 fills the month, byte 100 the day, byte
                            // 102 the years past 2000, byte 105 the hour, byte 104 the minute and
                            // byte 103 the second. A year byte whose hex text is not all digits
                            // leaves the offset at 0.
                            if (DateTime.TryParseExact(pstMonthValue + '/' + pstMinuteValue + '/' + pstFullYearValue + " " + pstDayValue + ':' + pstHourValue + ':' + pstSecondValue, format, CultureInfo.InvariantCulture, DateTimeStyles.None, out pstDateTime))
                            {
                                Application.Current.Properties["SelectedCurveDateTime"] = pstDateTime;
                            }
                            else
                            {
                                // Readers of SelectedCurveDateTime get either a DateTime or an
                                // empty string.
                                Application.Current.Properties["SelectedCurveDateTime"] = string.Empty;
                            }

                            // Byte 112 equal to 1 sets IsCloseToOpen; any other value clears it.
                            if (Convert.ToString(EFSCurveValue_part2[112]) == "1")
                            {
                                IsCloseToOpen = true;
                            }
                            else
                            {
                                IsCloseToOpen = false;
                            }

                            // Step-4. Set min max axis values of pressure in graph as per minimum and maximum dots of array
                            float maxPressureDetails = (pressureCurveDataDictionary.Count > 0) ? pressureCurveDataDictionary.Values.Max() : 0;
                            float maxPressureBackCurveDetails = (backPressureCurveDataDictionary.Count > 0) ? backPressureCurveDataDictionary.Values.Max() : 0;
                            maxXAxisValue = maxPressureDetails > maxPressureBackCurveDetails ? (int)maxPressureDetails : (int)maxPressureBackCurveDetails;
                            if (maxXAxisValue > 50)
                            {
                                if (maxXAxisValue % 10 != 0)
                                {
                                    maxXAxisValue = 10 * ((maxXAxisValue + 9) / 10);
                                }
                                maxXAxisValue = maxXAxisValue / 10;
                            }
                            else
                            {
                                maxXAxisValue = 50;
                            }
                        }
                        else
                        {
                            isEFSCurveDataPointsRead = false;
                        }
                    }
                    else
                    {
                        isEFSCurveDataPointsRead = false;
                    }
                    #endregion
                }
                else
                {
                    isEFSCurveDataPointsRead = false;
                }
                if (isEFSCurveDataPointsRead)
                {
                    // The counts include only non-zero samples, so two fully populated parts give
                    // 101. Tick space is the maximum divided by 90, rounded up, so 35 and 50 both
                    // give 1.
                    Application.Current.Properties["PSTTotalDataPointCount"] = pressureCurveDataDictionary.Count() + backPressureCurveDataDictionary.Count();
                    Application.Current.Properties["PSTAxisTickSpace"] = Convert.ToInt32(Math.Ceiling(maxXAxisValue / (float)90d));
                    Application.Current.Properties["PSTAxisMinorTicksPerMajor"] = 10;
                    Application.Current.Properties["PSTXAxisMinValue"] = 0;
                    Application.Current.Properties["PSTXAxisMaxValue"] = maxXAxisValue;
                    Application.Current.Properties["PSTCurvePart1DataPointCount"] = pressureCurveDataDictionary.Count();
                    Application.Current.Properties["PSTCurvePart2DataPointCount"] = backPressureCurveDataDictionary.Count();
                    if (string.IsNullOrEmpty(GraphLayoutName) == false
                        && string.IsNullOrEmpty(DataPointTable1Name) == false
                        && string.IsNullOrEmpty(DataPointTable2Name) == false)
                    {

                        _GraphControl = this._WidgetController.GetControl(GraphLayoutName) as VAStaticGraphControl;
                        // ReInitializeGraphControl runs after _GraphControl is fetched and before
                        // its ChartItems are checked.
                        ReInitializeGraphControl(widgetDefination, GraphName);
                        _InformationTable = this._WidgetController.GetControl(InformationTableName) as TableLayoutControl;//for reference and current curve - both log gets updated
                        // With no chart items, the tables and graph are left untouched, yet the
                        // method still returns true.
                        if (_GraphControl.ChartItems.Count > 0)
                        {
                            if (IsReferenceEFSCurve == false)
                            {
                                // Only a numbered curve rebinds the bindable items and the first
                                // widget subscription to CurveIdToLoad. The reference curve keeps
                                // its configured bindings.
                                UpdateBindableCollection("EFSCurveWidget", CurveIdToLoad, _WidgetController.BindableItemCollection);
                                UpdateSubscriptionItems("EFSCurveWidget", CurveIdToLoad, _WidgetController.WidgetSubscriptions[0].GetItems());
                            }
                            // _DataPointsTable is reused for both tables, so after these calls it
                            // refers to the part 2 table.
                            this._DataPointsTable = this._WidgetController.GetControl(DataPointTable1Name) as TableLayoutControl;
                            ManageEFSCurveDataPointTable(_DataPointsTable, IsReferenceEFSCurve, pressureCurveDataDictionary, true, CurveIdToLoad, IsCloseToOpen);

                            this._DataPointsTable = this._WidgetController.GetControl(DataPointTable2Name) as TableLayoutControl;
                            ManageEFSCurveDataPointTable(_DataPointsTable, IsReferenceEFSCurve, backPressureCurveDataDictionary, false, CurveIdToLoad, IsCloseToOpen);
                            if (IsReferenceEFSCurve == false)
                            {
                                //update latest and saved log
                                ManageInformationTabData("EFSCurveWidget", _InformationTable, CurveIdToLoad);
                            }
                            // Graph points are filled last, after both tables, from both
                            // dictionaries and the direction flag.
                            ManageGraphDataPoints("EFSCurveWidget", _GraphControl, IsReferenceEFSCurve, IsCloseToOpen, CurveIdToLoad, pressureCurveDataDictionary, backPressureCurveDataDictionary);
                            _GraphControl.UpdateLayout();
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Log.ErrorException(Thread.CurrentThread.ManagedThreadId, Assembly.GetExecutingAssembly().GetName().Name + "." + MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name,
                    "SetGraphAsPerTime() :: Exception raised while loading PST Profile", ex);
                isEFSCurveDataPointsRead = false;
            }
            return isEFSCurveDataPointsRead;
        }

        /// <summary>
        /// Method written to update datapoints value ;Same method has been used for both for Reference and Current curve (dynamically)
        /// </summary>

        private void ManageEFSCurveDataPointTable(TableLayoutControl DataPointTable, bool IsReferenceEFSCurve, Dictionary<int, float> DataPointDictionary, bool isPart1Table, int CurveIdToLoad, bool IsCloseToOpen)
        {
            // CurveName stays empty for a reference curve, whose header keeps its configured text.
            string CurveName = string.Empty;
            // Clearing and re-initialising happen before the try. A null DataPointTable, or a
            // failure here, therefore reaches the caller's handler rather than the catch below.
            DataPointTable.Columns.Clear();
            DataPointTable.TableRows.Clear();
            DataPointTable.Initialize();
            // Part marker inserted into the renamed parameter names below.
            string isPartTable = isPart1Table == true ? "Part1_" : "Part2_";
            List<ObservableCollection<UIElement>> RemovableRows = new List<ObservableCollection<UIElement>>();
            try
            {
                if (IsReferenceEFSCurve == false && DataPointTable != null && DataPointTable.ControlList.Count > 0)
                {
                    if (isPart1Table)
                    {
                        // The header is a resource string formatted with CurveIdToLoad. It is
                        // written to the first control and the first column header, both cast to
                        // VAStaticTextBlock.
                        CurveName = string.Format(Device.ResourceProvider.GetString("res_DataPointColumnHeaderPart1"), CurveIdToLoad);
                    }
                    else
                    {
                        CurveName = string.Format(Device.ResourceProvider.GetString("res_DataPointColumnHeaderPart2"), CurveIdToLoad);
                    }
                    (DataPointTable.ControlList[0] as VAStaticTextBlock).LabelText = CurveName;
                    (DataPointTable.ControlList[0] as VAStaticTextBlock).txtLabel.Text = CurveName;
                    (DataPointTable.Columns[0].Header as VAStaticTextBlock).txtLabel.Text = CurveName;
                }

                // Works on a copy of TableRows. Rows are removed from the copy, and the copy
                // becomes the new ItemsSource.
                List<ObservableCollection<UIElement>> LastCloseCurveDataPoints = new List<ObservableCollection<UIElement>>(DataPointTable.TableRows);
                foreach (ObservableCollection<UIElement> item in LastCloseCurveDataPoints)
                {
                    // Only rows whose second cell is a value control with a defined data item are
                    // examined. Any other row is kept unchanged, and every row must have at least
                    // two cells.
                    if (item[1] is VAValueTextControl && item[1] is VAValueTextControl && (item[1] as VAValueTextControl).DataItem != null && ((item[1] as VAValueTextControl).DataItem).Definition != null)
                    {
                        // The position is the digits right before "Percent" in the definition
                        // name. In "VA_EFSCurve3Part1_45Percent" the leftmost match is
                        // "45Percent", which gives 45.
                        Match match = Regex.Match(((item[1] as VAValueTextControl).DataItem).Definition.Name, "(\\d+)Percent");
                        int dataPointValue;
                        if (match.Success && Int32.TryParse(match.Groups[1].Value, out dataPointValue))
                        {
                            // A row survives only if the dictionary holds a non-zero sample at its
                            // position. Part 1 keys are 0 to 50 and part 2 keys 51 to 100, so each
                            // table keeps only rows in its own range.
                            if (DataPointDictionary.ContainsKey(dataPointValue))
                            {
                                if (IsReferenceEFSCurve == false)
                                {
                                    //This will work for both close to open and open to close
                                    (((item[1] as VAValueTextControl).DataItem).Definition as ConfigurationElement).Name = "VA_EFSCurve" + CurveIdToLoad.ToString() + isPartTable + dataPointValue.ToString() + "Percent";
                                }
                                // Rows of both numbered and reference curves register for value
                                // changes. Reference rows keep their configured names.
                                _WidgetController.RegisterDeviceValueChangedEvent((item[1] as VAValueTextControl).DataItem);
                                if ((item[0] is VAStaticTextBlock && item[0] is VAStaticTextBlock))
                                {
                                    // The label resource key is built from the position, for
                                    // example "res_EFSCurveAt45Percent".
                                    string displayString = Device.ResourceProvider.GetString("res_EFSCurveAt" + dataPointValue.ToString() + "Percent");
                                    (item[0] as VAStaticTextBlock).txtLabel.Text = displayString;
                                    (item[0] as VAStaticTextBlock).LabelText = displayString;
                                }
                            }
                            else
                            {
                                //remove datapoints which are not used inside chart plot.
                                RemovableRows.Add(item);
                            }
                        }
                    }
                }
                // Rows are removed after the loop, because a List cannot change while foreach is
                // enumerating it.
                foreach (ObservableCollection<UIElement> item in RemovableRows)
                {
                    LastCloseCurveDataPoints.Remove(item);
                }
                // Clearing ItemsSource first makes the table drop the old rows before it binds the
                // pruned copy.
                DataPointTable.ItemsSource = null;
                DataPointTable.ItemsSource = LastCloseCurveDataPoints;
                DataPointTable.UpdateLayout();
            }
            catch (Exception ex)
            {
                // Errors are logged and swallowed, and the table keeps whatever state it reached,
                // including the rows cleared before the try.
                Log.ErrorException(Thread.CurrentThread.ManagedThreadId, Assembly.GetExecutingAssembly().GetName().Name + "." + MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, "ManageBindableCollection() :: Exception raised while loading PST Profile", ex);
            }
        }
        #endregion
        #endregion
    }
}
