/*
 * Shows or hides a button according to whether a data item's Value equals "Active". Initialize
 * binds the item named by the definition and subscribes to its property changes. Each change is
 * handed to the UI dispatcher, which sets the button's visibility.
 */
using DPI;
using DPI.Controls;
using DPI.Data;
using System;
using System.Windows;
using System.Windows.Controls;
using THREADAPI = System.Threading;

namespace PRINENOR.Controls
{
    public partial class VAAlarmActionButtonControl : DataControl
    {
        const string STR_Active = "Active";
        public VAAlarmActionButtonControl ( )
        {
            InitializeComponent ( );
        }

        public override void Initialize ( )
        {
            // Binding happens before base initialization and subscription; when no item results,
            // no handler is attached and DataContext stays unset.
            SetDataItem ( Definition.DataItem );

            base.Initialize ( );

            if ( DataItem == null ) return;

            this.DataItem.PropertyChanged += OnDataItemPropertyChanged;
            this.DataContext = this;
        }

        private void OnDataItemPropertyChanged ( object sender, System.ComponentModel.PropertyChangedEventArgs e )
        {
            try
            {
                // Changes may be raised off the UI thread, so the visibility update is queued on
                // the application dispatcher.
                Application.Current.Dispatcher.BeginInvoke ( new Action ( ( ) =>
                {
                    // Only "Value" notifications count; a null Value leaves visibility as it was.
                    if ( DataItem != null && DataItem.Value != null && e.PropertyName.Equals ( "Value" ) )
                    {
                        if ( DataItem.Value.Equals ( STR_Active ) )
                        {
                            btnControl.Visibility = Visibility.Visible;
                        }
                        else
                        {
                            // Hidden keeps the button's layout space reserved.
                            btnControl.Visibility = Visibility.Hidden;
                        }
                    }
                } ) );
            }
            catch ( Exception exp)
            {
                // Only errors in queuing the work reach here; exceptions inside the queued action
                // run later, outside this try.
                Log.ErrorException ( THREADAPI.Thread.CurrentThread.ManagedThreadId, System.Reflection.Assembly.GetExecutingAssembly ( ).GetName ( ).Name
                                                                                 + "." + System.Reflection.MethodBase.GetCurrentMethod ( ).DeclaringType.Name
                                                                                 + "." + System.Reflection.MethodBase.GetCurrentMethod ( ).Name,
                                                                                 "Exception raised:" + exp.Message, exp );

            }
        }
    }
}
