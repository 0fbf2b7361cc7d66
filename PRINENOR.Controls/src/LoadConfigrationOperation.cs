/*
 * Imports a device configuration file into the device's UI controls through a temporary offline
 * data source. Execute checks the device, asks the user for a file and confirms the service is
 * running, then runs OnLoadConfigrationWork on a BackgroundWorker while a modal progress window is
 * shown. The worker swaps the identity's connection type for an offline one and has the offline
 * channel parse the file. Where needed it reads values from the device, then pushes the parsed
 * values into each controller's controls on the UI thread. The completion handler restores the
 * saved connection type, reports the outcome, sets the _Result that Execute returns, and disposes
 * the worker, window, controllers and channel. The steps share state only through the instance
 * fields.
 */
using DPI.Common;
using DPI.Configuration;
using DPI.Controls;
using DPI.Core;
using DPI.Data;
using DPI.Network;
using DPI.UI;
using DPI.DeviceUI;
using Microsoft.Practices.Unity;
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using VA.Core;
using VA.Database;

namespace PRINENOR.Controls
{
    /// <summary>
    /// Device, used by every method here, is inherited from OperationBase, which also receives the
    /// controller passed to the constructor.
    /// </summary>
    public class LoadConfigrationOperation : OperationBase
    {
        #region Private Members

        /// <summary>
        /// Offline channel taken from the offline connector's data source in the worker; Dispose
        /// releases, shuts down and disposes it only when it was set.
        /// </summary>
        private IVAChannel _Channel = null;
        private BackgroundWorker _WorkerThread;
        private VAProgressWindow _ProgressWindow = null;
        /// <summary>
        /// Controllers of the device, in the order GetControllers returns them; that order decides
        /// which controller is read first when device reads stop at the first failure, and which
        /// control GetControl finds first.
        /// </summary>
        private List<IWidgetController> _Controllers = null;
        private IDataSourceConnector _OfflineDataSourceConnector = null;
        private IDataSourceConnector _DataSourceConnector = null;
        /// <summary>
        /// Widget of the first entry in Device.WidgetCollection; its Definition.Name decides which
        /// success message the completion handler shows.
        /// </summary>
        private WidgetControl _WidgetControl = null;
        /// <summary>
        /// Register address mapped to the text value found in the file, filled by ReadAndParseFile
        /// through a ref argument and read afterwards by CheckLoadedConfigFile.
        /// </summary>
        Dictionary<short, string> _addressValueMapAsInFile = null;
        private bool _Result = true;
        /// <summary>
        /// Connection type the identity held before the offline override; empty means the identity
        /// had none, in which case the key is removed again and no original connector is recreated.
        /// </summary>
        private string connectionType = string.Empty;
        /// <summary>
        /// CheckLoadedConfigFile treats a file as a TEC2000 export when its map has key 1000 and
        /// its last key is 1180 or 1255; register 1007 holds the value whose bit 3 is tested.
        /// </summary>
        public const int TEC2000ExportedConfigFileStartingAddress = 1000;
        public const int DCMlinkExportedConfigFileEndAddress = 1180;
        public const int EndAddressOfTECLINCExportedConfigFileOfTEC2000 = 1255;
        public const int ThreePhaseRegisterNumber = 1007;
        /// <summary>
        /// Revision bounds checked against the device: first part at most 1, second part exactly 0,
        /// third part at most 8.
        /// </summary>
        public const int CCMRevisionHigh = 1;
        public const int CCMRevisionMid = 0;
        public const int CCMRevisionLow = 8;
        public const int RequiredThreePhaseParameterValue = 1;

        #endregion

        #region Constructor

        public LoadConfigrationOperation(IWidgetController deviceDataConfiguration)
            : base(deviceDataConfiguration)
        {
        }

        #endregion

        #region Public Members

        /// <summary>
        /// Returns false, without starting the worker, when any precondition fails; otherwise it
        /// blocks on the progress dialog and returns whatever the completion handler stored in
        /// _Result.
        /// </summary>
        public bool Execute()
        {
            try
            {
                //specify the variable indicates Load configuration operation initiated.
                GlobalSetting.SetSetting(CoreConstants.IsLoadConfiguration, true);

                // The completion handler assigns _Result only when the worker produced a result,
                // so this value is what Execute returns otherwise.
                _Result = true;

                // An identity with no entries or no device model is rejected before the file
                // dialog is shown.
                if (Device == null || Device.Identity == null || Device.Identity.Count <= 0 || string.IsNullOrEmpty(Device.Identity.DeviceModel))
                {
                    return false;
                }

                // An empty path covers a cancelled dialog, an unaccepted extension and an .xml
                // file, all of which end the operation.
                string _FilePath = GetFilePath();
                if (string.IsNullOrEmpty(_FilePath))
                {
                    return false;
                }

                // Convert.ToBoolean returns false for a null setting, so a missing
                // IsServiceRunning value is treated as not running.
                if (!Convert.ToBoolean(GlobalSetting.GetSetting(CoreConstants.IsServiceRunning)))
                {
                    VAMessageBox.Show(AppLocalizationConverter.AppResourceProvider, "res_ServiceIsNotRunning", "res_ApplicationTitle", MessageIcon.ErrorIcon, true);
                    return false;
                }

                // Only the first widget is used; the as cast yields null for any other type, which
                // ends the operation with false.
                _WidgetControl = (Device.WidgetCollection[0].Widget as WidgetControl);
                if (_WidgetControl == null || _WidgetControl.Content == null || _WidgetControl.Container == null)
                {
                    return false;
                }

                _Controllers = (Device as DeviceUI).GetControllers(string.Empty,false);
                if (_Controllers == null || _Controllers.Count <= 0)
                {
                    return false;
                }

                // DoWork runs on a thread-pool thread, while RunWorkerCompleted is raised on the
                // thread that called RunWorkerAsync, here the UI thread, so the completion handler
                // may touch WPF objects directly.
                _WorkerThread = new BackgroundWorker();
                _WorkerThread.WorkerSupportsCancellation = true;
                _WorkerThread.DoWork += new DoWorkEventHandler(OnLoadConfigrationWork);
                _WorkerThread.RunWorkerCompleted += new RunWorkerCompletedEventHandler(OnLoadConfigrationWorkCompleted);

                _ProgressWindow = new VAProgressWindow((Device as DeviceUI).UnityContainer);
                _ProgressWindow.Information = Device.ResourceProvider.GetString("res_LoadingConfiguration");
                _ProgressWindow.AttachWorker(_WorkerThread);

                // The chosen path reaches OnLoadConfigrationWork as e.Argument.
                _WorkerThread.RunWorkerAsync(_FilePath);
                // ShowDialog blocks this call; the completion handler assigns _Result and then
                // calls Dispose, which closes this window through CloseWindow.
                _ProgressWindow.ShowDialog();

                return _Result;

            }
            catch (Exception ex)
            {
                // Any exception raised while setting up makes Execute return false after logging.
                _Result = false;
                Log.ErrorException(Thread.CurrentThread.ManagedThreadId, Assembly.GetExecutingAssembly().GetName().Name + "." + MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, "Exception raised:" + ex.Message, ex);
            }
            return _Result;
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Points the identity at an offline connector and connects it. For example, an RTS device
        /// whose protocol type is "RTS" gets "dpi.rtsacp.serial.offline", because "RTSACP" contains
        /// "RTS"; every other model gets the Modbus offline type.
        /// </summary>
        private DiagnosticInfo SetOfflineDataSourceConnector()
        {
            Log.Info("LoadConfigration:: Creating offline datasource");
            // Starts as Bad, so a missing identity is reported as failure.
            DiagnosticInfo DiagnosticInfo = new DiagnosticInfo() { StatusCode = StatusCode.Bad };

            NamedProperties SourceIdentity = Device.Identity;
            if (SourceIdentity == null)
            {
                return DiagnosticInfo;
            }

            // Saved to the field so that OnLoadConfigrationWorkCompleted can restore it through
            // SetOriginalDataSourceConnector.
            if (SourceIdentity.ContainsKey(CoreConstants.CONNECTIONTYPE))
            {
                connectionType = SourceIdentity[CoreConstants.CONNECTIONTYPE];
            }
            if (Device.Identity.DeviceModel.Equals("RTS"))
            {
                // The test runs backwards: it asks whether the enum name contains the identity's
                // protocol string, so any substring of "RTSACP" selects the RTSACP offline type.
                if (ProtocolType.RTSACP.ToString().Contains(Device.Identity.ProtocolType))
                {
                    SourceIdentity[CoreConstants.CONNECTIONTYPE] = "dpi.rtsacp.serial.offline";
                }
                else
                {
                    SourceIdentity[CoreConstants.CONNECTIONTYPE] = "dpi.modbus.serial.offline";
                }
            }
            else
            {
                SourceIdentity[CoreConstants.CONNECTIONTYPE] = "dpi.modbus.serial.offline";
            }

            _OfflineDataSourceConnector = ChannelFactory.GetDeviceConnector(SourceIdentity);
            DiagnosticInfo.StatusCode = _OfflineDataSourceConnector.Initialize(SourceIdentity);
            // Connect runs only after a good Initialize and when not already connected; otherwise
            // the returned diagnostic carries the Initialize status.
            if (StatusCode.IsGood(DiagnosticInfo.StatusCode) && _OfflineDataSourceConnector != null && !_OfflineDataSourceConnector.IsConnected)
            {
                DiagnosticInfo = _OfflineDataSourceConnector.Connect();
            }

            // When the identity had no connection type before, the key added above is removed;
            // when it had one, the offline value stays until the completion handler writes the
            // saved one back.
            if (string.IsNullOrEmpty(connectionType) && SourceIdentity.ContainsKey(CoreConstants.CONNECTIONTYPE))
            {
                SourceIdentity.Remove(CoreConstants.CONNECTIONTYPE);
            }
            return DiagnosticInfo;
        }

        /// <summary>
        /// Called from the completion handler with the saved connection type, which this parameter
        /// shadows; it builds and connects a fresh connector, and the caller ignores the returned
        /// diagnostic.
        /// </summary>
        private DiagnosticInfo SetOriginalDataSourceConnector(string connectionType)
        {
            DiagnosticInfo DiagnosticInfo = new DiagnosticInfo() { StatusCode = StatusCode.Bad };

            NamedProperties SourceIdentity = Device.Identity;
            if (SourceIdentity == null)
            {
                return DiagnosticInfo;
            }

            SourceIdentity[CoreConstants.CONNECTIONTYPE] = connectionType;

            _DataSourceConnector = ChannelFactory.GetDeviceConnector(SourceIdentity);
            DiagnosticInfo.StatusCode = _DataSourceConnector.Initialize(SourceIdentity);
            if (StatusCode.IsGood(DiagnosticInfo.StatusCode) && _DataSourceConnector != null && !_DataSourceConnector.IsConnected)
            {
                DiagnosticInfo = _DataSourceConnector.Connect();
            }
            return DiagnosticInfo;
        }

        /// <summary>
        /// Returns the WidgetController behind a tab's content, or null when the content is not a
        /// WidgetControl or its controller is not a WidgetController.
        /// </summary>
        private WidgetController GetController(object tabContent)
        {
            WidgetControl Content = tabContent is WidgetControl ? tabContent as WidgetControl : null;
            if (Content == null || Content.Controller == null || !(Content.Controller is WidgetController))
            {
                return null;
            }
            return Content.Controller as WidgetController; 
        }

        /// <summary>
        /// Shows the open dialog starting at the desktop and returns the selected path only for the
        /// accepted extensions; cancel, an .xml file or any other extension returns an empty
        /// string.
        /// </summary>
        private string GetFilePath()
        {
            string _FilePath = string.Empty;
            OpenFileDialog FileDialog = new OpenFileDialog();
            FileDialog.InitialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.Desktop);
            FileDialog.Filter = GetFilterType();

            // ShowDialog returns a nullable bool; cancel yields false, so the path stays empty.
            if ((bool)FileDialog.ShowDialog() && !string.IsNullOrEmpty(FileDialog.FileName))
            {
                // The comparison is done in lower case, so "Config.TEC2" is accepted. This list is
                // checked independently of the filter, so a file of another model's type typed
                // into the dialog is still accepted.
                if (FileDialog.FileName.ToLower().EndsWith(".cfg") ||
                    FileDialog.FileName.ToLower().EndsWith(".tec") ||
                    FileDialog.FileName.ToLower().EndsWith(".tec2") ||
                    FileDialog.FileName.ToLower().EndsWith(".320ab") ||
                    FileDialog.FileName.ToLower().EndsWith(".mpa") ||
                    FileDialog.FileName.ToLower().EndsWith(".hqdcm32") ||
                    FileDialog.FileName.ToLower().EndsWith(".hqdcm33") ||
                    FileDialog.FileName.ToLower().EndsWith(".rts") ||
                    FileDialog.FileName.ToLower().EndsWith(".dxf")) 
                {
                    _FilePath = FileDialog.FileName;
                }
                else if (FileDialog.FileName.ToLower().EndsWith(".xml"))
                {
                    // An .xml selection only shows a message; the path stays empty and Execute
                    // returns false.
                    VAMessageBox.Show(Device.ResourceProvider, "dnt_NotImplemented", "res_ApplicationTitle", MessageIcon.InformationIcon, true);
                }
            }
            return _FilePath;
        }

        /// <summary>
        /// Builds the dialog filter as alternating "label|pattern" pairs chosen by the device
        /// model.
        /// </summary>
        private string GetFilterType()
        {
            string _Filter = string.Empty;
            switch (Device.Identity.DeviceModel)
            {
                case VAUIConstants.TEC2000:
                case VAUIConstants.Model500:
                case VAUIConstants.TEC2:
                case VAUIConstants.EHO:
                    _Filter = "Cfg Documents(*.cfg) |*.cfg|TEC Documents(*.TEC) |*.TEC|TEC Documents(*.TEC2) |*.TEC2|Device Information(*.dxf) |*.dxf";
                    break;
                case VAUIConstants.M2CP:
                    _Filter = "Cfg Documents(*.cfg) |*.cfg|320AB Documents(*.320ab) |*.320AB|Device Information(*.dxf) |*.dxf";
                    break;
                case VAUIConstants.HQDCM32:
                    _Filter = "Cfg Documents(*.cfg) |*.cfg|HQDCM32 Documents(*.hqdcm32) |*.HQDCM32|Device Information(*.dxf) |*.dxf";
                    break;
                case VAUIConstants.HQDCM33:
                    _Filter = "Cfg Documents(*.cfg) |*.cfg|HQDCM33 Documents(*.hqdcm33) |*.HQDCM33|Device Information(*.dxf) |*.dxf";
                    break;
                case VAUIConstants.MPA:
                    _Filter = "Cfg Documents(*.cfg) |*.cfg|MPA Documents(*.mpa) |*.mpa|Device Information(*.dxf) |*.dxf";
                    break;
                case VAUIConstants.RTS:
                    // An RTS device on Modbus is offered .cfg and .dxf files; any other RTS
                    // protocol is offered only .rts files.
                    if (Device != null && Device.Identity.ProtocolType.Equals(ProtocolType.Modbus.ToString()))
                        _Filter = "Cfg Documents(*.cfg) |*.cfg|Device Information(*.dxf) |*.dxf";
                    else
                        _Filter = "Device Information(*.rts) |*.rts";
                    break;
                case VAUIConstants.XTE3000:
                case VAUIConstants.ICON2000:
                case VAUIConstants.ICON3000:
                case VAUIConstants.EFS:
                case VAUIConstants.F01:
                    _Filter = "Cfg Documents(*.cfg) |*.cfg|Device Information(*.dxf) |*.dxf";
                    break;
                default:
                    // Models not listed above fall back to .cfg and .tec files.
                    _Filter = "Cfg Documents(*.cfg) |*.cfg|TEC Documents(*.tec) |*.TEC";
                    break;
            }
            return _Filter;
        }

        /// <summary>
        /// Reads one controller synchronously from the device and records in Widget.IsReadOnce
        /// whether the read succeeded; the worker uses that flag to skip controllers already read.
        /// </summary>
        private bool ReadTabItemValues(IWidgetController controller)
        {
            Device.SetCommunicationStatus(0);
            StatusCode StatusCode = StatusCode.Bad;
            // Synchronous read operation for the selected tab
            controller.RefreshSync(out StatusCode, true);
            controller.Widget.IsReadOnce = StatusCode.IsGood(StatusCode) ? true : false;
            return controller.Widget.IsReadOnce;
        }

        /// <summary>
        /// True only when the offline connector came up with a good status, a file path was passed,
        /// and the connector exposes both a data source and a channel, which the worker
        /// dereferences next.
        /// </summary>
        private bool ValidateCondition(DiagnosticInfo diagnosticInfo, object argument)
        {
            if (diagnosticInfo != null && argument != null &&
                StatusCode.IsGood(diagnosticInfo.StatusCode) &&
                _OfflineDataSourceConnector != null &&
                _OfflineDataSourceConnector.DataSource != null &&
                _OfflineDataSourceConnector.DataSource.Channel != null)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Reads the controller's items from the offline data source, whose channel has already
        /// parsed the file in OnLoadConfigrationWork, and writes each value into the matching
        /// control. It returns the status of the read itself, not of the individual updates.
        /// </summary>
        private StatusCode ReadAndUpdateUserValues(IWidgetController controller)
        {
            var itemCollection = controller.GetItemsToReadCollection(true);
            ItemValueResultCollection itemValueResults;
            DiagnosticInfoCollection diagnosticInfos;

            StatusCode statusCode = _OfflineDataSourceConnector.DataSource.Read(new OperationContext(), itemCollection, out itemValueResults, out diagnosticInfos);

            if (StatusCode.IsGood(statusCode) && itemValueResults != null && itemValueResults.Count > 0)
            {
                foreach (ItemValueResult itemValue in itemValueResults)
                {
                    if (itemValue != null && controller!=null)
                    {
                        // A control may be absent for a name; for HART devices a second lookup
                        // replaces "VA_" with "VA_HART", e.g. "VA_Speed" becomes "VA_HARTSpeed".
                        // Replace changes every occurrence in the name.
                        IControl uiControl = controller.GetControl(itemValue.Name);
                        if (uiControl == null)
                        {
                            if (Device.Identity.ProtocolType == "HART")
                            {
                                uiControl = controller.GetControl(itemValue.Name.Replace("VA_", "VA_HART"));
                            }
                            if (uiControl == null)
                            {
                                // Values without a control are logged and skipped, so they do not
                                // fail the read.
                                Log.Info(string.Format("Control is not available for {0}", itemValue.Name));
                                continue;
                            }
                        }

                        if (itemValue != null && itemValue.Value != null)
                        {
                            if (uiControl.Definition.DataType != null)
                            {
                                // UInt16 controls get a truncated whole number: "12.9" becomes
                                // 12.0 and then 12. Convert.ToUInt16 throws OverflowException for
                                // results outside 0 to 65535.
                                if (uiControl.Definition.DataType.Equals(CoreConstants.UInt16))
                                {
                                    if (itemValue.Value is double || itemValue.Value is float || itemValue.Value is string)
                                    {
                                        itemValue.Value = Convert.ToUInt16(Math.Truncate(Convert.ToDouble(itemValue.Value)));
                                    }
                                }
                            }
                            uiControl.UpdateDataSetValue(itemValue.Value);
                        }
                    }
                }
            }
            return statusCode;
        }
        /// <summary>
        /// Returns true only for a TEC2000 export file whose register 1007 has bit 3 set, loaded
        /// into a device whose CCM revision is within the bounds; the completion handler then shows
        /// the reverse-rotation message.
        /// </summary>
        private bool CheckLoadedConfigFile()
        {
            bool IsAvailable = false;
            string AValue = string.Empty;
            try
            {
                int StartingAddress = 0;
                int EndAddress = 0;

                if (_addressValueMapAsInFile != null && _addressValueMapAsInFile.Count > 0)
                {
                    if (_addressValueMapAsInFile.ContainsKey(TEC2000ExportedConfigFileStartingAddress))
                    {
                        StartingAddress = TEC2000ExportedConfigFileStartingAddress;
                    }
                    // Last() follows the dictionary's enumeration order, so EndAddress is the key
                    // enumerated last, not necessarily the highest address.
                    if (_addressValueMapAsInFile.ContainsKey(_addressValueMapAsInFile.Last().Key))
                    {
                        EndAddress = _addressValueMapAsInFile.Last().Key;
                    }
                }

                if (StartingAddress == TEC2000ExportedConfigFileStartingAddress)
                {
                    if (EndAddress == DCMlinkExportedConfigFileEndAddress || EndAddress == EndAddressOfTECLINCExportedConfigFileOfTEC2000)
                    {
                        if (_addressValueMapAsInFile.ContainsKey(ThreePhaseRegisterNumber))
                        {
                            _addressValueMapAsInFile.TryGetValue(ThreePhaseRegisterNumber, out AValue);
                            // Bit 3 of the register value is isolated and shifted down: "9" is
                            // 1001 in binary, giving 1 and true, while "7" gives 0 and false.
                            if (Convert.ToBoolean((Convert.ToInt16(AValue) & 0x0008) >> 3))
                            {
                                object RevH = null;
                                Device.Read("VA_CCMRevision1", out RevH);
                                // The three revision parts are read from the device one at a time,
                                // each only after the previous one passed. For example, 1.0.8 and
                                // 0.0.5 pass, while 1.0.9 and 1.1.0 fail.
                                if (RevH != null && Convert.ToInt32(RevH) <= CCMRevisionHigh)
                                {
                                    object RevM = null;
                                    Device.Read("VA_CCMRevision2", out RevM);
                                    if (RevM != null && Convert.ToInt32(RevM) == CCMRevisionMid)
                                    {
                                        object RevL = null;
                                        Device.Read("VA_CCMRevision3", out RevL);
                                        if (RevL != null && Convert.ToInt32(RevL) <= CCMRevisionLow)
                                        {
                                            IsAvailable = true;
                                        }
                                    }
                                }
                            }

                        }
                    }
                }
            }
            catch (ArgumentOutOfRangeException ex)
            {
                // Only ArgumentOutOfRangeException is caught here; a FormatException from a
                // non-numeric register value reaches the completion handler's catch instead.
                Log.ErrorException(Thread.CurrentThread.ManagedThreadId, Assembly.GetExecutingAssembly().GetName().Name + "." + MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, "Exception raised:" + ex.Message, ex);
            }
            return IsAvailable;
        }
        #endregion

        #region EventHandlers

        /// <summary>
        /// Runs on the worker thread; e.Result ends as true only when the file parsed and every
        /// required device read and control update succeeded.
        /// </summary>
        private void OnLoadConfigrationWork(object sender, DoWorkEventArgs e)
        {
            bool result = false;
            bool isMandatoryPresent = false;
            try
            {
                // IsDataMonitoring stays true for the whole load and is reset in the completion
                // handler.
                if (Device is DeviceUI)
                {
                    (Device as DeviceUI).IsDataMonitoring = true;
                }

                DiagnosticInfo DataSourceDiagnostics = SetOfflineDataSourceConnector();

                if (ValidateCondition(DataSourceDiagnostics, e.Argument))
                {
                    _Channel = _OfflineDataSourceConnector.DataSource.Channel as IVAChannel;
                    if (_Channel == null)
                    {
                        return;
                    }

                    // Parsing fills result, isMandatoryPresent and _addressValueMapAsInFile.
                    _Channel.ReadAndParseFile(e.Argument as string, out result, out isMandatoryPresent, ref _addressValueMapAsInFile);

                    if (!result)
                    {
                        // An invalid file stops the load here with e.Result set to false.
                        VAMessageBox.Show(Device.ResourceProvider, "res_Selectedconfigurationfileisinvalid", "res_ApplicationTitle", MessageIcon.StopIcon, true);
                        e.Result = result;
                        return;
                    }
                    // When this flag is true a warning is shown and the load continues; the value
                    // written to e.Result here is replaced by the assignment at the end of the
                    // method.
                    if (isMandatoryPresent)
                    {
                        VAMessageBox.Show(Device.ResourceProvider, "res_Selectedconfigurationfiledoesntcontainallregister", "res_ApplicationTitle", MessageIcon.WarningIcon, true);
                        e.Result = isMandatoryPresent;
                    }

                    (Device as DeviceUI).IsOperationCompleted = true;

                    // With a database node selected, no device reads are made and the parsed
                    // values are applied directly.
                    if (!(Device as DeviceUI).IsDataBaseNodeSelected)
                    {
                        // A controller that has not been read yet is read from the device, but
                        // only while every earlier read succeeded. After the first failure result
                        // stays false and the remaining controllers are skipped.
                        _Controllers.ForEach(C =>
                        {
                            if (result && C != null && !C.Widget.IsReadOnce)
                            {
                                result = ReadTabItemValues(C);
                            }
                            else if (result && C != null && C.Widget != null)
                            {
                                result = C.Widget.IsReadOnce;
                            }
                        });
                    }

                    // Values are written on the UI thread because they update each controller's
                    // user controls.
                    if (result)
                    {
                        // Dispatch call is used because of updating each controller(s) usercontrol.
                        Application.Current.Dispatcher.Invoke((System.Action)delegate
                        {
                            // Update all available control's value.
                            _Controllers.ForEach(C =>
                            {
                                // A controller is skipped when it is null or has no bindable
                                // items; once one read fails, result becomes false and the
                                // remaining controllers are left unchanged.
                                if ( C != null & result && C.BindableItemCollection != null && C.BindableItemCollection.Count > 0)
                                {
                                    result = StatusCode.IsGood(ReadAndUpdateUserValues(C)) ? true : false;
                                }
                            });
                        });
                    }

                    // For an RTS device loaded on a database node, only the expander whose header
                    // matches the bus value from the file is shown.
                    if (result && (Device as DeviceUI).IsDataBaseNodeSelected && Device.Identity.DeviceName.Equals("RTS"))
                    {
                        Application.Current.Dispatcher.Invoke((System.Action)delegate
                        {
                            IControl control = GetControl(CoreConstants.VA_Bus);
                            if (control != null)
                            {
                                // The bus text is compared with the header of each ExpanderLayout
                                // that shares the bus control's panel; non-expander children keep
                                // their visibility.
                                string busSelectedVaoue = (control as VAEnumTextBox).DataItem.Text;
                                foreach (IControl child in ((control as VAEnumTextBox).Parent as Panel).Children)
                                {
                                    if (child is ExpanderLayout)
                                    {
                                        if ((child as ExpanderLayout).Header.Equals(busSelectedVaoue))
                                        {
                                            child.Visible = true;
                                        }
                                        else
                                        {
                                            child.Visible = false;
                                        }
                                    }
                                }
                            }
                        });
                    }
                }
                
            }
            catch (Exception ex)
            {
                // An exception leaves result at whatever value it had reached, which is then
                // reported as the outcome.
                Log.Fatal(Thread.CurrentThread.ManagedThreadId, Assembly.GetExecutingAssembly().GetName().Name + "." + MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, ex.Message);
            }
            e.Result = result;
        }

        /// <summary>
        /// Returns the first control with that name across _Controllers in list order, or null.
        /// </summary>
        private IControl GetControl(string name)
        {
            // The foreach casts each entry to WidgetController, so an entry of another
            // IWidgetController type throws InvalidCastException.
            foreach (WidgetController controller in _Controllers)
            {
                if (controller != null)
                {
                    IControl control = controller.GetControl(name);
                    if (control != null)
                    {
                        return control;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Runs on the UI thread once the worker ends. It puts back the original connector, clears
        /// the device's operation flags, reports the outcome and always disposes through the
        /// finally block.
        /// </summary>
        private void OnLoadConfigrationWorkCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            try
            {
                // An empty saved type means the identity had none, and the offline key was already
                // removed.
                if (!string.IsNullOrEmpty(connectionType))
                {
                    SetOriginalDataSourceConnector(connectionType);
                }

                if (Device != null && Device is DeviceUI)
                {
                    (Device as DeviceUI).SetAllTabItemHeaderColor(false);
                    (Device as DeviceUI).IsOperationCompleted = true;
                    (Device as DeviceUI).IsDataMonitoring = false;
                }
                // Reading e.Result while e.Error is set throws a TargetInvocationException, which
                // lands in the catch below.
                if (e.Error != null)
                {
                    Log.Fatal(Thread.CurrentThread.ManagedThreadId, Assembly.GetExecutingAssembly().GetName().Name + "." + MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, e.Error.Message);
                }
                // When e.Result is null, no message is shown and _Result keeps its earlier value.
                if (e.Result != null)
                {
                    _Result = (bool)e.Result;
                    if (_Result)
                    {
                        // The factory-settings widget gets its own completion message and, for a
                        // TEC2 device, the extra reverse-rotation check.
                        if (_WidgetControl.Definition.Name == CoreConstants.FactorySettingWidget)
                        {
                            VAMessageBox.Show(Device.ResourceProvider, Device.ResourceProvider.GetString("res_ImportConfigIsCompletedForFactorySettings"), "res_ApplicationTitle", MessageIcon.InformationIcon, true);

                            if (Device.Identity.DeviceName.Equals("TEC2"))
                            {
                                if (CheckLoadedConfigFile())
                                {
                                    VAMessageBox.Show(Device.ResourceProvider, Device.ResourceProvider.GetString("res_TEC2000ReverseRotationInformation"), "res_ApplicationTitle", MessageIcon.InformationIcon, true);
                                }
                            }
                        }
                        else
                        {
                            VAMessageBox.Show(Device.ResourceProvider, Device.ResourceProvider.GetString("res_ImportConfigIsCompleted"), "res_ApplicationTitle", MessageIcon.InformationIcon, true);
                        }

                        //specify the variable indicates Load configuration operation has completed.
                        GlobalSetting.SetSetting(CoreConstants.IsLoadConfiguration, false);
                    }
                    else
                    {
                        // On failure the IsLoadConfiguration setting is not reset here.
                        VAMessageBox.Show(Device.ResourceProvider, Device.ResourceProvider.GetString("res_LoadConfigIsNotCompleted"), "res_ApplicationTitle", MessageIcon.ErrorIcon, true);
                    }
                }
            }
            catch (Exception ex)
            {
                Log.ErrorException(Thread.CurrentThread.ManagedThreadId, Assembly.GetExecutingAssembly().GetName().Name + "." + MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, "Exception raised:" + ex.Message, ex);
            }
            finally
            {
                // Dispose runs whether or not reporting threw, which closes the progress window
                // and ends the ShowDialog wait in Execute.
                Dispose(true);
            }
        }

        #endregion

        #region IDisposable Members

        /// <summary>
        /// Releases everything created for one load. Order matters: the worker is unhooked before
        /// the progress window closes, and the channel is released against the offline data source
        /// before the connector references are dropped.
        /// </summary>
        protected override void Dispose(bool isDisposable)
        {
            if (isDisposable)
            {
                if (_WorkerThread != null)
                {
                    if (_WorkerThread.IsBusy)
                    {
                        // CancelAsync only sets the cancellation request; OnLoadConfigrationWork
                        // never reads CancellationPending.
                        _WorkerThread.CancelAsync();
                    }
                    // Removing a new delegate instance works because delegate equality compares
                    // the target and the method.
                    _WorkerThread.DoWork -= new DoWorkEventHandler(OnLoadConfigrationWork);
                    _WorkerThread.RunWorkerCompleted -= new RunWorkerCompletedEventHandler(OnLoadConfigrationWorkCompleted);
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
                    // Clear empties the list instance returned by GetControllers before the
                    // reference is dropped.
                    _Controllers.Clear();
                    _Controllers = null;
                }
                if (_Channel != null)
                {
                    // _OfflineDataSourceConnector is still set here, because it is nulled only
                    // after the channel block.
                    _Channel.ReleaseChannel(_OfflineDataSourceConnector.DataSource);
                    _Channel.Shutdown();
                    _Channel.Dispose();
                    _Channel = null;
                }                
                // Only the references are dropped here; neither connector is disposed in this
                // method.
                _OfflineDataSourceConnector = null;
                _DataSourceConnector = null;
            }
        }

        #endregion
    }
}
