/*
 * A settings tab that binds a preference view model through DataContext and lets the user pick a
 * configuration region and several default folders. On load it sets the tab header, selects the
 * radio button matching the stored region code and fills the labels from the view model's resource
 * provider. Only then does it subscribe the radio buttons' Checked handlers, which write the
 * chosen region back. The browse handlers open folder or save dialogs and copy the chosen path
 * into the view model's DefaultFilePath object. Dispose disposes the view model and detaches it.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;

using PRINENOR.Controls.ViewModels;
using PRINENOR.Controls.ViewPorts;

namespace PRINENOR.Controls.Views
{
    /// <summary>
    /// Interaction logic for DefaultFilePathView.xaml
    /// </summary>
    public partial class DefaultFilePathView : VATabItemControl
    {
        /// <summary>
        /// Reads return null whenever DataContext is not a PreferenceSettingViewModel, so every
        /// caller below checks for null before use.
        /// </summary>
        public PreferenceSettingViewModel ViewModel
        {
            get { return DataContext as PreferenceSettingViewModel; }
            set { DataContext = value; }
        }

        public DefaultFilePathView()
        {
            InitializeComponent();
            this.Loaded += OnLoaded;
        }

        /// <summary>
        /// Leaves the labels as declared in XAML when there is no view model or no resource
        /// provider.
        /// </summary>
        private void ApplyLabels()
        {
            if ((ViewModel != null) && (ViewModel.ResourceProvider != null))
            {
                Lbl_SelectIniPath.Text = ViewModel.ResourceProvider.GetString("res_DefaultINIFolder");
                // The INI and CFG browse buttons share one localized caption.
                Btn_Browse.Content = Btn_CfgBrowse.Content = ViewModel.ResourceProvider.GetString("res_Browse");

                Lbl_SelectCfgPath.Text = ViewModel.ResourceProvider.GetString("res_DefaultCFGFolder");

                Lbl_SelectRegion.Text = ViewModel.ResourceProvider.GetString("res_SelectRegion");
                Lbl_SelectExportINIFolderPath.Text = ViewModel.ResourceProvider.GetString("res_SelectExportINIFolder");

                Lbl_SelectCustomCfgPath.Text = ViewModel.ResourceProvider.GetString("res_DefaultCustomCFGFolder");

                RdBtn_Italy.Content = ViewModel.ResourceProvider.GetString("res_Italy");
                RdBtn_ROW.Content = ViewModel.ResourceProvider.GetString("res_RestOfWorld");
                RdBtn_Custom.Content = ViewModel.ResourceProvider.GetString("res_Custom");
            }
        }

        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            if (null != ViewModel && null != ViewModel.ResourceProvider)
            {
                Header = ViewModel.ResourceProvider.GetString("res_EOLSettings");

                if ((ViewModel != null) && (ViewModel.DefaultFilePath != null))
                {
                    // Code 0 selects Italy, 1 selects rest of world, and any other value, such as
                    // 5, falls to Custom.
                    if (ViewModel.DefaultFilePath.ConfigurationRegionCode == 0)
                    {
                        this.RdBtn_Italy.IsChecked = true;
                    }
                    else if (ViewModel.DefaultFilePath.ConfigurationRegionCode == 1)
                    {
                        this.RdBtn_ROW.IsChecked = true;
                    }
                    else
                    {
                        this.RdBtn_Custom.IsChecked = true;
                    }
                }
                else
                {
                    // With no DefaultFilePath object the tab still shows Italy as the default
                    // choice.
                    this.RdBtn_Italy.IsChecked = true;
                    this.RdBtn_ROW.IsChecked = false;
                    this.RdBtn_Custom.IsChecked = false;
                }
            }

            ApplyLabels();
            // The Checked handlers are attached after the initial selection is set, so checking a
            // button above does not write the region code back during the first load.
            RdBtn_Italy.Checked += RdBtn_Checked;
            RdBtn_ROW.Checked += RdBtn_Checked;
            RdBtn_Custom.Checked += RdBtn_Checked;
        }

        private void RdBtn_Checked(object sender, RoutedEventArgs e)
        {
            RadioButton rdBtn = sender as RadioButton;
            // A missing or empty Tag skips the update; a Tag that is not an integer string makes
            // Convert.ToInt32 throw.
            if ((ViewModel != null) && (null != ViewModel.DefaultFilePath) && (rdBtn != null) && (!string.IsNullOrEmpty(Convert.ToString(rdBtn.Tag))))
            {
                ViewModel.DefaultFilePath.ConfigurationRegionCode = Convert.ToInt32(Convert.ToString(rdBtn.Tag));
            }
        }

        private void Btn_Browse_Click(object sender, RoutedEventArgs e)
        {
            // One handler serves two buttons: the one named like Btn_Browse edits the INI path,
            // and any other sender edits the CFG path.
            bool isBrowseINIFolder = false;
            Button btn = sender as Button;

            if (btn != null)
            {
                if (btn.Name.Equals(this.Btn_Browse.Name))
                {
                    isBrowseINIFolder = true;
                }

                System.Windows.Forms.FolderBrowserDialog pathSearchDlg = new System.Windows.Forms.FolderBrowserDialog();
                if ((ViewModel != null) && (ViewModel.DefaultFilePath != null))
                {
                    // The dialog opens at the currently stored folder only when that folder is
                    // non-empty; otherwise it keeps its own default start.
                    if (isBrowseINIFolder && !string.IsNullOrEmpty(ViewModel.DefaultFilePath.DefaulINIFilePath))
                    {
                        pathSearchDlg.SelectedPath = ViewModel.DefaultFilePath.DefaulINIFilePath;
                    }
                    else if (!isBrowseINIFolder && !string.IsNullOrEmpty(ViewModel.DefaultFilePath.DefaulCFGFilePath))
                    {
                        pathSearchDlg.SelectedPath = ViewModel.DefaultFilePath.DefaulCFGFilePath;
                    }
                }

                // The view model is checked again after the modal dialog closes, and nothing is
                // written on Cancel.
                if (System.Windows.Forms.DialogResult.OK == pathSearchDlg.ShowDialog() && (ViewModel != null) && (ViewModel.DefaultFilePath != null))
                {
                    if (isBrowseINIFolder)
                    {
                        ViewModel.DefaultFilePath.DefaulINIFilePath = pathSearchDlg.SelectedPath;
                    }
                    else
                    {
                        ViewModel.DefaultFilePath.DefaulCFGFilePath = pathSearchDlg.SelectedPath;
                    }
                }
            }
        }

        private void Btn_CustomFolderBrowse_Click(object sender, RoutedEventArgs e)
        {
            if ((ViewModel != null))
            {
                var browseDlg = new System.Windows.Forms.FolderBrowserDialog();
                // When no custom folder is stored, the dialog starts at its own default location.
                if ((ViewModel != null) && (ViewModel.DefaultFilePath != null) && !string.IsNullOrEmpty(ViewModel.DefaultFilePath.DefaulCustomCFGFilePath))
                {
                    browseDlg.SelectedPath = ViewModel.DefaultFilePath.DefaulCustomCFGFilePath;
                }

                if (System.Windows.Forms.DialogResult.OK == browseDlg.ShowDialog() && (ViewModel.DefaultFilePath != null))
                {
                    ViewModel.DefaultFilePath.DefaulCustomCFGFilePath = browseDlg.SelectedPath;
                }
            }
        }

        private void Btn_BrowseExportINIFolder_Click(object sender, RoutedEventArgs e)
        {
            if ((ViewModel != null) && (ViewModel.DefaultFilePath != null))
            {
                var saveFileDl = new Microsoft.Win32.SaveFileDialog();
                // The suggested name carries a timestamp with day, abbreviated month, year, then a
                // double underscore and hours, minutes and seconds. Invariant culture keeps the
                // month abbreviation in English whatever the user's locale.
                saveFileDl.FileName = string.Format("DCMlinkEOL_ExcelReport_{0}.xlsx", DateTime.Now.ToString("dd_MMM_yyyy__HH_mm_ss", CultureInfo.InvariantCulture));
                saveFileDl.DefaultExt = ".xlsx";
                saveFileDl.Filter = "Device Information(*.xlsx)|*.xlsx";
                // The full chosen file path, not only its folder, is stored in the export
                // property.
                if ((bool)saveFileDl.ShowDialog())
                    ViewModel.DefaultFilePath.DefaultExportINIFolderPath = saveFileDl.FileName;
            }
        }

        #region Dispose Pattern 
        /// <summary>
        /// Dispose method. Standard dispose implementation.
        /// </summary>
        /// <param name="isDisposable"> set to True indicates invoked by user code otherwise by finalizer code.</param>
        protected override void Dispose(bool isDisposable)
        {
            // The managed cleanup runs only when isDisposable is true; the base call below runs in
            // both cases.
            if (isDisposable)
            {
                // Dispose managed resources.
                if (ViewModel != null)
                {
                    ViewModel.Dispose();
                    // Going through the setter clears DataContext, so later ViewModel reads return
                    // null and the null guards above skip their work.
                    ViewModel = null;
                }

                // Unsubscribing stops OnLoaded from running again if the control is loaded after
                // disposal.
                this.Loaded -= OnLoaded;

                this.Resources.Clear();
            }

            base.Dispose(isDisposable);
        }

        #endregion
    }
}
