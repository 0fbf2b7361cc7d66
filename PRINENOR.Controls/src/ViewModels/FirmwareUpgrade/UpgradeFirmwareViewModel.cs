/*
 * Runs a firmware download dialog for one device. It opens the device from a tree node, takes a
 * CCM image, an LDM/RDM hex file and a language file chosen through BrowseFile, and checks the
 * files and the installed versions before downloading. Upgrade runs the checks in a fixed order,
 * turns the checkboxes into a target list and hands it to FirmwareDownloadUtility on a
 * BackgroundWorker. UpdateEvent receives progress and log messages from the event aggregator,
 * sending progress through the worker to OnWorkProgress and log text through the dispatcher into
 * StatusLogs. OnWorkCompleted re-reads versions and renews the utility, and Cancel and CloseView
 * tear everything down.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.IO;
using System.Reflection;
using System.Threading;
using System.Windows;
using System.Windows.Input;
using DPI;
using DPI.Common;
using DPI.Controls;
using DPI.Data;
using DPI.Localization;
using DPI.Modbus;
using DPI.Network;
using DPI.UI;
using DPI.Windows;
using Microsoft.Practices.Composite.Events;
using Microsoft.Practices.Composite.Presentation.Commands;
using Microsoft.Win32;
using PRINENOR.Controls.Events;

namespace PRINENOR.Controls.ViewModels.FirmwareUpgrade
{
    /// <summary>
    /// Serves as the data context for one firmware download dialog. The class is not partial and
    /// does not declare _UpdateControlEvent, HelpCommand or Help, so these come from BaseViewModel.
    /// UpdateEvent, Cancel and Remove override its members.
    /// </summary>
    public class UpgradeFirmwareViewModel : BaseViewModel
    {
        #region Declaration Section
        /// <summary>
        /// Holds the targets for the next download. PrepareForUpgrade rebuilds it from the
        /// checkboxes, and OnDoWork reads it on the worker thread, so it must not be changed while
        /// a download runs. A successful run replaces it with a new empty list.
        /// </summary>
        private List<FirmwareTypeWithFileName> applcableOptionsList;
        /// <summary>
        /// A new worker is made for each upgrade, and ClearWorkerThread or CloseView set this back
        /// to null. While it is null, UpdateEvent drops progress messages, because they can only
        /// reach the progress bars through ReportProgress on this object.
        /// </summary>
        private BackgroundWorker workerThread;
        /// <summary>
        /// Written on the worker thread by OnDoWork with the value returned by FWDUpgrade, which is
        /// also handed to OnWorkCompleted through e.Result.
        /// </summary>
        private FWD_RESULT upgradeResult;
        /// <summary>
        /// Does the version reads, downloads and aborts for the device. The constructor builds it
        /// from _Device and _ResourceProvider, and OnWorkCompleted builds a new one after each
        /// successful download.
        /// </summary>
        private FirmwareDownloadUtility fWUtility;
        /// <summary>
        /// The tree node the dialog was opened for. Upgrade uses it to rebuild the device when
        /// _Device is null, and Cancel uses its UID to ask the device tree to restore the node
        /// icon.
        /// </summary>
        DeviceNode selectedDeviceNode;
        /// <summary>
        /// Parsed CCM version from the last successful ReadCurrentVersions.
        /// CurrentFirmwareVersionValidation compares it with the CCM thresholds, and
        /// OnWorkCompleted compares it with CCMVersionBeforeDwonload.
        /// </summary>
        Version currentCCMVersion;
        /// <summary>
        /// Holds the value currentCCMVersion had just before the latest CCM read. It stays null
        /// until the CCM version has been read twice, because the first read copies a null in. The
        /// crossing notice in OnWorkCompleted therefore needs an earlier read in Upgrade followed
        /// by the re-read after the download.
        /// </summary>
        Version CCMVersionBeforeDwonload;

        /// <summary>
        /// Parsed LDM, RDM1 and RDM2 versions. They are compared with VAControlsConstants
        /// thresholds in CurrentFirmwareVersionValidation and GetActuatorHardwarePartName, and with
        /// the not-connected version to detect a missing RDM.
        /// </summary>
        Version currentLDMVersion;
        Version currentRDM1Version;
        Version currentRDM2Version;
        /// <summary>
        /// Source and sink of saved preferences. BrowseFile writes the remembered folder back
        /// through SavePreferenceSetting.
        /// </summary>
        IPreferenceSettingModel preferenceSettingModel;
        /// <summary>
        /// Loaded once in the constructor. It is null when the network service or its preference
        /// model could not be resolved. In that case BrowseFile starts on the desktop and saves no
        /// folder.
        /// </summary>
        Preference preference;
        INetworkService networkService;
        /// <summary>
        /// Upgrade stores the outcome of ReadCurrentVersions here, and uses its OperationStatusLog
        /// as the resource key for the error shown when the read fails.
        /// </summary>
        private FWD_RESULT FWDresults;
        #endregion Declaration Section

        #region Public delegate and events
        /// <summary>
        /// Raised at the end of CloseView, after the worker is released and the device is cleared,
        /// so handlers run with _Device already null.
        /// </summary>
        public event OnClosedDelegate close;

        /// <summary>
        /// Raised only by RefreshView.
        /// </summary>
        public event OnRefreshDelegate refresh;
        #endregion Public delegate and events

        #region Public Properties
        /// <summary>
        /// The constructor creates all three commands, and each calls a method with the same role:
        /// Upgrade, Abort and Cancel. If the constructor returned early they stay null.
        /// ButtonClickCommand falls back to UpgradeCommand, and OnDoWork assigns it back.
        /// </summary>
        public DelegateCommand<object> UpgradeCommand { get; set; }
        public DelegateCommand<object> AbortCommand { get; set; }
        public DelegateCommand<object> CloseCommand { get; set; }

        /// <summary>
        /// Taken from the device in the constructor rather than from the constructor argument. Most
        /// members call GetString on it without a null check, so they depend on the constructor
        /// having passed its checks.
        /// </summary>
        public IResourceProvider _ResourceProvider { get; set; }

        private IDevice _Device;
        /// <summary>
        /// The setter swaps the field without raising a change notice and does not shut down the
        /// previous device. ClearDeviceObject is the member that stops, closes and disconnects a
        /// device.
        /// </summary>
        public IDevice Device
        {
            get
            {
                return _Device;
            }
            set
            {
                _Device = value;
            }
        }
        private ObservableCollection<string> _StatusLogs;
        /// <summary>
        /// Each entry is a local timestamp in dd-MMM-yyyy h:mm:ss tt form, then ": ", then a
        /// localized text. ShowLog skips adding while the collection is null, but SetFileName and
        /// ReadCurrentVersions add to it directly.
        /// </summary>
        public ObservableCollection<string> StatusLogs
        {
            get { return _StatusLogs; }
            set
            {
                _StatusLogs = value;
                OnPropertyChanged("StatusLogs");
            }
        }

        private string _ButtonText;
        /// <summary>
        /// The setter stores the text and notifies. Assigning null makes the next read load
        /// res_Download again through the lazy fallback in the getter.
        /// </summary>
        public string ButtonText
        {
            get
            {
                if (_ResourceProvider != null)
                {
                    // The button text is loaded once from resources on first read and then cached.
                    // The static ResourceProvider is used when the device has none.
                    return _ButtonText ?? (_ButtonText = _ResourceProvider.GetString("res_Download"));
                }
                else
                {
                    return _ButtonText ?? (_ButtonText = ResourceProvider.GetString("res_Download"));
                }
            }
            set
            {
                _ButtonText = value;
                OnPropertyChanged("ButtonText");
            }
        }

        private ICommand _ButtonClickCommand;
        /// <summary>
        /// Setting null makes the next read fall back to UpgradeCommand and cache it again.
        /// </summary>
        public ICommand ButtonClickCommand
        {
            get
            {
                // Falls back to UpgradeCommand until another command is assigned.
                return _ButtonClickCommand ?? (_ButtonClickCommand = UpgradeCommand);
            }
            set
            {
                _ButtonClickCommand = value;
                OnPropertyChanged("ButtonClickCommand");
            }
        }
        private string _CurrentCCMVersionString = string.Empty;
        /// <summary>
        /// Raw version text as returned by GetFirmwareVersion, shown without reformatting.
        /// CheckVersionsRead treats an empty string in any of the four as meaning the versions have
        /// not been read yet.
        /// </summary>
        public string CurrentCCMVersionString
        {
            get { return _CurrentCCMVersionString; }
            set
            {
                _CurrentCCMVersionString = value;
                OnPropertyChanged("CurrentCCMVersionString");
            }
        }
        private string _CurrentLDMVersionString = string.Empty;
        public string CurrentLDMVersionString
        {
            get { return _CurrentLDMVersionString; }
            set
            {
                _CurrentLDMVersionString = value;
                OnPropertyChanged("CurrentLDMVersionString");
            }
        }
        private string _CurrentRDM1VersionString = string.Empty;
        public string CurrentRDM1VersionString
        {
            get { return _CurrentRDM1VersionString; }
            set
            {
                _CurrentRDM1VersionString = value;
                OnPropertyChanged("CurrentRDM1VersionString");
            }
        }
        private string _CurrentRDM2VersionString = string.Empty;
        public string CurrentRDM2VersionString
        {
            get { return _CurrentRDM2VersionString; }
            set
            {
                _CurrentRDM2VersionString = value;
                OnPropertyChanged("CurrentRDM2VersionString");
            }
        }

        private string _CurrentCCMFirmwareDate = string.Empty;
        /// <summary>
        /// Firmware date text for each module, set only by ReadCurrentVersions. A null date makes
        /// that read fail.
        /// </summary>
        public string CurrentCCMFirmwareDate
        {
            get { return _CurrentCCMFirmwareDate; }
            set
            {
                _CurrentCCMFirmwareDate = value;
                OnPropertyChanged("CurrentCCMFirmwareDate");
            }
        }

        private string _CurrentLDMFirmwareDate = string.Empty;
        public string CurrentLDMFirmwareDate
        {
            get { return _CurrentLDMFirmwareDate; }
            set
            {
                _CurrentLDMFirmwareDate = value;
                OnPropertyChanged("CurrentLDMFirmwareDate");
            }
        }

        private string _CurrentRDM1FirmwareDate = string.Empty;
        public string CurrentRDM1FirmwareDate
        {
            get { return _CurrentRDM1FirmwareDate; }
            set
            {
                _CurrentRDM1FirmwareDate = value;
                OnPropertyChanged("CurrentRDM1FirmwareDate");
            }
        }

        private string _CurrentRDM2FirmwareDate = string.Empty;
        public string CurrentRDM2FirmwareDate
        {
            get { return _CurrentRDM2FirmwareDate; }
            set
            {
                _CurrentRDM2FirmwareDate = value;
                OnPropertyChanged("CurrentRDM2FirmwareDate");
            }
        }

        private string _CCMFirmwareFileName = string.Empty;
        /// <summary>
        /// Full path set by SetFileName. ValidateFirmwareFiles opens this file whenever the name is
        /// non-empty, and a non-empty name also makes OnWorkCompleted re-read versions after a
        /// download.
        /// </summary>
        public string CCMFirmwareFileName // CCM File Name
        {
            get { return _CCMFirmwareFileName; }
            set
            {
                _CCMFirmwareFileName = value;
                OnPropertyChanged("CCMFirmwareFileName");
            }
        }
        private string _LDMRDMFirmwareFileName = string.Empty;
        /// <summary>
        /// One hex file shared by the LDM, RDM1 and RDM2 targets in PrepareForUpgrade. Each line is
        /// checked for a leading ':' and an allowed length in ValidateFirmwareFiles.
        /// </summary>
        public string LDMRDMFirmwareFileName // LDM File Name 
        {
            get { return _LDMRDMFirmwareFileName; }
            set
            {
                _LDMRDMFirmwareFileName = value;
                OnPropertyChanged("LDMRDMFirmwareFileName");
            }
        }

        private string _LANGFileName = string.Empty;
        /// <summary>
        /// Language file attached to every LDM/RDM target in PrepareForUpgrade, whether or not
        /// IsLANGChecked is set.
        /// </summary>
        public string LANGFileName
        {
            get { return _LANGFileName; }
            set
            {
                _LANGFileName = value;
                OnPropertyChanged("LANGFileName");
            }
        }
        private bool _IsCCMChecked;
        /// <summary>
        /// Set by SetFileName when a CCM file is chosen. PrepareForUpgrade adds the CCM target only
        /// when this is ticked, and only then is the image content checked.
        /// </summary>
        public bool IsCCMChecked
        {
            get { return _IsCCMChecked; }
            set
            {
                _IsCCMChecked = value;
                OnPropertyChanged("IsCCMChecked");
            }
        }
        private bool _IsLDMRDMChecked;
        /// <summary>
        /// Controls whether the hex file is required and checked. It does not add targets by
        /// itself: only the apply-to flags add LDM, RDM1 or RDM2 entries.
        /// </summary>
        public bool IsLDMRDMChecked
        {
            get { return _IsLDMRDMChecked; }
            set
            {
                _IsLDMRDMChecked = value;
                OnPropertyChanged("IsLDMRDMChecked");
            }
        }

        private bool _IsLANGChecked;
        /// <summary>
        /// Controls whether a language file is required and whether the language wording appears in
        /// the version-rule messages.
        /// </summary>
        public bool IsLANGChecked //LANG
        {
            get { return _IsLANGChecked; }
            set
            {
                _IsLANGChecked = value;
                OnPropertyChanged("IsLANGChecked");
            }
        }

        private bool _IsApplyToLDMChecked;
        /// <summary>
        /// Each apply-to flag adds one target in PrepareForUpgrade and one name in
        /// GetAllSelectedPeripheralType, and brings that module into the version rules.
        /// </summary>
        public bool IsApplyToLDMChecked
        {
            get { return _IsApplyToLDMChecked; }
            set
            {
                _IsApplyToLDMChecked = value;
                OnPropertyChanged("IsApplyToLDMChecked");
            }
        }
        private bool _IsApplyToLRDM1Checked;
        public bool IsApplyToRDM1Checked
        {
            get { return _IsApplyToLRDM1Checked; }
            set
            {
                _IsApplyToLRDM1Checked = value;
                OnPropertyChanged("IsApplyToRDM1Checked");
            }
        }
        private bool _IsApplyToRDM2Checked;
        public bool IsApplyToRDM2Checked
        {
            get { return _IsApplyToRDM2Checked; }
            set
            {
                _IsApplyToRDM2Checked = value;
                OnPropertyChanged("IsApplyToRDM2Checked");
            }
        }
        private System.Windows.Media.SolidColorBrush _CCMPrograssBarColor = System.Windows.Media.Brushes.DarkGreen;
        /// <summary>
        /// Every bar starts DarkGreen. OnWorkProgress turns a bar Red on a failed report for its
        /// file type and back to DarkGreen on a good one.
        /// </summary>
        public System.Windows.Media.SolidColorBrush CCMPrograssBarColor
        {
            get { return _CCMPrograssBarColor; }
            set
            {
                _CCMPrograssBarColor = value;
                OnPropertyChanged("CCMPrograssBarColor");
            }
        }
        private System.Windows.Media.SolidColorBrush _LDMPrograssBarColor = System.Windows.Media.Brushes.DarkGreen;
        public System.Windows.Media.SolidColorBrush LDMPrograssBarColor
        {
            get { return _LDMPrograssBarColor; }
            set
            {
                _LDMPrograssBarColor = value;
                OnPropertyChanged("LDMPrograssBarColor");
            }
        }
        private System.Windows.Media.SolidColorBrush _LANGPrograssBarColor = System.Windows.Media.Brushes.DarkGreen;
        public System.Windows.Media.SolidColorBrush LANGPrograssBarColor
        {
            get { return _LANGPrograssBarColor; }
            set
            {
                _LANGPrograssBarColor = value;
                OnPropertyChanged("LANGPrograssBarColor");
            }
        }
        private int _CCMProgressBarValue;
        /// <summary>
        /// Holds the ProgressPercentage of the latest CCM report. It is reset to 0 after a
        /// successful firmware download.
        /// </summary>
        public int CCMProgressBarValue
        {
            get { return _CCMProgressBarValue; }
            set
            {
                _CCMProgressBarValue = value;
                OnPropertyChanged("CCMProgressBarValue");
            }
        }
        /// <summary>
        /// Text beside the CCM bar: either "n%" built from the bar value, or "Failed".
        /// </summary>
        string _DownloadingTextCCM = "0%";
        public string DownloadingTextCCM
        {
            get { return _DownloadingTextCCM; }
            set
            {
                // Raises a change notice only when the text actually changes, to avoid extra
                // updates during frequent progress reports.
                if (_DownloadingTextCCM != value)
                {
                    _DownloadingTextCCM = value;
                    OnPropertyChanged("DownloadingTextCCM");
                }
            }
        }
        string _DownloadingTextLDM = "0%";
        public string DownloadingTextLDM
        {
            get { return _DownloadingTextLDM; }
            set
            {
                if (_DownloadingTextLDM != value)
                {
                    _DownloadingTextLDM = value;
                    OnPropertyChanged("DownloadingTextLDM");
                }
            }
        }
        string _DownloadingTextLANG = "0%";
        public string DownloadingTextLANG
        {
            get { return _DownloadingTextLANG; }
            set
            {
                if (_DownloadingTextLANG != value)
                {
                    _DownloadingTextLANG = value;
                    OnPropertyChanged("DownloadingTextLANG");
                }
            }
        }
        /// <summary>
        /// Progress of the LDM/RDM firmware file. The three targets share this one bar, because
        /// reports are keyed by file type and not by module.
        /// </summary>
        private int _LDMProgressBarValue;
        public int LDMProgressBarValue
        {
            get { return _LDMProgressBarValue; }
            set
            {
                _LDMProgressBarValue = value;
                OnPropertyChanged("LDMProgressBarValue");
            }
        }
        /// <summary>
        /// Progress of the language file, reset to 0 with the other bars after a successful
        /// firmware download.
        /// </summary>
        private int _LANGProgressBarValue;
        public int LANGProgressBarValue
        {
            get { return _LANGProgressBarValue; }
            set
            {
                _LANGProgressBarValue = value;
                OnPropertyChanged("LANGProgressBarValue");
            }
        }

        private bool _IsControlEnable = true;
        /// <summary>
        /// Starts true. Upgrade clears it just before starting the worker, and the finally block in
        /// OnWorkCompleted sets it again.
        /// </summary>
        public bool IsControlEnable
        {
            get { return _IsControlEnable; }
            set
            {
                _IsControlEnable = value;
                OnPropertyChanged("IsControlEnable");
            }
        }

        private bool _IsShowDialog = true;
        /// <summary>
        /// Starts true, and CloseView sets it to false when the dialog is torn down.
        /// </summary>
        public bool IsShowDialog
        {
            get { return _IsShowDialog; }
            set { _IsShowDialog = value; }
        }

        private bool _IsUpgradeEnable;
        /// <summary>
        /// Starts false. This class sets it true only in the finally block of OnWorkCompleted and
        /// false only in Upgrade.
        /// </summary>
        public bool IsUpgradeEnable
        {
            get { return _IsUpgradeEnable; }
            set
            {
                _IsUpgradeEnable = value;
                OnPropertyChanged("IsUpgradeEnable");
            }
        }
        #endregion Public Properties

        #region Constructor
        /// <summary>
        /// If any argument is null, or if the device or resource provider cannot be created, the
        /// constructor returns early and leaves the commands and collections null.
        /// </summary>
        public UpgradeFirmwareViewModel(IDPIContainer unityContainer, IEventAggregator eventAggregator, IResourceProvider resourceProvider, DeviceNode deviceNode) : base(unityContainer, eventAggregator, resourceProvider)
        {
            // The base constructor has already run with these same arguments before this check, so
            // an early return leaves a base-initialised object with no device.
            if (unityContainer == null || eventAggregator == null || resourceProvider == null || deviceNode == null)
            {
                return;
            }

            // Preferences are optional. A missing network service or model leaves preference null
            // and only changes where BrowseFile starts.
            networkService = unityContainer.Resolve<INetworkService>();
            if (networkService != null)
            {
                preferenceSettingModel = networkService.PreferenceSettingModel;

                if (preferenceSettingModel != null)
                {
                    preference = preferenceSettingModel.GetPreferenceSetting();
                }
            }

            // CreateDeviceObject logs its own failures and returns null, which the next check
            // turns into an early return.
            _Device = CreateDeviceObject(deviceNode);

            if (_Device == null)
            {
                return;
            }

            // The communication status starts as Bad, and this screen never sets it to anything
            // else.
            _Device.SetCommunicationStatus(StatusCode.Bad);
            // The device's own provider is used from here on, not the resourceProvider argument. A
            // device without one ends construction before any command exists.
            _ResourceProvider = _Device.ResourceProvider;

            if (_ResourceProvider == null)
            {
                return;
            }

            // Subscribing here, before any download, lets the log lines that
            // ValidateCCMFirmwareFile publishes reach UpdateEvent during the first Upgrade.
            if (_UpdateControlEvent != null)
            {
                _UpdateControlEvent.Subscribe(UpdateEvent);
            }

            selectedDeviceNode = deviceNode;

            StatusLogs = new ObservableCollection<string>();
            // The utility is bound to this device and provider instance. Replacing _Device later
            // does not change the device the utility uses until a new utility is built.
            fWUtility = new FirmwareDownloadUtility(_Device, _ResourceProvider);

            applcableOptionsList = new List<FirmwareTypeWithFileName>();
            upgradeResult = new FWD_RESULT();

            // UpgradeCommand, AbortCommand and CloseCommand are used by the view, and HelpCommand
            // is inherited and points at the base Help.
            UpgradeCommand = new DelegateCommand<object>(this.Upgrade);
            AbortCommand = new DelegateCommand<object>(this.Abort);
            CloseCommand = new DelegateCommand<object>(this.Cancel);
            HelpCommand = new DelegateCommand<object>(this.Help);
        }

        /// <summary>
        /// Returns null instead of throwing when the node has no DeviceInfo or when setup fails.
        /// The failure is logged.
        /// </summary>
        private DeviceUI CreateDeviceObject(DeviceNode _DeviceNode)
        {
            // A null result can come from a null node, a node without DeviceInfo, a SetupDevice
            // result that is not a DeviceUI (the as cast yields null), or an exception.
            DeviceUI Device = null;

            if (_DeviceNode != null)
            {
                try
                {
                    if (_DeviceNode != null && _DeviceNode.DeviceInfo != null)
                    {
                        Device = SetupDevice(new NamedProperties(_DeviceNode.DeviceInfo)) as DeviceUI;
                    }
                } catch (Exception ex)
                {
                    Log.ErrorException("Exception raised while creating device object.", ex);
                }
            }

            return Device;
        }
        #endregion

        #region Private Methods
        /// <summary>
        /// CCM and language files must end in .bin, and LDM/RDM firmware files must end in .hex. A
        /// wrong extension shows an error and returns an empty string.
        /// </summary>
        public string BrowseFile(FirmwareFileType fileType)
        {
            // Stays empty when the user cancels or picks a file with the wrong extension, so an
            // empty return means nothing was chosen.
            string filepath = string.Empty;
            Microsoft.Win32.OpenFileDialog openFileDialog = new OpenFileDialog();
            if (preference != null && preference.GeneralSetting != null && !string.IsNullOrEmpty(preference.GeneralSetting.RememberedFilePath))
            {
                openFileDialog.InitialDirectory = preference.GeneralSetting.RememberedFilePath;
            }
            else
            {
                openFileDialog.InitialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.Desktop);
            }

            // The filter offers .bin for the CCM and language files and .hex for the firmware
            // file. Each filter also includes All files, which is why the extension is checked
            // again after the dialog closes.
            if (fileType.Equals(FirmwareFileType.CCMFirmwareFile) || fileType.Equals(FirmwareFileType.LDMRDMLanguageFile))
            {
                openFileDialog.Title = _ResourceProvider.GetString("res_SelectBinFile");
                openFileDialog.Filter = ".bin files (*.bin)|*.bin|All files (*.*)|*.*";
            }
            else
            {
                openFileDialog.Title = _ResourceProvider.GetString("res_SelectHexFile");
                openFileDialog.Filter = ".hex files (*.hex)|*.hex|All files (*.*)|*.*";
            }

            // ShowDialog returns a nullable bool. Value is true only when the user confirms, and
            // cancel returns false.
            if (openFileDialog.ShowDialog().Value && !string.IsNullOrEmpty(openFileDialog.FileName))
            {
                // The whole path is lower-cased before the suffix test, so "IMAGE.BIN" passes. A
                // .bin file chosen for the LDM/RDM firmware, or a .hex file for the CCM or
                // language slot, is rejected.
                if ((openFileDialog.FileName.ToLower().EndsWith(".bin") && (fileType.Equals(FirmwareFileType.CCMFirmwareFile) || fileType.Equals(FirmwareFileType.LDMRDMLanguageFile)))
                    || (openFileDialog.FileName.ToLower().EndsWith(".hex") && fileType.Equals(FirmwareFileType.LDMRDMFirmwareFile)))
                {
                    // SetFileName returns the name it was given when it is non-empty, so filepath
                    // ends up as the chosen path. The file's folder is then taken from it.
                    filepath = SetFileName(fileType, openFileDialog.FileName);
                    if (preferenceSettingModel != null && preference != null && preference.GeneralSetting != null)
                    {
                        // The folder of the chosen file is saved as the start folder for the next
                        // browse.
                        preference.GeneralSetting.RememberedFilePath = Path.GetDirectoryName(filepath);
                        preferenceSettingModel.SavePreferenceSetting(preference);
                    }
                }
                else
                {
                    VAMessageBox.Show(_ResourceProvider, "res_InvalidFileSelected", "res_ApplicationTitle", MessageIcon.ErrorIcon, true);
                }
            }

            return filepath;
        }

        /// <summary>
        /// Selecting a file also ticks its checkbox and writes the choice to the status log.
        /// </summary>
        private string SetFileName(FirmwareFileType fileType, string fileName)
        {
            if (string.IsNullOrEmpty(fileName))
            {
                return string.Empty;
            }

            // An enum value outside these three cases stores nothing and logs nothing, but the
            // name is still returned.
            switch (fileType)
            {
                case FirmwareFileType.CCMFirmwareFile:
                    CCMFirmwareFileName = fileName;
                    IsCCMChecked = true;
                    // The CCM line logs the fileName argument, while the other two log the
                    // property just set. Both hold the same path at this point.
                    this.StatusLogs.Add(DateTime.Now.ToString("dd-MMM-yyyy h:mm:ss tt") + ": " + this._ResourceProvider.GetString("res_CCMFileSelected") + fileName);
                    break;
                case FirmwareFileType.LDMRDMFirmwareFile:
                    LDMRDMFirmwareFileName = fileName;
                    IsLDMRDMChecked = true;
                    this.StatusLogs.Add(DateTime.Now.ToString("dd-MMM-yyyy h:mm:ss tt") + ": " + this._ResourceProvider.GetString("res_LDMRDMFileSelected") + LDMRDMFirmwareFileName);
                    break;
                case FirmwareFileType.LDMRDMLanguageFile:
                    LANGFileName = fileName;
                    IsLANGChecked = true;
                    this.StatusLogs.Add(DateTime.Now.ToString("dd-MMM-yyyy h:mm:ss tt") + ": " + this._ResourceProvider.GetString("res_LANGFileSelected") + LANGFileName);
                    break;
            }
            return fileName;
        }

        /// <summary>
        /// Reads the CCM, LDM, RDM1 and RDM2 versions in that order and stops at the first failure.
        /// Versions read before the failure are kept.
        /// </summary>
        public FWD_RESULT ReadCurrentVersions()
        {
            // Each GetFirmwareVersion call overwrites result, so the value returned is the outcome
            // of the last step attempted. When all four reads pass, it is the RDM2 result.
            FWD_RESULT result = new FWD_RESULT();

            if (_Device == null || _ResourceProvider == null)
            {
                result.CommunicationStatus = StatusCode.Bad;
                result.ResultPass = false;
                result.OperationStatusLog = "res_FailedToReadCurrentVersions";
                return result;
            }

            try
            {
                string version = string.Empty;
                string firmwaredate = string.Empty;

                // version and firmwaredate are reused as out arguments for all four reads, so each
                // step sees only its own values.
                result = (FWD_RESULT)fWUtility.GetFirmwareVersion(FirmwareType.CCMFirmware, out version, out firmwaredate);
                if (result.ResultPass)
                {
                    // The string properties are set before parsing. If the parse throws, the
                    // screen keeps the new text while the parsed Version still holds the older
                    // value.
                    CurrentCCMVersionString = version;
                    CurrentCCMFirmwareDate = firmwaredate;
                    // The old CCM version is saved before it is overwritten, for the check after a
                    // download.
                    CCMVersionBeforeDwonload = currentCCMVersion;
                    // Version.Parse throws on malformed text. The catch below then returns a
                    // result with ResultPass false.
                    currentCCMVersion = Version.Parse(CurrentCCMVersionString);
                    if (currentCCMVersion == null || CurrentCCMFirmwareDate == null)
                    {
                        result.ResultPass = false;
                        return result;
                    }
                }
                else
                {
                    // A failed read logs its own localized OperationStatusLog and returns that
                    // result unchanged. The caller can then show which module failed, and later
                    // modules are not read.
                    this.StatusLogs.Add(DateTime.Now.ToString("dd-MMM-yyyy h:mm:ss tt") + ": " + this._ResourceProvider.GetString(result.OperationStatusLog));
                    return result;
                }
                
                result = (FWD_RESULT)fWUtility.GetFirmwareVersion(FirmwareType.LDMFirmware, out version, out firmwaredate);
                if (result.ResultPass)
                {
                    CurrentLDMVersionString = version;
                    // For LDM, RDM1 and RDM2 the date is set after parsing. A parse failure
                    // therefore leaves the old date on screen next to the new version text.
                    currentLDMVersion = Version.Parse(CurrentLDMVersionString);
                    CurrentLDMFirmwareDate = firmwaredate;
                    if (currentLDMVersion == null || CurrentLDMFirmwareDate == null)
                    {
                        result.ResultPass = false;
                        return result;
                    }
                }
                else
                {
                    this.StatusLogs.Add(DateTime.Now.ToString("dd-MMM-yyyy h:mm:ss tt") + ": " + this._ResourceProvider.GetString(result.OperationStatusLog));
                    return result;
                }

                // The RDM1 step follows the same pattern. Its version may equal
                // VAControlsConstants.PeripheralNotConnectedFWVersion, which
                // CurrentFirmwareVersionValidation treats as a missing module.
                result = (FWD_RESULT)fWUtility.GetFirmwareVersion(FirmwareType.RDM1Firmware, out version, out firmwaredate);
                if (result.ResultPass)
                {
                    CurrentRDM1VersionString = version;
                    currentRDM1Version = Version.Parse(CurrentRDM1VersionString);
                    CurrentRDM1FirmwareDate = firmwaredate;
                    if (currentRDM1Version == null || CurrentRDM1FirmwareDate == null)
                    {
                        result.ResultPass = false;
                        return result;
                    }
                }
                else
                {
                    this.StatusLogs.Add(DateTime.Now.ToString("dd-MMM-yyyy h:mm:ss tt") + ": " + this._ResourceProvider.GetString(result.OperationStatusLog));
                    return result;
                }

                // The RDM2 step is the last read, so its result is the one returned when every
                // step passes.
                result = (FWD_RESULT)fWUtility.GetFirmwareVersion(FirmwareType.RDM2Firmware, out version, out firmwaredate);
                if (result.ResultPass)
                {
                    CurrentRDM2VersionString = version;
                    currentRDM2Version = Version.Parse(CurrentRDM2VersionString);
                    CurrentRDM2FirmwareDate = firmwaredate;
                    if (currentRDM2Version == null || CurrentRDM2FirmwareDate == null)
                    {
                        result.ResultPass = false;
                        return result;
                    }
                }
                else
                {
                    this.StatusLogs.Add(DateTime.Now.ToString("dd-MMM-yyyy h:mm:ss tt") + ": " + this._ResourceProvider.GetString(result.OperationStatusLog));
                    return result;
                }
            }
            catch (Exception ex)
            {
                // Versions assigned before the exception are kept. This path writes only to the
                // application log and replaces the status key with
                // res_FailedToReadCurrentVersions, so it does not add a StatusLogs line.
                Log.ErrorException("Exception raised while reading current firmware versions", ex);
                result.ResultPass = false;
                result.OperationStatusLog = "res_FailedToReadCurrentVersions";
            }

            return result;
        }

        /// <summary>
        /// OperationLog is looked up as a resource key. A null collection or an empty key makes the
        /// call do nothing.
        /// </summary>
        private void ShowLog(string OperationLog)
        {
            if (this.StatusLogs != null && !string.IsNullOrEmpty(OperationLog))
            {
                this.StatusLogs.Add(DateTime.Now.ToString("dd-MMM-yyyy h:mm:ss tt") + ": " + this._ResourceProvider.GetString(OperationLog));
            }
        }

        /// <summary>
        /// The list is cleared first, so repeated upgrades do not pile up entries.
        /// </summary>
        private void PrepareForUpgrade()
        {
            applcableOptionsList.Clear();

            // The CCM target carries only its own file name and no language file.
            if (IsCCMChecked)
            {
                applcableOptionsList.Add(new FirmwareTypeWithFileName() { ObjFirmwareType = FirmwareType.CCMFirmware, StrFWFileName = CCMFirmwareFileName });
            }

            if (IsApplyToLDMChecked)
            {
                // Each LDM/RDM target gets the shared hex file and the language file name even
                // when IsLANGChecked is clear or the name is empty. FirmwareDownloadUtility
                // decides what an empty name means.
                applcableOptionsList.Add(new FirmwareTypeWithFileName() { ObjFirmwareType = FirmwareType.LDMFirmware, StrFWFileName = LDMRDMFirmwareFileName, StrLANGFileName = LANGFileName });
            }

            if (IsApplyToRDM1Checked)
            {
                applcableOptionsList.Add(new FirmwareTypeWithFileName() { ObjFirmwareType = FirmwareType.RDM1Firmware, StrFWFileName = LDMRDMFirmwareFileName, StrLANGFileName = LANGFileName });
            }

            if (IsApplyToRDM2Checked)
            {
                applcableOptionsList.Add(new FirmwareTypeWithFileName() { ObjFirmwareType = FirmwareType.RDM2Firmware, StrFWFileName = LDMRDMFirmwareFileName, StrLANGFileName = LANGFileName });
            }
        }

        /// <summary>
        /// All four version strings must be present. Any empty string forces a re-read before the
        /// upgrade.
        /// </summary>
        private bool CheckVersionsRead()
        {
            // Only the strings are tested, not the parsed Version fields. A value whose text was
            // stored but failed to parse still counts as read, and Upgrade then skips the re-read.
            bool isVersionRead = true;

            if (string.IsNullOrEmpty(CurrentCCMVersionString) || string.IsNullOrEmpty(CurrentLDMVersionString) || string.IsNullOrEmpty(CurrentRDM1VersionString) || string.IsNullOrEmpty(CurrentRDM2VersionString))
            {
                isVersionRead = false;
            }

            return isVersionRead;
        }

        private bool ValidateFirmwareFiles()
        {
            // Shows at most one message and returns at the first failure. The checks run in this
            // order: missing-file combinations, files with no lines, CCM image content, then the
            // hex line format.
            bool isValid = true;
            string peripheralTypes = string.Empty;

            // The branches test the combinations of missing files from the widest to the
            // narrowest. Their order decides which message is shown, so the three-file case has to
            // stay first.
            if (IsCCMChecked && string.IsNullOrEmpty(CCMFirmwareFileName) && IsLDMRDMChecked && string.IsNullOrEmpty(LDMRDMFirmwareFileName) && IsLANGChecked && string.IsNullOrEmpty(LANGFileName))
            {
                peripheralTypes = GetAllSelectedPeripheralType();
                // When no LDM/RDM1/RDM2 target is ticked, peripheralTypes is empty. In that case
                // no message is shown and validation continues as if the file were present.
                if (!string.IsNullOrWhiteSpace(peripheralTypes))
                {
                    VAMessageBox.Show(_ResourceProvider, _ResourceProvider.GetString("res_PleaseSelectCCMAnd") + " " + peripheralTypes + " " + _ResourceProvider.GetString("res_FirmwareAndLanguageFileToDownload"), "res_ApplicationTitle", MessageIcon.ErrorIcon, true);
                    return isValid = false;
                }
            } else if (IsCCMChecked && string.IsNullOrEmpty(CCMFirmwareFileName) && IsLDMRDMChecked && string.IsNullOrEmpty(LDMRDMFirmwareFileName))
            {
                // Example: the CCM and LDM/RDM boxes are ticked with no names, LANG is unticked,
                // and the LDM and RDM1 targets are ticked. The message reads
                // res_PleaseSelectCCMAnd, then "LDM/RDM 1", then res_FirmwareFileToDownload.
                peripheralTypes = GetAllSelectedPeripheralType();
                if (!string.IsNullOrWhiteSpace(peripheralTypes))
                {
                    VAMessageBox.Show(_ResourceProvider, _ResourceProvider.GetString("res_PleaseSelectCCMAnd") + " " + peripheralTypes + " " + _ResourceProvider.GetString("res_FirmwareFileToDownload"), "res_ApplicationTitle", MessageIcon.ErrorIcon, true);
                    return isValid = false;
                }
            } else if (IsCCMChecked && string.IsNullOrEmpty(CCMFirmwareFileName) && IsLANGChecked && string.IsNullOrEmpty(LANGFileName))
            {
                // Uses the same wording as the three-file case, because the language file is the
                // other missing item and the message names firmware and language together.
                peripheralTypes = GetAllSelectedPeripheralType();
                if (!string.IsNullOrWhiteSpace(peripheralTypes))
                {
                    VAMessageBox.Show(_ResourceProvider, _ResourceProvider.GetString("res_PleaseSelectCCMAnd") + " " + peripheralTypes + " " + _ResourceProvider.GetString("res_FirmwareAndLanguageFileToDownload"), "res_ApplicationTitle", MessageIcon.ErrorIcon, true);
                    return isValid = false;
                }
            } else if (IsLDMRDMChecked && string.IsNullOrEmpty(LDMRDMFirmwareFileName) && IsLANGChecked && string.IsNullOrEmpty(LANGFileName))
            {
                // CCM is either unticked or has its file here, so the message starts with
                // res_PleaseSelect instead of the CCM wording.
                peripheralTypes = GetAllSelectedPeripheralType();
                if (!string.IsNullOrWhiteSpace(peripheralTypes))
                {
                    VAMessageBox.Show(_ResourceProvider, _ResourceProvider.GetString("res_PleaseSelect") + " " + peripheralTypes + " " + _ResourceProvider.GetString("res_FirmwareAndLanguageFileToDownload"), "res_ApplicationTitle", MessageIcon.ErrorIcon, true);
                    return isValid = false;
                }
            }
            else
            {
                // Reached only when none of the combined cases matched, so at most one of the
                // files can be missing here.
                if (IsCCMChecked && string.IsNullOrEmpty(CCMFirmwareFileName))
                {
                    // The CCM case is tested before the LDM/RDM ones and shows its own resource
                    // text without any peripheral names.
                    VAMessageBox.Show(_ResourceProvider, _ResourceProvider.GetString("res_CCMFirmware"), "res_ApplicationTitle", MessageIcon.ErrorIcon, true);
                    return isValid = false;
                }

                if (IsLDMRDMChecked && string.IsNullOrEmpty(LDMRDMFirmwareFileName))
                {
                    // When the firmware file is missing but no target is ticked, this branch is
                    // still taken. The language else-if is then never tested, even if the language
                    // file is also missing.
                    peripheralTypes = GetAllSelectedPeripheralType();
                    if (!string.IsNullOrWhiteSpace(peripheralTypes))
                    {
                        VAMessageBox.Show(_ResourceProvider, _ResourceProvider.GetString("res_PleaseSelect") + " " + peripheralTypes + " " + _ResourceProvider.GetString("res_FirmwareFileToDownload"), "res_ApplicationTitle", MessageIcon.ErrorIcon, true);
                        return isValid = false;
                    }
                }
                else if (IsLANGChecked && string.IsNullOrEmpty(LANGFileName))
                {
                    peripheralTypes = GetAllSelectedPeripheralType();
                    if (!string.IsNullOrWhiteSpace(peripheralTypes))
                    {
                        VAMessageBox.Show(_ResourceProvider, _ResourceProvider.GetString("res_PleaseSelect") + " " + peripheralTypes + " " + _ResourceProvider.GetString("res_LanguageFileToDownload"), "res_ApplicationTitle", MessageIcon.ErrorIcon, true);
                        return isValid = false;
                    }
                }
            }

            // Rejects any selected file that has no lines at all. The check runs on every
            // non-empty file name, even one whose checkbox has since been cleared.
            if (!(string.IsNullOrEmpty(this.CCMFirmwareFileName)) && File.ReadAllLines(this.CCMFirmwareFileName).Length == 0
                || !(string.IsNullOrEmpty(this.LDMRDMFirmwareFileName)) && File.ReadAllLines(this.LDMRDMFirmwareFileName).Length == 0
                || !(string.IsNullOrEmpty(this.LANGFileName)) && File.ReadAllLines(this.LANGFileName).Length == 0)
            {
                // A name that points to a file that cannot be read makes ReadAllLines throw, and
                // this method has no catch, so the exception leaves Upgrade. The zero-line test
                // only catches a file that opens but is empty.
                ShowLog("res_InvalidFileSelected");
                VAMessageBox.Show(_ResourceProvider, _ResourceProvider.GetString("res_InvalidFileSelected"), "res_ApplicationTitle", MessageIcon.ErrorIcon, true);
                return false;
            }

            //Validate Firmware selection
            if (IsCCMChecked && !string.IsNullOrEmpty(this.CCMFirmwareFileName))
            {
                // The image content is checked only when CCM is ticked. A CCM name left over from
                // an earlier choice with the box cleared was still opened by the empty-file test
                // above.
                if (!ValidateCCMFirmwareFile())
                {
                    ShowLog("res_InvalidCCMHexFile");
                    VAMessageBox.Show(_ResourceProvider, _ResourceProvider.GetString("res_InvalidCCMHexFile"), "res_ApplicationTitle", MessageIcon.ErrorIcon, true);
                    return false;
                }
            }

            // Each line of the LDM/RDM hex file must be empty or start with ':', and must be
            // exactly 11, 15 or 43 characters long. An empty line passes the first test but fails
            // the length test.
            if (IsLDMRDMChecked && !string.IsNullOrEmpty(this.LDMRDMFirmwareFileName))
            {
                // The file is read a second time here, and lines are checked in file order.
                // Example: a line of 16 characters that starts with ':' passes the first test and
                // fails the length test, which stops the scan.
                foreach (string aString in File.ReadAllLines(this.LDMRDMFirmwareFileName))
                {
                    if (!string.IsNullOrEmpty(aString) && !aString.StartsWith(":"))
                    {
                        ShowLog("res_InvalidHexFile");
                        VAMessageBox.Show(_ResourceProvider, _ResourceProvider.GetString("res_InvalidHexFile"), "res_ApplicationTitle", MessageIcon.ErrorIcon, true);
                        return false;
                    }

                    if (aString.Length != 15 && aString.Length != 43 && aString.Length != 11)
                    {
                        ShowLog("res_InvalidHexFile");
                        VAMessageBox.Show(_ResourceProvider, _ResourceProvider.GetString("res_InvalidHexFile"), "res_ApplicationTitle", MessageIcon.ErrorIcon, true);
                        return false;
                    }
                }
            }
            return isValid;
        }

        private bool ValidateCCMFirmwareFile()
        {
            // The two region buffers are fixed in size, so bytes beyond 4096 + 512000 in a longer
            // file are never read by the copy loops. The CRC checks below therefore cover only the
            // two regions.
            int BINfileSIZE = 512000, HEXfileSIZE = 4096;
            byte[] binFileData = new byte[BINfileSIZE];
            byte[] hexFileData = new byte[HEXfileSIZE];
            int BinCounter = 0, HexCounter = 0;
            byte[] hexData;
            // Each 32-byte buffer receives the trailer of one region: application for appBatchDate
            // and bootloader for blBatchDate.
            byte[] appBatchDate = new byte[32];
            byte[] blBatchDate = new byte[32];
            // Ends true only when the application date passes ValidateFileContent and both stored
            // CRCs match the computed ones. Every other path returns false.
            bool boolValidate = false;

            // The file is read as one image: the first 4096 bytes are treated as the bootloader
            // region and the next 512000 bytes as the application region. A file shorter than 4096
            // + 512000 = 516096 bytes fails in the first copy loop below.
            hexData = File.ReadAllBytes(this.CCMFirmwareFileName);
            // Copies bytes 4096 to 516095 of the file into binFileData. The check against
            // hexData.Length stops at the first missing byte and rejects the file instead of
            // throwing an index exception.
            while (BinCounter < BINfileSIZE)
            {
                if (hexData.Length > 4096 + BinCounter)
                {
                    binFileData[BinCounter] = hexData[4096 + BinCounter];
                    ++BinCounter;
                }
                else
                {
                    return boolValidate = false;
                }
            }
            // Copies bytes 0 to 4095 into hexFileData. Any file that passed the loop above is
            // already long enough, so this loop can only fail if the order of the two loops is
            // changed.
            while (HexCounter < HEXfileSIZE)
            {
                if (hexData.Length > HexCounter)
                {
                    hexFileData[HexCounter] = hexData[HexCounter];
                    ++HexCounter;
                }
                else
                {
                    return boolValidate = false;
                }
            }

            int appDataposition = 0, blDataposition = 0;
            // Reads the last 32 bytes of the application region: 511968 = 512000 - 32, so
            // positions 511968 to 511999 of binFileData. The date, the time and the CRC used below
            // are all read from this block.
            while (appDataposition < 32)
            {
                if (binFileData.Length > 511968 + appDataposition)
                {
                    appBatchDate[appDataposition] = binFileData[511968 + appDataposition];
                    ++appDataposition;
                }
                else
                {
                    return boolValidate = false;
                }
            }
            // Reads the last 32 bytes of the bootloader region: 4064 = 4096 - 32, so positions
            // 4064 to 4095 of hexFileData.
            while (blDataposition < 32)
            {
                if (hexFileData.Length > 4064 + blDataposition)
                {
                    blBatchDate[blDataposition] = hexFileData[4064 + blDataposition];
                    ++blDataposition;
                }
                else
                {
                    return boolValidate = false;
                }
            }

            // The block's first 13 bytes hold the release date text and the next 10 bytes hold the
            // time text. The same offsets (0/13 and 13/10) are used for both blocks.
            string appDataReleaseDate = FirmwareDownloadUtility.GetAppBtlderBuildDateTime(appBatchDate, 0, 13);
            string appDataReleaseTime = FirmwareDownloadUtility.GetAppBtlderBuildDateTime(appBatchDate, 13, 10);

            // Both build stamps are published to the status log before any check runs, so the log
            // shows them even when the file is then rejected.
            FWDresults.OperationStatusLog = string.Format(AppLocalizationConverter.AppResourceProvider.GetString("res_ApplicationBuildDateAndTime"), appDataReleaseDate, appDataReleaseTime);
            // FWDresults is a struct-typed field shared with Upgrade. Here it serves only as a
            // carrier for the log text sent through the event aggregator, and UpdateEvent marshals
            // that text to the UI thread.
            _UpdateControlEvent.Publish(new WidgetInfo { EventName = "OnUpdateFWDStatusLogEvent", ObjectInfo = FWDresults.OperationStatusLog });

            string bootLoaderReleaseDate = FirmwareDownloadUtility.GetAppBtlderBuildDateTime(blBatchDate, 0, 13);
            string bootLoaderReleaseTime = FirmwareDownloadUtility.GetAppBtlderBuildDateTime(blBatchDate, 13, 10);

            FWDresults.OperationStatusLog = string.Format(AppLocalizationConverter.AppResourceProvider.GetString("res_BootloaderBuildDateAndTime"), bootLoaderReleaseDate, bootLoaderReleaseTime);
            _UpdateControlEvent.Publish(new WidgetInfo { EventName = "OnUpdateFWDStatusLogEvent", ObjectInfo = FWDresults.OperationStatusLog });

            // The CRC checks run only when the application date parses and is not earlier than the
            // cutoff date in ValidateFileContent. Otherwise the method returns false without
            // touching the CRCs.
            if (ValidateFileContent(appDataReleaseDate, appDataReleaseTime))
            {
                // Only the application date gates the CRC checks. The bootloader date is logged
                // but not tested.
                boolValidate = true;
                //Now Validate the CRC field for Application
                int crcApp = ModbusHelper.ConvertByteDataToInt(appBatchDate, appBatchDate.Length - 2, 2);
                // The CRC covers the whole application region except its last 2 bytes (0 to
                // 511997), so the stored CRC is not included in its own checksum.
                if (ModbusHelper.ModbusComputeRTUCRC(binFileData, 0, binFileData.Length - 2) != crcApp)
                {
                    FWDresults.OperationStatusLog = "res_ApplicationComputedCRCFailed";
                    _UpdateControlEvent.Publish(new WidgetInfo { EventName = "OnUpdateFWDStatusLogEvent", ObjectInfo = FWDresults.OperationStatusLog });
                    // The user sees the general CCM download failure text, while the specific CRC
                    // outcome goes only to the status log through the event.
                    VAMessageBox.Show(_ResourceProvider, _ResourceProvider.GetString("res_FailedToDownloadFirmwareInCCM"), "res_ApplicationTitle", MessageIcon.ErrorIcon, true);
                    return boolValidate = false;
                }
                else
                {
                    FWDresults.OperationStatusLog = "res_ApplicationComputedCRCpassed";
                    _UpdateControlEvent.Publish(new WidgetInfo { EventName = "OnUpdateFWDStatusLogEvent", ObjectInfo = FWDresults.OperationStatusLog });
                }

                boolValidate = true;
                //Now Validate the CRC field for BoorLoader
                int crcBL = ModbusHelper.ConvertByteDataToInt(blBatchDate, blBatchDate.Length - 2, 2);
                // Unlike the application check, this CRC is computed directly over the raw file
                // bytes, starting at offset 68 for 4026 bytes (68 + 4026 = 4094). It ends just
                // before the 2 stored CRC bytes at 4094 to 4095.
                if (ModbusHelper.ModbusComputeRTUCRC(hexData, 68, 4026) != crcBL)
                {
                    FWDresults.OperationStatusLog = "res_BootloaderCRCfromfileisfailed";
                    _UpdateControlEvent.Publish(new WidgetInfo { EventName = "OnUpdateFWDStatusLogEvent", ObjectInfo = FWDresults.OperationStatusLog });
                    // The failure is reported in the same way as the application CRC failure: a
                    // specific log line and the general message box.
                    VAMessageBox.Show(_ResourceProvider, _ResourceProvider.GetString("res_FailedToDownloadFirmwareInCCM"), "res_ApplicationTitle", MessageIcon.ErrorIcon, true);
                    return boolValidate = false;
                }
                else
                {
                    FWDresults.OperationStatusLog = "res_BootloaderCRCfromfileispassed";
                    _UpdateControlEvent.Publish(new WidgetInfo { EventName = "OnUpdateFWDStatusLogEvent", ObjectInfo = FWDresults.OperationStatusLog });
                }
                boolValidate = true;
            }

            return boolValidate;
        }

        /// <summary>
        /// Accepts only a date string that DateTime.TryParse can read under the current culture,
        /// and that is on or after a fixed cutoff. Unparsable text always returns false.
        /// </summary>
        private bool ValidateFileContent(string fwReleaseDate, string fwReleaseTime)
        {
            bool blnStatus = false;
            DateTime dtFWReleaseDt = DateTime.Now;
            // DateTime.TryParse uses the current culture. Text that reads as a valid date in one
            // culture can fail or give a different date in another, and a failed parse returns
            // false.
            if (DateTime.TryParse(fwReleaseDate, out dtFWReleaseDt))
            {
                // The comparison is inclusive, so a date exactly equal to the cutoff passes.
                if (dtFWReleaseDt >= new DateTime(2015, 04, 02))
                {
                    blnStatus = true;
                }
            }
            return blnStatus;
        }

        private string GetAllSelectedPeripheralType()
        {
            // Returns empty when no apply-to box is ticked. ValidateFirmwareFiles relies on this
            // to skip its missing-file messages.
            string peripheralTypes = string.Empty;

            // Builds a slash-separated list such as "LDM/RDM 1/RDM 2" from the ticked targets. The
            // Contains checks put a separator only between items that are present.
            if (IsApplyToLDMChecked)
            {
                peripheralTypes = "LDM";
            }

            if (IsApplyToRDM1Checked)
            {
                if (peripheralTypes.Contains("LDM"))
                {
                    peripheralTypes = peripheralTypes + "/";
                }
                peripheralTypes = peripheralTypes + "RDM 1";
            }

            if (IsApplyToRDM2Checked)
            {
                // Example: only RDM1 and RDM2 are ticked. The string is "RDM 1" when this test
                // runs, so it contains "RDM 1", a slash is added, and the result is "RDM 1/RDM 2".
                if (peripheralTypes.Contains("LDM") || peripheralTypes.Contains("RDM 1"))
                {
                    peripheralTypes = peripheralTypes + "/";
                }
                peripheralTypes = peripheralTypes + "RDM 2";
            }
            return peripheralTypes;
        }

        private string GetActuatorHardwarePartName()
        {
            // Example: LDM is ticked and above the threshold, and RDM2 is ticked at the threshold.
            // LDM is never added, so the RDM2 step finds no earlier name and returns "RDM 2" with
            // no leading slash.
            string peripheralTypes = string.Empty;

            // Lists only the ticked targets whose installed version is at or below the
            // language-incompatible threshold. This text is used in the error messages.
            if (IsApplyToLDMChecked && currentLDMVersion <= VAControlsConstants.OlderLDMRDM1RDM2LanguageIncompatibleVersion)
            {
                peripheralTypes = "LDM";
            }

            if (IsApplyToRDM1Checked && currentRDM1Version <= VAControlsConstants.OlderLDMRDM1RDM2LanguageIncompatibleVersion)
            {
                if (peripheralTypes.Contains("LDM"))
                {
                    peripheralTypes = peripheralTypes + "/";
                }
                peripheralTypes = peripheralTypes + "RDM 1";
            }

            if (IsApplyToRDM2Checked && currentRDM2Version <= VAControlsConstants.OlderLDMRDM1RDM2LanguageIncompatibleVersion)
            {
                if (peripheralTypes.Contains("LDM") || peripheralTypes.Contains("RDM 1"))
                {
                    peripheralTypes = peripheralTypes + "/";
                }
                peripheralTypes = peripheralTypes + "RDM 2";
            }
            return peripheralTypes;
        }

        /// <summary>
        /// Works in two stages: it first reports ticked RDM modules that read as not connected,
        /// then applies the CCM and LDM/RDM version rules. Each failure shows one message box and
        /// returns false.
        /// </summary>
        private bool CurrentFirmwareVersionValidation()
        {
            bool isValid = true;
            string errorMessage = string.Empty;
            string resultFWIndicationMessage = string.Empty;
            string hardwarePart = string.Empty;
            object oRdm1Value = null;
            object oRdm2Value = null;

            // Both alarm-enable flags are read on every call, even when no RDM target is ticked.
            // They only choose the wording of the not-connected messages.
            _Device.Read("VA_RDM1FailureAlarmEnabledStatus", out oRdm1Value);
            _Device.Read("VA_RDM2FailureAlarmEnabledStatus", out oRdm2Value);
            // Checks RDM peripherals that are ticked as targets but report the not-connected
            // firmware version. The two config flags read above choose which message explains why.
            if (IsApplyToRDM1Checked && currentRDM1Version == VAControlsConstants.PeripheralNotConnectedFWVersion && IsApplyToRDM2Checked && currentRDM2Version == VAControlsConstants.PeripheralNotConnectedFWVersion)
            {
                isValid = false;
                // The alarm flags arrive as boxed objects. Equals(true) is false both for a
                // missing value and for a non-bool value, so those cases fall through to the
                // not-enabled messages.
                if (oRdm1Value != null && oRdm2Value != null && oRdm1Value.Equals(true) && oRdm2Value.Equals(true))
                {
                    errorMessage = _ResourceProvider.GetString("res_RDM1RDM2EnabledButPhysicallyNotConnected");
                }
                else if (oRdm1Value != null && oRdm2Value != null && oRdm1Value.Equals(true) && oRdm2Value.Equals(false))
                {
                    errorMessage = _ResourceProvider.GetString("res_RDM1NotConnectedRDM2NotEnabled");
                } else if (oRdm1Value != null && oRdm2Value != null && oRdm1Value.Equals(false) && oRdm2Value.Equals(true))
                {
                    errorMessage = _ResourceProvider.GetString("res_RDM1NotEnabledRDM2NotConnected");
                }
                else
                {
                    errorMessage = _ResourceProvider.GetString("res_RDM1RDM2NotEnabledFromConfig");
                }
            } 
            else if(IsApplyToRDM1Checked && currentRDM1Version == VAControlsConstants.PeripheralNotConnectedFWVersion)
            {
                isValid = false;
                if (oRdm1Value != null && oRdm1Value.Equals(true))
                {
                    errorMessage += _ResourceProvider.GetString("res_RDM1EnabledButPhysicallyNotConnected");
                }
                else
                {
                    errorMessage += _ResourceProvider.GetString("res_RDM1NotEnabledFromConfig");
                }
            }
            else if(IsApplyToRDM2Checked && currentRDM2Version == VAControlsConstants.PeripheralNotConnectedFWVersion)
            {
                isValid = false;
                if (oRdm2Value != null && oRdm2Value.Equals(true))
                {
                    errorMessage +=  _ResourceProvider.GetString("res_RDM2EnabledButPhysicallyNotConnected");
                }
                else
                {
                    errorMessage += _ResourceProvider.GetString("res_RDM2NotEnabledFromConfig");
                }
            }

            // Any connection error blocks the version checks below. isValid has already been set
            // to false in that case.
            if (!string.IsNullOrEmpty(errorMessage))
            {
                VAMessageBox.Show(_ResourceProvider, errorMessage, "res_ApplicationTitle", MessageIcon.ErrorIcon, true);
            }
            else if (IsCCMChecked || IsLDMRDMChecked || IsLANGChecked)
            {
                // Builds the wording for what is being downloaded. Example: with firmware and
                // language both ticked, it is the firmware text with its periods removed, then "
                // ", res_And, " ", then the language text.
                if (IsLDMRDMChecked)
                {
                    resultFWIndicationMessage = _ResourceProvider.GetString("res_FWDFirmware");
                }

                if (IsLANGChecked)
                {
                    if (!string.IsNullOrEmpty(resultFWIndicationMessage))
                    {
                        // Removes the periods from the firmware wording before adding the language
                        // wording, so the joined text reads as one sentence.
                        resultFWIndicationMessage = resultFWIndicationMessage.Replace(".", string.Empty);
                        resultFWIndicationMessage = resultFWIndicationMessage + " " + _ResourceProvider.GetString("res_And") + " ";
                    }
                    resultFWIndicationMessage = resultFWIndicationMessage + _ResourceProvider.GetString("res_FWDLanguage");
                }
                
                // When the CCM is newer than the incompatible version, every ticked LDM/RDM target
                // must also be newer than its own threshold. Any other combination falls to the
                // final else and blocks the upgrade.
                if (currentCCMVersion != null && currentCCMVersion > VAControlsConstants.OlderCCMIncompatibleVersion)
                {
                    // The CCM pass line is logged as soon as the CCM passes, before any peripheral
                    // is checked.
                    ShowLog("res_CCMLevelPass");
                    // With only CCM ticked, a CCM above its threshold passes with no further
                    // checks.
                    if (IsLDMRDMChecked || IsLANGChecked)
                    {
                        // The branches list each allowed set of ticked targets. A target that is
                        // ticked but still too old matches none of them.
                        if (IsApplyToLDMChecked && currentLDMVersion > VAControlsConstants.OlderLDMRDM1RDM2LanguageIncompatibleVersion && IsApplyToRDM1Checked && currentRDM1Version > VAControlsConstants.OlderLDMRDM1RDM2LanguageIncompatibleVersion && IsApplyToRDM2Checked && currentRDM2Version > VAControlsConstants.OlderLDMRDM1RDM2LanguageIncompatibleVersion)
                        {
                            ShowLog("res_LDMLevelPass");
                            ShowLog("res_RDM1LevelPass");
                            ShowLog("res_RDM2LevelPass");
                        }
                        else if (IsApplyToLDMChecked && currentLDMVersion > VAControlsConstants.OlderLDMRDM1RDM2LanguageIncompatibleVersion && IsApplyToRDM1Checked && currentRDM1Version > VAControlsConstants.OlderLDMRDM1RDM2LanguageIncompatibleVersion && !IsApplyToRDM2Checked)
                        {
                            ShowLog("res_LDMLevelPass");
                            ShowLog("res_RDM1LevelPass");
                        }
                        else if (IsApplyToLDMChecked && currentLDMVersion > VAControlsConstants.OlderLDMRDM1RDM2LanguageIncompatibleVersion && IsApplyToRDM2Checked && currentRDM2Version > VAControlsConstants.OlderLDMRDM1RDM2LanguageIncompatibleVersion && !IsApplyToRDM1Checked)
                        {
                            ShowLog("res_LDMLevelPass");
                            ShowLog("res_RDM2LevelPass");
                        }
                        else if (IsApplyToRDM1Checked && currentRDM1Version > VAControlsConstants.OlderLDMRDM1RDM2LanguageIncompatibleVersion && IsApplyToRDM2Checked && currentRDM2Version > VAControlsConstants.OlderLDMRDM1RDM2LanguageIncompatibleVersion && !IsApplyToLDMChecked)
                        {
                            ShowLog("res_RDM1LevelPass");
                            ShowLog("res_RDM2LevelPass");
                        }
                        else if (IsApplyToLDMChecked && currentLDMVersion > VAControlsConstants.OlderLDMRDM1RDM2LanguageIncompatibleVersion && !IsApplyToRDM1Checked && !IsApplyToRDM2Checked)
                        {
                            ShowLog("res_LDMLevelPass");
                        }
                        else if (IsApplyToRDM1Checked && currentRDM1Version > VAControlsConstants.OlderLDMRDM1RDM2LanguageIncompatibleVersion && !IsApplyToLDMChecked && !IsApplyToRDM2Checked)
                        {
                            ShowLog("res_RDM1LevelPass");
                        }
                        else if (IsApplyToRDM2Checked && currentRDM2Version > VAControlsConstants.OlderLDMRDM1RDM2LanguageIncompatibleVersion && !IsApplyToLDMChecked && !IsApplyToRDM1Checked)
                        {
                            ShowLog("res_RDM2LevelPass");
                        }
                        else
                        {
                            // Example: LDM is ticked and above the threshold, and RDM1 is ticked
                            // at the threshold. No branch above matches,
                            // GetActuatorHardwarePartName returns "RDM 1", and the message names
                            // RDM 1 three times.
                            isValid = false;
                            hardwarePart = GetActuatorHardwarePartName();
                            VAMessageBox.Show(_ResourceProvider, _ResourceProvider.GetString("res_Actuator") + " " + hardwarePart + " " + _ResourceProvider.GetString("res_IsNotEligibleToDownloadNew") + " " + hardwarePart + " " + resultFWIndicationMessage + " " + _ResourceProvider.GetString("res_Actuator") + " " + hardwarePart + " " + _ResourceProvider.GetString("res_LDMRDM1RDM2LanguageFirmwareMustBeHigher"), "res_ApplicationTitle", MessageIcon.ErrorIcon, true);
                        }
                    }
                }
                else if (currentCCMVersion != null && currentCCMVersion <= VAControlsConstants.OlderCCMIncompatibleVersion)
                {
                    // With a CCM at or below its threshold, every branch sets isValid to false.
                    // The branches only choose which peripherals the message names.
                    if (IsLDMRDMChecked || IsLANGChecked)
                    {
                        if (IsApplyToLDMChecked && currentLDMVersion > VAControlsConstants.OlderLDMRDM1RDM2LanguageIncompatibleVersion && IsApplyToRDM1Checked && currentRDM1Version > VAControlsConstants.OlderLDMRDM1RDM2LanguageIncompatibleVersion && IsApplyToRDM2Checked && currentRDM2Version > VAControlsConstants.OlderLDMRDM1RDM2LanguageIncompatibleVersion)
                        {
                            // All ticked peripherals are new enough here, so the old CCM is the
                            // only blocker. The message adds res_CCMAnd when CCM itself is also
                            // being downloaded.
                            isValid = false;
                            if(IsCCMChecked)
                            {
                                VAMessageBox.Show(_ResourceProvider, _ResourceProvider.GetString("res_Actuator") + " " + _ResourceProvider.GetString("res_CCM") + " " + _ResourceProvider.GetString("res_CCMFirmwareMustBeHigher") + ". " + _ResourceProvider.GetString("res_DCMlinkNotAbleToDownload") + " " + _ResourceProvider.GetString("res_CCMAnd") + " " + _ResourceProvider.GetString("res_LDMRDM1RDM2") + " " + resultFWIndicationMessage + " ", "res_ApplicationTitle", MessageIcon.ErrorIcon, true);
                            }
                            else
                            {
                                VAMessageBox.Show(_ResourceProvider, _ResourceProvider.GetString("res_Actuator") + " " + _ResourceProvider.GetString("res_CCM") + " " + _ResourceProvider.GetString("res_CCMFirmwareMustBeHigher") + ". " + _ResourceProvider.GetString("res_DCMlinkNotAbleToDownload") + " " + _ResourceProvider.GetString("res_LDMRDM1RDM2") + " " + resultFWIndicationMessage + " ", "res_ApplicationTitle", MessageIcon.ErrorIcon, true);
                            }
                        }
                        else if (IsApplyToLDMChecked && currentLDMVersion > VAControlsConstants.OlderLDMRDM1RDM2LanguageIncompatibleVersion && IsApplyToRDM1Checked && currentRDM1Version > VAControlsConstants.OlderLDMRDM1RDM2LanguageIncompatibleVersion && !IsApplyToRDM2Checked)
                        {
                            isValid = false;
                            if (IsCCMChecked)
                            {
                                VAMessageBox.Show(_ResourceProvider, _ResourceProvider.GetString("res_Actuator") + " " + _ResourceProvider.GetString("res_CCM") + " " + _ResourceProvider.GetString("res_CCMFirmwareMustBeHigher") + ". " + _ResourceProvider.GetString("res_DCMlinkNotAbleToDownload") + " " + _ResourceProvider.GetString("res_CCMAnd") + " " + _ResourceProvider.GetString("res_LDMRDM1") + " " + resultFWIndicationMessage + " ", "res_ApplicationTitle", MessageIcon.ErrorIcon, true);
                            }
                            else
                            {
                                VAMessageBox.Show(_ResourceProvider, _ResourceProvider.GetString("res_Actuator") + " " + _ResourceProvider.GetString("res_CCM") + " " + _ResourceProvider.GetString("res_CCMFirmwareMustBeHigher") + ". " + _ResourceProvider.GetString("res_DCMlinkNotAbleToDownload") + " " + _ResourceProvider.GetString("res_LDMRDM1") + " " + resultFWIndicationMessage + " ", "res_ApplicationTitle", MessageIcon.ErrorIcon, true);
                            }
                        }
                        else if (IsApplyToLDMChecked && currentLDMVersion > VAControlsConstants.OlderLDMRDM1RDM2LanguageIncompatibleVersion && IsApplyToRDM2Checked && currentRDM2Version > VAControlsConstants.OlderLDMRDM1RDM2LanguageIncompatibleVersion && !IsApplyToRDM1Checked)
                        {
                            isValid = false;
                            if (IsCCMChecked)
                            {
                                VAMessageBox.Show(_ResourceProvider, _ResourceProvider.GetString("res_Actuator") + " " + _ResourceProvider.GetString("res_CCM") + " " + _ResourceProvider.GetString("res_CCMFirmwareMustBeHigher") + ". " + _ResourceProvider.GetString("res_DCMlinkNotAbleToDownload") + " " + _ResourceProvider.GetString("res_CCMAnd") + " " + _ResourceProvider.GetString("res_LDMRDM2") + " " + resultFWIndicationMessage + " ", "res_ApplicationTitle", MessageIcon.ErrorIcon, true);
                            }
                            else
                            {
                                VAMessageBox.Show(_ResourceProvider, _ResourceProvider.GetString("res_Actuator") + " " + _ResourceProvider.GetString("res_CCM") + " " + _ResourceProvider.GetString("res_CCMFirmwareMustBeHigher") + ". " + _ResourceProvider.GetString("res_DCMlinkNotAbleToDownload") + " " + _ResourceProvider.GetString("res_LDMRDM2") + " " + resultFWIndicationMessage + " ", "res_ApplicationTitle", MessageIcon.ErrorIcon, true);
                            }
                        }
                        else if (IsApplyToRDM1Checked && currentRDM1Version > VAControlsConstants.OlderLDMRDM1RDM2LanguageIncompatibleVersion && IsApplyToRDM2Checked && currentRDM2Version > VAControlsConstants.OlderLDMRDM1RDM2LanguageIncompatibleVersion && !IsApplyToLDMChecked)
                        {
                            isValid = false;
                            if (IsCCMChecked)
                            {
                                VAMessageBox.Show(_ResourceProvider, _ResourceProvider.GetString("res_Actuator") + " " + _ResourceProvider.GetString("res_CCM") + " " + _ResourceProvider.GetString("res_CCMFirmwareMustBeHigher") + ". " + _ResourceProvider.GetString("res_DCMlinkNotAbleToDownload") + " " + _ResourceProvider.GetString("res_CCMAnd") + " " + _ResourceProvider.GetString("res_RDM1RDM2") + " " + resultFWIndicationMessage + " ", "res_ApplicationTitle", MessageIcon.ErrorIcon, true);
                            }
                            else
                            {
                                VAMessageBox.Show(_ResourceProvider, _ResourceProvider.GetString("res_Actuator") + " " + _ResourceProvider.GetString("res_CCM") + " " + _ResourceProvider.GetString("res_CCMFirmwareMustBeHigher") + ". " + _ResourceProvider.GetString("res_DCMlinkNotAbleToDownload") + " " + _ResourceProvider.GetString("res_RDM1RDM2") + " " + resultFWIndicationMessage + " ", "res_ApplicationTitle", MessageIcon.ErrorIcon, true);
                            }
                        }
                        else if (IsApplyToLDMChecked && currentLDMVersion > VAControlsConstants.OlderLDMRDM1RDM2LanguageIncompatibleVersion && !IsApplyToRDM1Checked && !IsApplyToRDM2Checked)
                        {
                            isValid = false;
                            if (IsCCMChecked)
                            {
                                VAMessageBox.Show(_ResourceProvider, _ResourceProvider.GetString("res_Actuator") + " " + _ResourceProvider.GetString("res_CCM") + " " + _ResourceProvider.GetString("res_CCMFirmwareMustBeHigher") + ". " + _ResourceProvider.GetString("res_DCMlinkNotAbleToDownload") + " " + _ResourceProvider.GetString("res_CCMAnd") + " " + _ResourceProvider.GetString("res_LDM") + " " + resultFWIndicationMessage + " ", "res_ApplicationTitle", MessageIcon.ErrorIcon, true);
                            }
                            else
                            {
                                VAMessageBox.Show(_ResourceProvider, _ResourceProvider.GetString("res_Actuator") + " " + _ResourceProvider.GetString("res_CCM") + " " + _ResourceProvider.GetString("res_CCMFirmwareMustBeHigher") + ". " + _ResourceProvider.GetString("res_DCMlinkNotAbleToDownload") + " " + _ResourceProvider.GetString("res_LDM") + " " + resultFWIndicationMessage + " ", "res_ApplicationTitle", MessageIcon.ErrorIcon, true);
                            }
                        }
                        else if (IsApplyToRDM1Checked && currentRDM1Version > VAControlsConstants.OlderLDMRDM1RDM2LanguageIncompatibleVersion && !IsApplyToLDMChecked && !IsApplyToRDM2Checked)
                        {
                            isValid = false;
                            if (IsCCMChecked)
                            {
                                VAMessageBox.Show(_ResourceProvider, _ResourceProvider.GetString("res_Actuator") + " " + _ResourceProvider.GetString("res_CCM") + " " + _ResourceProvider.GetString("res_CCMFirmwareMustBeHigher") + ". " + _ResourceProvider.GetString("res_DCMlinkNotAbleToDownload") + " " + _ResourceProvider.GetString("res_CCMAnd") + " " + _ResourceProvider.GetString("res_RDM1") + " " + resultFWIndicationMessage + " ", "res_ApplicationTitle", MessageIcon.ErrorIcon, true);
                            }
                            else
                            {
                                VAMessageBox.Show(_ResourceProvider, _ResourceProvider.GetString("res_Actuator") + " " + _ResourceProvider.GetString("res_CCM") + " " + _ResourceProvider.GetString("res_CCMFirmwareMustBeHigher") + ". " + _ResourceProvider.GetString("res_DCMlinkNotAbleToDownload") + " " + _ResourceProvider.GetString("res_RDM1") + " " + resultFWIndicationMessage + " ", "res_ApplicationTitle", MessageIcon.ErrorIcon, true);
                            }
                        }
                        else if (IsApplyToRDM2Checked && currentRDM2Version > VAControlsConstants.OlderLDMRDM1RDM2LanguageIncompatibleVersion && !IsApplyToLDMChecked && !IsApplyToRDM1Checked)
                        {
                            isValid = false;
                            if (IsCCMChecked)
                            {
                                VAMessageBox.Show(_ResourceProvider, _ResourceProvider.GetString("res_Actuator") + " " + _ResourceProvider.GetString("res_CCM") + " " + _ResourceProvider.GetString("res_CCMFirmwareMustBeHigher") + ". " + _ResourceProvider.GetString("res_DCMlinkNotAbleToDownload") + " " + _ResourceProvider.GetString("res_CCMAnd") + " " + _ResourceProvider.GetString("res_RDM2") + " " + resultFWIndicationMessage + " ", "res_ApplicationTitle", MessageIcon.ErrorIcon, true);
                            }
                            else
                            {
                                VAMessageBox.Show(_ResourceProvider, _ResourceProvider.GetString("res_Actuator") + " " + _ResourceProvider.GetString("res_CCM") + " " + _ResourceProvider.GetString("res_CCMFirmwareMustBeHigher") + ". " + _ResourceProvider.GetString("res_DCMlinkNotAbleToDownload") + " " + _ResourceProvider.GetString("res_RDM2") + " " + resultFWIndicationMessage + " ", "res_ApplicationTitle", MessageIcon.ErrorIcon, true);
                            }
                        }
                        else
                        {
                            // Reached when some ticked peripheral is also at or below its
                            // threshold, so the message names both the CCM and that peripheral as
                            // too old.
                            isValid = false;
                            hardwarePart = GetActuatorHardwarePartName();
                            if (IsCCMChecked)
                            {
                                VAMessageBox.Show(_ResourceProvider, _ResourceProvider.GetString("res_Actuator") + " " + _ResourceProvider.GetString("res_CCM") + " " + _ResourceProvider.GetString("res_And") + " " + hardwarePart + " " + _ResourceProvider.GetString("res_IsNotEligibleToDownloadNew") + " " + _ResourceProvider.GetString("res_CCM") + " " + _ResourceProvider.GetString("res_And") + " " + hardwarePart + " " + resultFWIndicationMessage + " " + _ResourceProvider.GetString("res_Actuator") + " " + _ResourceProvider.GetString("res_CCM") + " " + _ResourceProvider.GetString("res_CCMFirmwareMustBeHigher") + " " + _ResourceProvider.GetString("res_And") + " " + hardwarePart + " " + _ResourceProvider.GetString("res_LDMRDM1RDM2LanguageFirmwareMustBeHigher"), "res_ApplicationTitle", MessageIcon.ErrorIcon, true);
                            }
                            else
                            {
                                VAMessageBox.Show(_ResourceProvider, _ResourceProvider.GetString("res_Actuator") + " " + hardwarePart + " " + _ResourceProvider.GetString("res_IsNotEligibleToDownloadNew") + " " + hardwarePart + " " + resultFWIndicationMessage + " " + _ResourceProvider.GetString("res_Actuator") + " " + _ResourceProvider.GetString("res_CCM") + " " + _ResourceProvider.GetString("res_CCMFirmwareMustBeHigher") + " " + _ResourceProvider.GetString("res_And") + " " + hardwarePart + " " + _ResourceProvider.GetString("res_LDMRDM1RDM2LanguageFirmwareMustBeHigher"), "res_ApplicationTitle", MessageIcon.ErrorIcon, true);
                            }
                        }
                    }
                    else
                    {
                        // Reached when only CCM is ticked and its installed version is at or below
                        // the threshold. The key is passed to VAMessageBox as it stands.
                        isValid = false;
                        VAMessageBox.Show(_ResourceProvider, "res_CCMnotableToUpgradeFirmware", "res_ApplicationTitle", MessageIcon.ErrorIcon, true);
                    }
                }
            }
            // When currentCCMVersion is null, neither CCM branch runs, so the method returns true
            // if no RDM connection error was found.
            return isValid;
        }
        #endregion Private Methods

        #region Command method

        /// <summary>
        /// The order matters: user confirmation, then the port check, then reading versions (only
        /// if any are missing), then file validation, then the version rules, and only then the
        /// background download starts.
        /// </summary>
        public void Upgrade(object parameter)
        {
            // Nothing happens unless the user answers Yes, so declining leaves all state
            // unchanged.
            if (VAMessageBox.Show_YesNo(_ResourceProvider, "res_StartDownloadMessage", "res_ApplicationTitle", MessageIcon.WarningIcon, true) == MessageBoxResult.Yes)
            {
                // A device whose identity has an empty port is treated as disconnected.
                if (_Device == null || (_Device != null && _Device.Identity != null && string.IsNullOrEmpty(_Device.Identity.Port)))
                {
                    // A device whose Identity is null is not treated as disconnected here and goes
                    // on to the version read.
                    VAMessageBox.Show(_ResourceProvider, "res_DeviceDisconnected", "res_ApplicationTitle", MessageIcon.ErrorIcon, true);
                    return;
                }

                // Versions are read only once per session. After a successful download,
                // OnWorkCompleted re-reads them so that these rules use the new values.
                if(!CheckVersionsRead())
                {
                    this.FWDresults = ReadCurrentVersions();
                    if (!this.FWDresults.ResultPass)
                    {
                        // OperationStatusLog is used as a resource key, so the message reads as
                        // the failed step followed by the disconnected text.
                        VAMessageBox.Show(_ResourceProvider, _ResourceProvider.GetString(this.FWDresults.OperationStatusLog) + " " + _ResourceProvider.GetString("res_DeviceDisconnected"), "res_ApplicationTitle", MessageIcon.ErrorIcon, true);
                        return;
                    }
                }

                // File validation comes before the version rules. A bad file is reported even when
                // the versions would also block the upgrade.
                if (!ValidateFirmwareFiles())
                {
                    return;
                }

                if (CurrentFirmwareVersionValidation())
                {
                    // The controls are disabled before the worker starts and are enabled again
                    // only in the finally block of OnWorkCompleted.
                    IsControlEnable = false;
                    IsUpgradeEnable = false;

                    // _Device is null only after ClearDeviceObject has run. The device is rebuilt
                    // from the stored node, and its status starts as Bad as in the constructor.
                    if (_Device == null)
                    {
                        _Device = CreateDeviceObject(selectedDeviceNode);
                        _Device.SetCommunicationStatus(StatusCode.Bad);
                    }

                    // Subscribes again for every upgrade because ClearWorkerThread and CloseView
                    // do not unsubscribe. The progress and log events from the download utility
                    // come in through UpdateEvent.
                    if (_UpdateControlEvent != null)
                    {
                        _UpdateControlEvent.Subscribe(UpdateEvent);
                    }

                    // The target list is built from the checkboxes at the moment of the upgrade.
                    // The LDM, RDM1 and RDM2 entries all share the same firmware and language file
                    // names.
                    PrepareForUpgrade();

                    // The handlers are attached with new delegate instances, and later removed
                    // with other new instances of the same method. Delegate equality compares
                    // target and method, so the removal matches.
                    workerThread = new BackgroundWorker();
                    // ReportProgress in UpdateEvent throws InvalidOperationException unless
                    // WorkerReportsProgress is true.
                    workerThread.WorkerReportsProgress = true;
                    // CancelAsync in ClearWorkerThread and CloseView throws
                    // InvalidOperationException unless cancellation is enabled.
                    workerThread.WorkerSupportsCancellation = true;
                    workerThread.DoWork += new DoWorkEventHandler(OnDoWork);
                    workerThread.ProgressChanged += new ProgressChangedEventHandler(OnWorkProgress);
                    workerThread.RunWorkerCompleted += new RunWorkerCompletedEventHandler(OnWorkCompleted);

                    // The BackgroundWorker is created on the UI thread, so ProgressChanged and
                    // RunWorkerCompleted are raised back on that thread.
                    workerThread.RunWorkerAsync();
                }
            }

        }

        /// <summary>
        /// Runs on a worker thread. The blocking download happens here, and its result is handed to
        /// OnWorkCompleted through e.Result.
        /// </summary>
        public void OnDoWork(object sender, DoWorkEventArgs e)
        {
            // FWDUpgrade blocks until all targets are processed, and its result is both stored in
            // the field and passed to OnWorkCompleted.
            upgradeResult = fWUtility.FWDUpgrade(applcableOptionsList);
            e.Result = upgradeResult;
            // The button text and command are set back to the Download state for the next run, and
            // these property-changed notices are raised from this worker thread.
            if (_ResourceProvider != null)
            {
                ButtonText = _ResourceProvider.GetString("res_Download");
            }
            ButtonClickCommand = UpgradeCommand;
        }

        private void OnWorkProgress(object sender, ProgressChangedEventArgs e)
        {
            // Reached through workerThread.ReportProgress, called from UpdateEvent, and runs on
            // the thread that created the worker.
            if (e != null)
            {
                // A UserState that is not a ReportProgressInfo makes this cast throw.
                ReportProgressInfo reportprogress = (ReportProgressInfo)e.UserState;
                // Each file type updates only its own bar and text and then returns. A report for
                // any other file type changes nothing.
                if (reportprogress.DownloadFileType.Equals(FirmwareFileType.LDMRDMFirmwareFile))
                {
                    LDMProgressBarValue = e.ProgressPercentage;
                    DownloadingTextLDM = string.Format("{0}%", LDMProgressBarValue);
                    
                    if (reportprogress.IsStatusGood)
                        LDMPrograssBarColor = System.Windows.Media.Brushes.DarkGreen;
                    else
                    {
                        LDMPrograssBarColor = System.Windows.Media.Brushes.Red;
                        // A failed step replaces the percentage with "Failed" and turns the bar
                        // red. Good reports set the bar back to green.
                        DownloadingTextLDM = "Failed";
                    }
                    return;
                }

                if (reportprogress.DownloadFileType.Equals(FirmwareFileType.LDMRDMLanguageFile))
                {
                    LANGProgressBarValue = e.ProgressPercentage;
                    DownloadingTextLANG = string.Format("{0}%", LANGProgressBarValue);

                    if (reportprogress.IsStatusGood)
                        LANGPrograssBarColor = System.Windows.Media.Brushes.DarkGreen;
                    else
                    {
                        LANGPrograssBarColor = System.Windows.Media.Brushes.Red;
                        DownloadingTextLANG = "Failed";
                    }
                    return;
                }

                if (reportprogress.DownloadFileType.Equals(FirmwareFileType.CCMFirmwareFile))
                {
                    CCMProgressBarValue = e.ProgressPercentage;
                    DownloadingTextCCM = string.Format("{0}%", CCMProgressBarValue);
                    // A good CCM report turns the bar green again even after an earlier failure.
                    // The "n%" text set just above replaces "Failed".
                    if (reportprogress.IsStatusGood)
                        CCMPrograssBarColor = System.Windows.Media.Brushes.DarkGreen;
                    else
                    {
                        CCMPrograssBarColor = System.Windows.Media.Brushes.Red;
                        DownloadingTextCCM = "Failed";
                        return;
                    }
                        
                }
            }
        }

        private void OnWorkCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            try
            {
                // The error is logged as fatal with the thread id and an "assembly.type.method"
                // label built from reflection.
                if (e.Error != null)
                {
                    Log.Fatal(Thread.CurrentThread.ManagedThreadId, Assembly.GetExecutingAssembly().GetName().Name + "." + MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, e.Error.Message);
                }

                // If DoWork threw, reading e.Result throws as well, and the outer catch only logs
                // it. The finally block still re-enables the controls.
                FWD_RESULT result = (FWD_RESULT)e.Result;
                bool success = result.ResultPass;
                // A message box is shown only when the result carries both text and a title.
                if (!result.ResultPass && !string.IsNullOrEmpty(result.MessageBoxInfo.MessageText) && !string.IsNullOrEmpty(result.MessageBoxInfo.Title))
                {
                    // IconName from the result chooses the icon, and the texts are passed to
                    // VAMessageBox unchanged.
                    VAMessageBox.Show(_ResourceProvider, result.MessageBoxInfo.MessageText, result.MessageBoxInfo.Title, result.MessageBoxInfo.IconName, true);
                }

                // On failure the worker is torn down and the version re-read is skipped.
                if (!success)
                {
                    // The failed run releases the worker but keeps the dialog and device open. It
                    // returns before the utility and target list are renewed, so the next attempt
                    // reuses the current utility.
                    ClearWorkerThread();
                    return;
                }

                // A language-only download does not trigger a version re-read.
                if ((!string.IsNullOrEmpty(this.LDMRDMFirmwareFileName) || !string.IsNullOrEmpty(this.CCMFirmwareFileName)))
                {
                    try
                    {
                        // The notice comes before the re-read, which runs here on the UI thread
                        // and refreshes all four versions.
                        VAMessageBox.Show(_ResourceProvider, "res_readCurrentFWVersionsMessage", "res_ApplicationTitle", MessageIcon.InformationIcon, true);
                        // Re-reading moves the previous CCM version into CCMVersionBeforeDwonload,
                        // which is what the crossing check below relies on.
                        ReadCurrentVersions();
                        // The chained assignments set all three bars to 0. The text setters notify
                        // only when a text was not already "0%".
                        CCMProgressBarValue = LDMProgressBarValue = LANGProgressBarValue = 0;
                        DownloadingTextCCM = DownloadingTextLDM = DownloadingTextLANG = "0%";
                    }
                    finally
                    {
                        // Shows a notice only when the CCM version crosses 1.0.9 in either
                        // direction between before and after the download. When both sides are on
                        // the same side of it, no notice is shown.
                        if (currentCCMVersion != null && CCMVersionBeforeDwonload != null)
                        {
                            if ((CCMVersionBeforeDwonload.CompareTo(new Version(1, 0, 9)) < 0)
                                          && (currentCCMVersion.CompareTo(new Version(1, 0, 9)) >= 0))
                            {
                                VAMessageBox.Show(this.Device.ResourceProvider, this.Device.ResourceProvider.GetString("res_TEC2ReverseRotationConfigChange"), "res_ApplicationTitle", MessageIcon.InformationIcon, true);
                            }
                            else if ((CCMVersionBeforeDwonload.CompareTo(new Version(1, 0, 9)) >= 0)
                             && (currentCCMVersion.CompareTo(new Version(1, 0, 9)) < 0))
                            {
                                VAMessageBox.Show(this.Device.ResourceProvider, this.Device.ResourceProvider.GetString("res_TEC2ReverseRotatioUpgradeFW"), "res_ApplicationTitle", MessageIcon.InformationIcon, true);
                            }
                        }
                    }
                }

                // A new utility and target list are made for the next run, so no state is carried
                // over from this download.
                applcableOptionsList = new List<FirmwareTypeWithFileName>();
                // Built from the current _Device and _ResourceProvider, so a device rebuilt in
                // Upgrade is picked up from this point on.
                fWUtility = new FirmwareDownloadUtility(_Device, _ResourceProvider);
            }
            catch (Exception ex)
            {
                // Catches the cast of e.Result when DoWork threw, as well as errors from the
                // re-read or the message boxes. Each is logged with the same reflection-based
                // label.
                Log.ErrorException(Thread.CurrentThread.ManagedThreadId, Assembly.GetExecutingAssembly().GetName().Name + "." + MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, "Exception raised:" + ex.Message, ex);
            }
            finally
            {
                IsControlEnable = true;
                IsUpgradeEnable = true;
            }
        }

        public override void UpdateEvent(WidgetInfo widgetInfo)
        {
            // Every WidgetInfo published on the shared event reaches this handler, including the
            // ones this class publishes itself. Event names not listed below are ignored.
            if (widgetInfo == null)
            {
                return;
            }
            else
            {
                switch (widgetInfo.EventName)
                {
                    // ObjectInfo carries the percentage, converted with Convert.ToInt32, which
                    // accepts boxed numbers and numeric strings and throws for other values.
                    case "OnUpdateFWDProgressValueEvent":
                        // Progress that arrives when no worker exists is dropped.
                        if (widgetInfo.ObjectInfo != null && workerThread != null)
                        {
                            // Progress events from the download utility are routed through
                            // ReportProgress so that the progress bars are updated on the UI
                            // thread. ObjectNode must be a ReportProgressInfo, because
                            // OnWorkProgress casts it to that type.
                            workerThread.ReportProgress(Convert.ToInt32(widgetInfo.ObjectInfo), widgetInfo.ObjectNode);
                        }
                        break;
                    // Dispatcher.Invoke is synchronous, so the publisher waits until the line is
                    // added. When the publisher is already on the UI thread, as
                    // ValidateCCMFirmwareFile is, the delegate runs at once.
                    case "OnUpdateFWDStatusLogEvent":
                        if (widgetInfo.ObjectInfo != null)
                        {
                            // Log events can come from the worker thread. StatusLogs is an
                            // ObservableCollection bound to the view, so it is changed only
                            // through the dispatcher.
                            Application.Current.Dispatcher.Invoke(() =>
                            {
                                this.ShowLog(widgetInfo.ObjectInfo.ToString());
                                // The text is cleared after it is logged, so a second run of this
                                // handler for the same WidgetInfo logs nothing.
                                widgetInfo.ObjectInfo = null;
                            });
                        }
                        break;
                    default:
                        break;
                }
            }
        }

        /// <summary>
        /// During a download the user is asked to confirm, and the view is closed whether or not
        /// the abort succeeds. With no running download it simply closes.
        /// </summary>
        public void Abort(object parameter)
        {
            // With no worker, or a worker that has finished, Abort behaves like Close.
            if(workerThread != null && workerThread.IsBusy)
            {
                if(VAMessageBox.Show_YesNo(_ResourceProvider, _ResourceProvider.GetString("res_AbortFWUpgradeWarning"), "res_ApplicationTitle", MessageIcon.WarningIcon, false) == MessageBoxResult.Yes)
                {
                    // Only a FWD_RESULT with ResultPass false counts as a failed abort. Any other
                    // return value is ignored.
                    object result = fWUtility.Abort();
                    // A FWD_RESULT with ResultPass true, or any other returned type, counts as
                    // success and shows no message.
                    if (result is FWD_RESULT && !((FWD_RESULT)result).ResultPass)
                    {
                        VAMessageBox.Show(_ResourceProvider, "res_FWAbortFailed", "res_ApplicationTitle", MessageIcon.ErrorIcon, true);
                    }
                    this.Cancel(null);
                }
            }
            else
            {
                this.Cancel(null);
            }
        }

        /// <summary>
        /// Releases only the worker and keeps the device open. OnWorkCompleted calls it after a
        /// failed download.
        /// </summary>
        private void ClearWorkerThread()
        {
            if (workerThread != null && workerThread != null)
            {
                // CancelAsync only sets CancellationPending on the worker. Whether the running
                // FWDUpgrade call stops depends on code that checks that flag.
                if (workerThread.IsBusy)
                {
                    workerThread.CancelAsync();
                }
                // The handlers are detached before Dispose, so a late completion cannot reach this
                // view model once it is torn down.
                workerThread.DoWork -= new DoWorkEventHandler(OnDoWork);
                workerThread.ProgressChanged -= new ProgressChangedEventHandler(OnWorkProgress);
                workerThread.RunWorkerCompleted -= new RunWorkerCompletedEventHandler(OnWorkCompleted);
                workerThread.Dispose();
                workerThread = null;
            }
        }

        private void ClearDeviceObject()
        {
            // The shutdown order is stop, close, dispose UI, disconnect. The as cast expects the
            // device to be a DeviceUI, as CreateDeviceObject makes it.
            if (_Device != null)
            {
                // The shutdown order is stop, close, dispose UI, disconnect. After this _Device is
                // null, and other members check for that.
                _Device.Stop();
                _Device.Close();
                (_Device as DeviceUI).DisposeDeviceUI();
                _Device.Disconnect();
                _Device = null;
            }
        }
        /// <summary>
        /// Asks the device tree to restore the node icon before the view and the device are torn
        /// down.
        /// </summary>
        public override void Cancel(object parameter)
        {
            // The icon restore is published only while a device exists, so a second Cancel after
            // teardown skips it.
            if (_Device != null && _UpdateControlEvent != null && selectedDeviceNode != null && selectedDeviceNode.DeviceInfo != null)
            {
                _UpdateControlEvent.Publish(new WidgetInfo { EventName = "OnSelectedNodeIconUpdateEvent", ObjectNode = selectedDeviceNode.DeviceInfo.UID, ObjectInfo = "DeviceTagIcon" });
            }

            CloseView();
            // Dispose runs after CloseView, so the close event handlers see the view model before
            // it is disposed.
            this.Dispose(true);
        }

        /// <summary>
        /// Releases the worker, then the device, then raises close. Abort and Cancel both come
        /// through here.
        /// </summary>
        private void CloseView()
        {
            // Only the field is changed and no property-changed notice is raised, so bindings do
            // not see this change.
            IsShowDialog = false;

            // Same detach and dispose steps as ClearWorkerThread, done inline before the device is
            // cleared.
            if (workerThread != null)
            {
                if (workerThread.IsBusy)
                {
                    workerThread.CancelAsync();
                }
                workerThread.DoWork -= new DoWorkEventHandler(OnDoWork);
                workerThread.ProgressChanged -= new ProgressChangedEventHandler(OnWorkProgress);
                workerThread.RunWorkerCompleted -= new RunWorkerCompletedEventHandler(OnWorkCompleted);
                workerThread.Dispose();
                workerThread = null;
            }

            // The device is stopped and disconnected before close is raised, so _Device is already
            // null when close handlers run.
            ClearDeviceObject();

            if (close != null)
                close();
        }

        private void RefreshView()
        {
            if (refresh != null)
                refresh();
        }
        #endregion Command method

        /// <summary>
        /// Shuts down the whole WPF application, not only this dialog, and ignores the parameter.
        /// </summary>
        public override void Remove(object parameter)
        {
            Application.Current.Shutdown();
        }
    }
}
