using System;
using System.Windows;
using System.Windows.Controls;
using IPAddressControlLib;

namespace PRINENOR.Controls
{
    /// <summary>
    /// Interaction logic for VACustomIPAddressControl.xaml
    /// </summary>
    public partial class VACustomIPAddressControl : UserControl
    {
        #region Data members
        public static DependencyProperty IPAddressProperty =
            DependencyProperty.Register("IPAddress", typeof(string), typeof(VACustomIPAddressControl),
            new UIPropertyMetadata("192.168.0.1", new PropertyChangedCallback(OnIPAddressPropertyChanged)));
        #endregion

        #region Constructors
        /// <summary>
        /// Constructor
        /// </summary>
        public VACustomIPAddressControl()
        {
            InitializeComponent();
        }

        /// <summary>
        /// WPF bindings call SetValue directly and bypass this wrapper. Only code-behind
        /// assignments, such as the one in the TextChanged handler, go through the check below.
        /// </summary>
        public string IPAddress
        {
            get { return (string)GetValue(IPAddressProperty); }
            set { 
                // Try setting the value if it differs or the hosted control is empty
                if (IPAddress != value || IPAddressControl.Text.Equals("..."))
                {
                    SetValue(IPAddressProperty, value);
                }
            }
        }
        
        /// <summary>
        /// Called when the IPAddress Property is changed (ref above static constructor)
        /// </summary>
        /// <param name="sender">The UI Element to be updated</param>
        /// <param name="e">The changed property event object</param>
        private static void OnIPAddressPropertyChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            VACustomIPAddressControl ipAddressControl = sender as VACustomIPAddressControl ;
            if (ipAddressControl != null)
            {
                ipAddressControl.ValueChanged((string)e.NewValue);
            }
        }
        /// <summary>
        /// Updates the hosted control's text with the new value
        /// </summary>
        /// <param name="newValue"></param>
        private void ValueChanged(string newValue)
        {
            if (newValue != null)
            {
                // The text is written only when the hosted control is empty or shows a different
                // address. Writing the same text would raise TextChanged again.
                if (IPAddressControl.Text.Equals("...") || (!(IPAddressControl.ToString().Equals(newValue))))
                {
                    IPAddressControl.Text = newValue;
                }
            }
        }
        private void IPAddressControl_TextChanged(object sender, EventArgs e)
        {
            IPAddressControl senderControl = sender as IPAddressControl;
            if (senderControl != null)
            {
                // Only text that passes Validate is copied to IPAddress. A half-typed or invalid
                // address leaves the property at its last valid value.
                if (senderControl.Validate())
                {
                    IPAddress = senderControl.ToString();
                }
            }
        }
        #endregion
    }
}
