/*
 * Opens a modal dialog for copying configuration from a tag. The constructor builds a
 * CopyFromTagViewModel from the given container, event aggregator and device, and makes it the
 * DataContext. It then fills the captions from the model's resource provider and routes the
 * model's Close event to closing the window. Focus and the filter flag are set before ShowDialog,
 * which is the constructor's last step.
 */
using System.ServiceProcess;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using PRINENOR.Controls.ViewModels;

namespace PRINENOR.Controls.Views
{
    /// <summary>
    /// Interaction logic for CopyFromTagView.xaml
    /// </summary>
    public partial class CopyFromTagView : VAWindowWithOutClose
    {
        #region Properties
        /// <summary>
        /// Backed by DataContext, so XAML bindings and this property see the same object; the
        /// getter yields null when DataContext holds any other type.
        /// </summary>
        public CopyFromTagViewModel ViewModel
        {
            get { return this.DataContext as CopyFromTagViewModel; }
            set { this.DataContext = value; }
        }

        public DeviceUI Device { get; set; }
        #endregion

        #region Constructors

        public CopyFromTagView(DPI.UI.IDPIContainer unityContainer, Microsoft.Practices.Composite.Events.IEventAggregator eventAggregator, DPI.Network.IDevice device)
        {
            this.InitializeComponent();

            this.ViewModel = new CopyFromTagViewModel(unityContainer, eventAggregator, device);
            if (this.ViewModel == null) return;

            this.ApplyLabels();
            this.ViewModel.Close += new PRINENOR.Controls.BaseViewModel.OnClosedDelegate(OnClose);

            // Gives lstTag logical focus so the tag list is the focused element when the dialog
            // opens.
            System.Windows.Input.FocusManager.SetFocusedElement(this, lstTag);
            // Set after the labels and focus but before ShowDialog, so the model's
            // IsFileterChecked flag is already true when the dialog first appears.
            this.ViewModel.IsFileterChecked = true;
            this.ShowDialog();
        }

        private void ApplyLabels()
        {
            // Without a model or a resource provider, every caption keeps its XAML value.
            if (this.ViewModel == null || this.ViewModel.ResourceProvider == null) return;
            this.Title = this.ViewModel.ResourceProvider.GetString("res_CopyConfigurationFromtag");
            this.btnOK.Content = this.ViewModel.ResourceProvider.GetString("res_OK");
            this.btnCancel.Content = this.ViewModel.ResourceProvider.GetString("res_Cancel");
            this.btnHelp.Content = this.ViewModel.ResourceProvider.GetString("res_Help");
            this.chkBox.Content = this.ViewModel.ResourceProvider.GetString("res_IncludeTagWithSameValveStyle");
            this.txtTags.Text = this.ViewModel.ResourceProvider.GetString("res_Tags");
            this.txtDatasets.Text = this.ViewModel.ResourceProvider.GetString("res_Datasets");
        }
        #endregion

        #region Private Methods
        private void OnClose()
        {
            this.Close();
        }
        #endregion
    }
}
