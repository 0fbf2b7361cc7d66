/*
 * Valve tab page that, once loaded, labels its controls for the view model's protocol and fills
 * the actuator model combo with the enum members allowed for that protocol. Each list entry pairs
 * a member's name with its Description attribute text. Choosing an entry copies that text into the
 * view model's DeviceRevisionNumber, resets the actuator type choice, and shows or hides the type
 * and serial controls by model name. All of this depends on DataContext holding a
 * TagNewModifyViewModel when Loaded fires.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;

using VA.Core.UserSecurity.ViewModels;
using VA.Database;


namespace PRINENOR.Controls.Views
{
    /// <summary>
    /// Interaction logic for ValveView.xaml
    /// </summary>
    public partial class ValveView : VATabItemControl
    {
        /// <summary>
        /// Gets or sets the value of view model.
        /// </summary>
        /// <returns>
        /// A reference to the <see cref="VA.Controls.ViewModels.TagNewModifyViewModel"/>.
        /// </returns>
        public ViewModels.TagNewModifyViewModel ViewModel { get { return DataContext as ViewModels.TagNewModifyViewModel; } set { DataContext = value; } }

        /// <summary>
        /// Replaced by FillActuatorComboBox on each Loaded and bound as the combo's ItemsSource. A
        /// new instance is built each time, so entries never accumulate.
        /// </summary>
        public List<clsActuatorModel> ActuatorModelList = new List<clsActuatorModel>();

        /// <summary>
        /// Initializes a new instance of the <see cref="ValveView"/> class.
        /// </summary>
        public ValveView()
        {
            InitializeComponent();
            // Setup waits for Loaded because it reads the view model from DataContext. WPF can
            // raise Loaded more than once, and each time the labels are set again and the list
            // refilled.
            Loaded += OnLoaded;

        }
        #region Private Methods
        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            // Without a view model or resource provider, nothing is labeled or filled.
            if (ViewModel != null && ViewModel.ResourceProvider != null)
            {
                FillActuatorComboBox();
                Header = ViewModel.ResourceProvider.GetString("res_Valve");
                // The key is chosen by a nested conditional checked in order. Any protocol not
                // named in it, HART included, falls through to res_ModbusTag.
                txtBlockHartTag.Text = ViewModel.ResourceProvider.GetString(ViewModel.Protocol.Equals(ProtocolType.RTS) ? "res_FFTag" : ViewModel.Protocol.Equals(ProtocolType.FF) ? "res_HartTagLabel" : (ViewModel.Protocol.Equals(ProtocolType.Modbus_RTU) || ViewModel.Protocol.Equals(ProtocolType.XTERS232) || ViewModel.Protocol.Equals(ProtocolType.Modbus_ASCII)) ? "res_XTERS232TagLabel" : (ViewModel.Protocol.Equals(ProtocolType.RTSACP) || ViewModel.Protocol.Equals(ProtocolType.BluetoothRTSACP)) ? "res_RTSACPBluetoothTag" : "res_ModbusTag");
                txtBlockActuaModel.Text = ViewModel.ResourceProvider.GetString("res_ActuatorModel");
                txtBlockActuType.Text = ViewModel.ResourceProvider.GetString("res_ActuatorType");
                txtActuSN.Text = ViewModel.ResourceProvider.GetString("res_ActuatorSN");
                // Both RTSACP protocols hide the serial number label and box, and nothing in this
                // method makes them visible again.
                if (ViewModel.Protocol.Equals(ProtocolType.BluetoothRTSACP) || ViewModel.Protocol.Equals(ProtocolType.RTSACP))
                {
                    txtActuSN.Visibility = Visibility.Collapsed;
                    txtBoxActuSN.Visibility = Visibility.Collapsed;
                }
                txtBlockDec.Text = ViewModel.ResourceProvider.GetString("res_DescriptorMsg");
                chkCustomImage.Content = ViewModel.ResourceProvider.GetString("res_CustomImage");
                btnBrowse.Content = ViewModel.ResourceProvider.GetString("res_Browse");
            }
        }

        /// <summary>
        /// Returns the member's Description attribute text, or the member's name when it has none.
        /// A null input gives an empty string.
        /// </summary>
        public string GetEnumDescription(Enum enumValue)
        { 
            if (enumValue == null)
            {
                return string.Empty;
            }
            // GetField looks the member up by its ToString() name, so the value must be a defined
            // member, which values from Enum.GetValues always are.
            var attributes = (DescriptionAttribute[])(enumValue.GetType().GetField(enumValue.ToString()).GetCustomAttributes(typeof(DescriptionAttribute), false));

            return attributes != null && attributes.Length > 0 ? attributes[0].Description : enumValue.ToString();
        }
        /// <summary>
        /// To get the actuator model to list 
        ///  </summary>
        private void FillActuatorComboBox()
        {
            // A fresh list per call, so a repeated Loaded does not duplicate entries.
            ActuatorModelList = new List<clsActuatorModel>();
            foreach (var itemType in Enum.GetValues(typeof(ActuatorModelType)))
            {
                clsActuatorModel actuatorModelDescr = new clsActuatorModel();
                // ActuatorModel holds the member name, which the filters below and the selection
                // handler compare as strings. DeviceRevisionNumber holds the description.
                actuatorModelDescr.ActuatorModel = Convert.ToString(itemType);
                actuatorModelDescr.DeviceRevisionNumber = GetEnumDescription(itemType as Enum);
                // Per-protocol filter. FF keeps XTE3000, ICON3000, MX, Velan, ICON2000, EFS and
                // None. HART keeps all but four members. RTS keeps ICON2000, EFS, MX and Velan.
                // Modbus RTU and ASCII keep Velan, IQT, MX, MaxPro and QMax. The two RTSACP
                // protocols keep only None, and any other protocol keeps every member.
                if (ViewModel.Protocol.Equals(ProtocolType.FF))
                {
                    if (actuatorModelDescr.ActuatorModel.Equals(ActuatorModelType.XTE3000.ToString()) || actuatorModelDescr.ActuatorModel.Equals(ActuatorModelType.ICON3000.ToString()) ||
                    actuatorModelDescr.ActuatorModel.Equals(ActuatorModelType.MX.ToString()) || actuatorModelDescr.ActuatorModel.Equals(ActuatorModelType.Velan.ToString()) ||
                    actuatorModelDescr.ActuatorModel.Equals(ActuatorModelType.ICON2000.ToString()) || actuatorModelDescr.ActuatorModel.Equals(ActuatorModelType.EFS.ToString()) || actuatorModelDescr.ActuatorModel.Equals(ActuatorModelType.None.ToString()))
                    {
                        ActuatorModelList.Add(actuatorModelDescr);
                    }
                }
                else if (ViewModel.Protocol.Equals(ProtocolType.HART))
                {
                    // Each excluded model continues the loop before reaching the list, leaving
                    // DNX, GVSHART, Rotork and IQT out.
                    if (actuatorModelDescr.ActuatorModel.Equals(ActuatorModelType.DNX.ToString()))
                    {
                        continue;
                    }
                    else if (actuatorModelDescr.ActuatorModel.Equals(ActuatorModelType.GVSHART.ToString()))
                    {
                        continue;
                    }
                    else if (actuatorModelDescr.ActuatorModel.Equals(ActuatorModelType.Rotork.ToString()))
                    {
                        continue;
                    }
                    else if (actuatorModelDescr.ActuatorModel.Equals(ActuatorModelType.IQT.ToString()))
                    {
                        continue;
                    }
                    else
                    {
                        ActuatorModelList.Add(actuatorModelDescr);
                    }
                }
                else if (ViewModel.Protocol.Equals(ProtocolType.RTS))
                {
                    if (actuatorModelDescr.ActuatorModel.Equals(ActuatorModelType.ICON2000.ToString()) || actuatorModelDescr.ActuatorModel.Equals(ActuatorModelType.EFS.ToString()) || actuatorModelDescr.ActuatorModel.Equals(ActuatorModelType.MX.ToString()) || actuatorModelDescr.ActuatorModel.Equals(ActuatorModelType.Velan.ToString()))
                    {
                        ActuatorModelList.Add(actuatorModelDescr);
                    }
                }
                else if (ViewModel.Protocol.Equals(ProtocolType.Modbus_RTU) || ViewModel.Protocol.Equals(ProtocolType.Modbus_ASCII))
                {
                    if (actuatorModelDescr.ActuatorModel.Equals(ActuatorModelType.Velan.ToString()) || actuatorModelDescr.ActuatorModel.Equals(ActuatorModelType.IQT.ToString()) ||
                        actuatorModelDescr.ActuatorModel.Equals(ActuatorModelType.MX.ToString()) || actuatorModelDescr.ActuatorModel.Equals(ActuatorModelType.MaxPro.ToString()) || actuatorModelDescr.ActuatorModel.Equals(ActuatorModelType.QMax.ToString()))
                    {
                        ActuatorModelList.Add(actuatorModelDescr);
                    }
                }
                else if (ViewModel.Protocol.Equals(ProtocolType.RTSACP) || ViewModel.Protocol.Equals(ProtocolType.BluetoothRTSACP))
                {
                    if (actuatorModelDescr.ActuatorModel.Equals(ActuatorModelType.None.ToString()))
                    {
                        ActuatorModelList.Add(actuatorModelDescr);
                    }
                }
                else
                {
                    ActuatorModelList.Add(actuatorModelDescr);
                }
            }


            // An empty result leaves the previous ItemsSource in place. Setting null first makes
            // the combo drop its old items before the new list is bound.
            if (ActuatorModelList != null && ActuatorModelList.Count > 0)
            {
                this.cmbActuatorModel.ItemsSource = null;
                this.cmbActuatorModel.ItemsSource = ActuatorModelList;
                this.cmbActuatorModel.UpdateLayout();
            }
        }
       
        #endregion
        #region IDisposable

        protected override void Dispose(bool isDisposable)
        {
            if (isDisposable)
            {
                if (ViewModel != null)
                {
                    // Disposes and releases the view model. Setting ViewModel to null clears
                    // DataContext.
                    ViewModel.Dispose();
                    ViewModel = null;
                }
                Loaded -= OnLoaded;
                Resources.Clear();
            }
            base.Dispose(isDisposable);
        }
        #endregion

        /// <summary>
        /// To get selected item from cmbActuatorModel combobox selectedchanged event. 
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void cmbActuatorModel_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // A null selection, such as when ItemsSource is set to null, skips all updates.
            if (cmbActuatorModel.SelectedItem != null)
            {
                clsActuatorModel actuatorModel = (clsActuatorModel)cmbActuatorModel.SelectedItem;
                if (actuatorModel != null)
                {
                    // Copies the model's description, or its member name when it has none, into
                    // the view model.
                    this.ViewModel.DeviceRevisionNumber = actuatorModel.DeviceRevisionNumber;
                }
                // Resets the actuator type to its first entry whenever the model changes.
                cmbActuatorType.SelectedIndex = 0;
                
                // Models are matched by name. XTE3000, ICON3000, ICON2000, EFS and F01 hide the
                // actuator type label and combo. RTS also hides the serial number label, and any
                // other name shows the type controls again. No branch restores txtActuSN, so once
                // collapsed it stays hidden here.
                if (actuatorModel.ActuatorModel.Equals("XTE3000") || actuatorModel.ActuatorModel.Equals("ICON3000")|| actuatorModel.ActuatorModel.Equals("ICON2000")|| actuatorModel.ActuatorModel.Equals("EFS") || actuatorModel.ActuatorModel.Equals("F01"))
                {
                    txtBlockActuType.Visibility = Visibility.Collapsed;
                    cmbActuatorType.Visibility = Visibility.Collapsed;
                }
                else if (actuatorModel.ActuatorModel.Equals("RTS"))
                {
                    txtBlockActuType.Visibility = Visibility.Collapsed;
                    cmbActuatorType.Visibility = Visibility.Collapsed;
                    txtActuSN.Visibility = Visibility.Collapsed;

                }

                else {                
                    txtBlockActuType.Visibility = Visibility.Visible;
                    cmbActuatorType.Visibility = Visibility.Visible;
                }
            }
         
        }
    }
}
