/*
 * Mediates the mode widget. It colors the Apply button yellow while the widget has unsaved changes
 * and white otherwise, shows read progress as subscription results arrive, and checks user edits
 * of permitted and target modes. UserValueChanged first cancels any running read. It records a
 * lowered permitted mode whose drop equals a block's target, found or actual mode, then hooks a
 * warning onto the Apply click. It also asks for confirmation on some target mode changes and
 * reverts them when the answer is No. DeviceValueChanged swaps a block's target mode enumeration
 * for the one numbered by the new permitted value. _IsClickInitiated and _PermittedItem carry
 * state from UserValueChanged to OnbtnControlClick, which clears them.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Media;
using DPI.Data;
using DPI.UI;
using DPI.Controls;
using DPI.Client;
using DPI.Common;
using VA.Core;
using DPI.DeviceUI.Mediators;
using System.Windows.Threading;

namespace PRINENOR.Controls
{
    /// <summary>
    /// Class                 : ModeEditActionMediator.cs
    /// Description           : It Provides the Mediation service to the advanced mode widget
    /// Multilingual Content  : NO
    /// </summary>
    public class ModeEditActionMediator : WidgetMediatorBase
    {
        /// <summary>
        /// Flag to track the user click
        /// </summary>
        private bool _IsClickInitiated = false;

        /// <summary>
        /// Reference to DataItem if the Permitted Mode has been modified
        /// </summary>
        private DataItem _PermittedItem;

        /// <summary>
        /// This is the constructor of ModeEditActionMediator
        /// </summary>
        /// <param name="name"></param>
        /// <param name="dataConfiguration"></param>
        /// <param name="widgetDefinition"></param>
        public ModeEditActionMediator(string name, IWidgetController dataConfiguration, WidgetDefinition widgetDefinition)
            : base(name, dataConfiguration, widgetDefinition)
        {
        }

        /// <summary>
        /// To check for press of Read button and update the progress bar accordingly
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="eventArgs"></param>
        public override void AfterSubscribe(object sender, SubscriptionEvent eventArgs)
        {
            int count = 0;
            Random random = new Random();
            // The base subscription handling runs first; everything after it only updates the
            // display.
            base.AfterSubscribe(sender, eventArgs);
            if (_DeviceWidget == null)
            {
                return;
            }

            IControl applyControl = _DeviceWidget.GetControl("Apply");

            if (applyControl == null)
            {
                return;
            }

            VAButtonControl apply = applyControl as VAButtonControl;

            // If the call is already on the button's UI thread, the color is set directly.
            // Otherwise BeginInvoke queues the change, and this method continues before the color
            // is applied.
            if (apply.btnControl.Dispatcher.CheckAccess())
            {
                // Yellow marks unsaved changes in the widget; white means none.
                apply.btnControl.Background = _DeviceWidget.IsDirty ? new SolidColorBrush(System.Windows.Media.Colors.Yellow) : new SolidColorBrush(System.Windows.Media.Colors.White);
            }
            else
            {
                apply.btnControl.Dispatcher.BeginInvoke(
                  new System.Action(() =>
                                      apply.btnControl.Background = _DeviceWidget.IsDirty ? new SolidColorBrush(System.Windows.Media.Colors.Yellow) : new SolidColorBrush(System.Windows.Media.Colors.White)));
            }

            IControl control = _DeviceWidget.GetControl("ModeProgress");
            if (control == null)
            {
                return;
            }

            VAProgressBar progress = control as VAProgressBar;

            // The progress bar is made visible and reset, then stepped once per result in the
            // response. Each step overwrites the text with "<Reading> <item label> ...", so the
            // text ends up naming the last result handled.
            if (progress.txtProgress.Dispatcher.CheckAccess())
            {
                progress.Visibility = Visibility.Visible;
                progress.prgControl.Value = 0;

                foreach (ItemValueResult itemValue in eventArgs.Response.ResultCollection)
                {
                    count++;
                    DataItem item = _DeviceWidget.GetItem(itemValue.Name);
                    if (item == null)
                    {
                        // This return leaves the whole method (or the queued lambda below) at the
                        // first result that is not an item of this widget. Later results are then
                        // not shown.
                        return;
                    }

                    progress.prgControl.Width = 500;
                    progress.prgControl.Minimum = 0;
                    progress.prgControl.Maximum = 100;
                    progress.prgControl.Value = random.Next(0, 100);
                    // Both the "res_Reading" prefix and the item's Definition.Label are resource
                    // keys that are resolved through the device's resource provider.
                    progress.txtProgress.Text = string.Format("{0} {1} ...", this.Device.ResourceProvider.GetString("res_Reading"), this.Device.ResourceProvider.GetString(item.Definition.Label));
                }
            }
            else
            {
                // This is the same update, queued to the progress text's dispatcher. The lambda
                // captures eventArgs, so it reads the response when it runs.
                progress.txtProgress.Dispatcher.BeginInvoke(
                 new System.Action(() =>
                                  {
                                      progress.Visibility = Visibility.Visible;
                                      progress.prgControl.Value = 0;

                                      foreach (ItemValueResult itemValue in eventArgs.Response.ResultCollection)
                                      {
                                          count++;
                                          DataItem item = _DeviceWidget.GetItem(itemValue.Name);
                                          if (item == null)
                                          {
                                              return;
                                          }

                                          progress.prgControl.Width = 500;
                                          progress.prgControl.Minimum = 0;
                                          progress.prgControl.Maximum = 100;
                                          progress.prgControl.Value = random.Next(0, 100);
                                          progress.txtProgress.Text = string.Format("{0} {1} ...", this.Device.ResourceProvider.GetString("res_Reading"), this.Device.ResourceProvider.GetString(item.Definition.Label));
                                      }
                                  }));
            }
        }

        /// <summary>
        /// Event handler for item value changes in the device
        /// </summary>
        /// <param name="sender">Gets raised when an value of particualr item is changed in device</param>
        /// <param name="eventArgs">Event arguments contains the event.</param>
        public override void UserValueChanged(object sender, DataItemEventArgs eventArgs)
        {
            string verificationMsg;
            // The base handler runs before the null checks, so it also sees changes that this
            // method rejects below.
            base.UserValueChanged(sender, eventArgs);

            // Without the item, the widget or its device, none of the checks below can run, so the
            // method logs and stops.
            if (eventArgs == null || eventArgs.Item == null || _DeviceWidget == null || _DeviceWidget.Device == null)
            {
                DPI.Log.Error("ModeEditActionMediator :: UserValueChanged : Verification value is NULL");
                return;
            }

            // Stop read values from the device if the particular task is running

            ReadStopHandler();

            // Assigns the apply button object from the widget to highlight the button, if the widget has unsaved changes

            IControl applyControl = _DeviceWidget.GetControl("Apply");
            // The read is cancelled before this check, so any user change stops a running read
            // even when the widget has no Apply button.
            if (applyControl == null)
            {
                return;
            }

            // The flag is cleared on every user change. Whether the Apply warning applies is then
            // decided again from this change alone.
            _IsClickInitiated = false;
            VAButtonControl apply = applyControl as VAButtonControl;

            // These are the permitted-mode items. Only a change to one of them can arm the Apply
            // warning.
            List<String> listItemsAlarm = new List<string>();
            listItemsAlarm.Add("VA_RBPermitedMode");
            listItemsAlarm.Add("VA_PermitedMode");
            listItemsAlarm.Add("VA_AI1PermitedMode");
            listItemsAlarm.Add("VA_AI2PermitedMode");
            listItemsAlarm.Add("VA_AO1PermitedMode");
            listItemsAlarm.Add("VA_AO2PermitedMode");
            listItemsAlarm.Add("VA_DI1PermitedMode");
            listItemsAlarm.Add("VA_DI2PermitedMode");
            listItemsAlarm.Add("VA_DI3PermitedMode");
            listItemsAlarm.Add("VA_DI4PermitedMode");
            listItemsAlarm.Add("VA_DO1PermitedMode");
            listItemsAlarm.Add("VA_DO2PermitedMode");
            listItemsAlarm.Add("VA_DO3PermitedMode");
            listItemsAlarm.Add("VA_PIDPermitedMode");
            listItemsAlarm.Add("VA_CSPermitedMode");
            listItemsAlarm.Add("VA_OSPermitedMode");

            foreach (string strItem in listItemsAlarm)
            {
                if (eventArgs.Item.Name == strItem)
                {
                    // The sender is used as the item. The warning is armed only when the user
                    // lowers the permitted value below the device value.
                    _PermittedItem = sender as DataItem;
                    if (Convert.ToInt32(_PermittedItem.UserValue) < Convert.ToInt32(_PermittedItem.DeviceValue))
                    {
                        // For example, with a device value of 6 and a user value of 4,
                        // modeDifference is 2. The warning is armed when the block's target, found
                        // or actual mode device value prints as "2".
                        int modeDifference = Convert.ToInt32(_PermittedItem.DeviceValue) - Convert.ToInt32(_PermittedItem.UserValue);

                        // ParentAlarm in the item's definition names the block-mode control whose
                        // modes are compared.
                        IControl control = _DeviceWidget.GetControl(_PermittedItem.Definition.ParentAlarm);
                        if (control != null)
                        {
                            VAAdvancedBlockMode advancedBlockMode = control as VAAdvancedBlockMode;

                            if (advancedBlockMode.TargetModeDataItem.DeviceValue.ToString() == modeDifference.ToString()
                                || advancedBlockMode.FoundTargetModeDataItem.DeviceValue.ToString() == modeDifference.ToString()
                                || advancedBlockMode.ActualModeDataItem.DeviceValue.ToString() == modeDifference.ToString())
                            {
                                // OnbtnControlClick is added to the Apply click, and the flag
                                // makes it show the warning on the next click.
                                if (!_IsClickInitiated)
                                    apply.btnControl.Click += new RoutedEventHandler(OnbtnControlClick);
                                _IsClickInitiated = true;
                            }
                        }
                    }
                }
            }

            // This repaint has no dispatcher check, so it relies on user value changes arriving on
            // the UI thread.
            if (_DeviceWidget.IsDirty)
            {
                apply.btnControl.Background = new SolidColorBrush(System.Windows.Media.Colors.Yellow);
            }
            else
            {
                apply.btnControl.Background = new SolidColorBrush(System.Windows.Media.Colors.White);
            }

            // The resource block target mode prompts only for OOS or AUTO, and only while the
            // widget has unsaved changes. Each value has its own message.
            if (eventArgs.Item.Name == "VA_RBTargetMode")
            {
                if (eventArgs.Item.Text == "OOS" || eventArgs.Item.Text == "AUTO")
                {
                    if (_DeviceWidget.IsDirty)
                    {
                        verificationMsg = string.Empty;
                        if (eventArgs.Item.Text == "OOS")
                        {
                            verificationMsg = this.Device.ResourceProvider.GetString("res_RBOOSMsg");
                        }
                        else if (eventArgs.Item.Text == "AUTO")
                        {
                            verificationMsg = this.Device.ResourceProvider.GetString("res_RBAutoMsg");
                        }

                        // Yes keeps the change and returns, so the checks that follow are skipped.
                        // No puts the device value back as the current enumeration value, then
                        // calls ClearHotItem for the item.
                        if (VAMessageBox.Show_YesNo(this.Device.ResourceProvider, verificationMsg, "res_ApplicationTitle", MessageIcon.StopIcon, true) == MessageBoxResult.Yes)
                        {
                            return;
                        }
                        else
                        {
                            //Revert target mode to the device value
                            VAEnumDataItem item = eventArgs.Item as VAEnumDataItem;
                            if ((item != null) && (item.DeviceValue != null))
                            {
                                item.SetEnumCurrentDataItem(item.DeviceValue.ToString());
                            }

                            _DeviceWidget.ClearHotItem(eventArgs.Item.Name);
                        }
                    }
                }
            }

            // The block target mode prompts for OOS, AUTO or MAN while the widget is dirty. OOS
            // and AUTO share one message, and MAN has its own.
            if (eventArgs.Item.Name == "VA_TargetMode")
            {
                if (eventArgs.Item.Text == "OOS" || eventArgs.Item.Text == "AUTO" || eventArgs.Item.Text == "MAN")
                {
                    if (_DeviceWidget.IsDirty)
                    {
                        verificationMsg = string.Empty;
                        if (eventArgs.Item.Text == "OOS" || eventArgs.Item.Text == "AUTO")
                        {
                            verificationMsg = this.Device.ResourceProvider.GetString("res_TBAutoOSSMsg");
                        }
                        else
                        {
                            verificationMsg = this.Device.ResourceProvider.GetString("res_TBMANMsg");
                        }

                        if (VAMessageBox.Show_YesNo(this.Device.ResourceProvider, verificationMsg, "res_ApplicationTitle", MessageIcon.StopIcon, true) == MessageBoxResult.Yes)
                        {
                            return;
                        }
                        else
                        {
                            //Revert target mode to the device value
                            VAEnumDataItem item = eventArgs.Item as VAEnumDataItem;
                            if ((item != null) && (item.DeviceValue != null))
                            {
                                item.SetEnumCurrentDataItem(item.DeviceValue.ToString());
                            }

                            _DeviceWidget.ClearHotItem(eventArgs.Item.Name);
                        }
                    }
                }
            }

            // These are the per-function-block target modes. A change to any of them, whatever its
            // value, prompts while the widget is dirty, with the same Yes/No handling as above.
            List<String> listItems = new List<string>();
            listItems.Add("VA_AI1TargetMode");
            listItems.Add("VA_AI2TargetMode");
            listItems.Add("VA_AO1TargetMode");
            listItems.Add("VA_AO2TargetMode");
            listItems.Add("VA_DI1TargetMode");
            listItems.Add("VA_DI2TargetMode");
            listItems.Add("VA_DI3TargetMode");
            listItems.Add("VA_DI4TargetMode");
            listItems.Add("VA_DO1TargetMode");
            listItems.Add("VA_DO2TargetMode");
            listItems.Add("VA_DO3TargetMode");
            listItems.Add("VA_PIDTargetMode");
            listItems.Add("VA_CSTargetMode");
            listItems.Add("VA_OSTargetMode");

            foreach (string strItem in listItems)
            {
                if (eventArgs.Item.Name == strItem)
                {
                    if (_DeviceWidget.IsDirty)
                    {
                        verificationMsg = this.Device.ResourceProvider.GetString("res_FunctionBlkMsg");

                        if (VAMessageBox.Show_YesNo(this.Device.ResourceProvider, verificationMsg, "res_ApplicationTitle", MessageIcon.StopIcon, true) == MessageBoxResult.Yes)
                        {
                            return;
                        }
                        else
                        {
                            //Revert target mode to the device value
                            VAEnumDataItem item = eventArgs.Item as VAEnumDataItem;
                            if ((item != null) && (item.DeviceValue != null))
                            {
                                item.SetEnumCurrentDataItem(item.DeviceValue.ToString());
                            }

                            _DeviceWidget.ClearHotItem(eventArgs.Item.Name);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Event gets raised when data items device value gets changed in the device
        /// </summary>
        /// <param name="sender">Gets raised when device value is updated in the device</param>
        /// <param name="eventArgs">Event argument contains event.</param>
        public override void DeviceValueChanged(object sender, DataItemEventArgs eventArgs)
        {
            // Device value changes may arrive on any thread, so each UI update below checks the
            // dispatcher.
            base.DeviceValueChanged(sender, eventArgs);

            // The Apply color is refreshed from the device side as well, so it also follows
            // changes that do not come from the user.
            IControl applyControl = _DeviceWidget.GetControl("Apply");
            if (applyControl == null)
            {
                return;
            }

            VAButtonControl apply = applyControl as VAButtonControl;
            if (_DeviceWidget.IsDirty)
            {
                if (apply.Dispatcher.CheckAccess())
                {
                    apply.btnControl.Background = new SolidColorBrush(System.Windows.Media.Colors.Yellow);
                }
                else
                {
                    apply.Dispatcher.BeginInvoke(
                     new System.Action(() =>
                                          apply.btnControl.Background = new SolidColorBrush(System.Windows.Media.Colors.Yellow)));
                }
            }
            else
            {
                if (apply.Dispatcher.CheckAccess())
                {
                    apply.btnControl.Background = new SolidColorBrush(System.Windows.Media.Colors.White);
                }
                else
                {
                    apply.Dispatcher.BeginInvoke(
                     new System.Action(() =>
                                          apply.btnControl.Background = new SolidColorBrush(System.Windows.Media.Colors.White)));
                }
            }

            List<String> listItems = new List<string>();
            listItems.Add("VA_RBPermitedMode");
            listItems.Add("VA_PermitedMode");
            listItems.Add("VA_AI1PermitedMode");
            listItems.Add("VA_AI2PermitedMode");
            listItems.Add("VA_AO1PermitedMode");
            listItems.Add("VA_AO2PermitedMode");
            listItems.Add("VA_DI1PermitedMode");
            listItems.Add("VA_DI2PermitedMode");
            listItems.Add("VA_DI3PermitedMode");
            listItems.Add("VA_DI4PermitedMode");
            listItems.Add("VA_DO1PermitedMode");
            listItems.Add("VA_DO2PermitedMode");
            listItems.Add("VA_DO3PermitedMode");
            listItems.Add("VA_PIDPermitedMode");
            listItems.Add("VA_CSPermitedMode");
            listItems.Add("VA_OSPermitedMode");

            foreach (string strItem in listItems)
            {
                if (eventArgs.Item.Name == strItem)
                {
                    DataItem item = eventArgs.Item;
                    // A permitted-mode change with no OldValue leaves the block's enumeration as
                    // it is.
                    if (item == null || item.OldValue == null)
                    {
                        return;
                    }

                    IControl control = _DeviceWidget.GetControl(item.Definition.ParentAlarm);
                    if (control != null)
                    {
                        VAAdvancedBlockMode advancedBlockMode = control as VAAdvancedBlockMode;
                        if (advancedBlockMode != null)
                        {
                            VAEnumDataItem advancedBlockModeItem = advancedBlockMode.TargetModeDataItem as VAEnumDataItem;
                            // The block whose target mode uses "VA_CSMode_Enumeration" never has
                            // its enumeration swapped.
                            if (advancedBlockModeItem.EnumerationDefinition.Name == "VA_CSMode_Enumeration")
                                return;

                            // All digits are removed from the current enumeration name, and the
                            // new permitted device value is appended. For example,
                            // "VA_AI1Mode_Enumeration" with device value 5 becomes
                            // "VA_AIMode_Enumeration5".
                            string enumerationName = Regex.Replace(advancedBlockModeItem.EnumerationDefinition.Name, "[0-9]", "");
                            EnumerationDefinition enumeration = base.Device.FDADeviceConfiguration.GetEnumeration(enumerationName + Convert.ToInt16(item.DeviceValue).ToString());
                            // If no enumeration has that name, the current one is kept.
                            if (enumeration == null)
                            {
                                return;
                            }

                            // After the new item list is attached, the device value is selected
                            // again so that the combo box shows the current target mode in the new
                            // list.
                            advancedBlockModeItem.AttachEnumeration(enumeration);
                            if (advancedBlockMode.Dispatcher.CheckAccess())
                            {
                                advancedBlockMode.cmbTargetMode.SelectedItem = advancedBlockMode.TargetModeDataItem.DeviceValue;
                            }
                            else
                            {
                                advancedBlockMode.Dispatcher.BeginInvoke(
                                  new System.Action(() =>
                                              advancedBlockMode.cmbTargetMode.SelectedItem = advancedBlockMode.TargetModeDataItem.DeviceValue));
                            }
                        }
                    }
                }
            }

        }

        /// <summary>
        /// Method to handle the read button press to stop the read operation
        /// </summary>
        private void ReadStopHandler()
        {
            //Stop the read item operation, if the read operation is already in progress
            IControl readControl = _DeviceWidget.GetControl("Read");
            // Without a Read button there is no read to cancel, so nothing is done.
            if (readControl == null)
            {
                return;
            }
            VAButtonControl Read = readControl as VAButtonControl;
            if (Read != null)
            {
                // The cancel runs on the Read button's dispatcher: directly if already there,
                // otherwise queued.
                if (Read.Dispatcher.CheckAccess())
                {
                    ReadAdvancedBlockMode(Read);
                }
                else
                {
                    Read.Dispatcher.BeginInvoke(new System.Action(() => ReadAdvancedBlockMode(Read)));
                }
            }
        }

        /// <summary>
        /// Method to cancel reading the Advanced block mode parameters from the device
        /// </summary>
        /// <param name="Read">Control</param>
        private void ReadAdvancedBlockMode(VAButtonControl Read)
        {
            // The cancel also needs the ModeProgress control. Without it, the subscription and
            // request state is left untouched.
            if (_DeviceWidget == null)
            {
                return;
            }

            IControl progressControl = _DeviceWidget.GetControl("ModeProgress");

            if (progressControl == null)
            {
                return;
            }

            VAProgressBar progress = progressControl as VAProgressBar;

            //cancel the request
            _DeviceWidget.UnSubscribe();
            (base.Device.DataSource as DPI.Network.DataSource).DisposeRequestQueue();
            // The widget unsubscribes and the data source's request queue is disposed. Then the
            // widget's subscription list is emptied and its outstanding requests are cancelled, so
            // no further results update the progress display.
            _DeviceWidget.WidgetSubscriptions.Clear();
            _DeviceWidget.CancelRequests();

            // The button text goes back to the localized "res_Read" and the progress bar is
            // hidden.
            Read.btnControl.Content = this.Device.ResourceProvider.GetString("res_Read");
            progress.Visibility = Visibility.Collapsed;
        }

        /// <summary>
        /// Method to display warning message if user changes the Permitted mode.
        /// </summary>
        /// <param name="sender">Event initiator</param>
        /// <param name="e">Event arguments</param>
        private void OnbtnControlClick(object sender, RoutedEventArgs e)
        {
            // The warning shows only when a lowered permitted mode was recorded. It names the
            // item's label between the two resource messages, then clears both fields. The handler
            // stays attached to the button, so later clicks show nothing until another change arms
            // it.
            if (_IsClickInitiated)
            {
                VAMessageBox.Show(_DeviceWidget.ResourceProvider, _DeviceWidget.ResourceProvider.GetString("res_PermittedModeMsg") + " " + _DeviceWidget.ResourceProvider.GetString(_PermittedItem.Definition.Label)
                   + "\n\n" + _DeviceWidget.ResourceProvider.GetString("res_ChangePermitted"), "res_ApplicationTitle", MessageIcon.WarningIcon, true);
                _IsClickInitiated = false;
                _PermittedItem = null;
            }
        }

        /// <summary>
        /// With disposable true, the reference to the recorded permitted item is dropped before the
        /// base disposal runs.
        /// </summary>
        protected override void Dispose(bool disposable)
        {
            if (disposable)
            {
                //Dispose managed resources
                _PermittedItem = null;
            }

            base.Dispose(disposable);
        }
    }
}
