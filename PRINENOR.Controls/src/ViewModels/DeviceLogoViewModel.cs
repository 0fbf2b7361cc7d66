/*
 * Builds the icon and the list of labelled values describing one selected actuator device node,
 * and exposes them through change-notifying properties. The constructor chooses one of two
 * loaders. A live node is described from its in-memory DeviceInfo after its custom icon is
 * refreshed from the Tag table. Any other node is described from its Tag row, looked up by primary
 * key. Both loaders append rows in a fixed order and call UpdateActuatorIcon, which picks the
 * icon, may add an actuator-style row and records the style's resource key. OnLanguageChanged uses
 * that key and each row's label ID to re-localize the rows, and Dispose detaches that handler.
 */
using DPI.Common;
using DPI.Core;
using DPI.Hart;
using DPI.Localization;
using DPI.Modbus;
using DPI.RTSACP;
using DPI.UI;
using DPI.Windows;
using DPI.XTERS232;
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using PRINENOR.Database;
using PRINENOR.FF;
using PRINENOR.HART.HART;
using PRINENOR.Rtsacp;
using PRINENOR.XTERS232;
using DataRow = System.Data.DataRow;
namespace PRINENOR.Controls.ViewModels
{
    using System.Windows.Controls;

    public class DeviceLogoViewModel : DPIBase
    {
        #region Properties

        /// <summary>
        /// Resolved from the container in the constructor; UpdateCustomIcon uses it without a null
        /// check, while LoadDataBaseTagInformation skips all work when it is null.
        /// </summary>
        private SQLDatabase _Database;
        /// <summary>
        /// The node passed to the constructor. UpdateActuatorIcon writes back to its
        /// DeviceInfo.DeviceModel, so the loaders see that change in their later model checks.
        /// </summary>
        private DeviceNode _DeviceNode;
        /// <summary>
        /// Resource key of the actuator-style text currently shown, such as res_QuarterTurn. It is
        /// set by UpdateActuatorIcon or GetActuatorType and stays null when neither chose a key, in
        /// which case OnLanguageChanged leaves the style value untouched.
        /// </summary>
        private string _ActuatorStyleKey;
        private ImageSource _ActuatorIcon;
        public ImageSource ActuatorIcon
        {
            get { return _ActuatorIcon; }
            set
            {
                _ActuatorIcon = value;
                OnPropertyChanged("ActuatorIcon");
            }
        }

        private DataTemplate _NodeInformationTemplate;
        public DataTemplate NodeInformationTemplate
        {
            get { return _NodeInformationTemplate; }
            set
            {
                _NodeInformationTemplate = value;
                OnPropertyChanged("NodeInformationTemplate");
            }
        }

        /// <summary>
        /// Adding rows to this List raises no change notification; only assigning a new list
        /// through the setter does, so rows are expected to be filled in before the list is read.
        /// </summary>
        private List<LogoViewData> _LogoViewDataCollection;
        public List<LogoViewData> LogoViewDataCollection
        {
            get { return _LogoViewDataCollection; }
            set
            {
                _LogoViewDataCollection = value;
                OnPropertyChanged("LogoViewDataCollection");
            }
        }
        #endregion
        #region Constructor/Destructor

        /// <summary>
        /// Initalizes a new instance of DeviceLogoViewModel
        /// </summary>
        public DeviceLogoViewModel(IDPIContainer unityContainer, IResourceProvider resourceProvider, INode selectedNode) : base(unityContainer, resourceProvider)
        {
            // Subscribed before loading, and removed again in Dispose, so that the provider's
            // delegate does not keep this view model alive.
            resourceProvider.LanguageChanged += OnLanguageChanged;
            LogoViewDataCollection = new List<LogoViewData>();
            // The selected node must be a DeviceNode: otherwise the as-cast yields null and the
            // DeviceTag read on the next line throws before any loader's null guard is reached.
            _DeviceNode = selectedNode as DeviceNode;
            _Database = unityContainer.Resolve<SQLDatabase>();
            // Live nodes take their values from DeviceInfo, while all other tags take the serial
            // number and model from the database row.
            if (_DeviceNode.DeviceTag == DeviceTag.Live)
            {
                LoadLiveTagInformation(_DeviceNode);
            }
            else
            {
                LoadDataBaseTagInformation(_DeviceNode);
            }
        }
        #endregion

        #region Methods

        /// <summary>
        /// Fills the rows for a connected device. The order of the Add calls is the order of the
        /// rows: tag name, then the actuator style added by UpdateActuatorIcon, then the serial
        /// numbers, device type, address and firmware.
        /// </summary>
        private void LoadLiveTagInformation(DeviceNode deviceNode)
        {
            // With any of these missing, nothing is loaded and the collection stays empty, with no
            // icon or template set.
            if (deviceNode == null || deviceNode.DeviceInfo == null || ResourceProvider == null)
            {
                return;
            }

            LogoViewDataCollection.Add(new LogoViewData(ResourceProvider, "res_TagName", deviceNode.DisplayString));
            NodeInformationTemplate = System.Windows.Application.Current.FindResource("DeviceNodeTemplate") as DataTemplate;
            // Must run before UpdateActuatorIcon, because it replaces deviceNode.CustomIcon with
            // the value from the database, and the next call reads it.
            UpdateCustomIcon(deviceNode);
            // This call may rewrite DeviceInfo.DeviceModel; for example, AMSUNKNOWN with type code
            // 60868 becomes EHO. Every model comparison below therefore sees the updated model.
            UpdateActuatorIcon(deviceNode.DeviceInfo.ActuatorType, deviceNode.DeviceInfo.DeviceModel, deviceNode.CustomIcon, deviceNode.DeviceInfo.DeviceTypeCode);
            // RTS devices show four identifiers instead of a single serial number. Each falls back
            // to "Unknown" when it is null or empty.
            if (deviceNode.DeviceInfo.DeviceModel.Equals(ActuatorModelType.RTS.ToString()))
            {
                LogoViewDataCollection.Add(new LogoViewData(ResourceProvider, "res_ActuatorNumber", !string.IsNullOrEmpty(deviceNode.DeviceInfo.ActuatorNumber) ? deviceNode.DeviceInfo.ActuatorNumber : "Unknown"));
                LogoViewDataCollection.Add(new LogoViewData(ResourceProvider, "res_ControlNumber", !string.IsNullOrEmpty(deviceNode.DeviceInfo.ControlNumber) ? deviceNode.DeviceInfo.ControlNumber : "Unknown"));
                LogoViewDataCollection.Add(new LogoViewData(ResourceProvider, "res_DisplaySerialNumber", !string.IsNullOrEmpty(deviceNode.DeviceInfo.DisplaySerialNumber) ? deviceNode.DeviceInfo.DisplaySerialNumber : "Unknown"));
                LogoViewDataCollection.Add(new LogoViewData(ResourceProvider, "res_DisplayLogikAndBasisFirmwareNumber", !string.IsNullOrEmpty(deviceNode.DeviceInfo.DisplayLogikBasisFirmwareNumber) ? deviceNode.DeviceInfo.DisplayLogikBasisFirmwareNumber : "Unknown"));
            }
            else
            {
                // Whitespace-only serial numbers count as missing here, unlike the RTS fields
                // above, which only reject null or empty.
                LogoViewDataCollection.Add(new LogoViewData(ResourceProvider, "res_ActuatorSerialNumber", !string.IsNullOrWhiteSpace(deviceNode.DeviceInfo.SerialNumber) ? deviceNode.DeviceInfo.SerialNumber : "Unknown"));
            }
            // The five named models get a literal type string, and any other model except RTS
            // shows its model name as stored. RTS gets no device-type row at all.
            if (deviceNode.DeviceInfo.DeviceModel.Equals(ActuatorModelType.XTE3000.ToString()))
            {
                LogoViewDataCollection.Add(new LogoViewData(ResourceProvider, "res_DeviceType", "XTE3000".ToString()));
            }
            else if (deviceNode.DeviceInfo.DeviceModel.Equals(ActuatorModelType.ICON3000.ToString()))
            {
                LogoViewDataCollection.Add(new LogoViewData(ResourceProvider, "res_DeviceType", "ICON3000".ToString()));
            }
            else if (deviceNode.DeviceInfo.DeviceModel.Equals(ActuatorModelType.ICON2000.ToString()))
            {
                LogoViewDataCollection.Add(new LogoViewData(ResourceProvider, "res_DeviceType", "ICON2000".ToString()));
            }
            else if (deviceNode.DeviceInfo.DeviceModel.Equals(ActuatorModelType.EFS.ToString()))
            {
                LogoViewDataCollection.Add(new LogoViewData(ResourceProvider, "res_DeviceType", "EFS".ToString()));
            }
            else if (deviceNode.DeviceInfo.DeviceModel.Equals(ActuatorModelType.F01.ToString()))
            {
                LogoViewDataCollection.Add(new LogoViewData(ResourceProvider, "res_DeviceType", "F01".ToString()));
            }
            else if (!deviceNode.DeviceInfo.DeviceModel.Equals(ActuatorModelType.RTS.ToString()))
            {
                LogoViewDataCollection.Add(new LogoViewData(ResourceProvider, "res_DeviceType", deviceNode.DeviceInfo.DeviceModel));
            }
            // The address row is left out for the four RS-232/Bluetooth connection types. For
            // other connections, a negative address shows as "Unknown", so -1 gives "Unknown" and
            // 5 gives "5".
            if (!deviceNode.DeviceInfo.ConnectionType.Equals("dpi.xters232.serial.rs232") && !deviceNode.DeviceInfo.ConnectionType.Equals("dpi.xters232.serial.bluetooth") &&
                !deviceNode.DeviceInfo.ConnectionType.Equals("dpi.rtsacp.serial.rtsacp") && !deviceNode.DeviceInfo.ConnectionType.Equals("dpi.rtsacp.serial.bluetooth"))
            {
                LogoViewDataCollection.Add(new LogoViewData(ResourceProvider, "res_DeviceAddress", deviceNode.DeviceInfo.Address < 0 ? "Unknown" : deviceNode.DeviceInfo.Address.ToString()));
            }
            // EHO shows its parameter-set version under the LDM firmware label. The six models
            // excluded below get no firmware row, and every other model shows
            // GetFirmwareRevision's result.
            if (deviceNode.DeviceInfo.DeviceModel.Equals(ActuatorModelType.EHO.ToString()))
            {
                LogoViewDataCollection.Add(new LogoViewData(ResourceProvider, "res_FirmwareRevisionLDM", GetFirmwareRevision(deviceNode)));
            }
            else
            if (!deviceNode.DeviceInfo.DeviceModel.Equals(ActuatorModelType.ICON3000.ToString()) &&
                !deviceNode.DeviceInfo.DeviceModel.Equals(ActuatorModelType.XTE3000.ToString()) &&
                !deviceNode.DeviceInfo.DeviceModel.Equals(ActuatorModelType.ICON2000.ToString()) &&
                !deviceNode.DeviceInfo.DeviceModel.Equals(ActuatorModelType.EFS.ToString()) &&
                !deviceNode.DeviceInfo.DeviceModel.Equals(ActuatorModelType.F01.ToString()) &&
                !deviceNode.DeviceInfo.DeviceModel.Equals("RTS"))
            {
                LogoViewDataCollection.Add(new LogoViewData(ResourceProvider, "res_FirmwareRevision", GetFirmwareRevision(deviceNode)));
            }
        }
        /// <summary>
        /// Returns the firmware text for a node. EHO uses ParameterSetVersion. MPA, M2CP and
        /// HQDCM32 use SoftwareRevision. Every other model, and every missing value, yields
        /// "Unknown", so a TEC2000 always shows "Unknown".
        /// </summary>
        private string GetFirmwareRevision(DeviceNode deviceNode)
        {
            if (deviceNode.DeviceInfo.DeviceModel == "EHO")
            {
                // The key check and the empty check both fall back to "Unknown", so a DeviceInfo
                // without that entry never reaches the ParameterSetVersion value.
                if (!deviceNode.DeviceInfo.ContainsKey("PARAMETERSETVERSION") || string.IsNullOrEmpty(deviceNode.DeviceInfo.ParameterSetVersion))
                {
                    return "Unknown";
                }

                return deviceNode.DeviceInfo.ParameterSetVersion.ToString();
            }
            else if (deviceNode.DeviceInfo.DeviceModel == "MPA" || deviceNode.DeviceInfo.DeviceModel == "M2CP" || deviceNode.DeviceInfo.DeviceModel == "HQDCM32")
            {
                // A negative revision is treated as unknown: a revision of 3 gives "3", and -1
                // falls through to "Unknown".
                if (deviceNode.DeviceInfo.SoftwareRevision >= 0)
                    return deviceNode.DeviceInfo.SoftwareRevision.ToString();
            }

            return "Unknown";
        }
        /// <summary>
        /// Fills the rows for a stored, non-live tag. The serial number and the model come from the
        /// Tag row, while the RTS check, address, connection type and firmware still come from the
        /// node's DeviceInfo.
        /// </summary>
        private void LoadDataBaseTagInformation(DeviceNode deviceNode)
        {
            if (deviceNode == null || deviceNode.DeviceInfo == null || ResourceProvider == null)
            {
                return;
            }
            if (_Database != null)
            {
                // Fetches the Tag row whose TagKey matches the node's primary key. Its
                // ActuatorModel, ActuatorType and ActuatorSerialNumber columns drive the rows
                // below.
                DataRow InformationFromDatabase = _Database.GetRow("Tag", "TagKey", deviceNode.PrimaryKey.ToString());
                NodeInformationTemplate = System.Windows.Application.Current.FindResource("DeviceNodeTemplate") as DataTemplate;
                LogoViewDataCollection.Add(new LogoViewData(ResourceProvider, "res_TagName", deviceNode.DisplayString));
                string actuatorModel = GetActuatorModel(InformationFromDatabase["ActuatorModel"]);
                // Unlike the live path, the custom icon is not re-read from the database here;
                // whatever deviceNode.CustomIcon already holds is used.
                UpdateActuatorIcon(GetActuatorType(InformationFromDatabase), actuatorModel, deviceNode.CustomIcon, deviceNode.DeviceInfo.DeviceTypeCode);
                if (deviceNode.DeviceInfo.DeviceModel.Equals(ActuatorModelType.RTS.ToString()))
                {
                    LogoViewDataCollection.Add(new LogoViewData(ResourceProvider, "res_ActuatorNumber", !string.IsNullOrEmpty(deviceNode.DeviceInfo.ActuatorNumber) ? deviceNode.DeviceInfo.ActuatorNumber : "Unknown"));
                    LogoViewDataCollection.Add(new LogoViewData(ResourceProvider, "res_ControlNumber", !string.IsNullOrEmpty(deviceNode.DeviceInfo.ControlNumber) ? deviceNode.DeviceInfo.ControlNumber : "Unknown"));
                    LogoViewDataCollection.Add(new LogoViewData(ResourceProvider, "res_DisplaySerialNumber", !string.IsNullOrEmpty(deviceNode.DeviceInfo.DisplaySerialNumber) ? deviceNode.DeviceInfo.DisplaySerialNumber : "Unknown"));
                    LogoViewDataCollection.Add(new LogoViewData(ResourceProvider, "res_DisplayLogikAndBasisFirmwareNumber", !string.IsNullOrEmpty(deviceNode.DeviceInfo.DisplayLogikBasisFirmwareNumber) ? deviceNode.DeviceInfo.DisplayLogikBasisFirmwareNumber : "Unknown"));
                }
                else
                {
                    // Convert.ToString turns DBNull into an empty string, so a null column gives
                    // "Unknown" rather than throwing.
                    LogoViewDataCollection.Add(new LogoViewData(ResourceProvider, "res_ActuatorSerialNumber", !string.IsNullOrWhiteSpace(Convert.ToString(InformationFromDatabase["ActuatorSerialNumber"])) ? InformationFromDatabase["ActuatorSerialNumber"].ToString() : "Unknown"));
                }
                if (!deviceNode.DeviceInfo.DeviceModel.Equals(ActuatorModelType.RTS.ToString()))
                {
                    // The device type is the database model name, which is "Unknown" when the
                    // column is empty or holds an unlisted number.
                    LogoViewDataCollection.Add(new LogoViewData(ResourceProvider, "res_DeviceType", actuatorModel));
                }
                if (!deviceNode.DeviceInfo.ConnectionType.Equals("dpi.xters232.serial.rs232") && !deviceNode.DeviceInfo.ConnectionType.Equals("dpi.xters232.serial.bluetooth") &&
                !deviceNode.DeviceInfo.ConnectionType.Equals("dpi.rtsacp.serial.rtsacp") && !deviceNode.DeviceInfo.ConnectionType.Equals("dpi.rtsacp.serial.bluetooth"))
                {
                    LogoViewDataCollection.Add(new LogoViewData(ResourceProvider, "res_DeviceAddress", deviceNode.DeviceInfo.Address < 0 ? "Unknown" : deviceNode.DeviceInfo.Address.ToString()));
                }

                if (deviceNode.DeviceInfo.DeviceModel.Equals(ActuatorModelType.EHO.ToString()))
                {
                    LogoViewDataCollection.Add(new LogoViewData(ResourceProvider, "res_FirmwareRevisionLDM", GetFirmwareRevision(deviceNode)));
                }
                else
                if (!deviceNode.DeviceInfo.DeviceModel.Equals(ActuatorModelType.XTE3000.ToString()) && !actuatorModel.Equals("XTE3000") &&
                   !deviceNode.DeviceInfo.DeviceModel.Equals(ActuatorModelType.ICON3000.ToString()) && !actuatorModel.Equals("ICON3000") &&
                   !deviceNode.DeviceInfo.DeviceModel.Equals(ActuatorModelType.ICON2000.ToString()) && !actuatorModel.Equals("ICON2000") &&
                   !deviceNode.DeviceInfo.DeviceModel.Equals(ActuatorModelType.EFS.ToString()) && !actuatorModel.Equals("EFS") &&
                   !deviceNode.DeviceInfo.DeviceModel.Equals(ActuatorModelType.F01.ToString()) && !actuatorModel.Equals("F01") &&
                !deviceNode.DeviceInfo.DeviceModel.Equals(ActuatorModelType.RTS.ToString()) && !actuatorModel.Equals("RTS"))
                {
                    LogoViewDataCollection.Add(new LogoViewData(ResourceProvider, "res_FirmwareRevision", GetFirmwareRevision(deviceNode)));
                }
            }
        }

        /// <summary>
        /// Sets ActuatorIcon and appends the actuator-style row. actuatorStyle is the caller's text
        /// (DeviceInfo.ActuatorType or GetActuatorType's result) and may be replaced per model.
        /// DeviceTypeCode only matters for AMSUNKNOWN.
        /// </summary>
        private void UpdateActuatorIcon(string actuatorStyle, string actuatorModel, System.Windows.Media.ImageSource customIcon, int DeviceTypeCode)
        {
            // A custom icon always wins; the model-specific resource icon and style overrides are
            // applied only when there is none.
            if (customIcon == null)
            {
                switch (actuatorModel)
                {
                    // Models without a case, and TEC2000, TEC2, Model500 and M2CP, keep the style
                    // text passed in, with _ActuatorStyleKey left as set by GetActuatorType or
                    // unchanged.
                    case "TEC2000":
                    case "TEC2":
                        ActuatorIcon = System.Windows.Application.Current.FindResource("TEC2000LargeIcon") as ImageSource;
                        break;
                    case "Model500":
                        ActuatorIcon = System.Windows.Application.Current.FindResource("Model500LargeIcon") as ImageSource;
                        break;
                    case "EHO":
                        ActuatorIcon = System.Windows.Application.Current.FindResource("EHOLargeIcon") as ImageSource;
                        // The localized text and its key are set together so that
                        // OnLanguageChanged can re-translate the same style later.
                        actuatorStyle = ResourceProvider.GetString("res_QuarterTurn");
                        _ActuatorStyleKey = "res_QuarterTurn";
                        break;
                    case "MPA":
                        ActuatorIcon = System.Windows.Application.Current.FindResource("MPALargeIcon") as ImageSource;
                        actuatorStyle = ResourceProvider.GetString("res_Multiport");
                        _ActuatorStyleKey = "res_Multiport";
                        break;
                    case "M2CP":
                        ActuatorIcon = System.Windows.Application.Current.FindResource("M2CPLargeIcon") as ImageSource;
                        break;
                    case "RTS":
                        ActuatorIcon = System.Windows.Application.Current.FindResource("RTSLargeIcon") as ImageSource;
                        actuatorStyle = "Unknown";
                        break;
                    case "HQDCM33":
                        ActuatorIcon = System.Windows.Application.Current.FindResource("HQDCM33LargeIcon") as ImageSource;
                        actuatorStyle = ResourceProvider.GetString("res_QuarterTurn");
                        _ActuatorStyleKey = "res_QuarterTurn";
                        break;
                    case "HQDCM32":
                        ActuatorIcon = System.Windows.Application.Current.FindResource("HQDCM32LargeIcon") as ImageSource;
                        actuatorStyle = ResourceProvider.GetString("res_QuarterTurn");
                        _ActuatorStyleKey = "res_QuarterTurn";
                        break;
                    case "AMSUNKNOWN":
                        // The icon is chosen by device type code. Any code not listed here leaves
                        // ActuatorIcon unchanged.
                        if (DeviceTypeCode == 57995)
                        {
                            ActuatorIcon = System.Windows.Application.Current.FindResource("AMSUNKNOWNCAM16Icon") as ImageSource;
                        }
                        else if(DeviceTypeCode == 57996)
                        {
                            ActuatorIcon = System.Windows.Application.Current.FindResource("AMSUNKNOWNCAM216Icon") as ImageSource;
                        }
                        else if(DeviceTypeCode == 60867)
                        {
                            ActuatorIcon = System.Windows.Application.Current.FindResource("AMSUNKNOWNCAM228_28Icon") as ImageSource;
                        }
                        else if(DeviceTypeCode == 60868)
                        {
                            ActuatorIcon = System.Windows.Application.Current.FindResource("EHOLargeIcon") as ImageSource;
                            actuatorStyle = ResourceProvider.GetString("res_QuarterTurn");
                            _ActuatorStyleKey = "res_QuarterTurn";
                            // Rewrites the shared node's model to EHO. The loader's later checks
                            // then add the LDM firmware row and use the parameter-set version.
                            _DeviceNode.DeviceInfo.DeviceModel = "EHO";
                        }
                        break;
                    case "XTE3000":
                        ActuatorIcon = System.Windows.Application.Current.FindResource("XTE3000LargeIcon") as ImageSource;
                        actuatorStyle = "Unknown";
                        break;
                    case "ICON3000":
                        ActuatorIcon = System.Windows.Application.Current.FindResource("ICON3000LargeIcon") as ImageSource;
                        actuatorStyle = "Unknown";
                        break;
                    case "ICON2000":
                        ActuatorIcon = System.Windows.Application.Current.FindResource("ICON2000LargeIcon") as ImageSource;
                        actuatorStyle = "Unknown";
                        break;
                    case "EFS":
                        ActuatorIcon = System.Windows.Application.Current.FindResource("EFSLargeIcon") as ImageSource;
                        actuatorStyle = "Unknown";
                        break;
                    case "F01":
                        ActuatorIcon = System.Windows.Application.Current.FindResource("F01LargeIcon") as ImageSource;
                        actuatorStyle = "Unknown";
                        break;
                }

            }
            else
            {
                // Reached only with a non-null custom icon, which then replaces the current icon.
                ActuatorIcon = customIcon != null ? customIcon : ActuatorIcon;
            }

            // Runs whether or not a custom icon was used. The style row is added for every model
            // except XTE3000, ICON3000, ICON2000, EFS, F01 and RTS. An empty or null style shows
            // as "Unknown".
            if (!actuatorModel.Equals(ActuatorModelType.XTE3000.ToString()) && !actuatorModel.Equals("XTE3000"))
            {
                if (!actuatorModel.Equals(ActuatorModelType.ICON3000.ToString()) && !actuatorModel.Equals("ICON3000"))
                {
                    if (!actuatorModel.Equals(ActuatorModelType.ICON2000.ToString()) && !actuatorModel.Equals("ICON2000"))
                    {
                        if (!actuatorModel.Equals(ActuatorModelType.EFS.ToString()) && !actuatorModel.Equals("EFS"))
                        {
                            if (!actuatorModel.Equals(ActuatorModelType.F01.ToString()) && !actuatorModel.Equals("F01"))
                            {
                                if (!actuatorModel.Equals(ActuatorModelType.RTS.ToString()) && !actuatorModel.Equals("RTS"))
                                {
                                    LogoViewDataCollection.Add(new LogoViewData(ResourceProvider, "res_ActuatorStyle", !string.IsNullOrEmpty(actuatorStyle) ? actuatorStyle : "Unknown"));
                                }
                            }
                        }
                    }
                }
            }

        }

        /// <summary>
        /// Gets the actuator model name from the database value
        /// </summary>
        /// <param name="actuatorModel">Database Actuator Model</param>
        /// <returns>Actuator Model Name</returns> 
        private string GetActuatorModel(object actuatorModel)
        {
            string ActuatorModelName = "Unknown";
            // DBNull or an empty value returns "Unknown" without conversion.
            if (actuatorModel == DBNull.Value || string.IsNullOrEmpty(actuatorModel.ToString()))
            {
                return ActuatorModelName;
            }
            // Convert.ToByte throws for values outside 0–255 or for non-numeric text. A byte
            // matching no case leaves the result as "Unknown".
            switch (Convert.ToByte(actuatorModel))
            {

                case (byte)ActuatorModelType.TEC2000:
                    ActuatorModelName = ActuatorModelType.TEC2000.ToString();
                    break;
                case (byte)ActuatorModelType.TEC2:
                    ActuatorModelName = ActuatorModelType.TEC2.ToString();
                    break;
                case (byte)ActuatorModelType.Model500:
                    ActuatorModelName = ActuatorModelType.Model500.ToString();
                    break;
                case (byte)ActuatorModelType.EHO:
                    ActuatorModelName = ActuatorModelType.EHO.ToString();
                    break;
                case (byte)ActuatorModelType.M2CP:
                    ActuatorModelName = ActuatorModelType.M2CP.ToString();
                    break;
                case (byte)ActuatorModelType.MPA:
                    ActuatorModelName = ActuatorModelType.MPA.ToString();
                    break;
                case (byte)ActuatorModelType.RTS:
                    ActuatorModelName = ActuatorModelType.RTS.ToString();
                    break;
                case (byte)ActuatorModelType.HQDCM33:
                    ActuatorModelName = ActuatorModelType.HQDCM33.ToString();
                    break;
                case (byte)ActuatorModelType.HQDCM32:
                    ActuatorModelName = ActuatorModelType.HQDCM32.ToString();
                    break;
                case (byte)ActuatorModelType.AMSUNKNOWN:
                    ActuatorModelName = ActuatorModelType.AMSUNKNOWN.ToString();
                    break;
                case (byte)ActuatorModelType.XTE3000:
                    ActuatorModelName = "XTE3000";
                    break;
                case (byte)ActuatorModelType.ICON3000:
                    ActuatorModelName = "ICON3000";
                    break;
                case (byte)ActuatorModelType.ICON2000:
                    ActuatorModelName = "ICON2000";
                    break;
                case (byte)ActuatorModelType.EFS:
                    ActuatorModelName = "EFS";
                    break;
                case (byte)ActuatorModelType.F01:
                    ActuatorModelName = "F01";
                    break;
            }
            return ActuatorModelName;
        }

        /// <summary>
        /// Gets the protocol type number from DPI protocols.
        /// </summary>
        private int GetProtocolTypeNumber(DeviceIdentity deviceIdentity)
        {
            string protocol = deviceIdentity.ProtocolType;
            int protocolNumber = 0;
            switch (protocol)
            {
                case "Modbus":
                    protocolNumber = (int)ProtocolType.Modbus;
                    break;
                case "HART":
                    protocolNumber = (int)ProtocolType.IsHART;
                    break;
                // Bluetooth is split by model into three protocol numbers. For example, F01 gives
                // XTERS232Bluetooth, RTS gives RTSACPBluetooth, and anything else gives AMSBT.
                case "Bluetooth":
                    if (deviceIdentity.DeviceModel == "XTE3000"
                       || deviceIdentity.DeviceModel == "ICON3000"
                       || deviceIdentity.DeviceModel == "ICON2000"
                       || deviceIdentity.DeviceModel == "EFS"
                       || deviceIdentity.DeviceModel == "F01")
                    {
                        protocolNumber = (int)ProtocolType.XTERS232Bluetooth;
                    }
                    else if (deviceIdentity.DeviceModel == "RTS")
                    {
                        protocolNumber = (int)ProtocolType.RTSACPBluetooth;
                    }
                    else
                    {
                        protocolNumber = (int)ProtocolType.AMSBT;
                    }
                    break;
                case "IsXTERS232":
                    protocolNumber = (int)ProtocolType.IsXTERS232;
                    break;
                case "RTSACP":
                    protocolNumber = (int)ProtocolType.RTSACP;
                    break;
                case "Fieldbus":
                    protocolNumber = (int)ProtocolType.Fieldbus;
                    break;

            }
            return protocolNumber;
        }

        /// <summary>
        /// Gets the database number of an actuator model
        /// </summary>
        /// <param name="actuatorModel">Actuator Model Name</param>
        /// <returns>Actuator Type Model Number</returns> 
        private int GetActuatorModelNumber(string actuatorModel)
        {
            int modelNumber = 0;
            switch (actuatorModel)
            {
                case "TEC2000":
                    modelNumber = (int)ActuatorModelType.TEC2000;
                    break;
                case "TEC2":
                    modelNumber = (int)ActuatorModelType.TEC2;
                    break;
                case "Model500":
                    modelNumber = (int)ActuatorModelType.Model500;
                    break;
                case "EHO":
                    modelNumber = (int)ActuatorModelType.EHO;
                    break;
                case "M2CP":
                    modelNumber = (int)ActuatorModelType.M2CP;
                    break;
                case "MPA":
                    modelNumber = (int)ActuatorModelType.MPA;
                    break;
                case "RTS":
                    modelNumber = (int)ActuatorModelType.RTS;
                    break;
                case "HQDCM33":
                    modelNumber = (int)ActuatorModelType.HQDCM33;
                    break;
                case "HQDCM32":
                    modelNumber = (int)ActuatorModelType.HQDCM32;
                    break;
                case "AMSUNKNOWN":
                    modelNumber = (int)ActuatorModelType.AMSUNKNOWN;
                    break;
                case "XTE3000":
                    modelNumber = (int)ActuatorModelType.XTE3000;
                    break;
                case "ICON3000":
                    modelNumber = (int)ActuatorModelType.ICON3000;
                    break;
                case "ICON2000":
                    modelNumber = (int)ActuatorModelType.ICON2000;
                    break;
                case "EFS":
                    modelNumber = (int)ActuatorModelType.EFS;
                    break;
                case "F01":
                    modelNumber = (int)ActuatorModelType.F01;
                    break;
            }
            return modelNumber;
        }

        /// <summary>
        /// Gets the actuator type from the database
        /// </summary>
        /// <param name="dataRow">List including the Tag Information from the database</param>
        /// <returns>Returns the localized multi-turn or quarter-turn text</returns>
        private string GetActuatorType(DataRow dataRow)
        {
            if (dataRow["ActuatorType"] == DBNull.Value)
            {
                return string.Empty;
            }

            if (dataRow["ActuatorType"].ToString() == "1")
            {
                _ActuatorStyleKey = "res_MultiTurn";
                return ResourceProvider.GetString("res_MultiTurn");
            }

            else if (dataRow["ActuatorType"].ToString() == "0")
            {
                _ActuatorStyleKey = "res_QuarterTurn";
                return ResourceProvider.GetString("res_QuarterTurn");
            }
            return string.Empty;
        }

        /// <summary>
        /// Language Changed
        /// </summary>
        public void OnLanguageChanged(string culture)
        {

            // Looked up once, before the loop, and applied to every row whose label is
            // res_ActuatorStyle.
            string actuatorStyle = _ActuatorStyleKey != null ? ResourceProvider.GetString(_ActuatorStyleKey) : null;
            LogoViewDataCollection.ForEach(LVDC =>
            {
                LVDC.Label = LVDC.ResourceProvider.GetString(LVDC.LabelID);
                if (LVDC.LabelID.Equals("res_ActuatorStyle") && actuatorStyle != null)
                {
                    LVDC.Data = actuatorStyle;
                }

            });
        }

        /// <summary>
        /// Updates the Custom Icon for the node
        /// </summary>
        /// <param name="deviceNode"></param>
        private void UpdateCustomIcon(DeviceNode deviceNode)
        {

            DataRow dataRow = _Database.GetRowWithMultipleConditions("Tag", "Tag", deviceNode.DisplayString, "ProtocolType", GetProtocolTypeNumber(deviceNode.DeviceInfo).ToString(), "ActuatorModel", GetActuatorModelNumber(deviceNode.DeviceInfo["DeviceModel"]));
            if (dataRow == null)
            {
                return;
            }
            // When the flag column is non-null and true, the icon is decoded from
            // CustomIconNumber. A DBNull or false flag clears the custom icon, so the model's
            // default icon is used.
            if (dataRow["UseDefaultActuatorIcon"] != DBNull.Value && (bool)dataRow["UseDefaultActuatorIcon"])
            {
                deviceNode.CustomIcon = GetIconFromByteArray(dataRow["CustomIconNumber"]);
            }
            else
            {
                deviceNode.CustomIcon = null;
            }
        }

        /// <summary>
        /// Gets an icon from an image byte array
        /// </summary>
        /// <param name="imageData"></param>
        private ImageSource GetIconFromByteArray(object imageData)
        {
            if (imageData == null || string.IsNullOrEmpty(imageData.ToString()))
            {
                return null;
            }
            BitmapImage newImage = new BitmapImage();
            using (MemoryStream stream = new MemoryStream(imageData as byte[]))
            {
                newImage.BeginInit();
                // OnLoad makes EndInit read the whole image, which allows the stream to be
                // disposed when the using block ends without losing the picture.
                newImage.CacheOption = BitmapCacheOption.OnLoad;
                newImage.StreamSource = stream;
                newImage.EndInit();
                // Freezing makes the bitmap immutable, so it can be shared across threads and
                // stored on the node.
                newImage.Freeze();
            }
            return newImage;
        }

        /// <summary>
        /// Detaches the language handler added in the constructor. Without this, later language
        /// changes would still reach a disposed view model.
        /// </summary>
        protected override void Dispose(bool isDisposable)
        {
            if (isDisposable)
            {
                _NodeInformationTemplate = null;
                if (ResourceProvider != null)
                {
                    ResourceProvider.LanguageChanged -= OnLanguageChanged;
                }
            }
            base.Dispose(isDisposable);
        }
        #endregion
    }
}
