/*
 * Hosts a diagnostics chart widget that lets a user drive a valve (open, close, stop, partial
 * stroke test), lay stored trend datasets over the live chart, and export chart and overlay data
 * as tab-separated text in an .xls file. The constructor builds a DiagnosticWidgetViewModel, which
 * holds polling, the button-enable flags and the BasicChartOperations chart object that most
 * handlers call. It then localizes labels and decides which buttons show from the control
 * definition name, device model, protocol and software version. Valve handlers start polling, send
 * one command through WidgetController, and on failure stop polling and clear points; they also
 * set LastOperationPerformed. Overlay selection lives in a separate AddOverlayViewModel whose
 * TrendAnalysisData is read by highlighting and export, and export runs on a BackgroundWorker
 * behind a modal progress window.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using DPI.Common;
using DPI.Configuration;
using DPI.Network;
using DPI.UI;
using DPI.Util;
using Microsoft.Practices.ServiceLocation;
using Microsoft.Win32;
using Microsoft.Practices.Composite.Events;

using PRINENOR.Controls.ViewModels;
using PRINENOR.Controls.ViewModels.Diagnostic;
using System.Data;
using DPI.Driver;
using PRINENOR.Controls.DataExchange;
using com.quinncurtis.chart2dwpf;
using VA.Database;


namespace PRINENOR.Controls.Views
{
    /// <summary>
    /// Interaction logic for Diagnostic.xaml
    /// </summary>
    public partial class AdvancedDiagnosticsWidget : DPI.Controls.WidgetControl
    {
        /// <summary>
        /// Created in the constructor and also used as the DataContext; nearly every handler
        /// reaches the chart (BasicChartOperations), polling and the Open/Close/Stop/PST enable
        /// flags through it.
        /// </summary>
        private DiagnosticWidgetViewModel _viewModel = null;
        public DiagnosticWidgetViewModel ObjDiagnosticWidgetViewModel
        {
            get
            {
                return _viewModel;
            }
        }
        /// <summary>
        /// Device this widget was built for; it supplies localized strings through
        /// ResourceProvider, the identity fields (model, protocol, connection type, tag, name,
        /// software version) that pick labels and button visibility, and the ControlFactory used by
        /// AddTabItem.
        /// </summary>
        DeviceUI _device = null;
        /// <summary>
        /// Holds what the user chose in the AddOverLayView dialog. The code reads its
        /// TrendAnalysisData as a flat list grouped per dataset, one entry per plotted series, so
        /// dataset n starts at entry n times the series count.
        /// </summary>
        private AddOverlayViewModel _addOverlayViewModel = null;
        private IEventAggregator _eventAggregator = null;
        /// <summary>
        /// Which overlay dataset the next highlight click emphasizes; set back to 0 when overlays
        /// are re-plotted and when the highlight cycle runs past the last dataset.
        /// </summary>
        private int _overlayHighlightIndex = 0;
        /// <summary>
        /// The same width is passed when overlays are plotted and when they are highlighted, so
        /// both operations start from one base thickness.
        /// </summary>
        private double _overlayLineThickness = 1;
        /// <summary>
        /// First child of the widget's control definition, read as a graph definition; its Children
        /// count serves as the number of series per overlay dataset when indexing
        /// TrendAnalysisData, and a definition with no children makes SaveToExcel_Click return at
        /// once.
        /// </summary>
        private GraphControlDefinition _graphControlDefinition = null;
        /// <summary>
        /// Container handed to the progress window that is shown during export.
        /// </summary>
        private IDPIContainer _UnityContainer;
        /// <summary>
        /// Localized text for the last valve operation that started; the Open, Close and PST paths
        /// set it on success and set it to empty when the command fails to start, while Stop leaves
        /// it unchanged.
        /// </summary>
        public string LastOperationPerformed { get; set; }

        /// <summary>
        /// The worker and the progress window exist only for the length of one export:
        /// SaveToExcel_Click creates both, and OnWorkCompleted_ExportFile disposes them and sets
        /// them back to null.
        /// </summary>
        private BackgroundWorker bgThread;
        private VAProgressWindow progressWindow;

        /// <summary>
        /// The order of steps matters: _device must be set before ApplyLabel and
        /// SetButtonVisibility because both read it, and the view model must exist before
        /// SetButtonVisibility writes its enable flags and InitializeChartType sets up the chart on
        /// DiagnosticChartView and the checkbox panel.
        /// </summary>
        public AdvancedDiagnosticsWidget(IDPIContainer unityContainer, IEventAggregator eventAggregator, DeviceUI device, ControlDefinition controlDefinition, DeviceWorkAreaView deviceWorkArea)
        {
            InitializeComponent();

            _viewModel = new DiagnosticWidgetViewModel(unityContainer, eventAggregator, device, controlDefinition, deviceWorkArea);
            if (_viewModel == null)
            {
                return;
            }
            // Stored before any helper runs, since ApplyLabel, SetButtonVisibility and
            // CreateContextMenuForPSTButton all read the device identity and resource provider.
            _device = device;
            _eventAggregator = eventAggregator;
            _UnityContainer = unityContainer;
            ApplyLabel();
            // Chart type here comes from the control definition name, while ApplyLabel picks the
            // tab title from the device's WidgetSetName.
            SetButtonVisibility(controlDefinition.Name);
            // Prepares the chart for this chart type; later handlers test the concrete type of
            // BasicChartOperations (TimeMultiAxesChart, ElapsedMultiAxesChart,
            // PositionMultiAxesChart) to choose their behavior.
            _viewModel.InitializeChartType(controlDefinition.Name, DiagnosticChartView, WrpPanel_CheckBoxes);
            _addOverlayViewModel = new AddOverlayViewModel(unityContainer, eventAggregator, _device.ResourceProvider, _device.Identity.DeviceModel, device);

            //Addoverlay code 
            _graphControlDefinition = controlDefinition.Children[0] as GraphControlDefinition;
            // Status bar icons are refreshed in OnLoaded, once the control has been loaded, not
            // here in the constructor.
            this.Loaded += OnLoaded;
            DataContext = _viewModel;
           
        }

        /// <summary>
        /// Apply lables 
        /// </summary>
        private void ApplyLabel()
        {
            // Timestamp and position widget sets get their own first-tab title; every other set
            // name, the elapsed-time one included, falls through to the elapsed-time title.
            if (_device.WidgetSetName.Equals("TimestampAdvancedDiagnosticsWidget"))
            {
                LBL_FirstTabHeader.Header = _device.ResourceProvider.GetString("res_TrendsAnalysisByTimestamp");
            }
            else if (_device.WidgetSetName.Equals("PositionAdvancedDiagnosticsWidget"))
            {
                LBL_FirstTabHeader.Header = _device.ResourceProvider.GetString("res_TrendsAnalysisByPosition");
            }
            else
            {
                LBL_FirstTabHeader.Header = _device.ResourceProvider.GetString("res_TrendsAnalysisByElapsedTime");
            }

            Btn_Open.Content = _device.ResourceProvider.GetString("res_Open");
            Btn_Close.Content = _device.ResourceProvider.GetString("res_Close");
            Btn_Stop.Content = _device.ResourceProvider.GetString("res_Stop");
            Btn_Overlay.Content = _device.ResourceProvider.GetString("res_AddOverlay");
             

            Btn_SetAxisProperty.ToolTip = _device.ResourceProvider.GetString("res_SetYAxisPropertyDefault");
            Btn_ZoomBack.ToolTip = _device.ResourceProvider.GetString("res_ZoomBack");
            Btn_HighlightOverlay.ToolTip = _device.ResourceProvider.GetString("res_HighlightOverlay");
            Btn_PlotPoint.ToolTip = _device.ResourceProvider.GetString("res_PlotPoints");
            Btn_ShowGrid.ToolTip = _device.ResourceProvider.GetString("res_GridLines");
            Btn_SaveToExcel.ToolTip = _device.ResourceProvider.GetString("res_Save");

            Grp_DeviceStatus.Header = _device.ResourceProvider.GetString("res_DeviceStatus");
            Grp_ActuatorMode.Header = _device.ResourceProvider.GetString("res_ActuatorMode");
            Grp_Position.Header = _device.ResourceProvider.GetString("res_PositionPercentageTravel");
            

            Grp_PVSTProgressStatus.Header = "PVST Status";
            Grp_ActuatorAction.Header = _device.ResourceProvider.GetString("res_ActuatorAction");

            // Only this one model gets the PVST label and the two PVST status panels made visible;
            // all other models get the PST label and have both panels collapsed.
            if (_device.Identity.DeviceModel.Equals("RTS"))
            {
                Btn_PST.Content = _device.ResourceProvider.GetString("res_PVST");
                Grp_PVSTProgressStatus.Visibility = System.Windows.Visibility.Visible;
                StkPanel_LastPVSTStatus.Visibility = System.Windows.Visibility.Visible;
                TxtBlk_LastPVSTStatus.Text = _device.ResourceProvider.GetString("res_LastPVSTStatus");
            }
            else
            {
                Btn_PST.Content = _device.ResourceProvider.GetString("res_PST");
                Grp_PVSTProgressStatus.Visibility = System.Windows.Visibility.Collapsed;
                StkPanel_LastPVSTStatus.Visibility = System.Windows.Visibility.Collapsed;
            }
            // Summary tab and its grid columns (parameter, sample count, min, max, average) are
            // localized here, so the data grid headers follow the device's resource provider.
            LBL_SummaryTabHeader.Header = _device.ResourceProvider.GetString("res_Summary");
            DGCol_ParameterName.Header = _device.ResourceProvider.GetString("res_ParametersName");
            DGCol_SampleCount.Header = _device.ResourceProvider.GetString("res_SampleCount");
            DGCol_Min.Header = _device.ResourceProvider.GetString("res_Min");
            DGCol_Max.Header = _device.ResourceProvider.GetString("res_Max");
            DGCol_Average.Header = _device.ResourceProvider.GetString("res_Average");
        }


        /// <summary>
        /// create context menu for PST button
        /// </summary>
        private void CreateContextMenuForPSTButton()
        {
            // The baseline/normal menu is built only for these five models and only over RS232,
            // the Bluetooth serial connection type, HART or Modbus; in every other case this
            // method leaves Btn_PST.ContextMenu as it was.
            if (_device.Identity.DeviceModel.Equals("XTE3000") || _device.Identity.DeviceModel.Equals("ICON3000") ||
                _device.Identity.DeviceModel.Equals("ICON2000") || _device.Identity.DeviceModel.Equals("EFS") || _device.Identity.DeviceModel.Equals("F01")
                )
            {
                if (_device.Identity.ProtocolType.Equals(ProtocolType.RS232.ToString()) || _device.Identity.ConnectionType == "dpi.xters232.serial.bluetooth" ||
                    _device.Identity.ProtocolType.Equals("HART") || _device.Identity.ProtocolType.Equals("Modbus"))
                {
                    // Assigning a new ContextMenu replaces any earlier one, so a second call
                    // rebuilds the two items instead of adding duplicates.
                    Btn_PST.ContextMenu = new ContextMenu();
                    MenuItem menuitem_PST_BaseLine = new MenuItem();
                    // Both items share one Click handler, which tells them apart only by this
                    // Name.
                    menuitem_PST_BaseLine.Name = "PST_BaseLine";
                    menuitem_PST_BaseLine.Header = _device.ResourceProvider.GetString("res_DiagnosePSTBaseline");
                    menuitem_PST_BaseLine.Click += XTERS232DiagnosePST_Click;
                    Btn_PST.ContextMenu.Items.Add(menuitem_PST_BaseLine);

                    MenuItem menuitem_PST_Normal = new MenuItem();
                    menuitem_PST_Normal.Name = "PST_Normal";
                    menuitem_PST_Normal.Header = _device.ResourceProvider.GetString("res_DiagnosePSTNormal");
                    menuitem_PST_Normal.Click += XTERS232DiagnosePST_Click;
                    Btn_PST.ContextMenu.Items.Add(menuitem_PST_Normal);
                }
            }
        }

        /// <summary>
        /// XTERS232 DiagnosePST Click
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void XTERS232DiagnosePST_Click(object sender, RoutedEventArgs e)
        {
            // Position is read before polling starts and before the test command, so the operation
            // label records where the valve stood when the test was requested.
            double positionPercent = _viewModel.GetPositionPercent();
            // Polling starts first; both failure paths below call StopPolling and clear the chart
            // points, undoing this step.
            StartPolling();

            // Device comes from the base WidgetControl and is cast to DeviceUI; any status other
            // than Ready ends the handler before a test command is sent.
            if ((Device as DeviceUI).DataSource.GetCommunicationStatus() != CommunicationStatusTypes.Ready)
            {
                _viewModel.BasicChartOperations.ClearAllDataPoints();
                StopPolling();
                LastOperationPerformed = string.Empty;
                return;
            }

            string diagnoseMenuitem = string.Empty;

            MenuItem menu_Diagitem = sender as MenuItem;


            // Any sender that is not the menu item named PST_BaseLine, a sender that is not a
            // MenuItem included, runs the normal test.
            if (menu_Diagitem != null && menu_Diagitem.Name.Equals("PST_BaseLine"))
            {
                diagnoseMenuitem = "PST_BaseLine";
            }
            else
            {
                diagnoseMenuitem = "PST_Normal";
            }

            // Exactly one of the three operation flags is true at a time in these handlers; here
            // PST is marked before the start command is sent.
            _viewModel.IsOpenOperation = false;
            _viewModel.IsCloseOperation = false;
            _viewModel.IsPSTOperation = true;
            
            if (_viewModel.XTE_StartPST(diagnoseMenuitem))
            {
                // On success all four valve buttons are disabled, Stop included, whereas Open and
                // Close leave Stop enabled.
                _viewModel.IsOpenBtnEnable = false;
                _viewModel.IsCloseBtnEnable = false;
                _viewModel.IsStopBtnEnable = false;
                _viewModel.IsPSTBtnEnable = false;
                _viewModel.BasicChartOperations.AddPSTStatusParameter();
                // The resource string is used as a format pattern with the start position as
                // argument {0}; a reading of 42.5 taken above is what gets inserted.
                LastOperationPerformed = string.Format(_device.ResourceProvider.GetString("res_PSTOpeartionLabel"), positionPercent);
            }
            else
            {
                _viewModel.BasicChartOperations.ClearAllDataPoints();
                StopPolling();
                LastOperationPerformed = string.Empty;
            }
        }

        /// <summary>
        /// Chooses which valve buttons show and whether they are enabled, from the chart type name,
        /// whether a database node is selected on the device, and the device model, protocol,
        /// connection type and software version.
        /// </summary>
        private void SetButtonVisibility(string chartType)
        {
            // Timestamp charts hide the highlight button and start with Open, Close and Stop
            // disabled through the view model flags; this branch does not touch PST or Overlay
            // visibility.
            if (chartType == "TimestampAdvancedDiagnosticsWidget")
            {
                Btn_Open.Visibility = System.Windows.Visibility.Visible;
                Btn_Close.Visibility = System.Windows.Visibility.Visible;
                Btn_Stop.Visibility = System.Windows.Visibility.Visible;
                Btn_HighlightOverlay.Visibility = System.Windows.Visibility.Collapsed;
                _viewModel.IsOpenBtnEnable = false;
                _viewModel.IsCloseBtnEnable = false;
                _viewModel.IsStopBtnEnable = false;

            }
            else if (chartType == "ElapsedTimeAdvancedDiagnosticsWidget")
            {
                // Elapsed-time charts, and any other name such as the position chart in the else
                // branch, show the same five buttons; the live-mode checks further down may
                // collapse PST again.
                Btn_PST.Visibility = System.Windows.Visibility.Visible;
                Btn_Open.Visibility = System.Windows.Visibility.Visible;
                Btn_Close.Visibility = System.Windows.Visibility.Visible;
                Btn_Stop.Visibility = System.Windows.Visibility.Visible;
                Btn_Overlay.Visibility = System.Windows.Visibility.Visible;
            }
            else
            {
                Btn_Open.Visibility = System.Windows.Visibility.Visible;
                Btn_Close.Visibility = System.Windows.Visibility.Visible;
                Btn_Stop.Visibility = System.Windows.Visibility.Visible;
                Btn_PST.Visibility = System.Windows.Visibility.Visible;
                Btn_Overlay.Visibility = System.Windows.Visibility.Visible;
            }

            // With a database node selected the four valve buttons are disabled directly on the
            // controls, and the live-mode PST rules below are skipped.
            if (_device.IsDataBaseNodeSelected == true)
            {
                Btn_Open.IsEnabled = false;
                Btn_Close.IsEnabled = false;
                Btn_Stop.IsEnabled = false;
                Btn_PST.IsEnabled = false;

                // Fieldbus timestamp charts on these two models hide the action and status groups
                // and give the mode group a zero right border and zero margin; the same change is
                // made in live mode below.
                if (chartType == "TimestampAdvancedDiagnosticsWidget" && (_device.Identity.DeviceModel.Equals("XTE3000") || _device.Identity.DeviceModel.Equals("ICON3000")) && _device.Identity.ProtocolType.Equals("Fieldbus"))
                {
                    Grp_ActuatorAction.Visibility = System.Windows.Visibility.Collapsed;
                    Grp_DeviceStatus.Visibility = System.Windows.Visibility.Collapsed;
                    Grp_ActuatorMode.BorderThickness = new Thickness(1, 1, 0, 1);
                    Grp_ActuatorMode.Margin = new Thickness(0, 0, 0, 0);
                }
            }
            else
            {
                // In live mode PST visibility is refined only for elapsed-time and position
                // charts; timestamp charts keep whatever the branches above set.
                if ((chartType == "ElapsedTimeAdvancedDiagnosticsWidget") || (chartType == "PositionAdvancedDiagnosticsWidget"))
                {
                    // For this model PST is hidden over HART and shown over any other protocol.
                    if (_device.Identity.DeviceModel.Equals("RTS"))
                    {
                        if (_device.Identity.ProtocolType.Equals(ProtocolType.HART.ToString()))
                        {
                            Btn_PST.Visibility = System.Windows.Visibility.Collapsed;
                        }
                        else
                        {
                            Btn_PST.Visibility = System.Windows.Visibility.Visible;
                        }
                    }
                    else if (_device.Identity.DeviceModel.Equals("XTE3000") || _device.Identity.DeviceModel.Equals("ICON3000") || _device.Identity.DeviceModel.Equals("ICON2000") || _device.Identity.DeviceModel.Equals("EFS") || _device.Identity.DeviceModel.Equals("F01"))
                    {
                        // These models always get CreateContextMenuForPSTButton called, but the
                        // button only shows over the Bluetooth serial connection, RS232, or when
                        // SOFTWAREVERSIONID equals one of the two numbers, compared as decimal
                        // strings; otherwise it is collapsed.
                        CreateContextMenuForPSTButton();
                        if (_device.Identity.ConnectionType.Equals("dpi.xters232.serial.bluetooth") || _device.Identity.ProtocolType.Equals("RS232") ||
                           (_device.Identity["SOFTWAREVERSIONID"].Equals(36867.ToString()) ||
                            _device.Identity["SOFTWAREVERSIONID"].Equals(36866.ToString())))
                        {
                            Btn_PST.Visibility = System.Windows.Visibility.Visible;
                        }
                        else
                        {
                            Btn_PST.Visibility = System.Windows.Visibility.Collapsed;
                        }
                    }
                }

                // Same Fieldbus layout change as in the database branch, applied for live
                // timestamp charts.
                if (chartType == "TimestampAdvancedDiagnosticsWidget")
                {
                    if (_device.Identity.DeviceModel.Equals("XTE3000") || _device.Identity.DeviceModel.Equals("ICON3000"))
                    {
                        if (_device.Identity.ProtocolType.Equals("Fieldbus"))
                        {
                            Grp_ActuatorAction.Visibility = System.Windows.Visibility.Collapsed;
                            Grp_DeviceStatus.Visibility = System.Windows.Visibility.Collapsed;
                            Grp_ActuatorMode.BorderThickness = new Thickness(1, 1, 0, 1);
                            Grp_ActuatorMode.Margin = new Thickness(0, 0, 0, 0);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Starts polling.
        /// </summary>
        public void StartPolling()
        {
            // Null-guarded wrapper; handlers call it before sending a valve command, and
            // StopPolling when that command fails to start.
            if (_viewModel != null)
            {
                _viewModel.StartPolling();
            }
        }

        /// <summary>
        /// Stops polling.
        /// </summary>
        public void StopPolling()
        {
            if (_viewModel != null)
            {
                _viewModel.StopPolling();
            }
        }

        /// <summary>
        /// Wraps one valve command in a throwaway ControlDefinition (Action is the operation, Name
        /// the variable, plus alert text and navigation flag) and runs it through a new
        /// WidgetController; the returned bool decides whether a caller enters the running state or
        /// rolls polling back.
        /// </summary>
        private bool ExecuteValveOperation(string operationName, string fdaVariableName, string alertMessage, bool navigationEvent)
        {
            var widgetController = new WidgetController(_device);
            ControlDefinition controlDefinition = new ControlDefinition
            {
                Action = operationName,
                Name = fdaVariableName,
                AlertMessage = alertMessage,
                NavigationEvent = navigationEvent,
            };

            return widgetController.ExecuteOperation(controlDefinition);
        }

        /// <summary>
        /// Adds the tab item.
        /// </summary>
        /// <param name="tabItemDefinition">The tab item definition.</param>
        public void AddTabItem(TabItemDefinition tabItemDefinition)
        {
            // The factory result must be a UIElement; a null or non-UIElement result adds no tab.
            UIElement control = _device.ControlFactory.CreateControl(Controller, this, tabItemDefinition) as UIElement;

            if (control == null)
            {
                return;
            }

            TabItem workAreaTabItem = control as TabItem;
            // The created control is used as a TabItem, named after its definition so it can be
            // found by that name.
            workAreaTabItem.Name = tabItemDefinition.Name;
            // FindResource looks up TabItemStyle through this control's resource chain and throws
            // if the key is found nowhere.
            workAreaTabItem.Style = FindResource("TabItemStyle") as Style;

            TbControl_Main.Items.Add(workAreaTabItem);
        }

        /// <summary>
        /// SetAxis Property  button
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void SetAxisProperty_Click(object sender, RoutedEventArgs e)
        {
            // These four toolbar handlers only forward to the chart object and do nothing while
            // the view model or its chart is missing.
            if (_viewModel != null && _viewModel.BasicChartOperations != null)
            {
                _viewModel.BasicChartOperations.OnSetAxisPropertyClick();
            }
        }

        /// <summary>
        /// ZoomBack button
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ZoomBack_Click(object sender, RoutedEventArgs e)
        {
            if (_viewModel != null && _viewModel.BasicChartOperations != null)
            {
                _viewModel.BasicChartOperations.OnZoomBackClick();
            }
        }

        /// <summary>
        /// Plot Point button
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void PlotPoint_Click(object sender, RoutedEventArgs e)
        {
            if (_viewModel != null && _viewModel.BasicChartOperations != null)
            {
                _viewModel.BasicChartOperations.OnPlotPointClick();
            }
        }

        /// <summary>
        /// Show GridLine button
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ShowGridLine_Click(object sender, RoutedEventArgs e)
        {
            if (_viewModel != null && _viewModel.BasicChartOperations != null)
            {
                _viewModel.BasicChartOperations.OnGridClick();
            }
        }

        /// <summary>
        /// Open Click for Valve Control
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Open_Click(object sender, RoutedEventArgs e)
        {
            string message = string.Empty;
            // At 100 percent or more the valve counts as fully open, so the request is refused
            // with a stop-icon message before polling starts or any command is sent.
            if (_viewModel.GetPositionPercent() >= 100)
            {
                // string.Format with no placeholders returns the key unchanged; VAMessageBox
                // receives the resource key together with the resource provider.
                message = string.Format("res_FailedToPerformOpenOperation");
                VAMessageBox.Show(_device.ResourceProvider, message, "res_ApplicationTitle", MessageIcon.StopIcon, true);
                return;
            }

            // Polling starts before the command is sent; the failure branch stops it again only
            // for elapsed-time and position charts.
            StartPolling();

            if (ExecuteValveOperation("ValveFunctionOperation", "VA_ValveOpen", "res_ValveFunctionMessage", true) == true)
            {
                // Success marks an open run and leaves only Stop enabled, so no second open, close
                // or PST can be requested while these flags stand.
                _viewModel.IsOpenOperation = true;
                _viewModel.IsCloseOperation = false;
                _viewModel.IsPSTOperation = false;

                _viewModel.IsOpenBtnEnable = false;
                _viewModel.IsCloseBtnEnable = false;
                _viewModel.IsStopBtnEnable = true;
                _viewModel.IsPSTBtnEnable = false;
                LastOperationPerformed = _device.ResourceProvider.GetString("res_OpenOperation");
            }
            else
            {
                // On failure only elapsed-time and position charts are cleared and polling
                // stopped; for a timestamp chart polling and points stay as they were.
                if ((_viewModel.BasicChartOperations is ElapsedMultiAxesChart) || (_viewModel.BasicChartOperations is PositionMultiAxesChart))
                {
                    _viewModel.BasicChartOperations.ClearAllDataPoints();
                    StopPolling();
                }
                LastOperationPerformed = string.Empty;
            }
        }

        
        /// <summary>
        /// Close Click for Valve control
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Close_Click(object sender, RoutedEventArgs e)
        {
           string message = string.Empty;

           // Only a reading of exactly 0 counts as fully closed and is refused; 0.3 passes this
           // check, while Open_Click refuses anything at or above 100.
           if (_viewModel.GetPositionPercent() == 0)
            {
                message = string.Format("res_FailedToPerformCloseOperation");
                VAMessageBox.Show(_device.ResourceProvider, message, "res_ApplicationTitle", MessageIcon.StopIcon, true);
                return;
            }

            StartPolling();

            // Same start-or-roll-back pattern as Open_Click, with the close variable and the close
            // flags.
            if (ExecuteValveOperation("ValveFunctionOperation", "VA_ValveClose", "res_ValveFunctionMessage", true) == true)
            {
                _viewModel.IsOpenOperation = false;
                _viewModel.IsCloseOperation = true;
                _viewModel.IsPSTOperation = false;

                _viewModel.IsOpenBtnEnable = false;
                _viewModel.IsCloseBtnEnable = false;
                _viewModel.IsStopBtnEnable = true;
                _viewModel.IsPSTBtnEnable = false;
                LastOperationPerformed = _device.ResourceProvider.GetString("res_CloseOperation");
            }
            else
            {
                if ((_viewModel.BasicChartOperations is ElapsedMultiAxesChart) || (_viewModel.BasicChartOperations is PositionMultiAxesChart))
                {
                    _viewModel.BasicChartOperations.ClearAllDataPoints();
                    StopPolling();
                }
                LastOperationPerformed = string.Empty;
            }
        }

        /// <summary>
        /// Stop Oeration for Valve Control
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Stop_Click(object sender, RoutedEventArgs e)
        {
            // Stop has no position check and starts no polling. On success a timestamp chart gets
            // Open and Close enabled again with Stop disabled, while other charts only stop
            // polling; a failed stop changes nothing here.
            if (ExecuteValveOperation("ValveFunctionOperation", "VA_ValveStop", "res_ValveFunctionMessage", true) == true)
            {
                if (_viewModel.BasicChartOperations is TimeMultiAxesChart)
                {
                    _viewModel.IsOpenBtnEnable = true;
                    _viewModel.IsCloseBtnEnable = true;
                    _viewModel.IsStopBtnEnable = false;
                }
                else
                {
                    StopPolling();
                }
            }
        }

        
        /// <summary>
        /// Two paths by model: the first model starts a PVST at once, while the five listed models
        /// open Btn_PST's context menu so the user picks baseline or normal, which then runs
        /// XTERS232DiagnosePST_Click. Any other model does nothing.
        /// </summary>
        private void PST_Click(object sender, RoutedEventArgs e)
        {
            if (_device.Identity.DeviceModel.Equals("RTS"))
            {
                // Position is captured before polling and the command, as in
                // XTERS232DiagnosePST_Click, so the label shows the start position.
                double positionPercent = _viewModel.GetPositionPercent();
                StartPolling();

                // Same start-or-roll-back pattern as XTERS232DiagnosePST_Click, but sent through
                // ExecuteValveOperation with the PVST stroke test operation and without a
                // communication-status check.
                if (ExecuteValveOperation("PVSTStrokeTestOperation", "VA_StartPVST", "res_ValveFunctionMessage", true) == true)
                {
                    _viewModel.IsOpenOperation = false;
                    _viewModel.IsCloseOperation = false;
                    _viewModel.IsPSTOperation = true;

                    _viewModel.IsOpenBtnEnable = false;
                    _viewModel.IsCloseBtnEnable = false;
                    _viewModel.IsStopBtnEnable = false;
                    _viewModel.IsPSTBtnEnable = false;
                    _viewModel.BasicChartOperations.AddPSTStatusParameter();
                    LastOperationPerformed = string.Format(_device.ResourceProvider.GetString("res_PSTOpeartionLabel"),positionPercent);
                }
                else
                {
                    _viewModel.BasicChartOperations.ClearAllDataPoints();
                    StopPolling();
                    LastOperationPerformed = string.Empty;
                }
            }
            else if (_device.Identity.DeviceModel.Equals("XTE3000") || _device.Identity.DeviceModel.Equals("ICON3000") ||
                _device.Identity.DeviceModel.Equals("ICON2000") || base.Device.Identity.DeviceModel.Equals("EFS") || base.Device.Identity.DeviceModel.Equals("F01")
                )
            {
                // The menu exists only if CreateContextMenuForPSTButton built it for a matching
                // protocol; PlacementTarget and IsOpen let a normal left click show it.
                if (Btn_PST.ContextMenu != null)
                {
                    Btn_PST.ContextMenu.PlacementTarget = this;
                    Btn_PST.ContextMenu.IsOpen = true;
                }
            }
        }

        /// <summary>
        /// On Loaded event
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            // Icons are refreshed only if the device is already Ready when the control loads.
            if (_device.DeviceCommunicationStatus == CommunicationStatusTypes.Ready)
            {
                _device.UpdateStatusBarIcons();
            }
        }

        #region "AddOverlay"
        /// <summary>
        /// Handles the Click event of the Btn_Overlay control.
        /// This functionality is similar to widget "Trends". 
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="RoutedEventArgs"/> instance containing the event data.</param>
        private void Btn_Overlay_Click(object sender, RoutedEventArgs e)
        {
            // The overlay view model is refreshed before the modal dialog opens; ShowDialog blocks
            // until the dialog closes, and the view model's state is read afterwards.
            _addOverlayViewModel.UpdateCollection();
            AddOverLayView overlayView = new AddOverLayView(_viewModel.UnityContainer,_eventAggregator, _device.ResourceProvider) { DataContext = _addOverlayViewModel };
            overlayView.ShowDialog();
            
            // Confirmed dialog: an empty TrendAnalysisData means all overlays were removed, so
            // chart overlays and all three collections are cleared and highlighting is turned off.
            if (!_addOverlayViewModel.IsCancelled)
            {
                //cleared Overlay data/tag
                if (_addOverlayViewModel.TrendAnalysisData.Count == 0)
                {
                    ClearOverlayData();
                    Btn_HighlightOverlay.IsEnabled = false;
                    Stk_OverlayHighlightLbl.Visibility = System.Windows.Visibility.Collapsed;
                }
                else
                {
                    // Old overlay points are removed before the new set is plotted, so overlays do
                    // not pile up across confirmations, and the highlight cycle restarts at
                    // dataset 0.
                    _viewModel.BasicChartOperations.ClearAllOverlayDataPoints();
                    _viewModel.BasicChartOperations.PlotOverlayData(_addOverlayViewModel.TrendAnalysisData, _overlayLineThickness);
                    _overlayHighlightIndex = 0;
                    Btn_HighlightOverlay.IsEnabled = true;
                }
                // Redraw follows either change so the chart shows the new overlay state.
                DiagnosticChartView.UpdateDraw();
            }
            else
            {
                // Cancelled dialog: overlays are cleared only when OverlayDataSetCollection ended
                // up empty; otherwise the chart keeps what was plotted before.
                if (_addOverlayViewModel.OverlayDataSetCollection.Count == 0)
                {
                    Btn_HighlightOverlay.IsEnabled = false;
                    ClearOverlayData();
                    DiagnosticChartView.UpdateDraw();
                    Stk_OverlayHighlightLbl.Visibility = System.Windows.Visibility.Collapsed;
                }
            }
        }

        /// <summary>
        /// Handles the Click event of the Btn_HighlightOverlay control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="RoutedEventArgs"/> instance containing the event data.</param>
        private void HighlightOverlay_Click(object sender, RoutedEventArgs e)
        {
            if (_addOverlayViewModel != null && _addOverlayViewModel.TrendAnalysisData != null)
            {
                if (_addOverlayViewModel.TrendAnalysisData.Count > 0)
                {
                    // groupCount is the number of series per overlay dataset, one less for
                    // position charts because the stroke point series is not part of a dataset.
                    int groupCount = 0;

                    if (_viewModel.BasicChartOperations is PositionMultiAxesChart)
                    {
                        groupCount = _graphControlDefinition.Children.Count - 1;   //Excluding Stroke point
                    }
                    else
                    {
                        groupCount = _graphControlDefinition.Children.Count;
                    }

                    // Walks datasets one click at a time. With 3 series and 6 entries: click 1
                    // uses entry 0, click 2 entry 3, click 3 gets index 6, which is past the end,
                    // so highlighting is switched off; click 4 starts again at entry 0.
                    int index = _overlayHighlightIndex * groupCount;

                    // Past the last dataset the index resets, the highlight is turned off (false)
                    // and the label is hidden, which gives a none-highlighted step between cycles.
                    if (index >= _addOverlayViewModel.TrendAnalysisData.Count)
                    {
                        _overlayHighlightIndex = 0;
                        _viewModel.BasicChartOperations.HighlightOverlayLines(_overlayHighlightIndex, false, _overlayLineThickness);
                        Stk_OverlayHighlightLbl.Visibility = System.Windows.Visibility.Collapsed;
                    }
                    else
                    {
                        Stk_OverlayHighlightLbl.Visibility = System.Windows.Visibility.Visible;
                        // The label names the dataset by the first entry of its group; the counter
                        // moves on only after a dataset is highlighted.
                        TxtBlk_HighlightDatasetText.Text = string.Format(_device.ResourceProvider.GetString("res_HighlightedOverlayText"), _addOverlayViewModel.TrendAnalysisData[index].DataSetName);
                        _viewModel.BasicChartOperations.HighlightOverlayLines(_overlayHighlightIndex, true, _overlayLineThickness);
                        _overlayHighlightIndex++;
                    }
                }
            }
        }

        /// <summary>
        /// Removes overlay points from the chart first, then empties the overlay view model's
        /// collections; the chart step is skipped if the view model or chart is missing.
        /// </summary>
        private void ClearOverlayData()
        {
            if (_viewModel != null && _viewModel.BasicChartOperations != null)
            {
                _viewModel.BasicChartOperations.ClearAllOverlayDataPoints();
            }

            ClearOverlayCollections();            
        }

        private void ClearOverlayCollections()
        {
            // Each of the three collections is cleared only when it holds items, and nothing is
            // cleared while the overlay view model is null.
            if (_addOverlayViewModel != null && _addOverlayViewModel.TagCollection.Count > 0)
            {
                _addOverlayViewModel.TagCollection.Clear();
            }

            if (_addOverlayViewModel != null && _addOverlayViewModel.OverlayDataSetCollection.Count > 0)
            {
                _addOverlayViewModel.OverlayDataSetCollection.Clear();
            }

            if (_addOverlayViewModel != null && _addOverlayViewModel.TrendAnalysisData.Count > 0)
            {
                _addOverlayViewModel.TrendAnalysisData.Clear();
            }
        }

        #endregion

        #region "Save to excel"
        /// <summary>
        /// Handles the Click event of the SaveToExcel control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="RoutedEventArgs"/> instance containing the event data.</param>
        private void SaveToExcel_Click(object sender, RoutedEventArgs e)
        {

            string exportFileName = string.Empty;
            // A graph definition with no series ends the export before any dialog is shown.
            if (_graphControlDefinition != null && _graphControlDefinition.Children.Count == 0)
            {
                return;
            }

            

            // Cancelling the save dialog or getting an empty file name ends here without starting
            // any work.
            if (!this.SaveDiaLog(out exportFileName) || string.IsNullOrEmpty(exportFileName))
            {
                return;
            }


            bgThread = null;
            // A new worker is made for each export with progress and cancellation enabled;
            // OnWorkCompleted_ExportFile later detaches its handlers and disposes it.
            bgThread = new BackgroundWorker();
            bgThread.WorkerReportsProgress = true;
            bgThread.WorkerSupportsCancellation = true;
            bgThread.DoWork += OnDoWork_ExportFile;
            bgThread.RunWorkerCompleted += OnWorkCompleted_ExportFile;

            // The progress window is tied to the worker, and the worker is started before
            // ShowDialog because ShowDialog blocks this handler until the window closes; the file
            // name travels as the DoWork argument.
            progressWindow = new VAProgressWindow(_UnityContainer);
            progressWindow.Information = _device.ResourceProvider.GetString("res_ExportingData");
            progressWindow.AutoClose = true;
            progressWindow.AttachWorker(bgThread);
            bgThread.RunWorkerAsync(exportFileName);
            progressWindow.ShowDialog();

        }


        /// <summary>
        /// Builds the suggested name from device tag, device name, the chart-specific title and the
        /// current local time in the pattern day_month-abbreviation_year__hour_minute_second, then
        /// returns the path picked in the dialog.
        /// </summary>
        private bool SaveDiaLog(out string fileName)
        {
            bool userResponse = true;


            SaveFileDialog sfd = new SaveFileDialog();
            // Chart type chooses the title; any chart that is neither timestamp nor elapsed-time
            // gets the position title.
            if (_viewModel.BasicChartOperations is TimeMultiAxesChart)
            {
                fileName = _device.Identity["DEVICETAG"] + "_" + _device.Identity["DEVICENAME"] + "_" + _device.ResourceProvider.GetString("res_TrendsAnalysisByTimestamp") + "_" + DateTime.Now.ToString("dd_MMM_yyyy__HH_mm_ss") + ".xls";
            }
            else if (_viewModel.BasicChartOperations is ElapsedMultiAxesChart)
            {
                fileName = _device.Identity["DEVICETAG"] + "_" + _device.Identity["DEVICENAME"] + "_" + _device.ResourceProvider.GetString("res_TrendsAnalysisByElapsedTime") + "_" + DateTime.Now.ToString("dd_MMM_yyyy__HH_mm_ss") + ".xls";
            }
            else
            {
                fileName = _device.Identity["DEVICETAG"] + "_" + _device.Identity["DEVICENAME"] + "_" + _device.ResourceProvider.GetString("res_TrendsAnalysisByPosition") + "_" + DateTime.Now.ToString("dd_MMM_yyyy__HH_mm_ss") + ".xls";
            }
            // Characters invalid in file names are dropped by splitting on them and concatenating
            // the pieces, so a tag A/B becomes AB; the regex then turns characters U+0001 to
            // U+001F into underscores.
            sfd.FileName = Regex.Replace(string.Concat(fileName.Split(Path.GetInvalidFileNameChars())), "[\u0001-\u001F]", "_");
            sfd.DefaultExt = ".xls";
            sfd.Filter = "Excel document(*.xls) |*.xls";
            
            // Value is read directly from the nullable result; anything but true yields false, and
            // fileName is overwritten with the dialog's path in both cases.
            if (!sfd.ShowDialog().Value)
            {
                userResponse = false;
            }
            fileName = sfd.FileName;
            return userResponse;
        }

        /// <summary>
        /// On Do work
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnDoWork_ExportFile(object sender, DoWorkEventArgs e)
        {
            // Runs on the worker thread. The file is written if the chart has points or overlays
            // exist; otherwise Result is false and the completion handler reports that no data is
            // available.
            int count = _viewModel.BasicChartOperations.GetDataPointCount();
            string fileName = Convert.ToString(e.Argument);
            string dataSetName = string.Empty;
            if (count > 0 || _addOverlayViewModel.TrendAnalysisData.Count > 0)
            {
                List<string> dataList = new List<string>();

                if (_viewModel.BasicChartOperations is TimeMultiAxesChart)
                {
                    dataSetName = _device.ResourceProvider.GetString("res_TrendsAnalysisByTimestamp");
                }
                else if (_viewModel.BasicChartOperations is PositionMultiAxesChart)
                {
                    dataSetName = _device.ResourceProvider.GetString("res_TrendsAnalysisByPosition");
                }
                else
                {
                    dataSetName = _device.ResourceProvider.GetString("res_TrendsAnalysisByElapsedTime");
                }

                // Header block: tag, actuator type, export time and chart title, each written as a
                // localized label, a tab and the value.
                dataList.Add(_device.ResourceProvider.GetString("res_TagName") + "\t " + _device.Identity.DeviceTag);
                dataList.Add(_device.ResourceProvider.GetString("res_ActuatorType") + "\t " + _device.Identity.DeviceName);

                dataList.Add(_device.ResourceProvider.GetString("res_ExportedTimestamp") + "\t " + DateTime.Now.ToString());
                dataList.Add(_device.ResourceProvider.GetString("res_TrendsAnalysis") + "\t" + dataSetName);
                // Lines are later joined with CRLF, so this entry gives two blank lines between
                // the header and the data; the four-character separators below give three.
                dataList.Add("\r\n");

                if (count > 0)
                {
                    // Current chart data follows its localized heading, written as the column-name
                    // row and then one tab-separated line per row.
                    dataList.Add(_device.ResourceProvider.GetString("res_CurrentValue"));            //current vale data

                    DataTable tempDataTable = _viewModel.BasicChartOperations.GetDataTable();

                    dataList.AddRange(ConvertDataTableToStringList(tempDataTable));
                    dataList.Add("\r\n\r\n");
                }

                if (_addOverlayViewModel.TrendAnalysisData.Count > 0)
                {
                    // One table per overlay dataset; table i is labelled from TrendAnalysisData at
                    // i times the series count, the grouping HighlightOverlay_Click uses, so with
                    // 3 series table 1 reads entry 3.
                    List<System.Data.DataTable> overlayDataTabeList = _viewModel.BasicChartOperations.GetOverlayDataTableList();

                    int index = 0;

                    foreach (var overlayDataTable in overlayDataTabeList)
                    {
                        if (_viewModel.BasicChartOperations is PositionMultiAxesChart)
                        {
                            dataList.Add(_device.ResourceProvider.GetString("res_OverlayDatasetName") + "\t" + _addOverlayViewModel.TrendAnalysisData[index * (_graphControlDefinition.Children.Count - 1)].DataSetName);   //Overlay + DataSetName (Excluding Stroke point)
                        }
                        else
                        {
                            dataList.Add(_device.ResourceProvider.GetString("res_OverlayDatasetName") + "\t" + _addOverlayViewModel.TrendAnalysisData[index * _graphControlDefinition.Children.Count].DataSetName);   //Overlay + DataSetName
                        }

                        dataList.AddRange(ConvertDataTableToStringList(overlayDataTable));
                        dataList.Add("\r\n\r\n");
                        index++;
                    }
                }

                // The entire export is one string joined with CRLF and encoded with code page
                // 1254; despite the .xls extension, the content is tab-separated text.
                byte[] bytes = System.Text.Encoding.GetEncoding(1254).GetBytes(string.Join("\r\n", dataList));

                // Save the bytes to a file
                FileStream fs = new FileStream(fileName, FileMode.Create);
                // FileMode.Create overwrites any existing file at the chosen path.
                BinaryWriter writer = new BinaryWriter(fs);
                writer.Write(bytes, 0, bytes.Length);
                writer.Flush();
                writer.Close();
                fs.Close();

                // Result true makes the completion handler report success.
                e.Result = true;
            }
            else
            {
                e.Result = false;
            }
        }

        /// <summary>
        /// Converts the data table into tab separated rows, starting with the column names
        /// </summary>
        /// <param name="dataTable"></param>
        /// <returns></returns>
        private List<string> ConvertDataTableToStringList(System.Data.DataTable dataTable)
        {
            // Output is a header row of column names joined by tabs, then one line per data row.
            List<string> dataList = new List<string>();

            // Build the header row
            string header = string.Join("\t", dataTable.Columns.Cast<DataColumn>().Select(column => column.ColumnName).ToArray());
            dataList.Add(header);

            // Build the data rows
            var rows = dataTable.AsEnumerable().Select(row => string.Join("\t", row.ItemArray.Select(val => " " + val?.ToString()))
            );

            // Each value is prefixed by a space and joined with tabs; null and DBNull values
            // render as empty text, so a row (1.5, null) becomes " 1.5", a tab, then " ".
            dataList.AddRange(rows);
                        
            return dataList;
        }

        /// <summary>
        /// On Work completed
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnWorkCompleted_ExportFile(object sender, System.ComponentModel.RunWorkerCompletedEventArgs e)
        {
            // Completion is raised on the thread that started the worker, here the UI thread; the
            // progress window is closed and disposed before any message box is shown.
            if (progressWindow != null)
            {
                progressWindow.CloseWindow();
                progressWindow.Dispose();
                progressWindow = null;
            }

            // An exception thrown in OnDoWork_ExportFile arrives as e.Error and is logged with
            // assembly, type and method name; Result is not read in that case, since reading it
            // when Error is set throws.
            if (e.Error != null)
            {
                DPI.Log.Fatal(System.Threading.Thread.CurrentThread.ManagedThreadId, Assembly.GetExecutingAssembly().GetName().Name + "." + MethodInfo.GetCurrentMethod().DeclaringType.Name + "." + System.Reflection.MethodInfo.GetCurrentMethod().Name, e.Error.Message);
                VAMessageBox.Show(_device.ResourceProvider, "res_DataExportFailure", "res_ApplicationTitle", MessageIcon.ErrorIcon, true);
            }
            else
            {
                // False means there was nothing to export, reported as information rather than as
                // an error.
                if (Convert.ToBoolean(e.Result))
                {
                    VAMessageBox.Show(_device.ResourceProvider, "res_DataExportedSuccessfully", "res_ApplicationTitle", MessageIcon.InformationIcon, true);
                }
                else
                {
                    VAMessageBox.Show(_device.ResourceProvider, "res_DataIsNotAvailable", "res_ApplicationTitle", MessageIcon.InformationIcon, true);
                }
            }

            // Handlers are detached and the worker disposed and set to null, so the next export
            // starts with a fresh worker and this one keeps no reference to the widget.
            if (bgThread != null)
            {
                if (bgThread.IsBusy)
                {
                    bgThread.CancelAsync();
                }

                bgThread.DoWork -= OnDoWork_ExportFile;
                bgThread.RunWorkerCompleted -= OnWorkCompleted_ExportFile;

                bgThread.Dispose();
                bgThread = null;
            }
        }
        #endregion
    }
}
