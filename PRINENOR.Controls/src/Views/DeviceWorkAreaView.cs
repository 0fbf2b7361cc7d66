/*
 * Loads one stored partial-stroke curve, or the reference curve, from the connected device and
 * shows it in the widget held by WidgetHolder. SetGraphAsPerTime picks the read path from the
 * device protocol: Modbus, HART, or otherwise the XTERS232 items. Each path decodes the two curve
 * parts into dictionaries keyed by sample position and reads the curve's direction flag and saved
 * time. It then sizes the X axis and writes these values to Application.Current.Properties before
 * refilling the graph and tables. GetTimeEllapsedValue decodes HART 4-byte floats.
 * UpdateBindableCollection and UpdateSubscriptionItems rename curve items to the chosen curve ID,
 * using the _WidgetController that SetGraphAsPerTime sets first.
 */
using DPI.Common;
using DPI.Configuration;
using DPI.Controls;
using DPI.Data;
using DPI.Network;
using DPI.UI;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Xml.Linq;
using PRINENOR.FF980FL.Adapters;
using PRINENOR.Framework.Client;
using PRINENOR.HART.HART275;
using XTERS = PRINENOR.XTERS.IS;
using ItemCollection = DPI.Data.ItemCollection;

namespace PRINENOR.Controls.Views
{

    /// <summary>
    /// CodeBehind class for the DeviceWorkAreaView
    /// </summary>
    public partial class DeviceWorkAreaView : UserControl
    {
        #region Private Methods

        /// <summary>
        /// SetGraphAsPerTime method to Set Graph as per Curve time and on the basis of protocol
        /// </summary>
        ///  <param name="IsReferencePSTProfile"> IsReferencePSTProfile</param>
        ///  <param name="CurveIdToLoad"> CurveIdToLoad</param> 
        /// <returns>bool value based on the success and failure of Set Graph</returns>
        private bool SetGraphAsPerTime(bool IsReferencePSTProfile, int CurveIdToLoad = 0)
        {

            // Starts as true; each protocol branch sets it to false when a read status or response
            // check fails, and the catch block sets it to false on any exception.
            bool retResult = true;
            try
            {
                // Both branches of the IsReferencePSTProfile test fill these names; the reference
                // names lead to the "Ref" layouts and the selected-curve names to the plain
                // layouts in the same widget.
                string currentPSTCurveControlName = string.Empty, widgetGraphControlScreenElementName = string.Empty,
                    InformationTableControlLayoutScreenElementName = string.Empty,
                    Part1DataPointsTableControlLayoutScreenElementName = string.Empty,
                    Part2DataPointsTableControlLayoutScreenElementName = string.Empty;

                object part2CurveResponse = null;
                object part1CurveResponse = null;

                // Stays true when the direction item is missing from the Modbus or HART results,
                // so a missing flag is treated the same as a value of "1".
                bool resultDirection = true;
                // Used only by the XTERS232 path, and uses a 24-hour "HH". The Modbus and HART
                // paths parse a separate 12-hour pattern with an AM/PM designator.
                string timeFormat = "MM/dd/yyyy HH:mm:ss";
                // Stored in a field rather than a local because UpdateSubscriptionItems uses
                // _WidgetController to unsubscribe and resubscribe items. This assignment must run
                // before that call.
                _WidgetController = (this.WidgetHolder.Content as WidgetControl).Controller as WidgetController;
                // Fetched before the protocol branches and used only later, when
                // ReInitializeGraphControl rebuilds the graph named by currentPSTCurveControlName.
                ConfigurationElement PSTCurveWidgetConfiguraction = Device.DeviceConfiguration.GetWidgetDefinition("PSTCurveWidget");

                // The reference profile uses fixed item and control names; otherwise CurveIdToLoad
                // (default 0) is built into every item name below.
                if (IsReferencePSTProfile)
                {
                    // Setting Default Reference Curve Screen Element Names
                    currentPSTCurveControlName = "PSTCurveReferenceGraph";
                    widgetGraphControlScreenElementName = "PSTCurveReferenceGraphLayout";
                    InformationTableControlLayoutScreenElementName = "PSTCurveReferenceInformationTableLayout";
                    Part1DataPointsTableControlLayoutScreenElementName = "PSTCurveRefPart1DataPointsTableLayout";
                    Part2DataPointsTableControlLayoutScreenElementName = "PSTCurveRefPart2DataPointsTableLayout";
                }
                else
                {
                    // Setting Selected Curve Screen Element Names
                    currentPSTCurveControlName = "PSTCurveGraph";
                    widgetGraphControlScreenElementName = "PSTCurveGraphLayout";
                    InformationTableControlLayoutScreenElementName = "PSTCurveInformationTableLayout";
                    Part1DataPointsTableControlLayoutScreenElementName = "PSTCurvePart1DataPointsTableLayout";
                    Part2DataPointsTableControlLayoutScreenElementName = "PSTCurvePart2DataPointsTableLayout";
                }

                // In the XTERS232 path readResult3 holds the Part2 curve read, so readResult2
                // stays Bad there and is never tested on that path.
                StatusCode readResult1 = StatusCode.Bad, readResult2 = StatusCode.Bad, readResult3 = StatusCode.Bad;
                // Stays 0 when any branch fails, but its value is written to the properties only
                // when retResult is still true.
                int xAxisMax = 0;
                // Keys are sample positions, not counters of stored values. A sample whose value
                // is filtered out leaves a gap in the keys, so Count can be lower than the highest
                // key plus one.
                Dictionary<int, float> dicDataPointValues_Part1 = new Dictionary<int, float>();
                Dictionary<int, float> dicDataPointValues_Part2 = new Dictionary<int, float>();

                // string.Equals compares ordinally and is case-sensitive, so a ProtocolType of
                // "modbus" or any value other than "Modbus" or "HART" falls through to the
                // XTERS232 path.
                if (Device.Identity.ProtocolType.Equals("Modbus"))
                {

                    #region MODBUS PST
                    // Each of the three reads below builds a new ItemCollection, so every
                    // Device.Read call gets only the items meant for it.
                    ItemCollection responseItemCollection = new ItemCollection();
                    if (IsReferencePSTProfile)
                    {
                        // Only transaction 0 is requested on Modbus, while the HART path requests
                        // transactions 0 to 2 for each part.
                        responseItemCollection.Add(new Item("VA_PSTCurvePart1_ReferenceTransaction" + 0.ToString()));
                    }
                    else
                    {
                        responseItemCollection.Add(new Item("VA_PSTCurve" + CurveIdToLoad.ToString() + "Part1_Transaction" + 0.ToString()));
                    }
                    ItemValueResultCollection part1Results;
                    DiagnosticInfoCollection part1Diagnostics;
                    // The three reads run one after the other on the calling thread. Part1, Part2
                    // and the curve info each get their own results and diagnostics.
                    readResult1 = Device.Read(new OperationContext(), responseItemCollection, out part1Results, out part1Diagnostics);

                    responseItemCollection = new ItemCollection();
                    if (IsReferencePSTProfile)
                    {
                        responseItemCollection.Add(new Item("VA_PSTCurvePart2_ReferenceTransaction" + 0.ToString()));
                    }
                    else
                    {
                        responseItemCollection.Add(new Item("VA_PSTCurve" + CurveIdToLoad.ToString() + "Part2_Transaction" + 0.ToString()));
                    }
                    ItemValueResultCollection part2Results;
                    DiagnosticInfoCollection part2Diagnostics;
                    readResult2 = Device.Read(new OperationContext(), responseItemCollection, out part2Results, out part2Diagnostics);

                    string directionParameterName = string.Empty;
                    string curveDateParameterName = string.Empty;
                    string curveTimeParameterName = string.Empty;

                    // The direction, date and time items all belong to Part2 and go into one read,
                    // so curveInfoResults is looked up by name instead of by position.
                    responseItemCollection = new ItemCollection();
                    if (IsReferencePSTProfile)
                    {
                        directionParameterName = "VA_PSTCurvePart2_ReferenceActuatorClosed";
                        curveDateParameterName = "VA_PSTCurvePart2_ReferenceDate";
                        curveTimeParameterName = "VA_PSTCurvePart2_ReferenceTime";
                    }
                    else
                    {
                        directionParameterName = "VA_PSTCurve" + CurveIdToLoad.ToString() + "Part2_ActuatorClosed";
                        curveDateParameterName = "VA_PSTCurve" + CurveIdToLoad.ToString() + "Part2_Date";
                        curveTimeParameterName = "VA_PSTCurve" + CurveIdToLoad.ToString() + "Part2_Time";
                    }
                    responseItemCollection.Add(new Item(directionParameterName));
                    responseItemCollection.Add(new Item(curveDateParameterName));
                    responseItemCollection.Add(new Item(curveTimeParameterName));

                    ItemValueResultCollection curveInfoResults;
                    DiagnosticInfoCollection curveInfoDiagnostics;
                    readResult3 = Device.Read(new OperationContext(), responseItemCollection, out curveInfoResults, out curveInfoDiagnostics);


                    // Each part's results must be non-empty and contain no null entry, because
                    // part1Results[0] and part2Results[0] are indexed directly below.
                    if (StatusCode.IsGood(readResult1) && StatusCode.IsGood(readResult2) &&
                        part1Results != null && part1Results.Count(valResult => valResult == null) == 0 && part1Results.Count > 0
                        && part2Results != null && part2Results.Count(valResult => valResult == null) == 0 && part2Results.Count > 0
                        && curveInfoResults != null)
                    {
                        // Finds the direction item by exact name; FirstOrDefault gives null when
                        // the device returned no result with that name.
                        ItemValueResult result = curveInfoResults.Where(item => item.Name.Equals(directionParameterName)).FirstOrDefault<ItemValueResult>();

                        if (result != null)
                        {
                            // Convert.ToString turns the value into text, so a numeric 1 or the
                            // string "1" both count as true; any other value, including null,
                            // counts as false.
                            if (Convert.ToString(result.Value) == "1")
                            {
                                resultDirection = true;
                            }
                            else
                            {
                                resultDirection = false;
                            }
                        }

                        // Only a placeholder for the out parameter. When parsing fails,
                        // SelectedCurveDateTime is left unchanged rather than set to the current
                        // time.
                        DateTime curveDateTime = DateTime.Now;
                        ItemValueResult curveDateResult = curveInfoResults.Where(item => item.Name.Equals(curveDateParameterName)).FirstOrDefault<ItemValueResult>();
                        ItemValueResult curveTimeResult = curveInfoResults.Where(item => item.Name.Equals(curveTimeParameterName)).FirstOrDefault<ItemValueResult>();

                        // Date and time are joined with a space and must match the 12-hour AM/PM
                        // pattern exactly under the invariant culture; for example "03/14/2021
                        // 02:05:09 PM".
                        if (curveDateResult != null && curveTimeResult != null
                            && DateTime.TryParseExact(Convert.ToString(curveDateResult.Value) + " " + Convert.ToString(curveTimeResult.Value),
"MM/dd/yyyy hh:mm:ss tt", System.Globalization.CultureInfo.InvariantCulture,
                                    System.Globalization.DateTimeStyles.None, out curveDateTime))
                        {
                            Application.Current.Properties["SelectedCurveDateTime"] = curveDateTime;
                        }

                        // Part2 is read from part2Results and Part1 from part1Results. Only the
                        // first item of each is used, because the Modbus reads request a single
                        // transaction each.
                        byte[] modbusResponseBuffer = part2Results[0].Value as byte[];
                        byte[] littleEndianSortedData_Part1Response = part1Results[0].Value as byte[];
                        // Counts two-byte samples, so it becomes the dictionary key: the pair at
                        // bytes 6 and 7 has key 3.
                        int loopVariable = 0;


                        // Walks the buffer two bytes at a time and reads bytes i and i + 1 for
                        // each sample.
                        for (int i = 0; i < littleEndianSortedData_Part1Response.Count(); i = i + 2)
                        {
                            int decimalValue;
                            // BitConverter.ToString gives "01-F4" for bytes 0x01 and 0xF4.
                            // Removing the dash and parsing as hex reads the first byte as the
                            // high byte: "01F4" gives 500. Two bytes always make four hex digits,
                            // so the parse succeeds for every pair.
                            if (Int32.TryParse(BitConverter.ToString(new[] { littleEndianSortedData_Part1Response[i], littleEndianSortedData_Part1Response[i + 1] }).Replace("-", string.Empty), System.Globalization.NumberStyles.HexNumber, System.Globalization.CultureInfo.CurrentCulture, out decimalValue))
                            {
                                // The raw value is in tenths: 500 becomes 50.0f.
                                float actualValue = decimalValue / 10.0f;
                                // Zero samples are not stored, but loopVariable still advances
                                // below, so later samples keep their positions.
                                if (actualValue > 0.0f)
                                {
                                    if (dicDataPointValues_Part1.ContainsKey(loopVariable))
                                    {
                                        dicDataPointValues_Part1[loopVariable] = actualValue;
                                    }
                                    else
                                    {
                                        dicDataPointValues_Part1.Add(loopVariable, actualValue);
                                    }
                                }
                                loopVariable = loopVariable + 1;
                            }
                        }
                        loopVariable = 0;
                        // Same decoding as Part1, applied to the Part2 buffer, with loopVariable
                        // reset to 0 so Part2 keys also start at 0.
                        for (int i = 0; i < modbusResponseBuffer.Count(); i = i + 2)
                        {
                            int decimalValue;
                            if (Int32.TryParse(BitConverter.ToString(new[] { modbusResponseBuffer[i], modbusResponseBuffer[i + 1] }).Replace("-", string.Empty), System.Globalization.NumberStyles.HexNumber, System.Globalization.CultureInfo.CurrentCulture, out decimalValue))
                            {
                                float actualValue = decimalValue / 10.0f;


                                if (actualValue > 0.0f)
                                {
                                    if (dicDataPointValues_Part2.ContainsKey(loopVariable))
                                    {
                                        dicDataPointValues_Part2[loopVariable] = actualValue;
                                    }
                                    else
                                    {
                                        dicDataPointValues_Part2.Add(loopVariable, actualValue);
                                    }
                                }
                                loopVariable = loopVariable + 1;

                            }
                        }

                        // An empty dictionary counts as a maximum of 0, so Max never runs on an
                        // empty sequence.
                        float part1Max = dicDataPointValues_Part1.Count > 0 ? dicDataPointValues_Part1.Values.Max() : 0.0f;
                        float part2Max = dicDataPointValues_Part2.Count > 0 ? dicDataPointValues_Part2.Values.Max() : 0.0f;
                        // The larger maximum is truncated to an int: 47.3 becomes 47.
                        xAxisMax = (part1Max > part2Max ? (int)part1Max : (int)part2Max);
                        // Axes at or below 30 use a fixed maximum of 30. Larger values are rounded
                        // up to the next multiple of ten: 47 becomes 50, while 60 stays 60.
                        if (xAxisMax > 30)
                        {
                            if (xAxisMax % 10 != 0)
                            {
                                xAxisMax = 10 * (int)Math.Ceiling(xAxisMax / 10.0);
                            }
                        }
                        else
                        {
                            xAxisMax = 30;                            
                        }
                    }
                    else
                    {
                        // A failed read status, or an empty or null-holding result, ends here; the
                        // graph and tables are then left as they were.
                        retResult = false;
                    }
                    #endregion
                }
                else if (Device.Identity.ProtocolType.Equals("HART"))
                {
                    #region HART PST

                    // Unlike Modbus, each HART part is requested as three transactions in one
                    // read.
                    ItemCollection responseItemCollection = new ItemCollection();

                    // Builds transaction names with suffixes 0, 1 and 2; the foreach loops below
                    // handle the results in the order they come back.
                    for (int repeatVariable = 0; repeatVariable < 3; repeatVariable++)
                    {
                        if (IsReferencePSTProfile)
                        {
                            responseItemCollection.Add(new Item("VA_PSTCurvePart1_ReferenceTransaction" + repeatVariable.ToString()));
                        }
                        else
                        {
                            responseItemCollection.Add(new Item("VA_PSTCurve" + CurveIdToLoad.ToString() + "Part1_Transaction" + repeatVariable.ToString()));
                        }
                    }
                    ItemValueResultCollection part1Results;
                    DiagnosticInfoCollection part1Diagnostics;
                    // Part1 transactions are read first, then Part2, then the curve info, each as
                    // its own Device.Read call.
                    readResult1 = Device.Read(new OperationContext(), responseItemCollection, out part1Results, out part1Diagnostics);


                    responseItemCollection = new ItemCollection();
                    for (int repeatVariable = 0; repeatVariable < 3; repeatVariable++)
                    {
                        if (IsReferencePSTProfile)
                        {
                            responseItemCollection.Add(new Item("VA_PSTCurvePart2_ReferenceTransaction" + repeatVariable.ToString()));
                        }
                        else
                        {
                            responseItemCollection.Add(new Item("VA_PSTCurve" + CurveIdToLoad.ToString() + "Part2_Transaction" + repeatVariable.ToString()));
                        }
                    }
                    ItemValueResultCollection part2Results;
                    DiagnosticInfoCollection part2Diagnostics;
                    readResult2 = Device.Read(new OperationContext(), responseItemCollection, out part2Results, out part2Diagnostics);
                    string directionParameterName = string.Empty;
                    string curveDateParameterName = string.Empty;
                    string curveTimeParameterName = string.Empty;

                    // The direction, date and time item names match the Modbus branch for the same
                    // profile and curve ID.
                    responseItemCollection = new ItemCollection();
                    if (IsReferencePSTProfile)
                    {
                        directionParameterName = "VA_PSTCurvePart2_ReferenceActuatorClosed";
                        curveDateParameterName = "VA_PSTCurvePart2_ReferenceDate";
                        curveTimeParameterName = "VA_PSTCurvePart2_ReferenceTime";
                    }
                    else
                    {
                        directionParameterName = "VA_PSTCurve" + CurveIdToLoad.ToString() + "Part2_ActuatorClosed";
                        curveDateParameterName = "VA_PSTCurve" + CurveIdToLoad.ToString() + "Part2_Date";
                        curveTimeParameterName = "VA_PSTCurve" + CurveIdToLoad.ToString() + "Part2_Time";
                    }
                    responseItemCollection.Add(new Item(directionParameterName));
                    responseItemCollection.Add(new Item(curveDateParameterName));
                    responseItemCollection.Add(new Item(curveTimeParameterName));

                    ItemValueResultCollection curveInfoResults;
                    DiagnosticInfoCollection curveInfoDiagnostics;
                    readResult3 = Device.Read(new OperationContext(), responseItemCollection, out curveInfoResults, out curveInfoDiagnostics);
                    // All three read statuses must be good here, and neither transaction result
                    // may contain a null entry. An empty result collection passes this test and
                    // simply yields no data points.
                    if (StatusCode.IsGood(readResult1) && StatusCode.IsGood(readResult2) && StatusCode.IsGood(readResult3)
                        && part1Results != null && part1Results.Count(valResult => valResult == null) == 0
                        && part2Results != null && part2Results.Count(valResult => valResult == null) == 0
                        && curveInfoResults != null)
                    {
                        ItemValueResult result = curveInfoResults.Where(item => item.Name.Equals(directionParameterName)).FirstOrDefault<ItemValueResult>();

                        if (result != null)
                        {
                            if (Convert.ToString(result.Value) == "1")
                            {
                                resultDirection = true;
                            }
                            else
                            {
                                resultDirection = false;
                            }
                        }

                        // As in the Modbus branch, a failed parse leaves SelectedCurveDateTime as
                        // it was.
                        DateTime curveDateTime = DateTime.Now;
                        ItemValueResult curveDateResult = curveInfoResults.Where(item => item.Name.Equals(curveDateParameterName)).FirstOrDefault<ItemValueResult>();
                        ItemValueResult curveTimeResult = curveInfoResults.Where(item => item.Name.Equals(curveTimeParameterName)).FirstOrDefault<ItemValueResult>();

                        if (curveDateResult != null && curveTimeResult != null
                            && DateTime.TryParseExact(Convert.ToString(curveDateResult.Value) + " " + Convert.ToString(curveTimeResult.Value), "MM/dd/yyyy hh:mm:ss tt",
                                    System.Globalization.CultureInfo.InvariantCulture,
                                   System.Globalization.DateTimeStyles.None, out curveDateTime))
                        {
                            Application.Current.Properties["SelectedCurveDateTime"] = curveDateTime;
                        }

                        // Shared by all three Part1 transactions, so the key keeps counting across
                        // them: with 40-byte transactions, the first float of transaction 1 has
                        // key 10.
                        int dataPointCount = 0;
                        // A transaction whose Value is not a byte array adds no samples and does
                        // not advance dataPointCount.
                        foreach (ItemValueResult part1Transaction in part1Results)
                        {

                            byte[] part1ContentResponse = part1Transaction.Value as byte[];
                            if (part1ContentResponse != null)
                            {
                                // Each sample is four bytes, read at offsets repeatVariable to
                                // repeatVariable + 3.
                                for (int repeatVariable = 0; repeatVariable < part1ContentResponse.Count(); repeatVariable = repeatVariable + 4)
                                {
                                    byte[] dataPointBitArray = new byte[] { part1ContentResponse[repeatVariable], part1ContentResponse[repeatVariable + 1], part1ContentResponse[repeatVariable + 2], part1ContentResponse[repeatVariable + 3] };
                                    // A new MemoryStream over the four bytes is passed for each
                                    // sample, since GetTimeEllapsedValue reads exactly four bytes
                                    // from the stream's current position.
                                    float decimalValue = GetTimeEllapsedValue(new MemoryStream(dataPointBitArray));

                                    // Only positive floats are stored. Zero, negative values and
                                    // NaN fail the test, but dataPointCount still advances.
                                    if (decimalValue > 0.0f)
                                    {
                                        if (dicDataPointValues_Part1.ContainsKey(dataPointCount))
                                        {
                                            dicDataPointValues_Part1.Add(dataPointCount, decimalValue);
                                        }
                                        else
                                        {
                                            dicDataPointValues_Part1[dataPointCount] = decimalValue;
                                        }
                                    }
                                    dataPointCount++;
                                }
                            }
                        }
                        // Part2 keys restart at 0, in step with the Part1 keys, and are decoded
                        // the same way.
                        dataPointCount = 0;
                        foreach (ItemValueResult part2Transaction in part2Results)
                        {

                            byte[] part2ContentResponse = part2Transaction.Value as byte[];

                            if (part2ContentResponse != null)
                            {
                                for (int j = 0; j < part2ContentResponse.Count(); j = j + 4)
                                {
                                    byte[] dataPointBitArray = new byte[] { part2ContentResponse[j], part2ContentResponse[j + 1], part2ContentResponse[j + 2], part2ContentResponse[j + 3] };
                                    float decimalValue = GetTimeEllapsedValue(new MemoryStream(dataPointBitArray));

                                    if (decimalValue > 0.0f)
                                    {
                                        if (dicDataPointValues_Part2.ContainsKey(dataPointCount))
                                        {
                                            dicDataPointValues_Part2.Add(dataPointCount, decimalValue);
                                        }
                                        else
                                        {
                                            dicDataPointValues_Part2[dataPointCount] = decimalValue;
                                        }
                                    }
                                    dataPointCount++;
                                }
                            }
                        }
                        // The axis sizing matches the Modbus branch: an empty part counts as 0,
                        // and the result is at least 30 and otherwise a multiple of ten.
                        float part1Max = dicDataPointValues_Part1.Count > 0 ? dicDataPointValues_Part1.Values.Max() : 0.0f;
                        float part2Max = dicDataPointValues_Part2.Count > 0 ? dicDataPointValues_Part2.Values.Max() : 0.0f;
                        xAxisMax = (part1Max > part2Max ? (int)part1Max : (int)part2Max);
                        if (xAxisMax > 30)
                        {
                            if (xAxisMax % 10 != 0)
                            {
                                xAxisMax = 10 * (int)Math.Ceiling(xAxisMax / 10.0);
                            }
                        }
                        else
                        {
                            xAxisMax = 30;
                        }
                    }
                    else
                    {
                        retResult = false;
                    }

                    #endregion
                }
                else
                {
                    #region XTERS232 PST Profile
                    // XTERS232 reads each curve part as a single named item, with "Reference" or
                    // the curve ID as its suffix.
                    if (IsReferencePSTProfile)
                    {
                        readResult1 = Device.Read("VA_XTERS232PST_Part1_Curve_Reference", out part1CurveResponse);
                        // Blocks the calling thread for one second between the Part1 and Part2
                        // reads, so this path always takes at least a second.
                        Thread.Sleep(1000);
                        readResult3 = Device.Read("VA_XTERS232PST_Part2_Curve_Reference", out part2CurveResponse);
                    }
                    else
                    {
                        readResult1 = Device.Read("VA_XTERS232PST_Part1_Curve_" + CurveIdToLoad.ToString(), out part1CurveResponse);
                        Thread.Sleep(1000);
                        readResult3 = Device.Read("VA_XTERS232PST_Part2_Curve_" + CurveIdToLoad.ToString(), out part2CurveResponse);
                    }
                    if (StatusCode.IsGood(readResult1) && StatusCode.IsGood(readResult3))
                    {
                        // Only the Part2 response is type-checked. A non-byte[] Part1 makes
                        // part1CurveBuffer null and throws on Count, which the catch turns
                        // into false.
                        if (part2CurveResponse is byte[])
                        {

                            byte[] part2CurveBuffer = part2CurveResponse as byte[];
                            byte[] part1CurveBuffer = part1CurveResponse as byte[];

                            // Both buffers must be exactly 128 bytes, which is 64 two-byte pairs;
                            // any other length fails the load.
                            if (part2CurveBuffer.Count() == 128 && part1CurveBuffer.Count() == 128)
                            {
                                int pairCountPart1 = 0;
                                // Same two-byte, high-byte-first hex decoding as Modbus, but the
                                // value is stored as read, without dividing by ten.
                                for (int j = 0; j < part1CurveBuffer.Count(); j = j + 2)
                                {

                                    int actualValue = Int32.Parse(BitConverter.ToString(new[] { part1CurveBuffer[j], part1CurveBuffer[j + 1] }).Replace("-", string.Empty), System.Globalization.NumberStyles.HexNumber);
                                    // Keeps only pairs starting before byte offset 100, so at most
                                    // 50 samples per part. Bytes 100 and up of Part2 hold the
                                    // date, time and direction read below.
                                    if (actualValue != 0 && j < 100.0f)
                                    {
                                        if (dicDataPointValues_Part1.ContainsKey(pairCountPart1))
                                        {
                                            dicDataPointValues_Part1[pairCountPart1] = actualValue;
                                        }
                                        else
                                        {
                                            dicDataPointValues_Part1.Add(pairCountPart1, actualValue);
                                        }
                                    }
                                    // Advances for every pair, including the discarded zero and
                                    // trailing pairs, so keys match pair positions.
                                    pairCountPart1 = pairCountPart1 + 1;
                                }
                                // pairCountPart1 is reused as the Part2 position counter, starting
                                // again at 0.
                                pairCountPart1 = 0;
                                for (int i = 0; i < part2CurveBuffer.Count(); i = i + 2)
                                {

                                    int actualValue = Int32.Parse(BitConverter.ToString(new[] { part2CurveBuffer[i], part2CurveBuffer[i + 1] }).Replace("-", string.Empty), System.Globalization.NumberStyles.HexNumber);
                                    if (actualValue != 0 && i < 100.0f)
                                    {
                                        if (dicDataPointValues_Part2.ContainsKey(pairCountPart1))
                                        {
                                            dicDataPointValues_Part2[pairCountPart1] = actualValue;
                                        }
                                        else
                                        {
                                            dicDataPointValues_Part2.Add(pairCountPart1, actualValue);
                                        }
                                    }
                                    pairCountPart1 = pairCountPart1 + 1;
                                }

                                // Each byte is formatted as two hex digits and used directly as
                                // decimal digits, so a byte 0x12 gives "12".
                                string receivedMonth = part2CurveBuffer[100].ToString("X").PadLeft(2, '0');//month
                                string receivedDay = part2CurveBuffer[101].ToString("X").PadLeft(2, '0');  //day
                                int yearPart = 00;
                                // The year byte's hex text is parsed as decimal: 0x15 gives 15.
                                // Hex digits A to F make TryParse fail, which sets yearPart to 0.
                                Int32.TryParse(part2CurveBuffer[102].ToString("X"), out yearPart);
                                // Adds 2000, so only two-digit years from this century can be
                                // shown.
                                string receivedYear = Convert.ToString(2000 + yearPart);
                                string receivedSecUnit = part2CurveBuffer[103].ToString("X").PadLeft(2, '0');
                                string receivedMinutes = part2CurveBuffer[104].ToString("X").PadLeft(2, '0');
                                string receivedHour = part2CurveBuffer[105].ToString("X").PadLeft(2, '0');


                                // Filled by TryParseExact with timeFormat, which expects two-digit
                                // month, day and 24-hour fields and a four-digit year.
                                DateTime curveSavedTimeInfo = new DateTime();
                                // Byte 101 holds the month and byte 100 the day, as DeviceWorkAreaView.8
                                // reads them, so receivedDay and receivedMonth (named the other way
                                // round) give month/day/year for "MM/dd/yyyy".
                                if (DateTime.TryParseExact(receivedDay + "/" + receivedMonth + "/" + receivedYear + " " + receivedHour + ":" + receivedMinutes
                                + ":" + receivedSecUnit, timeFormat, System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.None, out curveSavedTimeInfo))
                                {
                                    Application.Current.Properties["SelectedCurveDateTime"] = curveSavedTimeInfo;
                                }
                                else
                                {
                                    // On a failed parse this property holds a string, not a
                                    // DateTime, so anything reading it must handle both types.
                                    Application.Current.Properties["SelectedCurveDateTime"] = string.Empty;
                                }
                                // Byte 113 of Part2 is the direction flag; only the value 1 means
                                // true.
                                if (Convert.ToString(part2CurveBuffer[113]) == "1")
                                {
                                    resultDirection = true;
                                }
                                else
                                {
                                    resultDirection = false;
                                }


                                // The axis length comes from bytes 2 and 3 of Part2, read high
                                // byte first, and not from the decoded samples.
                                xAxisMax = Int32.Parse(BitConverter.ToString(new[] { part2CurveBuffer[2], part2CurveBuffer[3] }).Replace("-", string.Empty), System.Globalization.NumberStyles.HexNumber);

                                // Worked example: 347 is above 300, is rounded up to 350, and
                                // becomes 35 after the division below. Any raw value of 300 or
                                // less gives 30.
                                if (xAxisMax > 300)
                                {
                                    if (xAxisMax % 10 != 0)
                                    {
                                        xAxisMax = 10 * (int)Math.Ceiling(xAxisMax / 10.0);
                                    }
                                    // After the rounding above the division is exact, giving the
                                    // same kind of range the Modbus and HART paths produce.
                                    xAxisMax = (int)((float)xAxisMax / 10.0);
                                }
                                else
                                {

                                    // Matches the 30 minimum used by the other protocols.
                                    xAxisMax = 30;
                                }
                            }
                            else
                            {
                                retResult = false;
                            }
                        }
                        else
                        {
                            retResult = false;
                        }
                    }
                    else
                    {
                        retResult = false;
                    }
                    #endregion
                }

                if (retResult)
                {
                    

                    // These values are written only after a successful decode and before the graph
                    // is rebuilt. They are shared application-wide, so a later load overwrites
                    // them.
                    Application.Current.Properties["PSTTotalDataPointCount"] = dicDataPointValues_Part1.Count() + dicDataPointValues_Part2.Count();
                    // One tick per 90 axis units, rounded up: 30 gives 1 and 200 gives 3. The
                    // minimum is 1 because xAxisMax is at least 30 here.
                    Application.Current.Properties["PSTAxisTickSpace"] = Convert.ToInt32(Math.Ceiling(xAxisMax / 90.0));
                    Application.Current.Properties["PSTAxisMinorTicksPerMajor"] = 10;
                    Application.Current.Properties["PSTXAxisMinValue"] = 0;
                    // Adds ten units of headroom, so an axis of 50 ends at 60.
                    Application.Current.Properties["PSTXAxisMaxValue"] = xAxisMax + 10;
                    Application.Current.Properties["PSTCurvePart1DataPointCount"] = dicDataPointValues_Part1.Count();
                    Application.Current.Properties["PSTCurvePart2DataPointCount"] = dicDataPointValues_Part2.Count();

                    // Both name branches set all three layout names, so this test only guards the
                    // calls against empty names.
                    if (!string.IsNullOrEmpty(widgetGraphControlScreenElementName) && !string.IsNullOrEmpty(Part1DataPointsTableControlLayoutScreenElementName) && !string.IsNullOrEmpty(Part2DataPointsTableControlLayoutScreenElementName))
                    {
                        // The graph control is looked up again on every load, and
                        // ReInitializeGraphControl runs before the information table is fetched or
                        // any data is filled in.
                        _GraphControl = _WidgetController.GetControl(widgetGraphControlScreenElementName) as VAStaticGraphControl;
                        ReInitializeGraphControl(PSTCurveWidgetConfiguraction, currentPSTCurveControlName);

                        _InformationTable = _WidgetController.GetControl(InformationTableControlLayoutScreenElementName) as TableLayoutControl;

                        // If the rebuilt graph has no chart items, tables and data are not filled
                        // in, yet the method still returns true.
                        if (_GraphControl.ChartItems.Count > 0)
                        {
                            // For a selected curve, the bound items and subscriptions are renamed
                            // to CurveIdToLoad before the tables are filled, so later updates use
                            // that curve's items.
                            if (!IsReferencePSTProfile)
                            {
                                UpdateBindableCollection("PSTCurveWidget", CurveIdToLoad, _WidgetController.BindableItemCollection);
                                // Only the first widget subscription is renamed.
                                UpdateSubscriptionItems("PSTCurveWidget", CurveIdToLoad, _WidgetController.WidgetSubscriptions[0].GetItems());
                            }

                            // _DataPointsTable is reused: it holds the Part1 table for this call
                            // and is then replaced by the Part2 table.
                            _DataPointsTable = _WidgetController.GetControl(Part1DataPointsTableControlLayoutScreenElementName) as TableLayoutControl;
                            ManageDataPointTablePart1(_DataPointsTable, IsReferencePSTProfile, dicDataPointValues_Part1, CurveIdToLoad, resultDirection);

                            _DataPointsTable = _WidgetController.GetControl(Part2DataPointsTableControlLayoutScreenElementName) as TableLayoutControl;
                            ManageDataPointTablePart2(_DataPointsTable, IsReferencePSTProfile, dicDataPointValues_Part2, CurveIdToLoad, resultDirection);

                            // The information table is filled only for a selected curve; the
                            // reference profile leaves it as it is.
                            if (!IsReferencePSTProfile)
                            {
                                ManageInformationTabData("PSTCurveWidget", _InformationTable, CurveIdToLoad);
                            }


                            // The graph gets both parts and the direction flag last, after the
                            // tables, and UpdateLayout then asks WPF to lay the control out again.
                            ManageGraphDataPoints("PSTCurveWidget", _GraphControl, IsReferencePSTProfile, resultDirection, CurveIdToLoad, dicDataPointValues_Part1, dicDataPointValues_Part2);
                            _GraphControl.UpdateLayout();
                        }
                    }
                }
                

            }
            catch (Exception exception)
            {
                // Any exception in the reads, decoding or UI updates is logged with the assembly,
                // type and method name and turns into a false result. Properties and controls
                // changed before the exception stay changed.
                DPI.Log.ErrorException(Thread.CurrentThread.ManagedThreadId, Assembly.GetExecutingAssembly().GetName().Name + "." + MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, "SetGraphAsPerTime() :: Exception raised while loading PST Profile", exception);
                retResult = false;
            }
            return retResult;
        }

        /// <summary>
        /// Reads four bytes from the stream's current position and returns them as a float. The
        /// table entry decides which slot in the result array each byte lands in, and
        /// BitConverter.ToSingle then reads that array in the machine's byte order.
        /// </summary>
        private float GetTimeEllapsedValue(MemoryStream messageStream)
        {

            // Each entry packs four one-byte destination indexes, lowest byte first, one for each
            // successive byte read from the stream.
            uint[] ConvertToFloatMask = new uint[]
            { 
                0x00010203, 
                0x02030001, 
                0x01000302, 
                0x03020100 
            };

            // Fixed at 0, so only the first table entry is ever selected.
            int floatArrangetypeV8 = 0;

            byte[] bytes = new byte[4];

            // With 0x00010203 the shifts below give slots 3, 2, 1 and 0 for the first to fourth
            // bytes read.
            uint fourBytes = ConvertToFloatMask[floatArrangetypeV8];

            // ReadByte returns -1 once the stream is exhausted, and the cast turns that into 0xFF.
            // The HART callers pass exactly four bytes, so this case does not arise from them.
            bytes[fourBytes & 0xFF] = (byte)messageStream.ReadByte();
            bytes[(fourBytes >> 8) & 0xFF] = (byte)messageStream.ReadByte();
            bytes[(fourBytes >> 16) & 0xFF] = (byte)messageStream.ReadByte();
            bytes[fourBytes >> 24] = (byte)messageStream.ReadByte();

            // Reads the rearranged array from index 0 as a single-precision float.
            return BitConverter.ToSingle(bytes, 0);
        }

        /// <summary>
        /// UpdateBindableCollection method to update Bindable Collection for the device
        /// </summary>
        ///  <param name="widgetName">name of Widget</param>
        ///   <param name="CurveIdToLoad"> CurveIdToLoad</param> 
        ///   <param name="BindableCollection"> BindableCollection</param> 
        private void UpdateBindableCollection(string widgetName, int CurveIdToLoad, DataItemCollection BindableCollection)
        {
            // PST items are renamed to the "VA_PSTCurve" prefix, and any widget named
            // "EFSCurveWidget" uses "VA_EFSCurve".
            string curveCollectionName = "VA_PSTCurve";
            if (widgetName.Equals("EFSCurveWidget"))
            {
                curveCollectionName = "VA_EFSCurve";
            }

            foreach (DataItem item in BindableCollection)
            {
                
                // Items without a definition are skipped, and so are reference items, so the
                // reference curve's bindings keep their fixed names.
                if (item.Definition != null)
                {
                    if (item.Definition.Name.Contains("Curve") && !item.Definition.Name.Contains("Reference"))
                    {
                        // Cuts the name one character before its last underscore, which drops the
                        // part digit. For example, "VA_PSTCurve2Part1_Time" gives
                        // "VA_PSTCurve2Part". A name with no underscore, or one starting with an
                        // underscore, makes Substring throw.
                        string name = item.Name.Substring(0, item.Name.LastIndexOf("_") - 1);
                        if (item.Definition.Name.Contains(name))
                        {
                            // The new definition name is built from item.Name, not from the old
                            // definition name. With curve ID 5 the example becomes
                            // "VA_PSTCurve5Part1_Time".
                            item.Definition.Name = item.Name.Replace(name, curveCollectionName + CurveIdToLoad.ToString() + "Part");
                            // CurveID is updated along with the name, so the definition records
                            // which curve it now points to.
                            item.Definition.CurveID = CurveIdToLoad;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Renames each subscribed item to the chosen curve ID using the same prefix cut as
        /// UpdateBindableCollection, and re-subscribes it under the new name. It uses
        /// _WidgetController, so SetGraphAsPerTime must set that field first.
        /// </summary>
        private void UpdateSubscriptionItems(string widgetName, int CurveIdToLoad, ItemCollection SubscriptionCollection)
        {
            string curveCollectionName = "VA_PSTCurve";
            if (widgetName.Equals("EFSCurveWidget"))
            {
                curveCollectionName = "VA_EFSCurve";
            }

            // Only each item's Name property is changed, not the collection itself, so the foreach
            // can continue while items are renamed.
            foreach (Item item in SubscriptionCollection)
            {
                
                if (item != null)
                {
                    // The same cut as in UpdateBindableCollection; a name without an underscore,
                    // or with one at index 0, makes Substring throw here too.
                    string name = item.Name.Substring(0, item.Name.LastIndexOf("_") - 1);
                    if (item.Name.Contains(name))
                    {
                        // Unsubscribes before renaming, because the old name is needed to find the
                        // existing subscription.
                        _WidgetController.UnsubscribeItem(item.Name);
                        item.Name = item.Name.Replace(name, curveCollectionName + CurveIdToLoad.ToString() + "Part");
                        // Subscribes under the new name, so value updates for the chosen curve's
                        // items reach the widget.
                        _WidgetController.SubscribeItem(item.Name);
                    }
                }
            }
        }
        #endregion
    }
}
