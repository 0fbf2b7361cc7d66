/*
 * Code-behind for a WPF widget that edits a model of object groups and moves it between
 * XML-serialized .ini files, configuration selections, an actuator device and the screen. The
 * constructor builds an EOLTestingViewModel and makes it the DataContext. A successful
 * ImportINI_Click switches the DataContext to the view model's Uploaderobj, whose GROUP_LIST of
 * groups and per-group OBJECT_LIST entries the other handlers read and change. Reading, writing,
 * reports, icon files and baud-rate changes are handed to the view model, while object edits,
 * search filtering and export happen here. Two header checkboxes mirror the AUTO_SELECT flags of
 * all objects and of the objects left visible by a search. Their handlers are detached while their
 * state is set from code, and _isDataGridLoaded stops per-row recounting during bulk changes and
 * loading.
 */
#region using statements
using DPI;
using DPI.Common;
using DPI.Controls;
using DPI.Custom.Data.Repository;
using DPI.Custom.Data.Repository.FieldDataContext;
using DPI.Data;
using DPI.Finder.Connection;
using DPI.Finder.Windows.Connection;
using DPI.FlowScript.Connection;
using DPI.Hart.Connection;
using DPI.Localization;
using DPI.Modbus.Connection;
using DPI.Network;
using DPI.RTSACP.Connection;
using DPI.UI;
using Microsoft.Practices.Composite.Events;
using Microsoft.Win32;
using System;
using System.Collections.ObjectModel;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;
using System.Xml.Serialization;
using PRINENOR.Controls.ViewModels;
using PRINENOR.Controls.ViewModels.EOLTestingViewModel;
using PRINENOR.Controls.Views.EOLTesting;
#endregion

namespace PRINENOR.Controls.Views
{
    /// <summary>
    /// Interaction logic for EOLToolWidget.xaml
    /// </summary>
    public partial class EOLToolWidget : WidgetControl
    {

        #region Private Members
        /// <summary>
        /// Gate for the per-row AutoSelect handlers: false while an INI load is pending or a header
        /// checkbox is bulk-setting AUTO_SELECT, so row events raised then return without
        /// recounting the header state; ListBox_ItemsLoaded and the header handlers set it back to
        /// true.
        /// </summary>
        bool _isDataGridLoaded = false;
        DeviceUI _device;
        /// <summary>
        /// Created once in the constructor and reassigned nowhere here, so every handler works on
        /// the same view model and its Uploaderobj.
        /// </summary>
        EOLTestingViewModel _viewModel;
        IDPIContainer _unityContainer;
        IEventAggregator _eventAggregator;
        IResourceProvider _resourceProvider;
        /// <summary>
        /// Kept after ImportCFG_Click closes the dialog so both export paths can copy its
        /// confirmation, item and position numbers into the exported object; it stays null until a
        /// CFG import has been opened at least once.
        /// </summary>
        ConfigurationFileSelection _cfgFileSelection;
        /// <summary>
        /// True while a search filter is active; it drives clearing the filter on a new INI import
        /// and keeps the filter header checkbox in sync when row selections change.
        /// </summary>
        bool _isSearchApplied = false;
        #endregion

        #region Constructor

        /// <summary>
        ///  Initialises new Instance
        /// </summary>
        /// <param name="unityContainer"></param>
        /// <param name="eventAggregator"></param>
        /// <param name="resourceProvider"></param>
        /// <param name="device"></param>
        /// <param name="controlDefinition"></param>
        /// <param name="deviceWorkArea"></param>
        public EOLToolWidget(IDPIContainer unityContainer, IEventAggregator eventAggregator, IResourceProvider resourceProvider, DeviceUI device, DPI.Common.ControlDefinition controlDefinition, DeviceWorkAreaView deviceWorkArea)
        {
            // InitializeComponent has to run first, because ApplyLabels writes into the named text
            // blocks and buttons it creates.
            this.InitializeComponent();
            _unityContainer = unityContainer;
            _eventAggregator = eventAggregator;
            _resourceProvider = resourceProvider;
            _device = device;
            // Labels are filled from the device's resource provider, not from the resourceProvider
            // argument, so they stay blank when the device or its provider is null.
            this.ApplyLabels();
            _viewModel = new EOLTestingViewModel(unityContainer, eventAggregator, resourceProvider, _device);
            
            if (_viewModel != null)
            {
                // Bindings initially resolve against the view model; ImportINI_Click later
                // replaces this with the loaded Uploaderobj.
                this.DataContext = _viewModel;
            }
        }
        #endregion
        #region Private Methods
        private void ApplyLabels()
        {
            // Both checks guard every GetString call below; with no device provider all labels
            // keep their XAML defaults.
            if ((_device != null) && (_device.ResourceProvider != null))
            {
                TxtBlk_DeviceType.Text = _device.ResourceProvider.GetString("res_DeviceTypeColon");
                TxtBlk_Revision.Text = _device.ResourceProvider.GetString("res_RevisionColon");
                TxtBlk_Date.Text = _device.ResourceProvider.GetString("res_DateColon");
                TxtBlk_Note.Text = _device.ResourceProvider.GetString("res_Note");
                BtnImportINI.Content= _device.ResourceProvider.GetString("res_ImportIni");
                BtnImportCFG.Content= _device.ResourceProvider.GetString("res_ImportConfig");
                BtnExportINI.Content= _device.ResourceProvider.GetString("res_ExportIni");
                BtnImportICON.Content = _device.ResourceProvider.GetString("res_ImportIcon");
                BtnExportICON.Content = _device.ResourceProvider.GetString("res_ExportIcon");
                // The resource key is passed exactly as written; it must match the key spelled
                // that way in the resource files.
                BtnReadFromActuator.Content = _device.ResourceProvider.GetString("res_ReadFromActautor");
                BtnFastReadFromActuator.Content = _device.ResourceProvider.GetString("res_FastRead");
                BtnWriteToActuator.Content = _device.ResourceProvider.GetString("res_WriteToActuator");
                BtnCustomFrameBuilder.Content = _device.ResourceProvider.GetString("res_CustomFrameBuilder");
                BtnAddObject.Content = _device.ResourceProvider.GetString("res_AddObject");
                Btn_Test.Content = _device.ResourceProvider.GetString("res_Test");
                BtnGenerateReport.Content = _device.ResourceProvider.GetString("res_GenerateReport");
            }
        }
        #endregion
        #region Events
        /// <summary>
        /// Fast read and full read call the same view model method and differ only in the third
        /// argument, true here and false in BtnReadFromActuator_Click.
        /// </summary>
        private void BtnFastReadFromActuator_Click(object sender, RoutedEventArgs e)
        {
            if (_viewModel != null)
            {
                _viewModel.ReadDataFromActuator(false, false, true);
            }
        }

        private void BtnReadFromActuator_Click(object sender, RoutedEventArgs e)
        {
            if (_viewModel != null)
            {
                _viewModel.ReadDataFromActuator(false,false,false);
            }
        }

        private void BtnWriteToActuator_Click(object sender, RoutedEventArgs e)
        {
            // Nothing is written unless a model has been loaded into Uploaderobj.
            if((_viewModel!=null) && (_viewModel.Uploaderobj!=null))
            {
                // When the model defines SET_DATETIME objects, a SetDateTime window is built
                // first, and the write starts only if it reports StartWriteOperation as true;
                // otherwise the write is skipped.
                if((_viewModel.Uploaderobj.SET_DATETIME!=null)&& (_viewModel.Uploaderobj.SET_DATETIME.OBJECT_LIST!=null) && (_viewModel.Uploaderobj.SET_DATETIME.OBJECT_LIST.Length>0))
                {
                    var setDateTime=new SetDateTime(_device, _viewModel, _unityContainer, _eventAggregator, _resourceProvider);
                    if (setDateTime.StartWriteOperation==true)
                    {
                        _viewModel.WriteDataToActuator();
                    }
                }
                else
                {
                    // Models without any SET_DATETIME objects are written straight away, with no
                    // date and time step.
                    _viewModel.WriteDataToActuator();
                }
            }
        }

        private void CustomFrameBuilder_Click(object sender, RoutedEventArgs e)
        {
            // The frame builder is opened modeless with Show, so the widget stays usable while it
            // is open and gets no result back here.
            CustomFrameBuilder customFrameBuilder = new CustomFrameBuilder(_device, _viewModel);
            customFrameBuilder.Show();
        }

        private void AddObject_Click(object sender, RoutedEventArgs e)
        {
            // Each string field starts empty except AUTO_SELECT and MULTI_PARAM, which start as
            // "False"; AUTO_SELECT has to be a parseable boolean because SetHeaderCheckBoxStatus
            // passes it to Convert.ToBoolean, which throws on an empty string.
            UPLOADERGROUPOBJECT newObject = new UPLOADERGROUPOBJECT()
            {
                NAME = string.Empty,
                TYPE = string.Empty,
                AUTO_SELECT = "False",
                MULTI_PARAM = "False",
                BITSIZE = string.Empty,
                RW = string.Empty,
                MASK = string.Empty,
                MIN = string.Empty,
                MAX = string.Empty,
                ENUM_LIST = string.Empty,
                DEFAULT_VALUE = string.Empty,
                BGCOLOR = string.Empty,
                SCALING_FACTOR = string.Empty,
                READ_CFG = string.Empty,
                ENG_UNIT = string.Empty,
                FAST_READ = string.Empty,
                SUBSET = string.Empty,
                NOTES = string.Empty,
                VALUE = string.Empty,
            };
            // The empty group name and false edit flag open the dialog in add mode; the dialog
            // fills newObject in place, so the same instance is then added to a group below.
            AddObject addObject = new AddObject(_device, string.Empty, newObject, _viewModel.Uploaderobj, false);
            addObject.ShowDialog();

            // The group name typed or chosen in the dialog's combo box decides where the object
            // goes; the match is case-insensitive, so "Sensors" and "sensors" land in the same
            // existing group.
            if (addObject.IsValid)
            {
                string groupName = addObject.CmbBx_GroupName.Text;
                // FirstOrDefault takes the first group whose NAME matches, and null means no group
                // has that name yet.
                var groupItem = _viewModel.Uploaderobj.GROUP_LIST.Where((item) => { return (item.NAME.Equals(groupName, StringComparison.InvariantCultureIgnoreCase)); }).FirstOrDefault();
                if (groupItem != null)
                {
                    //Existing group
                    groupItem.OBJECT_LIST.Add(newObject);
                }
                else
                {
                    //New group
                    _viewModel.Uploaderobj.GROUP_LIST.Add(new UPLOADERGROUP() { NAME = groupName, EXPANDED = "True", CONTINUOUS_OBJECTS = "False", OBJECT_LIST = new ObservableCollection<UPLOADERGROUPOBJECT>() { newObject } });
                }
                // Items.Refresh makes the list box regenerate its rows so the added object or new
                // group appears.
                ListBx_Group.Items.Refresh();
            }
        }
        private void ImportINI_Click(object sender, RoutedEventArgs e)
        {
            // filePath first holds the preferred directory and then the chosen file, so the
            // access-denied message names whichever was last set when the exception happened.
            string filePath = string.Empty;
            try
            {

                // Configure open file dialog box
                Microsoft.Win32.OpenFileDialog dlg = new Microsoft.Win32.OpenFileDialog();
                // The dialog is limited to .ini files, and its title comes from the device
                // resource provider.
                dlg.Title = _device.ResourceProvider.GetString("res_IniFileSelectMsg");
                dlg.Filter = "Ini File(*.ini) |*.ini";

                var preferenceSettingViewModel = new PreferenceSettingViewModel(_unityContainer, _eventAggregator, _resourceProvider);

                // The preferred INI directory is used only when the preference settings provide a
                // non-empty path; otherwise the dialog uses its default start folder.
                if ((preferenceSettingViewModel != null) && (preferenceSettingViewModel.DefaultFilePath != null) && (!string.IsNullOrEmpty(preferenceSettingViewModel.DefaultFilePath.DefaulINIFilePath)))
                {
                    filePath = dlg.InitialDirectory = preferenceSettingViewModel.DefaultFilePath.DefaulINIFilePath;
                }
                // Show open file dialog box
                if ((dlg.ShowDialog().Value) && (!string.IsNullOrEmpty(dlg.FileName)))
                {
                    // Row AutoSelect events are ignored from here until ListBox_ItemsLoaded runs
                    // after the new rows are generated.
                    _isDataGridLoaded = false;
                    filePath = dlg.FileName;
                    // The groups are shown only if Uploaderobj has a non-empty GROUP_LIST when
                    // this call returns, as the check on the next line reads it straight away.
                    _viewModel.CreateBGThreadReadINIFile(dlg.FileName);
                    if ((_viewModel.Uploaderobj != null) && (_viewModel.Uploaderobj.GROUP_LIST != null) && (_viewModel.Uploaderobj.GROUP_LIST.Count > 0))
                    {
                        // From here on, bindings resolve against the loaded model itself rather
                        // than the view model.
                        this.DataContext = _viewModel.Uploaderobj;

                        // Enable/Disable Commands button
                        BtnCommands.Visibility = (_viewModel.Uploaderobj != null && _viewModel.Uploaderobj.COMMANDS != null) ? Visibility.Visible : Visibility.Collapsed;


                        // The search inputs are cleared and their item sources replaced with the
                        // new model's ID, name and dataset background lists, so stale values from
                        // a previous file cannot be chosen.
                        CmbBx_ID.Text = string.Empty;
                        CmbBx_Name.Text = string.Empty;
                        CmbBx_DatasetBG.SelectedIndex = -1;
                        CmbBx_ID.ItemsSource = _viewModel.ObjectIDList;
                        CmbBx_Name.ItemsSource = _viewModel.ObjectNameList;
                        CmbBx_DatasetBG.ItemsSource = _viewModel.ObjectDatasetBgList;
                        // Queued at ContextIdle so it runs after pending layout and rendering
                        // work, once the list has its rows; only then is the header checkbox
                        // computed and the row AutoSelect gate reopened.
                        Dispatcher.BeginInvoke(DispatcherPriority.ContextIdle, new Action(ListBox_ItemsLoaded));

                        //If search is applied clear the search text
                        if (_isSearchApplied == true)
                        {
                            // Raising the Click event runs Btn_ClearSearch_Click, which resets the
                            // search inputs, button states and visibility flags left by an earlier
                            // search.
                            Btn_ClearSearch.RaiseEvent(new RoutedEventArgs(System.Windows.Controls.Primitives.ButtonBase.ClickEvent));
                        }

                        #region Set Baud Rate Button
                        //Set Baud Rate
                        if (((_device != null) && ((_device.Identity != null) && (_device.Identity.ConnectionType != "dpi.xters232.serial.bluetooth") && (_device.Identity.ContainsKey("BAUDRATE")))) && ((_viewModel.Uploaderobj.AUTO_BAUD_CHANGE != null) && (_viewModel.Uploaderobj.AUTO_BAUD_CHANGE.WRITE_OBJECT_LIST != null) && (_viewModel.Uploaderobj.AUTO_BAUD_CHANGE.WRITE_OBJECT_LIST.Count > 0)))
                        {
                            // The baud menu is built only for connections other than the bluetooth
                            // type that report BAUDRATE, and only when the model has
                            // AUTO_BAUD_CHANGE write objects; the first write object's enum values
                            // become the menu entries.
                            SetContextMenuForBaudRateBtn(_viewModel.Uploaderobj.AUTO_BAUD_CHANGE.WRITE_OBJECT_LIST[0]);
                            BtnSetBaudRate.IsEnabled = true;
                            // When the device's current baud rate differs from the preference
                            // setting, the preferred rate is applied at once.
                            if (!_device.Identity["BAUDRATE"].Equals(_viewModel.PreferenceSettingBaudRate))
                            {
                                _viewModel.SetBaudRate(true, false, _viewModel.PreferenceSettingBaudRate);
                                // The view model may hold a different device object after
                                // SetBaudRate, so the field is re-read before its BAUDRATE entry
                                // is shown.
                                this._device = _viewModel.Device;
                                if (_device != null && _device.Identity != null && _device.Identity.ContainsKey("BAUDRATE"))
                                {
                                    TxtBlk_BaudRateValue.Text = this._device.Identity["BAUDRATE"];
                                }
                                else
                                {
                                    TxtBlk_BaudRateValue.Text = string.Empty;
                                }
                            }

                        }
                        else
                        {
                            // Without the needed device identity or AUTO_BAUD_CHANGE data, the
                            // button stays disabled and no context menu is built.
                            BtnSetBaudRate.IsEnabled = false;
                        }
                        #endregion
                    }
                }
            }
            catch (UnauthorizedAccessException)
            {
                // The resource string is used as a format template, with the file or directory
                // path filled into its first placeholder.
                VAMessageBox.Show(_device.ResourceProvider, String.Format(_device.ResourceProvider.GetString("res_AccessDenied"), filePath), "res_ApplicationTitle", MessageIcon.ErrorIcon);
            }
            catch (Exception)
            {
                // Every other failure during the import, including one thrown while reading the
                // file, shows one generic load-failure message; nothing is logged here.
                VAMessageBox.Show(_device.ResourceProvider, "res_IniFileLoadFail", "res_ApplicationTitle", MessageIcon.ErrorIcon);
            }
        }


        private void ListBox_ItemsLoaded()
        {
            // Runs from the dispatcher queue set up in ImportINI_Click; when no groups are loaded,
            // _isDataGridLoaded stays false and row AutoSelect events keep being ignored.
            if (_viewModel != null && _viewModel.Uploaderobj != null && _viewModel.Uploaderobj.GROUP_LIST != null && _viewModel.Uploaderobj.GROUP_LIST.Count > 0)
            {
                SetHeaderCheckBoxStatus();
                _isDataGridLoaded = true;
            }

        }

        private void ImportCFG_Click(object sender, RoutedEventArgs e)
        {
            // A CFG import needs an already loaded model, because its fields are written into
            // Uploaderobj below.
            if ((_viewModel != null) && (_viewModel.Uploaderobj != null) && (_device != null))
            {
                // A new selection dialog is created on each import and stored in the field,
                // replacing the previous one that later exports read from.
                _cfgFileSelection = new ConfigurationFileSelection(_unityContainer, _eventAggregator, _resourceProvider, _device);
                _cfgFileSelection.ShowDialog();

                // An empty ConfigFilePath means the dialog was closed without a selection, and
                // Uploaderobj is left unchanged.
                if (!string.IsNullOrEmpty(_cfgFileSelection.ConfigFilePath))
                {
                    _viewModel.CreateBGThreadForCFG(_cfgFileSelection.ConfigFilePath);

                    // The confirmation number is the Year minus 2000 then a hyphen and the
                    // confirmation number, so 2000+7 gives "7-" followed by the number with no
                    // leading zero; an empty Year gives just "-" and the number, and a Year that
                    // is not an integer throws here.
                    _viewModel.Uploaderobj.CONFIRMATION_NO = ((!string.IsNullOrEmpty(_cfgFileSelection.Year)) ? Convert.ToString(Convert.ToInt32(_cfgFileSelection.Year) - 2000) : string.Empty) + "-" + _cfgFileSelection.ConfirmationNumber;
                    _viewModel.Uploaderobj.ITEMNUMBER = _cfgFileSelection.ItemNumber;
                    _viewModel.Uploaderobj.POSITION_NO = _cfgFileSelection.PositionNumber;
                    // Only the file name, without its directory, is stored on the model.
                    _viewModel.Uploaderobj.CFG_FILENAME = System.IO.Path.GetFileName(_cfgFileSelection.ConfigFilePath);
                }
            }
        }

        private void ExportINI_Click(object sender, RoutedEventArgs e)
        {
            if ((_viewModel != null) && (_viewModel.Uploaderobj != null))
            {
                try
                {
                    SaveFileDialog dlg = new SaveFileDialog();
                    // This view model instance is created but not read anywhere in the method.
                    var cFGFileSelectionViewModel = new CFGFileSelectionViewModel(_unityContainer, _eventAggregator, _resourceProvider);

                    dlg.InitialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.DesktopDirectory);
                    // The default name is DEVICE_TYPE, an underscore and the local time as
                    // day_month-abbreviation_year__hours_minutes_seconds with .ini appended; the
                    // invariant culture keeps month abbreviations in English whatever the user's
                    // locale.
                    dlg.FileName = _viewModel.Uploaderobj.DEVICE_TYPE + "_" + DateTime.Now.ToString("dd_MMM_yyyy__HH_mm_ss", CultureInfo.InvariantCulture) + ".ini";
                    dlg.DefaultExt = ".ini";
                    dlg.Filter = "Ini File(*.ini) |*.ini";

                    // Splitting on the invalid file-name characters and joining the pieces drops
                    // them, so a DEVICE_TYPE of "A/B" becomes "AB"; the regex then turns any
                    // remaining control characters from 0x01 to 0x1F into underscores.
                    dlg.FileName = Regex.Replace(string.Concat(dlg.FileName.Split(Path.GetInvalidFileNameChars())), "[\x01-\x1F]", "_");

                    if ((dlg.ShowDialog()).Value)
                    {
                        // The export changes the object returned by Clone(), not Uploaderobj
                        // directly, and a clone that is not an UPLOADER ends the export with a
                        // failure message.
                        var currentUploaderObject = _viewModel.Uploaderobj.Clone() as UPLOADER;

                        if (currentUploaderObject == null)
                        {
                            VAMessageBox.Show(_device.ResourceProvider, "res_ExportFailureMessage", "res_ApplicationTitle", MessageIcon.ErrorIcon);
                            return;
                        }

                       

                        // DATE is stamped at export time in a 12-hour clock with an AM/PM marker,
                        // also in the invariant culture.
                        currentUploaderObject.DATE = DateTime.Now.ToString("dd-MMM-yyyy hh:mm:ss tt", CultureInfo.InvariantCulture);
                        // Numbers from the last CFG selection overwrite the model's values; here
                        // the confirmation number is copied as entered, without the year prefix
                        // built in ImportCFG_Click.
                        if (_cfgFileSelection != null)
                        {
                            currentUploaderObject.CONFIRMATION_NO = _cfgFileSelection.ConfirmationNumber;
                            currentUploaderObject.ITEMNUMBER = _cfgFileSelection.ItemNumber;
                            currentUploaderObject.POSITION_NO = _cfgFileSelection.PositionNumber;
                        }

                        #region Enum Handling
                        // Enum objects hold a display value; before serializing, each is mapped
                        // back to the dictionary key whose value equals VALUE, or DEFAULT_VALUE
                        // when VALUE is empty.
                        if (currentUploaderObject.AUTO_BAUD_CHANGE != null && currentUploaderObject.AUTO_BAUD_CHANGE.WRITE_OBJECT_LIST != null)
                        {
                            foreach (var writeObject in currentUploaderObject.AUTO_BAUD_CHANGE.WRITE_OBJECT_LIST)
                            {
                                if (writeObject.EnumDictionary != null && writeObject.EnumDictionary.Count > 0)
                                {
                                    string valueToFind = string.Empty;
                                    if (string.IsNullOrEmpty(writeObject.VALUE))
                                    {
                                        valueToFind = writeObject.DEFAULT_VALUE;
                                    }
                                    else
                                    {
                                        valueToFind = writeObject.VALUE;
                                    }
                                    // FirstOrDefault on a dictionary yields a default key/value
                                    // pair when nothing matches, whose key converts to null or
                                    // empty, so the check below skips the object; with {1:"Open",
                                    // 2:"Close"} and VALUE "Close", the key "2" is passed on.
                                    var enumKey = Convert.ToString(writeObject.EnumDictionary.Where(item => item.Value.Equals(valueToFind)).FirstOrDefault().Key);
                                    if (!string.IsNullOrEmpty(enumKey))
                                    {
                                        writeObject.SetDefaultEnumValue(enumKey);
                                    }
                                }
                            }
                        }

                        // The same mapping runs over every object in every group; the comparison
                        // is case-sensitive, so "close" would not match "Close".
                        foreach (var group in currentUploaderObject.GROUP_LIST)
                        {
                            foreach (var item in group.OBJECT_LIST)
                            {
                                if (item.EnumDictionary != null && item.EnumDictionary.Count > 0)
                                {
                                    string valueToFind = string.Empty;
                                    if (string.IsNullOrEmpty(item.VALUE))
                                    {
                                        valueToFind = item.DEFAULT_VALUE;
                                    }
                                    else
                                    {
                                        valueToFind = item.VALUE;
                                    }
                                    var enumKey = Convert.ToString(item.EnumDictionary.Where(entry => entry.Value.Equals(valueToFind)).FirstOrDefault().Key);
                                    if (!string.IsNullOrEmpty(enumKey))
                                    {
                                        item.SetDefaultEnumValue(enumKey);
                                    }
                                }
                            }
                        }
                        #endregion

                        // The whole UPLOADER graph is written as XML to the chosen path;
                        // File.Create overwrites an existing file of that name.
                        XmlSerializer writer = new XmlSerializer(typeof(UPLOADER));
                        System.IO.FileStream file = System.IO.File.Create(dlg.FileName);

                        writer.Serialize(file, currentUploaderObject);
                        file.Close();
                        VAMessageBox.Show(_device.ResourceProvider, "res_ExportSuccessfullMessage", "res_ApplicationTitle", MessageIcon.InformationIcon);
                    }
                }
                catch (Exception ex)
                {
                    // The log entry names the assembly, declaring type and method, followed by the
                    // exception message, before the user sees the generic failure box.
                    Log.Error(Thread.CurrentThread.ManagedThreadId, Assembly.GetExecutingAssembly().GetName().Name + "." + MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, "Error while exporting the INI file. Error Message: " + ex.Message);
                    VAMessageBox.Show(_device.ResourceProvider, "res_ExportFailureMessage", "res_ApplicationTitle", MessageIcon.ErrorIcon);
                }
            }
        }

        /// <summary>
        /// Writes the same XML export to a given path without dialogs or message boxes and logs the
        /// outcome instead; unlike ExportINI_Click it maps only group objects, not AUTO_BAUD_CHANGE
        /// write objects, and stores the enum key straight into DEFAULT_VALUE instead of calling
        /// SetDefaultEnumValue.
        /// </summary>
        private void ExportINIFile(string filePath)
        {
            if ((_viewModel != null) && (_viewModel.Uploaderobj != null))
            {
                try
                {
                    // A clone that is not an UPLOADER is logged and the method returns without
                    // creating the file.
                    var currentUploaderObject = _viewModel.Uploaderobj.Clone() as UPLOADER;

                    if (currentUploaderObject == null)
                    {
                        Log.Error(Thread.CurrentThread.ManagedThreadId, Assembly.GetExecutingAssembly().GetName().Name + "." + MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, "Error while Clonning the INI object");
                        return;
                    }

                    currentUploaderObject.DATE = DateTime.Now.ToString("dd-MMM-yyyy hh:mm:ss tt", CultureInfo.InvariantCulture);
                    if (_cfgFileSelection != null)
                    {
                        currentUploaderObject.CONFIRMATION_NO = _cfgFileSelection.ConfirmationNumber;
                        currentUploaderObject.ITEMNUMBER = _cfgFileSelection.ItemNumber;
                        currentUploaderObject.POSITION_NO = _cfgFileSelection.PositionNumber;
                    }

                    #region Enum Handling

                    foreach (var group in currentUploaderObject.GROUP_LIST)
                    {
                        foreach (var item in group.OBJECT_LIST)
                        {
                            if (item.EnumDictionary != null && item.EnumDictionary.Count > 0)
                            {
                                string valueToFind = string.Empty;
                                if (string.IsNullOrEmpty(item.VALUE))
                                {
                                    valueToFind = item.DEFAULT_VALUE;
                                }
                                else
                                {
                                    valueToFind = item.VALUE;
                                }
                                // Same lookup as in ExportINI_Click: the key whose value equals
                                // VALUE, or DEFAULT_VALUE when VALUE is empty, and an unmatched
                                // value leaves DEFAULT_VALUE as it is.
                                var enumKey = Convert.ToString(item.EnumDictionary.Where(entry => entry.Value.Equals(valueToFind)).FirstOrDefault().Key);
                                if (!string.IsNullOrEmpty(enumKey))
                                {
                                    item.DEFAULT_VALUE = enumKey;
                                }
                            }
                        }
                    }
                    #endregion

                    XmlSerializer writer = new XmlSerializer(typeof(UPLOADER));
                    // Any failure while creating or writing the file is caught below and only
                    // logged, so the caller gets no error.
                    System.IO.FileStream file = System.IO.File.Create(filePath);

                    writer.Serialize(file, currentUploaderObject);
                    file.Close();
                    Log.Info(Thread.CurrentThread.ManagedThreadId, Assembly.GetExecutingAssembly().GetName().Name + "." + MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, "INI file Exported Successfully.");
                }
                catch (Exception ex)
                {
                    Log.Error(Thread.CurrentThread.ManagedThreadId, Assembly.GetExecutingAssembly().GetName().Name + "." + MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, "Error while exporting the INI file. Error Message: " + ex.Message);
                }
            }
        }

        private void Img_Edit_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // The clicked edit image carries its row's object as DataContext.
            var groupObject = ((Image)sender).DataContext as UPLOADERGROUPOBJECT;
            string groupName = string.Empty;
            // The owning group is found by matching both NAME and ID, and the first matching group
            // wins; if none matches, the dialog opens with an empty group name.
            foreach (var item in _viewModel.Uploaderobj.GROUP_LIST)
            {
                if (item.OBJECT_LIST.Where(obj => obj.NAME.Equals(groupObject.NAME) && obj.ID.Equals(groupObject.ID)).FirstOrDefault() != null)
                {
                    groupName = item.NAME;
                    break;
                }
            }
           


            //Open add object window in edit mode
            AddObject editObject = new AddObject(_device, groupName, groupObject, _viewModel.Uploaderobj, IsEditOperation: true);
            // The dialog edits groupObject in place, so its VALUE read below is the value after
            // editing.
            editObject.ShowDialog();

            // Only the object with ID -260 and name "Operator ID" is handled here, and only when
            // its edited VALUE differs from the stored operator ID, ignoring case.
            if (_viewModel != null && groupObject != null && groupObject.ID == -260 && groupObject.NAME.Equals("Operator ID") &&
                _viewModel.OperaterID != null && !_viewModel.OperaterID.Equals(groupObject.VALUE, StringComparison.InvariantCultureIgnoreCase))
            {
                //Save operator ID in pref settings file.
                PreferenceSettingViewModel preferenceSettingViewModel = new PreferenceSettingViewModel(_unityContainer, _eventAggregator, _resourceProvider);
                // The new operator ID is saved into every XTERS232 communication setting found in
                // the preferences.
                if ((preferenceSettingViewModel != null) && (preferenceSettingViewModel.Preference != null) && (preferenceSettingViewModel.Preference.CommunicationSetting != null) && (preferenceSettingViewModel.Preference.CommunicationSetting.XTERS232Settings != null) && (preferenceSettingViewModel.Preference.CommunicationSetting.XTERS232Settings.Count > 0))
                {
                    int successCount = 0;
                    foreach (var item in preferenceSettingViewModel.Preference.CommunicationSetting.XTERS232Settings)
                    {
                        if (item != null)
                        {
                            // The view model's operator ID is updated together with each setting,
                            // before and whatever the result of that setting's save.
                            item.OperatorID = _viewModel.OperaterID= groupObject.VALUE;
                            item.State = State.Updated;
                            if (preferenceSettingViewModel.PreferenceSettingModel.SaveXTERS232CommunicationSetting(item, string.Empty).StatusCode.IsGood())
                            {
                                successCount = successCount + 1;
                            }
                        }
                    }
                    // Success is reported only when every setting saved; with three settings and
                    // two good saves, the failure message is shown.
                    if ((successCount > 0) && (successCount == preferenceSettingViewModel.Preference.CommunicationSetting.XTERS232Settings.Count))
                    {
                        VAMessageBox.Show(_device.ResourceProvider, "res_OperatorDetailSavedSuccess", "res_ApplicationTitle", MessageIcon.InformationIcon);
                    }
                    else
                    {
                        VAMessageBox.Show(_device.ResourceProvider, "res_OperatorDetailSavedFailed", "res_ApplicationTitle", MessageIcon.ErrorIcon);
                    }
                }
            }
        }

        private void Btn_Test_Click(object sender, RoutedEventArgs e)
        {
            // The test window is modal and gets the device field as it stands now, which baud-rate
            // changes may have replaced.
            TestWindow testWindow = new TestWindow(_device);
            testWindow.ShowDialog();
        }

        private void BtnExportICON_Click(object sender, RoutedEventArgs e)
        {
            // The icon export runs only after the user answers Yes to the confirmation prompt.
            if (VAMessageBox.Show_YesNo(_device.ResourceProvider, "res_ExportConfirmationMessage", "res_ApplicationTitle", MessageIcon.QuestionIcon) == MessageBoxResult.Yes)
            {
                _viewModel.ExportIconFile(true);
            }
        }

        private void BtnCommands_Click(object sender, RoutedEventArgs e)
        {
            // The commands window opens only for models that define COMMANDS; ImportINI_Click
            // shows or hides the button on the same condition.
            if ((_viewModel != null) && (_viewModel.Uploaderobj != null) && (_viewModel.Uploaderobj.COMMANDS != null))
            {
                SendCommands sendCommand = new SendCommands(_device, _viewModel);
                sendCommand.ShowDialog();
            }
        }

        private void BtnGenerateReport_Click(object sender, RoutedEventArgs e)
        {
            if(_viewModel!=null)
            {
                // Report generation is left fully to the view model, with no check here that a
                // model is loaded.
                _viewModel.OpenExcelReport();
            }
        }

        /// <summary>
        /// Opens the edit window for the selected writable object
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void DataGrid_ObjectInfo_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            // Only a selected UPLOADERGROUPOBJECT opens the editor; double clicks on headers or
            // empty space select nothing and are ignored.
            DataGrid currentDataGrid = sender as DataGrid;

            if (currentDataGrid != null && currentDataGrid.SelectedValue != null && currentDataGrid.SelectedValue is UPLOADERGROUPOBJECT)
            {
                UPLOADERGROUPOBJECT groupObject = currentDataGrid.SelectedValue as UPLOADERGROUPOBJECT;
                // Objects whose RW is exactly "R" are not opened; every other RW value, including
                // an empty one, opens the editor.
                if (!groupObject.RW.Equals("R"))
                {
                    string groupName = string.Empty;
                    // Finds the owning group by NAME and ID just as Img_Edit_MouseLeftButtonDown
                    // does.
                    foreach (var item in _viewModel.Uploaderobj.GROUP_LIST)
                    {
                        if (item.OBJECT_LIST.Where(obj => obj.NAME.Equals(groupObject.NAME) && obj.ID.Equals(groupObject.ID)).FirstOrDefault() != null)
                        {
                            groupName = item.NAME;
                            break;
                        }
                    }
                    //Open add object window in edit mode
                    AddObject editObject = new AddObject(_device, groupName, groupObject, _viewModel.Uploaderobj, IsEditOperation: true);
                    editObject.ShowDialog();

                    // Same operator ID rule as the edit image handler: object ID -260 named
                    // "Operator ID", saved only when its value changed, ignoring case.
                    if (_viewModel != null && groupObject != null && groupObject.ID == -260 && groupObject.NAME.Equals("Operator ID") &&
                        _viewModel.OperaterID != null && !_viewModel.OperaterID.Equals(groupObject.VALUE, StringComparison.InvariantCultureIgnoreCase))
                    {
                        //Save operator ID in pref settings file.
                        PreferenceSettingViewModel preferenceSettingViewModel = new PreferenceSettingViewModel(_unityContainer, _eventAggregator, _resourceProvider);
                        if ((preferenceSettingViewModel != null) && (preferenceSettingViewModel.Preference != null) && (preferenceSettingViewModel.Preference.CommunicationSetting != null) && (preferenceSettingViewModel.Preference.CommunicationSetting.XTERS232Settings != null) && (preferenceSettingViewModel.Preference.CommunicationSetting.XTERS232Settings.Count > 0))
                        {
                            int successCount = 0;
                            foreach (var item in preferenceSettingViewModel.Preference.CommunicationSetting.XTERS232Settings)
                            {
                                if (item != null)
                                {
                                    // Each non-null setting gets the new ID and is marked Updated
                                    // so the save treats it as a changed record.
                                    item.OperatorID = _viewModel.OperaterID = groupObject.VALUE;
                                    item.State = State.Updated;
                                    if (preferenceSettingViewModel.PreferenceSettingModel.SaveXTERS232CommunicationSetting(item, string.Empty).StatusCode.IsGood())
                                    {
                                        successCount = successCount + 1;
                                    }
                                }
                            }
                            // As in the edit image handler, any failed save among the settings
                            // shows the failure message.
                            if ((successCount > 0) && (successCount == preferenceSettingViewModel.Preference.CommunicationSetting.XTERS232Settings.Count))
                            {
                                VAMessageBox.Show(_device.ResourceProvider, "res_OperatorDetailSavedSuccess", "res_ApplicationTitle", MessageIcon.InformationIcon);
                            }
                            else
                            {
                                VAMessageBox.Show(_device.ResourceProvider, "res_OperatorDetailSavedFailed", "res_ApplicationTitle", MessageIcon.ErrorIcon);
                            }
                        }
                    }
                }
            }
        }

        private void BtnImportICON_Click(object sender, RoutedEventArgs e)
        {
            if ((_viewModel != null) && (_viewModel.Uploaderobj != null))
            {
                // The icon import is left to the view model and needs an already loaded model.
                _viewModel.LoadConfiguration();
            }
        }

        private void Btn_ApplySearch_Click(object sender, RoutedEventArgs e)
        {
            // The ID and name come from the editable combo box text, so typed values that are not
            // in the lists are searched too; the dataset background comes from the selected value
            // only.
            string objID = CmbBx_ID.Text;
            string objName = CmbBx_Name.Text;
            string dataSetBg = Convert.ToString(CmbBx_DatasetBG.SelectedValue);
            // Reset first, so an attempt with all three inputs empty leaves the flag false and
            // changes no visibility or button state.
            _isSearchApplied = false;
            // Counts matching objects; it only decides whether the filter header checkbox is
            // enabled.
            int successfullSearchCount = 0;


            if ((_viewModel != null) && (_viewModel.Uploaderobj != null))
            {
                // The branches go from most to fewest filled inputs, and the first whose inputs
                // are all non-empty is used, so each search applies every filled criterion
                // together.
                if (!string.IsNullOrEmpty(objID) && !string.IsNullOrEmpty(objName) && (!string.IsNullOrEmpty(dataSetBg)))
                {
                    foreach (var groupItemList in _viewModel.Uploaderobj.GROUP_LIST)
                    {
                        foreach (var objItemList in groupItemList.OBJECT_LIST)
                        {
                            // ID matches the whole string form of the number, so "12" matches 12
                            // but not 120; NAME uses a case-sensitive substring, so "Temp" matches
                            // "Temperature" but not "temperature"; BGCOLOR is a whole-string,
                            // case-insensitive match.
                            if (Convert.ToString(objItemList.ID).Equals(objID) && objItemList.NAME.Contains(objName) && objItemList.BGCOLOR.Equals(dataSetBg, StringComparison.InvariantCultureIgnoreCase))
                            {
                                objItemList.IsVissible = true;
                                successfullSearchCount++;
                            }
                            else
                            {
                                objItemList.IsVissible = false;
                            }
                        }
                        // A group stays shown only if at least one of its objects matched; groups
                        // with no match are hidden entirely.
                        if (groupItemList.OBJECT_LIST.Count(item => item.IsVissible) == 0)
                        {
                            groupItemList.IsGroupVisible = false;
                        }
                        else
                        {
                            groupItemList.IsGroupVisible = true;
                        }
                    }
                    _isSearchApplied = true;
                }
                else if (!string.IsNullOrEmpty(objID) && !string.IsNullOrEmpty(dataSetBg))
                {
                    // ID and background filter; the name input is empty.
                    foreach (var groupItemList in _viewModel.Uploaderobj.GROUP_LIST)
                    {
                        foreach (var objItemList in groupItemList.OBJECT_LIST)
                        {
                            if (Convert.ToString(objItemList.ID).Equals(objID) && objItemList.BGCOLOR.Equals(dataSetBg, StringComparison.InvariantCultureIgnoreCase))
                            {
                                objItemList.IsVissible = true;
                                successfullSearchCount++;
                            }
                            else
                            {
                                objItemList.IsVissible = false;
                            }
                        }
                        if (groupItemList.OBJECT_LIST.Count(item => item.IsVissible) == 0)
                        {
                            groupItemList.IsGroupVisible = false;
                        }
                        else
                        {
                            groupItemList.IsGroupVisible = true;
                        }
                    }
                    _isSearchApplied = true;
                }
                else if (!string.IsNullOrEmpty(objName) && !string.IsNullOrEmpty(dataSetBg))
                {
                    // Name and background filter; the ID input is empty.
                    foreach (var groupItemList in _viewModel.Uploaderobj.GROUP_LIST)
                    {
                        foreach (var objItemList in groupItemList.OBJECT_LIST)
                        {
                            if (objItemList.NAME.Contains(objName) && objItemList.BGCOLOR.Equals(dataSetBg, StringComparison.InvariantCultureIgnoreCase))
                            {
                                objItemList.IsVissible = true;
                                successfullSearchCount++;
                            }
                            else
                            {
                                objItemList.IsVissible = false;
                            }
                        }
                        if (groupItemList.OBJECT_LIST.Count(item => item.IsVissible) == 0)
                        {
                            groupItemList.IsGroupVisible = false;
                        }
                        else
                        {
                            groupItemList.IsGroupVisible = true;
                        }
                    }
                    _isSearchApplied = true;
                }
                else if (!string.IsNullOrEmpty(objID) && !string.IsNullOrEmpty(objName))
                {
                    // ID and name filter; no background is selected.
                    foreach (var groupItemList in _viewModel.Uploaderobj.GROUP_LIST)
                    {
                        foreach (var objItemList in groupItemList.OBJECT_LIST)
                        {
                            if (Convert.ToString(objItemList.ID).Equals(objID) && objItemList.NAME.Contains(objName))
                            {
                                objItemList.IsVissible = true;
                                successfullSearchCount++;
                            }
                            else
                            {
                                objItemList.IsVissible = false;
                            }
                        }
                        if (groupItemList.OBJECT_LIST.Count(item => item.IsVissible) == 0)
                        {
                            groupItemList.IsGroupVisible = false;
                        }
                        else
                        {
                            groupItemList.IsGroupVisible = true;
                        }
                    }
                    _isSearchApplied = true;
                }
                else if (!string.IsNullOrEmpty(objID))
                {
                    // ID only: the exact whole-string comparison of the number's text.
                    foreach (var groupItemList in _viewModel.Uploaderobj.GROUP_LIST)
                    {
                        foreach (var objItemList in groupItemList.OBJECT_LIST)
                        {
                            if (Convert.ToString(objItemList.ID).Equals(objID))
                            {
                                objItemList.IsVissible = true;
                                successfullSearchCount++;
                            }
                            else
                            {
                                objItemList.IsVissible = false;
                            }
                        }
                        if (groupItemList.OBJECT_LIST.Count(item => item.IsVissible) == 0)
                        {
                            groupItemList.IsGroupVisible = false;
                        }
                        else
                        {
                            groupItemList.IsGroupVisible = true;
                        }
                    }
                    _isSearchApplied = true;
                }
                else if (!string.IsNullOrEmpty(objName))
                {
                    // Name only: a case-sensitive substring match.
                    foreach (var groupItemList in _viewModel.Uploaderobj.GROUP_LIST)
                    {
                        foreach (var objItemList in groupItemList.OBJECT_LIST)
                        {
                            if (objItemList.NAME.Contains(objName))
                            {
                                objItemList.IsVissible = true;
                                successfullSearchCount++;
                            }
                            else
                            {
                                objItemList.IsVissible = false;
                            }
                        }
                        if (groupItemList.OBJECT_LIST.Count(item => item.IsVissible) == 0)
                        {
                            groupItemList.IsGroupVisible = false;
                        }
                        else
                        {
                            groupItemList.IsGroupVisible = true;
                        }
                    }
                    _isSearchApplied = true;
                }
                else if (!string.IsNullOrEmpty(dataSetBg))
                {
                    // Background only: a whole-string match, ignoring case.
                    foreach (var groupItemList in _viewModel.Uploaderobj.GROUP_LIST)
                    {
                        foreach (var objItemList in groupItemList.OBJECT_LIST)
                        {
                            if (objItemList.BGCOLOR.Equals(dataSetBg, StringComparison.InvariantCultureIgnoreCase))
                            {
                                objItemList.IsVissible = true;
                                successfullSearchCount++;
                            }
                            else
                            {
                                objItemList.IsVissible = false;
                            }
                        }
                        if (groupItemList.OBJECT_LIST.Count(item => item.IsVissible) == 0)
                        {
                            groupItemList.IsGroupVisible = false;
                        }
                        else
                        {
                            groupItemList.IsGroupVisible = true;
                        }
                    }
                    _isSearchApplied = true;
                }
            }

            //reset filter checkbox if search success
            if (_isSearchApplied == true)
            {
                // While a filter is active, file, device and add actions are disabled;
                // Btn_ClearSearch_Click turns them back on.
                BtnImportCFG.IsEnabled = false;
                BtnExportINI.IsEnabled = false;
                BtnExportICON.IsEnabled = false;
                BtnImportICON.IsEnabled = false;
                BtnReadFromActuator.IsEnabled = false;
                BtnFastReadFromActuator.IsEnabled = false;
                BtnWriteToActuator.IsEnabled = false;
                BtnAddObject.IsEnabled = false;
                // The filter header checkbox is shown in every case but can be used only when
                // something matched.
                ChkBxFilter_Header.IsEnabled = (successfullSearchCount > 0);
                ChkBxFilter_Header.Visibility = Visibility.Visible;
                // This also re-attaches the filter header handlers that Btn_ClearSearch_Click
                // detaches.
                SetFilterHeaderCheckBoxStatus();
            }
        }

        private void Btn_ClearSearch_Click(object sender, RoutedEventArgs e)
        {
            CmbBx_ID.Text = string.Empty;
            CmbBx_Name.Text = string.Empty;
            // SelectedIndex -1 clears the background selection so the next search reads it as
            // empty.
            CmbBx_DatasetBG.SelectedIndex = -1;
            BtnImportCFG.IsEnabled = true;
            BtnExportINI.IsEnabled = true;
            BtnExportICON.IsEnabled = true;
            BtnImportICON.IsEnabled = true;
            BtnReadFromActuator.IsEnabled = true;
            BtnFastReadFromActuator.IsEnabled = true;
            BtnWriteToActuator.IsEnabled = true;
            BtnAddObject.IsEnabled = true;
            // Clearing the flag stops the row AutoSelect handlers from updating the filter header
            // checkbox.
            _isSearchApplied = false;

            if ((_viewModel != null) && (_viewModel.Uploaderobj != null))
            {
                // Every object and group is made visible again, whatever the previous search
                // matched.
                foreach (var groupItemList in _viewModel.Uploaderobj.GROUP_LIST)
                {
                    foreach (var objItemList in groupItemList.OBJECT_LIST)
                    {
                        objItemList.IsVissible = true;
                    }
                    groupItemList.IsGroupVisible = true;
                }
                ChkBxFilter_Header.Visibility = Visibility.Hidden;
                // The handlers are detached before unchecking, so setting IsChecked to false does
                // not deselect the objects; SetFilterHeaderCheckBoxStatus attaches them again
                // after the next search.
                ChkBxFilter_Header.Checked -= ChkBxFilter_Header_Checked;
                ChkBxFilter_Header.Unchecked -= ChkBxFilter_Header_Unchecked;
                ChkBxFilter_Header.IsChecked = false;
            }
        }

        /// <summary>
        /// Auto Select ckeckbox check
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ChkBx_AutoSelect_Checked(object sender, RoutedEventArgs e)
        {
            // Ignored while rows are loading or a header handler is bulk-setting AUTO_SELECT; this
            // stops repeated recounts and stops a group-wide change from running again for every
            // row.
            if (_isDataGridLoaded)
            {
                if (sender is CheckBox auto_chkbx)
                {
                    // For a group whose CONTINUOUS_OBJECTS is exactly "True", checking one row
                    // selects every object in that group; the row checkbox's Tag has to hold the
                    // group for this to apply.
                    if ((auto_chkbx.Tag is UPLOADERGROUP group) && (group != null) && (group.CONTINUOUS_OBJECTS.Equals(bool.TrueString)))
                    {
                        foreach (var item in group.OBJECT_LIST)
                        {
                            // Only objects still "False" are changed; the comparison is
                            // case-sensitive, so a value such as "false" is left as it is.
                            if (item.AUTO_SELECT.Equals(bool.FalseString))
                            {
                                item.AUTO_SELECT = bool.TrueString;
                            }
                        }
                    }
                }
                // The main header is recounted after every row change, and the filter header too
                // while a search is active.
                SetHeaderCheckBoxStatus();
                if (_isSearchApplied)
                {
                    SetFilterHeaderCheckBoxStatus();
                }
            }
        }

        /// <summary>
        /// Auto Select ckeckbox uncheck
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ChkBx_AutoSelect_Unchecked(object sender, RoutedEventArgs e)
        {
            if (_isDataGridLoaded)
            {
                if (sender is CheckBox auto_chkbx)
                {
                    // Mirror of the checked case: unchecking one row in a group marked as
                    // continuous deselects every object in it.
                    if ((auto_chkbx.Tag is UPLOADERGROUP group) && (group != null) && (group.CONTINUOUS_OBJECTS.Equals(bool.TrueString)))
                    {
                        foreach (var item in group.OBJECT_LIST)
                        {
                            if (item.AUTO_SELECT.Equals(bool.TrueString))
                            {
                                item.AUTO_SELECT = bool.FalseString;
                            }
                        }
                    }
                }
                SetHeaderCheckBoxStatus();
                if (_isSearchApplied)
                {
                    SetFilterHeaderCheckBoxStatus();
                }
            }
        }

        private void ChkBx_Header_Checked(object sender, RoutedEventArgs e)
        {
            if ((_viewModel != null) && (_viewModel.Uploaderobj != null))
            {
                // The gate is closed during the loop so row events raised by these changes do not
                // recount the header or cascade through groups, then it is reopened.
                _isDataGridLoaded = false;
                foreach (var groupitem in _viewModel.Uploaderobj.GROUP_LIST)
                {
                    if (groupitem.OBJECT_LIST != null)
                    {

                        foreach (var objectItem in groupitem.OBJECT_LIST)
                        {
                            // Selects every object in every group, including objects hidden by an
                            // active search.
                            objectItem.AUTO_SELECT = "True";
                        }
                    }
                }
                _isDataGridLoaded = true;
            }
        }

        private void ChkBx_Header_Unchecked(object sender, RoutedEventArgs e)
        {
            if ((_viewModel != null) && (_viewModel.Uploaderobj != null))
            {
                _isDataGridLoaded = false;
                foreach (var groupitem in _viewModel.Uploaderobj.GROUP_LIST)
                {
                    if (groupitem.OBJECT_LIST != null)
                    {

                        foreach (var objectItem in groupitem.OBJECT_LIST)
                        {
                            // Deselects every object in every group, hidden ones included.
                            objectItem.AUTO_SELECT = "False";
                        }
                    }
                }
                _isDataGridLoaded = true;
            }
        }
        /// <summary>
        /// Sets the three-state header checkbox from all objects: none selected gives false, all
        /// selected gives true, anything else gives null (the indeterminate state), so 1 of 3
        /// selected shows indeterminate.
        /// </summary>
        private void SetHeaderCheckBoxStatus()
        {
            int total = 0;
            int checkCount = 0;

            foreach (var groupitem in _viewModel.Uploaderobj.GROUP_LIST)
            {
                if (groupitem.OBJECT_LIST != null)
                {
                    total = total + groupitem.OBJECT_LIST.Count;
                    // Convert.ToBoolean accepts "True" or "False" in any case; any other non-null
                    // text in AUTO_SELECT throws a FormatException.
                    checkCount = checkCount + ((groupitem.OBJECT_LIST.Where(obj => Convert.ToBoolean(obj.AUTO_SELECT)).Count()));
                }
            }

            //Remove events for avoiding infinity loop. Set header chekbox  status and again add events.
            ChkBx_Header.Checked -= ChkBx_Header_Checked;
            // With both handlers detached, setting IsChecked here cannot start a bulk select or
            // deselect of every object.
            ChkBx_Header.Unchecked -= ChkBx_Header_Unchecked;
            //Set header ChekBox Status
            if (checkCount == 0)
            {
                ChkBx_Header.IsChecked = false;
            }
            else if (checkCount == total)
            {
                ChkBx_Header.IsChecked = true;
            }
            else
            {
                // A null IsChecked shows the indeterminate state; with no objects at all, both
                // counts are 0 and the first branch shows unchecked.
                ChkBx_Header.IsChecked = null;
            }
            ChkBx_Header.Checked += ChkBx_Header_Checked;
            ChkBx_Header.Unchecked += ChkBx_Header_Unchecked;
        }

        private void CmbBx_ID_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            // Opening the drop-down while the user types lets the combo box show its matching
            // entries as the text is entered.
            CmbBx_ID.IsDropDownOpen = true;
        }

        private void CmbBx_Name_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            CmbBx_Name.IsDropDownOpen = true;
        }

        private void CmbBx_DatasetBG_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            CmbBx_DatasetBG.IsDropDownOpen = true;
        }

        private void ChkBxFilter_Header_Checked(object sender, RoutedEventArgs e)
        {
            if ((_viewModel != null) && (_viewModel.Uploaderobj != null))
            {
                _isDataGridLoaded = false;
                // Changes only objects that are visible and in visible groups, so objects hidden
                // by the current search keep their selection.
                foreach (var groupitem in _viewModel.Uploaderobj.GROUP_LIST.Where(groupItemList => groupItemList.IsGroupVisible))
                {
                    // Only visible objects still "False", ignoring case, are changed to "True".
                    foreach (var objectItem in groupitem.OBJECT_LIST.Where(obj => obj.IsVissible && obj.AUTO_SELECT.Equals(bool.FalseString, StringComparison.InvariantCultureIgnoreCase)))
                    {
                        objectItem.AUTO_SELECT = "True";
                    }
                }
                _isDataGridLoaded = true;
            }
        }

        private void ChkBxFilter_Header_Unchecked(object sender, RoutedEventArgs e)
        {
            if ((_viewModel != null) && (_viewModel.Uploaderobj != null))
            {
                _isDataGridLoaded = false;
                foreach (var groupitem in _viewModel.Uploaderobj.GROUP_LIST.Where(groupItemList => groupItemList.IsGroupVisible))
                {
                    // Only visible objects that are "True", ignoring case, are changed to "False".
                    foreach (var objectItem in groupitem.OBJECT_LIST.Where(obj => obj.IsVissible && obj.AUTO_SELECT.Equals(bool.TrueString, StringComparison.InvariantCultureIgnoreCase)))
                    {
                        objectItem.AUTO_SELECT = "False";
                    }
                }
                _isDataGridLoaded = true;
            }
        }

        /// <summary>
        /// Same three-state rule as SetHeaderCheckBoxStatus, counting only visible objects in
        /// visible groups: 4 visible with all 4 selected gives true, and no visible objects gives
        /// false.
        /// </summary>
        private void SetFilterHeaderCheckBoxStatus()
        {
            int total = 0;
            int checkCount = 0;

            foreach (var groupitem in _viewModel.Uploaderobj.GROUP_LIST.Where(groupItemList => groupItemList.IsGroupVisible))
            {
                if (groupitem.OBJECT_LIST != null)
                {
                    total = total + groupitem.OBJECT_LIST.Where(obj => obj.IsVissible).Count();
                    checkCount = checkCount + groupitem.OBJECT_LIST.Where(obj => obj.IsVissible && obj.AUTO_SELECT.Equals(bool.TrueString, StringComparison.InvariantCultureIgnoreCase)).Count();
                }
            }

            //Remove events for avoiding infinity loop. Set header chekbox  status and again add events.
            ChkBxFilter_Header.Checked -= ChkBxFilter_Header_Checked;
            // Detached for the same reason as in SetHeaderCheckBoxStatus, and always attached
            // again at the end of this method.
            ChkBxFilter_Header.Unchecked -= ChkBxFilter_Header_Unchecked;
            //Set header ChekBox Status
            if (checkCount == 0)
            {
                ChkBxFilter_Header.IsChecked = false;
            }
            else if (checkCount == total)
            {
                ChkBxFilter_Header.IsChecked = true;
            }
            else
            {
                ChkBxFilter_Header.IsChecked = null;
            }
            ChkBxFilter_Header.Checked += ChkBxFilter_Header_Checked;
            ChkBxFilter_Header.Unchecked += ChkBxFilter_Header_Unchecked;
        }

        #endregion

        #region Baud Rate
        private void WidgetControl_Loaded(object sender, RoutedEventArgs e)
        {
            // The current rate is shown only when the device identity reports a BAUDRATE entry;
            // otherwise the text keeps its XAML value.
            if ((_device != null) && ((_device.Identity!=null)&& (_device.Identity.ContainsKey("BAUDRATE"))))
            {
                TxtBlk_BaudRateValue.Text = this._device.Identity["BAUDRATE"];
            }
        }

        private void BtnSetBaudRate_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // The menu is placed against the whole widget; any exception while opening it,
                // such as a menu that was never built, is logged and not rethrown.
                BtnSetBaudRate.ContextMenu.PlacementTarget = this;
                BtnSetBaudRate.ContextMenu.IsOpen = true;
            }
            catch (Exception ex)
            {
                // The log text is passed exactly as written and does not name this button.
                Log.ErrorException(Thread.CurrentThread.ManagedThreadId, Assembly.GetExecutingAssembly().GetName().Name + "." + MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, "Exception occurred after clicking on Start Diagnostics Button.", ex);
            }
        }

        /// <summary>
        /// Replaces any previous menu with one item per enum display value of the given write
        /// object plus a final automatic item, all sharing one click handler.
        /// </summary>
        private void SetContextMenuForBaudRateBtn(UPLOADERGROUPOBJECT baudRateWriteObject)
        {
            this.BtnSetBaudRate.ContextMenu = new ContextMenu();
            foreach (var item in baudRateWriteObject.EnumDictionary)
            {
                MenuItem newMenuItem = new MenuItem();
                newMenuItem.Header = item.Value;
                newMenuItem.Click += SetBaudRateMenu_Click;
                this.BtnSetBaudRate.ContextMenu.Items.Add(newMenuItem);
            }
            MenuItem autoMenuItem = new MenuItem();
            // The automatic entry's header is the localized string that SetBaudRateMenu_Click
            // compares against to detect it.
            autoMenuItem.Header = _device.ResourceProvider.GetString("res_AutoBaudRate");
            autoMenuItem.Click += SetBaudRateMenu_Click;
            this.BtnSetBaudRate.ContextMenu.Items.Add(autoMenuItem);
        }

        private void SetBaudRateMenu_Click(object sender, RoutedEventArgs e)
        {
            if ((_viewModel != null) && (_viewModel.Uploaderobj != null) && (_viewModel.Uploaderobj.AUTO_BAUD_CHANGE != null))
            {
                MenuItem menuItem = sender as MenuItem;
                if (menuItem != null && !string.IsNullOrEmpty(Convert.ToString(menuItem.Header)))
                {
                    // Selection is decided by header text: the localized automatic label asks for
                    // automatic baud detection with an empty rate, and any other header is passed
                    // on as the rate value.
                    if (menuItem.Header.Equals(_device.ResourceProvider.GetString("res_AutoBaudRate")))
                    {
                        _viewModel.SetBaudRate(false, true, "");
                    }
                    else
                    {
                        _viewModel.SetBaudRate(false, false, Convert.ToString(menuItem.Header));
                    }
                    // As after the preference-driven change in ImportINI_Click, the device is
                    // re-read from the view model and the shown rate is refreshed or cleared when
                    // BAUDRATE is missing.
                    this._device = _viewModel.Device;
                    if (_device != null && _device.Identity != null && _device.Identity.ContainsKey("BAUDRATE"))
                    {
                        TxtBlk_BaudRateValue.Text = this._device.Identity["BAUDRATE"];
                    }
                    else
                    {
                        TxtBlk_BaudRateValue.Text = string.Empty;
                    }
                }
            }
        }
        #endregion
    }
}
