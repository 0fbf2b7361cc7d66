/*
 * Lets the user pick a configuration file from a folder tree, narrowed by region and by optional
 * year and confirmation filters, and exposes the chosen file through public properties that the
 * caller reads after the window closes. The constructor reads the region code and default folders
 * from the view model's preferences, checks the matching radio button and loads the tree. It
 * attaches the radio-button handler only after that, so the initial check does not clear and
 * reload. Changing the region, browsing and filtering each replace the window's DataContext with a
 * new item list. Tree selection and expansion read Year, ConfirmationNumber and ItemNumber out of
 * node names by removing localized texts. OK copies the selected grid row out and closes; Cancel,
 * or OK with no row selected, sets ConfigFilePath to an empty string.
 */
using DPI.Configuration;
using DPI.Localization;
using DPI.Network;
using DPI.UI;
using Microsoft.Practices.Composite.Events;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Shapes;
using System.IO;
using System.Windows.Forms;
using PRINENOR.Controls.ViewModels.EOLTestingViewModel;

namespace PRINENOR.Controls.Views
{
    /// <summary>
    /// Interaction logic for ConfigurationFileSelection.xaml
    /// </summary>
    public partial class ConfigurationFileSelection : VAWindowControl
    {
        #region Member Variables

        /// <summary>
        /// Supplies the ResourceProvider used for every label and for parsing node names, and is
        /// handed to each ItemProvider.
        /// </summary>
        private DeviceUI _device;
        /// <summary>
        /// Full, unfiltered tree from the last load; every filter starts from it. A region change
        /// sets it to null, so a filter click before the next load does nothing.
        /// </summary>
        private List<ConfigItem> _configurationItemList;
        /// <summary>
        /// Folder last taken from preferences; Browse opens here, or in the Personal folder when it
        /// is empty. A folder picked through Browse is not written back here, so the next Browse
        /// starts from this value again.
        /// </summary>
        private string _cfgfolderPath;
        /// <summary>
        /// Only its Preference.DefaultFilePathSetting is read, in the constructor and in
        /// RBTN_Checked.
        /// </summary>
        private CFGFileSelectionViewModel _viewModel;

        #endregion

        #region Properties

        /// <summary>
        /// Read by the caller after Close: the Path of the selected grid row on OK, or an empty
        /// string on Cancel or on OK with no row; it stays null if the window closes any other way.
        /// </summary>
        public string ConfigFilePath { get; set; }
        /// <summary>
        /// Name of a year directory with every occurrence of the localized res_Year text removed;
        /// for example, with text "Year_" and node "Year_2021" it becomes "2021". A region change
        /// does not clear it.
        /// </summary>
        public string Year { get; set; }
        /// <summary>
        /// Set from nodes carrying either the res_Confirm or the res_SalesOrderNumber text;
        /// whichever node was selected or expanded last wins.
        /// </summary>
        public string ConfirmationNumber { get; set; }
        /// <summary>
        /// Set from file nodes whose names carry the res_Item or res_LineNumber text.
        /// </summary>
        public string ItemNumber { get; set; }
        /// <summary>
        /// Name of the grid row selected when OK is pressed.
        /// </summary>
        public string PositionNumber { get; set; }

        #endregion



        #region Constructor(s)

        public ConfigurationFileSelection(IDPIContainer unityContainer, IEventAggregator eventAggregator, IResourceProvider resourceProvider, DeviceUI device)
        {
            InitializeComponent();           
            _device = device;

            // The view model is built from the injected services; its preferences decide the
            // initial region button and folder.
            _viewModel = new CFGFileSelectionViewModel(unityContainer, eventAggregator, resourceProvider);

            if (_viewModel != null && _viewModel.Preference != null
                && _viewModel.Preference.DefaultFilePathSetting != null)
            {
                // A region code that matches none of the three values leaves every button
                // unchecked, so ApplyLabels leaves filter visibility as it is and the default path
                // branch below is used.
                if (_viewModel.Preference.DefaultFilePathSetting.ConfigurationRegionCode == (int)CFGFileRegion.Italy)
                {
                    RBTN_Italy.IsChecked = true;
                }
                else if (_viewModel.Preference.DefaultFilePathSetting.ConfigurationRegionCode == (int)CFGFileRegion.ROW)
                {
                    RBTN_ROW.IsChecked = true;
                }
                else if (_viewModel.Preference.DefaultFilePathSetting.ConfigurationRegionCode == (int)CFGFileRegion.Custom)
                {
                    RBTN_Custom.IsChecked = true;
                }

                // Custom with a non-empty custom path loads that path. Otherwise the default path
                // is used with the stored region code, so Custom with an empty custom path still
                // loads DefaulCFGFilePath under the Custom code.
                if (RBTN_Custom.IsChecked.GetValueOrDefault()
                    && !string.IsNullOrEmpty(_viewModel.Preference.DefaultFilePathSetting.DefaulCustomCFGFilePath))
                {
                    _cfgfolderPath = _viewModel.Preference.DefaultFilePathSetting.DefaulCustomCFGFilePath;
                    // If the folder does not exist, _cfgfolderPath keeps the value but no tree is
                    // loaded and the path text stays blank.
                    if (!string.IsNullOrEmpty(_cfgfolderPath)
                        && new DirectoryInfo(_cfgfolderPath).Exists)
                    {
                        PrepareItemSourceForTreeView(_cfgfolderPath, _viewModel.Preference.DefaultFilePathSetting.ConfigurationRegionCode);
                        TxtBlk_FolderPath.Text = _cfgfolderPath;
                    }
                }
                else if (!string.IsNullOrEmpty(_viewModel.Preference.DefaultFilePathSetting.DefaulCFGFilePath))
                {
                    _cfgfolderPath = _viewModel.Preference.DefaultFilePathSetting.DefaulCFGFilePath;
                    if (!string.IsNullOrEmpty(_cfgfolderPath)
                        && new DirectoryInfo(_cfgfolderPath).Exists)
                    {
                        PrepareItemSourceForTreeView(_cfgfolderPath, _viewModel.Preference.DefaultFilePathSetting.ConfigurationRegionCode);
                        TxtBlk_FolderPath.Text = _cfgfolderPath;
                    }
                }
            }
            // Runs even when no folder was loaded, so captions and filter visibility match the
            // button checked above.
            ApplyLabels();

            // Attached only after the IsChecked assignments above; attaching first would run
            // RBTN_Checked during construction, clearing state and loading a second time.
            RBTN_Italy.Checked += RBTN_Checked;
            RBTN_ROW.Checked += RBTN_Checked;
            RBTN_Custom.Checked += RBTN_Checked;
        }

        #endregion


        #region Private Methods

        /// <summary>
        /// Fills every caption from resources and sets filter visibility from the checked region.
        /// Italy and ROW show the filter panel and button and differ only in the confirmation
        /// caption; Custom hides both; with no button checked, visibility is left unchanged.
        /// </summary>
        public void ApplyLabels()
        {
            Lbl_FolderPath.Text = _device.ResourceProvider.GetString("res_FolderPath");
            BtnBrowse.Content = _device.ResourceProvider.GetString("res_Browse");
            DG_Position.Columns[0].Header = _device.ResourceProvider.GetString("res_Position");
            BtnOk.Content = _device.ResourceProvider.GetString("res_OK");
            BtnCancel.Content = _device.ResourceProvider.GetString("res_Cancel");
            Lbl_SelectRegion.Text = _device.ResourceProvider.GetString("res_SelectRegion");
            RBTN_Italy.Content = _device.ResourceProvider.GetString("res_Italy");
            RBTN_ROW.Content = _device.ResourceProvider.GetString("res_RestOfWorld");
            RBTN_Custom.Content = _device.ResourceProvider.GetString("res_Custom");
            TxtBlk_Year.Text = _device.ResourceProvider.GetString("res_Year");

            if (RBTN_Italy.IsChecked.GetValueOrDefault())
            {
                TxtBlk_Confirmation.Text = _device.ResourceProvider.GetString("res_Confirm");
                stk_FilterCondition.Visibility = Visibility.Visible;
                Btn_ApplyFilter.Visibility = Visibility.Visible;
            }
            else if(RBTN_ROW.IsChecked.GetValueOrDefault())
            {
                TxtBlk_Confirmation.Text = _device.ResourceProvider.GetString("res_SalesOrderNumber");
                stk_FilterCondition.Visibility = Visibility.Visible;
                Btn_ApplyFilter.Visibility = Visibility.Visible;
            }
            else if(RBTN_Custom.IsChecked.GetValueOrDefault())
            {
                stk_FilterCondition.Visibility = Visibility.Collapsed;
                Btn_ApplyFilter.Visibility = Visibility.Collapsed;
            }
           
            // The filter button caption is set whatever the region, even when the button is
            // hidden.
            Btn_ApplyFilter.Content = _device.ResourceProvider.GetString("res_ApplyFilter");
        }

        /// <summary>
        /// Loads the tree for a folder and region through a new ItemProvider, keeps the result as
        /// the unfiltered list for later filters, makes it the DataContext and refreshes the
        /// labels.
        /// </summary>
        private void PrepareItemSourceForTreeView(string folderPath, int configurationRegionCode)
        {
            ItemProvider _itemProvider = new ItemProvider(_device);
            _configurationItemList = _itemProvider.GetItems(folderPath, configurationRegionCode);
            this.DataContext = _configurationItemList;
            ApplyLabels();
        }

        /// <summary>
        /// A directory node updates Year or ConfirmationNumber and leaves the grid alone. A file
        /// node loads its Items into the grid and may set ItemNumber. Any other selection, or none,
        /// clears the grid.
        /// </summary>
        private void TreeView_SelectedItemChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            DirectoryItem selectedDirItem = (sender as System.Windows.Controls.TreeView).SelectedItem as DirectoryItem;
            if (selectedDirItem != null)
            {
                // Checked in the order Year, Confirm, SalesOrderNumber, so a name containing more
                // than one text is parsed only by the first match. Contains is case-sensitive, and
                // Replace removes every occurrence.
                if (selectedDirItem.Name.Contains(_device.ResourceProvider.GetString("res_Year")))
                {
                    Year = selectedDirItem.Name.Replace(_device.ResourceProvider.GetString("res_Year"), "");
                }
                else if (selectedDirItem.Name.Contains(_device.ResourceProvider.GetString("res_Confirm")))
                {
                    ConfirmationNumber = selectedDirItem.Name.Replace(_device.ResourceProvider.GetString("res_Confirm"), "");
                }
                else if (selectedDirItem.Name.Contains(_device.ResourceProvider.GetString("res_SalesOrderNumber")))
                {
                    ConfirmationNumber = selectedDirItem.Name.Replace(_device.ResourceProvider.GetString("res_SalesOrderNumber"), "");
                }
            }
            else
            {
                ConfigurationFileItem selectedFileItem = (sender as System.Windows.Controls.TreeView).SelectedItem as ConfigurationFileItem;

                if (selectedFileItem != null)
                {
                    // The grid rows are this file's Items; BtnOK_Click later reads the selected
                    // row as a FileItem.
                    DG_Position.ItemsSource = selectedFileItem.Items;
                    if (selectedFileItem.Name.Contains(_device.ResourceProvider.GetString("res_Item")))
                    {
                        ItemNumber = selectedFileItem.Name.Replace(_device.ResourceProvider.GetString("res_Item"), "");
                    }
                    else if (selectedFileItem.Name.Contains(_device.ResourceProvider.GetString("res_LineNumber")))
                    {
                        ItemNumber = selectedFileItem.Name.Replace(_device.ResourceProvider.GetString("res_LineNumber"), "");
                    }
                }
                else
                {
                    // Clearing the grid drops any row selection, so OK then reports that no valid
                    // file is selected.
                    DG_Position.ItemsSource = null;
                }
               
            }
        }

        /// <summary>
        /// Lets the user load any folder; the tree is reloaded only when the dialog returns OK.
        /// </summary>
        private void BtnBrowse_Click(object sender, RoutedEventArgs e)
        {
            System.Windows.Forms.FolderBrowserDialog _folderBrowserDialog = new FolderBrowserDialog();

            if (string.IsNullOrEmpty(_cfgfolderPath))
            {
                _folderBrowserDialog.SelectedPath = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
            }
            else
            {
                _folderBrowserDialog.SelectedPath = _cfgfolderPath;
            }

            if (_folderBrowserDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {  
                TxtBlk_FolderPath.Text = _folderBrowserDialog.SelectedPath;
                // Stays 0 when no region button is checked.
                int _configurationRegionCode = 0;
                if (RBTN_Italy.IsChecked.GetValueOrDefault())
                {
                    _configurationRegionCode = (int)CFGFileRegion.Italy;
                }
                else if (RBTN_ROW.IsChecked.GetValueOrDefault())
                {
                    _configurationRegionCode = (int)CFGFileRegion.ROW;
                }
                else if (RBTN_Custom.IsChecked.GetValueOrDefault())
                {
                    _configurationRegionCode = (int)CFGFileRegion.Custom;
                }
                // The filter boxes are not cleared here, unlike on a region change, so their text
                // remains for the next filter click.
                PrepareItemSourceForTreeView(_folderBrowserDialog.SelectedPath, _configurationRegionCode);                
            }
            
        }

        /// <summary>
        /// Every filter starts from _configurationItemList, the full tree, so filters never stack.
        /// If no list is loaded, or it is empty, nothing happens. When either box has text, its first element must be a
        /// DirectoryItem root, and its children and grandchildren must all be DirectoryItems;
        /// otherwise the casts throw.
        /// </summary>
        private void Btn_ApplyFilter_Click(object sender, RoutedEventArgs e)
        {
            if (_configurationItemList == null || _configurationItemList.Count == 0)
            {
                return;
            }

            List<ConfigItem> _filteredItemList = new List<ConfigItem>();

            // The grid is emptied because the file it showed may not be part of the filtered tree.
            if (DG_Position != null && DG_Position.ItemsSource != null)
            {
                DG_Position.ItemsSource = null;
            }

            // A new root named from res_Availablefiles; every filtered result is one list holding
            // only this root.
            DirectoryItem overAllFileItem = new DirectoryItem { Name = _device.ResourceProvider.GetString("res_Availablefiles") };

            // With both boxes filled, a year directory is kept only if its name contains the year
            // text and at least one child contains the confirmation text, and only those children
            // are kept. For example, with year "21" and confirmation "45", year node "2021" with
            // children "4512" and "7700" becomes a copy holding only "4512".
            if (!string.IsNullOrEmpty(TxtBx_Year.Text) && !string.IsNullOrEmpty(TxtBx_Confirmation.Text))
            {
                List<DirectoryItem> _directoryItemList = new List<DirectoryItem>();

                foreach (DirectoryItem item in ((DirectoryItem)_configurationItemList[0]).Items)
                {
                    if (item.Name.Contains(TxtBx_Year.Text))
                    {
                        List<ConfigItem> _innerItemsList = new List<ConfigItem>();
                        foreach (DirectoryItem innerItem in item.Items)
                        {
                            if (innerItem.Name.Contains(TxtBx_Confirmation.Text))
                            {                               
                                _innerItemsList.Add(innerItem);
                            }
                        }

                        // A new DirectoryItem holds the matching children, so the stored tree in
                        // _configurationItemList keeps all of its children.
                        if(_innerItemsList.Count > 0)
                        {
                            DirectoryItem _item = new DirectoryItem
                            {
                                Name = item.Name,
                                Items = _innerItemsList
                            };
                            _directoryItemList.Add(_item);
                        }
                    }             
                }

                if(_directoryItemList.Count > 0)
                {                   
                    overAllFileItem.Items.AddRange(_directoryItemList);
                }

                // The root is added even with no matches, so the tree then shows only an empty
                // root.
                _filteredItemList.Add(overAllFileItem);

            }
            else if (!string.IsNullOrEmpty(TxtBx_Year.Text) && string.IsNullOrEmpty(TxtBx_Confirmation.Text))
            {
                // Year only: matching year nodes are added as they are, with all of their
                // children.
                foreach (DirectoryItem item in ((DirectoryItem)_configurationItemList[0]).Items)
                {
                    if (item.Name.Contains(TxtBx_Year.Text))
                    {                  
                        overAllFileItem.Items.Add(item);
                    }
                }

                _filteredItemList.Add(overAllFileItem);
            }
            else if (string.IsNullOrEmpty(TxtBx_Year.Text) && !string.IsNullOrEmpty(TxtBx_Confirmation.Text))
            {
                // Confirmation only: confirmation directories are matched under every year, and
                // years without a match are dropped.
                List<DirectoryItem> _directoryItemList = new List<DirectoryItem>();

                foreach (DirectoryItem item in ((DirectoryItem)_configurationItemList[0]).Items)
                {
                    List<ConfigItem> _innerItemsList = new List<ConfigItem>();

                    foreach (DirectoryItem innerItem in item.Items)
                    {
                        if (innerItem.Name.Contains(TxtBx_Confirmation.Text))
                        {
                            _innerItemsList.Add(innerItem);
                        }
                    }

                    if (_innerItemsList.Count > 0)
                    {
                        DirectoryItem _item = new DirectoryItem
                        {
                            Name = item.Name,
                            Items = _innerItemsList
                        };
                        _directoryItemList.Add(_item);
                    }
                }

                if(_directoryItemList.Count > 0)
                {
                    overAllFileItem.Items.AddRange(_directoryItemList);
                }

                _filteredItemList.Add(overAllFileItem);
            }
            else
            {
                // Both boxes empty: the full stored tree is shown again.
                _filteredItemList = _configurationItemList;
            }

            this.DataContext = _filteredItemList;         
        }

        /// <summary>
        /// OK needs a selected grid row; its Path and Name are copied to the public properties
        /// before Close. Without a row, an error box is shown and the window stays open.
        /// </summary>
        private void BtnOK_Click(object sender, RoutedEventArgs e)
        {
            if (DG_Position.SelectedItem != null)
            {
                ConfigFilePath = (DG_Position.SelectedItem as FileItem).Path;
                PositionNumber = (DG_Position.SelectedItem as FileItem).Name;
                Close();
            }
            else
            {
                ConfigFilePath = string.Empty;                
                VAMessageBox.Show(_device.ResourceProvider, "res_SelectValidFile", "res_ApplicationTitle", MessageIcon.ErrorIcon, true);
            }
        }

        private void BtnCancel_Click(object sender, RoutedEventArgs e)
        {
            // Marks the result as empty before closing, so the caller sees no file chosen.
            ConfigFilePath = string.Empty;
            Close();            
        }

        /// <summary>
        /// Runs for the button that becomes checked. It clears the path text, tree, stored list and
        /// both filter boxes, then reloads from the preferences. Captions and filter visibility are
        /// refreshed only through PrepareItemSourceForTreeView, so they change only when a folder
        /// loads.
        /// </summary>
        private void RBTN_Checked(object sender, RoutedEventArgs e)
        {
            TxtBlk_FolderPath.Text = string.Empty;
            this.DataContext = null;
            _configurationItemList = null;
            TxtBx_Year.Text = string.Empty;
            TxtBx_Confirmation.Text = string.Empty;

            if(_viewModel != null && _viewModel.Preference != null 
                && _viewModel.Preference.DefaultFilePathSetting != null)
            {
                // Custom loads only the custom path. Unlike the constructor, it does not fall back
                // to the default path, so an empty custom path leaves the tree empty.
                if (RBTN_Custom.IsChecked.GetValueOrDefault()
                    && !string.IsNullOrEmpty(_viewModel.Preference.DefaultFilePathSetting.DefaulCustomCFGFilePath))
                {
                    _cfgfolderPath = _viewModel.Preference.DefaultFilePathSetting.DefaulCustomCFGFilePath;
                    if (!string.IsNullOrEmpty(_cfgfolderPath)
                        && new DirectoryInfo(_cfgfolderPath).Exists)
                    {
                        PrepareItemSourceForTreeView(_cfgfolderPath, (int)CFGFileRegion.Custom);
                        TxtBlk_FolderPath.Text = _cfgfolderPath;
                    }
                }
                else if ((RBTN_Italy.IsChecked.GetValueOrDefault() 
                    || RBTN_ROW.IsChecked.GetValueOrDefault())
                    && !string.IsNullOrEmpty(_viewModel.Preference.DefaultFilePathSetting.DefaulCFGFilePath))
                {
                    _cfgfolderPath = _viewModel.Preference.DefaultFilePathSetting.DefaulCFGFilePath;
                    // The code starts at 0 and is set only for ROW, so Italy passes 0 to the item
                    // provider.
                    int _configurationRegionCode = 0;
                    if(RBTN_ROW.IsChecked.GetValueOrDefault())
                    {
                        _configurationRegionCode = (int)CFGFileRegion.ROW;
                    }
                    if (!string.IsNullOrEmpty(_cfgfolderPath)
                        && new DirectoryInfo(_cfgfolderPath).Exists)
                    {
                        PrepareItemSourceForTreeView(_cfgfolderPath, _configurationRegionCode);
                        TxtBlk_FolderPath.Text = _cfgfolderPath;
                    }
                }
            }          
        }

        /// <summary>
        /// Repeats the directory branch of TreeView_SelectedItemChanged, so expanding a node
        /// records Year or ConfirmationNumber without selecting it. The header is taken from
        /// e.OriginalSource, the item that was actually expanded.
        /// </summary>
        private void TreeViewItem_Expanded(object sender, RoutedEventArgs e)
        {
            DirectoryItem selectedDirItem = (e.OriginalSource as TreeViewItem).Header as DirectoryItem;
            if (selectedDirItem != null)
            {
                if (selectedDirItem.Name.Contains(_device.ResourceProvider.GetString("res_Year")))
                {
                    Year = selectedDirItem.Name.Replace(_device.ResourceProvider.GetString("res_Year"), string.Empty);
                }
                else if (selectedDirItem.Name.Contains(_device.ResourceProvider.GetString("res_Confirm")))
                {
                    ConfirmationNumber = selectedDirItem.Name.Replace(_device.ResourceProvider.GetString("res_Confirm"), string.Empty);
                }
                else if (selectedDirItem.Name.Contains(_device.ResourceProvider.GetString("res_SalesOrderNumber")))
                {
                    ConfirmationNumber = selectedDirItem.Name.Replace(_device.ResourceProvider.GetString("res_SalesOrderNumber"), string.Empty);
                }               
            }
        }

        #endregion
    }
}
