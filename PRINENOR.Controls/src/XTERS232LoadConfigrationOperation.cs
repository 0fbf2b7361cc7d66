/*
 * Loads an ICON or XTE actuator configuration file into the device's UI controls by way of an
 * offline serial data source. Execute checks the device, the chosen file and that the service is
 * running. It then runs OnLoadConfigrationWork on a BackgroundWorker behind a modal progress
 * window. The worker switches the identity's CONNECTIONTYPE to an offline connector and hands the
 * file to that connector's channel for parsing. Next it reads any tab not yet read from the
 * device, then reads values from the offline source into the controls on the UI thread.
 * OnLoadConfigrationWorkCompleted restores the saved connection type, reports the outcome and
 * always disposes the worker, the window, the channel and the connectors.
 */
using DPI;
using DPI.Common;
using DPI.Core;
using DPI.Data;
using DPI.DeviceUI;
using DPI.Network;
using DPI.UI;
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Windows;

namespace PRINENOR.Controls
{
    public class XTERS232LoadConfigrationOperation : OperationBase, IOperation, IDisposable
    {        
        /// <summary>
        /// Channel of the offline data source. It is set only after ValidateCondition passes, and
        /// Dispose releases and shuts it down.
        /// </summary>
        private PRINENOR.Core.IVAXTERS232Channel _Channel = null;
        private BackgroundWorker _WorkerThread = null;
        private VAProgressWindow _ProgressWindow;
        private DPI.Controls.WidgetControl _WidgetControl;
        /// <summary>
        /// Connector built with the offline connection type. Its data source supplies the imported
        /// values.
        /// </summary>
        private IDataSourceConnector _OfflineDataSourceConnector;
        /// <summary>
        /// Connector rebuilt with the saved connection type after the work ends.
        /// </summary>
        private IDataSourceConnector _DataSourceConnector;
        /// <summary>
        /// Filled by the channel's ReadAndParseXMLFile through a ref argument.
        /// </summary>
        private Dictionary<object, object> _ObjectValueMapAsInFile;
        private List<IWidgetController> _Controllers;

        private bool _Result = true;
        /// <summary>
        /// The identity's CONNECTIONTYPE before the offline switch. It stays empty when the
        /// identity had none, and then no connector is rebuilt at the end.
        /// </summary>
        private string connectionType = string.Empty;

        
        public XTERS232LoadConfigrationOperation(IWidgetController deviceDataConfiguration)
            : base(deviceDataConfiguration)
        {
        }

        public bool Execute()
        {
            try
            {
                // Set before any check. Only a successful completion clears it, so early returns
                // and failures leave it set.
                GlobalSetting.SetSetting("IsLoadConfiguration", true);
                _Result = true;
                if (this.Device == null || this.Device.Identity == null || this.Device.Identity.Count <= 0 || string.IsNullOrEmpty(Device.Identity.DeviceModel))
                {
                    return false;
                }

                string file = GetFilePath();
                if (string.IsNullOrEmpty(file))
                {
                    return false;
                }

                // Checked after the file is chosen, so the user picks a file before being told the
                // service is not running.
                if (!Convert.ToBoolean(GlobalSetting.GetSetting("IsServiceRunning")))
                {
                    VAMessageBox.Show(DPI.Controls.AppLocalizationConverter.AppResourceProvider, "res_ServiceIsNotRunning", "res_ApplicationTitle", MessageIcon.ErrorIcon, true);
                    return false;
                }

                // Assumes WidgetCollection has at least one entry. An empty collection throws, and
                // the catch below logs it and returns false.
                _WidgetControl = (this.Device.WidgetCollection[0] as IWidgetController).Widget as DPI.Controls.WidgetControl;
                if (_WidgetControl == null || _WidgetControl.Content == null || _WidgetControl.Container == null)
                {
                    return false;
                }                

                // These controllers are both the tabs read from the device and the targets of the
                // imported values.
                _Controllers = (this.Device as DeviceUI).GetControllers("", false);
                if (_Controllers == null || _Controllers.Count <= 0)
                {
                    return false;
                }

                // create worker thread
                _WorkerThread = new BackgroundWorker();
                // Cancellation is enabled so that Dispose can call CancelAsync while the worker is
                // busy.
                _WorkerThread.WorkerSupportsCancellation = true;

                // create the events associated with background worker
                _WorkerThread.DoWork += new DoWorkEventHandler(OnLoadConfigrationWork);
                _WorkerThread.RunWorkerCompleted += new RunWorkerCompletedEventHandler(OnLoadConfigrationWorkCompleted);

                //Initialize the progress window
                _ProgressWindow = new VAProgressWindow((this.Device as DeviceUI).UnityContainer);
                _ProgressWindow.Information = Device.ResourceProvider.GetString("res_LoadingConfiguration");
                _ProgressWindow.AttachWorker(_WorkerThread);

                // start the worker thread

                _WorkerThread.RunWorkerAsync(file);
                // The modal dialog keeps the dispatcher running. That serves the Dispatcher.Invoke
                // call made by the worker and lets the completion handler set _Result and dispose
                // before control returns.
                _ProgressWindow.ShowDialog();

                return _Result;
            }
            catch (Exception ex)
            {
                Log.ErrorException(Thread.CurrentThread.ManagedThreadId, Assembly.GetExecutingAssembly().GetName().Name + "." + MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, "Exception raised:" + ex.Message, ex);
                // An exception raised before the worker finishes is reported as false.
                _Result = false;
            }
            return _Result;
        }

        /// <summary>
        /// Builds and connects a connector for the offline serial type by writing that type into
        /// the shared identity. The previous type is saved in connectionType. When there was none,
        /// the key is removed again; when there was one, the identity keeps the offline value until
        /// SetOriginalDataSourceConnector writes it back. Returns Bad when the identity is null,
        /// and otherwise the Initialize or Connect status.
        /// </summary>
        private DiagnosticInfo SetOfflineDataSourceConnector()
        {
            Log.Info("LoadConfigration:: Creating offline datasource");
            DiagnosticInfo diagnosticInfo = new DiagnosticInfo();
            diagnosticInfo.StatusCode = StatusCode.Bad;
            NamedProperties IdentContext = this.Device.Identity;
            if (IdentContext == null)
            {
                return diagnosticInfo;
            }
            if (IdentContext.ContainsKey("CONNECTIONTYPE"))
            {
                connectionType = IdentContext["CONNECTIONTYPE"];
            }
            IdentContext["CONNECTIONTYPE"] = "dpi.xters232.serial.offline";
            _OfflineDataSourceConnector = ChannelFactory.GetDeviceConnector(IdentContext);
            diagnosticInfo.StatusCode = _OfflineDataSourceConnector.Initialize(IdentContext);

            // Connect is attempted only after a good Initialize and only when the connector is not
            // already connected.
            if (StatusCode.IsGood(diagnosticInfo.StatusCode) && _OfflineDataSourceConnector != null && !_OfflineDataSourceConnector.IsConnected)
            {
                diagnosticInfo = _OfflineDataSourceConnector.Connect();
            }
            if (string.IsNullOrEmpty(connectionType) && IdentContext.ContainsKey("CONNECTIONTYPE"))
            {
                IdentContext.Remove("CONNECTIONTYPE");
            }
            return diagnosticInfo;
            
        }

        /// <summary>
        /// Writes the saved type back into the identity, then builds, initializes and connects a
        /// fresh connector for it, in the same steps used for the offline one.
        /// </summary>
        private DiagnosticInfo SetOriginalDataSourceConnector(string connectionType)
        {
            DiagnosticInfo diagnosticInfo = new DiagnosticInfo();
            diagnosticInfo.StatusCode = StatusCode.Bad;
            NamedProperties IdentContext = this.Device.Identity;
            if (IdentContext == null)
            {
                return diagnosticInfo;
            }
            IdentContext["CONNECTIONTYPE"] = connectionType;
            _DataSourceConnector = ChannelFactory.GetDeviceConnector(IdentContext);
            diagnosticInfo.StatusCode = _DataSourceConnector.Initialize(IdentContext);
            if (StatusCode.IsGood(diagnosticInfo.StatusCode) && _DataSourceConnector != null && !_DataSourceConnector.IsConnected)
            {
                diagnosticInfo = _DataSourceConnector.Connect();
            }
            return diagnosticInfo;
        }

        /// <summary>
        /// Returns the tab content's controller only when the content is a WidgetControl whose
        /// Controller is a WidgetController; otherwise it returns null.
        /// </summary>
        private WidgetController GetController(object tabContent)
        {
            DPI.Controls.WidgetControl uiControl = (tabContent as DPI.Controls.WidgetControl);
            if (uiControl == null || uiControl.Controller == null || !(uiControl.Controller is WidgetController))
            {
                return null;
            }
            return uiControl.Controller as WidgetController;
        }

        private string GetFilePath()
        {
            string filepath = string.Empty;
            OpenFileDialog openFileDialog = new OpenFileDialog();
            openFileDialog.InitialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.Desktop);

            // One filter entry covers all three extensions.
            openFileDialog.Filter = $"ICON, XTE actuator configuration file (*.icon, *.icon3, *.xte)|*.icon;*.icon3;*.xte";
            openFileDialog.Multiselect = false;

            if ((bool)(openFileDialog.ShowDialog()) && openFileDialog.FileName != null && openFileDialog.FileName.Length > 0)
            {
                filepath = openFileDialog.FileName;
            }
            return filepath;
        }

        /// <summary>
        /// Reads the tab's items from the device synchronously and stores in IsReadOnce whether the
        /// read was good. The worker's loop uses that flag to skip tabs already read.
        /// </summary>
        private bool ReadTabItemValues(IWidgetController controller)
        {
            this.Device.SetCommunicationStatus(DPI.Common.ConnectionStatus.Read);
            StatusCode statusCode = StatusCode.Bad;
            controller.RefreshSync(out statusCode, true);
            controller.Widget.IsReadOnce = StatusCode.IsGood(statusCode) ? true : false;
            return controller.Widget.IsReadOnce;
        }

        /// <summary>
        /// True only with a good status, a file argument and an offline connector whose data source
        /// has a channel. Otherwise the worker skips the whole import and reports false.
        /// </summary>
        private bool ValidateCondition(DiagnosticInfo diagnosticInfo, object argument)
        {
            if (diagnosticInfo != null && argument != null && StatusCode.IsGood(diagnosticInfo.StatusCode) && _OfflineDataSourceConnector != null && _OfflineDataSourceConnector.DataSource != null && _OfflineDataSourceConnector.DataSource.Channel != null)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Reads the controller's items from the offline data source, not from the device, and
        /// writes each returned value into the matching control. Returns the read status; a bad
        /// status or an empty result changes nothing.
        /// </summary>
        private StatusCode ReadAndUpdateUserValues(IWidgetController controller)
        {
            ItemCollection items = controller.GetItemsToReadCollection(true);
            ItemValueResultCollection itemValues = null;
            DiagnosticInfoCollection diagnosticInfos = null;
            StatusCode statusCode = _OfflineDataSourceConnector.DataSource.Read(new OperationContext(), items, out itemValues, out diagnosticInfos);

            if (StatusCode.IsGood(statusCode) && itemValues != null && itemValues.Count > 0)
            {
                foreach (ItemValueResult result in itemValues)
                {
                    if (result == null || controller == null)
                        continue;

                    IControl control = controller.GetControl(result.Name);
                    if (control == null)
                    {
                        // For HART, a name with no control is retried with "VA_" replaced by
                        // "VA_HART", so VA_Speed becomes VA_HARTSpeed. Replace changes every
                        // occurrence in the name.
                        if (this.Device.Identity.ProtocolType == "HART")
                        {
                            control = controller.GetControl(result.Name.Replace("VA_", "VA_HART"));
                        }
                        if (control == null)
                        {
                            Log.Info(string.Format("Control is not available for {0}", result.Name));
                            continue;
                        }
                    }
                    if ((result != null) && (result.Value != null))
                    {
                        // UInt16 controls receive a whole number. A double, float or text value is
                        // converted to double with the current culture and truncated, so 12.9
                        // gives 12. A negative value or one above 65535 makes Convert.ToUInt16
                        // throw.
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
            return statusCode;
        }


        /// <summary>
        /// Runs on the worker thread with the file path as its argument. If the offline connector
        /// setup fails, result stays false. A null channel returns before e.Result is set, so the
        /// completion handler shows neither message.
        /// </summary>
        private void OnLoadConfigrationWork(object sender, DoWorkEventArgs e)
        {
            bool result = false;
            bool isMissingObjectsInFile = false;
            bool isImportedThirdParty = false;
            try
            {
                DiagnosticInfo diagnosticInfo = SetOfflineDataSourceConnector();
                if (ValidateCondition(diagnosticInfo, e.Argument))
                {
                    _Channel = _OfflineDataSourceConnector.DataSource.Channel as PRINENOR.Core.IVAXTERS232Channel;
                    if (_Channel == null)
                    {
                        return;
                    }
                    // The schema is expected in the directory of the executing assembly. The
                    // offline channel does the parsing and fills _ObjectValueMapAsInFile.
                    string schemaFilePath = System.IO.Path.GetDirectoryName(Assembly.GetExecutingAssembly().CodeBase) + "//ObjectSchema.xsd";                    
                    _Channel.ReadAndParseXMLFile(e.Argument as string, schemaFilePath, out result, out isMissingObjectsInFile, out isImportedThirdParty, ref _ObjectValueMapAsInFile);

                    // An invalid file stops the work with false before any tab is read.
                    if (!result)
                    {
                        VAMessageBox.Show(this.Device.ResourceProvider, @"res_Selectedconfigurationfileisinvalid", "res_ApplicationTitle", MessageIcon.StopIcon, true);
                        e.Result = result;
                        return;
                    }
                    else if (isMissingObjectsInFile && isImportedThirdParty)
                    {
                        VAMessageBox.Show(this.Device.ResourceProvider, @"res_SelectedconfigurationfiledoesntcontainallObjectAndThirdParty", "res_ApplicationTitle", MessageIcon.WarningIcon, true);
                        e.Result = isMissingObjectsInFile;
                    }
                    else if (isMissingObjectsInFile)
                    {
                        VAMessageBox.Show(this.Device.ResourceProvider, @"res_SelectedconfigurationfiledoesntcontainallObject", "res_ApplicationTitle", MessageIcon.WarningIcon, true);
                        e.Result = isMissingObjectsInFile;
                    }
                    else if(isImportedThirdParty)
                    {
                        VAMessageBox.Show(this.Device.ResourceProvider, @"res_ImportedThirdPartyFile", "res_ApplicationTitle", MessageIcon.WarningIcon, true);
                    };

                    (this.Device as DeviceUI).IsOperationCompleted = true;

                    // Device reads happen only when no database node is selected. Otherwise result
                    // stays true from parsing and the import goes straight to the offline values.
                    if (!(this.Device as DeviceUI).IsDataBaseNodeSelected)
                    {
                        _Controllers.ForEach(C =>
                        {
                            // Once one read fails, result stays false for the remaining tabs,
                            // which are then skipped.
                            if (result && C != null && !C.Widget.IsReadOnce)
                            {
                                result = ReadTabItemValues(C);
                            }
                            else if (result && C != null && C.Widget != null)
                            {
                                // Reached only for tabs already read, so this keeps result true.
                                result = C.Widget.IsReadOnce;
                            }
                        });
                    }

                    if (result)
                    {
                        // Controls are written on the UI thread. The first controller whose
                        // offline read is not good sets result to false and stops the remaining
                        // controllers.
                        System.Windows.Application.Current.Dispatcher.Invoke((Action)delegate
                        {
                            _Controllers.ForEach(C =>
                            {
                                if (C != null && result)
                                {
                                    result = StatusCode.IsGood(ReadAndUpdateUserValues(C)) ? true : false;
                                }
                            });
                        });
                    }
                }
            }
            catch (Exception ex)
            {
                // The exception is logged, and the result reached so far is the one reported.
                Log.Fatal(Thread.CurrentThread.ManagedThreadId, Assembly.GetExecutingAssembly().GetName().Name + "." + MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, ex.Message);
            }
            e.Result = result;
        }

        /// <summary>
        /// Runs on the thread that called RunWorkerAsync. The original connector is rebuilt first
        /// whatever the outcome, and the finally block disposes even when reporting throws.
        /// </summary>
        private void OnLoadConfigrationWorkCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            try
            {
                // Skipped when the identity had no CONNECTIONTYPE, because
                // SetOfflineDataSourceConnector already removed the offline value in that case.
                if (!string.IsNullOrEmpty(connectionType))
                {
                    this.SetOriginalDataSourceConnector(connectionType);                    
                }

                if (this.Device != null)
                {
                    (this.Device as DeviceUI).SetAllTabItemHeaderColor(false);
                    (this.Device as DeviceUI).IsOperationCompleted = true;
                }

                if (e.Error != null)
                {
                    Log.Fatal(Thread.CurrentThread.ManagedThreadId, Assembly.GetExecutingAssembly().GetName().Name + "." + MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, e.Error.Message);
                }

                // Only true clears IsLoadConfiguration. A null e.Result, which comes from the
                // null-channel return, shows neither message.
                if (e.Result != null)
                {
                    _Result = (bool)e.Result;
                    if (_Result)
                    {
                        VAMessageBox.Show(this.Device.ResourceProvider, this.Device.ResourceProvider.GetString("res_ImportConfigIsCompleted"), "res_ApplicationTitle", MessageIcon.InformationIcon, true);
                        GlobalSetting.SetSetting("IsLoadConfiguration", false);
                    }
                    else
                    {
                        VAMessageBox.Show(this.Device.ResourceProvider, this.Device.ResourceProvider.GetString("res_LoadConfigIsNotCompleted"), "res_ApplicationTitle", MessageIcon.ErrorIcon, true);
                    }
                }
            }
            catch (Exception ex)
            {
                Log.ErrorException(Thread.CurrentThread.ManagedThreadId, Assembly.GetExecutingAssembly().GetName().Name + "." + MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, "Exception raised:" + ex.Message, ex);
            }
            finally
            {
                this.Dispose(true);
            }
        }

        /// <summary>
        /// Besides the worker, window and controller list, this releases the channel from the
        /// offline data source, shuts it down and disposes it, then drops both connector
        /// references. _Channel is set only after ValidateCondition has confirmed that data source
        /// exists.
        /// </summary>
        protected override void Dispose(bool isDisposable)
        {
            if (isDisposable)
            {
                if (_WorkerThread != null)
                {
                    if (_WorkerThread.IsBusy)
                    {
                        _WorkerThread.CancelAsync();
                    }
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
                    _Controllers.Clear();
                    _Controllers = null;
                }

                if (_Channel != null)
                {
                    _Channel.ReleaseChannel(_OfflineDataSourceConnector.DataSource);
                    _Channel.Shutdown();
                    _Channel.Dispose();
                    _Channel = null;
                }
                _OfflineDataSourceConnector = null;
                _DataSourceConnector = null;       
            }
        }

    }
}
