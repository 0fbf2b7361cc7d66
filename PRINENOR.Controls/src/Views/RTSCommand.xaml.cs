/*
 * Code-behind for a dialog that runs one of several actuator commands, picked by the view name
 * given to the constructor: backup and restore, time zone, daylight saving, teach-in, MCU reset,
 * smart code, password change, or setting the date and time. The constructor creates an
 * RTSCommandViewModel and fills the option lists in AddComboBoxItems. It then sets localized
 * texts, sizes and visibility in ApplyLabelAndControlWidth, which relies on the visibility the
 * first step chose. On load, device reads compared against USER_LEVEL decide which controls the
 * user may see. Button handlers turn the selections into numeric or text values for the view
 * model, and several of them set and clear the device's IsDataMonitoring flag around the device
 * communication.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Markup;
using Microsoft.Practices.Composite.Events;
using PRINENOR.Controls.ViewModels;
using DPI;
using DPI.Common;
using DPI.Data;
using DPI.Network;
using DPI.UI;
using ItemCollection = DPI.Data.ItemCollection;

namespace PRINENOR.Controls.Views
{
    /// <summary>
    /// Interaction logic for RTSCommand.xaml
    /// </summary>
    public partial class RTSCommand : VAWindowControl, IComponentConnector
    {
        #region Declarations
        /// <summary>
        /// Device that supplies USER_LEVEL through its DataSource connection properties, answers
        /// the Read calls on load and carries the IsDataMonitoring flag; the load handler and the
        /// date-time handler check it for null before use.
        /// </summary>
        private DeviceUI _Device;
        private RTSCommandViewModel _ViewModel;
        /// <summary>
        /// Time zone offset read from VA_TimeZone on load; it is applied with AddMinutes, so it
        /// holds minutes, and ComputeDaylightSavingTime compares it with
        /// BaseUtcOffset.TotalMinutes.
        /// </summary>
        private double _UtcOffset;
        /// <summary>
        /// Daylight saving mode read from VA_DaylightSavingTime: 1 always adds an hour, 2 asks a
        /// matching system time zone, and any other value adds nothing.
        /// </summary>
        private int _DaylightSavingOption;
        /// <summary>
        /// Actuator clock after the zone offset and daylight hour are added, as shown in
        /// TxtBlk_ActuatorClock.
        /// </summary>
        private DateTime _ActuatorCurrentDateTime;
        #endregion

        #region Public Properties
        /// <summary>
        /// Plain accessor over _ViewModel; Dispose sets it to null, after which the teach-in and
        /// stop handlers, which check it, do nothing.
        /// </summary>
        public RTSCommandViewModel ViewModel
        {
            get
            {
                return _ViewModel;
            }
            set
            {
                _ViewModel = value;
            }
        }
        #endregion

        #region Initialize Members
        /// <summary>
        /// Command name given to the constructor; the load handler branches on this field, while
        /// the send handler branches on the same value copied into ViewModel.WidgetName.
        /// </summary>
        private string ViewName = string.Empty;
        #endregion

        #region Constructor
        /// <summary>
        /// Builds the dialog for one command; viewName must equal one of the case labels in
        /// AddComboBoxItems and ApplyLabelAndControlWidth for any command-specific content to
        /// appear.
        /// </summary>
        public RTSCommand(IDPIContainer unityContainer, IEventAggregator eventAggregator, DeviceUI device, string viewName)
        {
            // Must run first, because every line below touches controls that InitializeComponent
            // creates from the XAML.
            InitializeComponent();

            _Device = device;
            ViewName = viewName;
            // The help button gets a parameter built from the view name, so Timezone yields
            // TimezoneHelp.
            btnHelp.CommandParameter = viewName + "Help";

            ViewModel = new RTSCommandViewModel(unityContainer, eventAggregator, device);
            if (ViewModel == null)
            {
                Log.Error(
                  Thread.CurrentThread.ManagedThreadId,
                   Assembly.GetExecutingAssembly().GetName().Name + "." + MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name
                   , "BusInformation::" + "Constructor : Failed to fetch Business Logic.");
                return;
            }
            DataContext = ViewModel;

            // The view model closes this window by raising Close; Dispose removes this
            // subscription again.
            ViewModel.Close += OnClose;

            ViewModel.WidgetName = viewName;
            ShowInTaskbar = false;

            // Order matters: AddComboBoxItems may collapse GrpBx_Restore and fills the time zone
            // lists. ApplyLabelAndControlWidth then sizes the backup-and-restore frame from that
            // collapsed state and preselects the local zone in those filled lists.
            AddComboBoxItems(viewName);
            ApplyLabelAndControlWidth(viewName);
        }

        /// <summary>
        /// On explicit disposal, detaches OnClose before disposing the view model and dropping the
        /// reference, then clears this control's resources; the base Dispose runs in both cases.
        /// </summary>
        protected override void Dispose(bool isDisposable)
        {
            if (isDisposable)
            {
                if (this.ViewModel != null)
                {
                    this.ViewModel.Close -= OnClose;
                    this.ViewModel.Dispose();
                    this.ViewModel = null;
                }
                Resources.Clear();
            }
            base.Dispose(isDisposable);
        }

        #endregion

        #region Private Methods
        /// <summary>
        /// Sets the localized close and help captions, then the title, labels, sizes and visibility
        /// for the named command; a name that matches no case gets only the two button captions.
        /// </summary>
        public void ApplyLabelAndControlWidth(string viewName)
        {
            //Button
            btnClose.Content = ViewModel.ResourceProvider.GetString("res_Close");
            btnHelp.Content = ViewModel.ResourceProvider.GetString("res_Help");

            switch (viewName)
            {
                case "BackupAndRestore":
                    this.Title = ViewModel.ResourceProvider.GetString("res_BackupAndRestore");
                    TxtBlk_CurrentUserLevel.Text = ViewModel.ResourceProvider.GetString("res_CurrentUserLevelColon");
                    // USER_LEVEL is shown only when the device, its data source and the key all
                    // exist; otherwise the text block keeps its XAML content.
                    if (_Device != null && _Device.DataSource != null && _Device.DataSource.ConnectionProperties.ContainsKey("USER_LEVEL"))
                    {
                        this.TxtBlk_CurrentUser.Text = _Device.DataSource.ConnectionProperties["USER_LEVEL"];
                    }
                    GrpBx_Backup.Header = ViewModel.ResourceProvider.GetString("res_BackUp");
                    Btn_Backup.Content = ViewModel.ResourceProvider.GetString("res_BackUp");
                    TxtBlk_BackupType.Text = ViewModel.ResourceProvider.GetString("res_Type");
                    TxtBlk_ParameterLabel.Text = ViewModel.ResourceProvider.GetString("res_Parameters");
                    TxtBlk_RestoreTypeLabel.Text = ViewModel.ResourceProvider.GetString("res_Type");
                    TxtBlk_RestoreFor.Text = ViewModel.ResourceProvider.GetString("res_For");
                    Btn_Restore.Content = ViewModel.ResourceProvider.GetString("res_Restore");
                    // AddComboBoxItems collapsed GrpBx_Restore when there are no restore types, so
                    // the frame is then only 150 high for the backup part; with restore shown it
                    // becomes 420 by 550.
                    if (GrpBx_Restore.Visibility == Visibility.Visible)
                    {
                        this.Grd_Header.Height = 420;
                        this.Grd_Header.Width = 550;
                    }
                    else
                    {
                        this.Grd_Header.Height = 150;
                    }
                    // Only the backup-and-restore border shows; the generic command border and the
                    // clock border are collapsed.
                    Brd_BackupAndRestore.Visibility = Visibility.Visible;
                    Brd_OtherCommands.Visibility = Visibility.Collapsed;
                    Brd_SyncronizeClock.Visibility = Visibility.Collapsed;
                    break;

                case "Timezone":
                    this.Title = ViewModel.ResourceProvider.GetString("res_TimeZone");
                    TxtBlk_Label.Text = ViewModel.ResourceProvider.GetString("res_TimezoneLabel");
                    Btn_SendCommand.Content = ViewModel.ResourceProvider.GetString("res_Set");
                    Cmb_Options.Width = 380;
                    TimeZoneInfo localTimeZone = TimeZoneInfo.Local;
                    // Preselects the PC's own zone by display name; this finds an entry because
                    // AddComboBoxItems filled the list from the same GetSystemTimeZones display
                    // names, and leaves no selection if none matches.
                    Cmb_Options.SelectedItem = localTimeZone.DisplayName;
                    break;

                case "SetDateAndTime":
                    this.Title = ViewModel.ResourceProvider.GetString("res_SetDateAndTime");
                    this.Grd_Header.Height = 245;
                    Lbl_ToSetTimeUse.Text = ViewModel.ResourceProvider.GetString("res_ToSetTimeUseWithColon");
                    Lbl_ActuatorClock.Text = ViewModel.ResourceProvider.GetString("res_ActuatorClock");
                    RdBtn_UseLocalTime.Content = ViewModel.ResourceProvider.GetString("res_UseLocalTime");
                    RdBtn_UseCustomTime.Content = ViewModel.ResourceProvider.GetString("res_UseCustomTime");
                    Lbl_LocalTime.Text = ViewModel.ResourceProvider.GetString("res_LocalTime_MMDDYYYYHHMMSS");
                    Lbl_SelectTime.Text = ViewModel.ResourceProvider.GetString("res_SelectTime_MMDDYYYYHHMMSS");
                    Lbl_CustomTimezone.Text = ViewModel.ResourceProvider.GetString("res_CustomTimezone");
                    Brd_OtherCommands.Visibility = Visibility.Collapsed;
                    Brd_SyncronizeClock.Visibility = Visibility.Visible;
                    TimeZoneInfo defaultCustomTimeZone = TimeZoneInfo.Local;
                    // Same preselection of the PC's zone for the custom zone combo, filled with
                    // display names in AddComboBoxItems.
                    CmbBox_CustomTimezone.SelectedItem = defaultCustomTimeZone.DisplayName;
                    // The picker uses the invariant culture, matching the invariant parse in
                    // Btn_SetCommand_Click, and starts at the PC's current time.
                    TxtBlk_CustomTime.CultureInfo = CultureInfo.InvariantCulture;
                    TxtBlk_CustomTime.Value = DateTime.Now;
                    Btn_SetCommand.Content = ViewModel.ResourceProvider.GetString("res_Set");
                    break;

                case "DaylightSaving":
                    this.Title = ViewModel.ResourceProvider.GetString("res_DaylightSaving");
                    TxtBlk_Label.Text = ViewModel.ResourceProvider.GetString("res_DaylightSavingLabel");
                    Cmb_Options.Width = 250;
                    Btn_SendCommand.Content = ViewModel.ResourceProvider.GetString("res_Set");
                    break;

                case "TeachIn":
                    this.Title = ViewModel.ResourceProvider.GetString("res_TeachIn");
                    TxtBlk_Label.Text = ViewModel.ResourceProvider.GetString("res_TeachInLabel");
                    Btn_SendCommand.Content = ViewModel.ResourceProvider.GetString("res_Set");
                    Cmb_Options.Width = 200;
                    TxtBlk_TeachInTravelLimits.Text = ViewModel.ResourceProvider.GetString("res_TeachTravelLimit");
                    Btn_TeachInOpen.Content = ViewModel.ResourceProvider.GetString("res_TeachInOpen");
                    Btn_TeachInClose.Content = ViewModel.ResourceProvider.GetString("res_TeachInClose");
                    Btn_TeachInOpen.ToolTip = ViewModel.ResourceProvider.GetString("res_TeachInOpenToolTip");
                    Btn_TeachInClose.ToolTip = ViewModel.ResourceProvider.GetString("res_TeachInCloseToolTip");
                    Btn_Stop.Content = ViewModel.ResourceProvider.GetString("res_Stop");
                    this.Grd_Header.Height = 180;
                    break;

                // Reset uses only the generic combo, with the title text also used as its label.
                case "ResetMCU":
                    this.Title = ViewModel.ResourceProvider.GetString("res_ResetMCU");
                    TxtBlk_Label.Text = ViewModel.ResourceProvider.GetString("res_ResetMCU");
                    Cmb_Options.Width = 300;
                    break;
                case "SetSmartCode":
                    this.Title = ViewModel.ResourceProvider.GetString("res_SetSmartCode");
                    TxtBlk_Label.Text = ViewModel.ResourceProvider.GetString("res_SetSmartCode");
                    Btn_SendCommand.Content = ViewModel.ResourceProvider.GetString("res_Set");
                    // The smart code is typed rather than chosen: the option combo is swapped for
                    // a text box that accepts at most 18 characters.
                    Cmb_Options.Visibility = Visibility.Collapsed;
                    TextBoxValue.Visibility = Visibility.Visible;
                    TextBoxValue.MaxLength = 18;
                    TextBoxValue.ToolTip = ViewModel.ResourceProvider.GetString("res_OnlyAlphanumerics");
                    TextBoxValue.Width = 160;
                    Btn_SetCommand.Content = ViewModel.ResourceProvider.GetString("res_Set");
                    break;

                case "ChangePassword":
                    this.Title = ViewModel.ResourceProvider.GetString("res_ChangePassword");
                    // Reveals the interface choice (local or wireless), the user-level combo, the
                    // password box and the show-password toggle, all used by the send handler.
                    RdBtn_Local.Visibility = Visibility.Visible;
                    RdBtn_Wireless.Visibility = Visibility.Visible;
                    RdBtn_Local.Content = ViewModel.ResourceProvider.GetString("res_Local");
                    RdBtn_Wireless.Content = ViewModel.ResourceProvider.GetString("res_Wireless");

                    TxtBlk_Label.Text = ViewModel.ResourceProvider.GetString("res_ChangePassword") + ":";
                    TxtBlk_UserLevel.Visibility = Visibility.Visible;
                    TxtBlk_UserLevel.Text = ViewModel.ResourceProvider.GetString("res_UserLevelColon");
                    Cmb_Options.Visibility = Visibility.Visible;
                    Cmb_Options.MinWidth = 30;
                    TxtBlk_NewPassword.Visibility = Visibility.Visible;
                    TxtBlk_NewPassword.Text = ViewModel.ResourceProvider.GetString("res_NewPasswordColon");
                    PwdBx_Password.Visibility = Visibility.Visible;
                    PwdBx_Password.ToolTip = ViewModel.ResourceProvider.GetString("res_OnlyAlphanumerics");
                    TxtBx_Password.ToolTip = ViewModel.ResourceProvider.GetString("res_OnlyAlphanumerics");
                    Btn_SendCommand.Content = ViewModel.ResourceProvider.GetString("res_Set");
                    showPassword.Visibility = Visibility.Visible;
                    break;
            }
        }


        /// <summary>
        /// To Add Items to Combo Box that are Dependent on the Coresponding Label for which Controls are Visible 
        /// </summary>
        /// <param name="viewName">Command Name</param>
        private void AddComboBoxItems(string viewName)
        {
            // Collects entries for the shared Cmb_Options combo; cases that fill their own
            // controls leave it empty, and it is assigned to Cmb_Options after the switch for
            // every view.
            List<string> lstComboBox = new List<string>();

            switch (viewName)
            {
                case "BackupAndRestore":
                    {
                        // Called before DtForRestore and BackupDictionary are read below.
                        ViewModel.PrepareBackupRestoreScreen();
                        if (ViewModel.DtForRestore != null && ViewModel.DtForRestore.Rows.Count > 0)
                        {
                            // Each restore row's RestoreTypes text becomes one entry;
                            // Cmb_RestoreTypes_SelectionChanged later looks the row up again by
                            // this text.
                            Cmb_RestoreTypes.ItemsSource = ViewModel.DtForRestore.AsEnumerable().Select(r => r.Field<string>("RestoreTypes")).ToList();
                        }
                        else
                        {
                            // With no restore rows the restore group is collapsed, which
                            // ApplyLabelAndControlWidth reads when sizing the frame.
                            GrpBx_Restore.Visibility = Visibility.Collapsed;
                        }
                        if (ViewModel.BackupDictionary.Count == 0)
                        {
                            GrpBx_Backup.Visibility = Visibility.Collapsed;
                        }
                        else
                        {
                            // The backup types are the dictionary keys; Btn_Backup_Click sends the
                            // chosen key text back to the view model.
                            Cmb_BackupTypes.ItemsSource = ViewModel.BackupDictionary.Keys;
                        }
                    }
                    break;
                case "Timezone":

                    // One entry per system zone display name; Btn_SendCommand_Click maps the
                    // chosen name back to its zone with Single.
                    foreach (TimeZoneInfo z in TimeZoneInfo.GetSystemTimeZones())
                    {
                        lstComboBox.Add(z.DisplayName);
                    }
                    break;
                case "DaylightSaving":
                    // Order matters: Btn_SendCommand_Click sends the selected index itself, so
                    // normal time sends 0, daylight saving 1 and automatic 2.
                    lstComboBox.Add(ViewModel.ResourceProvider.GetString("res_NormalTime0"));
                    lstComboBox.Add(ViewModel.ResourceProvider.GetString("res_DaylightSavingTime1"));
                    lstComboBox.Add(ViewModel.ResourceProvider.GetString("res_Automatic2"));
                    break;
                case "TeachIn":
                    // Order matters: teach-in sends SelectedIndex + 1, so the first entry sends 1,
                    // the second 2 and the last of the nineteen entries sends 19.
                    lstComboBox.Add(ViewModel.ResourceProvider.GetString("res_TeachInEndLimitOpen1"));
                    lstComboBox.Add(ViewModel.ResourceProvider.GetString("res_TeachInEndLimitClose2"));
                    lstComboBox.Add(ViewModel.ResourceProvider.GetString("res_TeachInInterPos1"));
                    lstComboBox.Add(ViewModel.ResourceProvider.GetString("res_TeachInInterPos2"));
                    lstComboBox.Add(ViewModel.ResourceProvider.GetString("res_TeachInInterPos3"));
                    lstComboBox.Add(ViewModel.ResourceProvider.GetString("res_TeachInInterPos4"));
                    lstComboBox.Add(ViewModel.ResourceProvider.GetString("res_TeachInEmergencypos"));
                    lstComboBox.Add(ViewModel.ResourceProvider.GetString("res_TeachInInterPos5"));
                    lstComboBox.Add(ViewModel.ResourceProvider.GetString("res_TeachInInterPos6"));
                    lstComboBox.Add(ViewModel.ResourceProvider.GetString("res_TeachInInterPos7"));
                    lstComboBox.Add(ViewModel.ResourceProvider.GetString("res_TeachInInterPos8"));
                    lstComboBox.Add(ViewModel.ResourceProvider.GetString("res_TeachInInterPos9"));
                    lstComboBox.Add(ViewModel.ResourceProvider.GetString("res_TeachInInterPos10"));
                    lstComboBox.Add(ViewModel.ResourceProvider.GetString("res_TeachInInterPos11"));
                    lstComboBox.Add(ViewModel.ResourceProvider.GetString("res_TeachInInterPos12"));
                    lstComboBox.Add(ViewModel.ResourceProvider.GetString("res_TeachInInterPos13"));
                    lstComboBox.Add(ViewModel.ResourceProvider.GetString("res_TeachInInterPos14"));
                    lstComboBox.Add(ViewModel.ResourceProvider.GetString("res_TeachInInterPos15"));
                    lstComboBox.Add(ViewModel.ResourceProvider.GetString("res_TeachInInterPos16"));
                    break;

                case "ResetMCU":
                    // Sent as the selected index, so the three entries send 0, 1 and 2.
                    lstComboBox.Add(ViewModel.ResourceProvider.GetString("res_NormalBootloaderOperation"));
                    lstComboBox.Add(ViewModel.ResourceProvider.GetString("res_BootloaderIsWaitingForInfraredConnection"));
                    lstComboBox.Add(ViewModel.ResourceProvider.GetString("res_BootloaderIsWaitingForBluetoothConnection"));
                    break;
                case "ChangePassword":
                    // USER_LEVEL must exist and parse as an integer; nothing in this method
                    // catches a failure, so it leaves the constructor as an exception.
                    int nCurrentUserLevel = int.Parse(_Device.DataSource.ConnectionProperties["USER_LEVEL"]);
                    int j;
                    // Level 7 lists levels 0 to 7, any other level lists 1 up to itself, so a
                    // level below 1 gives an empty list; after Reverse the highest comes first,
                    // for example level 3 gives 3, 2, 1.
                    if (nCurrentUserLevel == 7)
                        j = 0;
                    else
                        j = 1;

                    for (int i = j; i <= nCurrentUserLevel; ++i)
                    {
                        lstComboBox.Add(ViewModel.ResourceProvider.GetString("res_UserLevel" + i.ToString()));
                    }
                    lstComboBox.Reverse();
                    break;
                case "SetDateAndTime":

                    foreach (TimeZoneInfo z in TimeZoneInfo.GetSystemTimeZones())
                    {
                        // Filled through Items rather than ItemsSource, so the shared list stays
                        // empty for this view.
                        CmbBox_CustomTimezone.Items.Add(z.DisplayName);
                    }
                    break;
            }
            Cmb_Options.ItemsSource = lstComboBox;
        }

        /// <summary>
        /// Handler for the view model's Close event.
        /// </summary>
        private void OnClose()
        {
            this.Close();
        }

        /// <summary>
        /// Sends the command for the current view, turning the selection into a numeric value and,
        /// for password and smart code, a text value. The device is flagged as monitoring for the
        /// duration. Exceptions are logged, and the flag is cleared in the finally block.
        /// </summary>
        private void Btn_SendCommand_Click(object sender, RoutedEventArgs e)
        {
            // Communication with Actuator started. So Set DataMonitoring to true
            _Device.IsDataMonitoring = true;
            try
            {

                if (ViewModel.WidgetName.Equals("Timezone"))
                {
                    // An empty selection makes this call throw, which the catch below logs; Single
                    // likewise throws unless exactly one system zone has this display name.
                    string seledtedOption = Cmb_Options.SelectedValue.ToString();
                    TimeZoneInfo oZoneInfo = TimeZoneInfo.GetSystemTimeZones()
                       .Single(t => t.DisplayName == seledtedOption);

                    // Only the zone's base offset is sent, in minutes: UTC+05:30 gives 330 and
                    // UTC-03:00 gives -180, with no daylight adjustment.
                    ViewModel.SendCommand(Convert.ToInt32(oZoneInfo.BaseUtcOffset.TotalMinutes), string.Empty);


                }
                else if (ViewModel.WidgetName.Equals("DaylightSaving"))
                {
                    ViewModel.SendCommand(Cmb_Options.SelectedIndex, string.Empty);
                }
                else if (ViewModel.WidgetName.Equals("ResetMCU"))
                {
                    ViewModel.SendCommand(Cmb_Options.SelectedIndex, string.Empty);
                }
                else if (ViewModel.WidgetName.Equals("ChangePassword"))
                {
                    // Reads whichever password control is visible; the show-password handlers copy
                    // the text across before swapping their visibility.
                    string password = (this.PwdBx_Password.Visibility == Visibility.Visible) ? this.PwdBx_Password.Password : this.TxtBx_Password.Text;
                    if (string.IsNullOrEmpty(password))
                    {
                        VAMessageBox.Show(_Device.ResourceProvider, "res_PasswordCannotBeEmpty", "res_ApplicationTitle", MessageIcon.StopIcon, true);
                        return;
                    }
                    // Convert.ToInt32 parses the selected entry, which is the resource text for a
                    // user level, so that text has to be numeric.
                    int userLevel = Convert.ToInt32(Cmb_Options.SelectedValue);
                    int interfaceType = RdBtn_Local.IsChecked == true ? 0 : 1;
                    // Shift binds tighter than OR, so the level stays in the low bits and the
                    // interface type lands on bit 4: level 3 over wireless gives 3 | 16 = 19, and
                    // over local just 3.
                    byte combinedValue = (byte)(userLevel | interfaceType << 4);
                    ViewModel.SendCommand(combinedValue, password);
                }
                else if (ViewModel.WidgetName.Equals("SetSmartCode"))
                {

                    if (string.IsNullOrEmpty(TextBoxValue.Text))
                    {
                        VAMessageBox.Show(_Device.ResourceProvider, "res_SmartCodeCannotBeEmpty", "res_ApplicationTitle", MessageIcon.StopIcon, true);
                        return;
                    }
                    // The smart code travels as the text argument, with 0 as the numeric value.
                    ViewModel.SendCommand(0, TextBoxValue.Text);
                }
                else
                {
                    // Any other view, such as TeachIn, sends SelectedIndex + 1, so with nothing
                    // selected the value is 0.
                    ViewModel.SendCommand(Cmb_Options.SelectedIndex + 1, string.Empty);
                }
            }
            catch (Exception ex)
            {
                Log.ErrorException(
                  Thread.CurrentThread.ManagedThreadId,
                   Assembly.GetExecutingAssembly().GetName().Name + "." + MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name
                    , "Exception raised:" + ex.Message, ex);
            }
            finally
            {
                // Runs on every exit, including the early returns after the empty-input messages.
                _Device.IsDataMonitoring = false;
            }
        }

        /// <summary>
        /// Asks for confirmation and treats a declined answer as a failed operation. Uses the PC's
        /// current time, or the parsed custom time together with the chosen zone when the zone
        /// combo is visible; in all other cases the zone passed is null. The boolean from
        /// SetDateAndTime picks the success or failure message.
        /// </summary>
        private void Btn_SetCommand_Click(object sender, RoutedEventArgs e)
        {
            if (VAMessageBox.Show_YesNo(_Device.ResourceProvider, _Device.ResourceProvider.GetString("res_DatetimeSettingWarning"), "res_ApplicationTitle", MessageIcon.QuestionIcon, true) != MessageBoxResult.Yes)
            {
                VAMessageBox.Show(_Device.ResourceProvider, "res_DateTimeSetOperationFailed", "res_ApplicationTitle", MessageIcon.ErrorIcon, true);
                return;
            }

            DateTime DateTimeToSet;
            TimeZoneInfo ZoneInfo = null;
            if (RdBtn_UseLocalTime.IsChecked == true)
            {
                DateTimeToSet = DateTime.Now;
            }
            else
            {
                // The invariant-culture parse matches the culture set on the picker in
                // ApplyLabelAndControlWidth; empty or unparsable text stops here with a message.
                if (string.IsNullOrEmpty(TxtBlk_CustomTime.Text) || !DateTime.TryParse(TxtBlk_CustomTime.Text, CultureInfo.InvariantCulture, DateTimeStyles.None, out DateTimeToSet))
                {
                    VAMessageBox.Show(_Device.ResourceProvider, _Device.ResourceProvider.GetString("res_DateTimeNotValid"), "res_ApplicationTitle", MessageIcon.ErrorIcon, true);
                    return;
                }
                // The load handler collapses the zone combo when VA_TimezoneReadAccess is 0 or
                // above the user level; ZoneInfo then stays null.
                if (this.CmbBox_CustomTimezone.Visibility == Visibility.Visible)
                {
                    string seledtedOption = CmbBox_CustomTimezone.SelectedValue.ToString();
                    ZoneInfo = TimeZoneInfo.GetSystemTimeZones()
                     .Single(t => t.DisplayName == seledtedOption);
                }
            }
            if (ViewModel.SetDateAndTime(DateTimeToSet, ZoneInfo))
            {
                VAMessageBox.Show(_Device.ResourceProvider, "res_DateTimeSetOperationSuccess", "res_ApplicationTitle", MessageIcon.InformationIcon, true);
            }
            else
            {
                VAMessageBox.Show(_Device.ResourceProvider, "res_DateTimeSetOperationFailed", "res_ApplicationTitle", MessageIcon.ErrorIcon, true);
            }


            // Clears the monitoring flag after the command; the early returns above leave before
            // this line.
            if (_Device != null)
            {
                _Device.IsDataMonitoring = false;
            }
        }
        /// <summary>
        /// Escape, and Alt+F4, which arrives as Key.System with SystemKey F4, are marked handled so
        /// later handlers of the routed key event skip them; other keys are left alone.
        /// </summary>
        public override void WindowKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Escape || (e.Key == Key.System && e.SystemKey == Key.F4))
            {
                e.Handled = true;
            }
        }
        private void TxtBlk_NewPassword_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            // Refuses any typed text that is not made up entirely of ASCII letters and digits: a1
            // passes, while a-1 or an accented letter is rejected.
            if (!Regex.IsMatch(e.Text, "^[0-9a-zA-Z]*$"))
            {
                e.Handled = true;
            }
        }
        /// <summary>
        /// On load, reads device items to decide which controls the current user level may use: the
        /// teach-in panel, the custom time zone, or the password controls. For the date-time view
        /// it also fills the actuator clock. The monitoring flag is set at the start and cleared in
        /// finally, and exceptions are only logged.
        /// </summary>
        private void VAWindowControl_Loaded(object sender, RoutedEventArgs e)
        {
            if (_Device != null)
            {
                _Device.IsDataMonitoring = true;
            }
            try
            {
                // Actuactor Clock value reading
                if (_Device != null && _Device.DataSource != null && _Device.DataSource.ConnectionProperties != null && _Device.DataSource.ConnectionProperties.ContainsKey("USER_LEVEL"))
                {
                    // Everything below depends on USER_LEVEL; without that key nothing is read and
                    // the controls keep their constructor state.
                    int userLevel = int.Parse(_Device.DataSource.ConnectionProperties["USER_LEVEL"]);

                    if (ViewName.Equals("TeachIn"))
                    {
                        // The flag starts false, so a failed read, or results that match no name
                        // below, keep the teach-in panel collapsed.
                        bool isTeachinRequired = false;
                        ItemValueResultCollection results = new ItemValueResultCollection();
                        DiagnosticInfoCollection diagnosticInfo = new DiagnosticInfoCollection();
                        StatusCode opStatus = StatusCode.Bad;

                        ItemCollection items = new ItemCollection();
                        items.Add(new Item("VA_EndLimitClosePermissions"));
                        items.Add(new Item("VA_EndLimitOpenPermissions"));
                        items.Add(new Item("VA_ActuatorOperationReadAccess"));
                        items.Add(new Item("VA_ActuatorModeState"));

                        // One batch read of all four items; the results are examined only when the
                        // overall status is good and a result collection came back.
                        opStatus = _Device.Read(new OperationContext(), items, out results, out diagnosticInfo);

                        if (StatusCode.IsGood(opStatus) && results != null)
                        {
                            // Each check that fails sets false and breaks out, and each that
                            // passes sets true, so the panel shows only when every check passed:
                            // the mode must be Local, and neither permission nor read access may
                            // exceed the user level.
                            foreach (ItemValueResult result in results)
                            {
                                if (result.Name.Equals("VA_ActuatorModeState"))
                                {
                                    // The value is compared as an object with the string Local, so
                                    // only a string value equal to Local passes.
                                    if (!result.Value.Equals("Local"))
                                    {
                                        isTeachinRequired = false;
                                        break;
                                    }
                                    else
                                    {
                                        isTeachinRequired = true;
                                    }
                                }
                                if (result.Name.Equals("VA_EndLimitClosePermissions") || result.Name.Equals("VA_EndLimitOpenPermissions"))
                                {
                                    // Only the low three bits carry the required level: 0x000B &
                                    // 0x0007 is 3, which a user at level 3 meets and a user at
                                    // level 2 does not.
                                    if ((Convert.ToUInt16(result.Value) & 0x0007) > userLevel)
                                    {
                                        isTeachinRequired = false;
                                        break;
                                    }
                                    else
                                    {
                                        isTeachinRequired = true;
                                    }
                                }
                                if (result.Name.Equals("VA_ActuatorOperationReadAccess"))
                                {
                                    if (Convert.ToUInt16(result.Value) > userLevel)
                                    {
                                        isTeachinRequired = false;
                                        break;
                                    }
                                    else
                                    {
                                        isTeachinRequired = true;
                                    }
                                }
                            }
                        }

                        if (isTeachinRequired)
                        {
                            this.Stk_TeachIn.Visibility = System.Windows.Visibility.Visible;
                        }
                        else
                        {
                            this.Stk_TeachIn.Visibility = System.Windows.Visibility.Collapsed;
                        }
                    }
                    else if (ViewName.Equals("SetDateAndTime"))
                    {
                        object oTimeReadAccess;
                        int TimeReadAccess = 0;
                        // A null or non-integer result leaves the custom zone controls visible; an
                        // access value of 0, or one above the user level, hides them.
                        _Device.Read("VA_TimezoneReadAccess", out oTimeReadAccess);
                        if (oTimeReadAccess != null)
                        {
                            if (Int32.TryParse(Convert.ToString(oTimeReadAccess), out TimeReadAccess))
                            {
                                if (userLevel < TimeReadAccess || TimeReadAccess == 0)
                                {
                                    Lbl_CustomTimezone.Visibility = System.Windows.Visibility.Collapsed;
                                    CmbBox_CustomTimezone.Visibility = System.Windows.Visibility.Collapsed;
                                }
                            }
                        }
                        ItemValueResult dateTimeResult = new ItemValueResult();
                        ItemValueResult timeZoneResult = new ItemValueResult();
                        ItemValueResult daylightSavingResult = new ItemValueResult();
                        DiagnosticInfo diagnosticInfo = null;
                        Item daylightSavingItem = new Item("VA_DaylightSavingTime");
                        // The reads are chained: daylight option, then zone offset, then actuator
                        // time, each only after the previous one succeeded; a failed read shows
                        // the PC's own time instead.
                        if (StatusCode.IsGood(_Device.Read(new OperationContext(), daylightSavingItem, out daylightSavingResult, out diagnosticInfo)) && daylightSavingResult != null && daylightSavingResult.Value != null)
                        {
                            _DaylightSavingOption = Convert.ToInt32(daylightSavingResult.Value);
                            Item timeZoneItem = new Item("VA_TimeZone");
                            if (StatusCode.IsGood(_Device.Read(new OperationContext(), timeZoneItem, out timeZoneResult, out diagnosticInfo)) && timeZoneResult != null && timeZoneResult.Value != null)
                            {
                                _UtcOffset = Convert.ToDouble(timeZoneResult.Value);
                                Item dateTimeItem = new Item("VA_ActuatorCurrentDateTime");
                                if (StatusCode.IsGood(_Device.Read(new OperationContext(), dateTimeItem, out dateTimeResult, out diagnosticInfo)) && dateTimeResult != null)
                                {
                                    DateTime dateTime;
                                    // If the returned value does not parse as a date, the clock
                                    // text is left as it was.
                                    if (DateTime.TryParse(Convert.ToString(dateTimeResult.Value), out dateTime))
                                    {
                                        // Worked example: an actuator time of 10:00, offset 60 and
                                        // option 1 give 11:00 after the minutes and 12:00 after
                                        // the daylight hour, shown on a 12-hour clock with an
                                        // AM/PM marker in the invariant culture.
                                        _ActuatorCurrentDateTime = dateTime.AddMinutes(_UtcOffset);
                                        _ActuatorCurrentDateTime = _ActuatorCurrentDateTime.AddHours(ComputeDaylightSavingTime(_DaylightSavingOption, _UtcOffset, _ActuatorCurrentDateTime));
                                        TxtBlk_ActuatorClock.Text = _ActuatorCurrentDateTime.ToString("dd-MMM-yyyy hh:mm:ss tt", CultureInfo.InvariantCulture);
                                    }
                                }
                                else
                                {
                                    TxtBlk_ActuatorClock.Text = DateTime.Now.ToString("dd-MMM-yyyy hh:mm:ss tt");
                                }
                            }
                            else
                            {
                                TxtBlk_ActuatorClock.Text = DateTime.Now.ToString("dd-MMM-yyyy hh:mm:ss tt");
                            }
                        }
                        else
                        {
                            TxtBlk_ActuatorClock.Text = DateTime.Now.ToString("dd-MMM-yyyy hh:mm:ss tt");
                            // Returning here still runs the finally block, which clears the
                            // monitoring flag.
                            return;
                        }


                    }
                    else if (ViewName.Equals("ChangePassword"))
                    {
                        object oDummyReadAccess;
                        int DummyReadAccess = 0;
                        _Device.Read("VA_ChangePasswordDummyReadAccess", out oDummyReadAccess);
                        if (oDummyReadAccess != null)
                        {
                            if (Int32.TryParse(Convert.ToString(oDummyReadAccess), out DummyReadAccess))
                            {
                                // Same access rule as for the time zone: an access of 0, or one
                                // above the user level, hides the password controls and shows a
                                // red note with the user level formatted into
                                // res_ChangePasswordNote.
                                if (userLevel < DummyReadAccess || DummyReadAccess == 0)
                                {
                                    Stk_OtherCommands.Visibility = System.Windows.Visibility.Collapsed;
                                    Stk_InterfaceType.Visibility = System.Windows.Visibility.Collapsed;
                                    txtblk_Message.Visibility = System.Windows.Visibility.Visible;

                                    txtblk_Message.FontWeight = System.Windows.FontWeights.SemiBold;
                                    txtblk_Message.Foreground = System.Windows.Media.Brushes.Red;
                                    txtblk_Message.Text = string.Format(_Device.ResourceProvider.GetString("res_ChangePasswordNote"), userLevel);
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Any exception from the reads or parsing, including int.Parse of USER_LEVEL, is
                // logged and not shown to the user.
                Log.ErrorException(
                  Thread.CurrentThread.ManagedThreadId,
                   Assembly.GetExecutingAssembly().GetName().Name + "." + MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name
                    , "Exception raised:" + ex.Message, ex);
            }
            finally
            {
                if (_Device != null)
                {
                    _Device.IsDataMonitoring = false;
                }
            }
        }

        /// <summary>
        /// Returns the daylight hours to add, either 0 or 1. Option 1 gives 1. Option 2 takes the
        /// first system zone, in GetSystemTimeZones order, whose base offset in minutes equals
        /// utcOffset, and gives 1 only if that zone reports daylight time at the given moment. No
        /// matching zone, and every other option, give 0. For example, offset 60 under option 2
        /// consults the first +01:00 zone in that list.
        /// </summary>
        private int ComputeDaylightSavingTime(int daylightSavingTimeOption, double utcOffset, DateTime ActuatorDateTime)
        {
            int DaylightSavingTime = 0;
            if (daylightSavingTimeOption == 1)
            {
                DaylightSavingTime = 1;
            }
            else if (daylightSavingTimeOption == 2)
            {
                TimeZoneInfo ZoneInfo = TimeZoneInfo.GetSystemTimeZones().Where(t => t.BaseUtcOffset.TotalMinutes == utcOffset).FirstOrDefault();
                if (ZoneInfo != null && ZoneInfo.IsDaylightSavingTime(ActuatorDateTime))
                {
                    DaylightSavingTime = 1;
                }
            }
            else
            {
                DaylightSavingTime = 0;
            }
            return DaylightSavingTime;
        }

        /// <summary>
        /// Passes true for the open end limit; the close button passes false.
        /// </summary>
        private void Btn_TeachInOpen_Click(object sender, RoutedEventArgs e)
        {
            if (ViewModel != null)
            {
                ViewModel.SetTeachInLimits(true);
            }
        }

        private void Btn_TeachInClose_Click(object sender, RoutedEventArgs e)
        {
            if (ViewModel != null)
            {
                ViewModel.SetTeachInLimits(false);
            }
        }

        /// <summary>
        /// Asks the view model to stop the actuator, for example during a teach-in move.
        /// </summary>
        private void Btn_Stop_Click(object sender, RoutedEventArgs e)
        {
            if (ViewModel != null)
            {
                ViewModel.StopActuator();
            }
        }
        #endregion
        /// <summary>
        /// To Fill Combox Box with the values according to the SelectedIndex of Restore known combo box
        /// Also for the values which doesn't require to have options we are disabling all labels and list box
        /// to enable and disable there visibility.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Cmb_RestoreTypes_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {

            // The selected value is the restore type text taken from the rows in AddComboBoxItems.
            string SelectedRestoreType = this.Cmb_RestoreTypes.SelectedValue.ToString();

            if (!string.IsNullOrEmpty(SelectedRestoreType))
            {
                // Finds the first row with this restore type and uses its RestoreParameters
                // dictionary as the parameter list, so its entries are KeyValuePair<int, string>
                // items, and the first one is preselected.
                Dictionary<int, string> RestoreParamDict = ViewModel.DtForRestore.AsEnumerable()
                 .Where(row => row.Field<string>("RestoreTypes") == SelectedRestoreType)
                 .Select(row => row.Field<Dictionary<int, string>>("RestoreParameters"))
                 .FirstOrDefault();
                Cmb_Parameters.ItemsSource = RestoreParamDict;
                //Selected 1st Index as default 
                Cmb_Parameters.SelectedIndex = 0;
                // The same row's RestoreForOptions decides whether the options list appears at
                // all.
                Dictionary<int, string> RestoreForDictonary = ViewModel.DtForRestore.AsEnumerable()
                 .Where(row => row.Field<string>("RestoreTypes") == SelectedRestoreType)
                 .Select(row => row.Field<Dictionary<int, string>>("RestoreForOptions"))
                 .FirstOrDefault();

                if (RestoreForDictonary != null)
                {
                    //Making Visibility of ListBox ,TextBlock All Visible if Restore For Combobox have values
                    //else making it hidden if we dont have values for that particular restore type combo box.
                    LstBx_RestoreOptions.Visibility = System.Windows.Visibility.Visible;
                    TxtBlk_RestoreFor.Visibility = System.Windows.Visibility.Visible;
                    TxtBlk_Colon.Visibility = System.Windows.Visibility.Visible;
                    LstBx_RestoreOptions.ItemsSource = RestoreForDictonary;
                    LstBx_RestoreOptions.SelectAll();
                }
                else
                {
                    // Hidden rather than Collapsed keeps the layout space; Btn_Restore_Click reads
                    // this visibility to decide whether to add option bits.
                    LstBx_RestoreOptions.Visibility = System.Windows.Visibility.Hidden;
                    TxtBlk_RestoreFor.Visibility = System.Windows.Visibility.Hidden;
                    TxtBlk_Colon.Visibility = System.Windows.Visibility.Hidden;
                }

            }
        }
        /// <summary>
        /// To send the Correct value for the Backup and restore functionality  for restore button
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Btn_Restore_Click(object sender, RoutedEventArgs e)
        {
            if (this.Cmb_RestoreTypes.SelectedValue != null)
            {
                string SelectedRestoreType = Cmb_RestoreTypes.SelectedValue.ToString();
                // The base value is the chosen parameter, converted with Convert.ToInt16 and then
                // widened to int.
                int restoreComboValue = Convert.ToInt16(Cmb_Parameters.SelectedValue);
                bool? result;
                if (LstBx_RestoreOptions.Visibility == System.Windows.Visibility.Visible)
                {
                    // Each selected option sets the bit at its Key: parameter 2 with options keyed
                    // 3 and 5 gives 2 | 8 | 32 = 42.
                    foreach (KeyValuePair<int, string> restoreOption in LstBx_RestoreOptions.SelectedItems)
                    {
                        restoreComboValue = restoreComboValue | (1 << restoreOption.Key);
                    }
                }
                // true marks a restore, and Btn_Backup_Click passes false; a null result returns
                // without any message.
                result = ViewModel.SendBackupRestoreCmd(SelectedRestoreType, restoreComboValue, true);
                if (result == null)
                {
                    return;
                }
                else
                {
                    if (result == true)
                    {
                        VAMessageBox.Show(_Device.ResourceProvider, "res_RestoreParametersWriteSuccessful", "res_ApplicationTitle", MessageIcon.InformationIcon, true);
                    }
                    else
                    {
                        VAMessageBox.Show(_Device.ResourceProvider, "res_FailedToWriteRestoreParameters", "res_ApplicationTitle", MessageIcon.ErrorIcon, true);
                    }
                }
            }
        }
        /// <summary>
        /// To send the Selected backup value from Cmbx_Backup for the backup button
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Btn_Backup_Click(object sender, RoutedEventArgs e)
        {
            if (Cmb_BackupTypes.SelectedValue != null)
            {
                bool? result;
                string SelectedBackupType = Cmb_BackupTypes.SelectedValue.ToString();
                // A backup always sends the value 1 with the restore flag false; the result maps
                // to messages as in the restore handler, and null shows none.
                result = ViewModel.SendBackupRestoreCmd(SelectedBackupType, 1, false);

                if (result == null)
                {
                    return;
                }
                else
                {
                    if (result == true)
                    {
                        VAMessageBox.Show(_Device.ResourceProvider, "res_BackUpParametersWriteSuccessful", "res_ApplicationTitle", MessageIcon.InformationIcon, true);
                    }
                    else
                    {
                        VAMessageBox.Show(_Device.ResourceProvider, "res_FailedToWriteBackUpParameters", "res_ApplicationTitle", MessageIcon.ErrorIcon, true);
                    }
                }


            }
        }

        /// <summary>
        /// Copies the password into the plain text box before showing it, so the send handler,
        /// which reads whichever control is visible, gets the same text.
        /// </summary>
        private void ShowPassword_Checked(object sender, RoutedEventArgs e)
        {
            TxtBx_Password.Text = PwdBx_Password.Password;

            PwdBx_Password.Visibility = System.Windows.Visibility.Collapsed;
            TxtBx_Password.Visibility = System.Windows.Visibility.Visible;
        }

        private void ShowPassword_Unchecked(object sender, RoutedEventArgs e)
        {
            // Copies any edits made in the plain box back into the password box before hiding the
            // plain box.
            PwdBx_Password.Password = TxtBx_Password.Text;

            TxtBx_Password.Visibility = System.Windows.Visibility.Collapsed;
            PwdBx_Password.Visibility = System.Windows.Visibility.Visible;
        }
    }
}
