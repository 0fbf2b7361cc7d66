/*
 * Shows a modal dialog with an event's type and additional information, optionally highlighting
 * the event name in bold red. The constructor with arguments applies localized labels, fills in
 * the values, then blocks in ShowDialog until OK closes the window.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Documents;
using System.Windows.Media;
using SOLRELIO.Localization;

using PRINENOR.Services;

namespace PRINENOR.Controls.Views
{
    /// <summary>
    /// EventLogDetailView
    /// </summary>
    public partial class EventLogDetailView : VAWindowControl
    {
        #region - Constructor
        public EventLogDetailView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// ShowDialog blocks, so every text and style is set before it and the constructor returns
        /// only after closing. Only an exact, case-sensitive "Red" changes the style; any other
        /// value, null included, keeps the XAML default.
        /// </summary>
        public EventLogDetailView(IResourceProvider resourceProvider, string eventName, string additionalInfo, string eventForegroundcolor)
        {

            InitializeComponent();
            this.ApplyLables(resourceProvider);
            this.txtEventNameValue.Text = eventName;
            this.txtAdditionalInfoValue.Text = additionalInfo;

            if (eventForegroundcolor == "Red")
            {
                this.txtEventNameValue.Foreground = Brushes.Red;
                this.txtEventNameValue.FontWeight =FontWeights.Bold;
            }
            this.ShowDialog();
        }
        #endregion

        #region - Private Methods
        private void ApplyLables(IResourceProvider resourceProvider)
        {
            // With no provider, the title, button and caption texts keep their XAML values.
            if (resourceProvider == null)
            {
                return;
            }

            this.Title = resourceProvider.GetString("res_EventDetailView");
            this.btnOK.Content = resourceProvider.GetString("res_OK");
            this.txtEventName.Text = resourceProvider.GetString("res_EventType");
            this.txtAdditionalInfo.Text = resourceProvider.GetString("res_AdditionalInformation");
        }
        #endregion

        #region - Event Handlers
        private void OnOkClick(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        /// <summary>
        /// Only the disposing path removes the OK handler; base disposal runs either way.
        /// </summary>
        protected override void Dispose(bool isDisposable)
        {
            if (isDisposable)
            {
                this.btnOK.Click -= OnOkClick;
            }
            base.Dispose(isDisposable);
        }
        #endregion
    }
}
