using System;
using System.Windows;
using DPI.UI;
using PRINENOR.Controls.ViewModels;
using PRINENOR.Controls.UIServices;

namespace PRINENOR.Controls.Views
{
    /// <summary>
    /// Interaction logic for SchedulerView.xaml
    /// </summary>
    public partial class SchedulerView : VATabItemControl
    {
        #region properties
        public PreferenceSettingViewModel ViewModel
        {
            // This returns null when the DataContext is unset or is not a
            // PreferenceSettingViewModel, and the setter swaps the binding source for the whole
            // tab.
            get { return this.DataContext as PreferenceSettingViewModel; }
            set { this.DataContext = value; }
        }

        #endregion
        #region Constructors

        /// <Summary>
        /// Constructor of the SchedulerView class
        /// </Summary>
        public SchedulerView()
        {
            this.InitializeComponent();
          
            //---To set value on loaded---//
            Loaded += OnLoaded;
        }

        #endregion

        #region Events & Delegates
        #region OnLoaded
        /// <summary>
        /// Event is invoked when the view is already loaded
        /// </summary>
        /// <param name="sender">Source object which raised this event</param>
        /// <param name="e">Param consists of event data</param>
        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            // Without a view model or resource provider, the header and both text blocks keep
            // their XAML content, which is empty.
            if (ViewModel != null && ViewModel.ResourceProvider != null)
            {
                this.Header = ViewModel.ResourceProvider.GetString("res_Scheduler");                
                // The purge label and the days label are separate text blocks laid out side by
                // side, so each is filled from its own resource key.
                txtPurgeLogEntries.Text = ViewModel.ResourceProvider.GetString("res_PurgeLogEntries");
                txtDays.Text = ViewModel.ResourceProvider.GetString("res_Days");
            }
        }
        #endregion
        #endregion
        #region Methods

        #region Dispose
        /// <summary>
        /// This method destroys the SchedulerView class objects
        /// </summary>
        /// <param name="isDisposable">Boolean value clears all the objects when true</param>
        protected override void Dispose(bool isDisposable)
        {
            if (isDisposable)
            {
                if (ViewModel != null)
                {
                    ViewModel.Dispose();
                    // Clearing the DataContext here makes any later Loaded call skip the label
                    // setup, because the null check then fails.
                    ViewModel = null;
                }

                //---UnSubscribe Event---//
                Loaded -= OnLoaded;
                this.Resources.Clear();
            }
            // The base class is called whether or not this instance is disposing, so its own
            // cleanup always runs.
            base.Dispose(isDisposable);
        }
        #endregion
        #endregion
    }
}
