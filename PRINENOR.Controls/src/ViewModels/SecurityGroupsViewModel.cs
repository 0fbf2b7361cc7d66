/*
 * Edits the privilege flags of each security group loaded from the SecurityGroups table. Each row
 * becomes a SecurityGroup in SecurityGroupList. Selecting a group copies its flags into the view
 * model's Is… properties, and each property setter writes its value straight back onto the
 * selected group, so the list always holds the current edits. Save writes back every group marked
 * IsUpdated except ADMIN. Remove deletes a row from the database at once, while Add only extends
 * the in-memory list. All the flag setters dereference SelectedGroup, so they need a non-null
 * selection.
 */
using SOLRELIO.Localization;
using SOLRELIO.UI;
using Microsoft.Practices.Composite.Events;
using System.Collections.ObjectModel;
using System.Data;
using System.Linq;
using System.Collections.Generic;
using PRINENOR.Controls.Views;
using System;

namespace PRINENOR.Controls.ViewModels
{
    public class SecurityGroupsViewModel : BaseViewModel
    {
        #region Private Properties

        /// <summary>
        /// The DataTable the groups were read from. After LoadGroups it is kept only until Dispose.
        /// </summary>
        private DataTable _SecurityGroupsTable;
        private ObservableCollection<SecurityGroup> _SecurityGroupList;
        private SecurityGroup _SelectedGroup;
        private bool _IsChangeProtocolMode;
        private bool _IsRunValveSignatureTest;
        private bool _IsCalibrateDevice;
        private bool _IsConfigureDevice;
        private bool _IsChangeDeviceProtection;
        private bool _IsAddDeleteModifyTag;
        private bool _IsUserandSystemAdministration;
        private bool _IsAppSetup;
        /// <summary>
        /// Starts true so the privilege controls are editable until a selection turns them off.
        /// </summary>
        private bool _IsEnable = true;

        #endregion Private Properties

        #region Public Events

        public event OnClosedDelegate Close;

        #endregion Public Events

        #region Constructors

        public SecurityGroupsViewModel(IDPIContainer unityContainer, IEventAggregator eventAggregator, IResourceProvider resourceProvider) : base(unityContainer, eventAggregator, resourceProvider)
        {
            // The list must exist before LoadGroups, which clears it first.
            // UpdateSelectedGroupSetting then pushes the first group's flags into the bound
            // properties, because LoadGroups sets only the field.
            _SecurityGroupList = new ObservableCollection<SecurityGroup>();
            LoadGroups();
            UpdateSelectedGroupSetting();
        }

        #endregion Constructors

        #region Private Methods

        /// <summary>
        /// Rebuilds the list from the database, one SecurityGroup per row, in table order.
        /// </summary>
        private void LoadGroups()
        {
            _SecurityGroupList.Clear();
            _SecurityGroupsTable = Database.GetDataTable("SecurityGroups");
            foreach (DataRow row in _SecurityGroupsTable.Rows)
            {
                var group = new SecurityGroup();
                group.GroupName = row["SecurityGroup"].ToString();
                // A DBNull cell counts as false. For example, a row whose PrivilegeCalibrateDevice
                // is null yields IsCalibrateDevice false instead of a conversion error. Non-null
                // values go through Convert.ToBoolean.
                group.IsAddDeleteModifyTag = Convert.ToBoolean(row["PrivilegeAddDeleteModifyDatabaseTags"] == DBNull.Value ? false : row["PrivilegeAddDeleteModifyDatabaseTags"]);
                group.IsAppSetup = Convert.ToBoolean(row["PrivilegeApplicationSetup"] == DBNull.Value ? false : row["PrivilegeApplicationSetup"]);
                group.IsCalibrateDevice = Convert.ToBoolean(row["PrivilegeCalibrateDevice"] == DBNull.Value ? false : row["PrivilegeCalibrateDevice"]);
                group.IsChangeDeviceProtection = Convert.ToBoolean(row["PrivilegeChangeDeviceProtection"] == DBNull.Value ? false : row["PrivilegeChangeDeviceProtection"]);
                group.IsChangeProtocolMode = Convert.ToBoolean(row["PrivilegeChangeDeviceMode"] == DBNull.Value ? false : row["PrivilegeChangeDeviceMode"]);
                group.IsConfigureDevice = Convert.ToBoolean(row["PrivilegeConfigureDevice"] == DBNull.Value ? false : row["PrivilegeConfigureDevice"]);
                group.IsRunValveSignatureTest = Convert.ToBoolean(row["PrivilegeRunValveSignatureTest"] == DBNull.Value ? false : row["PrivilegeRunValveSignatureTest"]);
                group.IsUserandSystemAdministration = Convert.ToBoolean(row["PrivilegeUserAndSystemAdministration"] == DBNull.Value ? false : row["PrivilegeUserAndSystemAdministration"]);
                _SecurityGroupList.Add(group);
            }

            // Assigns the field rather than the property, so no flags are copied and the group is
            // not marked IsUpdated here. The selection is null when the table has no rows.
            _SelectedGroup = _SecurityGroupList.FirstOrDefault();
        }

        /// <summary>
        /// Returns early when nothing is selected, for example after the last group has been
        /// removed.
        /// </summary>
        private void UpdateSelectedGroupSetting()
        {
            if (SelectedGroup == null)
                return;

            // Merely selecting a group marks it as updated, so Save rewrites every group that was
            // ever selected, even if no flag changed.
            SelectedGroup.IsUpdated = true;
            // These setters also write back to SelectedGroup. That write-back is harmless here
            // because it assigns the same values, and it raises change notifications for every
            // checkbox.
            IsAddDeleteModifyTag = _SelectedGroup.IsAddDeleteModifyTag;
            IsAppSetup = _SelectedGroup.IsAppSetup;
            IsCalibrateDevice = _SelectedGroup.IsCalibrateDevice;
            IsChangeDeviceProtection = _SelectedGroup.IsChangeDeviceProtection;
            IsChangeProtocolMode = _SelectedGroup.IsChangeProtocolMode;
            IsConfigureDevice = _SelectedGroup.IsConfigureDevice;
            IsRunValveSignatureTest = _SelectedGroup.IsRunValveSignatureTest;
            IsUserandSystemAdministration = _SelectedGroup.IsUserandSystemAdministration;
            // ADMIN's privileges are shown but locked. Save also skips ADMIN, so its flags are
            // never written.
            if (SelectedGroup.GroupName == "ADMIN")
            {
                IsEnable = false;
            }
            else
            {
                if(IsEnable == false)
                {
                    IsEnable = true;
                }
            }
        }

        #endregion Private Methods

        #region Public Properties

        public ObservableCollection<SecurityGroup> SecurityGroupList
        {
            get
            {
                return _SecurityGroupList;
            }
            set
            {
                _SecurityGroupList = value;
                OnPropertyChanged("SecurityGroupList");
            }
        }

        public SecurityGroup SelectedGroup
        {
            get
            {
                return _SelectedGroup;
            }
            set
            {
                _SelectedGroup = value;
                // The flags are copied before SelectedGroup is announced, so bindings see the new
                // group together with its values.
                UpdateSelectedGroupSetting();
                OnPropertyChanged("SelectedGroup");
            }
        }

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

        public bool IsChangeProtocolMode
        {
            get
            {
                return _IsChangeProtocolMode;
            }
            set
            {
                _IsChangeProtocolMode = value;
                // The view model field and the selected group are kept equal. This is how edits
                // reach the list that Save reads.
                SelectedGroup.IsChangeProtocolMode = value;
                OnPropertyChanged("IsChangeProtocolMode");
            }
        }

        public bool IsRunValveSignatureTest
        {
            get
            {
                return _IsRunValveSignatureTest;
            }
            set
            {
                _IsRunValveSignatureTest = value;
                SelectedGroup.IsRunValveSignatureTest = value;
                OnPropertyChanged("IsRunValveSignatureTest");
            }
        }

        public bool IsCalibrateDevice
        {
            get
            {
                return _IsCalibrateDevice;
            }
            set
            {
                _IsCalibrateDevice = value;
                SelectedGroup.IsCalibrateDevice = value;
                OnPropertyChanged("IsCalibrateDevice");
            }
        }

        public bool IsConfigureDevice
        {
            get
            {
                return _IsConfigureDevice;
            }
            set
            {
                _IsConfigureDevice = value;
                SelectedGroup.IsConfigureDevice = value;
                OnPropertyChanged("IsConfigureDevice");
            }
        }

        public bool IsChangeDeviceProtection
        {
            get
            {
                return _IsChangeDeviceProtection;
            }
            set
            {
                _IsChangeDeviceProtection = value;
                SelectedGroup.IsChangeDeviceProtection = value;
                OnPropertyChanged("IsChangeDeviceProtection");
            }
        }

        public bool IsAddDeleteModifyTag
        {
            get
            {
                return _IsAddDeleteModifyTag;
            }
            set
            {
                _IsAddDeleteModifyTag = value;
                SelectedGroup.IsAddDeleteModifyTag = value;
                OnPropertyChanged("IsAddDeleteModifyTag");
            }
        }

        public bool IsUserandSystemAdministration
        {
            get
            {
                return _IsUserandSystemAdministration;
            }
            set
            {
                _IsUserandSystemAdministration = value;
                SelectedGroup.IsUserandSystemAdministration = value;
                OnPropertyChanged("IsUserandSystemAdministration");
            }
        }

        public bool IsAppSetup
        {
            get
            {
                return _IsAppSetup;
            }
            set
            {
                _IsAppSetup = value;
                SelectedGroup.IsAppSetup = value;
                OnPropertyChanged("IsAppSetup");
            }
        }

        #endregion Public Properties

        #region Public Methods

        /// <summary>
        /// Groups never marked IsUpdated are not written at all. Unsaved changes exist only in the
        /// in-memory list.
        /// </summary>
        public override void Save(object parameter)
        {
            foreach (var group in _SecurityGroupList)
            {
                if (group.GroupName == "ADMIN")
                    continue;

                if (group.IsUpdated)
                {
                    // The values are positional: group name, a constant false, then the eight
                    // privileges in a fixed order. Reordering them would write flags into the
                    // wrong places. The row is matched on the SecurityGroup column by group name.
                    Database.UpdateCompleteRowbyCondition("SecurityGroups", new List<object> { group.GroupName, false, group.IsChangeProtocolMode, group.IsRunValveSignatureTest, group.IsCalibrateDevice, group.IsConfigureDevice, group.IsChangeDeviceProtection, group.IsAddDeleteModifyTag, group.IsUserandSystemAdministration, group.IsAppSetup }, "SecurityGroup", group.GroupName);
                }
            }

            CloseView();
        }

        /// <summary>
        /// A null or empty name from the dialog adds nothing. A new group starts with every flag
        /// false.
        /// </summary>
        public override void Add(object parameter)
        {
            var instance = new AddNewGroupView(UnityContainer, EventAggregator, ResourceProvider);
            if (!string.IsNullOrEmpty(instance.ViewModel.SelectedGroup))
            {
                _SecurityGroupList.Add(new SecurityGroup { GroupName = instance.ViewModel.SelectedGroup });
                // Going through the property makes the new group the current one and marks it
                // IsUpdated, so the next Save writes it.
                SelectedGroup = _SecurityGroupList.LastOrDefault();
            }
            instance.Dispose();
            instance = null;
        }

        /// <summary>
        /// Requires a selected group. After Yes, the database row is deleted immediately,
        /// independent of Save or Cancel.
        /// </summary>
        public override void Remove(object parameter)
        {
            string message = string.Format(ResourceProvider.GetString("res_DeleteSecurityGroupConfirmMsg"), _SelectedGroup.GroupName);
            if (VAMessageBox.Show_YesNo(ResourceProvider, message, "res_ApplicationTitle", MessageIcon.InformationIcon, true) == System.Windows.MessageBoxResult.Yes)
            {
                Database.DeleteRow("SecurityGroups", "SecurityGroup", _SelectedGroup.GroupName);
                _SecurityGroupList.Remove(_SelectedGroup);

                // Selects the first remaining group, or null when the list is now empty.
                SelectedGroup = _SecurityGroupList.FirstOrDefault();
            }
        }

        /// <summary>
        /// Closes without writing flag edits, then disposes this view model. Removals already
        /// confirmed stay deleted.
        /// </summary>
        public override void Cancel(object parameter)
        {
            Close.Invoke();
            Dispose(true);
        }

        public override void Help(object parameter)
        {
            VAMessageBox.Show(ResourceProvider, "dnt_NotImplemented", "res_ApplicationTitle", MessageIcon.InformationIcon, true);
        }

        #endregion Public Methods

        #region Public Methods

        public void CloseView()
        {
            if (Close != null)
            {
                Close.Invoke();
            }
        }

        #endregion Public Methods

        #region Protected Methods

        /// <summary>
        /// Releases the event subscribers, the table and the list, then lets the base class clean
        /// up. After this the view model must not be used again.
        /// </summary>
        protected override void Dispose(bool isDisposable)
        {
            if (isDisposable)
            {
                Close = null;
            }
            if (_SecurityGroupsTable != null)
            {
                _SecurityGroupsTable = null;
            }
            if (_SecurityGroupList != null)
            {
                _SecurityGroupList.Clear();
                _SecurityGroupList = null;
            }
            base.Dispose(isDisposable);
        }

        #endregion Protected Methods
    }
}
