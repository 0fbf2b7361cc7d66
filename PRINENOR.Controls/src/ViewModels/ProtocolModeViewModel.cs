/*
 * Shows a valve actuator's control mode and lets the user toggle it, over either a Fieldbus or a
 * HART connection. The constructor picks the path from the protocol type. Fieldbus reads the mode
 * byte and a permitted-modes bitmask. HART uses the passed-in boolean, or reads it from the device
 * when none is given. Save starts a background worker that writes the opposite mode, then
 * refreshes the button caption, note and valve-move visibility and publishes a status update.
 * _ModeValue, _PermittedValue and _ActualValue are filled by the read callbacks and used by the
 * worker, so Save relies on an earlier read having set them.
 */
#region Using directives
using System;
using System.Collections;
using System.ComponentModel;
using System.Linq;
using DPI.Client;
using DPI.Common;
using DPI.Data;
using DPI.Network;
using DPI.UI;
using Microsoft.Practices.Composite.Events;
using PRINENOR.Controls.Events;
using System.Threading;
using System.Windows;
using DPI.Resources;

#endregion

namespace PRINENOR.Controls.ViewModels
{
    public class ProtocolModeViewModel : BaseViewModel
    {
        #region Members
        /// <summary>
        /// Mode byte values that are compared with _ModeValue and written to VA_ProtocolMode on
        /// Fieldbus devices.
        /// </summary>
        private const byte AUTO_MODE = 8;
        private const byte MANUAL_MODE = 16;
        private DeviceUI _Device;
        /// <summary>
        /// HART mode flag: false gives the "SetInManual" caption and true gives "SetInAuto", and
        /// Save writes its negation.
        /// </summary>
        private bool _ActualValue;
        private BackgroundWorker _PollingThread;
        private VAProgressWindow _ProgressWindow;
        private Item _ProtocolModeItem;
        private Item _PermittedModeItem;
        private DiagnosticInfo _DiagnosticInfo;
        /// <summary>
        /// Values captured at construction; IsProtocolModeChanged compares the live values against
        /// them.
        /// </summary>
        private bool _InitalDeviceValue;
        private int _InitalProtocolValue;
        /// <summary>
        /// Last Fieldbus mode byte and permitted-mode byte, set by ReadFFMode and used by the
        /// worker to choose and check the target mode.
        /// </summary>
        byte _ModeValue;
        byte _PermittedValue;
        int _ActualProtocolValue;
        #endregion

        #region Constructor
        public ProtocolModeViewModel(IDPIContainer unityContainer, IEventAggregator eventAggregator, DeviceUI device, Object objectValue)
            : base(unityContainer, eventAggregator, device.ResourceProvider)
        {
            this._Device = device;
            //clear communication status before rendering
            _Device.SetCommunicationStatus(DPI.Common.StatusCode.GOOD);
            this._StatusUpdateEvent = this.EventAggregator.GetEvent<StatusUpdateEvent>();
            _ProtocolModeItem = new Item("VA_ProtocolMode");
            _PermittedModeItem = new Item("VA_PermitedMode");
            // A substring match on the protocol type; Fieldbus is tested first, so it wins when
            // both names could match.
            if (this._Device.Identity.ProtocolType.Contains("Fieldbus"))
            {
                Visibility = Visibility.Visible;
                // Initial and actual values start equal, so IsProtocolModeChanged reports false
                // until a Fieldbus write succeeds. A null objectValue converts to 0.
                _ActualProtocolValue = _InitalProtocolValue = Convert.ToInt32(objectValue);
                ButtonName = ResourceProvider.GetString("res_SettoMANUAL");
                // The caption set above is a placeholder; the asynchronous read replaces it once
                // the device answers.
                ReadFFMode();
                return;
            }
            Visibility = Visibility.Hidden;
            // With no value supplied, the HART mode is read from the device, and the controls stay
            // disabled until that read succeeds.
            if (objectValue == null || objectValue.ToString().Equals(string.Empty))
            {
                ButtonName = ResourceProvider.GetString("res_SetInAuto");
                ReadHartModeViewMode();
                return;
            }
            // Convert.ToBoolean parses strings such as "True" or "false"; any other text throws
            // FormatException here.
            _InitalDeviceValue = this._ActualValue = Convert.ToBoolean(objectValue);
            ButtonName = _ActualValue == false ? ResourceProvider.GetString("res_SetInManual") : ResourceProvider.GetString("res_SetInAuto");
            WriteProtectNote = _ActualValue == false ? ResourceProvider.GetString("res_ChangingModetoManualNote") : ResourceProvider.GetString("res_ChangingModetoAutoNote");
            // The mode is already known, so the controls are enabled without a device read.
            EnableOrDisable = true;
        }
        #endregion
        
        #region Delegates

        public event OnClosedDelegate Close;

        #endregion

        #region Properties
        public string ButtonName
        {
            get
            {
                return _ButtonName;
            }
            set
            {
                _ButtonName = value;
                OnPropertyChanged("ButtonName");
            }
        }
        private string _ButtonName;


        public string WriteProtectNote
        {
            get
            {
                return _WriteProtectNote;
            }
            set
            {
                _WriteProtectNote = value;
                OnPropertyChanged("WriteProtectNote");
            }
        }
        private string _WriteProtectNote;

        public bool EnableOrDisable
        {
            get
            {
                return _EnableOrDisable;
            }
            set
            {
                _EnableOrDisable = value;
                OnPropertyChanged("EnableOrDisable");
            }
        }
        private bool _EnableOrDisable = false;

        public bool IsClosed
        {
            get
            {
                return _IsClosed;
            }
            set
            {
                _IsClosed = value;
                OnPropertyChanged("IsClosed");
            }
        }
        private bool _IsClosed = false;

        public Visibility ValveMoveVisibility
        {
            get
            {
                return _ValveMoveVisibility;
            }
            set
            {
                _ValveMoveVisibility = value;
                OnPropertyChanged("ValveMoveVisibility");
            }
        }
        private Visibility _ValveMoveVisibility = System.Windows.Visibility.Collapsed;

        public Visibility Visibility
        {
            get
            {
                return _Visibility;
            }
            set
            {
                _Visibility = value;
                OnPropertyChanged("Visibility");
            }
        }
        private Visibility _Visibility = System.Windows.Visibility.Collapsed;
        #endregion

        #region Commands
        public override void AddAll(object parameter)
        {
            // Announces the advanced block-mode popup, then re-reads the Fieldbus mode so the
            // captions match the device.
            _UpdateControlEvent.Publish(new WidgetInfo { EventName = "OnVAPopupLaunchEvent", ObjectNode = null, WidgetName = "AdvancedBlockMode" });
            ReadFFMode();
        }
        #endregion

        #region Methods

        /// <summary>
        /// Reads mode and permitted modes in one request, and updates the UI state in the callback
        /// when the reply arrives.
        /// </summary>
        private void ReadFFMode()
        {
            ItemCollection itemCollection = new ItemCollection();
            itemCollection.Add(_ProtocolModeItem);
            itemCollection.Add(_PermittedModeItem);
            _Device.ReadAsync(new OperationContext { Priority = Priority.High }, itemCollection, delegate (ReadResponse readResponse)
            {
                // The VA_ProtocolMode indexer is evaluated before the status check. Any failure
                // marks communication as BAD and disables the toggle.
                if (readResponse == null || readResponse.ResultCollection == null || readResponse.ResultCollection["VA_ProtocolMode"].Value == null || StatusCode.IsError(readResponse.Status))
                {
                    _Device.SetCommunicationStatus(DPI.Common.StatusCode.BAD);
                    EnableOrDisable = false;
                    return;
                }
                if (StatusCode.IsGood(readResponse.Status.Code))
                {
                    if (readResponse.ResultCollection.FirstOrDefault() != null)
                    {
                        // Both values must parse as bytes. Otherwise nothing is updated, and
                        // EnableOrDisable keeps its earlier value.
                        if (Byte.TryParse(readResponse.ResultCollection["VA_ProtocolMode"].Value.ToString(), out _ModeValue) &&
                            Byte.TryParse(readResponse.ResultCollection["VA_PermitedMode"].Value.ToString(), out _PermittedValue))
                        {
                            // BitArray maps bit i of the byte to index i; for example, a permitted
                            // value of 24 sets only indices 3 and 4.
                            BitArray permittedModes = new BitArray(new byte[] { _PermittedValue });
                            // Auto captions are shown only when auto is permitted and the current
                            // mode is exactly 8. If neither branch applies, captions keep their
                            // previous text, but the toggle is still enabled.
                            if (permittedModes[(int)BitWise.AUTO] && _ModeValue == AUTO_MODE)
                            {
                                ValveMoveVisibility = Visibility.Visible;
                                ButtonName = ResourceProvider.GetString("res_SettoMANUAL");
                                WriteProtectNote = ResourceProvider.GetString("res_ValveLoopSetpoint");
                            }
                            else if (permittedModes[(int)BitWise.MAN] || permittedModes[(int)BitWise.OOS]) //so that VA_ProtocolMode is not blank on the condition monitoring page in setup
                            {
                                ValveMoveVisibility = Visibility.Collapsed;
                                ButtonName = ResourceProvider.GetString("res_SettoAuto");
                                WriteProtectNote = ResourceProvider.GetString("res_ValueMayMoveAuto");
                            }
                            EnableOrDisable = true;
                            // Other views get the raw mode byte as text, tagged with the protocol
                            // type.
                            _StatusUpdateEvent.Publish(new StatusInfo { Type = EventType.VA_ProtocolMode, Value = _ModeValue.ToString(), ObjectValue = _Device.Identity.ProtocolType });
                        }
                    }
                }

            });
        }

        private void ReadHartModeViewMode()
        {
            ItemCollection itemCollection = new ItemCollection();
            itemCollection.Add(_ProtocolModeItem);
            _Device.ReadAsync(new OperationContext { Priority = Priority.High }, itemCollection, delegate (ReadResponse readResponse)
            {
                if (readResponse == null || readResponse.ResultCollection == null || readResponse.ResultCollection["VA_ProtocolMode"].Value == null || StatusCode.IsError(readResponse.Status))
                {
                    _Device.SetCommunicationStatus(DPI.Common.StatusCode.BAD);
                    EnableOrDisable = false;
                    return;
                }
                if (StatusCode.IsGood(readResponse.Status.Code))
                {
                    if (readResponse.ResultCollection.FirstOrDefault() != null)
                    {
                        // The HART mode is stored as both initial and actual, so a fresh read
                        // never counts as a change.
                        _InitalDeviceValue = _ActualValue = Convert.ToBoolean(readResponse.ResultCollection["VA_ProtocolMode"].Value);
                        ButtonName = _ActualValue == false ? ResourceProvider.GetString("res_SetInManual") : ResourceProvider.GetString("res_SetInAuto");
                        WriteProtectNote = _ActualValue == false ? ResourceProvider.GetString("res_ChangingModetoManualNote") : ResourceProvider.GetString("res_ChangingModetoAutoNote");
                        EnableOrDisable = true;
                    }
                }

            });
        }

        #endregion

        #region Save / SaveCompleted
        public override void Save(Object parameter)
        {
            // Each Save builds a new worker and overwrites the field; the write runs off the
            // calling thread.
            _PollingThread = new BackgroundWorker();
            _PollingThread.WorkerReportsProgress = true;
            _PollingThread.WorkerSupportsCancellation = true;
            _PollingThread.DoWork += new DoWorkEventHandler(OnProtocolModeWork);
            _PollingThread.RunWorkerCompleted += new RunWorkerCompletedEventHandler(OnProtocolModeWorkCompleted);
            _PollingThread.RunWorkerAsync();
        }

        /// <summary>
        /// Runs on the worker thread, so the property setters below raise PropertyChanged from that
        /// thread.
        /// </summary>
        private void OnProtocolModeWork(object sender, DoWorkEventArgs e)
        {
            ItemValue protocolModeValue = null;
            ItemResult itemResult = null;
            StatusCode status = null;
            if (_Device.Identity.ProtocolType.Contains("Fieldbus"))
            {
                // Target mode: MAN when the device is in mode 8, otherwise AUTO. For example, mode
                // 16 targets AUTO and writes 8, provided that bit is permitted.
                BitArray permittedModes = new BitArray(new byte[] { _PermittedValue });
                int bitMode = _ModeValue == AUTO_MODE ? (int)BitWise.MAN : (int)BitWise.AUTO;
                if (permittedModes[bitMode])
                {
                    // Any mode other than 8, not just 16, is switched to 8.
                    protocolModeValue = _ModeValue == AUTO_MODE ? new ItemValue(_ProtocolModeItem.Name, MANUAL_MODE) : new ItemValue(_ProtocolModeItem.Name, AUTO_MODE);
                    status = _Device.Write(new OperationContext { }, protocolModeValue, out itemResult, out _DiagnosticInfo);
                    if (StatusCode.IsGood(status) && itemResult != null)
                    {
                        // The cached mode comes from the value just written, not from a fresh
                        // device read.
                        _ModeValue = Convert.ToByte(protocolModeValue.Value);
                        if (_ModeValue == AUTO_MODE)
                        {
                            ValveMoveVisibility = Visibility.Visible;
                            ButtonName = ResourceProvider.GetString("res_SettoMANUAL");
                            WriteProtectNote = ResourceProvider.GetString("res_ValveLoopSetpoint");
                        }
                        else
                        {
                            ValveMoveVisibility = Visibility.Collapsed;
                            ButtonName = ResourceProvider.GetString("res_SettoAuto");
                            WriteProtectNote = ResourceProvider.GetString("res_ValueMayMoveAuto");
                        }
                        // Records the new value so that IsProtocolModeChanged sees the switch.
                        _ActualProtocolValue = Convert.ToInt32(protocolModeValue.Value);

                        _StatusUpdateEvent.Publish(new StatusInfo { Type = EventType.VA_ProtocolMode, Value = _ModeValue.ToString(), ObjectValue = _Device.Identity.ProtocolType });
                    }
                    else if (StatusCode.IsDeviceInWriteProtect(status))
                    {

                    }
                    else
                    {
                        // Failures other than write protection mark communication as BAD; write
                        // protection leaves the state untouched.
                        _Device.SetCommunicationStatus(DPI.Common.StatusCode.BAD);
                    }
                }
                else
                {
                    // Name inserted into the not-permitted message: "Auto" when the current mode
                    // is 16, otherwise "MAN".
                    string refusedModeName = _ModeValue == MANUAL_MODE ? "Auto" : "MAN";
                    VAMessageBox.Show(_Device.ResourceProvider, string.Format(_Device.ResourceProvider.GetString("res_ModeNotPermitted"), refusedModeName), "res_ApplicationTitle", MessageIcon.InformationIcon, true);
                }
            }
            else if (_Device.Identity.ProtocolType.Contains("HART"))
            {
                // Writes the negation of the cached HART flag, so a stale _ActualValue flips the
                // wrong way.
                protocolModeValue = new ItemValue(_ProtocolModeItem.Name, Convert.ToBoolean(!_ActualValue));
                status = _Device.Write(new OperationContext { Priority = Priority.High }, protocolModeValue, out itemResult, out _DiagnosticInfo);
                if (StatusCode.IsGood(status) && itemResult != null)
                {
                    _ActualValue = Convert.ToBoolean(protocolModeValue.Value);
                    ButtonName = _ActualValue == false ? ResourceProvider.GetString("res_SetInManual") : ResourceProvider.GetString("res_SetInAuto");
                    WriteProtectNote = _ActualValue == false ? ResourceProvider.GetString("res_ChangingModetoManualNote") : ResourceProvider.GetString("res_ChangingModetoAutoNote");
                    // For these device models the setup mode is also cleared. After a 5 second
                    // wait, which blocks only the worker, the actuator mode is refreshed from the
                    // device.
                    if (_Device.Identity.DeviceModel == "TEC2000" || _Device.Identity.DeviceModel == "TEC2" || _Device.Identity.DeviceModel == "Model500" || _Device.Identity.DeviceModel == "EHO")
                    {
                        _Device.Write("VA_SetupMode", false);
                        System.Threading.Thread.Sleep(5000);
                        _Device.UpdateActuatorMode(_Device.GetActutorMode());
                    }
                    // Publishes the boolean as text, unlike the Fieldbus path, which publishes the
                    // mode byte.
                    this._StatusUpdateEvent.Publish(new StatusInfo { Type = EventType.VA_ProtocolMode, Value = _ActualValue.ToString(), ObjectValue = _Device.Identity.ProtocolType });
                }
                else if (StatusCode.IsDeviceInWriteProtect(status))
                {

                }
                else
                {
                    // Same failure handling as the Fieldbus branch: write protection is ignored,
                    // and other errors mark communication as BAD.
                    _Device.SetCommunicationStatus(DPI.Common.StatusCode.BAD);
                }
            }
        }

        /// <summary>
        /// Detaches the work handler and disposes the finished worker, so the next Save starts from
        /// a null field.
        /// </summary>
        private void OnProtocolModeWorkCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            if (_PollingThread != null)
            {
                _PollingThread.DoWork -= new DoWorkEventHandler(OnProtocolModeWork);
                _PollingThread.Dispose();
                _PollingThread = null;
            }
        }

        /// <summary>
        /// Order matters: IsClosed is raised first, then listeners are told to close, and only then
        /// is the handler list cleared by Dispose.
        /// </summary>
        public override void Cancel(Object parameter)
        {
            IsClosed = true;
            CloseView();
            Dispose(true);
        }

        public void CloseView()
        {
            if (Close != null)
            {
                Close();
            }
        }

        /// <summary>
        /// Fieldbus compares integers and HART compares booleans. A protocol type matching neither
        /// name always reports a change. For example, Fieldbus with initial 8 and actual 16 returns
        /// true.
        /// </summary>
        public bool IsProtocolModeChanged()
        {
            if (_Device.Identity.ProtocolType.Contains("Fieldbus") && _ActualProtocolValue == _InitalProtocolValue)
            {
                return false;
            }
            else if (_Device.Identity.ProtocolType.Contains("HART") && _InitalDeviceValue == _ActualValue)
            {
                return false;
            }

            return true;
        }
        #endregion

        #region Dispose
        /// <summary>
        /// Close is cleared whatever the flag is, so a later CloseView does nothing.
        /// </summary>
        protected override void Dispose(bool isDisposable)
        {
            if (isDisposable)
            {
                if (_PollingThread != null)
                {
                    _PollingThread.Dispose();
                    _PollingThread = null;
                }

                _ProtocolModeItem = null;
                _DiagnosticInfo = null;
                
            }
            Close = null;
            base.Dispose(isDisposable);
        }
        #endregion
    }
}
