/*
 * Runs the secure-mode lock screen. Setting IsMinimizeWindow minimizes or restores the
 * application's other windows and disables them, always leaving the login window itself as it is.
 * Save opens a user login dialog and, only when that dialog's view model reports InitializeStatus
 * true, maximizes and re-enables the other windows and then raises Close so the owner can shut
 * this view.
 */
using System;
using System.Windows;
using SOLRELIO.Localization;
using SOLRELIO.UI;
using Microsoft.Practices.Composite.Events;
using PRINENOR.Controls.Views;

namespace PRINENOR.Controls.ViewModels
{
    public class SecureModeLoginViewModel: BaseViewModel
    {
        #region Public Events

        public event OnClosedDelegate Close;

        #endregion Public Events

        #region Constructors

        public SecureModeLoginViewModel(IDPIContainer unityContainer, IEventAggregator eventAggregator, IResourceProvider resourceProvider): base(unityContainer, eventAggregator, resourceProvider)
        {
        }

        #endregion Constructors

        #region Public Properties

        /// <summary>
        /// Backing field for IsMinimizeWindow; it is read only through the property.
        /// </summary>
        private bool _IsMinimizeWindow;

        public bool IsMinimizeWindow
        {
            get
            {
                return _IsMinimizeWindow;
            }
            set
            {
                _IsMinimizeWindow = value;
                OnPropertyChanged("IsMinimizeWindow");
                // The window change runs after the notification on every set. Setting false
                // maximizes the other windows but still leaves them disabled, because isEnabled
                // keeps its default of false.
                HandleResize(value);
            }
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Invoke runs the loop synchronously on the UI thread, because window state can only be
        /// changed from that thread. SecureModeLoginView is never touched, so the login prompt
        /// stays usable while everything else is minimized and disabled.
        /// </summary>
        private void HandleResize(bool isMinimize, bool isEnabled = false)
        {
            System.Windows.Application.Current.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal,
                        new Action(() =>
                        {
                            if (Application.Current != null && Application.Current.Windows != null)
                            {
                                foreach (var window in Application.Current.Windows)
                                {
                                    if (window != null)
                                    {
                                        // Trace with isMinimize true: the
                                        // LiveCommunicationProtocolView branch is skipped, so that
                                        // window falls to the last branch and is minimized and
                                        // disabled like any other. With isMinimize false it is set
                                        // to Normal rather than Maximized.
                                        if (window is ExitOrLogout)
                                        {
                                            ((ExitOrLogout)window).Hide();
                                        }
                                        else if (window is LiveCommunicationProtocolView && !isMinimize)
                                        {
                                            ((LiveCommunicationProtocolView)window).WindowState = WindowState.Normal;
                                            ((LiveCommunicationProtocolView)window).IsEnabled = isEnabled;
                                        }
                                        else if (!(window is SecureModeLoginView))
                                        {
                                            ((Window)window).WindowState = isMinimize ? WindowState.Minimized : WindowState.Maximized;
                                            ((Window)window).IsEnabled = isEnabled;
                                        }
                                    }
                                }
                            }
                        }));
        }

        #endregion Private Methods

        #region Public Methods

        public override void Save(object parameter)
        {
            // The dialog's view model starts with InitializeStatus true; its Cancel sets it to
            // false.
            var instance = new UserLoginView(UnityContainer, EventAggregator, ResourceProvider, true);
            if (instance.ViewModel.InitializeStatus)
            {
                // Restore comes before CloseView, so the other windows are enabled again before
                // the owner reacts to Close.
                HandleResize(false, true);
                CloseView();
            }
            // Disposed on both paths, whether or not the login succeeded.
            instance.Dispose();
        }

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
        /// Dropping every Close subscriber stops a disposed view model from calling back into its
        /// owner.
        /// </summary>
        protected override void Dispose(bool isDisposable)
        {
            if (isDisposable)
            {
                Close = null;
            }
        }
        #endregion Protected Methods
    }
}
