/*
 * Backs a device command screen. It writes single values to named device variables, such as
 * timezone, daylight saving, teach-in options, MCU reset, smart code, a packed password, valve
 * stop and teach-in limits, and reports each result in a message box. SendCommand chooses its
 * write by the WidgetName field, which the caller must set first. For backup and restore,
 * PrepareBackupRestoreScreen reads access levels on a background worker behind a progress window
 * and fills BackupDictionary and DtForRestore with the entries the connected user level allows.
 * SendBackupRestoreCmd later looks a variable up in those collections, writes it and polls until
 * the device reports completion.
 */
#region Namespace Imports

using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using DPI;
using DPI.Common;
using DPI.Data;
using DPI.DTMCore;
using DPI.Network;
using DPI.UI;
using DPI.UI.Communication;
using Microsoft.Practices.Composite.Events;
using Microsoft.Practices.Composite.Logging;
using Microsoft.Practices.Composite.Presentation.Commands;
using ItemCollection = DPI.Data.ItemCollection;

#endregion

namespace PRINENOR.Controls.ViewModels
{
    /// <summary>
    /// Class for RTS command screen.
    /// </summary>
    public class RTSCommandViewModel : BaseViewModel
    {
        #region Private Variables

        /// <summary>
        /// Private variable for device.
        /// </summary>
        private DeviceUI _Device = null;

        public int ValueToSend = 0;

        /// <summary>
        /// BG Worker for Reading Register Details
        /// </summary>
        private BackgroundWorker BgWorker;

        /// <summary>
        /// Progress window instance.
        /// </summary>
        private VAProgressWindow ProgressWindow;

        /// <summary>
        /// Column names of DtForRestore; SendBackupRestoreCmd matches on RestoreTypes and reads
        /// FDAVariableName, and callers can use the same names to read the other columns.
        /// </summary>
        public const string RestoreTypes = "RestoreTypes";
        public const string RestoreParameters = "RestoreParameters";
        public const string RestoreForOptions = "RestoreForOptions";
        public const string FDAVariableName = "FDAVariableName";

        #endregion

        #region Public Properties
        /// <summary>
        /// Gets or sets close command.
        /// </summary>
        public DelegateCommand<object> CloseCommand { get; set; }

        /// <summary>
        /// Close event.
        /// </summary>
        public event OnClosedDelegate Close;
        /// <summary>
        /// Maps a localized backup display name to the device variable that starts that backup. It
        /// is rebuilt by each successful permission read and holds only the backups the user level
        /// allows.
        /// </summary>
        public Dictionary<string, string> BackupDictionary { get; set; }
        /// <summary>
        /// One row per restore action the user level allows: display name, option dictionary for
        /// parameters, shared dictionary of permission options, and the device variable to write.
        /// It stays null until a permission read succeeds.
        /// </summary>
        public DataTable DtForRestore { get; set; }

        #endregion

        #region Constructor
        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="unityContainer">Unity container.</param>
        /// <param name="eventAggregator">Event aggregator.</param>
        /// <param name="deviceUI">device.</param>
        public RTSCommandViewModel(IDPIContainer unityContainer, IEventAggregator eventAggregator, DeviceUI deviceUI) : base(unityContainer, eventAggregator, deviceUI.ResourceProvider)
        {
            _Device = deviceUI as DeviceUI;
            _Device.SetCommunicationStatus(0);
            // Closing runs Cancel, which raises Close and then disposes this view model.
            CloseCommand = new DelegateCommand<object>(Cancel);
            HelpCommand = new DelegateCommand<object>(Help);
        }
        #endregion

        #region Public Methods

        /// <summary>
        /// Set date and time to the device.
        /// </summary>
        /// <param name="dateTime"></param>
        /// <param name="timeZoneInfo"></param>
        /// <returns></returns>
        public bool SetDateAndTime(DateTime dateTime, TimeZoneInfo timeZoneInfo)
        {
            // The flag is cleared in the finally block, so it is reset even when a write throws.
            _Device.IsDataMonitoring = true;
            bool success = true;

            try
            {
                if (timeZoneInfo != null)
                {
                    // Write Local timezone to device
                    var offset = Convert.ToInt32(timeZoneInfo.BaseUtcOffset.TotalMinutes);
                    // The offset is in whole minutes, so UTC+05:30 gives 330. BaseUtcOffset leaves
                    // out daylight saving. A null timeZoneInfo skips this write and keeps success
                    // true.
                    if (StatusCode.IsGood(_Device.Write("VA_Timezone", offset)))
                    {
                        success = true;
                    }
                    else
                    {
                        success = false;
                    }
                }

                // The clock is written only after the timezone write succeeded or was skipped, so
                // a failed timezone write leaves the clock untouched and returns false.
                if (success)
                {
                    if (StatusCode.IsGood(_Device.Write("VA_RTSSynchronizeClock", dateTime)))
                    {
                        success = true;
                    }
                    else
                    {
                        success = false;
                    }
                }
            }
            catch (Exception)
            {
                // Any exception from either write turns into a false result rather than reaching
                // the caller.
                success = false;
            }
            finally
            {
                _Device.IsDataMonitoring = false;
            }

            return success;
        }


        /// <summary>
        /// Send command to the device.
        /// </summary>
        /// <param name="ValueToSend">Selected value from UI</param>
        /// <param name="strValue">String value form UI</param>
        public void SendCommand(int ValueToSend,string strValue = "")
        {
            // Each branch does one device write and shows its own success or error box. An
            // unmatched WidgetName, including the empty default, does nothing.
            switch(WidgetName)
            {
                case "Timezone":
                    {
                        StatusCode status = StatusCode.Bad;
                        // Write Local timezone to device
                        status = _Device.Write("VA_Timezone", ValueToSend); // This writes the Index of the Timezone

                        if (!StatusCode.IsGood(status))
                        {
                            VAMessageBox.Show(_Device.ResourceProvider, _Device.ResourceProvider.GetString("res_FailedToWriteTimezone"), "res_ApplicationTitle", MessageIcon.ErrorIcon, true);
                        }

                        if (StatusCode.IsGood(status))
                        {
                            VAMessageBox.Show(_Device.ResourceProvider, _Device.ResourceProvider.GetString("res_TimezoneWriteSuccessful"), "res_ApplicationTitle", MessageIcon.InformationIcon, true);
                        }
                        break;
                    }
                case "DaylightSaving":
                    {
                        //send the command for daylight saving status to the device
                        if (SetDaylightSavingTime(ValueToSend))
                        {
                            VAMessageBox.Show(_Device.ResourceProvider, _Device.ResourceProvider.GetString("res_DaylightSavingWriteSuccessful"), "res_ApplicationTitle", MessageIcon.InformationIcon, true);
                        }
                        else
                        {
                            VAMessageBox.Show(_Device.ResourceProvider, _Device.ResourceProvider.GetString("res_FailedToWriteDaylightSaving"), "res_ApplicationTitle", MessageIcon.ErrorIcon, true);
                        }
                        break;
                    }
                case "TeachIn":
                    {
                        StatusCode status = StatusCode.Bad;
                        status = _Device.Write("VA_TeachInOptions", ValueToSend); // This writes the Index of the TeachInOptions

                        if (!StatusCode.IsGood(status))
                        {
                            VAMessageBox.Show(_Device.ResourceProvider, _Device.ResourceProvider.GetString("res_FailedToWriteTeachInOptions"), "res_ApplicationTitle", MessageIcon.ErrorIcon, true);
                        }

                        if (StatusCode.IsGood(status))
                        {
                            VAMessageBox.Show(_Device.ResourceProvider, _Device.ResourceProvider.GetString("res_TeachInOptionsWriteSuccessful"), "res_ApplicationTitle", MessageIcon.InformationIcon, true);
                        }
                        break;
                    }
                case "ResetMCU":
                    {
                        // Nothing is written unless the user answers Yes to the warning.
                        if (VAMessageBox.Show_YesNo(_Device.ResourceProvider, _Device.ResourceProvider.GetString("res_ResetMCUWarning"), "res_ApplicationTitle",
                            MessageIcon.WarningIcon, true) == MessageBoxResult.Yes)
                        {
                            StatusCode status = StatusCode.Bad;
                            status = _Device.Write("VA_ResetMCU", ValueToSend); //reset MCU

                            // Unlike the IsGood checks above, only a status equal to the exact
                            // good code counts as success here.
                            if (status == StatusCode.Good.Code)
                            {
                                VAMessageBox.Show(_Device.ResourceProvider, _Device.ResourceProvider.GetString("res_ResetMCUSuccessful"), "res_ApplicationTitle", MessageIcon.InformationIcon, true);
                            }
                            else
                            {
                                VAMessageBox.Show(_Device.ResourceProvider, _Device.ResourceProvider.GetString("res_ResetMCUNotSuccessful"), "res_ApplicationTitle", MessageIcon.ErrorIcon, true);
                            }
                        }
                        break;
                    }
                case "SetSmartCode":
                    {
                        StatusCode status = StatusCode.Bad;
                        // strValue is written as it stands, with no conversion.
                        status = _Device.Write("VA_SetSmartCode", strValue);
                        if (status == StatusCode.Good.Code)
                        {
                            VAMessageBox.Show(_Device.ResourceProvider, _Device.ResourceProvider.GetString("res_SetSmartCodeSuccessful"), "res_ApplicationTitle", MessageIcon.InformationIcon, true);
                        }
                        else
                        {
                            VAMessageBox.Show(_Device.ResourceProvider, _Device.ResourceProvider.GetString("res_SetSmartCodeNotSuccessful"), "res_ApplicationTitle", MessageIcon.ErrorIcon, true);
                        }
                        break;
                    }
                case "ChangePassword":
                    {
                        // The cast keeps only the low byte, so 258 becomes 2.
                        byte userGroup = (byte)ValueToSend;

                        // ConvertPassword always returns 10 bytes, so the copy loop below runs 5
                        // times and fills sendValues[2] to sendValues[11] exactly.
                        byte[] values = ConvertPassword(strValue); 
                        
                        byte[] sendValues = new byte[12];

                        // The frame is 12 bytes: byte 0 is 0x00, byte 1 is the user group, then
                        // five 16-bit packed words.
                        sendValues[0] = 0x00;
                        sendValues[1] = userGroup;

                        int index = 2;
                        for (int cnt = 0; cnt <= values.Length - 2; cnt+=2)
                        {
                            // Each byte pair is swapped. With BitConverter's little-endian output
                            // on common platforms, every word is therefore sent high byte first.
                            sendValues[index] = values[cnt+1];
                            sendValues[index + 1] = values[cnt];
                            index += 2;
                        }

                        if (_Device.Write("VA_ChangePassword", sendValues) == StatusCode.Good.Code)
                        {
                            VAMessageBox.Show(_Device.ResourceProvider, _Device.ResourceProvider.GetString("res_ChangePasswordSuccessful"), "res_ApplicationTitle", MessageIcon.InformationIcon, true);
                        }
                        else
                        {
                            VAMessageBox.Show(_Device.ResourceProvider, _Device.ResourceProvider.GetString("res_ChangePasswordNotSuccessful"), "res_ApplicationTitle", MessageIcon.ErrorIcon, true);
                        }
                        break;
                    }
            }
        }

        /// <summary>
        /// Convert the string value to the KKS number. Logic specific to VA password conversion.
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public byte[] ConvertPassword(string value)
        {
            // ToUpper lets lower-case letters map like upper case. A null value throws here.
            byte[] tmpEntry = System.Text.Encoding.ASCII.GetBytes(value.ToUpper());

            // Holds 15 symbol slots. Unused slots stay 0, so input shorter than 15 characters is
            // padded with blanks and any characters after the 15th are ignored.
            byte[] kksArray = new byte[15];
            for (int i = 0; i < kksArray.Length; i++)
            {
                if (i < tmpEntry.Length)
                {
                    // Bytes in the range 47 to 57 and all other bytes up to 90 ('Z') are shifted
                    // by different offsets, and a byte below 47 or above 90 becomes 0 as a blank,
                    // so each symbol becomes a number from 0 to 36 for the base-37 packing below.
                    if (tmpEntry[i] >= 47 && tmpEntry[i] <= 57)
                    {
                        kksArray[i] = (byte)(tmpEntry[i] - 47);
                    }
                    else if (tmpEntry[i] < 47 || tmpEntry[i] > 90)
                    {
                        kksArray[i] = 0;
                    }
                    else
                    {
                        kksArray[i] = (byte)(tmpEntry[i] - 54);
                    }
                }
            }

            int index = 0;
            byte[] kksResult = new byte[10];
            // Each pass packs three symbols as a base-37 number into one ushort, giving 5 words in
            // 10 bytes. The largest value is 36*1369+36*37+36 = 50652, which fits in 16 bits.
            for (int i = 0; i < kksResult.Length; i = i + 2)
            {
                // Example: "A" is byte 65, so kksArray[0] = 11 and the first word is 11*1369 =
                // 15059 = 0x3AD3. On a little-endian machine kksResult[0] = 0xD3 and kksResult[1]
                // = 0x3A.
                ushort packedSymbols = (ushort)(kksArray[index] * 37 * 37 + kksArray[index + 1] * 37 + kksArray[index + 2]);
                index = index + 3;
                byte[] packedBytes = BitConverter.GetBytes(packedSymbols);

                // BitConverter orders these two bytes by the machine's endianness. SendCommand
                // swaps each pair before sending.
                kksResult[i] = packedBytes[0];
                kksResult[i + 1] = packedBytes[1];
            }

            return kksResult;
        }

        /// <summary>
        /// Convert the string value to the KKS number. Logic specific to VA password conversion.
        /// </summary>
        /// <param name="userEntry"></param>
        /// <returns></returns>
        private byte[] GetKKSNumber(string userEntry)
        {
            // Same symbol mapping and base-37 packing as ConvertPassword, except that only byte 32
            // (space) is zeroed. Every byte outside 47 to 57 other than 32 is reduced by 54.
            byte[] tmpEntry = System.Text.Encoding.ASCII.GetBytes(userEntry.ToUpper());

            byte[] kksArray = new byte[15];
            for (int i = 0; i < kksArray.Length; i++)
            {
                if (i < tmpEntry.Length)
                {
                    if (tmpEntry[i] >= 47 && tmpEntry[i] <= 57)
                    {
                        kksArray[i] = (byte)(tmpEntry[i] - 47);
                    }
                    else if (tmpEntry[i] == 32)
                    {
                        kksArray[i] = 0;
                    }
                    else
                    {
                        kksArray[i] = (byte)(tmpEntry[i] - 54);
                    }
                }
            }

            byte[] kksResult = new byte[10];

            int index = 0;

            // Five passes consume kksArray[0] to kksArray[14] in groups of three, giving 10 bytes.
            for (int i = 0; i < kksResult.Length; i = i + 2)
            {
                ushort packedSymbols = (ushort)(kksArray[index] * 37 * 37 + kksArray[index + 1] * 37 + kksArray[index + 2]);
                index = index + 3;
                byte[] packedBytes = BitConverter.GetBytes(packedSymbols);

                kksResult[i] = packedBytes[0];
                kksResult[i + 1] = packedBytes[1];
            }
            return kksResult;
        }


        /// <summary>
        /// Stop actuator.
        /// </summary>
        public void StopActuator()
        {
                // A failed write shows an error box, while success is silent.
                int valveStop = 4;
                if (!StatusCode.IsGood(_Device.Write("VA_ValveStop", valveStop)))
                {
            
                    VAMessageBox.Show(_Device.ResourceProvider, _Device.ResourceProvider.GetString("res_StopOperationIsNotSuccessful"), "res_ApplicationTitle", MessageIcon.ErrorIcon, true);
                }
        }

        /// <summary>
        /// Write Save Teach In Limits. 
        /// </summary>
        public void SetTeachInLimits(bool SetOpenLimit)
        {
            StatusCode status = StatusCode.Bad;

            // 17 is written for the open limit and 18 for the close limit, both to the same
            // variable.
            int SaveOpenLimit = 17, SaveCloseLimit = 18;
            if (SetOpenLimit)
            {
                status = _Device.Write("VA_TechIn", SaveOpenLimit);
            }
            else
            {
                status = _Device.Write("VA_TechIn", SaveCloseLimit);
            }

            if (!StatusCode.IsGood(status))
            {
                // Only failure is reported; a successful write shows no message.
                VAMessageBox.Show(_Device.ResourceProvider, _Device.ResourceProvider.GetString("res_FailedToWriteTeachInLimit"), "res_ApplicationTitle", MessageIcon.ErrorIcon, true);
            }
        }

        /// <summary>
        /// Set daylight saving time for the device.
        /// </summary>
        /// <param name="valueToSend"></param>
        /// <returns></returns>
        public bool SetDaylightSavingTime(int valueToSend)
        {
            // Returns true for any good status. SendCommand uses this result to pick its success
            // or error message.
            return StatusCode.IsGood(_Device.Write("VA_DaylightSaving", valueToSend));
        }

        /// <summary>
        /// Close widget method.
        /// </summary>
        /// <param name="parameter"></param>
        public override void Cancel(object parameter)
        {
            // Close is raised before Dispose so that listeners can react while the view model is
            // still intact.
            CloseView();
            Dispose(true);
        }

        /// <summary>
        /// Close command.
        /// </summary>
        private void CloseView()
        {
            // Close has no default handler, so nothing happens when no view has subscribed.
            if (Close != null)
                Close();
        }

        #endregion
        /// <summary>
        /// Selects the SendCommand branch. Its value must equal one of the case labels, such as
        /// "Timezone" or "ChangePassword".
        /// </summary>
        public string WidgetName = string.Empty;
        #region Read Restore Options (FDA100X/POSIDYNE)

        /// <summary>BgWorker for Reading Register values related to the Widget</summary>
        public void PrepareBackupRestoreScreen()
        {
            // The flag stays set until OnPermissionsCompleted clears it on the UI thread.
            _Device.IsDataMonitoring = true;
            BgWorker = new BackgroundWorker();
            BgWorker.WorkerSupportsCancellation = true;
            BgWorker.DoWork += ReadPermissionsDoWork;
            BgWorker.RunWorkerCompleted += OnPermissionsCompleted;

            // Invoke runs the block on the UI thread and waits, because the progress window is a
            // UI element. The worker is attached and started before the window is shown, so the
            // window can follow its progress, and the completed handler closes the window.
            Application.Current.Dispatcher.Invoke(
            (Action)(() =>
            {
                ProgressWindow =
                    new VAProgressWindow(UnityContainer)
                    {
                        Information = _Device.ResourceProvider.GetString("res_PleaseWait"),
                    };

                ProgressWindow.AttachWorker(BgWorker);
                BgWorker.RunWorkerAsync();

                ProgressWindow.ShowProgress(ProgressType.Large);
            }));
        }

        /// <summary>BgWorker for Reading Backup and Restore Permissions</summary>
        private void ReadPermissionsDoWork(object sender, DoWorkEventArgs e)
        {
            // Runs on the worker thread. All ten access items are read in one Read call, and each
            // returned value is the minimum user level an entry needs.
            ItemCollection items = new ItemCollection();
            ItemValueResultCollection values = new ItemValueResultCollection();
            DiagnosticInfoCollection diags = null;

            StatusCode st = StatusCode.Bad;

            items.Add(new Item() { Name = "VA_RestoreDefaultValuesReadAccess" });
            items.Add(new Item() { Name = "VA_FactoryBackupReadAccess" });
            items.Add(new Item() { Name = "VA_RestoreFactoryBackupReadAccess" });
            items.Add(new Item() { Name = "VA_WorkshopBackupReadAccess" });
            items.Add(new Item() { Name = "VA_RestoreWorkshopBackupReadAccess" });
            items.Add(new Item() { Name = "VA_ServiceBackupReadAccess" });
            items.Add(new Item() { Name = "VA_RestoreServiceBackupReadAccess" });
            items.Add(new Item() { Name = "VA_CustomerBackupReadAccess" });
            items.Add(new Item() { Name = "VA_RestoreCustomerBackupReadAccess" });
            items.Add(new Item() { Name = "VA_RestoreOldBackupReadAccess" });

            st = _Device.Read(new OperationContext(), items, out values, out diags);

            // On a bad status or an empty result the collections are left as they were and
            // e.Result is set to false. On success e.Result stays null.
            if (StatusCode.IsGood(st) && values != null && values.Count > 0)
            {
                // These option dictionaries are shared by reference by every row that uses them,
                // so changing one affects all of those rows.
                Dictionary<int, string> restoreOldBackup = new Dictionary<int, string>();
                Dictionary<int, string> partiallyBackup = new Dictionary<int, string>();
                Dictionary<int, string> defaultRestore = new Dictionary<int, string>();
                Dictionary<int, string> restoreForOptions = new Dictionary<int, string>();

                // Recreated on each successful read, which drops entries from an earlier run. Two
                // backups with the same localized name would make Add throw, and the worker
                // reports that as e.Error.
                BackupDictionary = new Dictionary<string, string>();

                restoreOldBackup.Add(0, ResourceProvider.GetString("res_IgnoreParameters"));
                restoreOldBackup.Add(3, ResourceProvider.GetString("res_AllParameters"));

                partiallyBackup.Add(0, ResourceProvider.GetString("res_IgnoreParameters"));
                partiallyBackup.Add(1, ResourceProvider.GetString("res_WithoutEndLimits"));
                partiallyBackup.Add(3, ResourceProvider.GetString("res_WithEndLimits"));

                defaultRestore.Add(0, ResourceProvider.GetString("res_IgnoreParameters"));

                restoreForOptions.Add(2, ResourceProvider.GetString("res_ParameterPermissions"));
                restoreForOptions.Add(3, ResourceProvider.GetString("res_CommandPermissions"));
                restoreForOptions.Add(4, ResourceProvider.GetString("res_CategoryPermissions"));
                restoreForOptions.Add(5, ResourceProvider.GetString("res_LocalPasswords"));
                restoreForOptions.Add(6, ResourceProvider.GetString("res_WirelessPasswords"));

                DtForRestore = new DataTable();

                DtForRestore.Columns.Add(RestoreTypes, typeof(string));
                DtForRestore.Columns.Add(RestoreParameters, typeof(Dictionary<int, string>));
                DtForRestore.Columns.Add(RestoreForOptions, typeof(Dictionary<int, string>));
                DtForRestore.Columns.Add(FDAVariableName, typeof(string));

                // USER_LEVEL is read from the connection properties and converted to an int. An
                // entry is offered only when its access value is not above it, so an access value
                // of 2 shows for levels 2 and up.
                int userLevel = Convert.ToInt32(_Device.DataSource.ConnectionProperties["USER_LEVEL"]);

                foreach (ItemValueResult result in values)
                {
                    // A null value, such as an item the device did not return, hides that entry.
                    if (result.Value != null && Convert.ToInt32(result.Value) <= userLevel)
                    {
                        switch (result.Name)
                        {
                            // Read-access items for restores add a row to DtForRestore, while
                            // plain backup items add an entry to BackupDictionary.
                            case "VA_RestoreDefaultValuesReadAccess":
                                {
                                    DtForRestore.Rows.Add(ResourceProvider.GetString("res_RestoreDefaultValues"), defaultRestore, restoreForOptions, "VA_RestoreDefaultValues");

                                    break;
                                }
                            case "VA_FactoryBackupReadAccess":
                                {
                                    BackupDictionary.Add(ResourceProvider.GetString("res_FactoryBackup"), "VA_FactoryBackup");
                                    break;
                                }
                            case "VA_RestoreFactoryBackupReadAccess":
                                {
                                    DtForRestore.Rows.Add(ResourceProvider.GetString("res_RestoreFactoryBackup"), partiallyBackup, restoreForOptions, "VA_RestoreFactoryBackup");

                                    break;
                                }

                            case "VA_WorkshopBackupReadAccess":
                                {
                                    BackupDictionary.Add(ResourceProvider.GetString("res_WorkshopBackup"), "VA_WorkshopBackup");
                                    break;
                                }
                            case "VA_RestoreWorkshopBackupReadAccess":
                                {
                                    DtForRestore.Rows.Add(ResourceProvider.GetString("res_RestoreWorkshopBackup"), partiallyBackup, restoreForOptions, "VA_RestoreWorkshopBackup");


                                    break;
                                }
                            case "VA_ServiceBackupReadAccess":
                                {
                                    BackupDictionary.Add(ResourceProvider.GetString("res_ServiceBackup"), "VA_ServiceBackup");
                                    break;
                                }
                            case "VA_RestoreServiceBackupReadAccess":
                                {
                                    DtForRestore.Rows.Add(ResourceProvider.GetString("res_RestoreServiceBackup"), partiallyBackup, restoreForOptions, "VA_RestoreServiceBackup");



                                    break;
                                }
                            case "VA_CustomerBackupReadAccess":
                                {
                                    BackupDictionary.Add(ResourceProvider.GetString("res_CustomerBackup"), "VA_CustomerBackup");
                                    break;
                                }
                            case "VA_RestoreCustomerBackupReadAccess":
                                {
                                    DtForRestore.Rows.Add(ResourceProvider.GetString("res_RestoreCustomerBackup"), partiallyBackup, restoreForOptions, "VA_RestoreCustomerBackup");




                                    break;
                                }
                            case "VA_RestoreOldBackupReadAccess":
                                {
                                    DtForRestore.Rows.Add(ResourceProvider.GetString("res_RestoreOldBackup"), restoreOldBackup, restoreForOptions, "VA_RestoreOldBackup");
                                    break;
                                }
                        }


                    }
                }
            }
            else
                e.Result = false;

        }

        /// <summary>Completed event of BgWorker for Reading Register Details</summary>
        private void OnPermissionsCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // Runs on the UI thread after the worker ends and clears the flag set by
            // PrepareBackupRestoreScreen, whatever the outcome.
            _Device.IsDataMonitoring = false; ;

            // The view is closed when the worker threw, which arrives here as e.Error, or when the
            // result holds true. A null or false result leaves it open.
            if (e.Error != null || (e.Result != null && Convert.ToBoolean(e.Result)))
            {
                // Close shell
                Cancel(null);
            }

            // The window is closed after any Cancel call and then dropped, so a later run creates
            // a new one.
            if (ProgressWindow != null)
            {
                // Close the loading window
                ProgressWindow.Close();
                ProgressWindow = null;
            }
        }

        /// <summary>
        /// Send backup and restore command to device.
        /// </summary>
        /// <param name="Type"></param>
        /// <param name="ValueToSend"></param>
        /// <param name="IsRestoreBackup"></param>
        /// <returns></returns>
        public bool? SendBackupRestoreCmd(string Type, int ValueToSend, bool IsRestoreBackup)
        {
            // Returns null when the user declines the Modbus confirmation, true when the device
            // reports completion, and false otherwise, including after an exception.
            string variable = string.Empty;
            bool stat = false;
            try
            {
                //set the IsDataMonitoring flag to true
                _Device.IsDataMonitoring = true;

                if (IsRestoreBackup)
                {
                    // Only Modbus devices ask for confirmation before a restore. Returning null
                    // from inside try still runs the finally block.
                    if (_Device.Identity.ProtocolType == "Modbus" && VAMessageBox.Show_YesNo(_Device.ResourceProvider, _Device.ResourceProvider.GetString("res_RestoreUserConfirm"), "res_ApplicationTitle", MessageIcon.QuestionIcon, true) != MessageBoxResult.Yes)
                    {
                        return null;
                    }

                    // Takes the variable of the first row whose display name equals Type. This
                    // relies on DtForRestore having been filled by a permission read.
                    variable = DtForRestore.AsEnumerable().Where(row => row.Field<string>(RestoreTypes) == Type).Select(row => row.Field<string>(FDAVariableName)).FirstOrDefault();
                }
                else
                    variable = BackupDictionary[Type];

                // The variable is written to start the action and then read back to learn its
                // progress, so one variable both starts the action and reports its state.
                if (StatusCode.IsGood(_Device.Write(variable, ValueToSend)))
                {
                    int counter = 0;
                    //Wait till the write command is completed. 
                    // Read the variable again after 1 sec while the value read is 1 (Busy); 0 means completed.
                    // Do this for at most 10 retries.
                    object readValue = 2;
                    do
                    {
                        // Blocks the calling thread for up to ten one-second waits, about ten
                        // seconds in all.
                        Thread.Sleep(1000);
                        readValue = 2;
                        _Device.Read(variable, out readValue);
                        counter++;
                    } while (Convert.ToInt32(readValue) == 1 && counter < 10);

                    // Only a final 0 counts as success. For example, reads of 1, 1, 0 end after
                    // three seconds with true, while ten reads of 1 end with false.
                    if (Convert.ToInt32(readValue) == 0)
                    {
                        stat = true;
                    }
                }
                return stat;
            }
            catch (Exception ex)
            {
                // Logs the thread id, the assembly-qualified method name and the message. The
                // exception is swallowed, so the caller sees false.
                Log.ErrorException(Thread.CurrentThread.ManagedThreadId, Assembly.GetExecutingAssembly().GetName().Name + "." + MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, "Exception raised:" + ex.Message, ex);
            }
            finally
            {
                // Runs on every exit path, including the early null return and exceptions.
                _Device.IsDataMonitoring = false;
            }
            return stat;
        }
        #endregion
    }
}
