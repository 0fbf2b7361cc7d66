/*
 * Shows a modal confirmation dialog for one of three device restart operations, chosen by the
 * widget name. The name selects the title, button text, message and help topic. The view model
 * ends the dialog by raising Close, which closes the window on the UI thread.
 */
using DPI.UI;
using Microsoft.Practices.Composite.Events;
using PRINENOR.Controls.ViewModels;

namespace PRINENOR.Controls.Views
{
    /// <summary>
    /// Interaction logic for RestartOperationsView.xaml
    /// </summary>
    public partial class RestartOperationsView : VAWindowControl
    {
        public RestartOptionsViewModel ViewModel
        {
            get { return DataContext as RestartOptionsViewModel; }
            set { DataContext = value; }
        }
        /// <summary>
        /// Blocks in ShowDialog until the dialog closes. No owner window is set here, and the
        /// taskbar setting is left as is.
        /// </summary>
        public RestartOperationsView(IDPIContainer unityContainer, IEventAggregator eventAggregator, DeviceUI device, string widgetName)
        {
            InitializeComponent();
            ViewModel = new RestartOptionsViewModel(unityContainer, eventAggregator, device, widgetName);

            if (ViewModel == null)
                return;

            ViewModel.Close += OnClose;
            ApplyLabels(widgetName);
            ShowDialog();
        }

        /// <summary>
        /// A widget name other than the three handled ones leaves the title, restart button,
        /// message and help parameter unset. The Cancel and Help labels are set for every name. In
        /// each case the restart button and the window title get the same string.
        /// </summary>
        private void ApplyLabels(string widgetName)
        {
            switch (widgetName)
            {
                case "RestartResource":
                    btnRestart.Content = Title = ViewModel.ResourceProvider.GetString("res_RestartResource");
                    txtMsg.Text = ViewModel.ResourceProvider.GetString("res_RestartResourceMsg");
                    btnHelp.CommandParameter = "FFRestartResource";
                    break;
                case "RestartProcessor":
                    btnRestart.Content = Title = ViewModel.ResourceProvider.GetString("res_RestartProcessor");
                    txtMsg.Text = ViewModel.ResourceProvider.GetString("res_RestartProcessorMsg");
                    btnHelp.CommandParameter = "FFRestartProcessor";
                    break;
                case "RestartDefaults":
                    btnRestart.Content = Title = ViewModel.ResourceProvider.GetString("res_RestartwithDefaults");
                    txtMsg.Text = ViewModel.ResourceProvider.GetString("res_RestartwithDefaultsMsg");
                    btnHelp.CommandParameter = "FFResetWithDefault";
                    break;
            }
            btnClose.Content = ViewModel.ResourceProvider.GetString("res_Cancel");
            btnHelp.Content = ViewModel.ResourceProvider.GetString("res_Help");
        }

        /// <summary>
        /// Close may be raised off the UI thread. In that case the close is queued with BeginInvoke
        /// and runs later, asynchronously.
        /// </summary>
        private void OnClose()
        {
            if (Dispatcher.CheckAccess())
            {
                this.Close();
            }
            else
            {
                this.Dispatcher.BeginInvoke(new System.Action(() =>
                {
                    this.Close();
                }));
            }
        }
    }
}
