/*
 * Shows an advanced sort dialog for audit log entries with one Sort by group and three Then by
 * groups, each with an ascending and a descending choice. A view-model built from the entries
 * backs it and raises Close to shut the window. Captions are localized before ShowDialog, which is
 * called at the end of the constructor. Dispose clears resources, detaches Close and disposes the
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
    public partial class AuditLogSortView : VAWindowControl
    {
        /// <summary>
        /// Stored in DataContext for the XAML bindings; the cast returns null after Dispose.
        /// </summary>
        public AuditLogSortViewModel ViewModel
        {
            get
            {
                return DataContext as AuditLogSortViewModel;
            }
            set
            {
                DataContext = value;
            }
        }

        #region Constructor
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="unityContainer"></param>
        /// <param name="eventAggregator"></param>
        /// <param name="resourceProvider"></param>
        /// <param name="auditLogItems"></param>
        public AuditLogSortView(IDPIContainer unityContainer, IEventAggregator eventAggregator, IResourceProvider resourceProvider,
                ObservableCollection<AuditLogItem> auditLogItems)
        {
            InitializeComponent();

            // Initialize view model
            ViewModel = new AuditLogSortViewModel(unityContainer, eventAggregator, resourceProvider, auditLogItems);

            if (ViewModel == null)
            {
                return;
            }

            // OnClose closes the window when the view-model raises Close.
            ViewModel.Close += OnClose;

            // Labels are set before ShowDialog, the final call, so the dialog opens with localized
            // text.
            ApplyLables();
            ShowDialog();

        }
        #endregion

        #region Private Methods
        /// <summary>
        /// AplyLabels
        /// </summary>
        private void ApplyLables()
        {
            // Both the view-model and its resource provider must exist; otherwise every caption
            // keeps its XAML value.
            if (ViewModel == null || ViewModel.ResourceProvider == null)
            {
                return;
            }

            Title = ViewModel.ResourceProvider.GetString("res_AdvancedSort");
            btnOK.Content = ViewModel.ResourceProvider.GetString("res_OK");
            // The cancel button uses the res_Cancel string, whereas the filter dialog labels its
            // cancel button with res_Close.
            btnCancel.Content = ViewModel.ResourceProvider.GetString("res_Cancel");
            gbSortby.Header = ViewModel.ResourceProvider.GetString("res_Sortby");
            // All three Then by groups share the same res_Thenby caption; only their position
            // tells them apart.
            gbThenby1.Header = ViewModel.ResourceProvider.GetString("res_Thenby");
            gbThenby2.Header = ViewModel.ResourceProvider.GetString("res_Thenby");
            gbThenby3.Header = ViewModel.ResourceProvider.GetString("res_Thenby");

            // Each of the four sort levels, First through Fourth, has an ascending and a
            // descending radio button, matching the Sort by group followed by the three Then by
            // groups.
            rbFirstOrderbyAsc.Content = ViewModel.ResourceProvider.GetString("res_Ascending");
            rbFirstOrderbyDes.Content = ViewModel.ResourceProvider.GetString("res_Descending");
            rbSecondOrderbyAsc.Content = ViewModel.ResourceProvider.GetString("res_Ascending");
            rbSecondOrderbyDes.Content = ViewModel.ResourceProvider.GetString("res_Descending");
            rbThirdOrderbyAsc.Content = ViewModel.ResourceProvider.GetString("res_Ascending");
            rbThirdOrderbyDes.Content = ViewModel.ResourceProvider.GetString("res_Descending");
            rbFourthOrderbyAsc.Content = ViewModel.ResourceProvider.GetString("res_Ascending");
            rbFourthOrderbyDes.Content = ViewModel.ResourceProvider.GetString("res_Descending");
        }

        /// <summary>
        /// OnClose
        /// </summary>
        private void OnClose()
        {
            // Invoked through the view-model's Close event.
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
                // Resources are cleared before the view-model is detached and disposed, the same
                // order as in the filter dialog.
                Resources.Clear();

                if (ViewModel != null)
                {
                    ViewModel.Close -= OnClose;
                    ViewModel.Dispose();
                    ViewModel = null;
                }
            }

            // Base disposal runs whether or not isDisposable is true.
            base.Dispose(isDisposable);
        }
        #endregion

    }

}
