/*
 * Bindable progress state for a view: a file name, a widget name and an integer progress value,
 * each raising a property change notification when set.
 */
using System.Threading;
using System.Windows;
using System.Windows.Threading;

namespace PRINENOR.Controls
{
    public class ProgressViewModel : DPI.Core.DPIBase
    {
        private string _FileName = string.Empty;
        public string FileName
        {
            get { return _FileName; }
            set
            {
                _FileName = value;
                OnPropertyChanged("FileName");
            }
        }

        private string _WidgetName = string.Empty;
        public string WidgetName
        {
            get { return _WidgetName; }
            set
            {
                _WidgetName = value;
                OnPropertyChanged("WidgetName");
            }
        }

        private int _ProgressValue;
        public int ProgressValue
        {
            get { return _ProgressValue; }
            set
            {
                // The setter runs synchronously on the application dispatcher at Background
                // priority, so a worker thread may set it. The caller blocks until the UI thread
                // has stored the value and raised the notification.
                Application.Current.Dispatcher.Invoke(DispatcherPriority.Background, new ThreadStart(delegate
                {
                    _ProgressValue = value;
                    OnPropertyChanged("ProgressValue");
                }));
            }
        }
    }
}
