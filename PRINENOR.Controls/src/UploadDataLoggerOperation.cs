/*
 * Reads the device's data logger mode, then uploads the matching log pages behind a modal progress
 * window. Execute chooses the mode item by protocol and software revision, turns the byte into a
 * mode text, and starts a background worker. That worker hands subscription, tab visibility and
 * table clean-up to the UI thread through the dispatcher, waits, and records whether the data
 * source link is still good. The completion handler clears data monitoring, shows a success or
 * failure message and disposes the worker and window, which lets ShowDialog return. Execute then
 * reports the device's communication status.
 */
using System;
using System.Reflection;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using DPI;
using DPI.Controls;
using DPI.Core;
using DPI.Data;
using DPI.DeviceUI;
using DPI.Common;

namespace PRINENOR.Controls
{
	/// <summary>
	/// Upload DataLogger Diagnostics Operation
	/// </summary>
	public class UploadDataLoggerOperation : OperationBase
	{
		#region Members

		/// <summary>
		/// The first TabControlLayout among the first widget's controls. Its Items are the tabs
		/// made visible, and its Controller receives the subscriptions.
		/// </summary>
		DPI.Controls.TabControlLayout _TabControlLayout = null;

		/// <summary>
		/// Progress Window
		/// </summary>
		VAProgressWindow _ProgressWindow = null;

		/// <summary>
		/// Convert.ToByte turns null into 0, so a failed read is later handled like mode 0, both in
		/// HandleSubscribeAndRead and in the completion handler.
		/// </summary>
		object _DataLoggerModeValue = null;
		/// <summary>
		/// Set to 0 and 1 before the worker starts. The loops in HandleSubscribeAndRead leave
		/// _SubscribeIndex one past the last subscribed index, for example 8 after the Event range
		/// 0 to 7.
		/// </summary>
		int _SubscribeIndex = -1;
		int _UnSubscribeIndex = -1;

		/// <summary>
		/// Datalogger Upload Thread
		/// </summary>
		BackgroundWorker _DataLoggerThread = null;

		StatusCode _StatusCode = StatusCode.Bad;

		/// <summary>
		/// Stays empty unless the read byte matches a known code; it is formatted into the
		/// uploading and result messages.
		/// </summary>
		string _DataLoggerModeText = string.Empty;
		#endregion

		#region Constructor
		/// <summary>
		/// Upload DataLogger Diagnostics Operation
		/// </summary>
		/// <param name="deviceDataConfiguration"></param>
		public UploadDataLoggerOperation(DPI.UI.IWidgetController deviceDataConfiguration)
			: base(deviceDataConfiguration)
		{
		}
		#endregion

		#region Public
		/// <summary>
		/// Executes the operation
		/// </summary>
		/// <returns></returns>
		public bool Execute()
		{
			try
			{
				// Reset on each run, so an early return does not keep indexes from an earlier
				// upload.
				_SubscribeIndex = -1;
				_UnSubscribeIndex = -1;

				Device.SetCommunicationStatus(StatusCode.Good);

				// Only the first widget is searched. A missing widget control, control list, tab
				// layout or tab items ends with false before anything is read.
				DPI.Controls.WidgetControl ctrlWidget = Device.WidgetCollection[0].Widget as DPI.Controls.WidgetControl;

				if (ctrlWidget == null || ctrlWidget.ControlList == null)
				{
					return false;
				}

				_TabControlLayout = ctrlWidget.ControlList.Where(T => T is DPI.Controls.TabControlLayout).FirstOrDefault() as DPI.Controls.TabControlLayout;

				if (_TabControlLayout == null || _TabControlLayout.Items == null)
				{
					return false;
				}

				// HART or Modbus devices read the XTE mode item, with codes 1, 2 and 3, only at
				// revisions 36866 and 36867. Bluetooth and RS232 devices read VA_DataLoggerMode,
				// with codes 69, 82 and 84. A HART or Modbus device at any other revision, say
				// Modbus at 36865, matches neither branch and gets the failure message.
				if ((Device.Identity.ProtocolType.Equals("HART") || Device.Identity.ProtocolType.Equals("Modbus")) && (Device.Identity.SoftwareRevision.Equals(36866) || Device.Identity.SoftwareRevision.Equals(36867)))
				{
					_StatusCode = Device.Read("VA_XTEHartDataLoggerMode", out _DataLoggerModeValue);

					// A bad read or an unknown code leaves the text empty but does not stop the
					// upload.
					if (StatusCode.IsGood(_StatusCode) && _DataLoggerModeValue != null)
					{
						if (Convert.ToByte(_DataLoggerModeValue) == 1)
						{
							_DataLoggerModeText = "Event";
						}
						else if (Convert.ToByte(_DataLoggerModeValue) == 2)
						{
							_DataLoggerModeText = "Recorder";
						}
						else if (Convert.ToByte(_DataLoggerModeValue) == 3)
						{
							_DataLoggerModeText = "T-Recorder";
						}
					}
				}
				else if (Device.Identity.ProtocolType.Equals("Bluetooth") || Device.Identity.ProtocolType.Equals("RS232"))
				{
					_StatusCode = Device.Read("VA_DataLoggerMode", out _DataLoggerModeValue);

					if (StatusCode.IsGood(_StatusCode) && _DataLoggerModeValue != null)
					{
						if (Convert.ToByte(_DataLoggerModeValue) == 69)
						{
							_DataLoggerModeText = "Event";
						}
						else if (Convert.ToByte(_DataLoggerModeValue) == 82)
						{
							_DataLoggerModeText = "Recorder";
						}
						else if (Convert.ToByte(_DataLoggerModeValue) == 84)
						{
							_DataLoggerModeText = "T-Recorder";
						}
					}
				}
				else
				{
					// The mode text is still empty here, so the message is formatted with an empty
					// string.
					VAMessageBox.Show(Device.ResourceProvider, string.Format(Device.ResourceProvider.GetString("res_DataLoggerUploadingNotSuccessfull"), (_DataLoggerModeText)), "res_ApplicationTitle", MessageIcon.ErrorIcon);
					return false;
				}

				_SubscribeIndex = 0;
				_UnSubscribeIndex = 1; // Upload Page Unsubscribe register is always 1

				_DataLoggerThread = new BackgroundWorker();
				_DataLoggerThread.WorkerSupportsCancellation = true;
				_DataLoggerThread.DoWork += OnDataLoggerDoWork;
				_DataLoggerThread.RunWorkerCompleted += OnDataLoggerWorkerCompleted;

				_ProgressWindow = new VAProgressWindow(((DeviceUI)(Device)).UnityContainer);
				_ProgressWindow.Information = string.Format(Device.ResourceProvider.GetString("res_Uploading"),(_DataLoggerModeText));
				_ProgressWindow.WindowStartupLocation = WindowStartupLocation.CenterScreen;
				_ProgressWindow.AttachWorker(_DataLoggerThread);
				_DataLoggerThread.RunWorkerAsync();
				_ProgressWindow.ShowDialog();
			}
			catch (Exception ex)
			{
				Log.ErrorException(Thread.CurrentThread.ManagedThreadId, Assembly.GetExecutingAssembly().GetName().Name + "." + MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, "Exception raised:" + ex.Message, ex);
				return false;
			}

			// The result comes from the device's communication status after the dialog closes, not
			// from the worker's e.Result.
			return (Device as DeviceUI).DeviceCommunicationStatus == StatusCode.Good;

		}
		#endregion

		#region Private
		/// <summary>
		/// Handles the visibility of Tab Items
		/// </summary>
		/// <param name="visibleItemName"></param>
		void HandleTabItemVisibility(string visibleItemName)
		{
			// Only makes the named tab visible; other tabs keep whatever visibility they already
			// had.
			if (_TabControlLayout.Items != null)
			{
				foreach (TabItem tabItem in _TabControlLayout.Items)
				{
					if (tabItem.Name == visibleItemName)
					{
						tabItem.Visibility = Visibility.Visible;
					}

				}
			}
		}

		/// <summary>
		/// worker DoWork event to handle Upload DataLogger Diagnostics Operation
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		void OnDataLoggerDoWork(object sender, DoWorkEventArgs e)
		{
			try
			{
				// Invoke is synchronous, so the worker waits here until HandleSubscribeAndRead
				// finishes on the UI thread, including its two-second pause in Event mode.
				Application.Current.Dispatcher.Invoke(() =>
				{
					HandleSubscribeAndRead();
				});

                // After three seconds, e.Result is true only if the data source still reports a
                // good link.
                Thread.Sleep(3000);
                e.Result = (bool)((Device as DeviceUI).DataSource.GetCommunicationStatus() == StatusCode.Good);
            }
			catch (Exception ex)
			{
                // Exceptions are logged here instead of reaching e.Error, so e.Result stays null
                // and the completion handler treats the upload as unsuccessful.
                Log.Fatal(Thread.CurrentThread.ManagedThreadId, Assembly.GetExecutingAssembly().GetName().Name + "." + MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, ex.Message);
            }
        }

		/// <summary>
		/// worker Completed event to get callback after Upload is completed
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		void OnDataLoggerWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
		{
			if (Device != null)
			{
				((DeviceUI)(Device)).IsDataMonitoring = false;
			}

			// An error is only logged. Otherwise a message appears only for a nonzero mode byte,
			// because mode 0, including a null value, is reported by HandleSubscribeAndRead
			// instead. Every path ends in Dispose.
			if (e.Error != null)
			{
                Log.Fatal(Thread.CurrentThread.ManagedThreadId, Assembly.GetExecutingAssembly().GetName().Name + "." + MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, e.Error.Message);
			}
			else if (Device != null && Device.ResourceProvider != null && Convert.ToByte(_DataLoggerModeValue) != 0)
			{
				#region  Show Message Box(es)
				MessageIcon messageIcon = MessageIcon.ErrorIcon;
				string message = string.Empty;
				bool result = true;
				message = string.Format(Device.ResourceProvider.GetString("res_DataLoggerUploadingNotSuccessfull"),(_DataLoggerModeText));



				// With the service not running, the failure text is shown and the operation is
				// disposed, which closes the progress window.
				if (!Convert.ToBoolean(GlobalSetting.GetSetting("IsServiceRunning")))
				{
					VAMessageBox.Show(Device.ResourceProvider, message, "res_ApplicationTitle", messageIcon);
					Dispose(true);
					return;
				}
				else
				{
					// Success needs a boolean true from DoWork; a null result keeps the failure
					// text and the error icon.
					if (e.Result != null && e.Result is bool && (bool)e.Result)
					{
						// result is inverted: false means success; true means dispose and return
						// early.
						result = false;
						message = string.Format(Device.ResourceProvider.GetString("res_DataLoggerUploadingSuccessfull"),(_DataLoggerModeText));
						messageIcon = MessageIcon.InformationIcon;
					}
                    
                   VAMessageBox.Show(Device.ResourceProvider, message, "res_ApplicationTitle",messageIcon);
               
					if (result)
					{
						Dispose(true);
						return;
					}
				}
				#endregion
			}

			Dispose(true);
		}

		/// <summary>
		/// Handles the Subscribe and Unsubscribe before reading device page
		/// </summary>
		void HandleSubscribeAndRead()
		{

			if (this._TabControlLayout != null)
			{
				((DeviceUI)(Device)).IsDataMonitoring = true;

				// The controller is made subscribable with auto-stop set, and index 1 is
				// unsubscribed before any mode indexes are subscribed.
				this._TabControlLayout.Controller.IsSubscribable = true;
				(this._TabControlLayout.Controller as VADataLoggerWidgetController).IsAutoStopAfterOneCompleRead = true;
				(this._TabControlLayout.Controller as VADataLoggerWidgetController).UnSubscribe(_UnSubscribeIndex);
				// For the DataLoggerWidget set, both code sets are accepted, so 69 and 1 both
				// select Event. Each mode picks its tabs and an inclusive index range: 0 to 7 for
				// Event, 40 to 48 or 8 to 15 for Recorder, and 24 to 40 or 16 to 24 for
				// T-Recorder. In each pair, the first range applies to Modbus at revision 36866 or
				// 36867.
				if (((DeviceUI)(Device)).WidgetSetName.Equals("DataLoggerWidget"))
				{
					if (Convert.ToByte(_DataLoggerModeValue) == 69 || Convert.ToByte(_DataLoggerModeValue) == 1)
					{
						HandleTabItemVisibility("DataLoggerEvent");
						_SubscribeIndex = 0;
						while (_SubscribeIndex <= 7)
						{
							(this._TabControlLayout.Controller as VADataLoggerWidgetController).Subscribe(_SubscribeIndex);
							_SubscribeIndex += 1;
						}
					}
					else if (Convert.ToByte(_DataLoggerModeValue) == 82 || Convert.ToByte(_DataLoggerModeValue) == 2)
					{

						// Only Modbus is tested here, so a HART device at these revisions, for
						// example in mode 2, takes the else branch and subscribes 8 to 15.
						if (Device.Identity.ProtocolType.Equals("Modbus") && (Device.Identity.SoftwareRevision.Equals(36866) || Device.Identity.SoftwareRevision.Equals(36867)))
						{
							HandleTabItemVisibility("DataLoggerRecorderDataPoints");
							HandleTabItemVisibility("DataLoggerRecorderTemperatureGraph");
							HandleTabItemVisibility("DataLoggerRecorderVoltageGraph");
							_SubscribeIndex = 40;
							while (_SubscribeIndex <= 48)
							{
								(this._TabControlLayout.Controller as VADataLoggerWidgetController).Subscribe(_SubscribeIndex);
								_SubscribeIndex += 1;
							}
						}
						else
						{
							HandleTabItemVisibility("DataLoggerRecorderTemperatureGraph");
							HandleTabItemVisibility("DataLoggerRecorderVoltageGraph");
							_SubscribeIndex = 8;
							while (_SubscribeIndex <= 15)
							{
								(this._TabControlLayout.Controller as VADataLoggerWidgetController).Subscribe(_SubscribeIndex);
								_SubscribeIndex += 1;
							}
						}
						
					}
					else if (Convert.ToByte(_DataLoggerModeValue) == 84 || Convert.ToByte(_DataLoggerModeValue) == 3)
					{
						if (Device.Identity.ProtocolType.Equals("Modbus") && (Device.Identity.SoftwareRevision.Equals(36866) || Device.Identity.SoftwareRevision.Equals(36867)))
						{
							HandleTabItemVisibility("DataLoggerTRecorderDataPoints");
							HandleTabItemVisibility("DataLoggerTRecorderVoltageGraph");
							HandleTabItemVisibility("DataLoggerTRecorderMotorTemperatureGraph1");
							HandleTabItemVisibility("DataLoggerTRecorderTorqueGraph");
							_SubscribeIndex = 24;
							while (_SubscribeIndex <= 40)
							{
								(this._TabControlLayout.Controller as VADataLoggerWidgetController).Subscribe(_SubscribeIndex);
								_SubscribeIndex += 1;
							}
						}
						else
						{
							HandleTabItemVisibility("DataLoggerRecorderVoltageGraph");
							HandleTabItemVisibility("DataLoggerTRecorderMotorTemperatureGraph");
							HandleTabItemVisibility("DataLoggerTRecorderTorqueGraph");
							_SubscribeIndex = 16;
							while (_SubscribeIndex <= 24)
							{
								(this._TabControlLayout.Controller as VADataLoggerWidgetController).Subscribe(_SubscribeIndex);
								_SubscribeIndex += 1;
							}
						}
					}
					else if (Convert.ToByte(_DataLoggerModeValue) == 0)
					{
						// Mode 0 subscribes nothing and only shows the logger-off notice; a
						// nonzero code that matches no branch does neither.
						VAMessageBox.Show_OkHelp(Device.ResourceProvider, "res_LoggerModeIsOff", "res_ApplicationTitle", MessageIcon.InformationIcon);
					}
				}
				else
				{
					   (this._TabControlLayout.Controller as VADataLoggerWidgetController).Subscribe(_SubscribeIndex);
				}

				// Each bindable item's current Value is passed to SetDeviceValueInternal before
				// the layout refresh starts.
				foreach (DataItem item in _WidgetController.BindableItemCollection)
				{
					item.SetDeviceValueInternal(item.Value);
				}

				if (this._TabControlLayout != null)
				{
					this._TabControlLayout.Controller.RefreshAsync();
				}

				// In Event mode, the table is rebuilt when it has fewer than 128 rows. Then every
				// row whose Date column is null or not parseable as a date is removed.
				if (Convert.ToByte(_DataLoggerModeValue) == 69 || Convert.ToByte(_DataLoggerModeValue) == 1)
				{
					TableLayoutControl _TableLayoutControl = null;
					_TableLayoutControl = _WidgetController.GetControl("DataLoggerTableLayout") as TableLayoutControl;

					if (_TableLayoutControl != null)
					{
						if (_TableLayoutControl.TableRows.Count < 128)
						{
							_TableLayoutControl.Columns.Clear();
							_TableLayoutControl.TableRows.Clear();
							_TableLayoutControl.Initialize();
						}

						// Copying the rows lets TableRows be edited inside the loop; removing from
						// the collection being enumerated would throw.
						List<ObservableCollection<UIElement>> rows = new List<ObservableCollection<UIElement>>(_TableLayoutControl.TableRows);

						// This pause blocks the UI thread, since the method is invoked through the
						// dispatcher.
						Thread.Sleep(2000);
						foreach (ObservableCollection<UIElement> row in rows)
						{
							for (int i = 0; i < row.Count; i++)
							{
								if (row[i] is VAValueTextControl)
								{
									VAValueTextControl column = row[i] as VAValueTextControl;

									if (column.Definition.Name.Contains("Date"))
									{
										if (column.DataItem.DeviceValue != null)
										{
											DateTime dt;
											if (!DateTime.TryParse(column.DataItem.DeviceValue.ToString(), out dt))
											{

												_TableLayoutControl.TableRows.Remove(row);
											}
										}
										else
										{
											_TableLayoutControl.TableRows.Remove(row);
										}
									}
								}
							}
						}
					}
				}

			}
		}

		/// <summary>
		/// Disposes the resources used
		/// </summary>
		/// <param name="isDisposable"></param>
		protected override void Dispose(bool isDisposable)
		{
			if (isDisposable == true)
			{
				if (_DataLoggerThread != null)
				{
					// CancelAsync only sets the pending flag, and OnDataLoggerDoWork does not
					// check it. Handlers are detached before disposal, and closing the window ends
					// ShowDialog in Execute.
					if (_DataLoggerThread.IsBusy)
					{
						_DataLoggerThread.CancelAsync();
					}
					_DataLoggerThread.DoWork -= OnDataLoggerDoWork;
					_DataLoggerThread.RunWorkerCompleted -= OnDataLoggerWorkerCompleted;
					_DataLoggerThread.Dispose();
					_DataLoggerThread = null;
				}

				if (_ProgressWindow != null)
				{
					_ProgressWindow.CloseWindow();
					_ProgressWindow.Dispose();
					_ProgressWindow = null;
				}

				// With the layout cleared, HandleSubscribeAndRead does nothing if it runs after
				// disposal.
				_TabControlLayout = null;
			}
		}

		#endregion
	}
}
