/*
 * Shows a window where the user picks an actuator variant from a combo box, sees a matching image,
 * and sends the chosen index to the device through the view model. The constructor creates the
 * view model, binds it as DataContext, subscribes to its Close event, then fills the combo items
 * and labels from the resource provider. On Loaded, two device items are read: the current variant
 * sets the combo selection and image, and the permissions value is compared with the connection's
 * USER_LEVEL to decide whether Send stays enabled. Combo item order, image cases and the index
 * sent must all agree on positions 0 to 4.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Windows;
using DPI;
using DPI.Common;
using DPI.Data;
using Microsoft.Practices.Composite.Events;
using System.Reflection;
using DPI.UI;
using PRINENOR.Controls.ViewModels.RTSActuatorType;

namespace PRINENOR.Controls.Views.RTSActuatorType
{
    /// <summary>
    /// Interaction logic for RTSActuatorTypeView.xaml
    /// </summary>
    public partial class RTSActuatorTypeView : VAWindowControl
    {
        #region Fields
        /// <summary>
        /// Device read on Loaded for the variant and permissions, and the source of the USER_LEVEL
        /// connection property.
        /// </summary>
        private DeviceUI _Device;
        /// <summary>
        /// Set to null in Dispose, which is why the handlers check it before use.
        /// </summary>
        private RTSActuatorTypeViewModel _ViewModel;
        #endregion Fields

        #region Constructor & Initialization
        /// <summary>
        /// Parameterized Constructor of RTSActuatorType class
        /// </summary>
        /// <param name="unityContainer"></param>
        /// <param name="eventAggregator"></param>
        /// <param name="device"></param>
        public RTSActuatorTypeView
            (
              IDPIContainer unityContainer
            , IEventAggregator eventAggregator
            , DeviceUI device
            )
        {
            // Must run first so the named elements exist before the labels and combo items are
            // assigned.
            this.InitializeComponent();
            this._Device = device;
            this._ViewModel = new RTSActuatorTypeViewModel(unityContainer, eventAggregator, device);

            // On this path the window keeps no DataContext, combo items or localized labels.
            if (this._ViewModel == null)
            {
                string className = MethodBase.GetCurrentMethod().DeclaringType.Name;
                string methodName = MethodBase.GetCurrentMethod().Name;
                string fullMethodName = Assembly.GetExecutingAssembly().GetName().Name + "." + className + "." + methodName;

                DPI.Log.Error(System.Threading.Thread.CurrentThread.ManagedThreadId, fullMethodName, "RTSActuatorTypeViewModel::Constructor : Failed to fetch Business Logic.");
                return;
            }

            this.DataContext = this._ViewModel;
            // Lets the view model close this window; Dispose removes the same handler.
            this._ViewModel.Close += new BaseViewModel.OnClosedDelegate(OnClose);
            AddComboBoxItems();
            ApplyLabels();
        }

        private void ApplyLabels()
        {
            // When no resource provider is available, the controls keep whatever text the markup
            // gives them.
            if (_ViewModel != null && _ViewModel.ResourceProvider != null)
            {
                TxtBlk_ActuatorType.Text = _ViewModel.ResourceProvider.GetString("res_SelectActuatorVariant");
                this.Title = _ViewModel.ResourceProvider.GetString("res_FactoryActuatorVariant");
                btnClose.Content = _ViewModel.ResourceProvider.GetString("res_Close");
                btnHelp.Content = _ViewModel.ResourceProvider.GetString("res_Help");
                Btn_SendCommand.Content = _ViewModel.ResourceProvider.GetString("res_Send");
            }
        }
        #endregion Constructor & Initialization

        #region Dispose Method
        /// <summary>
        ///Method that removes all the resources and destructor for this class
        /// </summary>
        /// <param name="isDisposable"></param>
        protected override void Dispose(Boolean isDisposable)
        {
            if (isDisposable)
            {
                if (this._ViewModel != null)
                {
                    // A new delegate instance removes the earlier subscription because delegate
                    // equality compares target and method.
                    this._ViewModel.Close -= new BaseViewModel.OnClosedDelegate(OnClose);
                    this._ViewModel.Dispose();
                    this._ViewModel = null;
                }
                this.Resources.Clear();
            }

            // The base dispose runs whether or not managed cleanup happened above.
            base.Dispose(isDisposable);
        }
        #endregion Dispose Method

        private void OnClose()
        {
            this.Close();
        }
        /// <summary>
        /// List position is the variant index: 0 multiturn, 1 quarterturn, 2 linear for compact, 3
        /// and 4 for fail-safe, matching SetActuatorImage and the index passed to SendCommand.
        /// Unlike ApplyLabels, this reads ResourceProvider without a null check.
        /// </summary>
        private void AddComboBoxItems()
        {
            List<String> compboItems = new List<string>();
            compboItems.Add(_ViewModel.ResourceProvider.GetString("res_CompactMultiturn"));
            compboItems.Add(_ViewModel.ResourceProvider.GetString("res_CompactQuarterturn"));
            compboItems.Add(_ViewModel.ResourceProvider.GetString("res_CompactLinear"));
            compboItems.Add(_ViewModel.ResourceProvider.GetString("res_FailSafeQuarterturn"));
            compboItems.Add(_ViewModel.ResourceProvider.GetString("res_FailSafeLinear"));
            Cmb_Options.ItemsSource = compboItems;
        }
        /// <summary>
        /// Maps a variant index to a packed image resource; any other value, such as -1 when
        /// nothing is selected, leaves the current image unchanged.
        /// </summary>
        public void SetActuatorImage(int selectedActuatorType)
        {
            switch (selectedActuatorType)
            {
                case 0:
                    actuatorTypeImg.Source = new System.Windows.Media.Imaging.BitmapImage(new Uri("/VA.Controls;component/Images/Compact_Multiturn.png", UriKind.Relative));
                    break;
                case 1:
                    actuatorTypeImg.Source = new System.Windows.Media.Imaging.BitmapImage(new Uri("/VA.Controls;component/Images/Compact_Quarterturn.png", UriKind.Relative));
                    break;
                case 2:
                    actuatorTypeImg.Source = new System.Windows.Media.Imaging.BitmapImage(new Uri("/VA.Controls;component/Images/Compact_Linear.png", UriKind.Relative));
                    break;
                case 3:
                    actuatorTypeImg.Source = new System.Windows.Media.Imaging.BitmapImage(new Uri("/VA.Controls;component/Images/FailSafe_Quarterturn.png", UriKind.Relative));
                    break;
                case 4:
                    actuatorTypeImg.Source = new System.Windows.Media.Imaging.BitmapImage(new Uri("/VA.Controls;component/Images/FailSafe_Linear.png", UriKind.Relative));
                    break;
            }
        }
        /// <summary>
        /// Keeps the image in step with the user's choice; exceptions are logged and not rethrown.
        /// </summary>
        private void Cmb_Options_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            try
            {
                System.Windows.Controls.ComboBox comboBox = (sender as System.Windows.Controls.ComboBox);
                if (comboBox != null)
                {
                    SetActuatorImage(comboBox.SelectedIndex);
                }
            }
            catch (Exception exception)
            {
                DPI.Log.ErrorException(System.Threading.Thread.CurrentThread.ManagedThreadId, Assembly.GetExecutingAssembly().GetName().Name + "." + MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, "Exception raised while selecting actuator type", exception);

            }
        }

        private void Btn_SendCommand_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (_ViewModel != null)
                {
                    // Sends the raw SelectedIndex, which is -1 when no item is selected.
                    _ViewModel.SendCommand(Cmb_Options.SelectedIndex);
                }

            }
            catch (Exception exception)
            {
                DPI.Log.ErrorException(System.Threading.Thread.CurrentThread.ManagedThreadId, Assembly.GetExecutingAssembly().GetName().Name + "." + MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, "Exception raised while sending command to device", exception);

            }
        }

        private void VAWindowControl_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                // Read fills these through its out parameters, so the new instances are only
                // initial values.
                ItemValueResultCollection actuatorTypeValue = new ItemValueResultCollection();
                DiagnosticInfoCollection diagInfo = new DiagnosticInfoCollection();
                ItemCollection virtualItems = new ItemCollection();
                virtualItems.Add(new Item("VA_ActuatorVariantPermissions"));
                virtualItems.Add(new Item("VA_ActuatorVariant"));

                
                // Both items are read in one call; if the status is not good, the combo, image and
                // button keep their current state.
                if (StatusCode.IsGood(_Device.Read(new OperationContext(), virtualItems, out actuatorTypeValue, out diagInfo)))
                {
                    if (actuatorTypeValue != null)
                    {
                        foreach (var itemValue in actuatorTypeValue)
                        {
                            if (itemValue.Name.Equals("VA_ActuatorVariant"))
                            {
                                if (Cmb_Options != null)
                                    Cmb_Options.SelectedIndex = Convert.ToInt16(itemValue.Value);
                                SetActuatorImage(Convert.ToInt16(itemValue.Value));
                            }

                            else if (itemValue.Name.Equals("VA_ActuatorVariantPermissions"))
                            {
                                if (_Device != null && _Device.DataSource != null && _Device.DataSource.ConnectionProperties != null && _Device.DataSource.ConnectionProperties.ContainsKey("USER_LEVEL"))
                                {
                                    // Int32.Parse throws on a non-numeric level, which the outer
                                    // catch logs.
                                    int userLevel = Int32.Parse(_Device.DataSource.ConnectionProperties["USER_LEVEL"]);
                                    // Only the low three bits hold the required level; e.g. 0x0B &
                                    // 0x07 = 3, so with USER_LEVEL 2 the Send button is disabled.
                                    // Nothing here re-enables it.
                                    int privilege = Convert.ToUInt16(itemValue.Value) & 0x07;

                                    if (privilege > userLevel)
                                        Btn_SendCommand.IsEnabled = false;
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception exception)
            {
                // Read failures are logged and the window stays open with its defaults.
                DPI.Log.ErrorException(System.Threading.Thread.CurrentThread.ManagedThreadId, Assembly.GetExecutingAssembly().GetName().Name + "." + MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, "Exception occurred while reading actuator type", exception);
            }
        }
    }
}
