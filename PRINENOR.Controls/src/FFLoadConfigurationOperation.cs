/*
 * Loads a device configuration from a file the user picks, parses it on a background worker and
 * writes the imported values into the device's widget controls while a modal progress window is
 * shown. Execute checks the device, file, service and controllers, then starts the worker with the
 * file path. The worker switches the device identity to an offline data source, parses the file
 * into a parameter map and an address map, reads any unread tabs, then applies values on the UI
 * dispatcher. Each item is split by name into FF parameters, taken from the parsed map, and Modbus
 * registers, read from the offline source. The completion handler restores the original connection
 * type, reports the outcome and disposes the worker, window and channel.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows;
using DPI;
using DPI.Common;
using DPI.Configuration;
using DPI.Controls;
using DPI.Core;
using DPI.Data;
using DPI.DeviceUI;
using DPI.FF;
using DPI.Network;
using DPI.UI;
using DPI.Util;
using VA.Core;
using Microsoft.Win32;

namespace PRINENOR.Controls
{
	public class FFLoadConfigurationOperation: OperationBase, IOperation, IDisposable
	{
		#region Private members

		/// <summary>
		/// Channel of the offline data source, kept so Dispose can release it from that data source
		/// and shut it down.
		/// </summary>
		private IFFVAChannel _Channel = null;
		/// <summary>
		/// Original CONNECTIONTYPE of the device identity, saved before it is overwritten with
		/// offline types and restored when the work completes; empty if the identity had none.
		/// </summary>
		private string connectionType = String.Empty;
		private BackgroundWorker _WorkerThread = null;
		private VAProgressWindow _ProgressWindow = null;
		/// <summary>
		/// Widget controllers of every tab, fetched in Execute and walked by the worker both to
		/// read unread tabs and to apply imported values.
		/// </summary>
		private List<IWidgetController> _Controllers = null;
		/// <summary>
		/// Connector built over the offline data source; its DataSource serves Modbus reads and
		/// supplies the channel that parses the file.
		/// </summary>
		private IDataSourceConnector _OfflineDataSourceConnector = null;
		private IDataSourceConnector _DataSourceConnector = null;
		private WidgetControl _WidgetControl = null;
		/// <summary>
		/// Overall outcome returned by Execute; reset to true at each run and overwritten from the
		/// worker's result in the completion handler.
		/// </summary>
		private bool _Result = true;
		/// <summary>
		/// Register address to value map filled by the file parser.
		/// </summary>
		private Dictionary<short, string> _addressValueMapAsInFile = null;
		/// <summary>
		/// Parameter name to value map filled by the file parser, looked up by item name when FF
		/// values are applied.
		/// </summary>
		private Dictionary<object, object> _ParameterValueMapAsInFile = null;
		/// <summary>
		/// FF parameter names from the export map; an item whose name is here is treated as FF,
		/// every other item as Modbus.
		/// </summary>
		private List<ParameterInfoDefinition> _objectInfoList;
		private List<ModbusRegisterRangeDefinition> _modbusRegisterRangeList;
		public const int TEC2000ExportedConfigFileStartingAddress = 1000;
		public const int DCMlinkExportedConfigFileEndAddress = 1180;
		public const int EndAddressOfTECLINCExportedConfigFileOfTEC2000 = 1255;
		public const int ThreePhaseRegisterNumber = 1007;
		public const int CCMRevisionHigh = 1;
		public const int CCMRevisionMid = 0;
		public const int CCMRevisionLow = 8;
		public const int RequiredThreePhaseParameterValue = 1;

		#endregion

		public FFLoadConfigurationOperation(IWidgetController deviceDataConfiguration) : base(deviceDataConfiguration)
		{
		}

		/// <summary>
		/// Returns false straight away if the device has no identity or model, no file is chosen,
		/// the service is not running, the first widget has no content or container, or there are
		/// no controllers. Otherwise it blocks in the progress dialog until the worker finishes and
		/// returns the outcome set by the completion handler.
		/// </summary>
		public bool Execute()
		{
			try
			{
                // This flag is set back to false only after a successful load, in the completion
                // handler.
                GlobalSetting.SetSetting("IsLoadConfiguration", true);
                _Result = true;

				if (Device == null || Device.Identity == null
					|| Device.Identity.Count <= 0
					|| String.IsNullOrEmpty(Device.Identity.DeviceModel))
				{
					return false;
				}

				string selectedFilePath = GetFilePath();

				if (String.IsNullOrEmpty(selectedFilePath))
				{
					return false;
				}

				// Checked after the file dialog, so the user picks a file before learning the
				// service is down.
				if (!Convert.ToBoolean(GlobalSetting.GetSetting("IsServiceRunning")))
				{
					VAMessageBox.Show(AppLocalizationConverter.AppResourceProvider, "res_ServiceIsNotRunning", "res_ApplicationTitle", MessageIcon.ErrorIcon, true);
					return false;
				}

				// Kept so the completion handler can choose the success message from this widget's
				// definition name.
				_WidgetControl = Device.WidgetCollection[0].Widget as WidgetControl;

				if (_WidgetControl == null || _WidgetControl.Content == null || _WidgetControl.Container == null)
				{
					return false;
				}

				_Controllers = (Device as DeviceUI).GetControllers("", false);

				if (_Controllers == null || _Controllers.Count <= 0)
				{
					return false;
				}

				// The worker is wired before the progress window attaches to it and before it
				// starts, so both handlers are in place for the whole run.
				_WorkerThread = new BackgroundWorker();
				_WorkerThread.WorkerSupportsCancellation = true;
				_WorkerThread.DoWork += OnLoadConfigrationWork;
				_WorkerThread.RunWorkerCompleted += OnLoadConfigrationWorkCompleted;

				_ProgressWindow = new VAProgressWindow((this.Device as DeviceUI).UnityContainer);
				_ProgressWindow.Information = Device.ResourceProvider.GetString("res_LoadingConfiguration");

				_ProgressWindow.AttachWorker(_WorkerThread);

				// The chosen path becomes e.Argument in the work handler, where ValidateCondition
				// requires it to be non-null.
				_WorkerThread.RunWorkerAsync(selectedFilePath);

				// ShowDialog blocks here; the completion handler sets _Result before Dispose
				// closes this window, so the value returned below reflects the worker's outcome.
				_ProgressWindow.ShowDialog();

				return _Result;
			}
			catch (Exception ex)
			{
				// Any exception during setup makes Execute return false; the worker may not have
				// started.
				_Result = false;
				Log.ErrorException(Thread.CurrentThread.ManagedThreadId, Assembly.GetExecutingAssembly().GetName().Name + "." + MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, "Exception raised:" + ex.Message, ex);
			}

			return _Result;
		}

		/// <summary>
		/// Sets the offline data source connector.
		/// </summary>
		/// <returns></returns>
		private DiagnosticInfo SetOfflineDataSourceConnector()
		{
			// Builds and connects a connector over the Modbus serial offline source, leaving
			// identity CONNECTIONTYPE at that offline value when an original type existed, for the
			// completion handler to restore.
			Log.Info("LoadConfigration:: Creating offline datasource");

			DiagnosticInfo diagnosticInfo = new DiagnosticInfo { StatusCode = StatusCode.Bad };

		    NamedProperties identity = Device.Identity;
			if (identity == null)
			{
				return diagnosticInfo;
			}

			// Saved before ReadExportMapInfo and the overwrite below, so the original type can be
			// restored later.
			if (identity.ContainsKey("CONNECTIONTYPE"))
			{
				connectionType = identity["CONNECTIONTYPE"];
			}

			// Must run while CONNECTIONTYPE still holds the original value: ReadExportMapInfo does
			// nothing if the key is missing and restores whatever value it found.
			this.ReadExportMapInfo();

			identity["CONNECTIONTYPE"] = "dpi.modbus.serial.offline";
			_OfflineDataSourceConnector = ChannelFactory.GetDeviceConnector(identity);

			// Initialize's status is the result; Connect runs only when that status is good and
			// the connector is not already connected, and then its diagnostic replaces the result.
			diagnosticInfo.StatusCode = _OfflineDataSourceConnector.Initialize(identity);

			if (StatusCode.IsGood(diagnosticInfo.StatusCode) && _OfflineDataSourceConnector != null && !_OfflineDataSourceConnector.IsConnected)
			{
				diagnosticInfo = _OfflineDataSourceConnector.Connect();
			}

			// When the identity had no connection type at first, the temporary key is removed so
			// the identity is left as it was.
			if (String.IsNullOrEmpty(connectionType) && identity.ContainsKey("CONNECTIONTYPE")) identity.Remove("CONNECTIONTYPE");

			return diagnosticInfo;
		}

		/// <summary>
		/// Rebuilds _objectInfoList and _modbusRegisterRangeList from the ExportMap task of the FF
		/// offline device configuration. Both lists are emptied first, so values from an earlier
		/// run never remain. If the identity has no CONNECTIONTYPE, both lists stay empty and every
		/// item is later treated as Modbus.
		/// </summary>
		private void ReadExportMapInfo()
		{
			if (this._objectInfoList != null && this._objectInfoList.Count > 0)
			{
				this._objectInfoList.Clear();
			}
			else
			{
				this._objectInfoList = new List<ParameterInfoDefinition>();
			}

			if (this._modbusRegisterRangeList != null && this._modbusRegisterRangeList.Count > 0)
			{
				this._modbusRegisterRangeList.Clear();
			}
			else
			{
				this._modbusRegisterRangeList = new List<ModbusRegisterRangeDefinition>();
			}

			var identity = Device.Identity;
			if (identity.ContainsKey("CONNECTIONTYPE"))
			{
				var originalConnectionType = identity["CONNECTIONTYPE"];
				// Temporarily switches to the FF offline type so the registry returns the FF data
				// source definition; the finally block restores the previous value even on
				// failure.
				identity["CONNECTIONTYPE"] = "dpi.ff.serial.offline";
				try
				{
					var deviceIdentity = new DeviceIdentity(identity);
					var deviceDefinition = DeviceRegistry.Configuration.GetDeviceDefinition(deviceIdentity);
					DataSourceDefinition dataSourceDefinition = deviceDefinition.GetDataSource(deviceIdentity.ConnectionType);

					var ffDeviceConfiguration = new FFDeviceConfiguration(dataSourceDefinition.ConfigurationPath);

					var dataSource = Activator.CreateInstance(TypeLoader.LoadType(dataSourceDefinition.Type)) as FFDataSource;

					dataSource.ConfigurationPath = dataSourceDefinition.ConfigurationPath;

					ffDeviceConfiguration.Load(dataSource.ConfigurationPath);

					ExportMapTaskDefinition exportMapTask = null;

					Section commandSection = ffDeviceConfiguration.GetSection("commandSection");
					Section taskSection = ffDeviceConfiguration.GetSection("taskSection");
					// Only the first task child named ExportMap is used; without one, both lists
					// stay empty.
					if (taskSection != null && taskSection.Children.Count > 0)
					{
						foreach (var childElement in taskSection.Children)
						{
							var child = (ConfigurationElement)childElement;
							if (child.Name.Equals("ExportMap"))
							{
								exportMapTask = child as ExportMapTaskDefinition;
								break;
							}
						}
					}

					// Each ParameterInfoDefinition entry is expanded into the parameter names of
					// its command's reply, if that command exists in commandSection.
					if (exportMapTask != null)
					{
						foreach (var item in exportMapTask.Children)
						{
							var child = (ConfigurationElement)item;
							if (child is ParameterInfoDefinition)
							{
								bool isFound = false;
								var commandName = (child as ParameterInfoDefinition).CommandName;
								if (commandSection != null)
								{
									// Finds the command named by the entry's CommandName, then
									// uses the Reply element under the command's first child as
									// the list of returned parameters.
									var commandDefinition = commandSection.Children.Where(configElement => (configElement as ConfigurationElement).Name.Equals(commandName)).FirstOrDefault() as ConfigurationElement;
									if (commandDefinition != null && commandDefinition.Children.Count > 0)
									{
										var replyNode = commandDefinition.Children[0].Children.Where(txnElement => (txnElement as ConfigurationElement).Name.Equals("Reply")).FirstOrDefault() as ConfigurationElement;
										if (replyNode != null && replyNode.Children != null)
										{
											foreach (var element in replyNode.Children)
											{
												var param = (ConfigurationElement)element;
												// Names are deduplicated. For example, if reply
												// parameters A and B are found and A is already
												// listed, only B is added, each new entry keeping
												// the command name.
												if (this._objectInfoList.Where(objInfo => objInfo.Name.Equals(param.Name)).FirstOrDefault() == null)
												{
													var paramInfo = new ParameterInfoDefinition();
													paramInfo.Name = param.Name;
													paramInfo.CommandName = commandName;
													_objectInfoList.Add(paramInfo);
												}
												isFound = true;
											}
										}
									}
								}
								// isFound is set once any reply parameter is seen, even a
								// duplicate; only when the command gives no reply parameters is
								// the export-map entry itself added.
								if (!isFound) _objectInfoList.Add(child as ParameterInfoDefinition);
							}
							else if (child is ModbusRegisterRangeDefinition && !CurrentApplicationType.ISSNAPON)
							{
								// Register ranges are collected only when the application type is
								// not ISSNAPON.
								_modbusRegisterRangeList.Add(child as ModbusRegisterRangeDefinition);
							}
						}
					}
				}
				catch (Exception ex)
				{
					Log.ErrorException(Thread.CurrentThread.ManagedThreadId, Assembly.GetExecutingAssembly().GetName().Name + "." + MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, "Exception raised:" + ex.Message, ex);
				}
				finally
                {
					// On an exception the lists keep whatever was added before it and the error is
					// only logged.
					identity["CONNECTIONTYPE"] = originalConnectionType;
                }
			}
		}

		/// <summary>
		/// Sets the original data source connector.
		/// </summary>
		/// <param name="connectionType">Type of the connection.</param>
		/// <returns></returns>
		private DiagnosticInfo SetOriginalDataSourceConnector(string connectionType)
		{
			// Sets CONNECTIONTYPE back to the saved value and builds, initializes and connects a
			// connector for it, the same steps used for the offline connector. Its diagnostic is
			// not checked by the caller.
			DiagnosticInfo diagnosticInfo = new DiagnosticInfo { StatusCode = StatusCode.Bad };


			NamedProperties identity = Device.Identity;

			if (identity == null)
			{
				return diagnosticInfo;
			}

			identity["CONNECTIONTYPE"] = connectionType;
			_DataSourceConnector = ChannelFactory.GetDeviceConnector(identity);

			diagnosticInfo.StatusCode = _DataSourceConnector.Initialize(identity);

			if (StatusCode.IsGood(diagnosticInfo.StatusCode) && _DataSourceConnector != null && !_DataSourceConnector.IsConnected)
			{
				diagnosticInfo = _DataSourceConnector.Connect();
			}

			return diagnosticInfo;
		}

		/// <summary>
		/// Gets the controller.
		/// </summary>
		/// <param name="tabContent">Content of the tab.</param>
		/// <returns></returns>
		private WidgetController GetController(object tabContent)
		{
			WidgetControl widgetControl = tabContent is WidgetControl ? tabContent as WidgetControl : null;
			if (widgetControl == null || widgetControl.Controller == null || !(widgetControl.Controller is WidgetController))
			{
				return null;
			}

			return widgetControl.Controller as WidgetController;
		}

		/// <summary>
		/// Gets the file path.
		/// </summary>
		/// <returns></returns>
		private string GetFilePath()
		{
			string selectedFilePath = string.Empty;

			OpenFileDialog fileDialog = new OpenFileDialog();
			fileDialog.InitialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.Desktop);
			fileDialog.Filter = GetFilterType();

			if (fileDialog.ShowDialog().Value && !String.IsNullOrEmpty(fileDialog.FileName))
			{
				selectedFilePath = fileDialog.FileName;
			}

			return selectedFilePath;
		}

		private string GetFilterType()
		{
			string filterString = string.Empty;
			string deviceModel = Device.Identity.DeviceModel;

			if(deviceModel=="EHO"|| deviceModel == "M2CP"|| deviceModel == "XTE3000"||deviceModel == "ICON3000")
				filterString = "Cfg Documents(*.xff) |*.xff";
			else
				filterString = "Cfg Documents(*.xff) |*.xff";

			return filterString;
		}

		/// <summary>
		/// Reads the tab item values.
		/// </summary>
		/// <param name="controller">The controller.</param>
		/// <returns></returns>
		private bool ReadTabItemValues(IWidgetController controller)
		{
			// The communication status is set to NoCommunication before the synchronous refresh.
			this.Device.SetCommunicationStatus(CommunicationStatusEnum.NoCommunication);

			StatusCode res = StatusCode.Bad;
			controller.RefreshSync(out res, true);

			// IsReadOnce records whether this tab's refresh succeeded; the worker reuses it so a
			// tab already read is not read again.
			controller.Widget.IsReadOnce = StatusCode.IsGood(res) ? true : false;

			return controller.Widget.IsReadOnce;
		}

		/// <summary>
		/// Validates the condition.
		/// </summary>
		/// <param name="diagnosticInfo">The diagnostic info.</param>
		/// <param name="argument">The argument.</param>
		/// <returns></returns>
		private bool ValidateCondition(DiagnosticInfo diagnosticInfo, object argument)
		{
			// True only with a good status from the offline setup, a file path argument and an
			// offline connector whose data source has a channel, which the worker then casts to
			// the FF channel.
			if (diagnosticInfo != null && argument != null && StatusCode.IsGood(diagnosticInfo.StatusCode) &&
				_OfflineDataSourceConnector != null && _OfflineDataSourceConnector.DataSource != null && _OfflineDataSourceConnector.DataSource.Channel != null)
			{
				return true;
			}

			return false;
		}

		/// <summary>
		/// Reads the and update user values.
		/// </summary>
		/// <param name="controller">The controller.</param>
		/// <returns></returns>
		private StatusCode ReadAndUpdateUserValues(IWidgetController controller)
		{
			// Splits the controller's items into FF and Modbus and applies each group. With both
			// groups present and ISSNAPON unset, both must succeed for Good. If only FF items
			// exist, or ISSNAPON is set, only FF values are applied. With no items in either
			// group, or only Modbus items under ISSNAPON, the result stays Bad.
			StatusCode result = StatusCode.Bad;
			ItemCollection ffItemCollection, modbusItemCollection;
			GetItemCollection(controller, out ffItemCollection, out modbusItemCollection);
			if (ffItemCollection.Count() > 0 && modbusItemCollection.Count() > 0 && !CurrentApplicationType.ISSNAPON)
			{
				StatusCode ffResult = ReadAndUpdateUserValueForFFParameter(controller, _ParameterValueMapAsInFile, ffItemCollection);
				StatusCode modbusResult = ReadAndUpdateUserValueForModbusParameter(controller, modbusItemCollection);
				if (StatusCode.IsGood(ffResult) && StatusCode.IsGood(modbusResult))
				{
					result = StatusCode.Good;
				}
			}
			else if (ffItemCollection.Count() > 0)
			{
				result = ReadAndUpdateUserValueForFFParameter(controller, _ParameterValueMapAsInFile, ffItemCollection);
			}
			else if (modbusItemCollection.Count() > 0 && !CurrentApplicationType.ISSNAPON)
			{
				result = ReadAndUpdateUserValueForModbusParameter(controller, modbusItemCollection);
			}
			return result;
		}

		/// <summary>
		/// Writes parsed file values into controls. Items with no control, or whose name is missing
		/// from the map, are left untouched; a key present with a null value resets the control to
		/// its definition's default. Any exception turns the whole result Bad, though values
		/// written before it stay written.
		/// </summary>
		private StatusCode ReadAndUpdateUserValueForFFParameter(IWidgetController controller, Dictionary<object, object> ParameterValueMapImported, ItemCollection itemCollection)
		{
			StatusCode result = StatusCode.Good;
			try
			{
				foreach (Item item in itemCollection)
				{
					IControl storedControl = controller.GetControl(item.Name);
					if (storedControl != null && ParameterValueMapImported.ContainsKey(item.Name))
					{
						object importedValue = null;
						ParameterValueMapImported.TryGetValue(item.Name, out importedValue);
						if (importedValue != null)
						{
							// VA_Date is stored in the file as dd-MM-yyyy and is reordered to
							// MM-dd-yyyy before being written; a value not in that format throws
							// and makes the result Bad.
							if (item.Name.Equals("VA_Date"))
							{
								DateTime dateTimeValue = DateTime.ParseExact(importedValue.ToString(), "dd-MM-yyyy", CultureInfo.InvariantCulture);
								string updatedDate = String.Format("{0:MM-dd-yyyy}", dateTimeValue);
								storedControl.UpdateDataSetValue(updatedDate);
							}
							else
							{
								storedControl.UpdateDataSetValue(importedValue);
							}
						}
						else
						{
							storedControl.UpdateDataSetValue(storedControl.Definition.DefaultValue);
						}
					}
				}
			}
			catch (Exception)
			{
				result = StatusCode.Bad;
			}
			return result;
		}

		/// <summary>
		/// Reads the Modbus items from the offline data source and writes each non-null value into
		/// the control of the same name. The read status is returned whether or not any value was
		/// written.
		/// </summary>
		private StatusCode ReadAndUpdateUserValueForModbusParameter(IWidgetController controller, ItemCollection itemCollection)
		{
			ItemValueResultCollection res = null;
			DiagnosticInfoCollection diagnostics = null;
			var status = _OfflineDataSourceConnector.DataSource.Read(new OperationContext(), itemCollection, out res, out diagnostics);
			if (StatusCode.IsGood(status) && res != null && res.Count > 0)
			{
				foreach (var item in res)
				{
					if (item != null && controller != null)
					{
						var storedControl = controller.GetControl(item.Name);

						if (item != null && item.Value != null && storedControl != null)
						{
							// Controls typed UInt16 get an integer: a double, float or string
							// value is truncated toward zero before conversion, so 12.9 or "12.7"
							// becomes 12.
							if (storedControl.Definition.DataType != null && storedControl.Definition.DataType.Equals("UInt16"))
							{
								if (item.Value is double || item.Value is float || item.Value is string)
								{
									item.Value = Convert.ToUInt16(Math.Truncate(Convert.ToDouble(item.Value)));
								}
							}

							storedControl.UpdateDataSetValue(item.Value);
						}
					}
				}
			}
			return status;
		}

		/// <summary>
		/// Gets the item collection.
		/// </summary>
		/// <param name="controller">The controller.</param>
		/// <param name="ffItemCollection"></param>
		/// <param name="modbusItemCollection"></param>
		/// <returns></returns>
		private void GetItemCollection(IWidgetController controller, out ItemCollection ffItemCollection, out ItemCollection modbusItemCollection)
		{
			// Items to read are split by whether their name appears in _objectInfoList, so that
			// list must be built by ReadExportMapInfo before this runs.
			var items = controller.GetItemsToReadCollection(true);

			ffItemCollection = new ItemCollection();
			modbusItemCollection = new ItemCollection();

			foreach (var item in items)
			{
				if (_objectInfoList.Where(child => ((ConfigurationElement)child).Name.Equals(item.Name)).FirstOrDefault() == null)
				{
					modbusItemCollection.Add(item);
				}
				else
				{
					ffItemCollection.Add(item);
				}
			}
		}

		/// <summary>
		/// Check 3 phase metering is present in the loaded file.
		/// </summary>
		/// <returns>true, if 3 phase metering is present in the loaded file, else false.</returns>
		private bool CheckLoadedConfigFile()
		{
			bool result = false;
			string cCMRevision = String.Empty;
			try
			{
				int startingAddress = 0;
				int endingAddress = 0;
				if (_addressValueMapAsInFile != null)
				{
					if (_addressValueMapAsInFile.Count > 0)
					{
						if (_addressValueMapAsInFile.ContainsKey(TEC2000ExportedConfigFileStartingAddress))
						{
							startingAddress = TEC2000ExportedConfigFileStartingAddress;
						}
						if (_addressValueMapAsInFile.ContainsKey(_addressValueMapAsInFile.Last().Key))
						{
							endingAddress = _addressValueMapAsInFile.Last().Key;
						}
					}
				}

				if (startingAddress == TEC2000ExportedConfigFileStartingAddress)
				{
					if (endingAddress == DCMlinkExportedConfigFileEndAddress || endingAddress == EndAddressOfTECLINCExportedConfigFileOfTEC2000)
					{
						if (_addressValueMapAsInFile.ContainsKey(ThreePhaseRegisterNumber))
						{
							_addressValueMapAsInFile.TryGetValue(ThreePhaseRegisterNumber, out cCMRevision);
							if (Convert.ToBoolean(((Convert.ToInt16(cCMRevision) & 0x8)) >> 3))
							{
								object revisionHigh = null;
								Device.Read("VA_CCMRevision1", out revisionHigh);
								if (revisionHigh != null && Convert.ToInt32(revisionHigh) <= CCMRevisionHigh)
								{
									object revisionMid = null;
									Device.Read("VA_CCMRevision2", out revisionMid);
									if (revisionMid != null && Convert.ToInt32(revisionMid) == CCMRevisionMid)
									{
										object revisionLow = null;
										Device.Read("VA_CCMRevision3", out revisionLow);
										if (revisionLow != null && Convert.ToInt32(revisionLow) <= CCMRevisionLow)
										{
											result = true;
										}
									}
								}
							}
						}
					}
				}
			}
			catch (ArgumentOutOfRangeException ex)
			{
				Log.ErrorException(Thread.CurrentThread.ManagedThreadId, Assembly.GetExecutingAssembly().GetName().Name + "." + MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, "Exception raised:" + ex.Message, ex);
			}
			return result;
		}

		#region OnLoadConfigrationWork

		/// <summary>
		/// Runs on the worker thread and passes its outcome through e.Result. Any step that fails
		/// leaves result false, and the remaining steps are skipped.
		/// </summary>
		private void OnLoadConfigrationWork(object sender, DoWorkEventArgs e)
		{
			bool result = false;
			bool RebootDevice = false;
			bool IsWindvane_FlowConfigd = false;
			try
			{
				if (Device is Controls.DeviceUI)
				{
					(Device as Controls.DeviceUI).IsDataMonitoring = true;
				}

				// Sets up the offline connector and, through ReadExportMapInfo, the FF parameter
				// list that later splits items.
				var diagnosticInfo = SetOfflineDataSourceConnector();

				if (ValidateCondition(diagnosticInfo, e.Argument))
				{
					_Channel = _OfflineDataSourceConnector.DataSource.Channel as IFFVAChannel;
					if (_Channel == null)
					{
						return;
					}

					// The schema file is expected beside the executing assembly and is passed to
					// the parser with the chosen file.
					string schemeFilePath = Path.GetDirectoryName(Assembly.GetExecutingAssembly().CodeBase) + "//FFObjectSchema.xsd";

					// The parser fills both value maps by reference; the windvane flag and reboot
					// flag it returns are not used further here.
					result = _Channel.FFReadAndParseFFFile(e.Argument as string, schemeFilePath, out IsWindvane_FlowConfigd, out RebootDevice, ref this._ParameterValueMapAsInFile, ref this._addressValueMapAsInFile);

					// An unparsable file stops the work with a false result after the invalid-file
					// message.
					if (!result)
					{
						VAMessageBox.Show(Device.ResourceProvider, "res_Selectedconfigurationfileisinvalid", "res_ApplicationTitle", MessageIcon.StopIcon, true);
						e.Result = result;
						return;
					}

					((Device as Controls.DeviceUI)).IsOperationCompleted = true;

					// When a database node is selected, the tab read pass is skipped and the parse
					// result goes straight to applying values.
					if (!(Device as Controls.DeviceUI).IsDataBaseNodeSelected)
					{
						// Tabs that were already read contribute their IsReadOnce flag instead of
						// being read again. Once one read fails, result stays false and the
						// remaining tabs are skipped.
						_Controllers.ForEach((C) =>
						{
							if (result && C != null && !C.Widget.IsReadOnce)
							{
								result = ReadTabItemValues(C);
							}
							else if (result && C != null && C.Widget != null)
							{
								result = C.Widget.IsReadOnce;
							}
						});
					}

					if (result)
					{
						// Values are applied on the application dispatcher, so this worker waits
						// until every control has been updated.
						Application.Current.Dispatcher.Invoke(delegate
						{
							_Controllers.ForEach((C) =>
						{
							if (C != null && result && C.BindableItemCollection != null && C.BindableItemCollection.Count > 0)
							{
								// The first controller whose values fail to apply sets result to
								// false, and later controllers are skipped; controllers with no
								// bindable items are passed over.
								result = StatusCode.IsGood(ReadAndUpdateUserValues(C)) ? true : false;
							}
						});
						});
					}
				}
			}
			catch (Exception ex)
			{
				// An exception is only logged; e.Result then gets whatever result held when it was
				// thrown.
				Log.Fatal(Thread.CurrentThread.ManagedThreadId, Assembly.GetExecutingAssembly().GetName().Name + "." + MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, ex.Message);
			}

			// The return inside the _Channel null check skips this line, leaving e.Result null.
			e.Result = result;
		}

		private IControl GetControl(string name)
		{
			foreach (WidgetController widget in _Controllers)
			{
				if(widget != null)
				{
					var item = widget.GetControl(name);
					if(item!=null)
					{
						return item;
					}
				}
			}

			return null;
		}
		#endregion

		#region OnLoadConfigrationWorkCompleted

		/// <summary>
		/// Runs when the worker finishes. It restores the original connection, clears the device's
		/// operation state, shows the outcome message and always disposes the operation.
		/// </summary>
		private void OnLoadConfigrationWorkCompleted(object sender, RunWorkerCompletedEventArgs e)
		{
			try
			{
				// Runs first so the device is back on its original connector whatever the import's
				// outcome was.
				if (!String.IsNullOrEmpty(connectionType))
				{
					SetOriginalDataSourceConnector(connectionType);
				}

				// Tab headers are reset and IsDataMonitoring, set at the start of the work, is
				// cleared.
				if (Device != null && Device is Controls.DeviceUI)
				{
					(Device as Controls.DeviceUI).SetAllTabItemHeaderColor(false);
					(Device as Controls.DeviceUI).IsOperationCompleted = true;
					(Device as Controls.DeviceUI).IsDataMonitoring = false;
				}

				if (e.Error != null)
				{
					Log.Fatal(Thread.CurrentThread.ManagedThreadId, Assembly.GetExecutingAssembly().GetName().Name + "." + MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name,
						e.Error.Message);
				}

				// With a null result no message is shown and _Result keeps the true value set at
				// the start of Execute.
				if (e.Result != null)
				{
					_Result = (bool)e.Result;

					if (_Result)
                    {
						// A widget named FactorySettingWidget gets its own completion message; all
						// others share the general one.
						if (this._WidgetControl.Definition.Name == "FactorySettingWidget")
						{
							VAMessageBox.Show(Device.ResourceProvider, Device.ResourceProvider.GetString("res_ImportConfigIsCompletedForFactorySettings"), "res_ApplicationTitle", MessageIcon.InformationIcon, true);
						}
						else
						{
							VAMessageBox.Show(Device.ResourceProvider, Device.ResourceProvider.GetString("res_ImportConfigIsCompleted"), "res_ApplicationTitle", MessageIcon.InformationIcon, true);
						}
						GlobalSetting.SetSetting("IsLoadConfiguration", false);
					}
					else
					{
						VAMessageBox.Show(Device.ResourceProvider, Device.ResourceProvider.GetString("res_LoadConfigIsNotCompleted"), "res_ApplicationTitle", MessageIcon.ErrorIcon, true);
					}
				}
			}
			catch (Exception ex)
			{
				Log.ErrorException(Thread.CurrentThread.ManagedThreadId, Assembly.GetExecutingAssembly().GetName().Name + "." + MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, "Exception raised:" + ex.Message, ex);
			}
			finally
			{
				// Disposing here closes the progress window, which ends the modal wait in Execute.
				Dispose(true);
			}
		}
		#endregion

		/// <summary>
		/// Tears down what Execute and the worker created: the worker, progress window, controller
		/// list and FF channel. Connector references are then dropped.
		/// </summary>
		protected override void Dispose(bool isDisposable)
		{
			if (isDisposable)
			{
				// free managed resources
				if (_WorkerThread != null)
				{
					// A worker still running is asked to cancel before its handlers are detached
					// and it is disposed.
					if (_WorkerThread.IsBusy)
					{
						_WorkerThread.CancelAsync();
					}
					_WorkerThread.DoWork -= OnLoadConfigrationWork;
					_WorkerThread.RunWorkerCompleted -= OnLoadConfigrationWorkCompleted;
					_WorkerThread.Dispose();
					_WorkerThread = null;
				}

				if (_ProgressWindow != null)
				{
					_ProgressWindow.CloseWindow();
					_ProgressWindow.Dispose();
					_ProgressWindow = null;
				}

				if (_Controllers != null)
				{
					_Controllers.Clear();
					_Controllers = null;
				}

				// The channel is released from the offline data source before shutdown, so it
				// relies on _OfflineDataSourceConnector still being set at this point.
				if (_Channel != null)
				{
					_Channel.ReleaseChannel(_OfflineDataSourceConnector.DataSource);
					_Channel.Shutdown();
					_Channel.Dispose();
					_Channel = null;
				}

				_OfflineDataSourceConnector = null;
				_DataSourceConnector = null;
			}
		}
	}
}
