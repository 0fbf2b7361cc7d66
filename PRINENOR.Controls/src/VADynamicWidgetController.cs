using DPI.Network;
using DPI.UI;

namespace PRINENOR.Controls
{
    /// <summary>
    /// Widget controller bound to one device; the device is handed straight to WidgetController,
    /// and this class adds only the poll-running flag on top of the shared behaviour.
    /// </summary>
    public class VADynamicWidgetController : WidgetController
    {
        /// <summary>
        /// Variable to track if Poll in the widget is running or not
        /// </summary>
        public bool IsWidgetPollRunning = false;

        /// <summary>
        /// Constructor for VADynamicWidgetController.
        /// </summary>
        /// <param name="device">IDevice device with which the widgetcontroller associated</param>
        public VADynamicWidgetController(IDevice device) : base(device)
        {

        }

        /// <summary>
        /// Dispose the allocated resources
        /// </summary>
        /// <param name="isDisposable">indicates whether Dispose method was called or not.</param>
        protected override void Dispose(bool isDisposable)
        {
            // All cleanup is left to the base class, so it must still be called here.
            base.Dispose(isDisposable);
        }
    }
}
