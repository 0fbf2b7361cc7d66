/*
 * Shows a modal, localized dialog backed by ImportTagViewModel, which receives the master tag
 * collection, one master tag and the file path being processed. After the view model becomes the
 * DataContext, its Close event and the window's Closing event are hooked. Labels are set for the
 * choice radio buttons, the apply-to-all check box and the buttons, and ShowDialog blocks the
 * constructor until the dialog closes. The window can close only after the view model raises
 * Close, which sets _IsClosing.
 */
using DPI.IO;
using DPI.Localization;
using DPI.Logger;
using Microsoft.Practices.Composite.Events;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using PRINENOR.Controls.ViewModels;
using DPI.UI;

namespace PRINENOR.Controls.Views
{
    /// <summary>
    /// Interaction logic for ImportTagDataView.xaml
    /// </summary>
    public partial class ImportTagDataView : VAWindowWithOutClose
    {
        public ImportTagViewModel ViewModel
        {
            get { return (DataContext as ImportTagViewModel); }
            set { DataContext = value; }
        }

        /// <summary>
        /// Flag to handle the operations when view is closing.
        /// </summary>
        private Boolean _IsClosing;

        public ImportTagDataView(IDPIContainer unityContainer, IEventAggregator eventAggregator,IResourceProvider resourceProvider, 
            List<MasterTagData> masterTagDataCollection, MasterTagData masterTagData, String filePath)
        {
            InitializeComponent();

            ViewModel = new ImportTagViewModel(unityContainer, eventAggregator, resourceProvider, masterTagDataCollection, masterTagData, filePath);

            if (ViewModel == null)
            {
                return;
            }

            // Both hooks go in before ShowDialog, since that call returns only once the window has
            // closed.
            ShowInTaskbar = false;
            ViewModel.Close += OnClose;
            Closing += OnImportTagDataViewClosing;

            ApplyLabels();
            ShowDialog();
        }

        private void ApplyLabels()
        {
            if ((ViewModel == null) || (ViewModel.ResourceProvider == null)) return;
            Title = ViewModel.ResourceProvider.GetString("res_ImportExistingTags");
            txtFile.Text = ViewModel.ResourceProvider.GetString("res_ProcessingFile");
            rdSkip.Content = ViewModel.ResourceProvider.GetString("res_SkipOverTheTag");
            rdReplace.Content = ViewModel.ResourceProvider.GetString("res_ReplaceExisting");
            rdMerge.Content = ViewModel.ResourceProvider.GetString("res_MergeDatasets");
            rdChange.Content = ViewModel.ResourceProvider.GetString("res_ChangeTag");
            chkApply.Content = ViewModel.ResourceProvider.GetString("res_ApplyToAllTags");
            btnOk.Content = ViewModel.ResourceProvider.GetString("res_OK");
            btnCancel.Content = ViewModel.ResourceProvider.GetString("res_Cancel");
            btnHelp.Content = ViewModel.ResourceProvider.GetString("res_Help");
        }

        /// <summary>
        /// Close request received from view model.
        /// </summary>
        private void OnClose()
        {
            // Setting the flag first lets the Closing handler allow this close instead of
            // cancelling it.
            _IsClosing = true;
            base.Close();
        }

        /// <summary>
        /// Handles the on closing event of View.
        /// </summary>
        private void OnImportTagDataViewClosing(object sender, CancelEventArgs e)
        {
            // Every close attempt made before OnClose runs is cancelled.
            if (!_IsClosing)
            {
                e.Cancel = true;
            }
        }

        protected override void Dispose(bool isDisposable)
        {
            // Only on explicit disposal are the Closing handler detached and window resources
            // cleared, before the base class disposes.
            if (isDisposable)
            {
                Closing -= OnImportTagDataViewClosing;
                Resources.Clear();
            }
            base.Dispose(isDisposable);
        }
    }
}
