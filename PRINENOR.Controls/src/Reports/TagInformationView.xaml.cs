/*
 * Shows the information for one database tag in a window. The constructor builds a
 * TagInformationViewModel from the passed services and tag, and sets it as the DataContext. It
 * then subscribes to the view model's Close event, fills the labels with localized text, and calls
 * ShowDialog last. Dispose undoes the subscription and releases the view model.
 */
using DPI.Localization;
using DPI.UI;
using Microsoft.Practices.Composite.Events;
using System.Windows;
using System.Windows.Controls;

namespace PRINENOR.Controls.Reports
{
    public partial class TagInformationView : VAWindowControl
    {
        public TagInformationViewModel ViewModel
        {
            // The `as` cast yields null whenever DataContext holds anything other than a
            // TagInformationViewModel, which is why callers check ViewModel for null.
            get => DataContext as TagInformationViewModel;
            set => DataContext = value;
        }

        public TagInformationView(IDPIContainer unityContainer, IEventAggregator eventAggregator, IResourceProvider resourceProvider, DatabaseData selectedDatabaseTag)
        {
            InitializeComponent();
            ViewModel = new TagInformationViewModel(unityContainer, eventAggregator, resourceProvider, selectedDatabaseTag);
            if (null == ViewModel)
                return;

            // Lets the view model close this window through OnClose; Dispose removes this handler
            // again.
            ViewModel.Close += OnClose;
            AppplayLabels();
            ShowDialog();
        }

        private void AppplayLabels()
        {
            // Without a resource provider no label is set, so the controls keep the text they were
            // given in XAML.
            if (null == ViewModel || null == ViewModel.ResourceProvider)
                return;

            Title = ViewModel.ResourceProvider.GetString("res_TagInformation");
            tabTagInfo.Header = ViewModel.ResourceProvider.GetString("res_Tag");
            btnOK.Content = ViewModel.ResourceProvider.GetString("res_OK");
            // Each caption is the localized string followed by " :", so a resource value "Tag"
            // becomes "Tag :".
            txtDatabaseTag.Text = string.Format("{0} :", ViewModel.ResourceProvider.GetString("res_DatabaseTag"));
            txtTagType.Text = string.Format("{0} :", ViewModel.ResourceProvider.GetString("res_TagType"));
            txtDeviceTag.Text = string.Format("{0} :", ViewModel.ResourceProvider.GetString("res_DeviceTag"));
            txtActuatorModel.Text = string.Format("{0} :", ViewModel.ResourceProvider.GetString("res_ActuatorModel"));
            txtActuatorType.Text = string.Format("{0} :", ViewModel.ResourceProvider.GetString("res_ActuatorType"));
            txtActuatorSn.Text = string.Format("{0} :", ViewModel.ResourceProvider.GetString("res_ActuatorSN"));
            
            txtBoxGroup1.Text = string.Format("{0} :", ViewModel.ResourceProvider.GetString("res_Group1"));
            txtBoxGroup2.Text = string.Format("{0} :", ViewModel.ResourceProvider.GetString("res_Group2"));
            txtBoxGroup3.Text = string.Format("{0} :", ViewModel.ResourceProvider.GetString("res_Group3"));
            txtBoxGroup4.Text = string.Format("{0} :", ViewModel.ResourceProvider.GetString("res_Group4"));
        }

        private void OnClose()
        {
            Close();
        }

        protected override void Dispose(bool isDisposable)
        {
            // Unhooking before disposing keeps the view model from raising Close into this window
            // while it is torn down; assigning null also clears DataContext.
            if (null != ViewModel)
            {
                ViewModel.Close -= OnClose;
                ViewModel.Dispose();
                ViewModel = null;
            }

            base.Dispose(isDisposable);
        }
    }
}
