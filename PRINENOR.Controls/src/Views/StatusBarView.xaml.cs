using System;
using System.Windows.Controls;
using System.Windows.Input;
using DPI.Localization;
using DPI.UI;
using Microsoft.Practices.Composite.Events;
using PRINENOR.Controls.ViewModels;

namespace PRINENOR.Controls.Views
{
    /// <summary>
    /// Interaction logic for StatusBarView.xaml
    /// </summary>
    public partial class StatusBarView : UserControl, IDisposable
    {
        #region Properties
        public StatusBarViewModel ViewModel
        {
            // This returns null if the DataContext has been replaced or cleared by Dispose, so the
            // handlers below depend on Dispose not having run.
            get { return this.DataContext as StatusBarViewModel; }
            set { this.DataContext = value; }
        }
        #endregion

        #region Constructors
        /// <summary>
        /// Constructor of the StatusBarView class
        /// </summary>
        /// <param name="unityContainer">Container used to resolve services</param>
        /// <param name="eventAggregator">Aggregator used to publish and subscribe events</param>
        /// <param name="resourceProvider">Provider of localized strings</param>
        public StatusBarView(IDPIContainer unityContainer, IEventAggregator eventAggregator, IResourceProvider resourceProvider)
        {
            InitializeComponent();
            // The view builds its own view model from the injected services, so callers pass those
            // services rather than a view model.
            ViewModel = new StatusBarViewModel(unityContainer, eventAggregator, resourceProvider);
            // With tab navigation set to None, Tab does not move focus into the status bar images
            // or the popup button.
            KeyboardNavigation.SetTabNavigation(this, KeyboardNavigationMode.None);
        }
        #endregion

        #region Methods
        #region OnMouseLeftButtonDown
        /// <summary>
        /// Event is invoked when the status image is clicked
        /// </summary>
        /// <param name="sender">Source object which raised this event</param>
        /// <param name="e">Param consists of event data</param>
        private void OnMouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            // Both status images share this handler, so clicking either one refreshes the
            // scheduled task events.
            ViewModel.UpdateEvents();
        }
        #endregion

        #region OnCloseClick
        /// <summary>
        /// This method is invoked when close image is clicked
        /// </summary>
        /// <param name="sender">Source object which raises this event</param>
        /// <param name="e">Param consists of event data</param>
        private void OnCloseClick(object sender, System.Windows.RoutedEventArgs e)
        {
            // The popup's IsOpen is bound to this property, so clearing it closes the popup.
            ViewModel.IsOpenPopup = false;
        }
        #endregion

        #region Dispose
        /// <summary>
        /// This method destroys the StatusBarView class objects 
        /// </summary>
        public void Dispose()
        {
            // The null check lets Dispose run more than once, because the first call clears the
            // DataContext.
            if (ViewModel != null)
            {
                ViewModel.Dispose();
                ViewModel = null;
            }

            btnClose.MouseLeftButtonDown -= new System.Windows.Input.MouseButtonEventHandler(OnCloseClick);
            this.Resources.Clear();
        }
        #endregion
        #endregion
    }
}
