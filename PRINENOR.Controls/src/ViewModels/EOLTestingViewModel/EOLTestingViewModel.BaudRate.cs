/*
 * Switches the device's serial baud rate on a background worker. SetBaudRate starts the worker and
 * a progress window. OnDoWork_SetBaudRate picks a preference, automatic or explicit rate,
 * SetupDevice reconnects and rebuilds the device for that rate, and OnWorkCompleted_SetBaudRate
 * reports failure and releases the worker. The _device field is shared, and every reconnect on the
 * worker thread replaces it; the identity's BAUDRATE entry is rewritten each time. The automatic
 * path tries each rate listed for a write object, confirms contact with a read, then writes the
 * highest listed rate to the device. The file also declares two plain data holders and a bindable
 * progress model that asks the user how to handle a read error.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Reflection;
using PRINENOR.Controls.Lib;
using DPI.Common;
using DPI.Common.Computing.SmartTaskRunner;
using DPI.Communications;
using DPI.Controls;
using DPI.Data;
using DPI.FF;
using DPI.Hart;
using DPI.Modbus;
using DPI.MVVM;
using DPI.Network;
using DPI.Network.UI;
using DPI.UI;
using DPI.Util;
using Microsoft.Practices.Composite.Events;
using Microsoft.Practices.Unity;
using DPI.Computing.EventAggregator;
using SnapOn.DCMLinkLib;
using VA.Core;
using VA.Database;
using VA.HART;
using VA.XTERS232;
using DPI.Linq;
using VA.Database.Properties;
using System.Text;
using DPI.Included.Protocol.RTSACP;
using VA.FF;
using VAEventAggregator = DPI.Computing.EventAggregator.VAEventAggregator;
using PRINENOR.Controls.LocalHistorian;
using PRINENOR.Controls.ViewModels.RestoreParameters_ViewModel;
using System.Data;
using PRINENOR.Controls.BarGraphWindow;
using PRINENOR.Controls.ScopeWindow;
using PRINENOR.Controls.UploaderWindow;
using System.Threading;
using VA.DeviceManagerHandler.Core;
using PRINENOR.Controls.DeviceAndHistory2ndPanel;
using Microsoft.Practices.Composite.Modularity;
using VA.HART.MVVM;
using System.Data.Common;
using VA.Database.DeviceManager;
using PRINENOR.Controls.Persistence;
using PRINENOR.Controls.ViewModels.DisplayFlyoutMenu;
using VALicense;
using VA.FF.Generic;
using System.Windows.Threading;
using System.Management;
using DPI.DTMCore;
using VA.Modbus;
using VA.Core.Ribbons;
using VAMetsoDevice = VA.FF.Metso.MetsoDevice;
using System.Windows.Ink;
using PRINENOR.Controls.ViewModels.ReportPrintAndSave;
using VA.DeviceManagerHandler;
using VA.FF.Metso;
using CC.XTERS;

namespace PRINENOR.Controls.ViewModels.EOLTestingViewModel
{
    /// <summary>
    /// Plain holder pairing a parameter name with its group name and object ID.
    /// </summary>
    public class ObjectInfo
    {
        public string GroupName { get; set; }

        public short ObjectID { get; set; }

        public string ParameterName { get; set; }
    }

    /// <summary>
    /// Plain holder for a request and a response byte frame, with flags marking free-text frames
    /// and read operations.
    /// </summary>
    public class CustomFrameData
    {
        public bool IsFreeTextFrame { get; set; }
        public bool IsReadOperation { get; set; }
        public int objectId { get; set; }
        public byte[] RequestByteFrame { get; set; }
        public byte[] ResponseByteFrame { get; set; }
    }
    public partial class EOLTestingViewModel : INotifyPropertyChanged
    {
        #region Public Members

        /// <summary>
        /// This is used to set the type and value of the baud or auto baud.
        /// </summary>
        public void SetBaudRate(bool setPreferenceBaudRate, bool setAutoBaudRate, string baudRateToSet)
        {
            // Without a device, an identity or a BAUDRATE entry the call does nothing: no worker
            // starts and no message is shown.
            if (_device != null)
            {
                if (_device.Identity != null)
                {
                    if (_device.Identity.ContainsKey("BAUDRATE"))
                    {
                        // A new worker is created for each call, and the completion handler
                        // unhooks, disposes and clears it; both handlers are attached before
                        // RunWorkerAsync.
                        _bgThread = new BackgroundWorker();
                        _bgThread.DoWork += OnDoWork_SetBaudRate;
                        _bgThread.RunWorkerCompleted += OnWorkCompleted_SetBaudRate;
                        // The three arguments travel as strings in this order: preference flag,
                        // auto flag, rate. OnDoWork_SetBaudRate reads them back by index, so the
                        // order must match there. Example: (false, true, "9600") becomes ["False",
                        // "True", "9600"].
                        List<string> workerArguments = new List<string>() { Convert.ToString(setPreferenceBaudRate), Convert.ToString(setAutoBaudRate), baudRateToSet };
                        // The progress window is built on the UI thread through the dispatcher,
                        // and the worker is attached to it before the worker starts.
                        Application.Current.Dispatcher.Invoke((Action)(() =>
                        {
                            _progressWindow = new VAProgressWindow(_container);
                            _progressWindow.AutoClose = true;
                            _progressWindow.Information = _device.ResourceProvider.GetString("res_SwitchingBaudRate");
                            _progressWindow.AttachWorker(_bgThread);
                            _bgThread.RunWorkerAsync(workerArguments);
                            _progressWindow.ShowProgress(ProgressType.Small);
                        }));
                    }
                }
            }
        }

        /// <summary>
        /// This function is used to perform the Do Work for baud which is going on background.
        /// </summary>
        /// <param name="sender">The sender of the type object which has to be performed.</param>
        /// <param name="e">The type of DoWorkEventArgs to be performed.</param>
        private void OnDoWork_SetBaudRate(object sender, DoWorkEventArgs e)
        {
            bool status = false;
            // Convert.ToBoolean reads back the "True"/"False" strings written by SetBaudRate.
            var workerArguments = e.Argument as List<string>;
            bool isPreferenceBaudRate = Convert.ToBoolean(workerArguments[0]);
            bool isAutoBaudRate = Convert.ToBoolean(workerArguments[1]);
            string baudRateSet = workerArguments[2];

            // The flags are checked in order: the preference wins over auto, and the explicit rate
            // is used only when both flags are false.
            if (isPreferenceBaudRate)
            {
                // An empty preference leaves status false and leaves the device untouched.
                if (!string.IsNullOrEmpty(PreferenceSettingBaudRate))
                {
                    // SetupDevice's result is cast to DeviceUI, so a device of another type counts
                    // as a failure just like a null result.
                    _device = SetupDevice(_device.Identity, PreferenceSettingBaudRate) as DeviceUI;
                    baudRateSet = PreferenceSettingBaudRate;
                    status = _device != null;
                }
            }
            else if (isAutoBaudRate)
            {
                // SetAutoBaudRate hands back a rate through baudRateSet even when it fails. In
                // that case it is the rate read from the identity at the start, or empty if its
                // guards failed.
                status = SetAutoBaudRate(out baudRateSet);
            }
            else
            {
                _device = SetupDevice(_device.Identity, baudRateSet) as DeviceUI;
                status = _device != null;
            }
            // A result is set on success and when the switch left no device. With no result, the
            // completion handler shows no message, so an empty preference or a failed auto
            // attempt reports nothing there.
            if (status || _device == null)
            {
                e.Result = new List<string>() { Convert.ToString(status), baudRateSet };
            }
        }

        /// <summary>
        /// This function is used to set the automatic baud rate which will set for the communication.
        /// </summary>
        /// <param name="baudRateSet">This is used to set the new type and value for baud rate.</param>
        private bool SetAutoBaudRate(out string baudRateSet)
        {
            // status starts Bad, so any guard that fails below leads straight to the failure path
            // at the end.
            StatusCode status = StatusCode.Bad;
            // i is declared once for the whole method and advanced by both the read loop and the
            // write loop; it is never reset inside the foreach.
            int i = 0;
            baudRateSet = string.Empty;
            ObjectItemCollection objectItems;
            if (_device != null)
            {
                if (_device.Identity != null)
                {
                    if (_device.Identity.ContainsKey("BAUDRATE"))
                    {
                        if (_uploaderobj != null)
                        {
                            if (_uploaderobj.AUTO_BAUD_CHANGE != null)
                            {
                                if (_uploaderobj.AUTO_BAUD_CHANGE.WRITE_OBJECT_LIST != null)
                                {
                                    if (_uploaderobj.AUTO_BAUD_CHANGE.WRITE_OBJECT_LIST.Count > 0)
                                    {
                                        if (_uploaderobj.AUTO_BAUD_CHANGE.READ_OBJECT_LIST != null)
                                        {
                                            if (_uploaderobj.AUTO_BAUD_CHANGE.READ_OBJECT_LIST.Count > 0)
                                            {
                                                // The current rate is kept so the failure path can
                                                // reconnect at it.
                                                baudRateSet = _device.Identity["BAUDRATE"];
                                                UPLOADERGROUPOBJECT objWrite = _uploaderobj.AUTO_BAUD_CHANGE.WRITE_OBJECT_LIST[0];
                                                // Every enum value must parse as an integer, and the
                                                // highest one is the target rate. Example: values
                                                // "9600", "19200" and "38400" give 38400.
                                                int maxBaudrateValue = objWrite.EnumDictionary.Select((keyValue) => Convert.ToInt32(keyValue.Value)).Max();
                                                // The pair is matched by string, so a value such as
                                                // "038400" would not equal its own integer's string.
                                                // In that case FirstOrDefault returns the default
                                                // pair with a null key and value, and the write
                                                // below is skipped.
                                                KeyValuePair<string, string> maxBaudrateValuePair = objWrite.EnumDictionary.Where((keyValue) => keyValue.Value.Equals(Convert.ToString(maxBaudrateValue))).FirstOrDefault();
                                                // Each listed rate is tried in dictionary order:
                                                // reconnect using the entry's value as the baud
                                                // rate, then probe the device with a read.
                                                foreach (KeyValuePair<string, string> keyValue in objWrite.EnumDictionary)
                                                {
                                                    _device = SetupDevice(_device.Identity, keyValue.Value) as DeviceUI;
                                                    UPLOADERGROUPOBJECT objRead = _uploaderobj.AUTO_BAUD_CHANGE.READ_OBJECT_LIST[0];
                                                    // The probe item is built from the first read-object
                                                    // definition, with its Value set to the entry's key.
                                                    ObjectItem objectItemRead = new ObjectItem()
                                                    {
                                                        Name = objRead.NAME,
                                                        ObjectID = Convert.ToInt32(objRead.ID),
                                                        IsMultiParamObject = false,
                                                        DataType = objRead.TYPE,
                                                        ByteIndex = Convert.ToInt32(objRead.BYTEINDEX),
                                                        ScalingFactor = 0,
                                                        Length = Convert.ToInt32(objRead.SIZE),
                                                        Value = keyValue.Key
                                                    };

                                                    objectItems = new ObjectItemCollection
                                    {
                                        objectItemRead
                                    };
                                                    // The do-while always performs at least one read per
                                                    // rate, even once i has reached 3; it repeats while
                                                    // the status is not good and i is below 3.
                                                    do
                                                    {
                                                        ItemValueResultCollection resultsObject;
                                                        DiagnosticInfoCollection diagnostics;
                                                        status = _device.Read(new OperationContext(), objectItems, out resultsObject, out diagnostics);
                                                        if (resultsObject != null)
                                                        {
                                                            if (resultsObject.Count > 0)
                                                            {
                                                                // A non-empty result set counts as good only if it
                                                                // holds a non-null value under the probe's name. A
                                                                // null or empty set leaves whatever status Read
                                                                // returned.
                                                                ItemValueResult resultFinal = resultsObject.Where((result) => result.Name.Equals(objectItemRead.Name)).FirstOrDefault();

                                                                if (resultFinal == null || resultFinal.Value == null)
                                                                    status = StatusCode.Bad;
                                                            }
                                                        }
                                                        i++;
                                                    }
                                                    while (!StatusCode.IsGood(status) && i < 3);
                                                    // Contact at this rate is confirmed, so the device
                                                    // is told to switch to the highest rate by writing
                                                    // that pair's key.
                                                    if (StatusCode.IsGood(status))
                                                    {
                                                        if (!string.IsNullOrEmpty(maxBaudrateValuePair.Key) && !string.IsNullOrEmpty(maxBaudrateValuePair.Value))
                                                        {
                                                            ObjectItem objectItem = new ObjectItem()
                                                            {
                                                                Name = objWrite.NAME,
                                                                ObjectID = Convert.ToInt32(objWrite.ID),
                                                                IsMultiParamObject = false,
                                                                DataType = objWrite.TYPE,
                                                                ByteIndex = Convert.ToInt32(objWrite.BYTEINDEX),
                                                                ScalingFactor = 0,
                                                                Length = Convert.ToInt32(objWrite.SIZE),
                                                                Value = maxBaudrateValuePair.Key
                                                            };

                                                            objectItems = new ObjectItemCollection
                                            {
                                                objectItem
                                            };
                                                            // Same retry rule as the read loop, using the same
                                                            // counter.
                                                            do
                                                            {
                                                                ItemValueResultCollection resultsObject;
                                                                DiagnosticInfoCollection diagnostics;
                                                                status = _device.Write(new OperationContext(), objectItems, out resultsObject, out diagnostics);
                                                                i++;
                                                            }
                                                            while (!StatusCode.IsGood(status) && i < 3);
                                                            // On a good write the connection is rebuilt at the
                                                            // highest rate and the foreach stops. A failed write
                                                            // moves on to the next listed rate.
                                                            if (StatusCode.IsGood(status))
                                                            {
                                                                baudRateSet = maxBaudrateValuePair.Value;
                                                                _device = SetupDevice(_device.Identity, maxBaudrateValuePair.Value) as DeviceUI;
                                                                break;
                                                            }
                                                        }
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
            // Any other outcome reconnects at baudRateSet, which still holds the starting rate (or
            // is empty if the guards failed), so the device is brought back to it.
            if (StatusCode.IsGood(status))
            {
                return true;
            }
            _device = SetupDevice(_device.Identity, baudRateSet) as DeviceUI;
            return false;
        }

        /// <summary>
        /// This function is used to setup the device according to the identity and baud rate.
        /// </summary>
        /// <param name="identity">This is used to setup the device according to the identity which we want.</param>
        /// <param name="baudRateToSet">This is used to setup the deice according to the baud rate which has to be set.</param>
        private IDevice SetupDevice(DeviceIdentity identity, string baudRateToSet)
        {
            // The current connection is closed first and the rate is written into the caller's
            // identity object. The identity therefore holds the new rate even if the rest fails,
            // and callers restore it by calling again with the old rate.
            _device.DataSource.Disconnect();
            identity["BAUDRATE"] = baudRateToSet;
            NamedProperties newDeviceIdentity = identity;

            INetworkService session = _container.Resolve<INetworkService>();
            IDevice device = null;
            DeviceDefinition deviceDefinition = null;
            IDataSourceConnector dataSourceConnector = null;

            // The identity's string form is passed to check the port. A null result, an error
            // status or any non-blank AdditionalInfo counts as busy, and the method returns null.
            DiagnosticInfo diagnosticInfo = session.IsComPortFree(newDeviceIdentity.ToString());
            if (diagnosticInfo == null || StatusCode.IsError(diagnosticInfo.StatusCode) || !string.IsNullOrWhiteSpace(diagnosticInfo.AdditionalInfo))
            {
                return device;
            }

            // ConnectDevice fills dataSourceConnector by reference; without a connector and its
            // data source there is nothing to build the device on.
            diagnosticInfo = session.ConnectDevice(newDeviceIdentity.ToString(), ref dataSourceConnector);
            if (diagnosticInfo == null || dataSourceConnector == null || dataSourceConnector.DataSource == null)
            {
                return device;
            }

            // The definition is chosen by the software revision reported by the newly connected
            // data source, and it must carry both a UI and a client definition.
            deviceDefinition = DeviceRegistry.Configuration.GetDeviceDefinition(dataSourceConnector.DataSource.Identity.SoftwareRevision);

            if (deviceDefinition == null || deviceDefinition.UIDeviceDefinition == null ||
                deviceDefinition.ClientDeviceDefinition == null)
            {
                return device;
            }

            string deviceType = deviceDefinition.ClientDeviceDefinition.Type;
            string deviceUiType = deviceDefinition.UIDeviceDefinition.ConfigurationType;
            string configPath = deviceDefinition.UIDeviceDefinition.ConfigurationPath;
            string fdaPath = deviceDefinition.ClientDeviceDefinition.ConfigurationPath;

            Type typeDevice = null;
            Type typeUI = null;
            Assembly devicetypeAssembly = null;

            // Type-loading failures are only logged; execution carries on with whatever types were
            // loaded.
            try
            {
                TypeLoader.Load(deviceType, out typeDevice, out devicetypeAssembly);
                TypeLoader.Load(deviceUiType, out typeUI, out devicetypeAssembly);

            }
            catch (Exception ex)
            {
                DPI.Log.Error(Thread.CurrentThread.ManagedThreadId, Assembly.GetExecutingAssembly().GetName().Name + "." + MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, "BaseViewModel:: SetupDevice : Error while loading types. " + ex.Message);
            }

            try
            {
                // A child container holds the new data source and maps IDevice to the loaded
                // device type as a single instance. The device resolved here gets that data source
                // without changing the parent container's registrations.
                IUnityContainer deviceCreationContainer = _container.CreateChildContainer();
                deviceCreationContainer.RegisterInstance(dataSourceConnector.DataSource);
                deviceCreationContainer.RegisterType(typeof(IDevice), typeDevice, new ContainerControlledLifetimeManager());
                device = deviceCreationContainer.Resolve<IDevice>();
                // The resolved device gets both configuration paths and is initialised as a
                // ClientFDADevice. Any exception here is logged, and the method returns whatever
                // was assigned to device, possibly null.
                if (device != null)
                {
                    (device as DPI.Client.ClientFDADevice).DeviceConfigurationPath = configPath;
                    (device as DPI.Client.ClientFDADevice).FDADeviceConfigurationPath = fdaPath;
                    (device as DPI.Client.ClientFDADevice).Initialize();
                }
            }
            catch (Exception ex)
            {
                DPI.Log.Error(Thread.CurrentThread.ManagedThreadId, Assembly.GetExecutingAssembly().GetName().Name + "." + MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, "BaseViewModel:: SetupDevice : Error while creating device object " + ex.Message);
            }

            return device;
        }

        /// <summary>
        /// This function is used to report the result of the baud rate switch and release the progress window and worker.
        /// </summary>
        /// <param name="sender">The sender of the type object which has to be performed.</param>
        /// <param name="e">The type of RunWorkerCompletedEventArgs to be performed.</param>
        private void OnWorkCompleted_SetBaudRate(object sender, RunWorkerCompletedEventArgs e)
        {
            // An exception thrown inside OnDoWork_SetBaudRate arrives here as e.Error and is
            // logged and reported as a failed switch.
            if (e.Error != null)
            {
                DPI.Log.Fatal(Thread.CurrentThread.ManagedThreadId, Assembly.GetExecutingAssembly().GetName().Name + "." + MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, e.Error.Message);

                // The device's resource provider is used while a device remains, otherwise the
                // application's.
                VAMessageBox.Show(_device != null ? _device.ResourceProvider : AppLocalizationConverter.AppResourceProvider, "res_FailedToSwitchBaudRate", "res_ApplicationTitle",
                    MessageIcon.ErrorIcon, true);
            }
            else
            {
                List<string> workerresults = e.Result as List<string>;
                if (workerresults != null)
                {
                    bool status = Convert.ToBoolean(workerresults[0]);
                    string baudRateSet = Convert.ToString(workerresults[1]);
                    // A result with status False shows the failure message; a successful switch is
                    // not announced.
                    if (!status)
                    {
                        VAMessageBox.Show(_device != null ? _device.ResourceProvider : AppLocalizationConverter.AppResourceProvider, "res_FailedToSwitchBaudRate", "res_ApplicationTitle",
                            MessageIcon.ErrorIcon, true);
                    }
                }
            }

            // The window and worker are released and cleared on every path, so the next
            // SetBaudRate call starts with new ones.
            if (_progressWindow != null)
            {
                _progressWindow.CloseWindow();
                _progressWindow.Dispose();
                _progressWindow = null;
            }

            if (_bgThread != null)
            {
                if (_bgThread.IsBusy)
                {
                    _bgThread.CancelAsync();
                }
                // Both handlers are unhooked before disposal so the worker keeps no references to
                // this view model.
                _bgThread.DoWork -= OnDoWork_SetBaudRate;
                _bgThread.RunWorkerCompleted -= OnWorkCompleted_SetBaudRate;
                _bgThread.Dispose();
                _bgThread = null;
            }
        }
        #endregion
    }

    /// <summary>
    /// Bindable progress state; each setter stores its value and raises a change notification.
    /// </summary>
    public class ProgressInformation : BaseViewModel
    {
        private string _ProgressMessage;
        private double _ProgressValue;
        private TaskStatus _ReadStatus;
        private string _ErrorMessage;

        public ProgressInformation()
        { }

        public string ProgressMessage
        {
            get
            {
                return _ProgressMessage;
            }

            set
            {
                _ProgressMessage = value;
                OnPropertyChanged("ProgressMessage");
            }
        }

        public double ProgressValue
        {
            get
            {
                return _ProgressValue;
            }

            set
            {
                _ProgressValue = value;
                OnPropertyChanged("ProgressValue");
            }
        }

        public TaskStatus ReadStatus
        {
            get
            {
                return _ReadStatus;
            }
            set
            {
                _ReadStatus = value;
                OnPropertyChanged("TaskStatus");

                // Setting Error shows an Abort/Retry/Ignore box synchronously with ErrorMessage as
                // its text, so ErrorMessage should be set first. The setter blocks until the user
                // answers.
                if (_ReadStatus == TaskStatus.Error)
                {
                    MessageBoxResult result = VAMessageBox.Show_AbortRetryIgnore(AppLocalizationConverter.AppResourceProvider, ErrorMessage, "res_DCMlinkEOL", MessageIcon.ErrorIcon, false);
                    // The answer overwrites Error directly in the field: Yes becomes Abort, No
                    // becomes Retry, anything else Ignore. No further notification is raised, so
                    // callers read ReadStatus after the assignment to learn the choice.
                    if (result.Equals(MessageBoxResult.Yes))
                    {
                        _ReadStatus = TaskStatus.Abort;
                    }
                    else if (result.Equals(MessageBoxResult.No))
                    {
                        _ReadStatus = TaskStatus.Retry;
                    }
                    else
                    {
                        _ReadStatus = TaskStatus.Ignore;
                    }

                }
            }
        }

        public string ErrorMessage
        {
            get
            {
                return _ErrorMessage;
            }

            set
            {
                _ErrorMessage = value;
                OnPropertyChanged("ErrorMessage");
            }
        }
    }
}
