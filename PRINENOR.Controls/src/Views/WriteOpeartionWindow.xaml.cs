/*
 * Shows the objects passed in, grouped by their GroupName, in a data grid with localized headers
 * and a close button.
 */
using System.Collections.Generic;
using System.Windows;
using PRINENOR.Controls.ViewModels.EOLTestingViewModel;

namespace PRINENOR.Controls.Views
{
  /// <summary>
  /// Represent the EOL testing write operation window.
  /// </summary>
  public partial class WriteOpeartionWindow
  {
    #region PRIVATE_VARIABLE
    /// <summary>
    /// Represent the ui device implementation.
    /// </summary>
    private readonly DeviceUI _deviceUI;
    #endregion PRIVATE_VARIABLE

    #region CONSTRUCTORS

    public WriteOpeartionWindow(DeviceUI deviceUI, List<ObjectInfo> writeFailObjectList, string title)
    {
      InitializeComponent();
      // The first window in the application's window collection becomes the owner.
      Owner = Application.Current.Windows[0];
      _deviceUI = deviceUI;
      Title = title;
      ApplyLabel();

      // The default view is shared by every binding to this same list, so the grouping added here
      // appears wherever the list is bound through its default view.
      var cvs = System.Windows.Data.CollectionViewSource.GetDefaultView(writeFailObjectList);
      cvs.GroupDescriptions.Add(new System.Windows.Data.PropertyGroupDescription("GroupName"));

      this.WriteObjectList_DataGrid.ItemsSource = cvs;
    }

    #endregion CONSTRUCTORS

    #region PRIVATE_METHOD

    /// <summary>
    /// Used to apply labels.
    /// </summary>
    private void ApplyLabel()
    {
      // Columns are addressed by position, so the grid needs at least three columns, in ID, name,
      // status order.
      this.WriteObjectList_DataGrid.Columns[0].Header = _deviceUI.ResourceProvider.GetString("res_ID");
      this.WriteObjectList_DataGrid.Columns[1].Header = _deviceUI.ResourceProvider.GetString("res_Name");
      this.WriteObjectList_DataGrid.Columns[2].Header = _deviceUI.ResourceProvider.GetString("res_Status");
      this.btnClose.Content = _deviceUI.ResourceProvider.GetString("res_Close");
    }

    private void btnClose_Click(object sender, RoutedEventArgs e)
    {
      Close();
    }
    #endregion
  }
}
