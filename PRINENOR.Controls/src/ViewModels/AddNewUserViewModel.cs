/*
 * Backs a dialog that adds a user or, when built with an existing user name, rewrites that user's
 * password in the UserManagement table. Save runs its checks in a fixed order (alphanumeric text,
 * user name length, duplicate lookup, password length, password match) and stops at the first
 * failure with a warning or a Retry/Cancel prompt. Every exit goes through CloseView, which leaves
 * UserName as the saved name on success and empty on cancel before raising Close.
 */
using SOLRELIO;
using SOLRELIO.Localization;
using SOLRELIO.UI;
using Microsoft.Practices.Composite.Events;
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using System.Windows;

namespace PRINENOR.Controls.ViewModels
{
    public class AddNewUserViewModel : BaseViewModel
    {
        #region Private Properties

        private string _UserName = string.Empty;
        private string _Password = string.Empty;
        private string _VerifyPassword = string.Empty;
        private bool _IsUpdateUser = false;

        #endregion Private Properties

        #region Public Events

        public event OnClosedDelegate Close;

        #endregion Public Events

        #region Constructors

        public AddNewUserViewModel(IDPIContainer unityContainer, IEventAggregator eventAggregator, IResourceProvider resourceProvider, string selectedUser) : base(unityContainer, eventAggregator, resourceProvider)
        {
            _UserName = selectedUser;
            // A non-empty selected user puts the dialog in update mode, where only that user's
            // password is rewritten.
            IsUpdateUser = !string.IsNullOrEmpty(selectedUser);
        }

        #endregion Constructors

        #region Public Properties

        public string UserName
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

        public string VerifyPassword
        {
            get
            {
                return _VerifyPassword;
            }
            set
            {
                _VerifyPassword = value;
                OnPropertyChanged("VerifyPassword");
            }
        }

        public bool IsUpdateUser
        {
            get
            {
                return _IsUpdateUser;
            }
            set
            {
                _IsUpdateUser = value;
                OnPropertyChanged("IsUpdateUser");
            }
        }

        #endregion Public Properties

        #region Public Methods

        public override void Save(object parameter)
        {
            // The pattern allows zero characters, so empty fields pass here and are stopped by the
            // length checks instead.
            var alphanumeric = new Regex("^[a-zA-Z0-9]*$");
            if (!alphanumeric.IsMatch(_UserName) || !alphanumeric.IsMatch(_Password) || !alphanumeric.IsMatch(_VerifyPassword))
            {
                VAMessageBox.Show(ResourceProvider, "res_AlphanumericValidationMsg", "res_ApplicationTitle", MessageIcon.WarningIcon, true);
            }
            else if (_UserName.Length <= 5)
            {
                // User names of five characters or fewer are rejected: "abc12" fails, "abc123"
                // passes. Retry leaves the dialog open for editing; Cancel closes it with an empty
                // name.
                if (VAMessageBox.Show_RetryCancel(ResourceProvider, "res_UserNameValidationMsg", "res_ApplicationTitle", MessageIcon.WarningIcon, true) == MessageBoxResult.Cancel)
                {
                    CloseView(string.Empty);
                }
            }
            else
            {
                // The lookup compares UserId with the encrypted name, the same form AddRows writes
                // below; EscapeSql doubles any single quote in that text before it goes into the
                // literal.
                var dataTable = Database.GetDataTablebyQuery(string.Format("SELECT * FROM {0} WHERE {1}='{2}'", "UserManagement", "UserId", EscapeSql(CryptographyHelper.Encrypt(UserName, true))));
                // In update mode the row is expected to exist, so a match only blocks adding a new
                // user.
                if (IsUpdateUser == false && dataTable.Rows.Count > 0)
                {
                    VAMessageBox.Show(ResourceProvider, "res_UserAlreadyExists", "res_ApplicationTitle", MessageIcon.WarningIcon, true);
                    return;
                }

                // Password rules are checked only after the duplicate lookup, and each failure
                // returns, so nothing is written.
                if (_Password.Length <= 5)
                {
                    if (VAMessageBox.Show_RetryCancel(ResourceProvider, "res_PasswordValidationMsg", "res_ApplicationTitle", MessageIcon.WarningIcon, true) == MessageBoxResult.Cancel)
                    {
                        CloseView(string.Empty);
                    }
                    return;
                }
                else if (_Password != _VerifyPassword)
                {
                    if (VAMessageBox.Show_RetryCancel(ResourceProvider, "res_PasswordDonotMatch", "res_ApplicationTitle", MessageIcon.WarningIcon, true) == MessageBoxResult.Cancel)
                    {
                        CloseView(string.Empty);
                    }
                    return;
                }
                else if (IsUpdateUser)
                {
                    // Only the Password column changes, on the row found by the encrypted form of
                    // _UserName.
                    var query = string.Format("UPDATE {0} set {1}='{2}' where {3}='{4}'", "UserManagement", "Password", EscapeSql(CryptographyHelper.Encrypt(Password, true)), "UserId", EscapeSql(CryptographyHelper.Encrypt(this._UserName, true)));
                    Database.ExecuteQuery(query, "~");
                }
                else
                {
                    // The new row holds the encrypted name, the encrypted password and an empty
                    // third column.
                    Database.AddRows("UserManagement", new List<object[]> { new object[] { CryptographyHelper.Encrypt(UserName, true), CryptographyHelper.Encrypt(Password, true), string.Empty } });
                }

                CloseView(_UserName);
            }
        }

        public override void Cancel(object parameter)
        {
            CloseView(string.Empty);
        }

        public void CloseView(string userName)
        {
            // _UserName is overwritten before Close is raised, so UserName read afterwards tells
            // success (the name) from cancel (empty).
            _UserName = userName;
            if (Close != null)
            {
                Close.Invoke();
            }
        }

        protected override void Dispose(bool isDisposable)
        {
            if (isDisposable)
            {
                Close = null;
            }
        }
        #endregion Public Methods

        #region Private Methods

        private static string EscapeSql(string value)
        {
            // Doubling each single quote keeps a quote inside the value from ending the SQL string
            // literal; null passes through unchanged.
            return value == null ? null : value.Replace("'", "''");
        }

        #endregion Private Methods
    }
}
