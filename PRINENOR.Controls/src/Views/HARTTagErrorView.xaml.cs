/*
 * Shows a modal, localized dialog reporting that device tags were not found, with a message chosen
 * by the device's protocol. The constructor creates HARTTagErrorViewModel as the DataContext,
 * hooks its Close event and the window's Closing event, and sets every label from the resource
 * provider. It then calls ShowDialog, so construction blocks until the dialog closes. Closing is
 * vetoed unless the view model asked for it, which sets _IsClosing first.
 */
using System.ComponentModel;
using DPI.UI;
using DPI.Windows;
using Microsoft.Practices.Composite.Events;
using PRINENOR.Controls.ViewModels;
using System.Data;

namespace PRINENOR.Controls.Views
{
    /// <summary>
    /// Interaction logic for HARTTagErrorView.xaml
    /// </summary>
    public partial class HARTTagErrorView : VAWindowWithOutClose
    {
        /// <summary>
        /// Typed view of DataContext; it reads as null whenever DataContext holds something other
        /// than a HARTTagErrorViewModel.
        /// </summary>
        public HARTTagErrorViewModel ViewModel
        {
            get { return DataContext as HARTTagErrorViewModel; }
            set { DataContext = value; }
        }

        /// <summary>
        /// Flag to handle the operations when view is closing.
        /// </summary>
        private bool _IsClosing;

        public HARTTagErrorView(IDPIContainer unityContainer, IEventAggregator eventAggregator, DPI.Localization.IResourceProvider resourceProvider, DeviceNode deviceNode, DataTable tagTable)
        {
            InitializeComponent();

            ViewModel = new HARTTagErrorViewModel(unityContainer, eventAggregator, resourceProvider, deviceNode, tagTable);

            if (ViewModel == null)
            {
                return;
            }
            ShowInTaskbar = false;
            // Both hooks must be in place before ShowDialog below, because that call does not
            // return until the window closes.
            ViewModel.Close += OnClose;
            Closing += OnTagNotFoundViewClosing;

            ApplyLabels(deviceNode);
            ShowDialog();
        }

        private void ApplyLabels(DeviceNode deviceNode)  
        {
            if ((ViewModel == null) || (ViewModel.ResourceProvider == null)) return;
            Title = ViewModel.ResourceProvider.GetString("res_NetworkListTagnotFound");
            txtNoTagsinDbmsg.Text = ViewModel.ResourceProvider.GetString("res_NoTagsinDbmsg");
            txtOneorMoreTagsDBMsg.Text = GetMessageString(deviceNode);
            txtIfCreatenewDBMsg.Text = ViewModel.ResourceProvider.GetString("res_IfCreatenewDBMsg");
            btnOk.Content = ViewModel.ResourceProvider.GetString("res_NewTag");
            btnCancel.Content = ViewModel.ResourceProvider.GetString("res_Cancel");
        }

        /// <summary>
        /// Picks the tag message by an exact, case-sensitive match on the protocol name, with one
        /// resource key each for Modbus, HART and Fieldbus; a null node or any other protocol
        /// leaves the text empty.
        /// </summary>
        private string GetMessageString(DeviceNode deviceNode)
        {
            string messageString = string.Empty;
            if (deviceNode != null)
            {
                if (deviceNode.DeviceInfo.ProtocolType.Equals("Modbus"))
                {
                    messageString = ViewModel.ResourceProvider.GetString("res_OneorMoreModbusTagsDBMsg");
                }
                else if (deviceNode.DeviceInfo.ProtocolType.Equals("HART"))
                {
                   messageString = ViewModel.ResourceProvider.GetString("res_OneorMoreTagsDBMsg");
                }
                else if (deviceNode.DeviceInfo.ProtocolType.Equals("Fieldbus"))
                {
                   messageString = ViewModel.ResourceProvider.GetString("res_OneorMoreFFTagsDBMsg");
                }
            }
            return messageString;
        }

        /// <summary>
        /// Close request received from view model.
        /// </summary>
        private void OnClose()
        {
            // The flag must be set before base.Close so that the Closing handler lets this close
            // through.
            _IsClosing = true;
            base.Close();
        }

        /// <summary>
        /// Handles the on closing event of View.
        /// </summary>
        private void OnTagNotFoundViewClosing(object sender, CancelEventArgs e)
        {
            // Closes started anywhere other than OnClose are cancelled, so the dialog is dismissed
            // through the view model.
            if (!_IsClosing)
            {
                e.Cancel = true;
            }
        }

        protected override void Dispose(bool isDisposable)
        {
            if (isDisposable)
            {
                // Only on explicit disposal are the Closing handler detached and resources
                // cleared; the base class then finishes disposal.
                Closing -= OnTagNotFoundViewClosing;
                Resources.Clear();
            }
            base.Dispose(isDisposable);
        }
    }
}
