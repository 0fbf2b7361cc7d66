/*
 * Collects the date and time to set on the actuator before a write, and lets the user edit the
 * operator ID stored in the serial communication preferences. The constructor reads the actuator.
 * If both date and time come back empty, it shows an error and stops. Otherwise it shows the
 * current values and the operator ID, then opens itself as a modal dialog, so construction returns
 * only after the window closes. Continue writes the chosen date, time and selection flags into the
 * first two SET_DATETIME entries and sets StartWriteOperation; Close leaves it false.
 */
using DPI.Common;
using DPI.Data;
using DPI.Localization;
using DPI.UI;
using Microsoft.Practices.Composite.Events;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using PRINENOR.Controls.ViewModels;
using PRINENOR.Controls.ViewModels.EOLTestingViewModel;
using VA.Database;
using Xceed.Wpf.Toolkit;

namespace PRINENOR.Controls.Views
{
    /// <summary>
    /// Interaction logic for SetDateTime.xaml
    /// </summary>
    public partial class SetDateTime
    {
        #region PRIVATE_VARIABLE

        // Represent the view model of the EOL testing command uploader.
        private EOLTestingViewModel _viewModel;

        /// <summary>
        /// Represent the ui device implementation.
        /// </summary>
        private DeviceUI _device;

        /// <summary>
        /// Represent the preference view model.
        /// </summary>
        private PreferenceSettingViewModel preferenceSettingViewModel;

        #endregion

        #region PUBLIC_PROPERTY

        /// <summary>
        /// Gets or sets if start write opeartion after window close.
        /// </summary>
        public bool StartWriteOperation;

        #endregion

        #region CONTRUCTOR

        /// <summary>
        ///  Initializes a new instance of the SetDateTime class.
        /// </summary>
        /// <param name="device">Represent the ui device.</param>
        /// <param name="viewModel">Represent the Eol testing view model.</param>
        /// <param name="unityContainer">Represent the unity container.</param>
        /// <param name="eventAggregator">Represent the event aggregator.</param>
        /// <param name="resourceProvider">Represent the resource provider.</param>
        public SetDateTime(DeviceUI device, EOLTestingViewModel viewModel, IDPIContainer unityContainer, IEventAggregator eventAggregator, IResourceProvider resourceProvider)
        {
            // A null view model leaves the window uninitialized and never shown.
            if (viewModel == null)
            {
                return;
            }

            InitializeComponent();
            _device = device;
            ApplyLabels();
            // Fixes the picker's culture to en-US, whose month abbreviations match those
            // InvariantCulture expects when Btn_Continue_Click parses the picker's text.
            TxtBlk_CustomTime.CultureInfo = new CultureInfo("en-US");

            // Initialize Preference view model.
            this.preferenceSettingViewModel = new PreferenceSettingViewModel(unityContainer, eventAggregator, resourceProvider);
            _viewModel = viewModel;
      // Refreshes the uploader values from the actuator so that entries 0 (date) and 1 (time) of
      // SET_DATETIME carry its current ActuatorValue.
      this._viewModel.ReadDataFromActuator(true, false, false);
      // If data not availavle on actuator then return back with error message.
      string actuatorDate = _viewModel.Uploaderobj.SET_DATETIME.OBJECT_LIST[0].ActuatorValue;
      string actuatoTime = _viewModel.Uploaderobj.SET_DATETIME.OBJECT_LIST[1].ActuatorValue;
      // The dialog is abandoned only when both values are empty; if just one is empty the window
      // still opens with that field blank. When abandoned, StartWriteOperation stays false.
      if (string.IsNullOrEmpty(actuatorDate) && string.IsNullOrEmpty(actuatoTime))
      {
        VAMessageBox.Show(_device.ResourceProvider, "res_FailWriteOperation", "res_ApplicationTitle", MessageIcon.ErrorIcon, true);
        return;
      }

      // Show Operator ID.
      if (this.preferenceSettingViewModel != null && this.preferenceSettingViewModel.Preference != null &&
          this.preferenceSettingViewModel.Preference.CommunicationSetting != null &&
          this.preferenceSettingViewModel.Preference.CommunicationSetting.XTERS232Settings != null &&
          this.preferenceSettingViewModel.Preference.CommunicationSetting.XTERS232Settings.Count > 0)
      {
        // Only the first serial setting's operator ID is shown, although Btn_Edit_Click writes the
        // edited ID to every setting.
        this.TxtBlk_OperaterID.Text = this.preferenceSettingViewModel.Preference.CommunicationSetting.XTERS232Settings[0].OperatorID;
      }
      else if (_device != null && _device.Identity != null && _device.Identity.ConnectionType == "dpi.xters232.serial.bluetooth")
      {
        // With no serial settings, a bluetooth serial connection hides the operator group; other
        // connection types keep it with an empty ID.
        this.GrpBx_OperaterDetail.Visibility = Visibility.Collapsed;
      }
      this.TxtBlk_ActuatorDate.Text = actuatorDate;
            this.TxtBlk_ActuatorTime.Text = actuatoTime;
            // ShowDialog blocks, so the constructor returns only after the user closes the window,
            // with StartWriteOperation already decided.
            this.ShowDialog();
        }
        #endregion
        #region PRIVATE_METHOD
        private void ApplyLabels()
        {
            if (_device == null || _device.ResourceProvider == null)
            {
                return;
            }

            this.Lbl_CurrentActuatorDate.Text = _device.ResourceProvider.GetString("res_CurrentActuatorDate");
            this.Lbl_CurrentActuatorTime.Text = _device.ResourceProvider.GetString("res_CurrentActuatorTime");
            this.ChkBx_SetTime.Content = _device.ResourceProvider.GetString("res_SetTimeBeforeWrite");
            this.Lbl_ToSetTimeUse.Text = _device.ResourceProvider.GetString("res_ToSetTimeUse");
            this.RdBtn_UseLocalTime.Content = _device.ResourceProvider.GetString("res_LocalTime");
            this.RdBtn_UseCustomTime.Content = _device.ResourceProvider.GetString("res_CustomTime");
            this.Lbl_LocalTime.Text = _device.ResourceProvider.GetString("res_LocalTimeColon");
            this.Lbl_SelectTime.Text = _device.ResourceProvider.GetString("res_SelectTime");

            this.Btn_Continue.Content = _device.ResourceProvider.GetString("res_Continue");
            this.btnClose.Content = _device.ResourceProvider.GetString("res_Close");
            this.Lbl_OperaterID.Text = _device.ResourceProvider.GetString("res_OperaterID");
        }

        private void Btn_Continue_Click(object sender, RoutedEventArgs e)
        {
            // IsChecked is a nullable bool; an unset box counts as unchecked.
            if (this.ChkBx_SetTime.IsChecked.GetValueOrDefault())
            {
                // The flags are stored as text, and both entries are always set together, the same
                // way in each branch.
                this._viewModel.Uploaderobj.SET_DATETIME.OBJECT_LIST[0].AUTO_SELECT = "True";
                this._viewModel.Uploaderobj.SET_DATETIME.OBJECT_LIST[1].AUTO_SELECT = "True";
                DateTime setDateTime;
                if (this.RdBtn_UseLocalTime.IsChecked.GetValueOrDefault())
                {
                    setDateTime = DateTime.Now;
                }
                else
                {
                    // ParseExact throws FormatException unless the text matches exactly: two-digit
                    // day, abbreviated month, four-digit year and 12-hour time with AM/PM.
                    setDateTime = DateTime.ParseExact(this.TxtBlk_CustomTime.Text, "dd-MMM-yyyy hh:mm:ss tt", CultureInfo.InvariantCulture);
                }

                // The date goes out as "dd-MMM-yyyy" in en-US and the time in 24-hour form, so a
                // custom 02:30:15 PM becomes 14:30:15.
                this._viewModel.Uploaderobj.SET_DATETIME.OBJECT_LIST[0].VALUE = setDateTime.ToString("dd-MMM-yyyy", CultureInfo.GetCultureInfo("en-US"));
                this._viewModel.Uploaderobj.SET_DATETIME.OBJECT_LIST[1].VALUE = setDateTime.ToString("HH:mm:ss");
            }
            else
            {
                this._viewModel.Uploaderobj.SET_DATETIME.OBJECT_LIST[0].AUTO_SELECT = "False";
                this._viewModel.Uploaderobj.SET_DATETIME.OBJECT_LIST[1].AUTO_SELECT = "False";
            }

            // Set only here; closing through the Close button or the title bar leaves it false.
            this.StartWriteOperation = true;
            Close();
        }

        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        private void Btn_Edit_Click(object sender, RoutedEventArgs e)
        {

            // Tag holds the button's current mode: "Edit" means the ID box is read-only and a
            // click unlocks it, while any other value means a click saves.
            if (this.Btn_Edit.Tag.Equals("Edit"))
            {
                this.Btn_Edit.Content = "Save";
                this.Btn_Edit.Tag = "Save";
                this.TxtBlk_OperaterID.BorderThickness = new Thickness(1);
                this.TxtBlk_OperaterID.IsReadOnly = false;
            }
            else
            {
                // An empty ID keeps the box editable and the button in Save mode so the user can
                // correct it.
                if (string.IsNullOrEmpty(this.TxtBlk_OperaterID.Text))
                {
                    VAMessageBox.Show(_device.ResourceProvider, "res_OperetorIDNotValid", "res_ApplicationTitle", MessageIcon.ErrorIcon, true);
                    return;
                }

                this.Btn_Edit.Content = "Edit";
                this.Btn_Edit.Tag = "Edit";
                this.TxtBlk_OperaterID.BorderThickness = new Thickness(0);
                this.TxtBlk_OperaterID.IsReadOnly = true;


                // Save Operator ID on change.
                if (this.preferenceSettingViewModel != null && this.preferenceSettingViewModel.Preference != null &&
                 this.preferenceSettingViewModel.Preference.CommunicationSetting != null &&
                 this.preferenceSettingViewModel.Preference.CommunicationSetting.XTERS232Settings != null &&
                 this.preferenceSettingViewModel.Preference.CommunicationSetting.XTERS232Settings.Count > 0)
                {
                    // Counts the settings whose save returned a good status.
                    int count = 0;
                    foreach (var commSetting in this.preferenceSettingViewModel.Preference.CommunicationSetting.XTERS232Settings)
                    {
                        if (commSetting != null)
                        {
                            commSetting.OperatorID = this.TxtBlk_OperaterID.Text;
                            // Marks each setting's state as Updating before handing it to the
                            // model's save call.
                            commSetting.State = State.Updating;
                            if (StatusCode.IsGood(this.preferenceSettingViewModel.PreferenceSettingModel.SaveXTERS232CommunicationSetting(commSetting, string.Empty).StatusCode))
                            {
                                count++;
                            }
                        }
                    }

                    // Success requires every entry to be saved, and a null entry is skipped, so it
                    // also makes the count fall short. The view model learns the new ID only on
                    // full success, while settings saved before a failure keep the new value.
                    if (count > 0 && count == this.preferenceSettingViewModel.Preference.CommunicationSetting.XTERS232Settings.Count)
                    {
                        _viewModel.UpdateOperatorID(this.TxtBlk_OperaterID.Text);
                        VAMessageBox.Show(_device.ResourceProvider, "res_OperatorDetailSavedSuccess", "res_ApplicationTitle", MessageIcon.InformationIcon, true);
                    }
                    else
                    {
                        VAMessageBox.Show(_device.ResourceProvider, "res_OperatorDetailSavedFailed", "res_ApplicationTitle", MessageIcon.ErrorIcon, true);
                    }
                }
            }
        }

        #endregion PRIVATE_METHOD
    }


}
