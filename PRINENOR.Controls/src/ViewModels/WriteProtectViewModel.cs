/*
 * Reads a device's write-protect state once, asynchronously, and lets the view write it back. The
 * constructor picks the protect item by protocol: VA_FFSoftWriteLock for Fieldbus,
 * VA_WriteProtectMode otherwise. It then starts the read, and the read callback fills the lock
 * flags and EnableOrDisable. EnableOrDisable gates the argument-less Save and
 * EnableOrDisableWriteLock. Cancel raises Close and then disposes, which nulls _Device so that a
 * read finishing late is ignored.
 */
using SOLRELIO.Client;
using SOLRELIO.Common;
using SOLRELIO.Data;
using SOLRELIO.Network;
using SOLRELIO.UI;
using Microsoft.Practices.Composite.Events;
using System;
using System.Text;

namespace PRINENOR.Controls.ViewModels
{
	public class WriteProtectViewModel : BaseViewModel
	{
		#region Declaration

		public event OnClosedDelegate Close;


		/// <summary>
		/// Name chosen in the constructor by protocol; every read and write in this class targets
		/// it.
		/// </summary>
		Item _WriteProtectItem;

		/// <summary>
		/// Receives the diagnostic output of each write and is overwritten by the next one.
		/// </summary>
		DiagnosticInfo _DiagnosticInfo;

		DeviceUI _Device;
		bool _EnableOrDisable;

		/// <summary>
		/// Write lock feature and status flags.
		/// </summary>
		bool _HardwareFeatureStatus, _SoftwareFeatureStatus, _HardwareFeatureSelectStatus,
			_SoftwareFeatureSelectStatus, _WriteLockStatus;

		string _WriteLockText;

		#endregion

		#region Properties

		/// <summary>
		/// True only when the last read or write allows a protect write, and both write paths check
		/// it first.
		/// </summary>
		public bool EnableOrDisable
		{
			get { return _EnableOrDisable; }
			set
			{
				_EnableOrDisable = value;
				OnPropertyChanged("EnableOrDisable");
			}
		}

		/// <summary>
		/// GetSet property to get or set HardwareFeatureStatus.
		/// </summary>
		public bool HardwareFeatureStatus
		{
			get { return _HardwareFeatureStatus; }
			set
			{
				_HardwareFeatureStatus = value;
				OnPropertyChanged("HardwareFeatureStatus");
			}
		}
		/// <summary>
		/// GetSet property to get or set SoftwareFeatureStatus.
		/// </summary>
		public bool SoftwareFeatureStatus
		{
			get { return _SoftwareFeatureStatus; }
			set
			{
				_SoftwareFeatureStatus = value;
				OnPropertyChanged("SoftwareFeatureStatus");
			}
		}
		/// <summary>
		/// GetSet property to get or set HardwareFeatureSelectStatus.
		/// </summary>
		public bool HardwareFeatureSelectStatus
		{
			get { return _HardwareFeatureSelectStatus; }
			set
			{
				_HardwareFeatureSelectStatus = value;
				OnPropertyChanged("HardwareFeatureSelectStatus");
			}
		}
		/// <summary>
		/// GetSet property to get or set SoftwareFeatureSelectStatus.
		/// </summary>
		public bool SoftwareFeatureSelectStatus
		{
			get { return _SoftwareFeatureSelectStatus; }
			set
			{
				_SoftwareFeatureSelectStatus = value;
				OnPropertyChanged("SoftwareFeatureSelectStatus");
			}
		}

		/// <summary>
		/// Setting this also swaps the button text: true shows the "res_Disable" resource, false
		/// shows "res_Enable".
		/// </summary>
		public bool IsWriteLockEnable
		{
			get { return _WriteLockStatus; }
			set
			{
				if (value)
				{
					WriteLockText = ResourceProvider.GetString("res_Disable");
				}
				else
				{
					WriteLockText = ResourceProvider.GetString("res_Enable");
				}
				_WriteLockStatus = value;
				OnPropertyChanged("WriteLockStatus");
			}
		}

		public string WriteLockText
		{
			get { return _WriteLockText; }
			set
			{
				_WriteLockText = value;
				OnPropertyChanged("WriteLockText");
			}
		}
		#endregion


		#region Constructor
		/// <summary>
		/// Default constructor of WriteProtect View Model
		/// </summary>
		/// <param name="unityContainer"> instance of IUnityContainer</param>
		public WriteProtectViewModel(IDPIContainer unityContainer, IEventAggregator eventAggregator, DeviceUI device)
			: base(unityContainer, eventAggregator, device.ResourceProvider)
		{
			this._Device = device;
			// Marks communication as good before the read; the read callback sets DONE_NOT_OK on
			// any failure.
			_Device.SetCommunicationStatus(CommunicationStatus.DONE_OK);
			if (device != null && device.Identity.ProtocolType.Equals("Fieldbus"))
			{
				this._WriteProtectItem = new Item("VA_FFSoftWriteLock");
			}
			else
			{
				this._WriteProtectItem = new Item("VA_WriteProtectMode");
			}
			// Returns before the read completes, so the properties keep their defaults until the
			// callback runs.
			ReadWriteProtectMode();
		}
		#endregion

		#region Read Write Procect Mode

		private void ReadWriteProtectMode()
		{
			// The protect item is always first; Fieldbus devices also read the four feature flags.
			var itemCollection = new ItemCollection { _WriteProtectItem };
			if (_Device.Identity.ProtocolType.Equals("Fieldbus"))
			{
				itemCollection.Add(new Item("VA_SoftWriteLockFeatures"));
				itemCollection.Add(new Item("VA_HardWriteLockFeatures"));
				itemCollection.Add(new Item("VA_SoftWriteLockFeatureSelect"));
				itemCollection.Add(new Item("VA_HardWriteLockFeatureSelect"));
			}

			_Device.ReadAsync(new OperationContext(), itemCollection, delegate (ReadResponse readResponse)
			{
				// _Device is nulled by Dispose, so a response that arrives after Cancel does
				// nothing.
				if (_Device == null)
				{
					return;
				}
				if (readResponse == null || readResponse.ResultCollection == null || StatusCode.IsError(readResponse.Status))
				{
					_Device.SetCommunicationStatus(CommunicationStatus.DONE_NOT_OK);
					return;
				}
				if (_Device.Identity.ProtocolType.Equals("Fieldbus"))
				{
					// If any of the five values is missing, the status is set to DONE_NOT_OK and
					// all properties keep their earlier values.
					if (readResponse.ResultCollection["VA_SoftWriteLockFeatures"].Value == null ||
					readResponse.ResultCollection["VA_HardWriteLockFeatures"].Value == null ||
					readResponse.ResultCollection["VA_SoftWriteLockFeatureSelect"].Value == null ||
					readResponse.ResultCollection["VA_HardWriteLockFeatureSelect"].Value == null ||
					readResponse.ResultCollection["VA_FFSoftWriteLock"].Value == null)
					{
						_Device.SetCommunicationStatus(CommunicationStatus.DONE_NOT_OK);
						return;
					}
					HardwareFeatureStatus = Convert.ToBoolean(readResponse.ResultCollection["VA_HardWriteLockFeatures"].Value);
					SoftwareFeatureStatus = Convert.ToBoolean(readResponse.ResultCollection["VA_SoftWriteLockFeatures"].Value);
					HardwareFeatureSelectStatus = Convert.ToBoolean(readResponse.ResultCollection["VA_HardWriteLockFeatureSelect"].Value);
					SoftwareFeatureSelectStatus = Convert.ToBoolean(readResponse.ResultCollection["VA_SoftWriteLockFeatureSelect"].Value);

					int mode = Convert.ToInt32(readResponse.ResultCollection["VA_FFSoftWriteLock"].Value);
					// Only mode 2 counts as locked. For example, mode 2 gives true with
					// "res_Disable" text, and mode 0 or 1 gives false.
					IsWriteLockEnable = mode.ToString().Equals("2") ? true : false;
					// Writing is allowed only when the software feature exists, hardware select is
					// off and software select is on. For example, features true, hardware select
					// false and software select true give EnableOrDisable true.
					if (SoftwareFeatureStatus)
					{
						if (HardwareFeatureSelectStatus)
						{
							EnableOrDisable = false;
						}
						else if (SoftwareFeatureSelectStatus)
						{
							EnableOrDisable = true;
						}
						else
						{
							EnableOrDisable = false;
						}
					}
					else
					{
						EnableOrDisable = false;
					}
				}
				else
				{
					if (readResponse.ResultCollection["VA_WriteProtectMode"].Value == null)
					{
						_Device.SetCommunicationStatus(CommunicationStatus.DONE_NOT_OK);
						return;
					}
					// This is the inverse of the current mode, so a device already protected
					// (true) gives false and the argument-less Save then writes nothing.
					EnableOrDisable = !Convert.ToBoolean(readResponse.ResultCollection["VA_WriteProtectMode"].Value);
				}
			});
		}

		/// <summary>
		/// Write the write protect mode
		/// </summary>
		/// <param name="parameter"></param>
		public override void Save(object parameter)
		{
			// A null parameter takes the guarded path, while "Enable" and "Disable" write 1 and 0
			// without checking EnableOrDisable.
			if (parameter == null)
			{
				if (EnableOrDisable && _Device != null)
				{
					int writeValue = 1;
					if (_Device.Identity.ProtocolType.Equals("Fieldbus"))
					{
						// Fieldbus uses 2 as its locked value, matching the mode 2 check in the
						// read callback.
						writeValue = 2;
					}
					ItemValue valueToWrite = new ItemValue(_WriteProtectItem.Name, writeValue);
					ItemResult itemResult;
					if (StatusCode.IsGood(_Device.Write(new OperationContext(), valueToWrite, out itemResult, out _DiagnosticInfo)))
					{
						// Cleared after a good write so that a repeated Save does not write again.
						EnableOrDisable = false;
						VAMessageBox.Show_OkHelp(ResourceProvider, "res_WriteProtectMessage", "res_ApplicationTitle", MessageIcon.InformationIcon, true);

						// For these device models, setup mode is turned off, the thread waits five
						// seconds, and the actuator mode is then re-read and applied.
						if (_Device.Identity.DeviceModel == "TEC2000" || _Device.Identity.DeviceModel == "TEC2" || _Device.Identity.DeviceModel == "Model500" || _Device.Identity.DeviceModel == "EHO")
						{
							_Device.Write("VA_SetupMode", false);
							// Blocks the calling thread for the full five seconds before the
							// actuator mode is read.
							System.Threading.Thread.Sleep(5000);
							_Device.UpdateActuatorMode(_Device.GetActutorMode());
						}
					}
				}
			}
			else if (Convert.ToString(parameter).Equals("Enable"))
			{
				ItemValue valueToWrite = new ItemValue(_WriteProtectItem.Name, 1);
				ItemResult itemResult;
				if (StatusCode.IsGood(_Device.Write(new OperationContext(), valueToWrite, out itemResult, out _DiagnosticInfo)))
				{
					VAMessageBox.Show_OkHelp(ResourceProvider, "res_WriteProtectMessage", "res_ApplicationTitle", MessageIcon.InformationIcon, true);
				}
			}
			else if (Convert.ToString(parameter).Equals("Disable"))
			{
				ItemValue valueToWrite = new ItemValue(_WriteProtectItem.Name, 0);
				ItemResult itemResult;
				if (StatusCode.IsGood(_Device.Write(new OperationContext(), valueToWrite, out itemResult, out _DiagnosticInfo)))
				{
					VAMessageBox.Show_OkHelp(ResourceProvider, "res_WriteProtectMessage", "res_ApplicationTitle", MessageIcon.InformationIcon, true);
				}
			}
		}

		/// <summary>
		/// Enable or  Disable Write Lock
		/// </summary>
		public void EnableOrDisableWriteLock()
		{
			if (EnableOrDisable && _Device != null)
			{
				// Toggles the lock. When locked (true) it writes 1 to unlock, and otherwise it
				// writes 2 to lock.
				int writeValue = 2;
				if (IsWriteLockEnable)
				{
					writeValue = 1;
				}
				
				ItemValue valueToWrite = new ItemValue(_WriteProtectItem.Name, writeValue);
				ItemResult itemResult;
				if (StatusCode.IsGood(_Device.Write(new OperationContext(), valueToWrite, out itemResult, out _DiagnosticInfo)))
				{
					// Flipped only after a good write, which also swaps WriteLockText through the
					// property setter.
					IsWriteLockEnable = !IsWriteLockEnable;
					VAMessageBox.Show_OkHelp(ResourceProvider, "res_WriteProtectMessage", "res_ApplicationTitle", MessageIcon.InformationIcon, true);
				}
			}
		}

		#endregion

		#region Overrides

		/// <summary>
		/// Cancel
		/// </summary>
		/// <param name="parameter"></param>
		public override void Cancel(object parameter)
		{
			// Must run before Dispose, because Dispose sets Close to null and the event would then
			// reach no one.
			CloseView();
			Dispose(true);
		}

		/// <summary>
		/// This method invokes the register callback 
		/// </summary>
		public void CloseView()
		{
			if (Close != null)
				Close();
		}

		/// <summary>
		///Method tag the memory space
		/// </summary>
		/// <param name="isDisposable">state variable to inform about Disposable object</param>
		protected override void Dispose(bool isDisposable)
		{
			if (isDisposable)
			{
				// Dropping the device makes any pending read callback return early.
				_Device = null;
			}
			// Clears all subscribers, so calling CloseView after this does nothing.
			Close = null;
			base.Dispose(isDisposable);
		}
		#endregion
	}
}
