/*
 * Loads calibration port values into a device's widget controls in one of two modes, chosen by the
 * current caption of the Loadmpafile button. In file mode, Execute asks for a .cfg or .mpa file,
 * disables the calibrate buttons and starts a BackgroundWorker behind a modal progress window. The
 * worker points Device.Identity at an offline connector, has its channel parse the file, then
 * reads port items into each controller's controls. In live mode the parse is skipped and values
 * are read from the device itself. The completion handler restores the saved connection type,
 * flips caption, label and column visibility, then disposes everything, which lets Execute return.
 */
using DPI.Common;
using DPI.Controls;
using DPI.Core;
using DPI.Data;
using DPI.DeviceUI;
using DPI.Network;
using DPI.UI;
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows;
using VA.Core;
using VA.Database;
using DPI.Modbus.Core.Common;

namespace PRINENOR.Controls
{
    /// <summary>
    /// Implements the class for loading configuration operation.
    /// </summary>
    public class MPALoadConfigrationOperation : OperationBase
    {
        /// <summary>
        /// Taken from the offline connector's data source on the UI thread during the worker run,
        /// and released and shut down in Dispose; it stays null in any run that stops before that
        /// step.
        /// </summary>
        private IVAChannel _Channel;
        /// <summary>
        /// Created anew on each Execute call; its DoWork and RunWorkerCompleted handlers are
        /// unhooked and it is disposed at the end of the completion handler.
        /// </summary>
        private BackgroundWorker _WorkerThread; //the thread that is used to invoke an Operation
        /// <summary>
        /// Shared between Execute and the completion handler: Execute resets it to true, the
        /// handler overwrites it from the worker's result, and Execute returns it once the modal
        /// progress window closes.
        /// </summary>
        private bool _Result = true; //the result of the operation
        /// <summary>
        /// Shown modally by Execute, so its ShowDialog call blocks until Dispose closes it after
        /// the worker completes.
        /// </summary>
        private VAProgressWindow _ProgressWindow; //the window to show progress of the Operation
        /// <summary>
        /// Filled just before the worker starts; the worker reads and updates every non-null
        /// controller in this list, and Dispose clears it.
        /// </summary>
        private List<IWidgetController> _Controllers; //to hold the controllers of the items for given block
        /// <summary>
        /// Built with CONNECTIONTYPE forced to the offline serial type; its data source supplies
        /// both the parsing channel and the file-mode reads.
        /// </summary>
        private IDataSourceConnector _OfflineDataSourceConnector; //reference to channel created from the offline channelFactory
        /// <summary>
        /// Rebuilt only in the completion handler, and only when an original connection type was
        /// captured from Device.Identity.
        /// </summary>
        private IDataSourceConnector _DataSourceConnector; //reference to channel created from the online channelFactory
        /// <summary>
        /// Taken from the second entry of Device.WidgetCollection; Execute stops if it, its Content
        /// or its Container is null, and the live mode subscribes its controller to VA_PositionRaw.
        /// </summary>
        private WidgetControl _WidgetControl;
        //holds the reference of connector type which was used to communicate with the device
        private string connectionType = string.Empty;
        //Holds the reference of load File path
        private string filePath = string.Empty;
        private string _taskName = string.Empty;
        /// <summary>
        /// The caption of this button is the mode switch for the whole operation: res_Loadmpafile
        /// selects file loading, res_ShowLiveEncoder selects the live encoder read, and the
        /// completion handler toggles between the two after a successful run.
        /// </summary>
        private VAButtonControl _Loadmpafile;
        /// <summary>
        /// Header text that the completion handler sets to match the caption: the as-found label
        /// after a file load and the live encoder label after a live read.
        /// </summary>
        private VAStaticTextBlock _portValuelabel;

        /// <summary>
        /// Initializes a new instance of the LoadConfigrationOperation class.
        /// </summary>
        /// <param name="deviceDataConfiguration">provides reference of Device.WidgetController</param>
        public MPALoadConfigrationOperation(IWidgetController deviceDataConfiguration)
            : base(deviceDataConfiguration)
        {

        }
        /// <summary>
        /// Executes the Load Configration Operation.
        /// </summary>
        /// <returns>true if the operation is successfull else false.</returns>
        public bool Execute()
        {
            try
            {
                // Reset on every call because the field outlives a run and the completion handler
                // may leave it false.
                _Result = true;
                // The device must have a non-empty identity with a device model before anything is
                // touched; otherwise the call returns false without showing UI.
                if (Device == null || Device.Identity == null ||  Device.Identity.Count <= 0 || string.IsNullOrEmpty(Device.Identity.DeviceModel))
                {
                    return false;
                }

                // Index 1 is the second widget in the collection.
                _WidgetControl = Device.WidgetCollection[1].Widget as WidgetControl;
                _Loadmpafile = _WidgetController.GetControl("Loadmpafile") as VAButtonControl;
                _portValuelabel = _WidgetController.GetControl("FileValue") as VAStaticTextBlock;

                // A file is requested only when the caption is not the live-encoder caption, so a
                // missing button also takes the file path. In live mode filePath keeps its earlier
                // value, which is at least string.Empty.
                if ((_Loadmpafile != null) && !_Loadmpafile.btnControl.Content.Equals(Device.ResourceProvider.GetString("res_ShowLiveEncoder")))
                {
                    //Load the file for Load configuration and stores the file path
                    filePath = GetFilePath();
                    // An empty path means the dialog was cancelled, an .xml file was chosen (after
                    // a not-implemented message) or the extension was not .cfg or .mpa; nothing
                    // has been changed yet at this point.
                    if(string.IsNullOrEmpty(filePath))
                    {
                        return false;
                    }
                    //disable calibrate buttons during load configuration.
                    EnableDisableButtons(false);
                }
                

                // The global IsServiceRunning setting is converted with Convert.ToBoolean, so the
                // operation only continues when it reads as true; otherwise an error box is shown
                // and false is returned.
                if (!Convert.ToBoolean(GlobalSetting.GetSetting("IsServiceRunning")))
                {
                    VAMessageBox.Show(AppLocalizationConverter.AppResourceProvider, "res_ServiceIsNotRunning", "res_ApplicationTitle", MessageIcon.ErrorIcon, true);
                    return false;
                }


                if (_WidgetControl == null || _WidgetControl.Content == null || _WidgetControl.Container == null)
                {
                    return false;
                }

                // These controllers are the targets the worker later reads and updates; an empty
                // or null list ends the call with false.
                _Controllers = (Device as DeviceUI).GetControllers(string.Empty, true);

                if (_Controllers == null || _Controllers.Count <= 0)
                {
                    return false;
                }

                // Worker events are wired before the progress window attaches to it, so completion
                // always reaches OnLoadConfigrationWorkCompleted, which in turn disposes the
                // worker and closes the window.
                _WorkerThread = new BackgroundWorker();
                _WorkerThread.WorkerSupportsCancellation = true;
                _WorkerThread.DoWork += OnLoadConfigrationWork;
                _WorkerThread.RunWorkerCompleted += OnLoadConfigrationWorkCompleted;

                _ProgressWindow = new VAProgressWindow((Device as DeviceUI).UnityContainer);
                // The progress text follows the same caption test as the mode: loading
                // configuration for file mode, loading encoder value for live mode.
                if (_Loadmpafile.btnControl.Content.Equals(Device.ResourceProvider.GetString("res_Loadmpafile")))
                {
                    _ProgressWindow.Information = Device.ResourceProvider.GetString("res_LoadingConfiguration");
                }
                else if (_Loadmpafile.btnControl.Content.Equals(Device.ResourceProvider.GetString("res_ShowLiveEncoder")))
                {
                    _ProgressWindow.Information = Device.ResourceProvider.GetString("res_LoadingEncoderValue");
                }
                _ProgressWindow.AttachWorker(_WorkerThread);

                // filePath becomes e.Argument in the worker; ValidateCondition only rejects a null
                // argument, so the empty or previous path used in live mode still passes.
                _WorkerThread.RunWorkerAsync(filePath);
                // Blocks here until Dispose closes the window at the end of the completion
                // handler, so the _Result returned on the next line is the value the handler
                // assigned.
                _ProgressWindow.ShowDialog();

                return _Result;
            }
            catch (Exception ex)
            {
                // Any exception during setup ends the call with false after logging the assembly,
                // type and method name.
                _Result = false;
                Log.ErrorException(Thread.CurrentThread.ManagedThreadId, Assembly.GetExecutingAssembly().GetName().Name + "." + MethodBase.GetCurrentMethod().DeclaringType.Name + "." +
                                    MethodBase.GetCurrentMethod().Name, "Exception raised:" + ex.Message, ex);
            }

            return _Result;
        }

        /// <summary>
        /// Enable or Disable calibrate and recalibrate button during load configuration operation.
        /// </summary>
        /// <param name="enableStatus"></param>
        public void EnableDisableButtons(bool enableStatus)
        {
            try
            {
                // Each lookup by name may yield null, and a null button is skipped below; only the
                // eight port calibrate buttons are switched.
                VAButtonControl btnPort0 = _WidgetController.GetControl("CalibratePort0") as VAButtonControl;
                VAButtonControl btnPort1 = _WidgetController.GetControl("CalibratePort1") as VAButtonControl;
                VAButtonControl btnPort2 = _WidgetController.GetControl("CalibratePort2") as VAButtonControl;
                VAButtonControl btnPort3 = _WidgetController.GetControl("CalibratePort3") as VAButtonControl;
                VAButtonControl btnPort4 = _WidgetController.GetControl("CalibratePort4") as VAButtonControl;
                VAButtonControl btnPort5 = _WidgetController.GetControl("CalibratePort5") as VAButtonControl;
                VAButtonControl btnPort6 = _WidgetController.GetControl("CalibratePort6") as VAButtonControl;
                VAButtonControl btnPort7 = _WidgetController.GetControl("CalibratePort7") as VAButtonControl;
                VAButtonControl btnRecalibrate = _WidgetController.GetControl("Recalibrate") as VAButtonControl;              

                // The IsEnabled changes are marshalled to the application dispatcher so this
                // method can be called from any thread.
                System.Windows.Application.Current.Dispatcher.Invoke(new System.Action(() =>
                {
                    if (btnPort0 != null)
                        btnPort0.IsEnabled = enableStatus;
                    if (btnPort1 != null)
                       btnPort1.IsEnabled = enableStatus;
                    if (btnPort2 != null)
                        btnPort2.IsEnabled = enableStatus;
                    if (btnPort3 != null)
                        btnPort3.IsEnabled = enableStatus;
                    if (btnPort4 != null)
                        btnPort4.IsEnabled = enableStatus;
                    if (btnPort5 != null)
                        btnPort5.IsEnabled = enableStatus;
                    if (btnPort6 != null)
                        btnPort6.IsEnabled = enableStatus;
                    if (btnPort7 != null)
                        btnPort7.IsEnabled = enableStatus;
                  
                }                  ));
            }
            catch (Exception ex)
            {
                Log.ErrorException(Thread.CurrentThread.ManagedThreadId, Assembly.GetExecutingAssembly().GetName().Name + "." + MethodBase.GetCurrentMethod().DeclaringType.Name + "." +
                                    MethodBase.GetCurrentMethod().Name, "Exception occurred while Load Configuration", ex);
            }
        }

        /// <summary>
        /// Creates datasource connector that wraps the offline channel and constructs its underlying object.
        /// </summary>
        private DiagnosticInfo SetOfflineDataSourceConnector()
        {
            // Device.Identity is changed in place here, so every other user of the identity sees
            // the offline type until the completion handler writes the original back.
            Log.Info("LoadConfigration:: Creating offline datasource");
            DiagnosticInfo diagnosticInfo = new DiagnosticInfo { StatusCode = StatusCode.Bad };

            //creating the connection identity for the offline buffer
            NamedProperties connectionIdentity = Device.Identity;
            if (connectionIdentity == null)
            {
                return diagnosticInfo;
            }
            //saving the original connection type in local member so that it can be restore when needed online datasource
            if (connectionIdentity.ContainsKey("CONNECTIONTYPE"))
            {
                // The original type is saved so OnLoadConfigrationWorkCompleted can restore it; if
                // the key is absent, connectionType stays empty and nothing is restored later.
                connectionType = connectionIdentity["CONNECTIONTYPE"];
            }

            // Forcing this type makes ChannelFactory hand back the offline connector that the file
            // contents are parsed into.
            connectionIdentity["CONNECTIONTYPE"] = "dpi.modbus.serial.offline";
            _OfflineDataSourceConnector = ChannelFactory.GetDeviceConnector(connectionIdentity);

            // Initialize must succeed before Connect is tried, and Connect runs only if the
            // connector is not already connected; the returned diagnostic is what
            // ValidateCondition checks.
            diagnosticInfo.StatusCode = _OfflineDataSourceConnector.Initialize(connectionIdentity);
            if (StatusCode.IsGood(diagnosticInfo.StatusCode) && _OfflineDataSourceConnector != null)
            {
                if (!_OfflineDataSourceConnector.IsConnected)
                {
                    diagnosticInfo = _OfflineDataSourceConnector.Connect();
                }
            }

            // When the identity had no connection type of its own, the injected key is removed
            // again once the connector exists, leaving the identity as it was found.
            if ((string.IsNullOrEmpty(connectionType)) && connectionIdentity.ContainsKey("CONNECTIONTYPE"))
            {
                connectionIdentity.Remove("CONNECTIONTYPE");
            }

            return diagnosticInfo;
        }

        /// <summary>
        /// Reinitializes the old datasource connector for given parameter connectionType.
        /// </summary>
        /// <param name="connectionType">the connectionType to create datasource connector</param>
        private DiagnosticInfo SetOriginalDataSourceConnector(string connectionType)
        {
            // Starts as Bad so a missing identity returns a failing diagnostic.
            DiagnosticInfo diagnosticInfo = new DiagnosticInfo { StatusCode = StatusCode.Bad };

            //creating the original connection identity for the online buffer
            NamedProperties connectionIdentity = Device.Identity;
            if (connectionIdentity == null)
            {
                return diagnosticInfo;
            }
            // Writes the saved type back into the shared identity, undoing the offline override
            // made by SetOfflineDataSourceConnector.
            connectionIdentity["CONNECTIONTYPE"] = connectionType;

            _DataSourceConnector = ChannelFactory.GetDeviceConnector(connectionIdentity);

            // Same sequence as the offline case: initialize, then connect only when initialization
            // was good and the connector is not yet connected.
            diagnosticInfo.StatusCode = _DataSourceConnector.Initialize(connectionIdentity);
            if (StatusCode.IsGood(diagnosticInfo.StatusCode) && _DataSourceConnector != null)
            {
                if (!_DataSourceConnector.IsConnected)
                {
                    diagnosticInfo = _DataSourceConnector.Connect();
                }
            }

            return diagnosticInfo;
        }

        /// <summary>
        /// Gets the file path
        /// </summary>
        private string GetFilePath()
        {
            string filePath = string.Empty;
            OpenFileDialog dialog = new OpenFileDialog();
            // The dialog opens on the user's desktop and offers .cfg and .mpa filters.
            dialog.InitialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.Desktop);
            dialog.Filter = "Cfg Documents(*.cfg) |*.cfg|MPA Documents(*.mpa) |*.mpa";
            // ShowDialog returns false on cancel, so filePath stays empty.
            if (dialog.ShowDialog().Value && !string.IsNullOrEmpty(dialog.FileName))
            {
                // The extension check is case-insensitive through ToLower, so a file named
                // CONFIG.MPA is accepted.
                if (dialog.FileName.ToLower().EndsWith(".cfg") || dialog.FileName.ToLower().EndsWith(".mpa"))
                {
                    filePath = dialog.FileName;
                }
                else if (dialog.FileName.ToLower().EndsWith(".xml"))
                {
                    VAMessageBox.Show(Device.ResourceProvider, "dnt_NotImplemented", "res_ApplicationTitle", MessageIcon.InformationIcon, true);
                }
            }

            return filePath;
        }

        /// <summary>
        /// Displaying the file supported file types 
        /// </summary>
        /// <returns></returns>
        private string GetFilterType()
        {
            string filterType = string.Empty;
            // An MPA model gets an .mpa-only filter; every other model gets the .cfg and .TEC
            // pair.
            if (Device.Identity.DeviceModel == "MPA")
            {
                filterType = "MPA Documents(*.mpa) |*.mpa";
            }
            else
            {
                filterType = "Cfg Documents(*.cfg) |*.cfg|TEC Documents(*.tec) |*.TEC";
            }

            return filterType;
        }

        /// <summary>
        /// Validates the condition before reading the configuration data.
        /// </summary>
        private bool ValidateCondition(DiagnosticInfo diagnosticInfo, object argument)
        {
            // All six conditions must hold: a diagnostic and argument exist, the status is good,
            // and the offline connector, its data source and its channel are all non-null. Any
            // single failure skips the parse and the read, leaving the worker result false.
            if (diagnosticInfo != null && argument != null &&
                StatusCode.IsGood(diagnosticInfo.StatusCode) &&
                _OfflineDataSourceConnector != null && _OfflineDataSourceConnector.DataSource != null &&
                _OfflineDataSourceConnector.DataSource.Channel != null)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Maps a port position item name to the name of its raw control, for example
        /// VA_Port3Position to VA_Port3PositionRaw; ports 0 to 7 are mapped, and any other name,
        /// including a null one, falls to VA_PositionRaw.
        /// </summary>
        public string GetPortName(string name)
        {
            string rawItemName = string.Empty;

            switch(name)
            {                
                case "VA_Port0Position":
                    rawItemName = "VA_Port0PositionRaw";
                    break;


                case "VA_Port1Position":
                    rawItemName = "VA_Port1PositionRaw";
                    break;


                case "VA_Port2Position":
                    rawItemName = "VA_Port2PositionRaw";
                    break;


                case "VA_Port3Position":
                    rawItemName = "VA_Port3PositionRaw";
                    break;


                case "VA_Port4Position":
                    rawItemName = "VA_Port4PositionRaw";
                    break;


                case "VA_Port5Position":
                    rawItemName = "VA_Port5PositionRaw";
                    break;


                case "VA_Port6Position":
                    rawItemName = "VA_Port6PositionRaw";
                    break;


                case "VA_Port7Position":
                    rawItemName = "VA_Port7PositionRaw";
                    break;

                // Every unmatched result name reaches the one shared VA_PositionRaw control, so
                // several such results update the same control in turn.
                default:
                    rawItemName = "VA_PositionRaw";
                    break;
             }

            return rawItemName;
        }

        /// <summary>
        /// Reading the data from the offline datasource and updates controls of specified controller
        /// </summary>
        /// <param name="controller"></param>
        private StatusCode ReadAndUpdateUserValues(IWidgetController controller)
        {
            IControl control = null;
            ItemCollection items = new ItemCollection();
            ItemValueResultCollection results = null;
            DiagnosticInfoCollection diagnostics = null;
            StatusCode statusCode = StatusCode.Bad;


            // File mode reads the controller's port items from the offline data source that holds
            // the parsed file; live mode subscribes to VA_PositionRaw and reads port and raw
            // position items through the device.
            if (_Loadmpafile.btnControl.Content.Equals(Device.ResourceProvider.GetString("res_Loadmpafile")))
            {
                items = controller.GetPortItemsToRead();
                statusCode = _OfflineDataSourceConnector.DataSource.Read(new OperationContext(), items, out results, out diagnostics);
            }
            else if (_Loadmpafile.btnControl.Content.Equals(Device.ResourceProvider.GetString("res_ShowLiveEncoder")))
            {
                //Get the live encoder value for each port
                _WidgetControl.Controller.SubscribeItem("VA_PositionRaw");
                items = controller.GetPortAndPositionRawItemsToRead();
                statusCode = Device.Read(new OperationContext(), items, out results, out diagnostics);
            }

           
            // Results are only applied for a good status with at least one result; the status is
            // returned either way, and stays Bad if the caption matches neither mode.
            if (StatusCode.IsGood(statusCode) && results != null && results.Count > 0)
            {

                foreach (var result in results)
                {
                    if (result != null && controller != null)
                    {
                        // Controls are looked up under the raw name, so a result named
                        // VA_Port5Position updates the VA_Port5PositionRaw control.
                        var name = GetPortName(result.Name);
                        control = controller.GetControl(name);

                        // A result without a matching control is logged and skipped, and the
                        // remaining results are still applied.
                        if (control == null)
                        {
                            Log.Info(string.Format("Control is not available for {0}", result.Name));
                            continue;
                        }



                        if (_Loadmpafile.btnControl.Content.Equals(Device.ResourceProvider.GetString("res_ShowLiveEncoder")))
                        {

                            // Live values are passed to the control unchanged, including null
                            // values.
                            control.UpdateDataSetValue(result.Value);

                        }
                        else if (_Loadmpafile.btnControl.Content.Equals(Device.ResourceProvider.GetString("res_Loadmpafile")))
                        {
                            if (result != null && result.Value != null)
                            {
                                // For a UInt16 control, double, float or string values are
                                // truncated toward zero first: 12.9 becomes 12 and "300.7" becomes
                                // 300. A value outside 0 to 65535, such as 70000.2, makes
                                // Convert.ToUInt16 throw OverflowException, which reaches the
                                // worker's catch and ends the remaining updates.
                                if (control.Definition.DataType != null && control.Definition.DataType.Equals("UInt16"))
                                {
                                    if (result.Value is double || result.Value is float || result.Value is string)
                                    {
                                        result.Value = Convert.ToUInt16(Math.Truncate(Convert.ToDouble(result.Value)));
                                    }
                                }
                                control.UpdateDataSetValue(result.Value);
                            }
                        }
                   
                    }
                }

            }

            return statusCode;
        }

        /// <summary>
        /// Load configration work for background thread.
        /// </summary>
        private void OnLoadConfigrationWork(object sender, DoWorkEventArgs e)
        {
            // Stays false unless a step sets it; its final value becomes e.Result for the
            // completion handler.
            bool result = false;
            bool missingRegisterInFile = false;
            bool fileInvalid = false;
            Dictionary<short, String> _addressValueMapAsInFile = null;
            try
            {
                //Set the offline datasource.
                DiagnosticInfo diagnosticInfo = SetOfflineDataSourceConnector();
                // Every step below depends on the offline connector being ready and an argument
                // being present; otherwise the worker reports false.
                if (ValidateCondition(diagnosticInfo, e.Argument))
                {
                    //Reads and Parse the file's content if IVA channel is provided by loaded device library
                    if (!System.Windows.Application.Current.Dispatcher.CheckAccess())
                    {
                        // Parsing runs on the UI thread through the dispatcher; the return inside
                        // the lambda only leaves the lambda, so fileInvalid is what stops the
                        // later read.
                        System.Windows.Application.Current.Dispatcher.Invoke(new System.Action(() =>
                        {
                            _Channel = _OfflineDataSourceConnector.DataSource.Channel as IVAChannel;

                            if (!_Loadmpafile.btnControl.Content.Equals(Device.ResourceProvider.GetString("res_ShowLiveEncoder")))
                            {

                                // Outside live mode the channel parses the chosen file; on failure
                                // an invalid-file message is shown and the parse's own result is
                                // kept.
                                if (!_Channel.ReadAndParseFile(e.Argument as string, out result, out missingRegisterInFile,
                                    ref _addressValueMapAsInFile))
                                {
                                    VAMessageBox.Show(Device.ResourceProvider, "res_Selectedconfigurationfileisinvalid",
                                    "res_ApplicationTitle", MessageIcon.StopIcon, true);
                                    fileInvalid = true;
                                    e.Result = result;
                                    return;
                                }
                            }
                        }));
                    }

                    (Device as DeviceUI).IsOperationCompleted = true;
                    // User values are refreshed only when the file parsed and no database node is
                    // selected. Otherwise result stays as the parse left it.
                    if (!fileInvalid && !(Device as DeviceUI).IsDataBaseNodeSelected)
                    {
                        // Reads and control updates run on the UI thread because they write to
                        // widget controls.
                        System.Windows.Application.Current.Dispatcher.Invoke(new System.Action(() =>
                        {
                            //Updates the user values
                            _Controllers.ForEach(C =>
                            {
                                if (C != null)
                                {
                                    // Each controller overwrites result, so the outcome is the
                                    // last non-null controller's status: good then bad gives
                                    // false, bad then good gives true.
                                    result = (StatusCode.IsGood(ReadAndUpdateUserValues(C)) ? true : false);
                                }
                            });
                        }));
                    }
                }
            }
            catch (Exception ex)
            {
                // Exceptions from the parse or the reads are logged as fatal, and the worker still
                // reports whatever result held before the failure.
                Log.Fatal(Thread.CurrentThread.ManagedThreadId, Assembly.GetExecutingAssembly().GetName().Name + "." + MethodBase.GetCurrentMethod().DeclaringType.Name + "." +
                                MethodBase.GetCurrentMethod().Name, ex.Message);
            }
            e.Result = result;
        }

        /// <summary>
        /// Load configration job completed for background thread.
        /// </summary>
        private void OnLoadConfigrationWorkCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // The original connection is only rebuilt when SetOfflineDataSourceConnector captured
            // a non-empty type.
            if (!string.IsNullOrEmpty(connectionType))
            {
                SetOriginalDataSourceConnector(connectionType);
            }

            if (e.Error != null)
            {
                Log.Fatal(Thread.CurrentThread.ManagedThreadId, Assembly.GetExecutingAssembly().GetName().Name + "." + MethodBase.GetCurrentMethod().DeclaringType.Name + "." +
                                MethodBase.GetCurrentMethod().Name, e.Error.Message);
            }

            // A true result after a file load moves the operation to live mode; a true result
            // after a live read moves it back. A false result leaves caption, label and column as
            // they were.
            if (e.Result != null)
            {
                //Assigns the result of _Result variable
                this._Result = (bool)e.Result;

                if (_Result && (_Loadmpafile.btnControl.Content.Equals(Device.ResourceProvider.GetString("res_Loadmpafile"))))
                {
                    // The completion message is shown before the caption changes, so the test
                    // above still sees the file-mode caption.
                    VAMessageBox.Show(Device.ResourceProvider, Device.ResourceProvider.GetString("res_MPAImportConfigIsCompleted"),
                                  "res_ApplicationTitle", MessageIcon.InformationIcon, true);


                    if (_portValuelabel != null && (_Loadmpafile != null))
                    {
                        // After this change, the next Execute call skips the file dialog and reads
                        // live encoder values instead.
                        _Loadmpafile.btnControl.Content = Device.ResourceProvider.GetString("res_ShowLiveEncoder");
                        _portValuelabel.Content = Device.ResourceProvider.GetString("res_AsfoundinMPAfile");
                        //Making as found in MPA column as visible
                        (_WidgetController.GetControl("TableLayout") as TableLayoutControl).Columns[3].Visibility = Visibility.Visible;
                    }
                }
                else if (_Result && (_Loadmpafile.btnControl.Content.Equals(Device.ResourceProvider.GetString("res_ShowLiveEncoder"))))
                {
                    if (_portValuelabel != null && (_Loadmpafile != null))
                    {
                        _Loadmpafile.btnControl.Content = Device.ResourceProvider.GetString("res_Loadmpafile");
                        _portValuelabel.Content = Device.ResourceProvider.GetString("res_Liveencodervalue");
                        //Making as found in MPA column as hidden
                        (_WidgetController.GetControl("TableLayout") as TableLayoutControl).Columns[3].Visibility = Visibility.Collapsed;
                    }
                }
            }

            // Disposing here closes the progress window, which releases the ShowDialog call
            // waiting in Execute.
            Dispose(true);
        }

        /// <summary>
        /// Disposes the objects of the class.
        /// </summary>
        protected override void Dispose(bool isDisposable)
        {
            if (isDisposable)
            {
                if (_WorkerThread != null)
                {
                    // A running worker is asked to cancel before its handlers are detached and it
                    // is disposed.
                    if (_WorkerThread.IsBusy)
                    {
                        _WorkerThread.CancelAsync();
                    }
                    _WorkerThread.DoWork -= OnLoadConfigrationWork;
                    _WorkerThread.RunWorkerCompleted -= OnLoadConfigrationWorkCompleted;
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

                // The channel is released from the offline data source before it is shut down and
                // disposed, and this happens only if the parse step fetched it.
                if (_Channel != null)
                {
                    _Channel.ReleaseChannel(_OfflineDataSourceConnector.DataSource);
                    _Channel.Shutdown();
                    _Channel.Dispose();
                    _Channel = null;
                }

                // Only references are dropped here; the online connector built in the completion
                // handler is not disconnected.
                _OfflineDataSourceConnector = null;
                _DataSourceConnector = null;
            }
        }
    }
}
