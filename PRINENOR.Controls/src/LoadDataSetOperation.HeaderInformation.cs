/*
 * Relabels the header cells of two table layouts so they name the curve ID held in the given data
 * row. In both the data-points table and the information table, each static text block whose text
 * contains "Curve" but not "Reference" keeps its text up to and including "Curve". The CurveID and
 * a suffix (" Logs" or " Information") are then appended. The fields _IndexOfCurve and
 * _BeforeCurveNumberString are overwritten at every match.
 */
using DPI.Common;
using DPI.Controls;
using DPI.DeviceUI;
using DPI.Modbus;
using DPI.UI;
using DPI.XTERS232;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data;
using System.Windows;
using System.Windows.Controls;


namespace PRINENOR.Controls
{
    public partial class LoadDataSetOperation : OperationBase, IOperation, IDisposable
    {
        /// <summary>
        /// Requires tableRow to have a "CurveID" column and both widget lookups to return
        /// TableLayoutControl instances.
        /// </summary>
        private void UpdateHeaderInformation(DataRow tableRow)
        {
            // Get tables
            TableLayoutControl logsTable = null;
            TableLayoutControl infoTable = null;

            logsTable = _WidgetController.GetControl("XTERS232TorqueCurveDataPointsTableLayout") as TableLayoutControl;
            infoTable = _WidgetController.GetControl("XTERS232TorqueCurveInformationTableLayout") as TableLayoutControl;

            // Copy table rows
            List<ObservableCollection<UIElement>> infoTableRows = new List<ObservableCollection<UIElement>>(infoTable.TableRows);
            List<ObservableCollection<UIElement>> logsTableRows = new List<ObservableCollection<UIElement>>(logsTable.TableRows);

            // Only the first Columns.Count entries of ControlList are examined, one per column
            // index.
            for (int i = 0; i < logsTable.Columns.Count; i++)
            {
                if (logsTable.ControlList[i] is VAStaticTextBlock)
                {
                    if ((logsTable.ControlList[i] as VAStaticTextBlock).txtLabel.Text.Contains("Curve") && !(logsTable.ControlList[i] as VAStaticTextBlock).txtLabel.Text.Contains("Reference"))
                    {
                        // Adding 5, the length of "Curve", cuts just after the first "Curve". For
                        // example, "Torque Curve 3 Logs" gives IndexOf 7, so the cut is at 12 and
                        // the prefix is "Torque Curve". With CurveID 7 the label becomes "Torque
                        // Curve 7 Logs".
                        _IndexOfCurve = (logsTable.ControlList[i] as VAStaticTextBlock).txtLabel.Text.IndexOf("Curve") + 5;
                        _BeforeCurveNumberString = (logsTable.ControlList[i] as VAStaticTextBlock).txtLabel.Text.Substring(0, _IndexOfCurve);
                        (logsTable.ControlList[i] as VAStaticTextBlock).LabelText = _BeforeCurveNumberString + " " + tableRow["CurveID"] + " Logs";
                        (logsTable.ControlList[i] as VAStaticTextBlock).txtLabel.Text = _BeforeCurveNumberString + " " + tableRow["CurveID"] + " Logs";
                    }
                }
            }

            // Same relabelling for the information table, using the suffix " Information".
            for (int i = 0; i < infoTable.Columns.Count; i++)
            {
                if (infoTable.ControlList[i] is VAStaticTextBlock)
                {
                    if ((infoTable.ControlList[i] as VAStaticTextBlock).txtLabel.Text.Contains("Curve") && !(infoTable.ControlList[i] as VAStaticTextBlock).txtLabel.Text.Contains("Reference"))
                    {
                        _IndexOfCurve = (infoTable.ControlList[i] as VAStaticTextBlock).txtLabel.Text.IndexOf("Curve") + 5;
                        _BeforeCurveNumberString = (infoTable.ControlList[i] as VAStaticTextBlock).txtLabel.Text.Substring(0, _IndexOfCurve);
                        (infoTable.ControlList[i] as VAStaticTextBlock).LabelText = _BeforeCurveNumberString + " " + tableRow["CurveID"] + " Information";
                        (infoTable.ControlList[i] as VAStaticTextBlock).txtLabel.Text = _BeforeCurveNumberString + " " + tableRow["CurveID"] + " Information";
                    }
                }
            }
        }
    }
}
