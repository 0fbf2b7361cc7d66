/*
 * Shows a modal window with information about the tag identified by tagKey. The constructor makes
 * a TagInfoViewModel the DataContext, routes the model's Close event to closing the window, fills
 * the captions and then calls ShowDialog. The field captions are resource strings with a colon
 * appended. When Dispose is called with isDisposable true, it unhooks Close, disposes the model,
 * clears DataContext and empties the window's resources before handing on to the base class.
 */
using System.ServiceProcess;
using System.Windows;
using System.Windows.Controls;
using PRINENOR.Controls.ViewModels;

namespace PRINENOR.Controls.Views
{
    /// <summary>
    /// Interaction logic for TagInfoView.xaml
    /// </summary>
    public partial class TagInfoView : VAWindowControl
    {
        #region Properties
        /// <summary>
        /// Stored in DataContext so bindings and code share one model; the getter returns null if
        /// DataContext holds another type.
        /// </summary>
        public TagInfoViewModel ViewModel
        {
            get { return this.DataContext as TagInfoViewModel; }
            set { this.DataContext = value; }
        }

        #endregion

        #region Constructors

        public TagInfoView(DPI.UI.IDPIContainer unityContainer, Microsoft.Practices.Composite.Events.IEventAggregator eventAggregator, DPI.Localization.IResourceProvider resourceProvider,int tagKey)
        {
            this.InitializeComponent();

            this.ViewModel = new TagInfoViewModel(unityContainer, eventAggregator, resourceProvider,tagKey);
            if (this.ViewModel == null) return;

            // The model closes the window only through this handler; Dispose removes the same
            // handler.
            this.ViewModel.Close += new PRINENOR.Controls.BaseViewModel.OnClosedDelegate(OnClose);

            this.ApplyLables();

            this.ShowDialog();
        }

        private void ApplyLables()
        {
            // The whole method is skipped without a model or a resource provider, which leaves the
            // XAML captions in place.
            if (this.ViewModel == null || this.ViewModel.ResourceProvider == null) return;
            this.Title = this.ViewModel.ResourceProvider.GetString("res_TagInformation");
            this.btnOk.Content = this.ViewModel.ResourceProvider.GetString("res_OK");
            this.tbTag.Header = this.ViewModel.ResourceProvider.GetString("res_Tag");
            // Each field label gets a trailing colon; for example, the res_ActuatorModel text
            // becomes that text plus ":".
            this.txtActuatorModel.Text = this.ViewModel.ResourceProvider.GetString("res_ActuatorModel") + ":";
            this.txtActuatorSn.Text = this.ViewModel.ResourceProvider.GetString("res_ActuatorSN") + ":";
            this.txtActuatorType.Text = this.ViewModel.ResourceProvider.GetString("res_ActuatorType") + ":";
            this.txtDataBaseTag.Text = this.ViewModel.ResourceProvider.GetString("res_DatabaseTag") + ":";
            this.txtDescription.Text = this.ViewModel.ResourceProvider.GetString("res_Description") + ":";
            this.txtDeviceTag.Text = this.ViewModel.ResourceProvider.GetString("res_DeviceTag") + ":";
            this.txtTagType.Text = this.ViewModel.ResourceProvider.GetString("res_TagType") + ":";
        }
        #endregion

        #region Private Methods

        private void OnClose()
        {
            this.Close();
        }
        #endregion
        #region Protected Methods
        protected override void Dispose(bool isDisposable)
        {
            // With isDisposable false, only the base Dispose runs and the model stays hooked.
            if (isDisposable)
            {
                if (this.ViewModel != null)
                {
                    this.ViewModel.Close -= OnClose;
                    this.ViewModel.Dispose();
                    // Setting ViewModel to null clears DataContext, so bindings release the
                    // disposed model.
                    this.ViewModel = null;
                }
                this.Resources.Clear();
            }
            base.Dispose(isDisposable);
        }
        #endregion
    }
}
