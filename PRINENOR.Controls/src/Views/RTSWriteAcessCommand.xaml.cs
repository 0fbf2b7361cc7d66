/*
 * A WPF window for viewing and changing write-access permissions on a device, laid out according
 * to one of three view names: "CommandsPermissions", "ParametersFunctionPermissions" or
 * "ParameterCategoryPermissions". The constructor parses the user level from the device's
 * connection properties and builds the view model from it. It then, in order, sets the localized
 * labels and shows the matching grid, binds the view model's permission list to that grid, and
 * sets the header height. Reload and Write pass the stored view name to the view model and rebind
 * the grid. The Write button is enabled only while some item has IsWriteToActuator set; the view
 * model's Close event closes the window, and Dispose unhooks it.
 */
using DPI.UI;
using Microsoft.Practices.Composite.Events;
using Microsoft.Practices.Composite.Presentation.Events;
using System;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using PRINENOR.Controls.ViewModels;

namespace PRINENOR.Controls.Views
{
    /// <summary>
    /// Interaction logic for RTSWriteAcessCommand.
    /// </summary>
    public partial class RTSWriteAcessCommand : VAWindowControl
    {
        /// <summary>
        /// Instance of the Device.
        /// </summary>
        private DeviceUI _Device;

        /// <summary>
        /// ViewModel of the RTSWriteAcess.
        /// </summary>
        public RTSWriteAccessViewModel ViewModel { get; set; }

        /// <summary>
        /// Instance of the currentUserLevel.
        /// </summary>
        private int _CurrentUserLevel;

        /// <summary>
        /// Instance of the ViewName.
        /// </summary>
        private string _ViewName = string.Empty;

        /// <summary>
        /// Holds the Parameter group name.
        /// </summary>
        private const string PARAMETERGROUPNAME = "ParameterGroupName";

        /// <summary>
        /// Initializes a new instance of the <see cref="RTSWriteAcessCommand" /> class.
        /// </summary>
        /// <param name="unityContainer">The instance of DPIContainer.</param>
        /// <param name="eventAggregator">The instance of IEventAggregator.</param>
        /// <param name="device">Instance of the Device.</param>
        /// <param name="ViewName">Instance of the ViewName.</param>
        public RTSWriteAcessCommand(DPI.UI.IDPIContainer unityContainer, IEventAggregator eventAggregator, DeviceUI device, string ViewName)
            : base()
        {
            InitializeComponent();
            this._Device = device;

            // Int32.Parse throws if the USER_LEVEL value is null or not numeric, so construction
            // fails before any view model exists.
            this._CurrentUserLevel = Int32.Parse(_Device.DataSource.ConnectionProperties["USER_LEVEL"]);
            // The parsed level and the view name are both passed in, and the view model decides
            // what data to load from them.
            this.ViewModel = new RTSWriteAccessViewModel(unityContainer, eventAggregator, device, ViewName, _CurrentUserLevel);
            DPI.Log.Info(System.Reflection.MethodInfo.GetCurrentMethod().DeclaringType.Name + ". Your preferred user level is: '" + _CurrentUserLevel.ToString() + "'");

            if (this.ViewModel == null)
            {
                DPI.Log.Error(System.Threading.Thread.CurrentThread.ManagedThreadId, System.Reflection.Assembly.GetExecutingAssembly().GetName().Name + "." + System.Reflection.MethodInfo.GetCurrentMethod().DeclaringType.Name + "." + System.Reflection.MethodInfo.GetCurrentMethod().Name, "BusInformation::Constructor : Failed to fetch Business Logic.");
                return;
            }

            // Setting the IsPermissionChanged flag to false.
            this.ViewModel.IsPermissionChanged = false;
            // XAML bindings resolve against the view model, but the two grouped grids later get
            // their own DataContext in AddItemsSourceToDataGrid.
            this.DataContext = this.ViewModel;
            // This subscription is removed in Dispose, so the view model stops holding a delegate
            // that references this window.
            this.ViewModel.Close += OnClose;
            ShowInTaskbar = false;

            // Setting the View type to decide, if data grids need to be loaded.
            this._ViewName = ViewName;

            // Displaying the Current user level.
            TxtBlk_UserLevelValue.Text = Convert.ToString(_CurrentUserLevel);

            // Applying the Label and Grid Visibility.
            ApplyLabelAndGridVisibility(ViewName);

            // Adding the ItemsSource to the data grid.
            AddItemsSourceToDataGrid(ViewName);

            // Resizing the Main Grids.
            ResizeMainGrid(ViewName);

            // Setting the Help Parameters.
            btnHelp.CommandParameter = ViewName + "Help";
        }
        /// <summary>
        /// Overloaded version of the dispose of Base Window. Unsubscribes the Events and clears the memory.
        /// </summary>
        /// <param name="isDisposable">true if disposable else false.</param>
        protected override void Dispose(bool isDisposable)
        {
            // Managed cleanup happens only when isDisposable is true; base.Dispose runs in both
            // cases.
            if (isDisposable == true)
            {
                if (ViewModel != null)
                {
                    // The handler is detached before disposing, so a Close raised during or after
                    // view model disposal can no longer reach this window.
                    this.ViewModel.Close -= OnClose;
                    this.ViewModel.Dispose();
                    // After this, the Closing, Reload and Write handlers see a null ViewModel and
                    // do nothing beyond their failure or skip paths.
                    this.ViewModel = null;
                }

                this.Resources.Clear();
            }

            base.Dispose(isDisposable);
        }

        #region Methods

        /// <summary>
        /// Apply Label Text and Grid Visibility.
        /// </summary>
        /// <param name="viewName">Instance of the viewName.</param>
        public void ApplyLabelAndGridVisibility(string viewName)
        {
            // These button and user-level labels are set for every view name, before the switch.
            TxtBlk_UserLevel.Text = ViewModel.ResourceProvider.GetString("res_CurrentUserLevelColon");
            btnReload.Content = ViewModel.ResourceProvider.GetString("res_Reload");
            btnWrite.Content = ViewModel.ResourceProvider.GetString("res_Write");
            btnClose.Content = ViewModel.ResourceProvider.GetString("res_Close");
            btnHelp.Content = ViewModel.ResourceProvider.GetString("res_Help");

            // Any other view name gets only the common labels above: no grid is made visible here,
            // and the title stays unchanged.
            switch (viewName)
            {
                case "CommandsPermissions":
                    {
                        this.CommandsPermissions_Grid.Visibility = Visibility.Visible;
                            this.Title = ViewModel.ResourceProvider.GetString("res_CommandsPermissionsTitle");
                            this.Lbl_ChangeWriteAccess.Content = ViewModel.ResourceProvider.GetString("res_WriteAccess");
                            // The column indexes must match the column order declared in XAML.
                            // Reordering or removing columns there shifts these headers, and an
                            // index past the column count throws ArgumentOutOfRangeException.
                            this.CommandsPermissions_DataGrid.Columns[0].Header = ViewModel.ResourceProvider.GetString("res_CommandName");
                            this.CommandsPermissions_DataGrid.Columns[1].Header = ViewModel.ResourceProvider.GetString("res_CurrentWriteAccess");
                            this.CommandsPermissions_DataGrid.Columns[2].Header = ViewModel.ResourceProvider.GetString("res_ChangeWriteAccessTo");
                            this.CommandsPermissions_DataGrid.Columns[3].Header = ViewModel.ResourceProvider.GetString("res_Select");
                        break;
                    }
                case "ParametersFunctionPermissions":
                    {
                            this.Title = ViewModel.ResourceProvider.GetString("res_ParametersFunctionPermissionsTitle");
                            this.ParmFunctPermissions_Grid.Visibility = Visibility.Visible;
                            this.Lbl_Visibility.Content = ViewModel.ResourceProvider.GetString("res_Visibility");
                            this.Lbl_WriteAccess.Content = ViewModel.ResourceProvider.GetString("res_WriteAccess");
                            this.ParmFunctPermissions_DataGrid.Columns[0].Header = ViewModel.ResourceProvider.GetString("res_ParametersName");
                            this.ParmFunctPermissions_DataGrid.Columns[1].Header = ViewModel.ResourceProvider.GetString("res_CurrentWriteAccess");
                            this.ParmFunctPermissions_DataGrid.Columns[2].Header = ViewModel.ResourceProvider.GetString("res_ChangeWriteAccessTo");
                            this.ParmFunctPermissions_DataGrid.Columns[3].Header = ViewModel.ResourceProvider.GetString("res_SetBySmartCode");
                            // Columns 4 and 5 reuse the same two resource strings as columns 1 and
                            // 2, so the grid shows two pairs of current/change headers.
                            this.ParmFunctPermissions_DataGrid.Columns[4].Header = ViewModel.ResourceProvider.GetString("res_CurrentWriteAccess");
                            this.ParmFunctPermissions_DataGrid.Columns[5].Header = ViewModel.ResourceProvider.GetString("res_ChangeWriteAccessTo");
                            this.ParmFunctPermissions_DataGrid.Columns[6].Header = ViewModel.ResourceProvider.GetString("res_Select");
                            break;
                    }
                case "ParameterCategoryPermissions":
                    {
                            this.ParmCategoryPermissions_Grid.Visibility = Visibility.Visible;
                            this.Title = ViewModel.ResourceProvider.GetString("res_ParameterCategoryPermissionsTitle");
                            this.Lbl_CatVisibility.Content = ViewModel.ResourceProvider.GetString("res_VisibilityCategory");
                            this.Lbl_ParamVisibility.Content = ViewModel.ResourceProvider.GetString("res_VisibilityParameters");
                            this.ParmCategoryPermissions_DataGrid.Columns[0].Header = ViewModel.ResourceProvider.GetString("res_CategoryName");
                            this.ParmCategoryPermissions_DataGrid.Columns[1].Header = ViewModel.ResourceProvider.GetString("res_CategoryNumber");
                            this.ParmCategoryPermissions_DataGrid.Columns[2].Header = ViewModel.ResourceProvider.GetString("res_CurrentWriteAccess");
                            this.ParmCategoryPermissions_DataGrid.Columns[3].Header = ViewModel.ResourceProvider.GetString("res_ChangeWriteAccessTo");
                            // As in the parameters view, columns 4 and 5 repeat the headers of
                            // columns 2 and 3.
                            this.ParmCategoryPermissions_DataGrid.Columns[4].Header = ViewModel.ResourceProvider.GetString("res_CurrentWriteAccess");
                            this.ParmCategoryPermissions_DataGrid.Columns[5].Header = ViewModel.ResourceProvider.GetString("res_ChangeWriteAccessTo");
                            this.ParmCategoryPermissions_DataGrid.Columns[6].Header = ViewModel.ResourceProvider.GetString("res_ActivatedBy");
                            this.ParmCategoryPermissions_DataGrid.Columns[7].Header = ViewModel.ResourceProvider.GetString("res_Select");
                            break;
                    }
            }
        }

        /// <summary>
        /// Adding the ItemsSource to the data grid.
        /// </summary>
        /// <param name="viewName">Instance of the view name.</param>
        private void AddItemsSourceToDataGrid(string viewName)
        {
            // With a null view model or a null or empty list, no grid is bound and the Write
            // button keeps its previous enabled state; only the failure message is shown.
            if (ViewModel != null && ViewModel.ParameterPermissionList != null && ViewModel.ParameterPermissionList.Count > 0)
            {
                switch (viewName)
                {
                    case "CommandsPermissions":
                        // Commands are bound directly through ItemsSource, ordered by Label with
                        // the default string comparer and not grouped. OrderBy is deferred, so the
                        // list is enumerated when the grid reads it.
                        CommandsPermissions_DataGrid.ItemsSource = ViewModel.ParameterPermissionList.OrderBy(Parm => Parm.Label);
                        break;
                    case "ParameterCategoryPermissions":
                        {
                            // Each call passes a new OrderBy result to GetDefaultView, which
                            // returns a fresh view. The grouping added next therefore never
                            // accumulates across reloads.
                            ICollectionView ParmCatPermiView = CollectionViewSource.GetDefaultView(ViewModel.ParameterPermissionList.OrderBy(Parm => Parm.MenuCategory, new AlphanumComparatorFast()));
                            ParmCatPermiView.GroupDescriptions.Add(new PropertyGroupDescription("MenuCategory"));
                            // The view goes to the grid's DataContext rather than ItemsSource, so
                            // the rows appear only through the grid's own XAML binding against
                            // that context.
                            ParmCategoryPermissions_DataGrid.DataContext = ParmCatPermiView;
                            break;
                        }
                    case "ParametersFunctionPermissions":
                        {
                            ICollectionView ParmAndFunctPermiView = CollectionViewSource.GetDefaultView(ViewModel.ParameterPermissionList.OrderBy(Parm => Parm.Label, new AlphanumComparatorFast()));
                            // The group key is the property named by PARAMETERGROUPNAME; that
                            // property must exist on the list items, or grouping cannot resolve
                            // it.
                            ParmAndFunctPermiView.GroupDescriptions.Add(new PropertyGroupDescription(PARAMETERGROUPNAME));
                            ParmFunctPermissions_DataGrid.DataContext = ParmAndFunctPermiView;
                            break;
                        }
                }

                // This is the same test as in the checkbox handlers. It is repeated here so the
                // Write button reflects the freshly bound data after each load or reload.
                if (ViewModel.ParameterPermissionList.Where(item => item.IsWriteToActuator == true).Count() > 0)
                {
                    btnWrite.IsEnabled = true;
                }
                else
                {
                    btnWrite.IsEnabled = false;
                }
            }
            else
            {
                // The failure message uses the device's resource provider rather than the view
                // model's. It is also reached when ViewModel is null.
                VAMessageBox.Show(_Device.ResourceProvider, _Device.ResourceProvider.GetString("res_FailedToReadData"), "res_ApplicationTitle", MessageIcon.ErrorIcon, true);
            }
        }

        /// <summary>
        /// Resizing the Main Grids.
        /// </summary>
        /// <param name="ViewName">Instance of the ViewName.</param>
        private void ResizeMainGrid(string ViewName)
        {
            // All three known views set the same height of 620; any other name leaves the height
            // unchanged.
            switch (ViewName)
            {
                case "CommandsPermissions":
                    this.Grd_Header.Height = 620;
                    break;

                case "ParameterCategoryPermissions":
                    this.Grd_Header.Height = 620;
                    break;

                case "ParametersFunctionPermissions":
                    this.Grd_Header.Height = 620;
                    break;
            }
        }

        #endregion

        #region Events

        /// <summary>
        /// On close of the Window.
        /// </summary>
        private void OnClose()
        {
            // Closing here raises the window's Closing event, so the permission-changed reminder
            // in VAWindowControl_Closing can still appear.
            this.Close();
        }

        /// <summary>
        /// Event which triggers on closing of the Window.
        /// </summary>
        /// <param name="sender">The event sender.</param>
        /// <param name="e">An instance of cancel event.</param>
        private void VAWindowControl_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // The reminder is only informational and never cancels the close. IsPermissionChanged
            // was reset to false in the constructor, so the reminder appears only after the view
            // model sets it during this window's lifetime.
            if (ViewModel != null && ViewModel.IsPermissionChanged)
            {
                VAMessageBox.Show(_Device.ResourceProvider, _Device.ResourceProvider.GetString("res_PermissionChangedRescanMessage"), "res_ApplicationTitle", MessageIcon.InformationIcon, true);
            }
        }

        /// <summary>
        /// Suppresses the Escape and Alt+F4 key presses.
        /// </summary>
        /// <param name="sender">The event sender</param>
        /// <param name="e">An instance of the key event args</param>
        public override void WindowKeyDown(object sender, KeyEventArgs e)
        {
            // Alt+F4 arrives as Key.System with F4 in SystemKey, so both fields are checked.
            // Because base.WindowKeyDown is never called, any base key handling is skipped for
            // every key, not just these two.
            if (e.Key == Key.Escape || (e.Key == Key.System && e.SystemKey == Key.F4))
            {
                e.Handled = true;
            }
        }

        /// <summary>
        /// Reloading the View.
        /// </summary>
        /// <param name="sender">The event sender.</param>
        /// <param name="e">The Events Argument.</param>
        private void btnReload_Click(object sender, RoutedEventArgs e)
        {
            if (ViewModel != null)
            {
                // The data is loaded before rebinding; reversing the order would bind the grid to
                // the list as it was before the reload.
                ViewModel.LoadDataFromDevice(_ViewName);
                AddItemsSourceToDataGrid(_ViewName);
            }
        }

        /// <summary>
        /// Write to the Device.
        /// </summary>
        /// <param name="sender">The event sender.</param>
        /// <param name="e">The Events Argument.</param>
        private void btnWrite_Click(object sender, RoutedEventArgs e)
        {
            // The && short-circuits, so WriteDataToActuator runs only with a live view model. A
            // null view model and a failed write both lead to the same failure message.
            if (ViewModel != null && ViewModel.WriteDataToActuator(_ViewName))
            {
                // Answering Yes reloads from the device and rebinds the grid. Answering No leaves
                // the grid showing the values as they were before the write.
                if (VAMessageBox.Show_YesNo(_Device.ResourceProvider, _Device.ResourceProvider.GetString("res_WriteToDeviceSucessful"), "res_ApplicationTitle", MessageIcon.InformationIcon, true) == MessageBoxResult.Yes)
                {
                    ViewModel.LoadDataFromDevice(_ViewName);
                    AddItemsSourceToDataGrid(_ViewName);
                }
            }
            else
            {
                VAMessageBox.Show(_Device.ResourceProvider, _Device.ResourceProvider.GetString("res_FailedToWriteData"), "res_ApplicationTitle", MessageIcon.ErrorIcon, true);
            }
        }

        /// <summary>
        /// Enabling Write Button in case of Check Box Checked.
        /// </summary>
        /// <param name="sender">The event sender.</param>
        /// <param name="e">The Events Argument.</param>
        private void CheckBox_Checked(object sender, RoutedEventArgs e)
        {
            // This reads IsWriteToActuator from the items, so the result depends on the checkbox
            // binding having already stored its new value when the event fires. Unlike the other
            // handlers, ViewModel itself is not null-checked.
            if (ViewModel.ParameterPermissionList != null)
            {
                if (ViewModel.ParameterPermissionList.Where(item => item.IsWriteToActuator == true).Count() > 0)
                {
                    btnWrite.IsEnabled = true;
                }
                else
                {
                    btnWrite.IsEnabled = false;
                }
            }
        }

        /// <summary>
        /// Enabling Write Button in case of Check Box Unchecked.
        /// </summary>
        /// <param name="sender">The event sender.</param>
        /// <param name="e">The Events Argument.</param>
        private void CheckBox_Unchecked(object sender, RoutedEventArgs e)
        {
            // This mirrors CheckBox_Checked, so unchecking the last flagged item disables Write
            // again. For example, with two items flagged, unchecking one keeps the count at 1 and
            // Write stays enabled.
            if (ViewModel.ParameterPermissionList != null)
            {
                if (ViewModel.ParameterPermissionList.Where(item => item.IsWriteToActuator == true).Count() > 0)
                {
                    btnWrite.IsEnabled = true;
                }
                else
                {
                    btnWrite.IsEnabled = false;
                }
            }
        }
        #endregion
    }
}
