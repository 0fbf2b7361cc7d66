/*
 * Checks a user name and password against the UserManagement table, for the login dialog. The OK
 * button is enabled only while both fields are longer than five characters. Save encrypts the
 * typed user name to find the row, then compares the stored value with the encrypted password. On
 * success InitializeStatus becomes true and Close is raised; Cancel sets it to false and closes.
 * Callers such as the secure-mode login read InitializeStatus afterwards to decide whether the
 * login succeeded.
 */
using System;
using SOLRELIO;
using SOLRELIO.Localization;
using SOLRELIO.UI;
using Microsoft.Practices.Composite.Events;

namespace PRINENOR.Controls.ViewModels
{
    public class UserLoginViewModel: BaseViewModel
    {
        #region Private Properties

        private string _UserName = string.Empty;
        private string _Password = string.Empty;
        /// <summary>
        /// Bound to the OK button's enabled state and recomputed on each name or password change.
        /// </summary>
        private bool _IsEnable;
        /// <summary>
        /// Result flag. Its starting value comes from the constructor, and only Save or Cancel
        /// change it.
        /// </summary>
        private bool _InitializeStatus;

        #endregion

        #region Public Events

        public event OnClosedDelegate Close;

        #endregion Public Events

        #region Constructors

        public UserLoginViewModel(IDPIContainer unityContainer, IEventAggregator eventAggregator, IResourceProvider resourceProvider, bool initializeStatus) : base(unityContainer, eventAggregator, resourceProvider)
        {
            _InitializeStatus = initializeStatus;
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
                // Each keystroke re-evaluates whether OK may be enabled.
                HandleOKButtonVisibility();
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
                HandleOKButtonVisibility();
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

        public bool InitializeStatus
        {
            get
            {
                return _InitializeStatus;
            }
            set
            {
                _InitializeStatus = value;
                OnPropertyChanged("InitializeStatus");
            }
        }

        #endregion Public Properties

        #region Public Methods

        /// <summary>
        /// Both lookup and comparison use encrypted values, with the same mode flag true. The typed
        /// text is never matched in plain form.
        /// </summary>
        public override void Save(object parameter)
        {
            _IsEnable = false;
            var userRow = Database.GetRow("UserManagement", "UserId", CryptographyHelper.Encrypt(UserName, true), "");
            // An empty first column is taken to mean no user row matched.
            if (string.IsNullOrEmpty(Convert.ToString(userRow[0])))
            {
                VAMessageBox.Show(ResourceProvider, "res_UserNameErrorMsg", "res_ApplicationTitle", MessageIcon.WarningIcon, true);
                _IsEnable = true;
            }
            else if (!string.Equals(Convert.ToString(userRow[1]), CryptographyHelper.Encrypt(Password, true), StringComparison.Ordinal))
            {
                VAMessageBox.Show(ResourceProvider, "res_InvalidPasswordMsg", "res_ApplicationTitle", MessageIcon.WarningIcon, true);
                // Clearing through the setter recomputes the button state and updates the bound
                // field.
                Password = string.Empty;
                _IsEnable = true;
            }
            else
            {
                // Success is the only path that sets InitializeStatus true inside Save; failed
                // attempts leave it unchanged.
                _InitializeStatus = _IsEnable = true;
                CloseView();
            }
        }

        public override void Cancel(object parameter)
        {
            // Set to false before Close fires, so whoever handles Close sees a failed login.
            _InitializeStatus = false;
            CloseView();
        }

        public void CloseView()
        {
            if (Close != null)
            {
                Close.Invoke();
            }
        }

        private void HandleOKButtonVisibility()
        {
            // Both values need at least six characters. For example, a user name of 6 characters
            // with a password of 5 leaves OK disabled.
            if (_Password.Length > 5 && _UserName.Length > 5)
            {
                IsEnable = true;
            }
            else
            {
                // Only notifies when the state actually changes from enabled to disabled.
                if (IsEnable == true)
                    IsEnable = false;
            }
        }
        #endregion Public Methods

        #region Protected Methods

        /// <summary>
        /// Unhooks Close subscribers before the base cleanup.
        /// </summary>
        protected override void Dispose(bool isDisposable)
        {
            if (isDisposable)
            {
                Close = null;
            }
            base.Dispose(isDisposable);
        }

        #endregion Protected Methods
    }
}
