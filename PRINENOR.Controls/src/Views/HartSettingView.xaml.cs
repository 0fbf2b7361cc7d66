/*
 * Shows a modal, localized settings dialog backed by HartSettingViewModel for a new or an existing
 * node, and restricts some text input to digits. The constructor passes a validation flag by
 * reference into the view model, and if the view model clears it, the dialog is never shown. For
 * an existing node the view model is first initialized from that node. The constructor then hooks
 * the Close event and applies labels, and ShowDialog blocks until the window closes. Dispose
 * unhooks and disposes the view model.
 */
using System;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows.Input;
using Microsoft.Practices.Composite.Events;
using Microsoft.Win32;
using PRINENOR.Controls.ViewModels;
using DPI.UI;
using DPI.Windows;

namespace PRINENOR.Controls.Views
{

    public partial class HartSettingView : VAWindowControl
    {
        public HartSettingViewModel ViewModel
        {
            get { return (DataContext as HartSettingViewModel); }
            set { DataContext = value; }
        }

        public HartSettingView(IDPIContainer unityContainer, IEventAggregator eventAggregator, DPI.Localization.IResourceProvider resourceProvider, Boolean isNew, INode selectedNode)
        {
            InitializeComponent();
            // Starts true, so the view model has to clear it explicitly to stop the dialog from
            // opening.
            bool isParameterValidated = true;
            ViewModel = new HartSettingViewModel(unityContainer, eventAggregator, resourceProvider, isNew, selectedNode, ref isParameterValidated);

            if (ViewModel == null || !isParameterValidated)
            {
                return;
            }

            // Only an existing node is loaded into the view model; a new node skips this step.
            if (!isNew)
            {
                ViewModel.Initialize(selectedNode);
            }

            ViewModel.Close += OnClose;

            ApplyLables();
            ShowDialog();
        }

        private void ApplyLables()
        {
            if ((ViewModel == null) || (ViewModel.ResourceProvider == null)) return;
            Title = ViewModel.ResourceProvider.GetString("res_HartSettings"); ;
            btnSave.Content = ViewModel.ResourceProvider.GetString("res_Save");
            btnCancel.Content = ViewModel.ResourceProvider.GetString("res_Cancel");
            btnHelp.Content = ViewModel.ResourceProvider.GetString("res_Help");
            gbHartSetting.Header = ViewModel.ResourceProvider.GetString("res_Settings");
            txtMode.Text = ViewModel.ResourceProvider.GetString("res_HartMode");
            txtComPort.Text = ViewModel.ResourceProvider.GetString("res_ComPort");
            txtBaudRate.Text = ViewModel.ResourceProvider.GetString("res_BaudRate");
            txtParity.Text = ViewModel.ResourceProvider.GetString("res_Parity");
            txtStopBits.Text = ViewModel.ResourceProvider.GetString("res_StopBits");
            txtTimeOutDelay.Text = ViewModel.ResourceProvider.GetString("res_TimeoutDelay"); ;
            txtAcceleration.Text = ViewModel.ResourceProvider.GetString("res_Acceleration");
            txtMasterType.Text = ViewModel.ResourceProvider.GetString("res_MasterType");
            txtScanforMultiplexer.Text = ViewModel.ResourceProvider.GetString("res_ScanforMuxAddressRange");
            txtMSec.Text = ViewModel.ResourceProvider.GetString("res_HARTPortTimeoutDelayRange");
            chkMultiDropEnabled.Content = ViewModel.ResourceProvider.GetString("res_MultiDropEnabled");
        }

        /// <summary>
        /// Close request received from view model.
        /// </summary>
        private void OnClose()
        {
            base.Close();
        }

        void OnPreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            // Rejects input if any character fails char.IsNumber, which also accepts Unicode
            // numeric characters beyond 0-9; empty input passes because All is true when there are
            // no elements.
            e.Handled = !e.Text.All(char.IsNumber);
        }

        private void TextBox_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            // Stricter than OnPreviewTextInput because only ASCII 0-9 match: "42" is accepted,
            // while "4a" or a superscript digit is blocked, and the * lets empty text through.
            var regex = new Regex("^[0-9]*$");
            if (regex.IsMatch(e.Text))
            {
                e.Handled = false;
            }
            else
            {
                e.Handled = true;
            }
        }

        protected override void Dispose(bool isDisposable)
        {
            if (isDisposable)
            {
                // Unhooks Close before disposing the view model, then clears DataContext so that
                // ViewModel reads null afterwards.
                if (ViewModel != null)
                {
                    ViewModel.Close -= OnClose;
                    ViewModel.Dispose();
                    ViewModel = null;
                }
                this.Resources.Clear();
            }
            base.Dispose(isDisposable);
        }
    }
}
