// Stand-in for IPAddressControlLib (an IP address entry control): a text box whose text is the address.
using System;
using System.Windows.Controls;

namespace IPAddressControlLib
{
    public partial class IPAddressControl : UserControl
    {
        private string _text = string.Empty;
        public string Text
        {
            get { return _text; }
            set { _text = value ?? string.Empty; TextChanged?.Invoke(this, EventArgs.Empty); }
        }
        public event EventHandler TextChanged;
        // IPAddressControlLib's control raises LostFocus as a plain EventHandler.
        public new event EventHandler LostFocus;
        protected override void OnLostFocus(System.Windows.RoutedEventArgs e)
        {
            base.OnLostFocus(e);
            LostFocus?.Invoke(this, e);
        }
    }
}
