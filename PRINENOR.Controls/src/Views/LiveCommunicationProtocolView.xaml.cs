/*
 * Shows a live traffic log window for one peripheral node. The constructor builds a
 * LiveCommunicationViewModel, subscribes to language changes and to the view model's Refresh
 * event, titles the window from the port and protocol, and shows it. Each Refresh queues a scroll
 * to the newest log entry on the UI dispatcher. Closing the window runs Dispose, which removes
 * both handlers and disposes the view model before the base cleanup.
 */
#region Using Directives
using System;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using DPI;
using DPI.Windows;
using Microsoft.Practices.Composite.Events;
using System.Windows.Forms.Integration;
using System.Windows.Controls.Primitives;
using System.Windows.Threading;
using DPI.Utils;
using DPI.UI;
using DPI.Resources;
using DPI.Localization;
using System.Threading;
using System.Reflection;
#endregion
namespace PRINENOR.Controls.Views
{
    /// <summary>
    /// Interaction logic for LiveCommunicationProtocolView.xaml
    /// </summary>
    public partial class LiveCommunicationProtocolView : VAWindowControl
    {
        /// <summary>
        /// Hides the base ViewModel and is stored in DataContext, so the getter returns null once
        /// DataContext is cleared or holds another type.
        /// </summary>
        public new LiveCommunicationViewModel ViewModel
        {
            get
            {
                return this.DataContext as LiveCommunicationViewModel;
            }
            set
            {
                this.DataContext = value;
            }
        }
        /// <summary>
        /// Protocol name from GetProtocolName; ApplyLabels prefixes it with "res_" to build the
        /// title resource key.
        /// </summary>
        private string _Mode = string.Empty;
        public string ComPort = string.Empty;

        #region Constructor
        public LiveCommunicationProtocolView(IDPIContainer unityContainer,
            IEventAggregator eventAggregator, IResourceProvider resourceProvider, IOPeriPheralNode periPheralNode)
        {
            InitializeComponent();
            this.ViewModel = new LiveCommunicationViewModel(unityContainer, eventAggregator, resourceProvider, periPheralNode);
            if (ViewModel == null)
            {
                return;
            }
            this.ShowInTaskbar = true;
            resourceProvider.LanguageChanged += OnLanguageChanged;
            ViewModel.Refresh += OnRefresh;
            ComPort = periPheralNode.ComPort;
            _Mode = ViewModel.GetProtocolName(periPheralNode.Mode);
            // RS232 and Bluetooth share the res_XTERS232 text; other modes look up "res_" plus the
            // Mode value's name. ApplyLabels below rebuilds Title from _Mode, replacing this
            // value.
            if (_Mode.Equals("RS232") || _Mode.Equals("Bluetooth"))
            {
                this.Title = periPheralNode.ComPort + " " +
                                            resourceProvider.GetString("res_XTERS232") + " " +
                                            resourceProvider.GetString("res_Viewer");
            }
            else
            {
                this.Title = periPheralNode.ComPort + " " +
                                            resourceProvider.GetString("res_" + periPheralNode.Mode.ToString()) + " " +
                                            resourceProvider.GetString("res_Viewer");
            }
            // With no owner, the window is not minimized or closed along with another window.
            this.Owner = null;
            ApplyLabels();
            // Height follows the primary screen, e.g. 1080 pixels gives 756;
            // DisplaySettingsChanged repeats this.
            LogHolder.Height = SystemParameters.PrimaryScreenHeight * 0.7;
            this.Show();
            // Set after Show, so the window opens with traffic logging to the window selected.
            tgbLogTrafficToWin.IsChecked = true;

        }
        #endregion

        #region Methods

        /// <summary>
        /// Returns early once Dispose has set ViewModel to null, so a late language change does
        /// nothing.
        /// </summary>
        private void ApplyLabels()
        {
            if ((ViewModel == null) || (ViewModel.ResourceProvider == null))
            {
                return;
            }
            this.Title = ComPort + " " +
                            ViewModel.ResourceProvider.GetString("res_" + _Mode) + " " +
                            ViewModel.ResourceProvider.GetString("res_Viewer");
            tgbNoLog.Content = ViewModel.ResourceProvider.GetString("res_NoLog");
            tgbLogTrafficToWin.Content = ViewModel.ResourceProvider.GetString("res_LogTraffictoWindow");
            tgbLogToFile.Content = ViewModel.ResourceProvider.GetString("res_LogTraffictoFile");
            tgbClearWin.Content =  ViewModel.ResourceProvider.GetString("res_ClearWindow");
            rdbDecimal.Content =  ViewModel.ResourceProvider.GetString("res_Decimal");
            rdbHexaDecimal.Content =  ViewModel.ResourceProvider.GetString("res_Hexadecimal");
            btnHelp.Content =  ViewModel.ResourceProvider.GetString("res_Help");
            btnClose.Content = ViewModel.ResourceProvider.GetString("res_Close");
        }
        /// <summary>
        /// Marks every key as handled, so no key press reaches further handlers.
        /// </summary>
        public override void WindowKeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            //Don't allow any event to propagate
            e.Handled = true;
        }

        private void OnClose(object sender, RoutedEventArgs e)
        {
            Close();
        }
        public void OnRefresh()
        {
            try
            {
                // Refresh may be raised off the UI thread; BeginInvoke queues the scroll and
                // returns at once, so the catch only sees failures in queuing, not in the scroll
                // itself.
                Application.Current.Dispatcher.BeginInvoke((Action)(() =>
                {
                    // The checks run again when the queued work executes, because the window may
                    // have been disposed meanwhile; Count > 0 keeps the index from being -1.
                    if ((ViewModel != null) && (ViewModel.CommunicationLogs != null) && (ViewModel.CommunicationLogs.Count > 0) && (LogHolder != null))
                    {
                        LogHolder.ScrollIntoView(ViewModel.CommunicationLogs[ViewModel.CommunicationLogs.Count - 1]);

                    }
                }));
            }
            catch (Exception ex)
            {
                // The log source reads as assembly name, type name and method name joined by dots.
                Log.ErrorException(Thread.CurrentThread.ManagedThreadId, Assembly.GetExecutingAssembly().GetName().Name + "." +
                                MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name,
                                "Exception raised:" + ex.Message, ex);
            }
        }


        /// <summary>
        /// Closing the window triggers the full cleanup in Dispose(true).
        /// </summary>
        public override void WindowClosed(object sender, EventArgs e)
        {
            Dispose(true);
        }

        private void OnLanguageChanged(string culture)
        {
            ApplyLabels();

        }
        public override void DisplaySettingsChanged(object sender, EventArgs e)
        {
            LogHolder.Height = SystemParameters.PrimaryScreenHeight * 0.7;
        }
        #endregion

        #region IDisposable Members

        protected override void Dispose(bool isDisposable)
        {
            if (isDisposable)
            {
                if (ResourceProvider != null)
                {
                    ResourceProvider.LanguageChanged -= OnLanguageChanged;
                }

                if (ViewModel != null)
                {
                    ViewModel.Refresh -= OnRefresh;
                    ViewModel.Dispose();
                    // Clearing DataContext makes the ViewModel getter return null, so scrolls
                    // still queued skip their work.
                    ViewModel = null;

                }
                Resources.Clear();         
            }

            // The base cleanup runs after this view's handlers are removed, whether or not
            // isDisposable is true.
            base.Dispose(isDisposable);

        }

        #endregion

    }
}
