/*
 * Carries out one valve command for the control named by ControlDefinition. Execute picks a single
 * device-specific routine from the device's protocol, model and connection type. That routine
 * checks the actuator's mode or status, shows an alert or a Yes/No box when needed, and writes a
 * value looked up from one of the per-routine tables that map control names to numbers. The
 * Display*Message helpers return false, so `return DisplayAlertMessage(...)` both informs the user
 * and stops the command. One Bluetooth path keeps a three-second DispatcherTimer in instance
 * fields that polls a moving flag and reissues the command.
 */
using System;
using System.Reflection;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using DPI;
using DPI.Common;
using DPI.Configuration;
using DPI.Controls;
using DPI.Core;
using DPI.Data;
using DPI.DeviceUI;
using DPI.UI;
using Microsoft.Practices.Composite.Events;
using Microsoft.Practices.Unity;
using PRINENOR.Controls.Events;
using VA.Database;

namespace PRINENOR.Controls
{
	/// <summary>
	/// Runs a valve command against the widget controller's device; the control to act on comes
	/// from ControlDefinition inherited from OperationBase.
	/// </summary>
	public class ValveFunctionOperation : OperationBase, IOperation
	{
		/// <summary>
		/// Event used to ask the UI to open the actuator-mode window; set in Execute and read in
		/// DisplayRTUAlertMessage.
		/// </summary>
		private UpdateControlEvent _UpdateControlEvent;

		/// <summary>
		/// Resolved from the device's Unity container on each Execute; stays null when that
		/// container is absent.
		/// </summary>
		private IEventAggregator _EventAggregator;

		/// <summary>
		/// Polling timer for the Bluetooth path; a new one is created per successful command, and
		/// the previous one is stopped first.
		/// </summary>
		private DispatcherTimer _dispatcherTimer;

		/// <summary>
		/// Set when the poll timer is started; OnDispatcherTimerTick stops the timer without
		/// clearing it, so the IsEnabled check on the next call decides whether a stop is needed.
		/// </summary>
		private bool IsTimerActive;

		public ValveFunctionOperation(IWidgetController deviceDataConfiguration)
			: base(deviceDataConfiguration)
		{
		}

		public bool Execute()
		{
			bool result = false;
			// Without a controller or a device there is nothing to command, and the method returns
			// false.
			if (base._WidgetController == null || base.Device == null)
			{
				return result;
			}
			// Device is expected to be a DeviceUI here and in the helpers below, since its
			// container, actuator modes and control mode are read through that type.
			if ((base.Device as DeviceUI).UnityContainer != null)
			{
				_EventAggregator = (base.Device as DeviceUI).UnityContainer.Resolve<IEventAggregator>();
			}
			if (_EventAggregator != null)
			{
				_UpdateControlEvent = _EventAggregator.GetEvent<UpdateControlEvent>();
			}
			// Branches are tried in order and only the first match runs. A HART device whose model
			// is not one of the four excluded ones lands here even when its DeviceTypeCode is 126,
			// so the next branch only sees HART devices with an excluded model.
			if ((base.Device.Identity.ProtocolType == "HART" && base.Device.Identity.DeviceModel != "XTE3000" && base.Device.Identity.DeviceModel != "ICON3000" && base.Device.Identity.DeviceModel != "ICON2000" && base.Device.Identity.DeviceModel != "RTS") || base.Device.Identity.ProtocolType == "Fieldbus")
			{
				result = ValveFunctionForHartAndFF();
			}
			else if (base.Device.Identity.ProtocolType == "HART" && base.Device.Identity.DeviceTypeCode == 126)
			{
				result = ValveFunctionForXTEHart();
			}
			else if (base.Device.Identity.ProtocolType == "HART" && (base.Device.Identity["SOFTWAREVERSIONID"].Equals(Convert.ToString(36866)) || base.Device.Identity["SOFTWAREVERSIONID"].Equals(Convert.ToString(36867))))
			{
				result = ValveFunctionForXTEHartRevamp();
			}
			else if (!base.Device.Identity.DeviceModel.Equals("RTS") && (base.Device.Identity.ConnectionType == "dpi.modbus.serial.rtu" || base.Device.Identity.ConnectionType == "dpi.modbus.serial.rtuSlave" || base.Device.Identity.ConnectionType == "dpi.modbus.serial.tcp" || base.Device.Identity.ConnectionType == "dpi.modbus.serial.bluetooth"))
			{
				result = ValveFunctionForModbus();
			}
			else if ((base.Device.Identity.DeviceModel.Equals("XTE3000") || base.Device.Identity.DeviceModel.Equals("ICON3000") || base.Device.Identity.DeviceModel.Equals("ICON2000") || base.Device.Identity.DeviceModel.Equals("EFS") || base.Device.Identity.DeviceModel.Equals("F01")) && base.Device.Identity.ConnectionType == "dpi.xters232.serial.rs232")
			{
				result = ValveFunctionForXTERS232();
			}
			else if (base.Device.Identity.DeviceModel.Equals("XTE3000") || base.Device.Identity.DeviceModel.Equals("ICON3000") || base.Device.Identity.DeviceModel.Equals("ICON2000") || base.Device.Identity.DeviceModel.Equals("EFS") || base.Device.Identity.DeviceModel.Equals("F01") || base.Device.Identity.ConnectionType == "dpi.xters232.serial.bluetooth")
			{
				result = ValveFunctionForXTERS232OverBluetooth();
			}
			else if (base.Device.Identity.DeviceModel.Equals("RTS") && (base.Device.Identity.ConnectionType == "dpi.rtsacp.serial.bluetooth" || base.Device.Identity.ConnectionType == "dpi.modbus.serial.rtu" || base.Device.Identity.ConnectionType == "dpi.modbus.serial.tcp" || base.Device.Identity.ConnectionType == "dpi.rtsacp.serial.rtsacp" || base.Device.Identity.ProtocolType == "HART"))
			{
				result = ValveFunctionForRTSACP();
			}
			// False when no branch matched, so no command is sent.
			return result;
		}

		/// <summary>
		/// Handles the RTS command set: open, close and stop depend on the actuator mode, while the
		/// other controls write single-bit values and mostly ask for confirmation first. Returns
		/// true only when the write reports a good status.
		/// </summary>
		private bool ValveFunctionForRTSACP()
		{
			bool isCommandSent = false;
			StatusCode statusCode = StatusCode.Bad;
			string value = string.Empty;
			// When the global status is not ready the whole method is skipped and returns false
			// without any result box.
			if (ValveControlGlobalStatusReadyForRTSACP())
			{
				if (base.ControlDefinition.Name.Equals("VA_ValveOpen") || base.ControlDefinition.Name.Equals("VA_ValveClose") || base.ControlDefinition.Name.Equals("VA_ValveStop"))
				{
					string rTSACPActuatorMode = (base.Device as DeviceUI).GetRTSACPActuatorMode();
					string key = string.Empty;
					// In remote mode the RTSACP protocol writes to the control name with "Remote"
					// appended, the two rtsacp connections on other protocols are refused, and
					// Modbus writes to the plain name.
					if (rTSACPActuatorMode.Equals("VA_RemoteMode"))
					{
						if (base.Device.Identity.ProtocolType == PRINENOR.Database.ProtocolType.RTSACP.ToString())
						{
							key = base.ControlDefinition.Name + "Remote";
						}
						else
						{
							if (base.Device.Identity.ConnectionType == "dpi.rtsacp.serial.bluetooth" || base.Device.Identity.ConnectionType == "dpi.rtsacp.serial.rtsacp")
							{
								return DisplayAlertMessage("res_ValveRTSACPActuatorRemoteMode");
							}
							if (base.Device.Identity.ProtocolType == PRINENOR.Database.ProtocolType.Modbus.ToString())
							{
								key = base.ControlDefinition.Name;
							}
						}
					}
					else if (rTSACPActuatorMode.Equals("VA_LocalMode"))
					{
						if (base.Device.Identity.ConnectionType == "dpi.modbus.serial.tcp" || base.Device.Identity.ProtocolType == "HART")
						{
							return DisplayAlertMessage("res_ValvePositionerActuatorLocalMode");
						}
						key = base.ControlDefinition.Name;
					}
					else
					{
						if (rTSACPActuatorMode.Equals("VA_StopMode"))
						{
							return DisplayAlertMessage("res_ValveRTSACPActuatorStopMode");
						}
						if ("VA_ErrorMode" == rTSACPActuatorMode)
						{
							return DisplayAlertMessage("res_ValveRTSACPActuatorErrorMode");
						}
						return false;
					}
					// Open, close and stop write 1, 2 and 4 from the RTSACP table.
					statusCode = base.Device.Write(key, GetRTSACPValueToWrite(base.ControlDefinition.Name));
				}
				else if (base.ControlDefinition.Name.Equals("VA_EmergencyClose") || base.ControlDefinition.Name.Equals("VA_EmergencyOpen"))
				{
					base._WidgetController.GetControl(base.ControlDefinition.Name);
					// value is the prefix placed before the control label in the result box shown
					// at the end.
					value = base.Device.ResourceProvider.GetString("res_Emergency");
					if (ActuatorModeMessageForCommandOperation())
					{
						statusCode = base.Device.Write(base.ControlDefinition.Name, GetRTSModbusValueToWrite(base.ControlDefinition.Name));
					}
				}
				else if (base.ControlDefinition.Name.Equals("VA_BlockLocal") || base.ControlDefinition.Name.Equals("VA_Block"))
				{
					// The block write only happens when the control is a VAWriteButtonControl and
					// the user answers Yes.
					VAWriteButtonControl vAWriteButtonControl = base._WidgetController.GetControl(base.ControlDefinition.Name) as VAWriteButtonControl;
					value = base.Device.ResourceProvider.GetString("res_BlockOperationMsg");
					MessageBoxResult messageBoxResult = MessageBoxResult.Yes;
					// The local-block control and the plain block control each show their own
					// confirmation text.
					messageBoxResult = ((!base.ControlDefinition.Name.Equals("VA_BlockLocal")) ? VAMessageBox.Show_YesNoCancel(AppLocalizationConverter.AppResourceProvider, base.Device.ResourceProvider.GetString("res_BlockOperationMessage"), "res_ApplicationTitle", MessageIcon.StopIcon, overrideReadOnly: true) : VAMessageBox.Show_YesNoCancel(AppLocalizationConverter.AppResourceProvider, base.Device.ResourceProvider.GetString("res_BlockLocalOperationMessage"), "res_ApplicationTitle", MessageIcon.StopIcon, overrideReadOnly: true));
					if (MessageBoxResult.Yes == messageBoxResult && vAWriteButtonControl != null)
					{
						statusCode = base.Device.Write(base.ControlDefinition.Name, GetRTSModbusValueToWrite(base.ControlDefinition.Name));
					}
				}
				else if (base.ControlDefinition.Name.Equals("VA_LockOff"))
				{
					value = base.Device.ResourceProvider.GetString("res_Lock");
					statusCode = base.Device.Write(base.ControlDefinition.Name, GetRTSModbusValueToWrite(base.ControlDefinition.Name));
				}
				else if (base.ControlDefinition.Name.Equals("VA_LockOpen") || base.ControlDefinition.Name.Equals("VA_LockClose"))
				{
					value = base.Device.ResourceProvider.GetString("res_Locks");
					// The mode check runs only after the user answers Yes, because && stops at the
					// first false operand.
					if (MessageBoxResult.Yes == VAMessageBox.Show_YesNoCancel(AppLocalizationConverter.AppResourceProvider, base.Device.ResourceProvider.GetString("res_LockOperationMessage"), "res_ApplicationTitle", MessageIcon.StopIcon, overrideReadOnly: true) && ActuatorModeMessageForCommandOperation())
					{
						statusCode = base.Device.Write(base.ControlDefinition.Name, GetRTSModbusValueToWrite(base.ControlDefinition.Name));
					}
				}
				else if (base.ControlDefinition.Name.Equals("VA_OpenSH") || base.ControlDefinition.Name.Equals("VA_CloseSH"))
				{
					value = base.Device.ResourceProvider.GetString("res_Latched");
					// Latched open/close use the latch mode check, which also refuses local mode,
					// unlike the command check used for emergency and lock.
					if (ActuatorModeMessageForLatchOperation())
					{
						statusCode = base.Device.Write(base.ControlDefinition.Name, GetRTSModbusValueToWrite(base.ControlDefinition.Name));
					}
				}
				else if (base.ControlDefinition.Name.Equals("VA_Failsafe"))
				{
					base._WidgetController.GetControl(base.ControlDefinition.Name);
					if (MessageBoxResult.Yes == VAMessageBox.Show_YesNoCancel(AppLocalizationConverter.AppResourceProvider, base.Device.ResourceProvider.GetString("res_FailSafeOperationMessage"), "res_ApplicationTitle", MessageIcon.StopIcon, overrideReadOnly: true))
					{
						statusCode = base.Device.Write(base.ControlDefinition.Name, GetRTSModbusValueToWrite(base.ControlDefinition.Name));
					}
				}
				else if (base.ControlDefinition.Name.Equals("VA_Override"))
				{
					base._WidgetController.GetControl(base.ControlDefinition.Name);
					if (MessageBoxResult.Yes == VAMessageBox.Show_YesNoCancel(AppLocalizationConverter.AppResourceProvider, base.Device.ResourceProvider.GetString("res_OverrideOperationMessage"), "res_ApplicationTitle", MessageIcon.StopIcon, overrideReadOnly: true))
					{
						statusCode = base.Device.Write(base.ControlDefinition.Name, GetRTSModbusValueToWrite(base.ControlDefinition.Name));
					}
				}
				else if (base.ControlDefinition.Name.Equals("VA_Watchdog"))
				{
					if (MessageBoxResult.Yes == VAMessageBox.Show_YesNoCancel(AppLocalizationConverter.AppResourceProvider, base.Device.ResourceProvider.GetString("res_WatchdogMessage"), "res_ApplicationTitle", MessageIcon.StopIcon, overrideReadOnly: true))
					{
						statusCode = base.Device.Write(base.ControlDefinition.Name, GetRTSModbusValueToWrite(base.ControlDefinition.Name));
					}
				}
				else if (base.ControlDefinition.Name.Equals("VA_ClearAll"))
				{
					// Clear-all writes 0 with no confirmation and no mode check.
					statusCode = base.Device.Write(base.ControlDefinition.Name, GetRTSModbusValueToWrite(base.ControlDefinition.Name));
				}
				// statusCode starts as Bad, so any branch that skipped its write still reaches the
				// failure box. For example, answering No to the Failsafe prompt leaves Bad and
				// shows "operation is not successful".
				if (StatusCode.IsGood(statusCode))
				{
					VAMessageBox.Show(AppLocalizationConverter.AppResourceProvider, value + " " + base.Device.ResourceProvider.GetString(base.ControlDefinition.Label) + " " + base.Device.ResourceProvider.GetString("res_CommandSendSuccessfully"), "res_ApplicationTitle", MessageIcon.InformationIcon, overrideReadOnly: true);
					isCommandSent = true;
					// After a good write, a visible positioner on/off button is relabelled to its
					// click-to-off text.
					VAWriteButtonControl positionerButton = base._WidgetController.GetControl("VA_PositionerOnOff") as VAWriteButtonControl;
					if (positionerButton != null && positionerButton.IsVisible)
					{
						positionerButton.btnWrite.Content = base.Device.ResourceProvider.GetString("res_ClickToOFF");
					}
				}
				else
				{
					VAMessageBox.Show(AppLocalizationConverter.AppResourceProvider, value + " " + base.Device.ResourceProvider.GetString(base.ControlDefinition.Label) + " " + base.Device.ResourceProvider.GetString("res_OperationIsNotSuccessful"), "res_ApplicationTitle", MessageIcon.ErrorIcon, overrideReadOnly: true);
					isCommandSent = false;
				}
			}
			return isCommandSent;
		}

		/// <summary>
		/// Sends the RS232 command once, then, for every control except VA_StopMode, polls every
		/// 3000 ms and resends while the actuator reports it is moving.
		/// </summary>
		private bool ValveFunctionForXTERS232OverBluetooth()
		{
			bool isCommandSent = false;
			// Stops a poll still running from an earlier command, so the old timer no longer
			// resends its command after the new one is issued.
			if (IsTimerActive && _dispatcherTimer != null && _dispatcherTimer.IsEnabled)
			{
				_dispatcherTimer.Stop();
				IsTimerActive = false;
			}
			// Only a command that ValveFunctionForXTERS232 accepted and wrote starts polling;
			// otherwise the result is false.
			if (ValveFunctionForXTERS232())
			{
				if (!base.ControlDefinition.Name.Equals("VA_StopMode"))
				{
					_dispatcherTimer = new DispatcherTimer();
					_dispatcherTimer.Interval = TimeSpan.FromMilliseconds(3000.0);
					_dispatcherTimer.Tick += OnDispatcherTimerTick;
					_dispatcherTimer.Start();
					IsTimerActive = true;
				}
				isCommandSent = true;
			}
			return isCommandSent;
		}

		/// <summary>
		/// Each tick reads VA_XTERS232ActuatorMoving. The text "1" or "3" resends the same command,
		/// and any other value ends polling. A failed read or null value does neither, so the timer
		/// keeps ticking.
		/// </summary>
		private void OnDispatcherTimerTick(object sender, EventArgs e)
		{
			bool isPollingEnded = false;
			try
			{
				if (StatusCode.IsGood(base.Device.Read("VA_XTERS232ActuatorMoving", out var value)) && value != null)
				{
					if (value.ToString().Equals("1") || value.ToString().Equals("3"))
					{
						// The status of the resend is not inspected; the next tick's read decides
						// whether to continue.
						base.Device.Write(base.ControlDefinition.Name, GetXTERS232ValueToWrite(base.ControlDefinition.Name));
					}
					else
					{
						isPollingEnded = true;
					}
				}
			}
			catch (Exception exception)
			{
				// Any exception ends polling and is logged with assembly, type and method names.
				isPollingEnded = true;
				DPI.Log.ErrorException(Thread.CurrentThread.ManagedThreadId, Assembly.GetExecutingAssembly().GetName().Name + "." + MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, "Exception occurred while issuing recursive Open/Close command.", exception);
			}
			finally
			{
				// & binds tighter than &&, so the test reads (timer not null & polling ended) &&
				// IsEnabled, and IsEnabled is never read on a null timer.
				if (_dispatcherTimer != null & isPollingEnded && _dispatcherTimer.IsEnabled)
				{
					_dispatcherTimer.Stop();
				}
			}
		}

		/// <summary>
		/// Returns false when the mode check refuses or the write status is not good; only the
		/// write failure shows the error box, since a refusal has already shown its own alert.
		/// </summary>
		private bool ValveFunctionForXTERS232()
		{
			bool result = true;
			if (ValveControlActuatorMessageForXTERS232())
			{
				if (!StatusCode.IsGood(base.Device.Write(base.ControlDefinition.Name, GetXTERS232ValueToWrite(base.ControlDefinition.Name))))
				{
					VAMessageBox.Show(AppLocalizationConverter.AppResourceProvider, "res_ErrorOperatingActuator", "res_ApplicationTitle", MessageIcon.ErrorIcon, overrideReadOnly: true);
					result = false;
				}
			}
			else
			{
				result = false;
			}
			return result;
		}

		/// <summary>
		/// Modbus path. A non-navigation control writes a boolean parsed from its Value. A
		/// navigation control runs mode and control-mode checks per model, then writes. The
		/// rtuSlave connection only runs the actuator mode check.
		/// </summary>
		private bool ValveFunctionForModbus()
		{
			bool result = true;
			StatusCode statusCode = StatusCode.Bad;
			if (!base.ControlDefinition.NavigationEvent)
			{
				// For models outside this list the host ESD enable flag is read first; a read
				// error or null value throws to the caller, and 0 shows an info box and returns
				// true without writing.
				if (base.Device.Identity.DeviceModel != "MPA" && base.Device.Identity.DeviceModel != "XTE3000" && base.Device.Identity.DeviceModel != "ICON3000" && base.Device.Identity.DeviceModel != "ICON2000" && base.Device.Identity.DeviceModel != "EFS" && base.Device.Identity.DeviceModel != "F01")
				{
					if (StatusCode.IsError(statusCode = base.Device.Read("VA_HostCommandESDEnabledStatus", out var value)) || value == null)
					{
						throw new Exception("Error while reading VA_HostCommandESDEnabledStatus");
					}
					if (Convert.ToInt16(value) == 0)
					{
						VAMessageBox.Show(base.Device.ResourceProvider, "res_HostCommandESDIsDisable", "res_ApplicationTitle", MessageIcon.InformationIcon, overrideReadOnly: true);
						return result;
					}
				}
				// Only the exact text "true" gives true; any other Value, including "True", writes
				// false.
				bool valueToWrite = (base.ControlDefinition.Value.Equals("true") ? true : false);
				statusCode = base.Device.Write(base.ControlDefinition.Name, valueToWrite);
			}
			else if (!base.Device.Identity["CONNECTIONTYPE"].Equals("dpi.modbus.serial.rtuSlave"))
			{
				result = ValveControlActuatorMessage();
				// MPA and RTS models pass the mode check and then return it without writing
				// anything.
				if (result && !base.Device.Identity["DeviceModel"].Equals("MPA") && !base.Device.Identity["DeviceModel"].Equals("RTS"))
				{
					if (!base.Device.Identity["DeviceModel"].Equals("XTE3000") && !base.Device.Identity["DeviceModel"].Equals("ICON3000") && !base.Device.Identity["DeviceModel"].Equals("ICON2000") && !base.Device.Identity["DeviceModel"].Equals("EFS") && !base.Device.Identity["DeviceModel"].Equals("F01"))
					{
						// A failed or null control-mode read returns true without writing.
						if (StatusCode.IsError(statusCode = base.Device.Read("VA_ControlMode", out var controlMode)) || controlMode == null)
						{
							return result;
						}
						// The gates below fire only when the control has an alert message; with
						// none, the command proceeds whatever the control mode. Models other than
						// the three named here need control mode 7.
						if (!base.Device.Identity["DeviceModel"].Equals("M2CP") && !base.Device.Identity["DeviceModel"].Equals("HQDCM33") && !base.Device.Identity["DeviceModel"].Equals("HQDCM32") && Convert.ToInt16(controlMode) != 7 && !string.IsNullOrEmpty(base.ControlDefinition.AlertMessage))
						{
							DisplayAlertMessage(base.ControlDefinition.AlertMessage);
							return result;
						}
						// Each of the three named models has its own accepted control-mode values,
						// for example 0 or 4 here and 1 for the last one.
						if (base.Device.Identity["DeviceModel"].Equals("HQDCM33") && Convert.ToInt16(controlMode) != 0 && Convert.ToInt16(controlMode) != 4 && !string.IsNullOrEmpty(base.ControlDefinition.AlertMessage))
						{
							DisplayAlertMessage(base.ControlDefinition.AlertMessage);
							return result;
						}
						if (base.Device.Identity["DeviceModel"].Equals("M2CP") && Convert.ToInt16(controlMode) != 0 && Convert.ToInt16(controlMode) != 2 && !string.IsNullOrEmpty(base.ControlDefinition.AlertMessage))
						{
							DisplayAlertMessage(base.ControlDefinition.AlertMessage);
							return result;
						}
						if (base.Device.Identity["DeviceModel"].Equals("HQDCM32") && Convert.ToInt16(controlMode) != 1 && !string.IsNullOrEmpty(base.ControlDefinition.AlertMessage))
						{
							DisplayAlertMessage(base.ControlDefinition.AlertMessage);
							return result;
						}
					}
					if (base.Device.Identity["DeviceModel"].Equals("XTE3000") || base.Device.Identity["DeviceModel"].Equals("ICON3000") || base.Device.Identity["DeviceModel"].Equals("ICON2000") || base.Device.Identity["DeviceModel"].Equals("EFS") || base.Device.Identity["DeviceModel"].Equals("F01"))
					{
						// The ESD, interlock, fail-safe and positioner checks must all read zero
						// before the write. The write uses the table value: open 2, close 1, stop
						// 0.
						if (!ValidateValveFunctionCondition())
						{
							return false;
						}
						statusCode = base.Device.Write(base.ControlDefinition.Name, GetXTE3000ValueToWrite(base.ControlDefinition.Name));
					}
					else
					{
						statusCode = base.Device.Write(base.ControlDefinition.Name, true);
					}
					if (StatusCode.IsError(statusCode))
					{
						result = false;
					}
					// For this model on the valve control widget the button text selects the value
					// and overrides the status from the write above: text equal to the Simulate
					// resource writes true, text equal to Clear writes false.
					if (base.Device.Identity["DeviceModel"].Equals("TEC2") && base.Device.WidgetSetName == "ValveControlWidget")
					{
						VAWriteButtonControl vAWriteButtonControl = base._WidgetController.GetControl(base.ControlDefinition.Name) as VAWriteButtonControl;
						if (vAWriteButtonControl.btnWrite.Content.Equals(base.Device.ResourceProvider.GetString("res_Simulate")))
						{
							statusCode = base.Device.Write(base.ControlDefinition.Name, true);
						}
						else if (vAWriteButtonControl.btnWrite.Content.Equals(base.Device.ResourceProvider.GetString("res_Clear")))
						{
							statusCode = base.Device.Write(base.ControlDefinition.Name, false);
						}
						// On success the button text flips between Simulate and Clear, so the next
						// press writes the opposite value.
						if (StatusCode.IsGood(statusCode))
						{
							if (base._WidgetController.GetControl(base.ControlDefinition.Name) is VAWriteButtonControl && vAWriteButtonControl != null)
							{
								if (vAWriteButtonControl.btnWrite.Content.Equals(base.Device.ResourceProvider.GetString("res_Simulate")))
								{
									vAWriteButtonControl.btnWrite.Content = base.Device.ResourceProvider.GetString("res_Clear");
								}
								else if (vAWriteButtonControl.btnWrite.Content.Equals(base.Device.ResourceProvider.GetString("res_Clear")))
								{
									vAWriteButtonControl.btnWrite.Content = base.Device.ResourceProvider.GetString("res_Simulate");
								}
							}
						}
						else if (StatusCode.IsError(statusCode))
						{
							result = false;
						}
						// Any status that is not good shows an error; control names containing
						// VA_Simulate get the alarm-simulation wording.
						if (!StatusCode.IsGood(statusCode))
						{
							if (base.ControlDefinition.Name.Contains("VA_Simulate"))
							{
								VAMessageBox.Show(AppLocalizationConverter.AppResourceProvider, "res_ErrorWhileSimulatingAlarm", "res_ApplicationTitle", MessageIcon.ErrorIcon, overrideReadOnly: true);
							}
							else
							{
								VAMessageBox.Show(AppLocalizationConverter.AppResourceProvider, "res_ErrorOperatingActuator", "res_ApplicationTitle", MessageIcon.ErrorIcon, overrideReadOnly: true);
							}
							result = false;
						}
					}
				}
			}
			else
			{
				// rtuSlave connections skip the control-mode checks and write true once the
				// actuator mode check allows it.
				result = ValveControlActuatorMessage();
				if (result)
				{
					statusCode = base.Device.Write(base.ControlDefinition.Name, true);
					if (!StatusCode.IsGood(statusCode))
					{
						VAMessageBox.Show(AppLocalizationConverter.AppResourceProvider, "res_ErrorOperatingActuator", "res_ApplicationTitle", MessageIcon.ErrorIcon, overrideReadOnly: true);
						result = false;
					}
				}
			}
			return result;
		}

		/// <summary>
		/// Writes the HART table value (open 1, close 2, stop 4, host ESD 8, clear ESD 0) after the
		/// mode checks. Only navigation controls have their write status checked and reported.
		/// </summary>
		private bool ValveFunctionForXTEHart()
		{
			bool result = true;
			result = ValidateValveFunctionConditionForXTEHart();
			if (result)
			{
				if (base.ControlDefinition.NavigationEvent)
				{
					if (!StatusCode.IsGood(base.Device.Write(base.ControlDefinition.Name, GetXTE3000HARTValueToWrite(base.ControlDefinition.Name))))
					{
						VAMessageBox.Show(AppLocalizationConverter.AppResourceProvider, "res_ErrorOperatingActuator", "res_ApplicationTitle", MessageIcon.ErrorIcon, overrideReadOnly: true);
						result = false;
					}
				}
				else
				{
					base.Device.Write(base.ControlDefinition.Name, GetXTE3000HARTValueToWrite(base.ControlDefinition.Name));
				}
			}
			return result;
		}

		/// <summary>
		/// Read-modify-write of the VA_ActuatorCommand word, so bits outside the ones a control
		/// changes keep their current device values.
		/// </summary>
		private bool ValveFunctionForXTEHartRevamp()
		{
			bool result = true;
			result = ValidateValveFunctionConditionForXTEHart();
			// If the read fails or its value does not parse as a ushort, nothing is written and
			// the result from validation, true, is returned.
			if (result && StatusCode.IsGood(base.Device.Read(new OperationContext(), new Item("VA_ActuatorCommand"), out var results, out var _)) && results != null && ushort.TryParse(Convert.ToString(results.Value), out var commandWord))
			{
				// Clears the three low command bits before any change. For example, a read of
				// 0x010D becomes 0x0108.
				commandWord = (ushort)(commandWord & 0xFFF8u);
				if (base.ControlDefinition.Name.Equals("VA_HostESD"))
				{
					// Host ESD sets bit 3: 0x0100 becomes 0x0108.
					commandWord = (ushort)(commandWord | 8u);
				}
				else if (base.ControlDefinition.Name.Equals("VA_ClearESD"))
				{
					// Clear ESD drops bit 3: 0x0108 becomes 0x0100.
					commandWord = (ushort)(commandWord & 0xFFF7u);
				}
				else if (base.ControlDefinition.Name.Equals("VA_FailSafeCommand"))
				{
					// Fail-safe sets bit 8, and the next branch clears the same bit with mask
					// 0xFEFF.
					commandWord = (ushort)(commandWord | 0x100u);
				}
				else if (base.ControlDefinition.Name.Equals("VA_ClearFailSafeCommand"))
				{
					commandWord = (ushort)(commandWord & 0xFEFFu);
				}
				else
				{
					// Other controls put the low three bits of their table value into bits 0 to 2.
					// For example, open (2) turns 0x0108 into 0x010A; close gives 0x0109 and stop
					// gives 0x010C.
					byte commandBitsMask = 7;
					commandWord = (ushort)(commandWord & ~commandBitsMask);
					commandWord = (ushort)(commandWord | (byte)(int.Parse(Convert.ToString(GetXTE3000HARTRevampValueToWrite(base.ControlDefinition.Name))) & commandBitsMask));
				}
				if (!StatusCode.IsGood(base.Device.Write("VA_ActuatorCommand", commandWord)))
				{
					VAMessageBox.Show(AppLocalizationConverter.AppResourceProvider, "res_ErrorOperatingActuator", "res_ApplicationTitle", MessageIcon.ErrorIcon, overrideReadOnly: true);
					result = false;
				}
			}
			return result;
		}

		/// <summary>
		/// Returns false after an alert when the actuator is in stop or local mode, or when
		/// VA_LoopCurrentMode reads as an integer above 0. An empty mode string skips every check,
		/// including the loop-current read.
		/// </summary>
		private bool ValidateValveFunctionConditionForXTEHart()
		{
			string xTEHARTActuatorMode = (base.Device as DeviceUI).GetXTEHARTActuatorMode();
			if (!string.IsNullOrEmpty(xTEHARTActuatorMode))
			{
				if ("VA_StopMode" == xTEHARTActuatorMode)
				{
					return DisplayAlertMessage("res_ValveActuatorStopMode");
				}
				if ("VA_LocalMode" == xTEHARTActuatorMode)
				{
					return DisplayAlertMessage("res_ValveActuatorLocalMode");
				}
				// A failed read or a non-numeric value lets the command continue.
				if (StatusCode.IsGood(base.Device.Read(new OperationContext(), new Item("VA_LoopCurrentMode"), out var results, out var _)) && results != null && int.TryParse(Convert.ToString(results.Value), out var result) && result > 0)
				{
					return DisplayAlertMessage("res_LoopCurrentModeEnabled");
				}
			}
			return true;
		}

		/// <summary>
		/// Checks four parameters in a fixed order and stops at the first one that is not zero. The
		/// matching text is shown only when the control already has an alert message, but false is
		/// returned either way.
		/// </summary>
		private bool ValidateValveFunctionCondition()
		{
			if (!IsParameterValueCorrect("VA_ESDInProgress"))
			{
				if (!string.IsNullOrEmpty(base.ControlDefinition.AlertMessage))
				{
					// Overwrites the control definition's AlertMessage, so the replaced text stays
					// on that definition after this call.
					base.ControlDefinition.AlertMessage = base.Device.ResourceProvider.GetString("res_ESDActiveMessage");
					DisplayAlertMessage(base.ControlDefinition.AlertMessage);
				}
				return false;
			}
			if (!IsParameterValueCorrect("VA_InterlockMode"))
			{
				if (!string.IsNullOrEmpty(base.ControlDefinition.AlertMessage))
				{
					base.ControlDefinition.AlertMessage = base.Device.ResourceProvider.GetString("res_InterlockModeActiveMessage");
					DisplayAlertMessage(base.ControlDefinition.AlertMessage);
				}
				return false;
			}
			if (!IsParameterValueCorrect("VA_FailSafeAction"))
			{
				if (!string.IsNullOrEmpty(base.ControlDefinition.AlertMessage))
				{
					base.ControlDefinition.AlertMessage = base.Device.ResourceProvider.GetString("res_FailSafeActionActiveMessage");
					DisplayAlertMessage(base.ControlDefinition.AlertMessage);
				}
				return false;
			}
			if (!IsParameterValueCorrect("VA_PositionerMode"))
			{
				if (!string.IsNullOrEmpty(base.ControlDefinition.AlertMessage))
				{
					base.ControlDefinition.AlertMessage = base.Device.ResourceProvider.GetString("res_ValveFunctionMessage");
					DisplayAlertMessage(base.ControlDefinition.AlertMessage);
				}
				return false;
			}
			return true;
		}

		/// <summary>
		/// True when the parameter reads back as zero. The read is tried up to three times until
		/// the status is good. An error status or null result gives false, a value parsing to a
		/// non-zero short gives false, and a non-numeric value gives true. For example, "0" gives
		/// true and "1" gives false.
		/// </summary>
		private bool IsParameterValueCorrect(string parameterName)
		{
			StatusCode statusCode = StatusCode.Bad;
			ItemValueResult results = null;
			int readAttempts = 0;
			do
			{
				statusCode = base.Device.Read(new OperationContext(), new Item(parameterName), out results, out var _);
				readAttempts++;
			}
			while (readAttempts < 3 && !StatusCode.IsGood(statusCode));
			// A status that is neither good nor an error after three attempts still goes on to the
			// value check.
			if (StatusCode.IsError(statusCode) || results == null)
			{
				return false;
			}
			if (short.TryParse(Convert.ToString(results.Value), out var result) && result != 0)
			{
				return false;
			}
			return true;
		}

		/// <summary>
		/// HART and Foundation Fieldbus path. It mirrors the Modbus one, but takes the control mode
		/// from DeviceUI.GetControlMode and adds Fieldbus block checks. Most refusals return true
		/// after their message.
		/// </summary>
		private bool ValveFunctionForHartAndFF()
		{
			bool result = true;
			if (!base.ControlDefinition.NavigationEvent)
			{
				if (base.Device.Identity.DeviceModel != "MPA" && base.Device.Identity.DeviceModel != "XTE3000" && base.Device.Identity.DeviceModel != "ICON3000")
				{
					if (StatusCode.IsError(base.Device.Read("VA_HostCommandESDEnabledStatus", out var value)) || value == null)
					{
						throw new Exception("Error while reading VA_HostCommandESDEnabledStatus");
					}
					if (Convert.ToInt16(value) == 0)
					{
						VAMessageBox.Show(base.Device.ResourceProvider, "res_HostCommandESDIsDisable", "res_ApplicationTitle", MessageIcon.InformationIcon, overrideReadOnly: true);
						return result;
					}
				}
				bool valueToWrite = (base.ControlDefinition.Value.Equals("true") ? true : false);
				base.Device.Write(base.ControlDefinition.Name, valueToWrite);
			}
			else
			{
				// A refused actuator mode or an MPA model ends here with true and no write.
				if (!ValveControlActuatorMessage() || base.Device.Identity["DeviceModel"].Equals("MPA"))
				{
					return result;
				}
				// -1 from GetControlMode stops the command silently.
				int controlMode = (base.Device as DeviceUI).GetControlMode();
				if (controlMode == -1)
				{
					return result;
				}
				// HART needs control mode 7 and Fieldbus needs 8, but only when the control has an
				// alert message to show.
				if (base.Device.Identity.ProtocolType == "HART" && controlMode != 7 && !string.IsNullOrEmpty(base.ControlDefinition.AlertMessage))
				{
					DisplayAlertMessage(base.ControlDefinition.AlertMessage);
					return result;
				}
				if (base.Device.Identity.ProtocolType == "Fieldbus")
				{
					if (controlMode != 8 && !string.IsNullOrEmpty(base.ControlDefinition.AlertMessage))
					{
						DisplayAlertMessage(base.ControlDefinition.AlertMessage);
						return result;
					}
					// The read status is not checked. Convert.ToInt16 of null is 0, so a null
					// function type passes this test and a null target mode fails the next one.
					base.Device.Read("VA_FFFunctionType", out var functionType);
					if (Convert.ToInt16(functionType) > 1)
					{
						DisplayAlertMessage("res_TBFunctionTypeForCommandBlockMode");
						return result;
					}
					base.Device.Read("VA_TargetMode", out var targetMode);
					// The target mode must equal 16 or 128; any other value shows the mode alert.
					if (Convert.ToInt16(targetMode) != 16 && Convert.ToInt16(targetMode) != 128)
					{
						DisplayAlertMessage("res_TBMANorOOSAlertMsg");
						return result;
					}
				}
				// Only an error status makes the result false; open, close and stop write 1, 0 and
				// 2.
				if (StatusCode.IsError(base.Device.Write(base.ControlDefinition.Name, GetValueToWrite(base.ControlDefinition.Name))))
				{
					result = false;
				}
			}
			return result;
		}

		/// <summary>
		/// Each table returns null for a control name it does not list.
		/// </summary>
		private object GetXTE3000ValueToWrite(string parameterName)
		{
			return parameterName switch
			{
				"VA_ValveOpen" => 2, 
				"VA_ValveClose" => 1, 
				"VA_ValveStop" => 0, 
				_ => null, 
			};
		}

		private object GetXTE3000HARTValueToWrite(string parameterName)
		{
			return parameterName switch
			{
				"VA_ValveOpen" => 1, 
				"VA_ValveClose" => 2, 
				"VA_ValveStop" => 4, 
				"VA_HostESD" => 8, 
				"VA_ClearESD" => 0, 
				_ => null, 
			};
		}

		private object GetXTE3000HARTRevampValueToWrite(string parameterName)
		{
			return parameterName switch
			{
				"VA_ValveOpen" => 2, 
				"VA_ValveClose" => 1, 
				"VA_ValveStop" => 4, 
				"VA_HostESD" => 8, 
				"VA_ClearESD" => 0, 
				_ => null, 
			};
		}

		/// <summary>
		/// Same numbers as the HART table for open, close and stop, used for both RS232 connections
		/// and their polling resends.
		/// </summary>
		private object GetXTERS232ValueToWrite(string parameterName)
		{
			return parameterName switch
			{
				"VA_ValveOpen" => 1, 
				"VA_ValveClose" => 2, 
				"VA_ValveStop" => 4, 
				_ => null, 
			};
		}

		private object GetRTSACPValueToWrite(string parameterName)
		{
			return parameterName switch
			{
				"VA_TechInClose" => 18, 
				"VA_TechInOpen" => 17, 
				"VA_ValveOpen" => 1, 
				"VA_ValveClose" => 2, 
				"VA_ValveStop" => 4, 
				_ => null, 
			};
		}

		/// <summary>
		/// Each value except clear-all is a distinct single bit, from 8 up to 32768, so each
		/// control sets one bit of the command word.
		/// </summary>
		private object GetRTSModbusValueToWrite(string FDAVariableName)
		{
			return FDAVariableName switch
			{
				"VA_ClearAll" => 0, 
				"VA_EmergencyOpen" => 8, 
				"VA_EmergencyClose" => 16, 
				"VA_Block" => 32, 
				"VA_PositionerOnOff" => 64, 
				"VA_Watchdog" => 128, 
				"VA_OpenSH" => 256, 
				"VA_CloseSH" => 512, 
				"VA_LockOpen" => 1024, 
				"VA_LockClose" => 2048, 
				"VA_LockOff" => 4096, 
				"VA_BlockLocal" => 8192, 
				"VA_Failsafe" => 16384, 
				"VA_Override" => 32768, 
				_ => null, 
			};
		}

		private object GetValueToWrite(string parameterName)
		{
			return parameterName switch
			{
				"VA_ValveOpen" => 1, 
				"VA_ValveClose" => 0, 
				"VA_ValveStop" => 2, 
				"VA_FFValveOpen" => 1, 
				"VA_FFValveClose" => 0, 
				"VA_FFValveStop" => 2, 
				"VA_ClearESD" => 0, 
				"VA_HostESD" => 1, 
				_ => null, 
			};
		}

		/// <summary>
		/// Refuses stop and remote modes; an empty or any other mode lets the RS232 command go
		/// ahead.
		/// </summary>
		private bool ValveControlActuatorMessageForXTERS232()
		{
			string xTERS232ActuatorMode = (base.Device as DeviceUI).GetXTERS232ActuatorMode();
			if (!string.IsNullOrEmpty(xTERS232ActuatorMode))
			{
				if ("VA_StopMode" == xTERS232ActuatorMode)
				{
					return DisplayAlertMessage("res_ValveXTERS232ActuatorStopMode");
				}
				if ("VA_RemoteMode" == xTERS232ActuatorMode)
				{
					return DisplayAlertMessage("res_ValveXTERS232ActuatorRemoteMode");
				}
			}
			return true;
		}

		private bool ValveControlGlobalStatusReadyForRTSACP()
		{
			// Modbus TCP skips the global status check; otherwise only the exact VA_NotReady
			// status refuses.
			if (base.Device.Identity.ConnectionType != "dpi.modbus.serial.tcp")
			{
				string rTSACPGlobalStatus = (base.Device as DeviceUI).GetRTSACPGlobalStatus();
				if (!string.IsNullOrEmpty(rTSACPGlobalStatus) && "VA_NotReady" == rTSACPGlobalStatus)
				{
					return DisplayAlertMessage("res_ValveRTSACPActuatorNotReady");
				}
			}
			return true;
		}

		private bool ActuatorModeMessageForLatchOperation()
		{
			string rTSACPActuatorMode = (base.Device as DeviceUI).GetRTSACPActuatorMode();
			if (!string.IsNullOrEmpty(rTSACPActuatorMode))
			{
				if ("VA_StopMode" == rTSACPActuatorMode)
				{
					return DisplayAlertMessage("res_ValvePositionerActuatorStopMode");
				}
				if ("VA_ErrorMode" == rTSACPActuatorMode)
				{
					return DisplayAlertMessage("res_ValvePositionerActuatorErrorMode");
				}
				if ("VA_LocalMode" == rTSACPActuatorMode)
				{
					return DisplayAlertMessage("res_ValvePositionerActuatorLocalMode");
				}
			}
			return true;
		}

		/// <summary>
		/// Unlike the latch check, local mode is allowed here.
		/// </summary>
		private bool ActuatorModeMessageForCommandOperation()
		{
			string rTSACPActuatorMode = (base.Device as DeviceUI).GetRTSACPActuatorMode();
			if (!string.IsNullOrEmpty(rTSACPActuatorMode))
			{
				if ("VA_StopMode" == rTSACPActuatorMode)
				{
					return DisplayAlertMessage("res_ValveEmergencyActuatorStopMode");
				}
				if ("VA_ErrorMode" == rTSACPActuatorMode)
				{
					return DisplayAlertMessage("res_ValveEmergencyActuatorErrorMode");
				}
			}
			return true;
		}

		/// <summary>
		/// Returns false to refuse the command. On rtuSlave connections some modes ask the user
		/// instead, through DisplayRTUAlertMessage.
		/// </summary>
		private bool ValveControlActuatorMessage()
		{
			string actutorMode = (base.Device as DeviceUI).GetActutorMode();
			string slaveMode = string.Empty;
			// The slave mode is read only on rtuSlave connections and stays empty on all others.
			if (base.Device.Identity["CONNECTIONTYPE"].Equals("dpi.modbus.serial.rtuSlave"))
			{
				slaveMode = (base.Device as DeviceUI).GetDCMlinkRDMSlaveMode();
			}
			if (!string.IsNullOrEmpty(actutorMode))
			{
				if ("VA_StopMode" == actutorMode)
				{
					// On rtuSlave with both modes stop, the user is asked to switch instead of
					// being told stop mode is active.
					if (base.Device.Identity["CONNECTIONTYPE"].Equals("dpi.modbus.serial.rtuSlave"))
					{
						if ("VA_StopMode" == slaveMode)
						{
							return DisplayRTUAlertMessage("res_ValveActuatorLocalMode");
						}
						return DisplayAlertMessage("res_ValveActuatorStopMode");
					}
					return DisplayAlertMessage("res_ValveActuatorStopMode");
				}
				if (actutorMode == "VA_SetupMode")
				{
					return DisplayAlertMessage("res_ValveActuatorSetupMode");
				}
				if (actutorMode == "VA_LocalMode")
				{
					// On rtuSlave the function goes on unless the slave is in local mode too.
					if (base.Device.Identity["CONNECTIONTYPE"].Equals("dpi.modbus.serial.rtuSlave") && "VA_LocalMode" != slaveMode)
					{
						return true;
					}
					return DisplayAlertMessage("res_ValveActuatorRemote");
				}
				// Any other non-empty mode on rtuSlave also leads to the question; on other
				// connections such modes pass.
				if (base.Device.Identity["CONNECTIONTYPE"].Equals("dpi.modbus.serial.rtuSlave"))
				{
					return DisplayRTUAlertMessage("res_ValveActuatorLocalMode");
				}
			}
			return true;
		}

		/// <summary>
		/// Asks a Yes/No question. Yes publishes a request for the actuator-mode window and returns
		/// true only if the actuator mode read afterwards is local. No or Cancel returns false.
		/// </summary>
		private bool DisplayRTUAlertMessage(object messageText)
		{
			MessageBoxResult messageBoxResult = MessageBoxResult.Yes;
			messageBoxResult = VAMessageBox.Show_YesNo(base.Device.ResourceProvider, messageText.ToString(), "res_ApplicationTitle", MessageIcon.QuestionIcon, overrideReadOnly: true);
			if (messageBoxResult == MessageBoxResult.Yes)
			{
				WidgetInfo payload = new WidgetInfo
				{
					EventName = "OnVAPopupLaunchEvent",
					ObjectNode = null,
					WidgetName = "ActuatorModeWindow"
				};
				// _UpdateControlEvent is assigned in Execute, and only when the device's Unity
				// container resolves an event aggregator; without it no window is launched.
				if (_UpdateControlEvent != null)
					_UpdateControlEvent.Publish(payload);
				// The actuator mode is read again right after publishing and is compared with
				// local mode.
				if ((base.Device as DeviceUI).GetActutorMode() == "VA_LocalMode")
				{
					return true;
				}
				return false;
			}
			if (messageBoxResult == MessageBoxResult.No || messageBoxResult == MessageBoxResult.Cancel)
			{
				return false;
			}
			return true;
		}

		/// <summary>
		/// Shows an information box from the device's resource provider.
		/// </summary>
		private bool DisplayAlertMessage(string messageText)
		{
			VAMessageBox.Show(base.Device.ResourceProvider, messageText, "res_ApplicationTitle", MessageIcon.InformationIcon, overrideReadOnly: true);
			return false;
		}

		/// <summary>
		/// Drops the event references only on an explicit dispose, then lets the base class
		/// dispose.
		/// </summary>
		protected override void Dispose(bool isDisposable)
		{
			if (isDisposable)
			{
				_UpdateControlEvent = null;
				_EventAggregator = null;
			}
			base.Dispose(isDisposable);
		}
	}
}
