using System;
using System.Windows;
using DPI.UI;
using PRINENOR.Controls.ViewModels;
using PRINENOR.Controls.UIServices;

namespace PRINENOR.Controls.Views
{
    /// <summary>
    /// Interaction logic for ReportsView.xaml
    /// </summary>
    public partial class ReportsView : VATabItemControl
    {
        #region properties
        public PreferenceSettingViewModel ViewModel
        {
            // The view model is the DataContext itself, so this returns null whenever the context
            // is unset or holds another type, and setting it replaces the binding source of the
            // whole tab.
            get { return this.DataContext as PreferenceSettingViewModel; }
            set { this.DataContext = value; }
        }

        #endregion
        #region Constructors

        /// <Summary>
        /// Constructor of the ReportsView class
        /// </Summary>
        public ReportsView()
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
            // Labels are filled only when both the view model and its resource provider exist;
            // otherwise the header and text blocks keep their XAML values, which are empty here.
            if (ViewModel != null && ViewModel.ResourceProvider != null)
            {
                // The tab header comes from the same localized resources as the labels, so it also
                // stays unset until the page has loaded once.
                this.Header = ViewModel.ResourceProvider.GetString("res_Reports");                
                txtType.Text = ViewModel.ResourceProvider.GetString("res_Type");
                txtPaperSize.Text = ViewModel.ResourceProvider.GetString("res_PaperSize");
                txtDefaultPath.Text = ViewModel.ResourceProvider.GetString("res_DefaultPath");
            }
        }
        #endregion
        #endregion
        #region Methods

        #region Dispose
        /// <summary>
        /// This method destroys the ReportsView class objects
        /// </summary>
        /// <param name="isDisposable">Boolean value clears all the objects when true</param>
        protected override void Dispose(bool isDisposable)
        {
            if (isDisposable)
            {
                // Setting the property to null clears the DataContext, so later calls here and
                // later loads skip the view model.
                if (ViewModel != null)
                {
                    ViewModel.Dispose();
                    ViewModel = null;
                }

                //---UnSubscribe Event---//
                Loaded -= OnLoaded;
                // Resources are cleared only on the disposing path; the base class is still called
                // on both paths.
                this.Resources.Clear();
            }
            base.Dispose(isDisposable);
        }
        #endregion
        #endregion
    }
}
