using DPI.Core;
namespace PRINENOR.Controls.TrafficLogging
{
    /// <summary>
    /// One line of the traffic log; raising the change on every set lets a bound list row update
    /// when the text is replaced.
    /// </summary>
    public class LogCommunicationTraffic : DPIBase
    {
        /// <summary>
        /// Stores Log data
        /// </summary>
        private string _Data = string.Empty;

        /// <summary>
        /// Property to store Log data
        /// </summary>
        public string Data
        {
            get { return _Data; }
            set
            {
                _Data = value;
                // The property name string must match the property exactly or bindings will not
                // refresh.
                OnPropertyChanged("Data");
            }
        }
    }
}
