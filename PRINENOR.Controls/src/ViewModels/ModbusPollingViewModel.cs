/*
 * Polls the devices behind a peripheral node and shows the result as a coloured list of addresses.
 * It builds the addresses the node's mode allows and a colour legend of device models. Save stores
 * the entered range in the preferences, validates it (a TCP end address or a Modbus range text)
 * and writes it into the node's connection properties. PollDevice then runs a BackgroundWorker
 * that hands those properties to the network service, which fills _DeviceFinder; the worker
 * watches the finder and colours each polled address by the model found there. When a pass
 * completes, the handler either stops or starts another pass. Passes repeat until a serial RTU
 * slave finds a device, an error occurs or Cancel sets _StoppedManually, a flag the worker and the
 * calling thread share along with _DeviceFinder and SelectedAddress.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using DPI.Configuration;
using System.ComponentModel;
using Microsoft.Practices.Composite.Events;
using DPI.Data;
using DPI.Localization;
using DPI.Network;
using DPI.UI;
using DPI.Windows;
using DPI.Common;
using System.Windows.Media;
using System.Windows;
using PRINENOR.Controls.Events;
using System.IO;
using System.Threading;

namespace PRINENOR.Controls.ViewModels
{
    /// <summary>
    /// This view model impletemnts communication setting behavior functions and manages device poll
    /// </summary>
    public class ModbusPollingViewModel : BaseViewModel
    {
        #region "FIELDS"

        /// <summary>
        /// Prefix of the node's IP address up to and including its last dot, filled in TCP mode;
        /// ValidatePollingRangeforTCP appends the typed EndAddress to it to form the end of the
        /// scan.
        /// </summary>
        string _LastBitIPAddress = string.Empty;

        /// <summary>
        /// Stop flag shared between the calling thread and the polling worker. Cancel, a failed
        /// Poll call and any finder error set it; a validated Save clears it. UpdatePollingColor
        /// leaves its loop when it is set, and the completion handler then stops instead of
        /// starting another pass.
        /// </summary>
        bool _StoppedManually;
        /// <summary>
        /// Assigned by INetworkService.Poll through its ref argument, then read for progress,
        /// errors and found devices; RebuildNavigationTree sets it back to null.
        /// </summary>
        IDeviceFinder _DeviceFinder;
        INetworkService _NetworkService;

        /// <summary>
        /// Worker for the current pass. StopThreading disposes it and sets it to null, and
        /// PollDevice assigns a fresh worker for every pass.
        /// </summary>
        public BackgroundWorker _PollingThread;
        
        /// <summary>
        /// Preferences model and preference snapshot read once in the constructor; both stay null
        /// when the network service or its model is null, and Save then reports that the service is
        /// not running.
        /// </summary>
        IPreferenceSettingModel _PreferenceSettingModel;
        Preference _Preference;

        /// <summary>
        /// One entry per pollable address, its number as text in Content; UpdatePollingColor finds
        /// an entry by comparing Content with the current poll address as text and recolours its
        /// Background.
        /// </summary>
        List<ListBoxItemData> _PollingAddress = null;
        /// <summary>
        /// Lock object guarding SelectedAddress, which both the worker loop and the calling thread
        /// assign.
        /// </summary>
        object _SelectedAddressObject = new object();

        #endregion

       
        #region "PROPERTIES"
        /// <summary>
        /// Last address reported by the finder's GetCurrentPollAddress. It is set from the worker
        /// thread, so its change notification is raised there too. It starts at 1 before any poll.
        /// </summary>
        private long _ProgressValue = 1;
        public long ProgressValue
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

        public List<ListBoxItemData> PollingAddress
        {
            get
            {
                return _PollingAddress;
            }
            set
            {
                _PollingAddress = value;
                OnPropertyChanged("PollingAddress");
            }
        }

        /// <summary>
        /// On while a pass runs: PollDevice sets it and StopPolling clears it, and StopPolling does
        /// nothing while it is false.
        /// </summary>
        private bool _StopEnable;
        public bool StopEnable
        {
            get 
            {
                return _StopEnable;
            }
            set
            {
                _StopEnable = value;
                OnPropertyChanged("StopEnable");
            }
        }

        /// <summary>
        /// Whether the range fields can be edited. Save turns it off; it comes back on when
        /// validation fails, when the service check fails, or when polling stops outside Rdm mode.
        /// Modes other than TCP, Modbus, OpticalModbus and Rdm start with it off.
        /// </summary>
        private bool _TextEnable = true;
        public bool TextEnable
        {
            get
            {
                return _TextEnable;
            }
            set
            {
                _TextEnable = value;
                OnPropertyChanged("TextEnable");
            }
        }

        /// <summary>
        /// Start button state, tied to PollingRange being non-empty and turned off for the length
        /// of a pass.
        /// </summary>
        private bool _StartEnable = true;
        public bool StartEnable
        {
            get 
            {
                return _StartEnable;
            }
            set 
            {
                _StartEnable = value;
                OnPropertyChanged("StartEnable");
            }
        }

        /// <summary>
        /// Modbus range text: comma-separated addresses or low-high pairs such as "1-10,20".
        /// ValidatePollingRangeforModbus checks it, and it is passed on unchanged as ADDRESSSET.
        /// </summary>
        private string _PollingRange = string.Empty;
        public string PollingRange
        {
            get
            {
                return _PollingRange;
            }
            set
            {
                _PollingRange = value;
                // An empty range disables Start and any other text enables it; whether the text is
                // valid is checked only on Save.
                StartEnable = !string.IsNullOrEmpty(_PollingRange);
                OnPropertyChanged("PollingRange");
            }
        }

        /// <summary>
        /// Colour legend built by GetPollingDeviceList. Each Tag holds a model name, which
        /// GetPolledDeviceBrush matches against a found device's DeviceModel.
        /// </summary>
        List<ListBoxItemData> _PollingDevices;
        public List<ListBoxItemData> PollingDevices
        {
            get
            {
                return _PollingDevices;
            }
            set
            {
                _PollingDevices = value;
                OnPropertyChanged("PollingDevices");
            }
        }

        /// <summary>
        /// Address entry the worker is colouring now; it becomes null when no entry matches the
        /// current poll address.
        /// </summary>
        ListBoxItemData _SelectedAddress = new ListBoxItemData();
        public ListBoxItemData SelectedAddress
        {
            get
            {
                lock (_SelectedAddressObject)
                {
                    return _SelectedAddress;
                }
            }
            set
            {
                lock (_SelectedAddressObject)
                {
                    _SelectedAddress = value;
                    this.OnPropertyChanged("SelectedAddress");
                }
            }
        }

        /// <summary>
        /// TCP start address, copied from the node's IP address and written to STARTIPADDRESS.
        /// </summary>
        private string _StartIPAddress;
        public string StartIPAddress
        {
            get
            {
                return _StartIPAddress;
            }
            set
            {
                _StartIPAddress = value;
                this.OnPropertyChanged("StartIPAddress");
            }
        }

        /// <summary>
        /// In TCP mode only the prefix is shown here. ValidatePollingRangeforTCP writes the full
        /// end address to the backing field, so the view gets no notification for it.
        /// </summary>
        private string _EndIPAddress;
        public string EndIPAddress
        {
            get
            {
                return _EndIPAddress;
            }
            set
            {
                _EndIPAddress = value;
                this.OnPropertyChanged("EndIPAddress");
            }
        }

        private string _Port;
        public string Port
        {
            get
            {
                return _Port;
            }
            set
            {
                _Port = value;
                this.OnPropertyChanged("Port");
            }
        }

        /// <summary>
        /// Last part of the TCP end address as typed. It defaults to "0". In TCP mode the
        /// constructor writes the last part of the node's address to the backing field, so that
        /// first value raises no notification.
        /// </summary>
        private string _EndAddress = "0";
        public string EndAddress
        {
            get
            {
                return _EndAddress;
            }
            set
            {
                _EndAddress = value;
                this.OnPropertyChanged("EndAddress");
            }
        }

        /// <summary>
        /// Node being polled. Its Mode picks the address range, legend and validation path, and its
        /// ConnectionProperties carry the range to the network service.
        /// </summary>
        private IOPeriPheralNode _IOPeriPheralNode;
        public IOPeriPheralNode IOPeriPheralNode
        {
            get { return _IOPeriPheralNode; }
            set
            {
                _IOPeriPheralNode = value;
                this.OnPropertyChanged("IOPeriPheralNode");
            }
        }

        /// <summary>
        /// Localized hint on the allowed range for the current mode.
        /// </summary>
        private string _PollingNote = string.Empty;
        public string PollingNote
        {
            get { return _PollingNote; }
            set
            {
                _PollingNote = value;
                this.OnPropertyChanged("PollingNote");
            }
        }

        #endregion

        #region "CONSTRUCTORS"

        /// <summary>
        /// Default constructor. Get values form pref object.
        /// </summary>
        /// <param name="unityContainer">Object that implements IDPIContainer.</param>
        /// <param name="eventAggregator">Object that implements IEventAggregator.</param>
        public ModbusPollingViewModel(DPI.UI.IDPIContainer unityContainer,IEventAggregator eventAggregator, IResourceProvider resourceProvider, IOPeriPheralNode periPheralNode)
            : base(unityContainer, eventAggregator, resourceProvider)
        {
            // The node is assigned first because every later step reads its Mode.
            IOPeriPheralNode = periPheralNode;
            _NetworkService = this.UnityContainer.Resolve<INetworkService>();
            if (_NetworkService != null)
            {
                _PreferenceSettingModel = _NetworkService.PreferenceSettingModel;

                if (_PreferenceSettingModel != null)
                {
                    _Preference = _PreferenceSettingModel.GetPreferenceSetting();
                }
            }
         
            // if Serial Polling Assign Polling Range
            if (IOPeriPheralNode.Mode != (int)DPI.Network.NetworkMode.TCP)
                SetSavedPollingRange();

            // In Modbus mode every *_RegisterMapping.xml under Devices\RTS\RegisterMapping beside
            // the executing assembly is deleted. Nothing here catches exceptions, so the folder
            // must exist: Directory.GetFiles throws when it is missing and construction fails.
            if (IOPeriPheralNode.Mode == (int)DPI.Network.NetworkMode.Modbus)
            {
                string registerFolder = Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location) + "\\Devices\\RTS\\RegisterMapping\\";
                string searchFilter = "*_RegisterMapping.xml";
                string[] fileList = Directory.GetFiles(registerFolder, searchFilter);

                foreach (string file in fileList)
                {
                    File.Delete(file);
                }
            }
            // Both lists are built once here; the private builders are not called anywhere else.
            GetPollingAddressList();
            GetPollingDeviceList();
        }
   
        /// <summary>
        /// This function used to Set Saved Polling Range 
        /// </summary>
        private void SetSavedPollingRange()
        {
            // Copies PollingRange from the Modbus setting whose ComPort equals the node's ComPort;
            // the setter also updates StartEnable. If no setting matches, the range comes from a
            // freshly constructed ModbusSetting. When the preference or its Modbus settings are
            // null, nothing changes and the range stays empty. Exceptions are logged and
            // swallowed.
            try
            {
                //Get polling Devices from _Preferences
                if (_Preference != null &&
                    _Preference.CommunicationSetting != null &&
                    _Preference.CommunicationSetting.ModbusSettings != null)
                {
                    ModbusSetting modbusSetting = new ModbusSetting();
                    foreach (ModbusSetting setting in _Preference.CommunicationSetting.ModbusSettings)
                    {
                        if (setting.ComPort != null && setting.ComPort.Equals(IOPeriPheralNode.ComPort))
                        {
                            modbusSetting = setting;
                            break;
                        }
                    }

                    if (modbusSetting != null)
                    {
                        PollingRange = modbusSetting.PollingRange;
                    } 
                }
            }
            catch(Exception Ex)
            {
                Log.ErrorException(
                System.Threading.Thread.CurrentThread.ManagedThreadId,
                System.Reflection.Assembly.GetExecutingAssembly().GetName().Name + "." +
                System.Reflection.MethodBase.GetCurrentMethod().DeclaringType.Name + "." +
                System.Reflection.MethodBase.GetCurrentMethod().Name,
                "Exception Occured while setting saved Polling Range", Ex);
            }            
        }

        #endregion
        
        #region "EVENTS"

        /// <summary>
        /// An event, which is used to update the communication setting view
        /// </summary>
        public event BaseViewModel.OnRefreshDelegate Refresh;

        #endregion

        #region "METRODS"

        /// <summary>
        /// This function retrun list of polling adddreses to set loop
        /// </summary>
        void GetPollingAddressList()
        {
            // Picks the address range from the node's Mode. TCP lists 0 to 255 as last parts of an
            // IP address. Modbus and OpticalModbus list 1 to 253, and Rdm lists only 0. Any other
            // mode lists 0 to 253 with editing turned off. Each branch also sets the matching
            // localized note.
            try
            {
                if (IOPeriPheralNode.Mode == (int)DPI.Network.NetworkMode.TCP)
                {
                    StartIPAddress = IOPeriPheralNode.IPAddress;
                    Port = IOPeriPheralNode.IPPort;
                    // Keeps everything up to and including the last dot, so an address ending in
                    // ".20" loses only "20"; this text seeds both EndIPAddress and
                    // _LastBitIPAddress. An address without a dot makes LastIndexOf return -1,
                    // Substring throws, and the catch logs it while PollingAddress stays null.
                    _LastBitIPAddress = EndIPAddress = IOPeriPheralNode.IPAddress.Substring(0, IOPeriPheralNode.IPAddress.LastIndexOf(".")) + ".";
                    string[] ipAddress = IOPeriPheralNode.IPAddress.Split('.');
                    // Assumes four dot-separated parts; with fewer, index 3 throws into the catch.
                    _EndAddress = ipAddress[3];
                    BuildPollingAddress(Constants.Zero, 255);
                }
                else if (IOPeriPheralNode.Mode == (int)DPI.Network.NetworkMode.Modbus || IOPeriPheralNode.Mode == (int)DPI.Network.NetworkMode.OpticalModbus)
                {
                    PollingNote = ResourceProvider.GetString("res_NotePollingrangeforModbusprotocolis1253");
                    BuildPollingAddress(1, 253);
                }
                else if (IOPeriPheralNode.Mode == (int)DPI.Network.NetworkMode.Rdm)
                {
                    PollingNote = ResourceProvider.GetString("res_NotePollingrangeforRDMprotocolis0");
                    BuildPollingAddress(Constants.Zero, Constants.Zero);
                }
                else
                {
                    TextEnable = false;
                    PollingNote = ResourceProvider.GetString("res_NotePollingrangeforModbusprotocolis0253");
                    BuildPollingAddress(Constants.Zero, 253);
                }
            }
            catch (Exception Ex)
            {
                Log.ErrorException(
                 System.Threading.Thread.CurrentThread.ManagedThreadId,
                 System.Reflection.Assembly.GetExecutingAssembly().GetName().Name + "." +
                 System.Reflection.MethodBase.GetCurrentMethod().DeclaringType.Name + "." +
                 System.Reflection.MethodBase.GetCurrentMethod().Name,
                "Exception raised:" + Ex.Message, Ex);
            }
        }

        /// <summary>
        /// set polling Addreess
        /// </summary>
        /// <param name="startValue"></param>
        /// <param name="endValue"></param>
        void BuildPollingAddress(int startValue, int endValue)
        {
            // Both bounds are inclusive, so (1, 253) gives the 253 entries "1" to "253" and (0, 0)
            // the single entry "0". The new list is assigned through the property, so the view is
            // notified once, before any entry is added.
            PollingAddress = new List<ListBoxItemData>();
            for (int no = startValue; no <= endValue; no++)
            {
                PollingAddress.Add(new ListBoxItemData()
                {
                    Content = no.ToString(),
                    Background = Brushes.Transparent

                });
            }
        }

        /// <summary>
        /// This function get device model list
        /// </summary>
        void GetPollingDeviceList()
        {
            // The legend is built in the backing field, so no PollingDevices notification is
            // raised. Only TCP and Modbus modes add models from the registry; every other mode
            // gets just the Unknown and NoReply entries.
            try
            {
                _PollingDevices = new List<ListBoxItemData>();
                BrushConverter bc = new BrushConverter();

                // For each registered model, TCP mode accepts only the seven listed names, and
                // Modbus mode accepts every name except the excluded ones. The colour comes from
                // the model's BackColor text, or pink when that text is empty.
                DeviceRegistry.Configuration.DeviceInformationDictionary.Keys.ToList().ForEach(
                    K =>
                    {
                        ElementDefinition ed = DeviceRegistry.Configuration.DeviceInformationDictionary[K];
                        if (ed != null)
                        {
                            if (IOPeriPheralNode.Mode == (int)DPI.Network.NetworkMode.TCP)
                            {
                                if (ed.Name == "M2CP" ||
                                    ed.Name == "MPA" ||
                                    ed.Name == "HQDCM33" ||
                                    ed.Name == "TEC2000" ||
                                    ed.Name == "TEC2" ||
                                    ed.Name == "EHO" ||
                                    ed.Name == "RTS")
                                {
                                    Brush availableBrush = Brushes.Pink;
                                    if (!string.IsNullOrEmpty(ed.BackColor))
                                    {
                                        // BrushConverter throws on text it cannot parse. The outer
                                        // catch then ends the whole build, keeping the models
                                        // added so far but not the Unknown or NoReply entries.
                                        availableBrush = bc.ConvertFrom(ed.BackColor) as Brush;
                                    }
                                    if (IOPeriPheralNode.Mode == (int)DPI.Network.NetworkMode.Rdm)
                                    {
                                        if (ed.Name.Equals("TEC2000", StringComparison.OrdinalIgnoreCase))
                                        {
                                            PollingDevices.Add(new ListBoxItemData()
                                            {
                                                Content = ResourceProvider.GetString("res_TEC2000"),
                                                Background = Brushes.SkyBlue,
                                                Tag = "TEC2000"
                                            });
                                        }
                                    }
                                    else
                                    {
                                        if (!(ed.Name.Equals("AMSUNKNOWN", StringComparison.OrdinalIgnoreCase) || ed.Name.Equals("BIFFIEOL", StringComparison.OrdinalIgnoreCase)))
                                        {
                                            PollingDevices.Add(new ListBoxItemData()
                                            {
                                                Content = ResourceProvider.GetString(ed.Label),
                                                Background = availableBrush,
                                                Tag = ed.Name
                                            });
                                        }
                                    }
                                }
                            }
                            else if (IOPeriPheralNode.Mode == (int)DPI.Network.NetworkMode.Modbus)
                            {
                                Brush availableBrush = Brushes.Pink;
                                if (!string.IsNullOrEmpty(ed.BackColor))
                                {
                                    availableBrush = bc.ConvertFrom(ed.BackColor) as Brush;
                                }
                                if (IOPeriPheralNode.Mode == (int)DPI.Network.NetworkMode.Rdm)
                                {
                                    if (ed.Name.Equals("TEC2000", StringComparison.OrdinalIgnoreCase))
                                    {
                                        PollingDevices.Add(new ListBoxItemData()
                                        {
                                            Content = ResourceProvider.GetString("res_TEC2000"),
                                            Background = Brushes.SkyBlue,
                                            Tag = "TEC2000"
                                        });
                                    }
                                }
                                else
                                {
                                    if (!(ed.Name.Equals("AMSUNKNOWN", StringComparison.OrdinalIgnoreCase) ||
                                        ed.Name.Equals("BIFFIEOL", StringComparison.OrdinalIgnoreCase) ||
                                        ed.Name.Equals("EFS", StringComparison.OrdinalIgnoreCase) ||
                                        ed.Name.Equals("F01", StringComparison.OrdinalIgnoreCase) ||
                                        ed.Name.Equals("ICON2000", StringComparison.OrdinalIgnoreCase)))
                                    {
                                        PollingDevices.Add(new ListBoxItemData()
                                        {
                                            Content = ResourceProvider.GetString(ed.Label),
                                            Background = availableBrush,
                                            Tag = ed.Name
                                        });
                                    }
                                }
                            }
                        }
                       
                    });
                


                // Once the loop finishes, a gray Unknown and a red NoReply entry close the legend.
                // The red matches the default that GetPolledDeviceBrush returns when no device
                // answers at an address.
                PollingDevices.Add(new ListBoxItemData()
                {
                    Content = ResourceProvider.GetString("res_Unknown"),
                    Background = Brushes.Gray,
                    Tag = "Unknown"
                });

                PollingDevices.Add(new ListBoxItemData()
                {
                    Content = ResourceProvider.GetString("res_NoReply"),
                    Background = Brushes.Red,
                    Tag = "NoReply"
                });
            }
            catch (Exception Ex)
            {
                Log.ErrorException(
                 System.Threading.Thread.CurrentThread.ManagedThreadId,
                 System.Reflection.Assembly.GetExecutingAssembly().GetName().Name + "." +
                 System.Reflection.MethodBase.GetCurrentMethod().DeclaringType.Name + "." +
                 System.Reflection.MethodBase.GetCurrentMethod().Name,
                "Exception raised:" + Ex.Message, Ex);
            }
        }

        /// <summary>
        /// Below metrod is non generic as we save only one device address at a time 
        /// to pref file
        /// </summary>
        public override void Save(object parameter)
        {
            // Works in two stages. First the range is stored in the preferences, inside its own
            // catch so a failed save still lets polling start. Then the range is validated and
            // polling begins. Editing stays off until validation fails, the service check fails or
            // polling stops.
            try
            {
                TextEnable = false;
                #region "Save"

                try
                {
                    // The "IsServiceRunning" global setting must convert to true and both
                    // preference objects must exist. Otherwise the user is told the service is not
                    // running, editing is re-enabled, and nothing is saved or polled.
                    if (!Convert.ToBoolean(DPI.Core.GlobalSetting.GetSetting("IsServiceRunning")) ||
                        _PreferenceSettingModel == null || _Preference == null)
                    {
                        VAMessageBox.Show(ResourceProvider,
                                               "res_ServiceIsNotRunning",
                                               "res_ApplicationTitle", MessageIcon.ErrorIcon, true);

                        TextEnable = true;
                        return;
                    }
                    
                    if (_Preference != null && _Preference.CommunicationSetting != null &&
                        _Preference.CommunicationSetting.ModbusSettings != null)
                    {
                        ModbusSetting communicationSetting = new ModbusSetting();
                        DiagnosticInfo diagnosticInfo = new DiagnosticInfo();
                        List<ModbusSetting> modbusSettings = _Preference.CommunicationSetting.ModbusSettings.ToList<ModbusSetting>();
                        // The setting is matched on ComPort by string equality. If none matches,
                        // the new ModbusSetting created above is saved instead, carrying only the
                        // range and the Updated state.
                        foreach (ModbusSetting setting in modbusSettings)
                        {
                            if (setting.ComPort == IOPeriPheralNode.ComPort)
                            {
                                communicationSetting = setting;
                                break;
                            }
                        }
                        if (communicationSetting != null)
                        {
                            communicationSetting.PollingRange = this.PollingRange;
                            communicationSetting.State = DPI.Data.State.Updated;
                        }
                        if (_PreferenceSettingModel != null)
                        {
                            // The Updated state is passed twice: set on the object and as its enum
                            // name text.
                            diagnosticInfo = _PreferenceSettingModel.SaveModbusCommunicationSetting(communicationSetting,
                                                    Enum.GetName(typeof(DPI.Data.State), DPI.Data.State.Updated).ToString());
                        }

                        // diagnosticInfo starts as a new object, so this log is written only when
                        // the save call itself returns null.
                        if (diagnosticInfo == null)
                        {
                            Log.Info(
                                  System.Threading.Thread.CurrentThread.ManagedThreadId,
                                  System.Reflection.Assembly.GetExecutingAssembly().GetName().Name + "." +
                                  System.Reflection.MethodBase.GetCurrentMethod().DeclaringType.Name + "." +
                                  System.Reflection.MethodBase.GetCurrentMethod().Name,
                                  "DiagnosticInfo is null. Exception occurred. Check SavePreferenceSetting function.");
                        }
                    }
                }
                catch (Exception Ex)
                {
                    Log.ErrorException(
                       System.Threading.Thread.CurrentThread.ManagedThreadId,
                       System.Reflection.Assembly.GetExecutingAssembly().GetName().Name + "." +
                       System.Reflection.MethodBase.GetCurrentMethod().DeclaringType.Name + "." +
                       System.Reflection.MethodBase.GetCurrentMethod().Name,
                       "Exception raised while updating Modbus Polling Range to Preferences.xml file.",
                       Ex);
                }

                #endregion //

                #region "Polling"

                // Without connection properties there is nowhere to put the range, so the polling
                // stage is skipped.
                if (IOPeriPheralNode.ConnectionProperties == null)
                {
                    return;
                }

                //Get Data Connection Properties
                if (IOPeriPheralNode.Mode == (int)DPI.Network.NetworkMode.TCP)
                {
                    ValidateAndPollDeviceForTCP();
                }
                else
                {
                    ValidateAndPollDeviceForModbus();
                }



                #endregion // 

            }
            catch (Exception Ex)
            {
                Log.ErrorException(
                 System.Threading.Thread.CurrentThread.ManagedThreadId,
                 System.Reflection.Assembly.GetExecutingAssembly().GetName().Name + "." +
                 System.Reflection.MethodBase.GetCurrentMethod().DeclaringType.Name + "." +
                 System.Reflection.MethodBase.GetCurrentMethod().Name,
                "Exception raised:" + Ex.Message, Ex);
            }
        }
       
        /// <summary>
        /// Starts a TCP scan from StartIPAddress to the end address built during validation. An
        /// invalid end address shows a message and re-enables editing so the user can correct it.
        /// </summary>
        void ValidateAndPollDeviceForTCP()
        {
            if (ValidatePollingRangeforTCP())
            {
                // The stop flag is cleared, every address is reset to transparent and the first is
                // selected, so colours from an earlier pass do not carry over.
                _StoppedManually = false;
                PollingAddress.ForEach(PA => { PA.Background = Brushes.Transparent; });
                SelectedAddress = PollingAddress.FirstOrDefault();

                //Update Pooling Range
                NamedProperties communicationProperties = IOPeriPheralNode.ConnectionProperties;
                if (communicationProperties == null)
                {
                    return;
                }

                // These two keys are what the network service reads from the connection properties
                // string in OnPollingThreadWork.
                communicationProperties["STARTIPADDRESS"] = StartIPAddress;
                communicationProperties["ENDIPADDRESS"] = _EndIPAddress;

                PollDevice();
            }
            else
            {
                VAMessageBox.Show(ResourceProvider, "res_EnterValidEndIPAddress", "res_ApplicationTitle", MessageIcon.InformationIcon, true);
                TextEnable = true;
            }
        }

        /// <summary>
        /// Serial counterpart of the TCP path: validates PollingRange, resets colours and the stop
        /// flag, and passes the range on before polling.
        /// </summary>
        void ValidateAndPollDeviceForModbus()
        {
            if (ValidatePollingRangeforModbus())
            {
                _StoppedManually = false;
                PollingAddress.ForEach(PA => { PA.Background = Brushes.Transparent; });
                SelectedAddress = PollingAddress.FirstOrDefault();

                //Update Pooling Range
                NamedProperties communicationProperties = IOPeriPheralNode.ConnectionProperties;
                if (communicationProperties == null)
                {
                    return;
                }

                // The raw range text, such as "1-10,20", is handed over unchanged.
                communicationProperties["ADDRESSSET"] = PollingRange;

                PollDevice();
            }
            else
            {
                VAMessageBox.Show(ResourceProvider, "res_EnterValidRange", "res_ApplicationTitle", MessageIcon.InformationIcon, true);
                TextEnable = true;
            }
        }

        /// <summary>
        /// Builds the TCP end address from the typed last part. An empty last part scans the start
        /// address alone.
        /// </summary>
        bool ValidatePollingRangeforTCP()
        {
            try
            {
                if (string.IsNullOrEmpty(EndAddress))
                {
                    _EndIPAddress = StartIPAddress;
                    return true;
                }
                else
                {
                    // The end part must be 1 to 255. Text that is not a number or does not fit a
                    // 16-bit integer throws; the catch logs it and returns false.
                    if (Convert.ToInt16(EndAddress) <= 0 || Convert.ToInt16(EndAddress) > 255)
                    {
                        return false;
                    }
                    // When the start's last part is above 0, the end must not be lower. For a
                    // start ending in 20, "30" and "20" pass and "10" fails. A start ending in 0
                    // skips this check.
                    string addresslength = StartIPAddress.Split('.')[3];
                    if (Convert.ToInt16(addresslength) > 0 && Convert.ToInt16(EndAddress) < Convert.ToInt16(addresslength))
                    {
                        return false;
                    }
                    string[] endAddress = EndIPAddress.Split('.');
                    // The end address is the shared prefix followed by the end text exactly as
                    // typed.
                    string end = _LastBitIPAddress + EndAddress;
                    _EndIPAddress = end;
                }
            }
            catch (Exception ex)
            {
                Log.ErrorException(
                System.Threading.Thread.CurrentThread.ManagedThreadId,
                System.Reflection.Assembly.GetExecutingAssembly().GetName().Name + "." +
                System.Reflection.MethodBase.GetCurrentMethod().DeclaringType.Name + "." +
                System.Reflection.MethodBase.GetCurrentMethod().Name,
               "Exception raised:" + ex.Message, ex);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Returns true early only for a lone number from 1 to 253 or, in Rdm mode, for "0". Every
        /// other form goes through the structural checks below and then CheckLength.
        /// </summary>
        bool ValidatePollingRangeforModbus()
        {
            bool isValid = true;
            if (string.IsNullOrEmpty(PollingRange))
                return false;

            if (IOPeriPheralNode.Mode == (int)DPI.Network.NetworkMode.Rdm && PollingRange.Equals("0"))
            {
                return isValid;
            }

            // A range may not start or end with a separator, so "-5" and "1," are rejected.
            if (PollingRange.StartsWith("-") || PollingRange.StartsWith(",") || PollingRange.EndsWith("-") || PollingRange.EndsWith(","))
                return false;

            if (PollingRange.Length == 1)
            {
                if (PollingRange.Contains("-") || PollingRange.Contains(","))
                    return false;
            }

            // "0" on its own is not accepted as a Modbus address.
            if ((PollingRange.Length == 1) && (PollingRange.Equals("0")))
                return false;

            if (!PollingRange.Contains("-") &&
                !PollingRange.Contains(","))
            {
                // A lone number of one to three characters is accepted at once when it is 1 to
                // 253, such as "17", while "254" and "000" fall through. These conversions sit
                // outside the try, so non-numeric text such as "ab" throws to the caller instead
                // of returning false.
                if (PollingRange.Length == 1 || 
                    PollingRange.Length == 2 ||
                    PollingRange.Length == 3)
                {
                    if (Convert.ToInt16(PollingRange) > 0 && Convert.ToInt16(PollingRange) < 254)
                        return true;
                }
            }

            // A lone number longer than three characters, such as "0010", is rejected.
            if (!PollingRange.Contains("-") &&
                !PollingRange.Contains(",") &&
                PollingRange.Length > 3)
            {
                return false;
            }

            // Rejects lone values from "254" to "999".
            if (!PollingRange.Contains("-") &&
                !PollingRange.Contains(",") &&
                PollingRange.Length > 2 &&
                !PollingRange.StartsWith("0") &&
                Convert.ToInt32(PollingRange) > 253
                )
            {
                return false;
            }

            // A comma-separated part with two or more dashes, such as "1-2-3", is rejected.
            string[] numbers = PollingRange.Split(',');

            if (numbers.Length >= 1)
            {
                for (int i = 0; i < numbers.Length; i++)
                {
                    if (numbers[i].Count(c => c == '-') >= 2)
                    {
                        return false;
                    }
                }
            }

            if (PollingRange.Split('-').Length > 2 && !PollingRange.Contains(","))
            {
                return false;
            }

            // CheckLength checks each part's numbers and order; any exception there counts as
            // invalid.
            try
            {
                if (isValid)
                {
                    isValid = CheckLength(PollingRange, ",");
                }
            }
            catch (Exception ex)
            {
                Log.ErrorException(
                System.Threading.Thread.CurrentThread.ManagedThreadId,
                System.Reflection.Assembly.GetExecutingAssembly().GetName().Name + "." +
                System.Reflection.MethodBase.GetCurrentMethod().DeclaringType.Name + "." +
                System.Reflection.MethodBase.GetCurrentMethod().Name,
               "Exception raised while checking polling range", ex);
                isValid = false;
            }

            return isValid;
        }

        /// <summary>
        /// Splits on each character of cha and checks every part. A "low-high" part needs both
        /// numbers to pass ValidateLength and low strictly below high; any other part must pass
        /// ValidateLength itself. "1-10,20" is valid, while "10-5" and "5-5" are not. The guards
        /// keep isValid false once it fails, so the first bad part decides.
        /// </summary>
        private bool CheckLength(String value, string cha)
        {
            bool isValid = true;
            string[] stringItems = value.Split(cha.ToCharArray());
            try
            {
                if (stringItems != null && stringItems.Count() > Constants.Zero)
                {
                    foreach (string item in stringItems)
                    {
                        // An empty part, as in "1,,2", takes the else branch. ValidateLength then
                        // throws converting "", and the catch returns false.
                        if (!string.IsNullOrEmpty(item) && item.Length > Constants.Zero && item.Contains("-"))
                        {
                            string[] arr = item.Split('-');
                            if (arr != null)
                            {
                                foreach (string str in arr)
                                {
                                    if (!ValidateLength(str))
                                    {
                                        isValid = false;
                                        break;
                                    }
                                }
                            }
                            if (isValid && arr != null && arr.Count() > Constants.One)
                            {
                                if (Convert.ToInt64(arr[Constants.Zero]) < Convert.ToInt64(arr[Constants.One]))
                                {
                                    isValid = true;
                                }
                                else
                                {
                                    isValid = false;
                                    break;
                                }
                            }                            
                        }
                        else
                        {
                            if(isValid)
                            {
                                if (!ValidateLength(item))
                                {
                                    isValid = false;
                                    break;
                                }
                            }                            
                        }
                    }
                }
                else
                {
                    isValid = false;
                }
            }
            catch (Exception ex)
            {
                Log.ErrorException(
                System.Threading.Thread.CurrentThread.ManagedThreadId,
                System.Reflection.Assembly.GetExecutingAssembly().GetName().Name + "." +
                System.Reflection.MethodBase.GetCurrentMethod().DeclaringType.Name + "." +
                System.Reflection.MethodBase.GetCurrentMethod().Name,
                "Exception raised:" + ex.Message, ex);
                isValid = false;
            }
            return isValid;
        }

        /// <summary>
        /// Validate if string length is valid
        /// </summary>
        /// <param name="sub">String to be validated</param>
        /// <returns></returns>
        private bool ValidateLength(string sub)
        {
            // Accepts an address of at most three characters whose value is 1 to 253: "99" and
            // "253" pass, while "254", "0" and "1000" fail. Two digits reach only 99, so only
            // three-character values need the upper bound. Non-numeric or empty text throws to the
            // caller.
            bool isValid = true;
            if(sub.Length > 3)
            {
                isValid = false;
            }
            if(isValid && sub.Length == 3)
            {
                int Address = Convert.ToInt32(sub);
                if (Address > 253 || Address <= Constants.Zero)
                {
                    isValid = false;
                }
            }
            else if(isValid && Convert.ToInt32(sub) <= Constants.Zero)
                isValid = false;

            return isValid;
        }
        /// <summary>
        /// This method used to pool device with valid mode and polling rage
        /// </summary>
        public void PollDevice()
        {
            // Any earlier worker is cancelled, unhooked from both handlers and dropped before a
            // new one is created, so only one worker is referenced at a time.
            StopThreading();

            if (_PollingThread != null && _PollingThread.IsBusy && IOPeriPheralNode == null)
            {
                return;
            }
            // This 500 ms pause blocks the calling thread before every pass, including passes
            // restarted by the completion handler.
            Thread.Sleep(500);
            StartEnable = false;
            StopEnable = true;

            // Each pass gets a new worker. RunWorkerCompleted is raised on the synchronization
            // context captured by RunWorkerAsync, so on a UI thread the completion handler runs
            // back on that thread.
            _PollingThread = new BackgroundWorker();
            _PollingThread.WorkerReportsProgress = true;
            _PollingThread.WorkerSupportsCancellation = true;
            _PollingThread.DoWork += OnPollingThreadWork;
            _PollingThread.RunWorkerCompleted += OnPollingThreadWorkCompleted;
            _PollingThread.RunWorkerAsync();
        }
        /// <summary>
        /// Cthis function call to poll device from device finder
        /// </summary>
        void OnPollingThreadWork(object sender, DoWorkEventArgs e)
        {
            #region Parameters Validation
            // Runs on the worker thread. Missing prerequisites end the pass with no result and
            // leave the stop flag as it is, so the completion handler decides as usual.
            if (_NetworkService == null || IOPeriPheralNode == null || IOPeriPheralNode.ConnectionProperties == null)
            {
                return;
            }

            #endregion

            // The connection properties go to the service as one string. The service sets the
            // finder through the ref argument, and that finder then drives UpdatePollingColor and
            // the stop decision.
            DiagnosticInfo diagnosticInfo = _NetworkService.Poll(IOPeriPheralNode.ConnectionProperties.ToString(), ref _DeviceFinder);

            // A non-good status shows the service's message from this worker thread. It also sets
            // the stop flag, so the completion handler stops instead of retrying.
            if (diagnosticInfo != null && !StatusCode.IsGood(diagnosticInfo.StatusCode) )
            {
                if (!string.IsNullOrEmpty(diagnosticInfo.AdditionalInfo) && ResourceProvider != null)
                {
                    VAMessageBox.Show(ResourceProvider,
                                               diagnosticInfo.AdditionalInfo,
                                               "res_ApplicationTitle", MessageIcon.ErrorIcon, true);
                }

                _StoppedManually = true;
                
                return;
            }

            // On success the worker keeps watching the finder until it finishes. The first finder
            // error, if any, becomes the result that the completion handler shows.
            e.Result = UpdatePollingColor();
        }

        /// <summary>
        /// This function called when polling thread close as complete
        /// </summary>
        void OnPollingThreadWorkCompleted(object sender, System.ComponentModel.RunWorkerCompletedEventArgs e)
        {
            try
            {
                // A DoWork exception is logged here. Reading e.Result further down then throws and
                // the catch logs it, but the stop-or-restart choice has already been made by then.
                if (e.Error != null)
                {
                    Log.Fatal(
                       System.Threading.Thread.CurrentThread.ManagedThreadId,
                       System.Reflection.Assembly.GetExecutingAssembly().GetName().Name + "." +
                       System.Reflection.MethodBase.GetCurrentMethod().DeclaringType.Name + "." +
                       System.Reflection.MethodBase.GetCurrentMethod().Name,
                       e.Error.Message);
                    
                }

                // Because && binds tighter than ||, this means: (serial RTU slave connection and
                // the finder found at least one device) or the stop flag is set. Any other case
                // starts another pass, for example another connection type or a serial scan that
                // found nothing, so polling repeats until one of these holds. A null
                // ConnectionProperties makes the lookup throw; the catch logs it and neither
                // branch runs.
                if (IOPeriPheralNode != null && IOPeriPheralNode.ConnectionProperties["CONNECTIONTYPE"].Equals("dpi.modbus.serial.rtuSlave") &&
                     (_DeviceFinder != null && (_DeviceFinder.GetDeviceList()).Count > 0) || _StoppedManually)
                {
                    //Stop Polling
                    StopPolling();
                }
                else
                {
                    //Reachedn to last address, Need to Come back to top
                    PollDevice();
                }
                // Only errors returned by UpdatePollingColor arrive here; a failed Poll call was
                // already reported by the worker and leaves no result.
                if (e.Result is DiagnosticInfo)
                {
                    DiagnosticInfo diagnosticInfo = e.Result as DiagnosticInfo;
                    if (diagnosticInfo != null && !string.IsNullOrEmpty(diagnosticInfo.AdditionalInfo))
                    {
                        VAMessageBox.Show(ResourceProvider,
                                                   diagnosticInfo.AdditionalInfo,
                                                   "res_ApplicationTitle", MessageIcon.ErrorIcon, true);
                    }
                }                
            }
            catch (Exception Ex)
            {
                Log.ErrorException(
                 System.Threading.Thread.CurrentThread.ManagedThreadId,
                 System.Reflection.Assembly.GetExecutingAssembly().GetName().Name + "." +
                 System.Reflection.MethodBase.GetCurrentMethod().DeclaringType.Name + "." +
                 System.Reflection.MethodBase.GetCurrentMethod().Name,
                "Exception raised:" + Ex.Message, Ex);
            }
        }

        /// <summary>
        /// Runs on the worker thread. In TCP mode it first waits 500 ms. It then checks the finder
        /// every millisecond while it reports progress. It returns null when the finder is null or
        /// finishes, when the address list is gone, or when polling was stopped.
        /// </summary>
        DiagnosticInfo UpdatePollingColor()
        {
            DiagnosticInfo diagnosticInfo = null;
            if (IOPeriPheralNode.Mode == (int)DPI.Network.NetworkMode.TCP)
            {
                Thread.Sleep(500);
            }
            while (_DeviceFinder != null && _DeviceFinder.IsInProgress())
            {
                Thread.Sleep(1);

                if (_PollingAddress == null || _StoppedManually)
                    return diagnosticInfo;

                // The first error ends the pass and sets the stop flag, so the completion handler
                // stops rather than restarting.
                DiagnosticInfoCollection errors = _DeviceFinder.GetErrors();
                if (errors != null && errors.Count > 0)
                {
                    _StoppedManually = true;
                    return diagnosticInfo = errors.FirstOrDefault();
                }
                // Addresses are matched against entry text, so address 17 selects the entry "17".
                // An address with no entry, such as 254 in a 1 to 253 list, leaves SelectedAddress
                // null and nothing is coloured.
                ProgressValue = _DeviceFinder.GetCurrentPollAddress();
                // With the range "1", the brush is assigned only when it differs from the current
                // one; in the other branches it is assigned on every tick.
                if (_PollingRange.Equals("1") && _ProgressValue > 0)
                {
                    SelectedAddress = _PollingAddress.Where<ListBoxItemData>(PA => PA.Content == _ProgressValue.ToString()).FirstOrDefault();
                    Brush availableBrush = GetPolledDeviceBrush(_ProgressValue);
                    if (_SelectedAddress != null && _SelectedAddress.Background != availableBrush)
                    {
                        SelectedAddress.Background = availableBrush;
                    }
                }
                else if (_ProgressValue > 0) // 0 is forAMS Unknown Device
                {
                    SelectedAddress = _PollingAddress.Where<ListBoxItemData>(PA => PA.Content == _ProgressValue.ToString()).FirstOrDefault();

                    if (_SelectedAddress != null)
                    {
                        SelectedAddress.Background = GetPolledDeviceBrush(_ProgressValue);
                    }
                }
                else
                {
                    // Zero or negative addresses are handled like positive ones; only a list
                    // starting at 0 has an entry for them.
                    SelectedAddress = _PollingAddress.Where<ListBoxItemData>(PA => PA.Content == _ProgressValue.ToString()).FirstOrDefault();
                    if (_SelectedAddress != null)
                    {
                        SelectedAddress.Background = GetPolledDeviceBrush(_ProgressValue);
                    }
                }
            }



            return diagnosticInfo;
        }

        /// <summary>
        /// Abort the communication setting operation
        /// </summary>
        public override void Cancel(object parameter)
        {
           // The flag is set before StopPolling and StopThreading, so the worker loop sees the
           // stop request; StopThreading unhooks the completion handler, so no pass follows.
           Thread.Sleep(300);
           _StoppedManually = true;
           StopPolling();
           StopThreading();
           // The Refresh event lets a subscribed view redraw after the stop.
           this.RefreshView();


        }

        /// <summary>
        /// Both DoWork and RunWorkerCompleted are unhooked here, so a cancelled worker cannot run
        /// the completion handler and start another pass.
        /// </summary>
        void StopThreading()
        {
            if (_PollingThread != null)
            {
                if (_PollingThread.IsBusy)
                {
                    // CancelAsync only sets CancellationPending, and nothing here reads it. A
                    // running pass therefore goes on until the finder ends or the stop flag is
                    // seen; only its handlers and this reference are dropped.
                    _PollingThread.CancelAsync();
                }
                _PollingThread.DoWork -= OnPollingThreadWork;
                _PollingThread.RunWorkerCompleted -= OnPollingThreadWorkCompleted;
                _PollingThread.Dispose();
                _PollingThread = null;
            }
        }

        /// <summary>
        /// Does nothing while StopEnable is false, so a second call after polling already stopped
        /// changes nothing. In Rdm mode editing stays off after a stop. The finder is stopped only
        /// if it still reports progress, and the worker is left alone.
        /// </summary>
        void StopPolling()
        {
            if (StopEnable)
            {
                if (IOPeriPheralNode != null && IOPeriPheralNode.Mode != (int)DPI.Network.NetworkMode.Rdm)
                {
                    this.TextEnable = true;
                }
                StartEnable = true;
                StopEnable = false;

                if (_DeviceFinder != null)
                {
                    if (_DeviceFinder.IsInProgress())
                    {
                        _DeviceFinder.Stop();
                    }
                }
            }
        }

        /// <summary>
        /// Sends the found devices to the navigation tree. In TCP mode the node's Label is the key;
        /// otherwise its ComPort is.
        /// </summary>
        public void RebuildNavigationTree()
        {
            //Publish Event to Update Navigation Tree
            if (_DeviceFinder == null)
            {
                return;
            }
            DeviceIdentifierList identiferList = _DeviceFinder.GetDeviceList();
            string comPort = (IOPeriPheralNode.Mode == (int)DPI.Network.NetworkMode.TCP) ? IOPeriPheralNode.Label : IOPeriPheralNode.ComPort;
            // After the finder is cleared below, GetPolledDeviceBrush returns red and the
            // completion check cannot see found devices until the next Poll call sets a new
            // finder.
            _UpdateControlEvent.Publish(new WidgetInfo { EventName = "OnNavigationTreeRebuildEvent", ObjectNode = identiferList, ObjectInfo = comPort });

            //set objects to default state
            _DeviceFinder = null;
        }
        /// <summary>
        /// This funtion retrun bresh color based on polled device is available
        /// </summary>
        /// <param name="address">device address which is currently polling</param>
        /// <returns>Brush</returns>
        Brush GetPolledDeviceBrush(long address)
        {
            // Red by default, matching the NoReply legend entry; Rdm mode uses dark gray instead.
            // Without a finder or with an empty legend, the result is red.
            Brush availableBrush = Brushes.Red;

            if(this._DeviceFinder == null || (PollingDevices == null || PollingDevices.Count <= 0))
            {
                return availableBrush;
            }
            //Update Color
            if (IOPeriPheralNode.Mode == (int)DPI.Network.NetworkMode.Rdm)
            {
                availableBrush = Brushes.DarkGray;
            }
            DeviceIdentifierList availableDevices = _DeviceFinder.GetDeviceList();
            // In Rdm mode, once the finder has finished with nothing found, the worker is asked to
            // cancel and red is returned.
            if (IOPeriPheralNode.Mode == (int)DPI.Network.NetworkMode.Rdm && availableDevices.Count <= 0)
            {
                if(_DeviceFinder != null)
                {
                    if (!_DeviceFinder.IsInProgress())
                    {
                        _PollingThread.CancelAsync();
                        availableBrush = Brushes.Red;
                        return availableBrush;
                    }
                }                
            }
            if (availableDevices == null || availableDevices.Count <= 0)
            {
                return availableBrush;
            }

            // First the found device with this PollingAddress is looked up, then the legend entry
            // whose Tag exactly equals its DeviceModel, and that entry's colour is returned. A
            // device at address 5 reporting "RTS" in TCP mode gets RTS's colour. A model missing
            // from the legend, such as one excluded in Modbus mode, gets the default.
            DeviceIdentity device = availableDevices.Where<DeviceIdentity>(PD => PD.PollingAddress == address).FirstOrDefault();

            if (device == null)
            {
                return availableBrush;
            }

            ListBoxItemData aDevice = PollingDevices.Where<ListBoxItemData>(PD => PD.Tag.ToString() == device.DeviceModel).FirstOrDefault();

            if (aDevice == null)
            {
                return availableBrush;
            }

            return availableBrush = aDevice.Background;

            
        }

        public void RefreshView()
        {
            if (Refresh != null)
            {
                Refresh.Invoke();
            }
        }

        /// <summary>
        /// Only the completion handler is detached, so no later completion can start another pass
        /// on a disposed model. The worker is not cancelled here and the finder is not stopped.
        /// </summary>
        protected override void Dispose(bool isDisposable)
        {
            if (isDisposable)
            {
                if (_PollingThread != null)
                {
                    _PollingThread.RunWorkerCompleted -= OnPollingThreadWorkCompleted;
                    _PollingThread = null;
                }
                if (_PollingDevices != null)
                {
                    _PollingDevices.Clear();
                    _PollingDevices = null;
                }
                if (_PollingAddress != null)
                {
                    _PollingAddress.Clear();
                    _PollingAddress = null;                   
                }
                // Clearing Refresh drops every subscriber the view added.
                Refresh = null;
                _DeviceFinder = null;
                _SelectedAddress = null;
                _NetworkService = null;
                _IOPeriPheralNode = null;
            }
            base.Dispose(isDisposable);
        }

        #endregion
    }
}
