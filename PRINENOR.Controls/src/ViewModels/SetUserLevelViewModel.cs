/*
 * Holds the device for a user-level dialog and wires CloseCommand to Cancel; closing is its only
 * behaviour.
 */
using DPI.UI;
using Microsoft.Practices.Composite.Events;
using Microsoft.Practices.Composite.Presentation.Commands;
using PRINENOR.Controls.Views;

namespace PRINENOR.Controls.ViewModels
{
    public class SetUserLevelViewModel : BaseViewModel
    {
        public DelegateCommand<object> CloseCommand { get; set; }

        private DeviceUI _Device;

        public SetUserLevelViewModel(IDPIContainer unityContainer, IEventAggregator eventAggregator, DeviceUI deviceUI)
            : base(unityContainer, eventAggregator, deviceUI.ResourceProvider)
        {
            _Device = deviceUI;
            CloseCommand = new DelegateCommand<object>(Cancel);
        }

        /// <summary>
        /// Raises Close first, so handlers run while the view model is still live, then disposes
        /// it.
        /// </summary>
        public override void Cancel(object parameter)
        {
            CloseView();
            Dispose(true);
        }

        private void CloseView()
        {
            if (Close != null)
            {
                Close();
            }
        }

        public event OnClosedDelegate Close;
    }
}
