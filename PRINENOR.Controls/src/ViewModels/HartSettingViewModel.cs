/*
 * Edits the settings of one HART serial channel, either a HART modem or a multiplexer, through a
 * dialog view model. The constructor fills the mode, baud rate, acceleration and master type lists
 * with their default picks, and Initialize reloads them from a stored setting when an existing
 * node is edited. Changing SelectedMode reloads the COM ports for the protocol that mode uses.
 * Save checks the fields, then builds a new setting object or updates the stored one, persists it
 * through PreferenceSettingModel, and on a good status code publishes a tree refresh event and
 * raises Close.
 */
using DPI;
using DPI.Common;
using DPI.Data;
using DPI.UI;
using DPI.Util;
using DPI.Windows;
using Microsoft.Practices.Composite.Events;
using System;
using System.Linq;
using DPI.Localization;
using System.Security;
using System.Reflection;
using System.Threading;
using System.Text.RegularExpressions;

namespace PRINENOR.Controls.ViewModels
{
    /// <summary>
    /// One instance serves one dialog: _IsNew and _SelectedNode are fixed in the constructor and
    /// decide whether Save creates or updates a setting.
    /// </summary>
    public class HartSettingViewModel : BaseViewModel
    {
        #region Fields

        /// <summary>
        /// The default of 3000 is the lower bound of the 3000 to 5000 range that IsValid and the
        /// mandatory checks accept, so a new setting passes the delay check unchanged.
        /// </summary>
        private string _Delay = "3000";
        /// <summary>
        /// The default of 0 lies inside the 0 to 63 range that CheckHartMuxMandatory requires.
        /// </summary>
        private string _MultiplexerAddressRange = "0";

        private bool _IsNew;
        private INode _SelectedNode;

        private HartMode _SelectedMode;
        private ObservableCollectionEx<HartMode> _HARTModes;

        private BaudRate _SelectedBaudRate;
        private ObservableCollectionEx<BaudRate> _BaudRates;

        private Acceleration _SelectedAcceleration;
        private ObservableCollectionEx<Acceleration> _Accelerations;

        private MasterType _SelectedMasterType;
        private ObservableCollectionEx<MasterType> _MasterTypes;

        private bool _IsMultiDropEnabled;
        public bool _IsEnable = true;
        #endregion Fields

        #region Events

        /// <summary>
        /// Raised by CloseView after a successful save or on cancel, and set to null in Dispose so
        /// the view gets no further callbacks.
        /// </summary>
        public event OnClosedDelegate Close;

        #endregion Events

        #region Ctor

        /// <summary>
        /// isHARTLicensed is passed by reference so the caller learns the result of loading the
        /// modes; it is set to false only when LoadModes returns false.
        /// </summary>
        public HartSettingViewModel(IDPIContainer unityContainer, IEventAggregator eventAggregator,
                                IResourceProvider resourceProvider, bool isNew, INode selectedNode, ref bool isHARTLicensed)
            : base(unityContainer, eventAggregator, resourceProvider)
        {
            _IsNew = isNew;
            _SelectedNode = selectedNode;

            // The lists are loaded only when the inherited Preference is present, so without it
            // every collection and selection stays null.
            if (Preference != null)
            {
                // An argument of 0 makes each loader take its default entry instead of looking up
                // a stored ID.
                if (LoadModes(0))
                {
                    LoadBaudRates(0);
                    LoadAcceleration(0);
                    LoadMasterType(0);
                }
                else
                {
                    isHARTLicensed = false;
                }
            }
        }

        #endregion Ctor

        #region Properties

        public string Delay
        {
            get
            {
                return _Delay;
            }
            set
            {
                _Delay = value;
                OnPropertyChanged("Delay");
            }
        }
        public HartMode SelectedMode
        {
            get
            {
                return _SelectedMode;
            }
            set
            {
                // Assigning a mode has a side effect: the COM port list is reloaded for that
                // mode's protocol, so any code that sets the mode must choose the port afterwards.
                _SelectedMode = value;

                if (_SelectedMode != null)
                {
                    // Any mode other than HART, including Multiplexer, loads ports under the
                    // "Modbus" protocol name.
                    LoadComPorts(String.Empty, _SelectedMode.ID == (int)ModeID.HART ? "HART" : "Modbus");
                }

                OnPropertyChanged("SelectedMode");
            }
        }
        public ObservableCollectionEx<HartMode> HARTModes
        {
            get
            {
                return _HARTModes;
            }
            set
            {
                _HARTModes = value;
                OnPropertyChanged("HARTModes");
            }
        }
        public BaudRate SelectedBaudRate
        {
            get
            {
                return _SelectedBaudRate;
            }
            set
            {
                _SelectedBaudRate = value;

                OnPropertyChanged("SelectedBaudRate");
            }
        }
        public ObservableCollectionEx<BaudRate> BaudRates
        {
            get
            {
                return _BaudRates;
            }
            set
            {
                _BaudRates = value;
                OnPropertyChanged("BaudRates");
            }
        }
        public Acceleration SelectedAcceleration
        {
            get
            {
                return _SelectedAcceleration;
            }
            set
            {
                _SelectedAcceleration = value;

                OnPropertyChanged("SelectedAcceleration");
            }
        }
        public ObservableCollectionEx<Acceleration> Accelerations
        {
            get
            {
                return _Accelerations;
            }
            set
            {
                _Accelerations = value;
                OnPropertyChanged("Accelerations");
            }
        }
        public MasterType SelectedMasterType
        {
            get
            {
                return _SelectedMasterType;
            }
            set
            {
                _SelectedMasterType = value;

                OnPropertyChanged("SelectedMasterType");
            }
        }
        public ObservableCollectionEx<MasterType> MasterTypes
        {
            get
            {
                return _MasterTypes;
            }
            set
            {
                _MasterTypes = value;
                OnPropertyChanged("MasterTypes");
            }
        }
        public bool IsMultiDropEnabled
        {
            get
            {
                return _IsMultiDropEnabled;
            }
            set
            {
                _IsMultiDropEnabled = value;

                OnPropertyChanged("IsMultiDropEnabled");
            }
        }

        public string MultiplexerAddressRange
        {
            get { return _MultiplexerAddressRange; }
            set
            {
                // Trimming here means an entry such as " 12 " is stored as "12" and so passes the
                // digit-only check in CheckHartMuxMandatory.
                _MultiplexerAddressRange = value.Trim();
                OnPropertyChanged("MultiplexerAddressRange");
            }
        }

        public bool IsEnable { get { return _IsEnable; } set { _IsEnable = value; this.OnPropertyChanged("IsEnable"); } }
        #endregion Properties

        #region Private Methods


        /// <summary>
        /// The mode with a matching ID is selected when modeID is above zero; otherwise the first
        /// mode in the list is taken. For example, the constructor passes 0 and gets the first
        /// mode, while editing a stored mode of 2 selects the entry whose ID is 2, or null if there
        /// is none.
        /// </summary>
        private bool LoadModes(int modeID)
        {
            HARTModes = HartMode.HartModes(ResourceProvider);
            if ((HARTModes != null) && (modeID > 0))
            {
                SelectedMode = HARTModes.Where(M => M.ID == modeID).FirstOrDefault();
            }
            else
            {
                // Assigning SelectedMode here also reloads the COM ports through its setter.
                SelectedMode = HARTModes.FirstOrDefault();
            }
            return true;
        }

        private void LoadBaudRates(int baudRateID)
        {
            BaudRates = BaudRate.HartMuxBaudRates();
            if ((BaudRates != null) && (baudRateID > 0))
            {
                SelectedBaudRate = BaudRates.Where(BR => BR.ID == baudRateID).FirstOrDefault();
            }
            else
            {
                // Unlike LoadModes, the default here is the entry whose ID is 0, not the first
                // entry, so a list without an ID 0 leaves the selection null.
                SelectedBaudRate = BaudRates.Where(BR => BR.ID == 0).FirstOrDefault();
            }
        }

        private void LoadAcceleration(int accelerationID)
        {
            Accelerations = Acceleration.Accelerations(ResourceProvider);
            if ((Accelerations != null) && (accelerationID > 0))
            {
                SelectedAcceleration = Accelerations.Where(BR => BR.ID == accelerationID).FirstOrDefault();
            }
            else
            {
                // As with baud rates, the default is the entry with ID 0.
                SelectedAcceleration = Accelerations.Where(BR => BR.ID == 0).FirstOrDefault();
            }
        }

        private void LoadMasterType(int masterTypeID)
        {
            MasterTypes = MasterType.MasterTypes(ResourceProvider);
            if ((MasterTypes != null) && (masterTypeID > 0))
            {
                SelectedMasterType = MasterTypes.Where(BR => BR.ID == masterTypeID).FirstOrDefault();
            }
            else
            {
                // As with baud rates, the default is the entry with ID 0.
                SelectedMasterType = MasterTypes.Where(BR => BR.ID == 0).FirstOrDefault();
            }
        }

        /// <summary>
        /// Checks run in this order: delay range, mode present, then the checks for the selected
        /// mode. Only after all of them pass is the setting built, persisted and, if new, added to
        /// the in-memory preference lists. Any exception thrown along the way is logged and the
        /// dialog stays open.
        /// </summary>
        public override void Save(object parameter)
        {
            // ValidateSettings shows its own message, so this returns without a second one.
            if (!ValidateSettings())
                return;

            try
            {
                if (SelectedMode == null)
                {
                    VAMessageBox.Show(ResourceProvider, "res_MandatoryFields", "res_ApplicationTitle",
                                                    MessageIcon.ErrorIcon, true);

                    return;
                }

                if (SelectedMode.ID == (int)ModeID.MULTIPLEXER)
                {
                    // The backing field is written directly, so no change notification is raised.
                    // The false value is still what Create and Update read through
                    // IsMultiDropEnabled, so a multiplexer is always saved with multi-drop off.
                    _IsMultiDropEnabled = false;
                }
                //checking for validation
                if (SelectedMode.Name == "HART" && !CheckHartModemMandatory())
                {
                    // Reached when the mode is named "HART" and CheckHartModemMandatory fails: no
                    // COM port is selected, or the delay is not a digit string between 3000 and
                    // 5000.
                    VAMessageBox.Show(ResourceProvider, "res_MandatoryFields", "res_ApplicationTitle",
                                                    MessageIcon.ErrorIcon, true);

                    return;
                }
                if (SelectedMode.Name == "Multiplexer")
                {
                    // Both the field check and the polling range check must pass. A digit string
                    // too large for Int16, such as "70000", makes Convert.ToInt16 throw, and
                    // Save's catch block logs it.
                    if (!CheckHartMuxMandatory() ||
                        !ValidatePollingRange(_MultiplexerAddressRange, 0, 3, 63))
                    {
                        VAMessageBox.Show(ResourceProvider, "res_MandatoryFields", "res_ApplicationTitle",
                                                    MessageIcon.ErrorIcon, true);

                        return;
                    }
                }

                // The variable is dynamic because it holds either a HartModemSetting or a
                // HartMuxSetting. The Save call and the list Add that use it are therefore bound
                // at run time to the setting's actual type.
                dynamic setting = null;
                DiagnosticInfo diagnosticInfo = null;

                // This branch uses the mode ID, while the mandatory checks above use the mode
                // Name.
                if (SelectedMode.ID.Equals((int)ModeID.HART))
                {
                    setting = _IsNew ? CreateHartModemSetting() : UpdateHartModemSetting(_SelectedNode.ID);
                }
                else
                {
                    setting = _IsNew ? CreateHartMuxSetting() : UpdateHartMuxSetting(_SelectedNode.ID);
                }

                // Without a PreferenceSettingModel nothing is persisted, diagnosticInfo stays
                // null, and control goes to the else branch below.
                if (PreferenceSettingModel != null)
                {
                    if (SelectedMode.ID.Equals((int)ModeID.HART))
                    {
                        diagnosticInfo = PreferenceSettingModel.SaveHARTModemCommunicationSetting(setting);
                    }
                    else
                    {
                        diagnosticInfo = PreferenceSettingModel.SaveHARTMuxCommunicationSetting(setting);
                    }
                }

                // The in-memory list is updated and the dialog closes only on a good status, so a
                // failed save leaves both the preference lists and the dialog as they were.
                if ((diagnosticInfo != null) && StatusCode.IsGood(diagnosticInfo.StatusCode))
                {
                    if (_IsNew)
                    {
                        if (SelectedMode.ID.Equals((int)ModeID.HART))
                        {
                            // Only new settings are added. An edited setting is the same object
                            // already held in the list and was changed in place by the Update
                            // method.
                            Preference.CommunicationSetting.HartModemSettings.Add(setting);
                        }
                        else
                        {
                            Preference.CommunicationSetting.HartMuxSettings.Add(setting);
                        }

                        if (_UpdateControlEvent != null)
                        {
                            // Insert refreshes carry the fixed label "Comport", while the Edit
                            // branch passes the node's current display string so the tree can find
                            // the entry to refresh.
                            _UpdateControlEvent.Publish(new PRINENOR.Controls.Events.WidgetInfo() { EventName = "OnRefreshTreeEvent", ObjectInfo = "Comport", ObjectNode = setting, WidgetName = State.Insert.ToString() });
                        }
                    }
                    else
                    {
                        if (_UpdateControlEvent != null)
                        {
                            _UpdateControlEvent.Publish(new PRINENOR.Controls.Events.WidgetInfo() { EventName = "OnRefreshTreeEvent", ObjectInfo = _SelectedNode.DisplayString, ObjectNode = setting, WidgetName = State.Edit.ToString() });
                        }
                    }
                    // IsSaved is set before CloseView, so a handler of Close can already read that
                    // the save succeeded.
                    IsSaved = true;

                    CloseView();
                }
                else
                {
                    // Shows the additional info from the failed save. When diagnosticInfo is null,
                    // dereferencing it here throws, and the catch below logs the exception.
                    VAMessageBox.Show(ResourceProvider, diagnosticInfo.AdditionalInfo, "res_ApplicationTitle",
                                                    MessageIcon.ErrorIcon, true);
                }
            }
            catch (Exception exception)
            {
                // The log source is built as assembly name, class name and method name joined by
                // dots.
                Log.ErrorException(Thread.CurrentThread.ManagedThreadId,
                                    Assembly.GetExecutingAssembly().GetName().Name + "." + MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name,
                             "Exception raised:" + exception.Message, exception);
            }
        }
        /// <summary>
        /// Checks only the delay. A failed check is shown with an information icon, while the
        /// mandatory field errors in Save use the error icon.
        /// </summary>
        public bool ValidateSettings()
        {
            bool isValid = true;
            if (!IsValid(Delay))
            {
                VAMessageBox.Show(ResourceProvider, "res_TimeoutDelayRangeNotValid", "res_ApplicationTitle",
                                                   MessageIcon.InformationIcon, true);
                isValid = false;
            }
            return isValid;
        }

        /// <summary>
        /// The check works on the parsed value: "3000" and "5000" pass, while "2999", "5001" and
        /// "abc" fail.
        /// </summary>
        public static bool IsValid(string str)
        {
            int i;

            // int.TryParse with its default style allows surrounding white space and a sign, so "
            // 4000 " passes here even though ValidateIntegerType, which allows digits only,
            // rejects it later.
            return int.TryParse(str, out i) &&
                   i >= 3000 &&
                   i <= 5000;
        }
        public override void Cancel(object parameter)
        {
            CloseView();
        }

        /// <summary>
        /// The check for null means the view model works even when no view has subscribed to Close.
        /// </summary>
        private void CloseView()
        {
            if (Close != null)
            {
                Close();
            }
        }

        private HartModemSetting UpdateHartModemSetting(string id)
        {
            // Fetches the setting object stored in Preference for the node being edited and writes
            // the dialog values into it directly, so the stored entry changes even if the save
            // that follows fails. The mode and COM port are not rewritten.
            HartModemSetting setting = GetHartModemSetting(_SelectedNode.ID);

            if (setting != null)
            {
                setting.MasterType = SelectedMasterType.ID.ToString();


                setting.Delay = Delay.ToString();

                setting.MultiDropEnabled = IsMultiDropEnabled;
            }

            return setting;
        }


        private HartMuxSetting UpdateHartMuxSetting(string id)
        {
            // Updates the stored multiplexer entry in place. Like the modem update, it leaves the
            // mode and COM port unchanged and writes the four multiplexer-specific fields as well.
            HartMuxSetting setting = GetHartMuxSetting(_SelectedNode.ID);

            if (setting != null)
            {
                setting.BaudRate = SelectedBaudRate.ID.ToString();
                setting.MasterType = SelectedMasterType.ID.ToString();
                setting.Acceleration = SelectedAcceleration.ID.ToString();
                setting.ScanforMultiplexerSatAddressRange = MultiplexerAddressRange.ToString();


                setting.Delay = Delay.ToString();

                setting.MultiDropEnabled = IsMultiDropEnabled;
            }

            return setting;
        }

        private HartModemSetting CreateHartModemSetting()
        {
            HartModemSetting Setting = new HartModemSetting();

            // A new GUID string becomes the setting ID, which GetHartModemSetting and
            // GetHartMuxSetting later match against INode.ID.
            Setting.ID = Guid.NewGuid().ToString();
            Setting.Mode = SelectedMode.ID;
            Setting.ComPort = SelectedCom;
            Setting.MasterType = SelectedMasterType.ID.ToString();


            Setting.Delay = Delay.ToString();

            Setting.MultiDropEnabled = IsMultiDropEnabled;
            // The Insert state marks this as a new record, while GetHartModemSetting marks fetched
            // records as Edit.
            Setting.State = State.Insert;

            return Setting;
        }
        /// <summary>
        /// Create moudle for Hart Mux
        /// </summary>
        private HartMuxSetting CreateHartMuxSetting()
        {
            // Combo box selections are stored as the string form of their IDs. For example, a baud
            // rate with ID 3 is stored as "3", and InitializeHartMuxSetting turns it back into a
            // number with Convert.ToInt16.
            HartMuxSetting Setting = new HartMuxSetting();

            Setting.ID = Guid.NewGuid().ToString();
            Setting.Mode = SelectedMode.ID;
            Setting.ComPort = SelectedCom;
            Setting.BaudRate = SelectedBaudRate.ID.ToString();
            Setting.MasterType = SelectedMasterType.ID.ToString();
            Setting.Acceleration = SelectedAcceleration.ID.ToString();
            Setting.ScanforMultiplexerSatAddressRange = MultiplexerAddressRange.ToString();

            Setting.Delay = Delay.ToString();

            Setting.MultiDropEnabled = IsMultiDropEnabled;
            Setting.State = State.Insert;

            return Setting;
        }

        /// <summary>
        /// It will call to initaliae the HART setting UI.
        /// </summary>
        internal void Initialize(INode selectedNode)
        {
            // IsEnable is cleared before the stored values are loaded, and this is the only place
            // where an edit turns it off.
            IsEnable = false;
            // Any mode other than HART is treated as a multiplexer setting.
            if (selectedNode.Mode == (int)ModeID.HART)
                InitializeHartModemSetting(selectedNode.ID);
            else
                InitializeHartMuxSetting(selectedNode.ID);
        }

        /// <summary>
        /// Initialize the all value for Hart modem.
        /// </summary>
        private void InitializeHartModemSetting(string id)
        {
            // When no setting has this ID, every field keeps the defaults from the constructor.
            HartModemSetting setting = GetHartModemSetting(id);

            if (setting != null)
            {
                // LoadModes runs first because setting SelectedMode reloads the COM ports with an
                // empty selection. The explicit LoadComPorts call on the next line then runs last
                // with the stored port.
                LoadModes(Convert.ToInt16(setting.Mode));
                LoadComPorts(setting.ComPort, "HART");
                LoadMasterType(Convert.ToInt16(setting.MasterType));
                IsMultiDropEnabled = setting.MultiDropEnabled;

                // Both the delay and the multi-drop flag are written through their properties, so
                // the bound view receives change notifications.
                Delay = setting.Delay;
                IsMultiDropEnabled = setting.MultiDropEnabled;
            }
        }

        /// <summary>
        /// Initialize the all value for Hart Mux.
        /// </summary>
        private void InitializeHartMuxSetting(string id)
        {
            HartMuxSetting setting = GetHartMuxSetting(id);

            if (setting != null)
            {
                LoadModes(Convert.ToInt16(setting.Mode));
                LoadComPorts(setting.ComPort, "Modbus");
                // The baud rate, master type and acceleration strings hold numeric IDs written by
                // CreateHartMuxSetting. A stored "0" chooses each list's default entry.
                LoadBaudRates(Convert.ToInt16(setting.BaudRate));
                LoadMasterType(Convert.ToInt16(setting.MasterType));
                IsMultiDropEnabled = setting.MultiDropEnabled;

                Delay = setting.Delay;
                // The stored value goes through the trimming setter.
                MultiplexerAddressRange = setting.ScanforMultiplexerSatAddressRange;
                LoadAcceleration(Convert.ToInt16(setting.Acceleration));
            }
        }

        private HartModemSetting GetHartModemSetting(string id)
        {
            HartModemSetting setting = null;

            // A null or empty id returns null without touching Preference. So does a Preference
            // that lacks a communication setting or a modem list.
            if (!String.IsNullOrEmpty(id))
            {
                if (Preference == null || Preference.CommunicationSetting == null || Preference.CommunicationSetting.HartModemSettings == null)
                {
                    return null;
                }
                else
                {
                    // The first entry with a matching ID is returned, so duplicate IDs resolve to
                    // the earliest one. Its State is set to Edit as a side effect of the lookup.
                    setting = Preference.CommunicationSetting.HartModemSettings.Where(M => M.ID == id).FirstOrDefault();
                    setting.State = State.Edit;
                }
            }

            return setting;
        }
        /// <summary>
        /// Get the hart mux setting for particular module Id.
        /// </summary>
        /// <param name="id">Model ID</param>
        private HartMuxSetting GetHartMuxSetting(string id)
        {
            HartMuxSetting setting = null;

            if (!string.IsNullOrEmpty(id))
            {
                if (Preference == null || Preference.CommunicationSetting == null || Preference.CommunicationSetting.HartMuxSettings == null)
                {
                    return null;
                }
                else
                {
                    // As with the modem lookup, the first match is returned and marked as Edit.
                    setting = Preference.CommunicationSetting.HartMuxSettings.Where(M => M.ID == id).FirstOrDefault();
                    setting.State = State.Edit;
                }
            }

            return setting;
        }

        private bool CheckHartModemMandatory()
        {
            // The empty-string test comes first because the digit-only pattern also matches an
            // empty string. Convert.ToInt16 then runs only on strings made of digits.
            if (SelectedCom != null &&
               !string.IsNullOrEmpty(Delay) &&
                ValidateIntegerType(Delay) &&
                Convert.ToInt16(Delay) <= 5000 &&
                Convert.ToInt16(Delay) >= 3000)
            {
                return true;
            }

            return false;
        }

        private bool CheckHartMuxMandatory()
        {
            // The address range here must be one integer from 0 to 63. For example, "12" passes,
            // while "1-5" fails the digit-only check before any conversion is tried.
            if (SelectedCom != null &&
                !string.IsNullOrEmpty(Delay) &&
                !string.IsNullOrEmpty(MultiplexerAddressRange) &&
                ValidateIntegerType(Delay) &&
                ValidateIntegerType(MultiplexerAddressRange) &&
                Convert.ToInt16(MultiplexerAddressRange) <= 63 &&
                Convert.ToInt16(MultiplexerAddressRange) >= 0 &&
                Convert.ToInt16(Delay) <= 5000 &&
                Convert.ToInt16(Delay) >= 3000)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// The pattern allows digits only, so a sign, a space or a decimal point fails. For
        /// example, "4000" passes and "-1" fails.
        /// </summary>
        private bool ValidateIntegerType(string text)
        {
            Regex intregex = new Regex(@"^[0-9]*$");
            return intregex.IsMatch(text) ? true : false;
        }
        /// <summary>
        /// Accepts strings made only of digits, slashes, commas and hyphens. For example, "1-5,8"
        /// passes and "1;5" fails.
        /// </summary>
        private bool ValidateAddressText(string text)
        {
            Regex intregex = new Regex(@"^[0-9/,/-]*$");
            return intregex.IsMatch(text) ? true : false;
        }


        #endregion Private Methods

        #region IDisposable Members

        /// <summary>
        /// The node passed to the constructor is disposed here, so the caller must not use it after
        /// this view model is disposed.
        /// </summary>
        protected override void Dispose(bool isDisposable)
        {
            if (isDisposable)
            {
                if (_SelectedNode != null)
                {
                    _SelectedNode.Dispose();
                    _SelectedNode = null;
                }

                if (_SelectedMode != null)
                {
                    _SelectedMode.Dispose();
                    _SelectedMode = null;
                }

                if (_SelectedBaudRate != null)
                {
                    _SelectedBaudRate.Dispose();
                    _SelectedBaudRate = null;
                }

                if (_HARTModes != null)
                {
                    _HARTModes.Clear();
                    _HARTModes = null;
                }

                if (_BaudRates != null)
                {
                    _BaudRates.Clear();
                    _BaudRates = null;
                }
                // The inherited preference data is cleared through the inherited helper before the
                // reference is dropped.
                if (Preference != null)
                {
                    ClerePreferenceValue(Preference);
                    Preference = null;
                }

                // Dropping the Close subscribers releases the view's handlers along with the view
                // model.
                Close = null;
                PreferenceSettingModel = null;
            }

            base.Dispose(isDisposable);
        }

        #endregion IDisposable Members
    }
}
