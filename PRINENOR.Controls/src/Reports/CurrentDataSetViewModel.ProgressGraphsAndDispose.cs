/*
 * Reports progress, renders device graphs to PNG files, fills report subreport data and tears down
 * the view model's resources. A BackgroundWorker runs LoadReport through OnProgressDoWork, while
 * UpdateProgressInfo and UpdateProgressValue move updates onto the progress view's dispatcher
 * thread. SaveGraph picks a chart control by widget set name and the stored profile type, lays it
 * out off screen, and writes it under "Report Images", which DeleteSavedImages removes as a whole.
 * When the work completes, and again in Dispose, KillThreadAndClose closes the progress view and
 * detaches the worker; each step nulls its fields, so repeated calls do nothing. Dispose also
 * releases the report viewer and the data collections and, for background-task devices,
 * disconnects the device on the UI thread.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Threading;
using DPI;
using DPI.Application;
using DPI.Common;
using DPI.Configuration;
using DPI.ONNeT;
using DPI.UI;
using DPI.UI.Commands;
using Microsoft.Reporting.WinForms;
using com.quinncurtis.chart2dwpf;
using System.IO.Packaging;

namespace PRINENOR.Controls.Reports
{
    public partial class CurrentDataSetViewModel : BaseViewModel
    {
        #region Methods

        /// <summary>
        /// Pushes the current file and widget names to the progress view, if one is open. A null or
        /// empty fileName keeps the file name already shown and changes only WidgetName.
        /// </summary>
        private void UpdateProgressInfo(string fileName, string widgetName)
        {
            if (_ProgressView != null)
            {
                // On the view's own thread the properties are set directly; from any other thread
                // the same update is queued with BeginInvoke, because the view's view model is
                // bound to UI elements.
                if (_ProgressView.Dispatcher.CheckAccess())
                {
                    if (!string.IsNullOrEmpty(fileName))
                    {
                        _ProgressView.ViewModel.FileName = fileName;
                        _ProgressView.ViewModel.WidgetName = widgetName;
                    }
                    else
                    {
                        _ProgressView.ViewModel.WidgetName = widgetName;
                    }
                }
                else
                {
                    // BeginInvoke returns at once, so by the time the delegate runs
                    // KillThreadAndClose may already have set _ProgressView to null; the check
                    // inside the delegate guards against that.
                    _ProgressView.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        if (_ProgressView == null || _ProgressView.ViewModel == null)
                        {
                            return;
                        }
                        if (!string.IsNullOrEmpty(fileName))
                        {
                            _ProgressView.ViewModel.FileName = fileName;
                            _ProgressView.ViewModel.WidgetName = widgetName;
                        }
                        else
                        {
                            _ProgressView.ViewModel.WidgetName = widgetName;
                        }
                    }));
                }
            }
        }

        /// <summary>
        /// Adds progressValue to the progress bar value, on the dispatcher thread just as
        /// UpdateProgressInfo does. Nothing is added once the value has reached 100, but the sum is
        /// not clamped: at 95, adding 10 gives 105, and every later call then adds nothing.
        /// </summary>
        private void UpdateProgressValue(int progressValue)
        {
            if (_ProgressView != null)
            {
                if (_ProgressView.Dispatcher.CheckAccess())
                {
                    if (_ProgressView != null && _ProgressView.ViewModel != null && _ProgressView.ViewModel.ProgressValue < 100)
                    {
                        // Custom reports advance twice as fast. With progressValue 5, a standard
                        // report moves from 40 to 45 and a custom report from 40 to 50.
                        _ProgressView.ViewModel.ProgressValue = !_IsCustomReport ? _ProgressView.ViewModel.ProgressValue + progressValue : _ProgressView.ViewModel.ProgressValue + (progressValue * 2);
                    }
                }
                else
                {
                    _ProgressView.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        if (_ProgressView != null && _ProgressView.ViewModel != null && _ProgressView.ViewModel.ProgressValue < 100)
                        {
                            _ProgressView.ViewModel.ProgressValue = !_IsCustomReport ? _ProgressView.ViewModel.ProgressValue + progressValue : _ProgressView.ViewModel.ProgressValue + (progressValue * 2);
                        }
                    }));
                }
            }
        }

        /// <summary>
        /// Only raises the _IsCancelled flag; nothing here stops the running work directly.
        /// KillThreadAndClose calls this whenever it closes the progress view.
        /// </summary>
        internal void CancelCurrentReportGeneration()
        {
            _IsCancelled = true;
        }

        /// <summary>
        /// Sets a public property by name through reflection. A missing or read-only property is
        /// skipped without error, but a value of the wrong type still makes SetValue throw.
        /// </summary>
        private void PropertySet(object objectName, string propName, object value)
        {
            PropertyInfo p_Info = objectName.GetType().GetProperty(propName);
            if (p_Info == null)
            {
                return;
            }

            if (p_Info.CanWrite == false)
            {
                return;
            }

            p_Info.SetValue(objectName, value, null);
        }

        /// <summary>
        /// Renders the graph of one device widget set into a PNG file named after the dataset time.
        /// Widget sets outside the listed ten return at once, and no directory or file is touched
        /// for them.
        /// </summary>
        private void SaveGraph(string formattedDateTime, DeviceUI device)
        {

            if (device.WidgetSetName != "StatusMonitorWidget" &&
                device.WidgetSetName != "TorqueProfileWidget" &&
                device.WidgetSetName != "MaxTorqueProfileWidget" &&
                device.WidgetSetName != "PSTFSTTorqueProfileWidget" &&
                device.WidgetSetName != "TorqueCurveWidget" &&
                device.WidgetSetName != "XTERS232TorqueCurveWidget" &&
                device.WidgetSetName != "PSTCurveWidget" &&
                device.WidgetSetName != "EFSCurveWidget" &&
                device.WidgetSetName != "PressureProfileWidget" &&
                device.WidgetSetName != "SelfCalibrationPressureProfileWidget")
            {
                return;
            }

            // The image folder is created on first use. DeleteSavedImages later removes it with
            // everything in it.
            if (!System.IO.Directory.Exists(App.GetAbsoultePath("\\Report Images\\")))
            {
                System.IO.Directory.CreateDirectory(App.GetAbsoultePath("\\Report Images\\"));
            }
            IControl controller = null;

            string RenderImagePath = formattedDateTime;
            // formattedDateTime is both the DatasetID used in the database lookups below and the
            // source of the file name. It must parse as a date in the current culture, or
            // Convert.ToDateTime throws before anything is rendered.
            DateTime dt = Convert.ToDateTime(RenderImagePath);
            // The name takes the form "dd MMM yyyy HH_mm_ss.Png". Colons are not allowed in
            // Windows file names, so they are replaced. The month abbreviation follows the current
            // culture, and two datasets within the same second map to the same file, which
            // File.Create overwrites.
            RenderImagePath = String.Format("{0:dd MMM yyyy HH:mm:ss}", dt);
            RenderImagePath = RenderImagePath.Replace(':', '_') + ".Png";
            RenderTargetBitmap renderTargetBitmap = null;
            PngBitmapEncoder pngImage = new PngBitmapEncoder();

            if (device.WidgetSetName == "StatusMonitorWidget")
            {
                // GetControl can return null; in that case renderTargetBitmap stays null and no
                // file is written. The "as" casts in every branch also assume the control has the
                // expected graph type.
                controller = device.Controller.GetControl("GraphLayout");
                if (controller != null)
                {
                    VAGraphControl vaGraphControl = controller as VAGraphControl;
                    vaGraphControl.SetAxisScale();
                    vaGraphControl.chartView.DrawNotVisible = true;
                    // The chart is measured, arranged and updated at a fixed size so it has a real
                    // layout even when it is not shown on screen. Without this pass
                    // RenderTargetBitmap would capture whatever size the control last had,
                    // possibly zero.
                    vaGraphControl.Measure(new Size(1000, 300));
                    vaGraphControl.Arrange(new Rect(new Size(1000, 300)));
                    vaGraphControl.UpdateLayout();
                    // At 96 DPI one device-independent unit is one pixel, so the bitmap is exactly
                    // 1000 by 300 pixels, the same size as the layout above.
                    renderTargetBitmap = new RenderTargetBitmap(1000, 300, 96, 96, PixelFormats.Pbgra32);
                    renderTargetBitmap.Render(vaGraphControl.chartView);
                }
            }
            else if (device.WidgetSetName == "TorqueProfileWidget" && !_Device.Identity["DeviceModel"].Equals("XTE3000") &&
                !_Device.Identity["DeviceModel"].Equals("ICON3000") &&
                !_Device.Identity["DeviceModel"].Equals("ICON2000") &&
                    !_Device.Identity["DeviceModel"].Equals("EFS") &&
                    !_Device.Identity["DeviceModel"].Equals("F01"))
            {
                int profileType = 0;
                int actiontype = 1;
                // Each read takes the first ProfileType value stored for this DatasetID. First()
                // throws when no TagProfile row matches, and that exception leaves SaveGraph
                // before any file is written.
                Int32.TryParse(Database.ReadColumnbyValue("TagProfile", "ProfileType", "DatasetID", formattedDateTime).First().ToString(), out profileType);
                Int32.TryParse(Database.ReadColumnbyValue("TagProfile", "ProfileType", "DatasetID", formattedDateTime).First().ToString(), out actiontype);
                // A stored value of 1 selects the archived profile layout; any other value selects
                // the live torque profile layout.
                controller = device.Controller.GetControl(actiontype == 1 ? "ArchivedProfileGraphLayout" : "TorqueProfileGraphLayout");
                if (controller != null)
                {
                    VAStaticGraphControl vaGraphControl = controller as VAStaticGraphControl;
                    vaGraphControl.SetAxisScale();
                    vaGraphControl.chartView.DrawNotVisible = true;
                    vaGraphControl.Measure(new Size(1000, 600));
                    vaGraphControl.Arrange(new Rect(new Size(1000, 600)));
                    vaGraphControl.UpdateLayout();
                    
                    renderTargetBitmap = new RenderTargetBitmap(1000, 600, 96, 96, PixelFormats.Pbgra32);
                    
                    renderTargetBitmap.Render(vaGraphControl.chartView);
                }
            }
            else if (device.WidgetSetName == "MaxTorqueProfileWidget")
            {
                int actionType = 10;
                Int32.TryParse(Database.ReadColumnbyValue("TagProfile", "ProfileType", "DatasetID", formattedDateTime).First().ToString(), out actionType);
                controller = device.Controller.GetControl("MaxTorqueProfileGraphLayout");
                if (controller != null)
                {
                    VAStaticGraphControl vaGraphControl = controller as VAStaticGraphControl;
                    vaGraphControl.SetAxisScale();
                    vaGraphControl.chartView.DrawNotVisible = true;
                    vaGraphControl.Measure(new Size(1000, 600));
                    vaGraphControl.Arrange(new Rect(new Size(1000, 600)));
                    vaGraphControl.UpdateLayout();
                    renderTargetBitmap = new RenderTargetBitmap(1000, 600, 96, 96, PixelFormats.Pbgra32);
                    renderTargetBitmap.Render(vaGraphControl.chartView);
                }
            }
            else if (device.WidgetSetName == "PSTFSTTorqueProfileWidget")
            {
                int profileType = 2;
                int actiontype = 4;
                int fstactiontype = 3;
                int archiveFSTtype = 5;
                // All four reads fetch the same ProfileType column, so the chain below is decided
                // by that single number: 2 gives TorqueProfileGraphLayout, 4 gives
                // ArchivedProfileGraphLayout, 3 gives FSTTorqueProfileGraphLayout, and any other
                // value gives ArchivedFSTTorqueProfileGraphLayout.
                Int32.TryParse(Database.ReadColumnbyValue("TagProfile", "ProfileType", "DatasetID", formattedDateTime).First().ToString(), out profileType);
                Int32.TryParse(Database.ReadColumnbyValue("TagProfile", "ProfileType", "DatasetID", formattedDateTime).First().ToString(), out actiontype);
                Int32.TryParse(Database.ReadColumnbyValue("TagProfile", "ProfileType", "DatasetID", formattedDateTime).First().ToString(), out fstactiontype);
                Int32.TryParse(Database.ReadColumnbyValue("TagProfile", "ProfileType", "DatasetID", formattedDateTime).First().ToString(), out archiveFSTtype);
                string graphLayout = "";

                if (profileType == 2)
                {
                    graphLayout = "TorqueProfileGraphLayout";
                }
                else if (actiontype == 4)
                {
                    graphLayout = "ArchivedProfileGraphLayout";
                }
                else if (fstactiontype == 3)
                {
                    graphLayout = "FSTTorqueProfileGraphLayout";
                }
                else
                {
                    graphLayout = "ArchivedFSTTorqueProfileGraphLayout";
                }

                controller = device.Controller.GetControl(graphLayout);
                if (controller != null)
                {
                    VAStaticGraphControl vaGraphControl = controller as VAStaticGraphControl;
                    vaGraphControl.SetAxisScale();
                    vaGraphControl.chartView.DrawNotVisible = true;
                    vaGraphControl.Measure(new Size(1000, 600));
                    vaGraphControl.Arrange(new Rect(new Size(1000, 600)));
                    vaGraphControl.UpdateLayout();
                    // RenderTargetBitmap 
                    renderTargetBitmap = new RenderTargetBitmap(1000, 600, 96, 96, PixelFormats.Pbgra32);

                    // Render Graph 
                    renderTargetBitmap.Render(vaGraphControl.chartView);

                }
            }
            else if (device.WidgetSetName == "TorqueCurveWidget")
            {
                int profileType = 11;
                int observedProfileType = 12;
                Int32.TryParse(Database.ReadColumnbyValue("TagProfile", "ProfileType", "DatasetID", formattedDateTime).First().ToString(), out profileType);
                Int32.TryParse(Database.ReadColumnbyValue("TagProfile", "ProfileType", "DatasetID", formattedDateTime).First().ToString(), out observedProfileType);

                // A stored ProfileType of 12 shows the reference curve layout; every other value,
                // 11 for example, shows the normal torque curve layout.
                controller = device.Controller.GetControl(profileType == 12 ? "ReferenceCurveGraphLayout" : "TorqueCurveGraphLayout");
                if (controller != null)
                {
                    VAStaticGraphControl vaGraphControl = controller as VAStaticGraphControl;
                    vaGraphControl.SetAxisScale();
                    vaGraphControl.chartView.DrawNotVisible = true;
                    vaGraphControl.Measure(new Size(1000, 600));
                    vaGraphControl.Arrange(new Rect(new Size(1000, 600)));
                    vaGraphControl.UpdateLayout();
                    // RenderTargetBitmap 
                    renderTargetBitmap = new RenderTargetBitmap(1000, 600, 96, 96, PixelFormats.Pbgra32);

                    // Render Graph 
                    renderTargetBitmap.Render(vaGraphControl.chartView);
                }
            }
            else if (device.WidgetSetName == "XTERS232TorqueCurveWidget")
            {
                int profileType = 11;
                int observedProfileType = 12;
                Int32.TryParse(Database.ReadColumnbyValue("TagProfile", "ProfileType", "DatasetID", formattedDateTime).First().ToString(), out profileType);
                Int32.TryParse(Database.ReadColumnbyValue("TagProfile", "ProfileType", "DatasetID", formattedDateTime).First().ToString(), out observedProfileType);

                controller = device.Controller.GetControl(profileType == 12 ? "ReferenceCurveGraphLayout" : "XTERS232TorqueCurveGraphLayout");
                if (controller != null)
                {
                    VAStaticGraphControl vaGraphControl = controller as VAStaticGraphControl;
                    vaGraphControl.SetAxisScale();
                    vaGraphControl.chartView.DrawNotVisible = true;
                    vaGraphControl.Measure(new Size(1000, 600));
                    vaGraphControl.Arrange(new Rect(new Size(1000, 600)));
                    vaGraphControl.UpdateLayout();
                    // RenderTargetBitmap 
                    renderTargetBitmap = new RenderTargetBitmap(1000, 600, 96, 96, PixelFormats.Pbgra32);

                    // Render Graph 
                    renderTargetBitmap.Render(vaGraphControl.chartView);
                }
            }
            else if (device.WidgetSetName == "PSTCurveWidget")
            {
                int profileType = 2;
                int observedProfileType = 15;
                Int32.TryParse(Database.ReadColumnbyValue("TagProfile", "ProfileType", "DatasetID", formattedDateTime).First().ToString(), out profileType);
                Int32.TryParse(Database.ReadColumnbyValue("TagProfile", "ProfileType", "DatasetID", formattedDateTime).First().ToString(), out observedProfileType);

                // The column holds "1" when the actuator was closed. This flag is passed to
                // PrepareChartView as IsCloseToOpen and decides whether positions are plotted as
                // stored or mirrored.
                bool isActuatorClosed = Database.ReadColumnbyValue("TagProfile", "PSTTorqueCurveActuatorClosed", "DatasetID", formattedDateTime).First().ToString().Equals("1") ? true : false;

                // A ProfileType of 15 selects the reference layout; any other value selects the
                // normal PST curve layout.
                controller = device.Controller.GetControl(profileType == 15 ? "PSTCurveReferenceGraphLayout" : "PSTCurveGraphLayout");
                if (controller != null)
                {
                    VAStaticGraphControl vaGraphControl = controller as VAStaticGraphControl;
                    if (_Device.WidgetCollection != null && _Device.WidgetCollection.Count > 0)
                    {
                        // The curve points come from the LoadDataSetOperation of the device's
                        // PSTCurveWidget controller, not from the database. If there is no such
                        // controller or operation, or both point sets are empty, nothing is
                        // rendered and no image is saved.
                        VATorqueProfileWidgetController widgetController = _Device.WidgetCollection.Where(item => item.Definition.Name.Equals("PSTCurveWidget")).FirstOrDefault() as VATorqueProfileWidgetController;
                        if (widgetController != null)
                        {
                            LoadDataSetOperation loadOperation = widgetController.OperationCollection.Where(opr => opr.Name.Equals("LoadDataSetOperation")).FirstOrDefault() as LoadDataSetOperation;
                            if (loadOperation != null && ((loadOperation.PSTCurvePart1DataPoints != null && loadOperation.PSTCurvePart1DataPoints.Count > 0)
                                || (loadOperation.PSTCurvePart2DataPoints != null && loadOperation.PSTCurvePart2DataPoints.Count > 0)))
                            {
                                // PrepareChartView replaces the plot's points before layout.
                                // Unlike the other branches, SetAxisScale is not called here.
                                PrepareChartView(vaGraphControl.chartView, loadOperation.PSTCurvePart1DataPoints, loadOperation.PSTCurvePart2DataPoints, isActuatorClosed);
                                vaGraphControl.chartView.DrawNotVisible = true;
                                vaGraphControl.Measure(new Size(1000, 600));
                                vaGraphControl.Arrange(new Rect(new Size(1000, 600)));
                                vaGraphControl.UpdateLayout();
                                // RenderTargetBitmap 
                                renderTargetBitmap = new RenderTargetBitmap(1000, 600, 96, 96, PixelFormats.Pbgra32);

                                // Render Graph 
                                renderTargetBitmap.Render(vaGraphControl.chartView);
                            }
                        }
                    }

                }
            }
            else if (device.WidgetSetName == "EFSCurveWidget")
            {
                int profileType = 2;
                int observedProfileType = 15;
                Int32.TryParse(Database.ReadColumnbyValue("TagProfile", "ProfileType", "DatasetID", formattedDateTime).First().ToString(), out profileType);
                Int32.TryParse(Database.ReadColumnbyValue("TagProfile", "ProfileType", "DatasetID", formattedDateTime).First().ToString(), out observedProfileType);

                bool isActuatorClosed = Database.ReadColumnbyValue("TagProfile", "PSTTorqueCurveActuatorClosed", "DatasetID", formattedDateTime).First().ToString().Equals("1") ? true : false;

                // The same steps as the PST branch, but using the EFS layouts and the
                // EFSCurveWidget controller's loaded points.
                controller = device.Controller.GetControl(profileType == 15 ? "EFSCurveReferenceGraph" : "EFSCurveGraphLayout");
                if (controller != null)
                {
                    VAStaticGraphControl vaGraphControl = controller as VAStaticGraphControl;
                    if (_Device.WidgetCollection != null && _Device.WidgetCollection.Count > 0)
                    {
                        // The controller is looked up on _Device's widget collection, not on the
                        // device that was passed in.
                        VATorqueProfileWidgetController widgetController = _Device.WidgetCollection.Where(item => item.Definition.Name.Equals("EFSCurveWidget")).FirstOrDefault() as VATorqueProfileWidgetController;
                        if (widgetController != null)
                        {
                            LoadDataSetOperation loadOperation = widgetController.OperationCollection.Where(opr => opr.Name.Equals("LoadDataSetOperation")).FirstOrDefault() as LoadDataSetOperation;
                            if (loadOperation != null && ((loadOperation.PSTCurvePart1DataPoints != null && loadOperation.PSTCurvePart1DataPoints.Count > 0)
                                || (loadOperation.PSTCurvePart2DataPoints != null && loadOperation.PSTCurvePart2DataPoints.Count > 0)))
                            {
                                PrepareChartView(vaGraphControl.chartView, loadOperation.PSTCurvePart1DataPoints, loadOperation.PSTCurvePart2DataPoints, isActuatorClosed);
                                vaGraphControl.chartView.DrawNotVisible = true;
                                vaGraphControl.Measure(new Size(1000, 600));
                                vaGraphControl.Arrange(new Rect(new Size(1000, 600)));
                                vaGraphControl.UpdateLayout();
                                // RenderTargetBitmap 
                                renderTargetBitmap = new RenderTargetBitmap(1000, 600, 96, 96, PixelFormats.Pbgra32);

                                // Render Graph 
                                renderTargetBitmap.Render(vaGraphControl.chartView);
                            }
                        }
                    }

                }
            }
            else if (device.WidgetSetName == "PressureProfileWidget")
            {
                int profileType = 8;
                Int32.TryParse(Database.ReadColumnbyValue("TagProfile", "ProfileType", "DatasetID", formattedDateTime).First().ToString(), out profileType);
                controller = device.Controller.GetControl("PressureProfileGraphLayout");
                if (controller != null)
                {
                    VAStaticGraphControl vaGraphControl = controller as VAStaticGraphControl;
                    vaGraphControl.SetAxisScale();
                    vaGraphControl.chartView.DrawNotVisible = true;
                    vaGraphControl.Measure(new Size(1000, 600));
                    vaGraphControl.Arrange(new Rect(new Size(1000, 600)));
                    vaGraphControl.UpdateLayout();
                    renderTargetBitmap = new RenderTargetBitmap(1000, 600, 96, 96, PixelFormats.Pbgra32);
                    renderTargetBitmap.Render(vaGraphControl.chartView);
                }
            }
            else if (device.WidgetSetName == "SelfCalibrationPressureProfileWidget")
            {
                int actiontype = 13;
                Int32.TryParse(Database.ReadColumnbyValue("TagProfile", "ProfileType", "DatasetID", formattedDateTime).First().ToString(), out actiontype);
                controller = device.Controller.GetControl("SelfCalibrationProfileGraphLayout");
                if (controller != null)
                {
                    VAStaticGraphControl vaGraphControl = controller as VAStaticGraphControl;
                    vaGraphControl.SetAxisScale();
                    vaGraphControl.chartView.DrawNotVisible = true;
                    vaGraphControl.Measure(new Size(1000, 600));
                    vaGraphControl.Arrange(new Rect(new Size(1000, 600)));
                    vaGraphControl.UpdateLayout();
                    renderTargetBitmap = new RenderTargetBitmap(1000, 600, 96, 96, PixelFormats.Pbgra32);
                    renderTargetBitmap.Render(vaGraphControl.chartView);
                }
            }

            // A file is written only when one of the branches above produced a bitmap. The path is
            // built from App.Path, and the using block closes the file stream even if Save throws.
            if (renderTargetBitmap != null)
            {
                pngImage.Frames.Add(BitmapFrame.Create(renderTargetBitmap));
                using (Stream stm = File.Create(App.Path + "\\Report Images\\" + RenderImagePath))
                {
                    pngImage.Save(stm);
                }
                renderTargetBitmap = null;
                pngImage = null;
            }
            // Forces a full garbage collection after every call, including calls that produced no
            // image, so the large bitmap and encoder can be reclaimed.
            GC.Collect();
        }

        /// <summary>
        /// Deletes the whole "Report Images" folder and every file in it. Failures, such as a file
        /// that is still open, are logged at debug level and swallowed, so the caller carries on.
        /// </summary>
        private void DeleteSavedImages()
        {
            try
            {
                if (System.IO.Directory.Exists(App.GetAbsoultePath("\\Report Images\\")))
                {
                    System.IO.Directory.Delete(App.GetAbsoultePath("\\Report Images\\"), true);
                }
            }
            catch (Exception ex)
            {
                Log.Debug("CurrentDataSetViewModel:: DeleteSavedImages: Error occurred while deleting image " + ex.Message);
            }

        }

        /// <summary>
        /// Loads the PST or EFS curve points into the first SimpleLineMarkerPlot of the chart and
        /// trims any leftover points. If the chart has no such plot, or its dataset is not a
        /// TimeSimpleDataset, nothing changes.
        /// </summary>
        private void PrepareChartView(ChartView chartView, Dictionary<int, double> PositionWiseTimeLapsedPart1, Dictionary<int, double> PositionWiseTimeLapsedPart2, bool IsCloseToOpen)
        {
            SimpleLineMarkerPlot line = chartView.GetChartObjectsArrayList().ToArray().Where(obj => obj is SimpleLineMarkerPlot).FirstOrDefault() as SimpleLineMarkerPlot;
            if (line != null)
            {
                TimeSimpleDataset dataset = line.TheDataset as TimeSimpleDataset;
                if (dataset != null)
                {
                    // One running index is shared by both parts, so part 2 is written straight
                    // after part 1. With 20 points in part 1, part 2 starts at index 20.
                    int index = 0;


                    if (PositionWiseTimeLapsedPart1 != null && PositionWiseTimeLapsedPart1.Count > 0)
                    {
                        foreach (KeyValuePair<int, double> item in PositionWiseTimeLapsedPart1)
                        {
                            if (IsCloseToOpen)
                            {
                                // Each entry's value, the elapsed time, becomes the first
                                // coordinate and its key, the position, the second. When the
                                // actuator was not closed the position is mirrored, so a key of 30
                                // is plotted as 70.
                                dataset.SetDataPoint(index, item.Value, item.Key);
                            }
                            else
                            {
                                dataset.SetDataPoint(index, item.Value, (100 - item.Key));
                            }

                            index++;
                        }
                    }

                    if (PositionWiseTimeLapsedPart2 != null && PositionWiseTimeLapsedPart2.Count > 0)
                    {

                        // Part 2 is written in the reverse of its enumeration order, so the line
                        // runs back along the second set of points.
                        foreach (KeyValuePair<int, double> item in PositionWiseTimeLapsedPart2.Reverse())
                        {
                            if (IsCloseToOpen)
                            {
                                dataset.SetDataPoint(index, item.Value, item.Key);
                            }
                            else
                            {

                                dataset.SetDataPoint(index, item.Value, (100 - item.Key));
                            }

                            index++;
                        }
                    }


                    // datapointLength is the number of points just written, counting only the
                    // non-empty parts.
                    int datapointLength = 0;

                    if (PositionWiseTimeLapsedPart1 != null && PositionWiseTimeLapsedPart1.Count > 0)
                    {
                        datapointLength = PositionWiseTimeLapsedPart1.Count;
                    }

                    if (PositionWiseTimeLapsedPart2 != null && PositionWiseTimeLapsedPart2.Count > 0)
                    {
                        datapointLength += PositionWiseTimeLapsedPart2.Count;
                    }

                    // Points left over from an earlier, longer curve are removed from the end. For
                    // example, with 50 existing points and 20 + 10 new ones, index 30 is deleted
                    // twenty times. Each deletion shifts the rest down, so the same index is
                    // always removed.
                    if (dataset.NumberDatapoints > datapointLength)
                    {
                        while (dataset.NumberDatapoints != datapointLength)
                        {
                            dataset.DeleteDataPoint(datapointLength);
                        }
                    }
                }
            }

        }

        /// <summary>
        /// Runs on the BackgroundWorker thread and stores LoadReport's result in _Result. Any
        /// exception is logged but not rethrown, so RunWorkerCompleted reports no error and _Result
        /// keeps its previous value.
        /// </summary>
        private void OnProgressDoWork(object sender, DoWorkEventArgs e)
        {
            try
            {
                PrintConfigData printConfigData = e.Argument as PrintConfigData;
                if (printConfigData != null)
                {
                    // Nothing is loaded when the worker's argument is not a PrintConfigData.
                    _Result = LoadReport(printConfigData);
                }
            }
            catch (Exception ex)
            {
                Log.Debug("CurrentDataSetViewModel:: OnProgressDoWork : " + ex.Message);
                string innerMessage = (ex.InnerException != null) ? ex.InnerException.Message : "";
                Log.Error("CurrentDataSetViewModel:: OnProgressDoWork InnerException : " + innerMessage);
            }

        }

        /// <summary>
        /// Runs when the worker finishes. The bar is pushed to its end, since UpdateProgressValue
        /// adds 100 only while the value is below 100, and then the progress view and worker are
        /// torn down. Errors here are only logged.
        /// </summary>
        private void OnProgressWorkCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            try
            {
                UpdateProgressValue(100);
                KillThreadAndClose();
            }
            catch (Exception ex)
            {
                Log.Debug("CurrentDataSetViewModel:: OnProgressWorkCompleted : " + ex.Message);
            }

        }

        /// <summary>
        /// Supplies data sources to each subreport. The DatasetID parameter picks the cached tables
        /// for that dataset, and then every table used by the report's widgets gets at least an
        /// empty source, so the subreport always finds each source it names.
        /// </summary>
        private void LocalReportSubreportProcessing(object sender, SubreportProcessingEventArgs e)
        {
            e.DataSources.Clear();
            // Only the first value of the DatasetID parameter is used.
            string datasetId = e.Parameters["DatasetID"].Values[0];


            if (_DataSetDataSourceCollection.ContainsKey(datasetId))
            {
                Dictionary<string, List<CurrentDatasetData>> collection = _DataSetDataSourceCollection[datasetId];

                foreach (string datatableName in collection.Keys)
                {
                    // Keys that contain a comma are not added as data sources.
                    if (!datatableName.Contains(","))
                    {
                        List<CurrentDatasetData> tableData = collection[datatableName];
                        ReportDataSource rds = new ReportDataSource(datatableName, tableData);
                        e.DataSources.Add(rds);
                    }
                }
            }

            foreach (string widget in _WidgetList)
            {
                // TagHeader is skipped, so its tables receive no empty placeholder.
                if (widget == "TagHeader")
                {
                    continue;
                }
                string[] tablelist = GetWidgetTables(widget);
                if (tablelist != null)
                {
                    foreach (string tableName in tablelist)
                    {
                        // A table already filled from the cache is not replaced; only names still
                        // missing get an empty list.
                        if (!e.DataSources.Any(ds => ds.Name == tableName))
                        {
                            e.DataSources.Add(new ReportDataSource(tableName, new List<CurrentDatasetData>()));
                        }
                    }
                }
                else
                {
                    // A widget with no table list gets no placeholders, and that is only logged.
                    Log.Error("GetWidgetTables - is null. -" + widget.ToString());
                }
            }
        }

        #endregion

        #region ViewModel Overrides

        /// <summary>
        /// Releases the report viewer, the cached data and the device; base.Dispose runs whether or
        /// not isDisposable is true. The event is detached before the data sources are cleared, so
        /// the handler cannot fire against half-cleared collections.
        /// </summary>
        protected override void Dispose(bool isDisposable)
        {
            if (isDisposable)
            {
                if (_ReportViewer != null)
                {
                    if (_ReportViewer.LocalReport != null)
                    {
                        _ReportViewer.LocalReport.SubreportProcessing -= LocalReportSubreportProcessing;
                        _ReportViewer.LocalReport.DataSources.Clear();
                        // Unloads the sandbox AppDomain that LocalReport uses for report
                        // processing, so its memory is freed along with the viewer.
                        _ReportViewer.LocalReport.ReleaseSandboxAppDomain();
                    }
                    _ReportViewer.Dispose();
                    _ReportViewer = null;
                }

                if (_DatasetValueDictionary != null)
                {
                    _DatasetValueDictionary.Clear();
                    _DatasetValueDictionary = null;
                }

                if (_DataSetList != null)
                {
                    _DataSetList.Clear();
                    _DataSetList = null;
                }

                if (_DataSetDataSourceCollection != null)
                {
                    _DataSetDataSourceCollection.Clear();
                    _DataSetDataSourceCollection = null;
                }

                // The progress view and worker are closed before the device is disconnected.
                // KillThreadAndClose is a no-op if the completion handler has already run it.
                KillThreadAndClose();
                DisconnectAndDisposeDevice();
            }

            base.Dispose(isDisposable);
        }
        /// <summary>
        /// Runs synchronously on the application dispatcher, since the device and its controller
        /// are UI-side objects; the calling thread waits for it to finish. Only devices flagged
        /// IsBackgroundTask are disconnected and released; any other device, along with
        /// _Controllers, is left as it is.
        /// </summary>
        private void DisconnectAndDisposeDevice()
        {
            Application.Current.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() =>
            {
                if (_Device != null && _Device.IsBackgroundTask)
                {
                    _Device.Disconnect();

                    // The device's state flags are set to show it is inactive, stopped and no
                    // longer monitoring before its controller is disposed.
                    _Device.IsActive = _Device.IsDataMonitoring = false;
                    _Device.IsStopped = _Device.IsOneTimeReadCompleted = true;

                    if (_Device.Controller != null)
                    {
                        ((IDisposable)_Device.Controller).Dispose();
                        _Device.Controller = null;
                    }

                    _Device = null;

                    if (_Controllers != null)
                    {
                        _Controllers.Clear();
                        _Controllers = null;
                    }
                }
            }));
        }

        /// <summary>
        /// Closes and disposes the progress view, detaching its cancel handler and setting the
        /// cancel flag, and then detaches and disposes the worker. Both fields are set to null, so
        /// later calls do nothing.
        /// </summary>
        private void KillThreadAndClose()
        {
            if (_ProgressView != null)
            {
                _ProgressView.Close();
                _ProgressView.btnCancel.Click -= OnCancelClick;
                CancelCurrentReportGeneration();
                _ProgressView.Dispose();
                _ProgressView = null;
            }
            if (_ProgressWorker != null)
            {
                if (_ProgressWorker.IsBusy)
                {
                    // CancelAsync only sets CancellationPending; a LoadReport that is already
                    // running keeps going unless it checks that flag or _IsCancelled.
                    _ProgressWorker.CancelAsync();
                }
                // The handlers are removed before Dispose, so a worker that is still busy no
                // longer calls back into this view model when it finishes.
                _ProgressWorker.DoWork -= OnProgressDoWork;
                _ProgressWorker.RunWorkerCompleted -= OnProgressWorkCompleted;
                _ProgressWorker.Dispose();
                _ProgressWorker = null;
            }
        }

        #endregion
    }
}
