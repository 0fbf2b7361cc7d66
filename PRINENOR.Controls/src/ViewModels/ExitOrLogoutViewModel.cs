/*
 * Backs an exit-or-logout dialog. Save and Cancel both just raise Close so the host can dismiss
 * the view, while Remove shuts down the whole application. IsLogoutEnabled is worked out once, in
 * the constructor, from the application type.
 */
using System.Windows;
using SOLRELIO;
using SOLRELIO.Common;
using SOLRELIO.Data;
using SOLRELIO.Localization;
using SOLRELIO.Network;
using SOLRELIO.UI;
using Microsoft.Practices.Composite.Events;
using PRINENOR.Controls.CustomControls;
using PRINENOR.Controls.Events;

namespace PRINENOR.Controls.ViewModels
{
    public class ExitOrLogoutViewModel : BaseViewModel
    {
        #region Events

        /// <summary>
        /// Close event For Widget is Closed
        /// </summary>
        public event OnClosedDelegate Close;

        #endregion Events

        #region Properties
        private bool _IsLogoutEnabled;
        /// <summary>
        /// The setter raises PropertyChanged on every assignment, even when the value does not
        /// change.
        /// </summary>
        public bool IsLogoutEnabled
        {
            get { return _IsLogoutEnabled; }
            set
            {
                _IsLogoutEnabled = value;
                OnPropertyChanged("IsLogoutEnabled");
            }
        }
        #endregion Properties

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the class.
        /// </summary>
        public ExitOrLogoutViewModel(IDPIContainer unityContainer, IEventAggregator eventAggregator, IResourceProvider resourceProvider)
            : base(unityContainer, eventAggregator, resourceProvider)
        {
            // Logout is enabled only when neither ISSNAPON nor ISDTM is set; either flag alone
            // disables it.
            IsLogoutEnabled = (!CurrentApplicationType.ISSNAPON && !CurrentApplicationType.ISDTM) ? true : false;
        }

        #endregion Constructors

        #region Commands

        public override void Save(object parameter)
        {
            CloseView();
        }

        /// <summary>
        /// Cancel event used to close the dialog box
        /// </summary>
        /// <param name="parameter">The parameter.</param>
        public override void Cancel(object parameter)
        {
            CloseView();
        }

        public override void Remove(object parameter)
        {
            // Remove ends the WPF application instead of closing the dialog.
            Application.Current.Shutdown();
        }

        #endregion Commands

        /// <summary>
        /// Close is raised only when something has subscribed; with no subscriber, Save and Cancel
        /// do nothing.
        /// </summary>
        private void CloseView()
        {
            if (Close != null)
            {
                Close();
            }
        }
    }
}
