/*
 * Dialog view model that creates or edits one XTERS232 serial communication setting inside the
 * application's preferences. The constructor reads Preference from the network service's
 * preference model and, if one is found, fills the COM port, baud rate, mode and user choices with
 * defaults. Initialize then reloads those choices from the setting behind an existing node. Save
 * checks the timeout delay, accepts only when the AES-encrypted password equals the fixed value
 * stored for the selected user, and builds or updates the setting. It then persists the setting
 * through the preference model, publishes a tree refresh event and closes. Dispose tears down the
 * cached Preference graph.
 */
using DPI.Data;
using System;
using DPI.Common;
using DPI.UI;
using Microsoft.Practices.Composite.Events;
using DPI.Localization;
using System.Collections.Generic;
using DPI.Util;
using System.Linq;
using System.Reflection;
using System.Threading;
using PRINENOR.Controls.Events;
using DPI.Windows;
using DPI.Controls;
using System.IO.Ports;
using System.Collections.ObjectModel;
using System.Security.Cryptography;
using System.IO;
using DPI.Network;
using System.Text;
using VA.Database;
using System.Text.RegularExpressions;
using VA.Core;
using System.Windows;

namespace PRINENOR.Controls.ViewModels
{
    /// <summary>
    /// Provides users to configure XTERS232 settings details
    /// </summary>
    public class XTERS232SettingViewModel : BaseViewModel
    {
        /// <summary>
        /// Key and IV for EncryptStringToBytes_Aes. Because both are fixed per instance, the same
        /// password always yields the same ciphertext, which is what lets Save compare it with
        /// stored strings.
        /// </summary>
        private readonly byte[] parseValue = System.Text.Encoding.UTF8.GetBytes("KEY_PLACEHOLDER!"); 
        private readonly byte[] IV = System.Text.Encoding.UTF8.GetBytes("IV_PLACEHOLDER!!");
        /// <summary>
        /// Implementation of On Close event
        /// </summary>
        public event OnClosedDelegate Close;

        /// <summary>
        /// Chooses create or update in Save. LoadModes also disables the mode choice when this is
        /// false.
        /// </summary>
        private bool _IsNew;
        /// <summary>
        /// Tree node being added under or edited. Its ID finds the existing setting, and its Mode,
        /// ComPort, IPAddress and IPPort build the key passed to the save call.
        /// </summary>
        private INode _SelectedNode;

        /// <summary>
        /// Gets or sets preference
        /// </summary>
        protected Preference _Preference;
        private IPreferenceSettingModel _PreferenceSettingModel;
        private BaudRate _SelectedBaudRate;
        private ObservableCollectionEx<BaudRate> _BaudRates;

        /// <summary>
        /// Gets or sets Timeout Delay
        /// </summary>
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

        /// <summary>
        /// Gets or sets SelectedBaudRate
        /// </summary>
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

        /// <summary>
        /// Gets or sets BaudRates
        /// </summary>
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
        ObservableCollectionEx<XTERS232User> _UserName;
        /// <summary>
        /// Gets or sets User Names
        /// </summary>
        public ObservableCollectionEx<XTERS232User> UserName
        {
            get
            {
                return _UserName;
            }

            set
            {
                _UserName = value;
                OnPropertyChanged("UserName");
            }
        }
        string _OperatorID;
        /// <summary>
        /// Gets or sets OperatorID
        /// </summary>
        public string OperatorID
        {
            get
            {
                return _OperatorID;
            }

            set
            {
                _OperatorID = value;
                OnPropertyChanged("OperatorID");
            }
        }


        string _Password;
        /// <summary>
        /// Gets or sets Password
        /// </summary>
        public string Password
        {
            get
            {
                return _Password;
            }
            set
            {
                _Password = value;
                OnPropertyChanged("Password");
            }
        }
        /// <summary>
        /// Starts enabled for a new setting. LoadModes turns it off for an edit so the mode cannot
        /// be changed.
        /// </summary>
        bool _IsEnable = true;
        /// <summary>
        /// Gets or sets IsEnable
        /// </summary>
        public bool IsEnable
        {
            get
            {
                return _IsEnable;
            }
            set
            {
                _IsEnable = value;
                OnPropertyChanged("IsEnable");
            }
        }
        private XTERS232Mode _SelectedMode;
        /// <summary>
        /// Gets or sets Mode
        /// </summary>
        public XTERS232Mode SelectedMode
        {
            get
            {
                return _SelectedMode;
            }

            set
            {
                _SelectedMode = value;
                OnPropertyChanged("SelectedMode");
            }
        }

        private XTERS232User _SelectedUser;
        /// <summary>
        /// Gets or sets User Names
        /// </summary>
        public XTERS232User SelectedUser
        {
            get
            {
                return _SelectedUser;
            }

            set
            {
                _SelectedUser = value;
                OnPropertyChanged("SelectedUser");
            }
        }

        /// <summary>
        /// The default of 4000 lies inside the 100 to 5000 range IsValid accepts, so an untouched
        /// new dialog passes that check.
        /// </summary>
        private string _Delay = "4000";
        /// <summary>
        /// Initializes a new instance of the <see cref="XTERS232SettingViewModel"/> class
        /// </summary>
        public XTERS232SettingViewModel(IDPIContainer unityContainer, IEventAggregator eventAggregator, IResourceProvider resourceProvider, bool isNew, INode selectedNode)
            : base(unityContainer, eventAggregator, resourceProvider)
        {
            _IsNew = isNew;
            _SelectedNode = selectedNode;

            // Without a network service, preference model or preference, the constructor returns
            // early and leaves every choice list unset.
            if (NetworkService != null)
            {
                this._PreferenceSettingModel = this.NetworkService.PreferenceSettingModel;

                if (this._PreferenceSettingModel != null)
                {
                    this._Preference = this._PreferenceSettingModel.GetPreferenceSetting();
                }
            }

            if (this._Preference == null)
            {
                return;
            }

            this.LoadComPorts(string.Empty, "RS232");
            
            // An ID of 0 asks each loader for its default entry, not an existing setting's value.
            this.LoadBaudRates(0);

            this.LoadModes(0);

            this.LoadUsers(0);
        }

        /// <summary>
        /// Lists the system's serial ports. With an empty name, ports already used by an XTERS232
        /// setting are removed and the first free one is selected, so ports COM1 and COM3 with COM1
        /// in use select COM3. With a name, that port is selected if present, or null otherwise.
        /// Exceptions are logged and swallowed.
        /// </summary>
        private void LoadComPorts(string comPort)
        {
            try
            {
                this.ComPorts = new ObservableCollection<string>(SerialPort.GetPortNames()); //get all available serial ports in the system

                if (string.IsNullOrEmpty(comPort))
                {
                    if (this._Preference.CommunicationSetting.XTERS232Settings != null)
                    {
                        //remove form the available list if a serial port is already 
                        //occupied by any protocol of the application
                        this._Preference.CommunicationSetting.XTERS232Settings.ToList().ForEach(M =>
                        {
                            if (M.ComPort != null)
                            {
                                this.ComPorts.Remove(M.ComPort);
                            }
                        });
                    }

                    if (this.ComPorts != null && this.ComPorts.Count > 0)
                    {
                        this.SelectedCom = this.ComPorts.FirstOrDefault();
                    }
                }
                else
                {
                    if (this.ComPorts != null && !string.IsNullOrEmpty(comPort))
                    {
                        this.SelectedCom = this.ComPorts.Where(CP => CP == comPort).FirstOrDefault();
                    }
                    else
                    {
                        this.SelectedCom = this.ComPorts.FirstOrDefault();
                    }
                }

            }
            catch (Exception ex)
            {
                Log.ErrorException(Thread.CurrentThread.ManagedThreadId,
                                       Assembly.GetExecutingAssembly().GetName().Name + "." + MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name,
                                       "Exception raised:" + ex.Message, ex);
            }
        }

        /// <summary>
        /// A positive ID selects the baud rate with that ID, or null when none matches. Zero or
        /// less selects the entry whose ID is 0.
        /// </summary>
        private void LoadBaudRates(int baudRateID)
        {
            //Get available communication baud rates
            this.BaudRates = BaudRate.XTERS232BaudRates();

            if (this.BaudRates != null && baudRateID > 0) //For Update mode, select the baud rate from existing settings
            {
                this.SelectedBaudRate = BaudRates.Where(BR => BR.ID == baudRateID).FirstOrDefault();
            }
            else //For New mode, select the default baud rate
            {
                this.SelectedBaudRate = BaudRates.Where(BR => BR.ID == 0).FirstOrDefault();
            }
        }

        /// <summary>
        /// Validates the XTERS232 Device Settings from dialog and save them
        /// </summary>
        /// <param name="parameter">XTERS232 Device Settings</param>
        public override void Save(object parameter)
        {
            // ValidateSettings shows its own message, so an invalid delay just ends Save.
            if (!this.ValidateSettings()) //Validate all the required XTERS232 Settings
            {
                return;
            }
        
            try
            {
                bool isMatch = false;

                // An empty password never matches and falls through to the invalid password
                // message.
                if (!string.IsNullOrEmpty(Password))
                {
                    // The Base64 ciphertext must equal the constant paired with the selected
                    // user's ID. Only IDs 0 to 3 have one, so any other user is always rejected.
                    var data = Convert.ToBase64String(EncryptStringToBytes_Aes(Password));

                    if (SelectedUser.ID == 0 && data.Equals("<ENCRYPTED_PASSWORD_USER_0>") || SelectedUser.ID == 1 && data.Equals("<ENCRYPTED_PASSWORD_USER_1>")
                        || SelectedUser.ID == 2 && data.Equals("<ENCRYPTED_PASSWORD_USER_2>") || SelectedUser.ID == 3 && data.Equals("<ENCRYPTED_PASSWORD_USER_3>"))
                    {
                        isMatch = true;
                    }
                }

                if (!isMatch)
                {
                    VAMessageBox.Show(AppLocalizationConverter.AppResourceProvider, "res_InvalidPassword", "res_ApplicationTitle", MessageIcon.StopIcon, true);
                    return;
                }

                XTERS232Setting cs = null;
                DiagnosticInfo di = null;

                // A new setting gets a fresh ID. An update edits the preference entry that matches
                // the node's ID.
                if (this._IsNew) //Create a new setting if it is a New mode
                {
                    cs = this.CreateXTERS232Setting();
                }
                else //Update the setting if it is a Update mode
                {
                    cs = this.UpdateXTERS232Setting(this._SelectedNode.ID);
                }

                if (this.PreferenceSettingModel != null) //Save the setting into DB
                {
                    string id = string.Empty;

                    // For ModbusTCP nodes the key is the IP address and port joined as strings.
                    // Every other node uses its COM port.
                    if (this._SelectedNode.Mode == Protocol.ModbusTCP)
                    {
                        id = this._SelectedNode.IPAddress + this._SelectedNode.IPPort;
                    }
                    else
                    {
                        id = this._SelectedNode.ComPort;
                    }

                    di = this.PreferenceSettingModel.SaveXTERS232CommunicationSetting(cs, id);
                }

                // The dialog proceeds only when the save returns a diagnostic with a good status.
                if (di != null && StatusCode.IsGood(di.StatusCode))
                {
                    if (this._IsNew)
                    {
                        // Only a new setting is added to the in-memory preference list. An update
                        // has already changed the list entry in UpdateXTERS232Setting.
                        this.Preference.CommunicationSetting.XTERS232Settings.Add(cs); //add new setting to prefernece
                        if (_UpdateControlEvent != null)
                        {
                            // The refresh event names the change through WidgetName. It is
                            // State.Add with "Comport" as ObjectInfo for a new setting, and
                            // State.Update with the node's display string for an edit.
                            _UpdateControlEvent.Publish(new WidgetInfo { EventName = "OnRefreshTreeEvent", ObjectInfo = "Comport", ObjectNode = cs, WidgetName = State.Add.ToString() });
                        }
                    }
                    else
                    {
                        if (this._UpdateControlEvent != null)
                        {
                            this._UpdateControlEvent.Publish(new WidgetInfo { EventName = "OnRefreshTreeEvent", ObjectInfo = this._SelectedNode.DisplayString, ObjectNode = cs, WidgetName = State.Update.ToString() });
                        }
                    }

                    // IsSaved is set only on success. Before this, every failure returns or shows
                    // a message and leaves the dialog open.
                    this.IsSaved = true;//Indicate whether new XTERS232 Device Settings is saved or not
                    this.AuditLogEntry("Changed Preferences", EventCategories.Configuration, "", "");
                    this.CloseView(); //Close XTERS232 settings view
                }
                else
                {
                    VAMessageBox.Show(this.ResourceProvider, di.AdditionalInfo, "res_ApplicationTitle", MessageIcon.ErrorIcon, true);
                }
            }
            catch (Exception ex)
            {
                Log.ErrorException(Thread.CurrentThread.ManagedThreadId,
                                       Assembly.GetExecutingAssembly().GetName().Name + "." + MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name,
                                       "Exception raised:" + ex.Message, ex);
            }
        }

        /// <summary>
        /// Encrypts the UTF-8 text with the fixed key and IV, using the Aes defaults of CBC mode
        /// with PKCS7 padding.
        /// </summary>
        private byte[] EncryptStringToBytes_Aes(string plainText)
        {
            // Create a new instance of the Aes
            // class.  This generates a new key and initialization 
            // vector (IV).
            using (Aes myAes = Aes.Create())
            {
                // The random key and IV generated by Aes.Create are overwritten here, so the
                // output depends only on the plain text.
                myAes.Key = this.parseValue;
                myAes.IV = this.IV;

                // Create an encryptor to perform the stream transform.
                ICryptoTransform encryptor = myAes.CreateEncryptor(myAes.Key, myAes.IV);

                // Create the streams used for encryption.
                using (MemoryStream msEncrypt = new MemoryStream())
                {
                    // ToArray is read after the StreamWriter is disposed. Disposing it closes the
                    // CryptoStream, which writes the final padded block, so reading earlier would
                    // miss the last block.
                    using (CryptoStream csEncrypt = new CryptoStream(msEncrypt, encryptor, CryptoStreamMode.Write))
                    {
                        using (StreamWriter swEncrypt = new StreamWriter(csEncrypt))
                        {
                            //Write all data to the stream.
                            swEncrypt.Write(plainText);
                        }

                        // Return the encrypted bytes from the memory stream.
                        return msEncrypt.ToArray();
                    }
                }
            }
        }

        /// <summary>
        /// Validates the settings.
        /// </summary>
        /// <returns>true if success</returns>
        public bool ValidateSettings()
        {
            // Only the delay is checked here. Port, baud rate and user are not validated.
            bool isValid = true;

            if (!IsValid(this.Delay)) //Validate source property if it is not empty and accepts only integer type
            {
                VAMessageBox.Show(this.ResourceProvider, "res_TimeoutDelayRangeNotValid", "res_ApplicationTitle", MessageIcon.InformationIcon, true);
                isValid = false;
                return isValid;
            }

            return isValid;
        }

        /// <summary>
        /// Checks the IsValid
        /// </summary>
        /// <param name="str">string</param>
        /// <returns>returns true if it's valid</returns>
        public static bool IsValid(string str)
        {
            // Accepts integers from 100 to 5000 inclusive, so "4000" and "5000" pass while "50",
            // "5001" and "abc" fail. int.TryParse also accepts surrounding spaces and a sign.
            int i;
         
            if (!(int.TryParse(str, out i)))
            {
                return false;
            }
            if (i < 100)
                return false;
            if (i > 5000)
                return false;
            return true;
        }

        /// <summary>
        /// Receives all the user inputs and combine together to form XTERS232 Setting 
        /// </summary>
        /// <returns>XTERS232 Setting</returns>
        private XTERS232Setting XTERS232Setting()
        {
            //Combine all the user inputs from dialog together
            return this.CreateXTERS232Setting();
        }

        /// <summary>
        /// Validates the required inputs have no empty/ or in valid format
        /// </summary>
        /// <returns>True, if required inputs in correct format</returns>
        private bool CheckMasterMandatory()
        {
            // Trims the delay in place, so the bound text changes as a side effect of the check.
            this.Delay = this.Delay.Trim(); //trims empty spaces

            if (this.SelectedCom == null || string.IsNullOrEmpty(this.Delay) || !ValidateIntegerType(this.Delay))
            {
                return false;
            }

            return true;
        }

        private bool ValidateIntegerType(string text)
        {
            // Digits only, with no sign or separators, so "-5" and "4,000" fail. An empty string
            // would match, which is why emptiness is tested first.
            Regex r = new Regex("^[0-9]*$");  //regex for integer values
            if (r.IsMatch(text))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Closes XTERS232 Settings dialog
        /// </summary>
        /// <param name="parameter">Null</param>
        public override void Cancel(object parameter)
        {
            this.CloseView();
        }

        /// <summary>
        /// Closes XTERS232 Settings view
        /// </summary>
        private void CloseView()
        {
            if (Close != null)
            {
                Close();
            }
        }

        /// <summary>
        /// Updates an existing XTERS232 Device settings with new set of inputs
        /// </summary>
        /// <param name="id">ID</param>
        /// <returns>XTERS232 Device settings</returns>
        private XTERS232Setting UpdateXTERS232Setting(string id)
        {
            // Entries whose ID matches and whose Mode is XTERS232 receive the dialog's baud rate
            // ID, user ID, operator ID and delay. The mode and COM port are not rewritten. Errors
            // are logged, and the setting found, possibly null, is returned.
            XTERS232Setting existingSetting = this.GetXTERS232Setting(this._SelectedNode.ID); //Get the existing XTERS232 Setting settings
            try
            {
                if (existingSetting != null)
                {
                    this.Preference.CommunicationSetting.XTERS232Settings.ToList().ForEach(M =>
                    {
                        if ((M.ID == existingSetting.ID && M.Mode.Equals(Protocol.XTERS232)) || (M.ID == existingSetting.ID && M.Mode.Equals(Protocol.XTERS232)))
                        {
                            M.BaudRate = this.SelectedBaudRate.ID.ToString();
                            M.UserName = this.SelectedUser.ID.ToString();
                            M.OperatorID = this.OperatorID;                            
                            M.Delay = this.Delay;
                        }
                    });
                }
            }
            catch (Exception ex)
            {
                Log.ErrorException(Thread.CurrentThread.ManagedThreadId,
                                       Assembly.GetExecutingAssembly().GetName().Name + "." + MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name,
                                       "Exception raised:" + ex.Message, ex);
            }

            return existingSetting;
        }

        /// <summary>
        /// Creates a new XTERS232 Settings with XTERS232 Device Settings
        /// </summary>
        /// <returns>XTERS232 Device Setting</returns>
        private XTERS232Setting CreateXTERS232Setting()
        {
            // Every call gets a new GUID, so saving twice in create mode yields two distinct
            // settings.
            XTERS232Setting xTERS232Setting = new XTERS232Setting(); //Create a new setting for every save

            xTERS232Setting.ID = Guid.NewGuid().ToString(); //generate new ID for selected Protocol
            xTERS232Setting.Mode = this.SelectedMode.ID;
            xTERS232Setting.ComPort = this.SelectedCom;
            xTERS232Setting.BaudRate = this.SelectedBaudRate.ID.ToString();
            // Parity and stop bit are fixed at "0" and "1". They are not chosen in the dialog.
            xTERS232Setting.Parity = "0";
            xTERS232Setting.StopBit = "1";
            xTERS232Setting.UserName = this.SelectedUser.ID.ToString();
            xTERS232Setting.OperatorID = this.OperatorID;
            xTERS232Setting.Delay = this.Delay;
            xTERS232Setting.State = State.Add;
            // Records whether the chosen port is mapped to a Bluetooth device, as reported by
            // IsCOMPortMappedToBluetoothDevice.
            xTERS232Setting.BluetoothCOMPort = IsCOMPortMappedToBluetoothDevice(SelectedCom);
            return xTERS232Setting;
        }

        internal void Initialize(INode selectedNode)
        {
            // Only XTERS232 nodes load stored values. Any other node keeps the defaults set in the
            // constructor.
            if (selectedNode.Mode == Protocol.XTERS232)
            {
                this.InitializeXTERS232eSetting(selectedNode.ID);
            }
        }

        private void InitializeXTERS232eSetting(string id)
        {
            XTERS232Setting eSetting = this.GetXTERS232Setting(id); //Get the existing XTERS232 Setting settings
            if (eSetting == null)
            {
                return;
            }

            // Stored IDs are strings parsed with Convert.ToInt16. For example, BaudRate "3"
            // selects baud rate ID 3, and UserName "0" falls to the default ID 0, which gives the
            // same user.
            this.LoadModes(Convert.ToInt16(eSetting.Mode));
            this.LoadComPorts(eSetting.ComPort, "RS232");
            this.LoadComPorts(eSetting.ComPort);
            this.LoadBaudRates(Convert.ToInt16(eSetting.BaudRate));
            this.LoadUsers(Convert.ToInt16(eSetting.UserName));
            // Delay and operator ID are copied last, after the selection lists have been rebuilt.
            this.Delay = eSetting.Delay;
            this.OperatorID = eSetting.OperatorID;
        }

        private void LoadModes(int modeID)
        {
            if (!this._IsNew)
            {
                this.IsEnable = false;
            }

            // A positive ID selects the matching mode, or null when none matches. Otherwise the
            // first mode in the list is used.
            if (modeID > 0) 
            {
                this.SelectedMode = XTERS232Mode.XTERS232Modes(this.ResourceProvider).Where(MM => MM.ID == modeID).FirstOrDefault();
            }
            else 
            {
                this.SelectedMode = XTERS232Mode.XTERS232Modes(this.ResourceProvider).FirstOrDefault();
            }
      

        }

        private void LoadUsers(int userNameID)
        {
            //Get available user level
            this.UserName = XTERS232User.XTERS232Users(this.ResourceProvider);

            // Uses the same rule as LoadBaudRates. A positive ID selects the matching user or
            // null, and anything else selects the user with ID 0.
            if (this.UserName != null && userNameID > 0) //For Update mode, select the user name from existing settings
            {
                this.SelectedUser = UserName.Where(BR => BR.ID == userNameID).FirstOrDefault();
            }
            else //For New mode, select the default user name
            {
                this.SelectedUser = UserName.Where(BR => BR.ID == 0).FirstOrDefault();
            }
        }

        /// <summary>
        /// Gets XTERS232 Settings with matching ID
        /// </summary>
        /// <param name="id">ID</param>
        /// <returns>XTERS232 Setting</returns>
        private XTERS232Setting GetXTERS232Setting(string id)
        {
            // Returns null for an empty ID, for a missing preference, communication setting or
            // XTERS232 list, or when an exception is logged.
            XTERS232Setting eSetting = null;

            try
            {
                if (!string.IsNullOrEmpty(id))
                {
                    if (this.Preference == null ||
                    this.Preference.CommunicationSetting == null ||
                    this.Preference.CommunicationSetting.XTERS232Settings == null) {
                        return null;
                    }

                    eSetting = this.Preference.CommunicationSetting.XTERS232Settings.Where(M => M.ID == id).FirstOrDefault();

                    // A found setting is marked State.Update, so reading it here also labels it as
                    // an edit.
                    eSetting.State = State.Update;
                }
            }
            catch (Exception ex)
            {
                Log.ErrorException(Thread.CurrentThread.ManagedThreadId,
                                       Assembly.GetExecutingAssembly().GetName().Name + "." + MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name,
                                       "Exception raised:" + ex.Message, ex);
            }

            return eSetting;
        }

        /// <summary>
        /// Dispose the resources
        /// </summary>
        /// <param name="isDisposable">true, if need to dispose</param>
        protected override void Dispose(bool isDisposable)
        {
            // The node passed in by the caller and the selected baud rate are disposed, not just
            // released.
            if (isDisposable)
            {
                if (this._SelectedNode != null)
                {
                    this._SelectedNode.Dispose();
                    this._SelectedNode = null;
                }

                if (this._SelectedBaudRate != null)
                {
                    this._SelectedBaudRate.Dispose();
                    this._SelectedBaudRate = null;
                }

                if (this._BaudRates != null)
                {
                    this._BaudRates.Clear();
                    this._BaudRates = null;
                }

                if (this._Preference != null)
                {
                    this.ClerePreferenceValue(Preference);
                    this._Preference = null;
                }

                this.Close = null;
                this._PreferenceSettingModel = null;
            }

            base.Dispose(isDisposable);
        }

        /// <summary>
        /// Each protocol list is cleared before its reference is dropped, so code still holding one
        /// of these lists sees it empty. The other preference sections are then set to null.
        /// </summary>
        private void ClerePreferenceValue()
        {
            if (this.Preference.CommunicationSetting != null)
            {
                if (this.Preference.CommunicationSetting.HartModemSettings != null)
                {
                    this.Preference.CommunicationSetting.HartModemSettings.Clear();
                    this.Preference.CommunicationSetting.HartModemSettings = null;
                }

                if (this.Preference.CommunicationSetting.HartMuxSettings != null)
                {
                    this.Preference.CommunicationSetting.HartMuxSettings.Clear();
                    this.Preference.CommunicationSetting.HartMuxSettings = null;
                }

                if (this.Preference.CommunicationSetting.ModbusSettings != null)
                {
                    this.Preference.CommunicationSetting.ModbusSettings.Clear();
                    this.Preference.CommunicationSetting.ModbusSettings = null;
                }

                if (this.Preference.CommunicationSetting.XTERS232Settings != null)
                {
                    this.Preference.CommunicationSetting.XTERS232Settings.Clear();
                    this.Preference.CommunicationSetting.XTERS232Settings = null;
                }

                if (this.Preference.CommunicationSetting.FieldBusNIcardSettings != null)
                {
                    this.Preference.CommunicationSetting.FieldBusNIcardSettings.Clear();
                    this.Preference.CommunicationSetting.FieldBusNIcardSettings = null;
                }

                if (this.Preference.CommunicationSetting.VelledexFieldbusInterfacesettings != null)
                {
                    this.Preference.CommunicationSetting.VelledexFieldbusInterfacesettings.Clear();
                    this.Preference.CommunicationSetting.VelledexFieldbusInterfacesettings = null;
                }

                if (this.Preference.CommunicationSetting.BluetoothSettings != null)
                {
                    this.Preference.CommunicationSetting.BluetoothSettings.Clear();

                    this.Preference.CommunicationSetting.BluetoothSettings = null;
                }
            }

            this.Preference.LanguageSetting = null;
            this.Preference.ReportSetting = null;
            this.Preference.SchedulerSetting = null;
            this.Preference.AuditLogSetting = null;
            this.Preference.EMailSetting = null;
            this.Preference.GeneralSetting = null;
        }
    }
}
