/*
 * Drives the overlay selection window. The constructor fills localized labels and puts focus on
 * the tag search box. Hooking the view model's Close event waits for Loaded, because the
 * DataContext is read only at that point. Every edit in the search box pushes the text to the view
 * model and runs a search. Disposing unhooks Loaded and clears the window's resources before
 * calling the base class.
 */
using System.Data;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using SOLRELIO.Localization;
using SOLRELIO.UI;
using Microsoft.Practices.Composite.Events;
using PRINENOR.Controls.ViewModels;
using VA.Database;

namespace PRINENOR.Controls.Views
{
    /// <summary>
    /// Interaction logic for AddOverLayView.xaml
    /// </summary>
    public partial class AddOverLayView : VAWindowControl
    {
        public AddOverLayView(IDPIContainer unityContainer, IEventAggregator eventAggregator, IResourceProvider resourceProvider)
        {
            InitializeComponent();
            ApplyLabels(resourceProvider);

            Loaded += OnAddOverLayViewLoaded;
            FocusManager.SetFocusedElement(this, tbTagSearch);

        }

        void ApplyLabels(IResourceProvider resourceProvider)
        {
            // With a null provider every label keeps its XAML default text.
            if (resourceProvider == null)
            {
                return;
            }
            txtTag.Text = resourceProvider.GetString("res_Tag");
            txtTagFound.Text = resourceProvider.GetString("res_TagFound");
            btnRemove.Content = resourceProvider.GetString("res_Remove");
            btnRemoveAll.Content = resourceProvider.GetString("res_RemoveAll");
            btnViewOverlay.Content = resourceProvider.GetString("res_ViewOverlay");
            btnClose.Content = resourceProvider.GetString("res_Close");
            btnHelp.Content = resourceProvider.GetString("res_Help");
            txtName.Text = resourceProvider.GetString("res_OverlayDataSetsSelected");
            Title = resourceProvider.GetString("res_SelectOverlays");
            txtActuatorModel.Text = resourceProvider.GetString("res_ActuatorModel");
            txtActuatorSn.Text = resourceProvider.GetString("res_ActuatorSN");
            txtActuatorType.Text = resourceProvider.GetString("res_ActuatorTypeLabel");
            txtDataSet.Text = resourceProvider.GetString("res_OverlayDataset");
            btnSelect.Content = resourceProvider.GetString("res_Select");
        }

        /// <summary>
        /// The view model signals closing through its Close event, so it can close this window
        /// without holding a reference to it. This assumes the DataContext is an
        /// AddOverlayViewModel by the time the window loads.
        /// </summary>
        void OnAddOverLayViewLoaded(object sender, RoutedEventArgs e)
        {
            (DataContext as AddOverlayViewModel).Close += OnClose;
        }

        void OnClose()
        {
            Close();

        }

        private void tbTagSearch_TextChanged(object sender, TextChangedEventArgs e)
        {
            TextBox box = (sender as TextBox);
            // Text changes before the view model is attached are ignored.
            if (!(DataContext is AddOverlayViewModel))
                return;
            (DataContext as AddOverlayViewModel).TagOrPartialTag = box.Text;
            (DataContext as AddOverlayViewModel).SearchTags();
        }

        #region IDisposable
        protected override void Dispose(bool isDisposable)
        {
            if (isDisposable)
            {
                Loaded -= OnAddOverLayViewLoaded;
                Resources.Clear();
            }
            // The base class disposes in both cases, after this view's own cleanup.
            base.Dispose(isDisposable);
        }       
        #endregion  
    }
}
