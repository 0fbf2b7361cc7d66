/*
 * Reads user-level permission values from a device, turns them into ParameterPermission rows for
 * one of three views (commands, parameter categories or parameter functions), and writes edited
 * rows back as packed values. The constructor calls LoadDataFromDevice. For the function view,
 * that method first finds the installed bus card label, then starts a BackgroundWorker under a
 * progress window. The worker loads the register mapping XML and picks a Load method by view name,
 * and that method fills ParameterPermissionList. The completion handler then tears down the window
 * and the worker. Later, WriteDataToActuator picks a Write method by the same view names; it
 * re-encodes each row flagged IsWriteToActuator and sends them in one write, so the view name must
 * match the one the list was loaded with.
 */
using DPI;
using DPI.Common;
using DPI.Configuration;
using DPI.Data;
using DPI.RTSACP.XML;
using DPI.UI;
using Microsoft.Practices.Composite.Events;
using Microsoft.Practices.Composite.Presentation.Commands;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows;

namespace PRINENOR.Controls.ViewModels
{
    /// <summary>
    /// Holds the permission rows shown by the view and the state needed to read them from the
    /// device and write them back. The rows are rebuilt on each load, and the Write methods encode
    /// the edits made through the row properties.
    /// </summary>
    public class RTSWriteAccessViewModel : BaseViewModel
    {
        #region Private variables
          /// <summary>
          /// Worker for the current load; created in CreateBGThread, then released and set to null
          /// in OnWorkCompleted_ReadPermissionData.
          /// </summary>
          BackgroundWorker _bgThread = null;
          /// <summary>
          /// Progress dialog tied to _bgThread; it lives for one load only and is closed and
          /// cleared in the completion handler.
          /// </summary>
          VAProgressWindow _progressWindow = null;
          DeviceUI _device;

          /// <summary>
          /// Label of the bus card reported by the device's VA_Bus value, set only for the
          /// parameter function view; parameter groups named after any other bus label are left out
          /// of that view.
          /// </summary>
          string _currentBusCardName = string.Empty;
          /// <summary>
          /// View name passed to the constructor; the load and write paths take the view name as an
          /// argument rather than reading this field.
          /// </summary>
          string WidgetName = string.Empty;
          private ObservableCollection<ParameterPermission> _ParameterPermissionList;
         /// <summary>
         /// Level of the logged-in user; it bounds which levels appear in the choice lists and
         /// whether a row may be changed.
         /// </summary>
         int CurrentUserLevel = 0;

         /// <summary>
         /// Any mapping entry whose Name contains this text is skipped when rows are built, so it
         /// never appears in the view or gets written.
         /// </summary>
         const string Const_Reserved = "Reserved";
        #endregion Private variables
        #region UICommands
        /// <summary>
        /// Gets or sets the command on Close.
        /// </summary>
        /// <value>
        /// The close command.
        /// </value>
        public DelegateCommand<object> CloseCommand { get; set; }
        /// <summary>
        /// Raised by CloseView when the view should close; it may have no subscribers.
        /// </summary>
        public event BaseViewModel.OnClosedDelegate Close;
        #endregion UICommands
        #region IViewModel
        /// <summary>
        /// Rows bound to the view. Setting the property raises PropertyChanged, but
        /// LoadParameterFunctionPermissions assigns the backing field directly, so no change notice
        /// is raised on that path. Stays null if no load built rows, and then WriteDataToActuator
        /// returns false.
        /// </summary>
        public ObservableCollection<ParameterPermission> ParameterPermissionList
        {
            get
            {
                return _ParameterPermissionList;
            }
            set
            {
                _ParameterPermissionList = value;
                OnPropertyChanged("ParameterPermissionList");

            }
        }
        /// <summary>
        /// Set to true by WriteDataToActuator after a write with a good status and never reset in
        /// this class, so callers can tell whether any write went through while the view was open.
        /// </summary>
        public bool IsPermissionChanged { get; set; }
        #endregion IViewModel
        /// <summary>
        /// Stores the device, the user level and the view name, wires the commands, then starts
        /// loading at once through LoadDataFromDevice.
        /// </summary>
        public RTSWriteAccessViewModel(IDPIContainer unityContainer, IEventAggregator eventAggregator, DeviceUI deviceUI, string WidgetName, int CurrentUserLevel)
            : base(unityContainer, eventAggregator, deviceUI.ResourceProvider)
        {
            _device = deviceUI;
            _device.SetCommunicationStatus(0);
            this.WidgetName = WidgetName;
            this.CurrentUserLevel = CurrentUserLevel;
            CloseCommand = new DelegateCommand<object>(Cancel);
            this.HelpCommand = new DelegateCommand<object>(this.Help);
            LoadDataFromDevice(WidgetName);
        }
        #region UICommands

        /// <summary>
        /// Raises Close first so the view goes away, then disposes this view model.
        /// </summary>
        public override void Cancel(object parameter)
        {
            CloseView();
            this.Dispose(true);
        }
        private void CloseView()
        {
            if (this.Close != null)
            {
                this.Close();
            }
        }
        #endregion UICommands
        #region Function
        /// <summary>
        /// Builds the levels offered in the selectors, highest first. Level 7 includes 0, so 7
        /// gives [7,6,5,4,3,2,1,0]. Any other level starts at 1, so 3 gives [3,2,1] and 0 gives an
        /// empty list. A negative level makes Enumerable.Range throw ArgumentOutOfRangeException.
        /// </summary>
        private List<int> GetCurrentUserList(int currentUserLevel)
        {
            List<int> UserList = new List<int>();
            if (currentUserLevel == 7)
            {
                UserList = Enumerable.Range(0, (currentUserLevel + 1)).ToList();
                UserList.Reverse();
            }
            else
            {
                UserList = Enumerable.Range(1, currentUserLevel).ToList();
                UserList.Reverse();
            }
            return UserList;
        }
        /// <summary>
        /// Returns every label in the device's VA_Bus_Enumeration in enumeration order; each child
        /// is cast to EnumItemDefinition, so a child of another type throws InvalidCastException.
        /// </summary>
        private List<string> GetBusTypeList()
        {
            List<string> BusTypeList = new List<string>();

            foreach (var busElement in _device.FDADeviceConfiguration.GetEnumeration("VA_Bus_Enumeration").Children)
            {
                EnumItemDefinition enumItemDef = (EnumItemDefinition)busElement;
                BusTypeList.Add(enumItemDef.Label);
            }
            return BusTypeList;
        }


        /// <summary>
        /// Only the parameter function view needs the bus card: the VA_Bus value is read, parsed as
        /// an integer and matched against the enumeration's Value strings to find its label. If the
        /// read fails, the value is null, it does not parse, or no entry matches,
        /// _currentBusCardName is left unchanged. Every view then goes on to the background load.
        /// </summary>
        public void LoadDataFromDevice(string viewName)
        {
            if ("ParametersFunctionPermissions".Equals(viewName))
            {
                object busCardValue = null;
                if (StatusCode.IsGood(_device.Read("VA_Bus", out busCardValue)))
                {
                    if (busCardValue != null)
                    {
                        int busCardNumber = 0;
                        if (int.TryParse(busCardValue.ToString(), out busCardNumber))
                        {
                            foreach (var busElement in _device.FDADeviceConfiguration.GetEnumeration("VA_Bus_Enumeration").Children)
                            {
                                EnumItemDefinition enumItemDef = (EnumItemDefinition)busElement;
                                // Matching is by text: the parsed number is turned back into a
                                // string, so a raw value of "02" parses to 2 and matches an entry
                                // whose Value is "2", not "02".
                                if (enumItemDef.Value.Equals(Convert.ToString(busCardNumber)))
                                {
                                    _currentBusCardName = enumItemDef.Label;
                                    break;
                                }
                            }
                        }
                    }
                }
            }
            CreateBGThread(viewName);
        }
        #endregion Function
        #region BackgroundWorker
        /// <summary>
        /// Creates a fresh worker for each load and hooks the read and completion handlers. The
        /// dialog is created and the worker started inside Dispatcher.Invoke on the UI thread, so
        /// the window belongs to that thread and RunWorkerCompleted is raised back on it. The
        /// worker starts before ShowDialog, so the work is already under way when the dialog opens.
        /// </summary>
        private void CreateBGThread(string ViewName)
        {
            _bgThread = new BackgroundWorker();
            _bgThread.WorkerReportsProgress = true;
            _bgThread.WorkerSupportsCancellation = true;
            _bgThread.DoWork += OnDoWork_ReadPermissionData;
            _bgThread.RunWorkerCompleted += OnWorkCompleted_ReadPermissionData;
            Application.Current.Dispatcher.Invoke(() =>
            {
                this._progressWindow = new VAProgressWindow(this.UnityContainer);
                this._progressWindow.AutoClose = true;
                this._progressWindow.AttachWorker(this._bgThread);
                this._bgThread.RunWorkerAsync(ViewName);
                this._progressWindow.ShowDialog();
            });
        }

        /// <summary>
        /// Runs on the worker thread. Loads the register mapping XML, then picks the Load method by
        /// view name; an unknown name loads nothing. An exception thrown here reaches the
        /// completion handler as e.Error.
        /// </summary>
        private void OnDoWork_ReadPermissionData(object sender, DoWorkEventArgs e)
        {
            string ViewName = Convert.ToString(e.Argument);
            if (_device != null)
            {
                var objXmlOperation = new XML_Operation();
                // The folder of the running assembly and DeviceRegisterMappingPath are joined by
                // plain string concatenation, so the mapping path itself must begin with a
                // directory separator.
                var registerMapPath = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location) + _device.DeviceRegisterMappingPath;
                RegisterMapping objRegisterMap = objXmlOperation.LoadDataFromXML(registerMapPath, _device.RegisterMappingFileName, _device.RegisterMappingSchemaFileName);

                switch (ViewName)
                {
                    case "CommandsPermissions":
                    {
                        LoadCommandPermissionData(ViewName, CurrentUserLevel, objRegisterMap);
                        break;
                    }
                    case "ParameterCategoryPermissions":
                    {
                        LoadParameterCategoryPermissions(ViewName, CurrentUserLevel, objRegisterMap);
                        break;
                    }
                    case "ParametersFunctionPermissions":
                    {
                        LoadParameterFunctionPermissions(CurrentUserLevel, objRegisterMap);
                        break;
                    }
                }
            }
        }
        /// <summary>
        /// Reads the permission register of every non-reserved command in a single request and
        /// builds one row per register, treating the value as the one level allowed to run the
        /// command. A row can be changed only when the stored level is nonzero, the user is at or
        /// above it, and at least one other level is left to choose. For example, user 3 with
        /// stored 2 gets choices [3,1] and may edit, while stored 5 blocks editing because 3 &lt;
        /// 5.
        /// </summary>
        private void LoadCommandPermissionData(string ViewName, int CurrentUserLevel, RegisterMapping ObjRegisterMap)
        {
            List<int> UserList = GetCurrentUserList(CurrentUserLevel);
            if (ObjRegisterMap != null && ObjRegisterMap.Commands != null)
            {
                ItemCollection lstReadParms = new ItemCollection();
                ItemValueResultCollection paramValues = new ItemValueResultCollection();
                DiagnosticInfoCollection diagnosticInfos = null;
                StatusCode code = StatusCode.Bad;

                foreach (var cmd in ObjRegisterMap.Commands)
                {
                    // Reserved commands are left out of the read request.
                    if (!lstReadParms.Contains(cmd.ActionName) && (!cmd.Name.Contains(Const_Reserved)))
                    {
                        lstReadParms.Add(new Item { Name = cmd.ActionName });
                    }
                }
                // If the read fails or returns no values, ParameterPermissionList is not replaced
                // and keeps whatever it held before.
                if (StatusCode.IsGood(_device.Read(new OperationContext(), lstReadParms, out paramValues, out diagnosticInfos)) && paramValues != null)
                {
                    ParameterPermissionList = new ObservableCollection<ParameterPermission>();

                    foreach (var cmd in ObjRegisterMap.Commands)
                    {
                        // Only the first non-reserved command for each register number becomes a
                        // row; later commands with the same RegisterNumber are skipped.
                        if (!cmd.Name.Contains(Const_Reserved) && ParameterPermissionList.Where(Parm => Parm.RegisterNumber.Equals(cmd.RegisterNumber)).Count() == 0)
                        {
                            // Values are matched to commands by action name; a command with no
                            // value in the reply gets no row.
                            var readValue = paramValues.Where((item) => { return item.Name.Equals(cmd.ActionName); }).FirstOrDefault();
                            if (readValue != null)
                            {
                                int permissionValue = Convert.ToInt32(readValue.Value);

                                // A copy of the level list without the stored level; it is used
                                // only to count the other levels that could be chosen, while
                                // UserList1 still gets the full list.
                                List<int> levelUserList = new List<int>();
                                levelUserList.AddRange(UserList);
                                if (levelUserList.Contains(permissionValue))
                                {
                                    levelUserList.Remove(permissionValue);
                                }
                                // Every row gets the same UserList instance, so changing it
                                // through one row changes it for all. ChangeWriteUserLevelTo
                                // starts at the user's own level, and IsWriteToActuator starts
                                // false, so nothing is written until the user flags a row.
                                ParameterPermissionList.Add(new ParameterPermission
                                {
                                    Label = ResourceProvider.GetString(cmd.CommandLabel),
                                    ParameterName = cmd.WriteCommand,
                                    RegisterNumber = cmd.RegisterNumber,
                                    UserList1 = UserList,
                                    CurrentWriteAccessToUser = permissionValue,
                                    EnableChangeWriteUserLevel = levelUserList.Count > 0 && permissionValue != 0 && CurrentUserLevel >= permissionValue ? true : false,
                                    ChangeWriteUserLevelTo = CurrentUserLevel,
                                    IsWriteToActuatorEnable = levelUserList.Count > 0 && permissionValue != 0 && CurrentUserLevel >= permissionValue ? true : false,
                                    IsWriteToActuator = false
                                });
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Reads every parameter's 16-bit permission word and splits it into separate fields.
        /// Reserved parameters are left out, and so are parameters in a bus group other than the
        /// installed card. The read is split into batches.
        /// </summary>
        private void LoadParameterFunctionPermissions(int currentUserLevel, RegisterMapping objRegisterMap)
        {
            List<int> UserList = GetCurrentUserList(currentUserLevel);
            List<string> BusTypeList = GetBusTypeList();
            // Taking out the installed card's label leaves only the other bus labels, which serve
            // as an exclusion list below.
            BusTypeList.Remove(_currentBusCardName);
            if (objRegisterMap != null && objRegisterMap.Parameters != null)
            {
                ItemCollection lstReadParms = new ItemCollection();
                ItemValueResultCollection paramValues = new ItemValueResultCollection();
                DiagnosticInfoCollection diagnosticInfos = null;
                StatusCode code = StatusCode.Bad;
                // Gathers the results of all batches so that rows are built once, after the last
                // batch.
                List<ItemValueResult> lstReadData = new List<ItemValueResult>();

                foreach (var parm in objRegisterMap.Parameters)
                {
                    if (!lstReadParms.Contains(parm.ActionName) && !parm.Name.Contains(Const_Reserved) && !BusTypeList.Contains(parm.GroupName))
                    {
                        lstReadParms.Add(new Item { Name = parm.ActionName });
                    }
                }
                // Batches hold 100 items, or 32 when the protocol is Modbus. For example, 70 items
                // over Modbus are read as 32, 32 and 6, and count reaches 70 on the third read,
                // which ends the loop. With an empty request list, the first pass reads zero items
                // and ends at once if that read succeeds.
                bool isReadComplete = false;
                int count = 0;
                int readLenght = 100;
                if (_device.Identity.ProtocolType.Equals("Modbus"))
                {
                    readLenght = 4 * 8;
                }
                do
                {
                    int retLength = 0;
                    ItemCollection lstLocalReadParms = new ItemCollection();
                    paramValues = new ItemValueResultCollection();
                    diagnosticInfos = null;
                    code = StatusCode.Bad;
                    // Takes a full batch while at least that many items remain, otherwise the
                    // remainder.
                    if (((lstReadParms.Count() - count) >= readLenght) == true)
                    {
                        retLength = readLenght;
                    }
                    else
                    {
                        retLength = lstReadParms.Count() - count;
                    }
                    for (int i = 0; i < retLength; i++)
                    {
                        lstLocalReadParms.Add(lstReadParms[count + i]);
                    }
                    count = count + retLength;
                    // A failed read stops the loop. Values from batches already read stay in
                    // lstReadData and rows are still built for them, so the list can end up
                    // partial.
                    if (StatusCode.IsGood(_device.Read(new OperationContext(), lstLocalReadParms, out paramValues, out diagnosticInfos)) && paramValues != null)
                    {
                        foreach (var item in paramValues)
                        {
                            lstReadData.Add(item);
                        }
                        if (count == lstReadParms.Count())
                        {
                            isReadComplete = true;
                        }
                    }
                    else
                    {
                        break;
                    }
                } while (isReadComplete != true);
                // Rows are built only when at least one value was read; otherwise the list is not
                // replaced.
                if (lstReadData.Count > 0)
                {
                    _ParameterPermissionList = new ObservableCollection<ParameterPermission>();
                    foreach (var Parameter in objRegisterMap.Parameters)
                    {
                        if (!Parameter.Name.Contains(Const_Reserved) && !BusTypeList.Contains(Parameter.GroupName))
                        {
                            var readValue = lstReadData.Where((item) =>
                            {
                                return (item.Name.Equals(Parameter.ActionName));
                            }).FirstOrDefault();
                            if (readValue != null)
                            {
                                // Word layout: bits 0-2 hold write access, bit 3 the smart code
                                // flag, bits 4-6 visibility, bit 7 a reserved bit, and bits 8-15
                                // are kept as MSBValue. For example, 0x0153 gives write access 3,
                                // flag false, visibility 5, reserved 0 and MSBValue 1. The
                                // reserved bit and the high byte are kept so a write can put them
                                // back as read.
                                ushort permissionValue = Convert.ToUInt16(readValue.Value);
                                bool IsSmartCodeApplicable = Convert.ToBoolean(((permissionValue >> 3) & 1));
                                int writeAccess = ((permissionValue) & (7));
                                int visibility = ((permissionValue >> 4) & (7));
                                int reservedBit7 = ((permissionValue >> 7) & (1));
                                int msbValue = ((permissionValue >> 8) & (255));

                                // As with commands, these copies drop the stored level and serve
                                // only the Count > 0 test.
                                List<int> VisibilityLevelUserList = new List<int>();
                                VisibilityLevelUserList.AddRange(UserList);
                                if (VisibilityLevelUserList.Contains(visibility))
                                {
                                    VisibilityLevelUserList.Remove(visibility);
                                }
                                List<int> WriteAccessLevelUserList = new List<int>();
                                WriteAccessLevelUserList.AddRange(UserList);
                                if (WriteAccessLevelUserList.Contains(writeAccess))
                                {
                                    WriteAccessLevelUserList.Remove(writeAccess);
                                }
                                // Each change is allowed only when both stored levels lie strictly
                                // between 0 and 7 and the user is at or above the level being
                                // changed. IsWriteToActuatorEnable needs both changes to be
                                // allowed. For example, a row with visibility 5 and write access 3
                                // is enabled for a user at level 5, but not at level 4, because 4
                                // < 5 blocks the visibility change.
                                _ParameterPermissionList.Add(new ParameterPermission
                                {
                                    Label = ResourceProvider.GetString(Parameter.Label),
                                    ParameterGroupName = ResourceProvider.GetString(Parameter.GroupName),
                                    ParameterName = Parameter.WriteCommand,
                                    RegisterNumber = Parameter.RegisterNumber,
                                    CurrentVisibleToUserLevel = visibility,
                                    EnableChangeVisibilityUserLevel =
                                        VisibilityLevelUserList.Count > 0 && visibility > 0 && visibility < 7 && currentUserLevel >= visibility &&
                                        writeAccess > 0 && writeAccess < 7 ? true : false,
                                    ChangeVisibilityToUserLevel = currentUserLevel,
                                    UserList1 = UserList,
                                    IsSmartCodeApplicable = IsSmartCodeApplicable,
                                    CurrentWriteAccessToUser = writeAccess,
                                    EnableChangeWriteUserLevel =
                                        WriteAccessLevelUserList.Count > 0 && writeAccess > 0 && writeAccess < 7 && currentUserLevel >= writeAccess
                                        && visibility > 0 && visibility < 7 ? true : false,
                                    ChangeWriteUserLevelTo = currentUserLevel,
                                    UserList2 = UserList,
                                    IsWriteToActuatorEnable = (VisibilityLevelUserList.Count > 0 && visibility > 0 && visibility < 7 && currentUserLevel >= visibility &&
                                        writeAccess > 0 && writeAccess < 7) && (WriteAccessLevelUserList.Count > 0 && writeAccess > 0 && writeAccess < 7 && currentUserLevel >= writeAccess &&
                                        visibility > 0 && visibility < 7) ? true : false,
                                    IsWriteToActuator = false,
                                    ReservedBit7 = reservedBit7,
                                    MSBValue = msbValue
                                });
                            }
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Reads every category's permission byte in one request and builds one row per register.
        /// Bits 0-2 hold the parameter visibility and bits 4-6 the category visibility, with bits 3
        /// and 7 kept as reserved values. For example, 0x52 gives parameter visibility 2 and
        /// category visibility 5.
        /// </summary>
        private void LoadParameterCategoryPermissions(string ViewName, int CurrentUserLevel, RegisterMapping ObjRegisterMap)
        {
            List<int> UserList = GetCurrentUserList(CurrentUserLevel);
            if (ObjRegisterMap != null && ObjRegisterMap.ParameterCategories != null)
            {
                ItemCollection lstReadParms = new ItemCollection();
                ItemValueResultCollection paramValues = new ItemValueResultCollection();
                DiagnosticInfoCollection diagnosticInfos = null;
                StatusCode code = StatusCode.Bad;

                foreach (var parmCat in ObjRegisterMap.ParameterCategories)
                {
                    // Unlike commands and parameters, reserved categories stay in the read
                    // request; they are skipped only when rows are built.
                    if (!lstReadParms.Contains(parmCat.ActionName))
                    {
                        lstReadParms.Add(new Item { Name = parmCat.ActionName });
                    }
                }
                // If the read fails, the list is not replaced.
                if (StatusCode.IsGood(_device.Read(new OperationContext(), lstReadParms, out paramValues, out diagnosticInfos)))
                {
                    ParameterPermissionList = new ObservableCollection<ParameterPermission>();

                    foreach (var ParameterCategory in ObjRegisterMap.ParameterCategories)
                    {
                        if (!ParameterCategory.Name.Contains(Const_Reserved) && ParameterPermissionList.Where(Parm => Parm.RegisterNumber.Equals(ParameterCategory.RegisterNumber)).Count() == 0)
                        {
                            var readValue = paramValues.Where((item) => { return item.Name.Equals(ParameterCategory.ActionName); }).FirstOrDefault();
                            if (readValue != null)
                            {
                                int permissionValue = Convert.ToInt32(readValue.Value);
                                int ParameterVisibleToUser = ((permissionValue) & (7));
                                int ReservedBit3 = ((permissionValue >> 3) & (1));
                                int CategoryVisibleToUser = ((permissionValue >> 4) & (7));
                                int ReservedBit7 = ((permissionValue >> 7) & (1));

                                List<int> CategoryUserList = new List<int>();
                                CategoryUserList.AddRange(UserList);
                                if (CategoryUserList.Contains(CategoryVisibleToUser))
                                {
                                    CategoryUserList.Remove(CategoryVisibleToUser);
                                }
                                List<int> ParameterUserList = new List<int>();
                                ParameterUserList.AddRange(UserList);
                                if (ParameterUserList.Contains(ParameterVisibleToUser))
                                {
                                    ParameterUserList.Remove(ParameterVisibleToUser);
                                }

                                // Each visibility can be changed only when it is nonzero, the user
                                // is at or above it, another level is left to choose, and the
                                // other visibility is also nonzero. A row may be written if either
                                // change is allowed.
                                bool EnableChangeCategoryVisibility = CategoryUserList.Count > 0 && CategoryVisibleToUser > 0 && CurrentUserLevel >= CategoryVisibleToUser && ParameterVisibleToUser > 0 ? true : false;
                                bool EnableChangeParametersVisibility = ParameterUserList.Count > 0 && ParameterVisibleToUser > 0 && CurrentUserLevel >= ParameterVisibleToUser && CategoryVisibleToUser > 0 ? true : false;

                                // CategoryNumber is the register number minus 9000 for Modbus
                                // devices and minus 8000 otherwise; it is shown on the row and not
                                // used when writing.
                                int CategoryNumber = 0;
                                if (_device.Identity.ProtocolType.Equals("Modbus"))
                                {
                                    CategoryNumber = ParameterCategory.RegisterNumber - 9000;
                                }
                                else
                                {
                                    CategoryNumber = ParameterCategory.RegisterNumber - 8000;
                                }
                                ParameterPermissionList.Add(new ParameterPermission
                                {
                                    Label = ResourceProvider.GetString(ParameterCategory.Label),
                                    ParameterName = ParameterCategory.WriteCommand,
                                    RegisterNumber = ParameterCategory.RegisterNumber,
                                    MenuCategory = ResourceProvider.GetString(ParameterCategory.MenuCategory),
                                    CategoryNumber = CategoryNumber,
                                    CategoryVisibleToUser = CategoryVisibleToUser,
                                    EnableChangeCategoryVisibility = EnableChangeCategoryVisibility,
                                    UserList1 = UserList,
                                    ChangeCategoryVisibilityToUser = CurrentUserLevel,
                                    ParameterVisibleToUser = ParameterVisibleToUser,
                                    EnableChangeParametersVisibility = EnableChangeParametersVisibility,
                                    UserList2 = UserList,
                                    ChangeParameterVisibilityToUser = CurrentUserLevel,
                                    IsWriteToActuatorEnable = EnableChangeCategoryVisibility || EnableChangeParametersVisibility ? true : false,
                                    IsWriteToActuator = false,
                                    ActivatedBy = ResourceProvider.GetString(ParameterCategory.ActivatedBy),
                                    ReservedBit3 = ReservedBit3,
                                    ReservedBit7 = ReservedBit7
                                });
                            }
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Runs on the UI thread after the worker ends, whether the work finished or threw. Turns
        /// off data monitoring and logs any worker exception as fatal, tagged with the assembly,
        /// class and method name. Then closes and disposes the progress window, and unhooks and
        /// disposes the worker so nothing from this load outlives it. The list is left as the Load
        /// method left it.
        /// </summary>
        private void OnWorkCompleted_ReadPermissionData(object sender, RunWorkerCompletedEventArgs e)
        {
            if (_device != null)
            {
                _device.IsDataMonitoring = false;
            }
            if (e.Error != null)
            {
                Log.Fatal(Thread.CurrentThread.ManagedThreadId,
                    Assembly.GetExecutingAssembly().GetName().Name + "."
                        + MethodBase.GetCurrentMethod().DeclaringType.Name + "."
                        + MethodBase.GetCurrentMethod().Name, e.Error.Message);
            }

            if (_progressWindow != null)
            {
                _progressWindow.CloseWindow();
                _progressWindow.Dispose();
                _progressWindow = null;
            }
            if (_bgThread != null)
            {
                if (_bgThread.IsBusy)
                {
                    _bgThread.CancelAsync();
                }
                _bgThread.DoWork -= OnDoWork_ReadPermissionData;
                _bgThread.RunWorkerCompleted -= OnWorkCompleted_ReadPermissionData;
                _bgThread.Dispose();
                _bgThread = null;
            }
        }
        #endregion BackgroundWorker
        /// <summary>
        /// Writes the flagged rows back using the encoder for the given view; an unknown view name
        /// or a null list returns false without writing. IsDataMonitoring is set for the duration
        /// of the write and cleared after it.
        /// </summary>
        public bool WriteDataToActuator(string ViewName)
        {
            bool isPermissionUpdate = false;
            if (ParameterPermissionList != null && _device != null)
            {
                _device.IsDataMonitoring = true;
                switch (ViewName)
                {
                    case "CommandsPermissions":
                    {
                        isPermissionUpdate = WriteCammandPermissions(ParameterPermissionList);
                        break;
                    }
                    case "ParametersFunctionPermissions":
                    {
                        isPermissionUpdate = WriteParameterFunctionPermissions(ParameterPermissionList);
                        break;
                    }
                    case "ParameterCategoryPermissions":
                    {
                        isPermissionUpdate = WriteParameterCategoryPermissions(ParameterPermissionList);
                        break;
                    }
                }
                _device.IsDataMonitoring = false;
            }
            if ((isPermissionUpdate))
            {
                IsPermissionChanged = true;
            }
            return isPermissionUpdate;
        }

        /// <summary>
        /// Sends ChangeWriteUserLevelTo as a single byte for each row flagged IsWriteToActuator,
        /// all in one write call, and returns true when the write status is good. The conversion
        /// runs for every row before the flag is checked, so a level outside 0 to 255 on any row
        /// throws OverflowException.
        /// </summary>
        private bool WriteCammandPermissions(ObservableCollection<ParameterPermission> ParameterPermissionList)
        {
            ItemValueCollection lstWriteParms = new ItemValueCollection();
            ItemResultCollection results = new ItemResultCollection();
            DiagnosticInfoCollection diagnosticInfos = null;
            StatusCode code = StatusCode.Bad;

            foreach (var Parameter in ParameterPermissionList)
            {
                byte permissionValue = Convert.ToByte(Parameter.ChangeWriteUserLevelTo);
                if (Parameter.IsWriteToActuator)
                {
                    lstWriteParms.Add(new ItemValue { Name = Parameter.ParameterName, Value = permissionValue });
                }
            }
            if (StatusCode.IsGood(_device.Write(new OperationContext(), lstWriteParms, out results, out diagnosticInfos)))
            {
                return true;
            }
            return false;
        }
        /// <summary>
        /// Rebuilds the 16-bit word read by LoadParameterFunctionPermissions. For each level, the
        /// new value is used only if that change was allowed at load; otherwise the stored level is
        /// kept. With levels in 0 to 7 and the flag and reserved bit at 0 or 1, each field returns
        /// to the position it was read from. For example, write access 3, flag false, visibility 5,
        /// reserved 0 and MSBValue 1 encode to 3 + 80 + 256 = 339, which is 0x0153.
        /// </summary>
        private bool WriteParameterFunctionPermissions(ObservableCollection<ParameterPermission> ParameterPermissionList)
        {
            ItemValueCollection lstWriteParms = new ItemValueCollection();
            ItemResultCollection results = new ItemResultCollection();
            DiagnosticInfoCollection diagnosticInfos = null;
            StatusCode code = StatusCode.Bad;
            int visibility = 0;
            foreach (var Parameter in ParameterPermissionList)
            {
                if (Parameter.IsWriteToActuator)
                {
                    var writeAccess = (Parameter.EnableChangeWriteUserLevel ? Parameter.ChangeWriteUserLevelTo : Parameter.CurrentWriteAccessToUser);
                    visibility = (Parameter.EnableChangeVisibilityUserLevel ? Parameter.ChangeVisibilityToUserLevel : Parameter.CurrentVisibleToUserLevel);
                    ushort permissionValue = (ushort)((writeAccess & (15)) | ((Convert.ToInt32(Parameter.IsSmartCodeApplicable) & (15)) << 3) | ((visibility & (15)) << 4) | ((Parameter.ReservedBit7 & (15)) << 7) | ((Parameter.MSBValue & (255)) << 8));
                    lstWriteParms.Add(new ItemValue { Name = Parameter.ParameterName, Value = permissionValue });
                }
            }
            if (StatusCode.IsGood(_device.Write(new OperationContext(), lstWriteParms, out results, out diagnosticInfos)))
            {
                return true;
            }
            return false;
        }
        /// <summary>
        /// Rebuilds the category byte the same way. The parameter visibility goes to bits 0-2 and
        /// the category visibility to bits 4-6, each taking the new value only if that change was
        /// allowed. Reserved bits 3 and 7 are put back as read at load. For example, parameter
        /// visibility 2, category visibility 5 and both reserved bits 0 give 2 + 80 = 82, which is
        /// 0x52.
        /// </summary>
        private bool WriteParameterCategoryPermissions(ObservableCollection<ParameterPermission> ParameterPermissionList)
        {
            ItemValueCollection lstWriteParms = new ItemValueCollection();
            ItemResultCollection results = new ItemResultCollection();
            DiagnosticInfoCollection diagnosticInfos = null;
            StatusCode code = StatusCode.Bad;
            int visibility = 0;
            foreach (var Parameter in ParameterPermissionList)
            {
                if (Parameter.IsWriteToActuator)
                {
                    var parameterVisibleToUser = (Parameter.EnableChangeParametersVisibility ? Parameter.ChangeParameterVisibilityToUser : Parameter.ParameterVisibleToUser);
                    visibility = (Parameter.EnableChangeCategoryVisibility ? Parameter.ChangeCategoryVisibilityToUser : Parameter.CategoryVisibleToUser);
                    byte permissionValue = (byte)((parameterVisibleToUser & (15)) | ((Parameter.ReservedBit3 & (15)) << 3) | ((visibility & (15)) << 4) | ((Parameter.ReservedBit7 & (15)) << 7));
                    lstWriteParms.Add(new ItemValue { Name = Parameter.ParameterName, Value = permissionValue });
                }
            }
            if (StatusCode.IsGood(_device.Write(new OperationContext(), lstWriteParms, out results, out diagnosticInfos)))
            {
                return true;
            }
            return false;
        }
    }
}
