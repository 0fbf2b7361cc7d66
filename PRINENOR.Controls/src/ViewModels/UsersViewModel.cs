/*
 * Edits per-user settings: security group, restricted tag subgroups and a shared default tag
 * group. It reads user rows from the UserManagement table (UserId stored encrypted), restricted
 * subgroups from UserGroupModelData and security groups from the database. ReadGroupFromDatabase
 * must run before Intialize, because the subgroup query uses the _TagGroup it sets. Edits flow
 * through SelectedUser, whose values are mirrored into SelectedSecurityGroup,
 * RestrictedTagGroupList and UserName. Those setters write back into SelectedUser, so SelectedUser
 * must be non-null whenever they run. AddAll saves only users flagged IsUpdated, then closes.
 */
using DPI.Localization;
using DPI.UI;
using DPI.Util;
using Microsoft.Practices.Composite.Events;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data;
using System.Linq;
using System.Windows;
using PRINENOR.Controls.Views;

namespace PRINENOR.Controls.ViewModels
{
    public class UsersViewModel : BaseViewModel
    {
        #region Declerations

        private ObservableCollection<UserDetails> _UsersList = null;
        private UserDetails _SelectedUser = null;

        private ObservableCollection<string> _SecurityGroupList = null;
        private string _SelectedSecurityGroup = null;

        private string _TagGroup = null;
        private ObservableCollection<string> _TagGroupList = null;

        private ObservableCollection<string> _RestrictedTagGroupList = null;

        private bool _IsEnableAddButton = false;
        private bool _IsEnableRemoveButton = false;

        private string _SelectedSubgroup = null;
        private string _SelectedRestrictedGroup = null;

        private string _UserName = null;

        #endregion

        #region Properties with Notifications

        public event OnClosedDelegate Close;

        public ObservableCollection<UserDetails> UsersList
        {
            get
            {
                return _UsersList;
            }
            set
            {
                _UsersList = value;
                OnPropertyChanged("UsersList");
            }
        }

        /// <summary>
        /// Selecting a user calls UpdateSelectedUser, so picking any user with a non-empty name
        /// marks it for saving in AddAll even if nothing is edited.
        /// </summary>
        public UserDetails SelectedUser
        {
            get
            {
                return _SelectedUser;
            }
            set
            {
                _SelectedUser = value;
                UpdateSelectedUser();
                OnPropertyChanged("SelectedUser");
            }
        }

        public ObservableCollection<string> SecurityGroupList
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

        public string SelectedSecurityGroup
        {
            get
            {
                return _SelectedSecurityGroup;
            }
            set
            {
                // Only an actual change flags the user here, but the assignment below always
                // writes through to SelectedUser.
                if (_SelectedSecurityGroup != value)
                    SelectedUser.IsUpdated = true;

                _SelectedSecurityGroup = value;
                SelectedUser.SelectedSecurityGroup = value;
                OnPropertyChanged("SelectedSecurityGroup");
            }
        }

        public string TagGroup
        {
            get
            {
                return _TagGroup;
            }
            set
            {
                _TagGroup = value;

                OnPropertyChanged("TagGroup");
            }
        }

        public ObservableCollection<string> TagGroupList
        {
            get
            {
                return _TagGroupList;
            }
            set
            {
                _TagGroupList = value;

                OnPropertyChanged("TagGroupList");
            }
        }

        public ObservableCollection<string> RestrictedTagGroupList
        {
            get
            {
                return _RestrictedTagGroupList;
            }

            set
            {
                _RestrictedTagGroupList = value;

                // The same collection instance is handed to SelectedUser, so later Add and Remove
                // calls on this list edit that user's restricted groups directly.
                SelectedUser.RestrictedTagGroupList = value;

                OnPropertyChanged("RestrictedTagGroupList");
            }
        }

        public bool IsEnableAddButton
        {
            get
            {
                return _IsEnableAddButton;
            }
            set
            {
                _IsEnableAddButton = value;

                OnPropertyChanged("IsEnableAddButton");
            }
        }

        public bool IsEnableRemoveButton
        {
            get
            {
                return _IsEnableRemoveButton;
            }
            set
            {
                _IsEnableRemoveButton = value;

                OnPropertyChanged("IsEnableRemoveButton");
            }
        }

        public string SelectedSubgroup
        {
            get
            {
                return _SelectedSubgroup;
            }
            set
            {
                _SelectedSubgroup = value;

                OnPropertyChanged("SelectedSubgroup");
            }
        }

        public string SelectedRestrictedGroup
        {
            get
            {
                return _SelectedRestrictedGroup;
            }
            set
            {
                // A change to a non-null value re-syncs from SelectedUser, which also marks that
                // user as updated; a null value only clears the selection.
                if (value != null && SelectedRestrictedGroup != value)
                    UpdateSelectedUser();

                _SelectedRestrictedGroup = value;

                OnPropertyChanged("SelectedRestrictedGroup");
            }
        }

        public string UserName
        {
            get
            {
                return _UserName;
            }

            set
            {
                _UserName = value;
                SelectedUser.UserName = value;

                OnPropertyChanged("UserName");
            }
        }

        #endregion

        #region Constructor

        public UsersViewModel(IDPIContainer unityContainer, IEventAggregator eventAggregator, IResourceProvider resourceProvider)
            : base(unityContainer, eventAggregator, resourceProvider)
        {
            // A blank placeholder user is created first so that the write-through setters used
            // during loading have a non-null target. Its empty name makes UpdateSelectedUser
            // return early.
            SelectedUser = new UserDetails();

            ReadGroupFromDatabase();

            Intialize();
        }

        #endregion


        //Reads the tag groups from the database to select the default subsystem group
        public void ReadGroupFromDatabase()
        {
            // Only the first four GroupLabel values are considered, so the TagGroup table must
            // return at least four rows or the indexing below throws.
            List<string> tagGroupList = Database.ReadSingleColumnValues("TagGroup", "GroupLabel");

            ObservableCollection<string> subsystemGroupLabels = new ObservableCollection<string>();


            subsystemGroupLabels.Add(tagGroupList[0]);
            subsystemGroupLabels.Add(tagGroupList[1]);
            subsystemGroupLabels.Add(tagGroupList[2]);
            subsystemGroupLabels.Add(tagGroupList[3]);

            // The index falls back to 0 when UserData is null or its DefaultGroup is not among the
            // four labels. For example, with labels A, B, C, D and DefaultGroup "C", the index is
            // 2; with DefaultGroup "X", it is 0 and A is used.
            int  groupLabelIndex = (UserData == null || subsystemGroupLabels.IndexOf(UserData.DefaultGroup) == -1) ? 0 : subsystemGroupLabels.IndexOf(UserData.DefaultGroup);

            // Both branches yield the label at groupLabelIndex. The value goes straight to the
            // field, so no TagGroup change notification is raised here.
            _TagGroup = (UserData != null && subsystemGroupLabels[groupLabelIndex] == UserData.DefaultGroup) ? UserData.DefaultGroup : subsystemGroupLabels[groupLabelIndex];

        }

        /// <summary>
        /// Users with no name, such as the constructor's placeholder, are skipped. Otherwise the
        /// user is flagged as updated, and its values are pushed through the view-model setters,
        /// which write them back into the same user.
        /// </summary>
        private void UpdateSelectedUser()
        {
            if (SelectedUser == null || string.IsNullOrEmpty(SelectedUser.UserName))
                return;

            SelectedUser.IsUpdated = true;
            SelectedSecurityGroup = SelectedUser.SelectedSecurityGroup;
            RestrictedTagGroupList = SelectedUser.RestrictedTagGroupList;
            UserName = SelectedUser.UserName;
        }

        private void Intialize()
        {
            SecurityGroupList = new ObservableCollection<string>();
            // Assigning through the property also gives the placeholder user this empty list.
            RestrictedTagGroupList = new ObservableCollection<string>();

            UsersList = new ObservableCollection<UserDetails>();

            DataTable dtUsers = Database.GetDataTable("UserManagement");

            //Gets all the user from the UserGroupModel.xml
            ObservableCollection<User> users = UserGroupModelData.GetAllUsersData();

            foreach (DataRow dr in dtUsers.Rows)
            {
                UserDetails userDetials = new UserDetails();

                // The stored UserId is decrypted to get the display name, and AddAll and Browse
                // encrypt that name again to locate the row.
                userDetials.UserName = DPI.CryptographyHelper.Decrypt(Convert.ToString(dr["UserId"]), true);
                // A blank or whitespace security group is kept as null rather than an empty
                // string.
                userDetials.SelectedSecurityGroup = string.IsNullOrWhiteSpace(Convert.ToString(dr["SecurityGroup"])) ? null : dr["SecurityGroup"].ToString();

                userDetials.RestrictedTagGroupList = new ObservableCollection<string>();

                    //takes only one user having the same username
                    User user = users.Where(usr => usr.Name == userDetials.UserName).FirstOrDefault();

                    if (user != null)
                    {
                        //Adds restrited groupnames to the RestrictedTagGroupList where there is no access to that group.
                        foreach (Subgroup sg in user.NoAccessToSubgroups.ToList())
                        {
                            userDetials.RestrictedTagGroupList.Add(sg.Name);
                        }
                    }

                UsersList.Add(userDetials);
            }

            DataTable dtSecurityGroups = Database.GetDataTable("SecurityGroups");

            //Adds security groups from the database.
            foreach (DataRow dr in dtSecurityGroups.Rows)
            {
                SecurityGroupList.Add(Convert.ToString(dr["SecurityGroup"]));
            }

            // The field is set directly, bypassing the setter, so the placeholder user is not
            // flagged and its security group is left unchanged.
            _SelectedSecurityGroup = SecurityGroupList.FirstOrDefault();

            TagGroupList = new ObservableCollection<string>();

            //Adds group from the database where group number = TagGroup

            string query = string.Format("SELECT {0} FROM {1} s INNER JOIN {2} t on s.{3}=t.{4} where {5}='{6}'",
                                      "SubgroupLabel", "SubGroup", "TagGroup", "GroupNum", "GroupNum", "GroupLabel", _TagGroup);

            foreach (DataRow dr in Database.GetDataTablebyQuery(query).Rows)
            {
                TagGroupList.Add(Convert.ToString(dr[0]));
            }

            // This replaces the placeholder with the first loaded user and syncs its values
            // through UpdateSelectedUser. With no rows, SelectedUser becomes null and the UserName
            // assignment is skipped.
            SelectedUser = UsersList.FirstOrDefault();

            if (_SelectedUser != null)
                UserName = _SelectedUser.UserName;
        }

        #region IViewModel Methods

        /// <summary>
        /// A new user is added only when the AddNewUserView's view model reports a non-blank
        /// UserName once the view has been created. The new entry starts with an empty restricted
        /// list. Selecting it flags it as updated, so AddAll will write it.
        /// </summary>
        public override void Save(object parameter)
        {
            AddNewUserView addUserView = new AddNewUserView(UnityContainer, EventAggregator, ResourceProvider, string.Empty);

            if (!string.IsNullOrWhiteSpace(addUserView.ViewModel.UserName))
            {
                UsersList.Add(new UserDetails() { UserName = addUserView.ViewModel.UserName, RestrictedTagGroupList = new ObservableCollection<string>() });
                SelectedUser = UsersList.LastOrDefault();
            }

            addUserView.Dispose();
            addUserView = null;
        }

        public override void Update(object parameter)
        {
            if (_SelectedUser == null)
                return;

            // The current user's name is passed in, and nothing is read back from the view before
            // it is disposed.
            AddNewUserView addUserView = new AddNewUserView(UnityContainer, EventAggregator, ResourceProvider, _SelectedUser.UserName);
            addUserView.Dispose();
        }

        /// <summary>
        /// Only the string items of the parameter collection are taken, and items already in
        /// RestrictedTagGroupList are skipped, so duplicates never accumulate.
        /// </summary>
        public override void Add(object parameter)
        {
            System.Collections.IEnumerable collection = parameter as System.Collections.IEnumerable;

            if (collection != null)
            {
                List<string> items = collection.OfType<string>().ToList();

                foreach (string item in items)
                {
                    if (RestrictedTagGroupList == null || !(RestrictedTagGroupList.Contains(item)))
                        RestrictedTagGroupList.Add(item);
                }
            }
        }

        /// <summary>
        /// Items not present in the list are ignored, because ObservableCollection.Remove just
        /// returns false for them.
        /// </summary>
        public override void Remove(object parameter)
        {
            System.Collections.IEnumerable collection = parameter as System.Collections.IEnumerable;

            if (collection != null)
            {
                List<string> items = collection.OfType<string>().ToList();

                foreach (string item in items)
                {
                    RestrictedTagGroupList.Remove(item);
                }
            }
        }

        /// <summary>
        /// Despite its name, this deletes the selected user after a Yes/No confirmation. The row is
        /// matched by encrypting the user name, so it is found only if Encrypt reproduces the
        /// stored UserId for that name. The last remaining user is then selected, or null when the
        /// list becomes empty.
        /// </summary>
        public override void Browse(object parameter)
        {
            if (SelectedUser == null)
                return;

            string msg = string.Format(ResourceProvider.GetString("res_DeleteUserConfirmMsg"), SelectedUser.UserName);
            MessageBoxResult result = VAMessageBox.Show_YesNo(ResourceProvider, msg, "res_ApplicationTitle", MessageIcon.InformationIcon, true);
            if (result == MessageBoxResult.Yes)
            {
                Database.DeleteRow("UserManagement", "UserId", DPI.CryptographyHelper.Encrypt(_SelectedUser.UserName, true));
                UsersList.Remove(_SelectedUser);
                SelectedUser = UsersList.LastOrDefault();
            }
        }

        /// <summary>
        /// Each flagged user is rebuilt as a User whose NoAccessToSubgroups mirrors its restricted
        /// list. Every saved user gets the same DefaultGroup, the current TagGroup. The existence
        /// check uses the users loaded at the start of this call.
        /// </summary>
        public override void AddAll(object parameter)
        {
            //Updates only the modified user information otherwise it use to write same user for many times.
            ObservableCollection<User> users = UserGroupModelData.GetAllUsersData();

            foreach (UserDetails user in UsersList)
            {
                if (user.IsUpdated)
                { 
                    User newUser = new User();

                    newUser.Name = user.UserName;
                    newUser.NoAccessToSubgroups = new ObservableCollectionEx<Subgroup>();

                    foreach (string restricted in user.RestrictedTagGroupList)
                    {
                        newUser.NoAccessToSubgroups.Add(new Subgroup() { Name = restricted });
                    }

                    newUser.DefaultGroup = TagGroup;

                    //To remove the existing user  having same name, when we add a new user
                    if (users.Any(usr => usr.Name == user.UserName))
                    {
                        // RemoveUser receives the freshly built object, not the entry found in
                        // users, so removal depends on how UserGroupModelData matches users.
                        UserGroupModelData.RemoveUser(newUser);
                    }

                    //Adds new user to the UserGroupModel.xml
                    UserGroupModelData.AddUser(newUser);

                    //Updates security group in the database.
                    string query = string.Format("UPDATE {0} set {1}=@value where {2}='{3}'",
                        "UserManagement", "SecurityGroup", "UserId", DPI.CryptographyHelper.Encrypt(user.UserName, true));

                    // The security group goes in as the @value parameter, and a null or empty
                    // group is written as an empty string.
                    Database.ExecuteQuery(query, string.IsNullOrEmpty(user.SelectedSecurityGroup)? string.Empty : user.SelectedSecurityGroup);
                }
            }


            CloseView();
        }

        /// <summary>
        /// Close is raised directly, then Dispose(true) drops the handlers and releases the
        /// collections.
        /// </summary>
        public override void Cancel(object parameter)
        {
            Close();

            Dispose(true);
        }

        public override void Help(object parameter)
        {
            VAMessageBox.Show(ResourceProvider, "dnt_NotImplemented", "res_ApplicationTitle", MessageIcon.InformationIcon, true);
        }

        #endregion

        #region Private functions

        public void CloseView()
        {
            if (Close != null)
                Close();
        }

        /// <summary>
        /// Handlers are cleared only when disposing, but the lists are released in either case.
        /// _UsersList is emptied before it is dropped, so anything still bound to it sees an empty
        /// collection.
        /// </summary>
        protected override void Dispose(bool isDisposable)
        {
            if (isDisposable)
            {
                Close = null;
            }
            if (_UsersList != null)
            {
                _UsersList.Clear();
                _UsersList = null;
            }
            if (_SecurityGroupList != null)
                _SecurityGroupList = null;
            if (_TagGroupList != null)
                _TagGroupList = null;
            if (_RestrictedTagGroupList != null)
                _RestrictedTagGroupList = null;
            base.Dispose(isDisposable);
        }

        #endregion
    }
}
