/*
 * Shows a filter dialog for audit log entries, backed by a view-model built from the supplied
 * entries, container, event aggregator and resource provider. The constructor wires the
 * view-model's Close event to closing the window and fills the captions from localized strings.
 * Only then does it call ShowDialog. Dispose clears resources, detaches Close and disposes the
 * view-model.
 */
using System;
using System.Collections.ObjectModel;
using PRINENOR.Controls.ViewModels;
using System.Windows;
using Microsoft.Practices.Composite.Events;
using DPI.Common;
using Odyssey;
using DPI.UI;
using DPI.Localization;

namespace PRINENOR.Controls.Views
{
    public partial class AuditLogFilterView : VAWindowControl
    {
        #region Public Properties
        /// <summary>
        /// Kept in DataContext; the getter returns null once Dispose has set it to null.
        /// </summary>
        public AuditLogFilterViewModel ViewModel
        {
            get
            {
                return DataContext as AuditLogFilterViewModel;
            }
            set
            {
                DataContext = value;
            }
        }
        #endregion

        #region Constructor
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="unityContainer"></param>
        /// <param name="eventAggregator"></param>
        /// <param name="resourceProvider"></param>
        /// <param name="auditLogItems"></param>
        public AuditLogFilterView(IDPIContainer unityContainer, IEventAggregator eventAggregator, IResourceProvider resourceProvider, ObservableCollection<AuditLogItem> auditLogItems)
        {
            InitializeComponent();

            // Initialize view model
            ViewModel = new AuditLogFilterViewModel(unityContainer, eventAggregator, resourceProvider, auditLogItems);

            if (ViewModel == null)
            {
                return;
            }

            // The view-model's Close event is how the dialog closes itself, through OnClose.
            ViewModel.Close += OnClose;

            ApplyLables();
            // Captions are applied before ShowDialog, the last step of construction, so the window
            // appears already localized.
            ShowDialog();

        }
        #endregion

        #region Private Methods
        /// <summary>
        /// AplyLabels
        /// </summary>
        private void ApplyLables()
        {
            // Without a view-model or resource provider the captions keep whatever the XAML gives
            // them.
            if (ViewModel == null || ViewModel.ResourceProvider == null)
            {
                return;
            }

            Title = ViewModel.ResourceProvider.GetString("res_AuditLogFilter");
            btnOK.Content = ViewModel.ResourceProvider.GetString("res_OK");
            // The cancel button is labelled with the res_Close string rather than a cancel string.
            btnCancel.Content = ViewModel.ResourceProvider.GetString("res_Close");
            btnHelp.Content = ViewModel.ResourceProvider.GetString("res_Help");
            gbUsers.Header = ViewModel.ResourceProvider.GetString("res_Users");
            gbTags.Header = ViewModel.ResourceProvider.GetString("res_Tags");
            gbEvents.Header = ViewModel.ResourceProvider.GetString("res_Events");
            gbDate.Header = ViewModel.ResourceProvider.GetString("res_Date");
            // The From and To labels get a colon appended, so a resource value of From is shown as
            // From:.
            txtFrom.Text = ViewModel.ResourceProvider.GetString("res_From") + ":";
            txtTo.Text = ViewModel.ResourceProvider.GetString("res_To") + ":";
            txtOnlyEventsMatchmsg.Text = ViewModel.ResourceProvider.GetString("res_OnlyEventsMatchingMessage");
        }

        /// <summary>
        /// OnClose
        /// </summary>
        private void OnClose()
        {
            this.Close();
        }
        #endregion

        #region IDisposable Overrides
        /// <summary>
        /// Dispose
        /// </summary>
        /// <param name="isDisposable"></param>
        protected override void Dispose(bool isDisposable)
        {
            if (isDisposable)
            {
                // Resources are cleared first, then Close is detached before the view-model is
                // disposed, so the window no longer reacts to it.
                Resources.Clear();

                if (ViewModel != null)
                {
                    ViewModel.Close -= OnClose;
                    ViewModel.Dispose();
                    ViewModel = null;
                }
            }

            // Base disposal runs for both values of isDisposable.
            base.Dispose(isDisposable);
        }
        #endregion

    }
}
