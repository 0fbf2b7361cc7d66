/*
 * Shows a window bound to an ActuatorDisplayScreenshotViewModel built for the given device, with
 * its title and button captions looked up by resource key. The view model can close the window
 * through its Close event, and the closed handler then stops the view model's display-data
 * reading. Dispose unhooks that event, disposes the view model and clears the field, so later null
 * checks skip their work.
 */
using DPI.Localization;
using DPI.UI;
using Microsoft.Practices.Composite.Events;
using System;
using System.Reflection;
using System.Threading;
using System.Windows;
using System.Windows.Input;
using PRINENOR.Controls.ViewModels.DisplayBuffer;

namespace PRINENOR.Controls.Views
{
    /// <summary>
    /// Interaction logic for ActuatorDisplayScreenshotWindow.xaml
    /// </summary>
    public partial class ActuatorDisplayScreenshotWindow : VAWindowControl
    {
        /// <summary>
        /// Device UI
        /// </summary>
        private DeviceUI _Device;

        /// <summary>
        /// ViewModel.
        /// </summary>
        private ActuatorDisplayScreenshotViewModel _ViewModel;

        /// <summary>
        /// ViewModel for ActuatorDisplayScreenshotWindow
        /// </summary>
        public ActuatorDisplayScreenshotViewModel ViewModel
        {
            get
            {
                return _ViewModel;
            }
            set
            {
                _ViewModel = value;
            }
        }

        /// <summary>
        /// Constructor
        /// </summary>
        public ActuatorDisplayScreenshotWindow(IDPIContainer unityContainer,
                         IEventAggregator eventAggregator,
                         DeviceUI device)
        {
            InitializeComponent();

            _Device = device;
            // The view model gets the same container, event aggregator and device the window
            // receives, and becomes the DataContext below so bindings resolve against it.
            ViewModel = new ActuatorDisplayScreenshotViewModel(unityContainer, eventAggregator, device);

            if (ViewModel == null)
            {
                DPI.Log.Error(Thread.CurrentThread.ManagedThreadId, Assembly.GetExecutingAssembly().GetName().Name + "." + System.Reflection.MethodBase.GetCurrentMethod().DeclaringType.Name + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, "ActuatorDisplay::Constructor : Failed to fetch Business Logic.");
                return;
            }

            DataContext = ViewModel;
            // This subscription lets the view model close the window, and Dispose removes it
            // before disposing the view model.
            ViewModel.Close += OnClose;

            ShowInTaskbar = true;
            Title = ViewModel.ResourceProvider.GetString("res_ActuatorDisplayScreenshot");
            btnClose.Content = ViewModel.ResourceProvider.GetString("res_Close");
            btnHelp.Content = ViewModel.ResourceProvider.GetString("res_Help");
        }

        /// <summary>
        /// Dispose method.
        /// </summary>
        protected override void Dispose(bool isDisposable)
        {
            if (isDisposable)
            {
                if (ViewModel != null)
                {
                    // The handler is detached before the view model is disposed, and the field is
                    // cleared so the closed handler and any later Dispose find null and skip this
                    // step.
                    ViewModel.Close -= OnClose;
                    ViewModel.Dispose();
                    ViewModel = null;
                }

                Resources.Clear();
            }

            base.Dispose(isDisposable);
        }

        /// <summary>
        /// Method gets called on close event.
        /// </summary>
        private void OnClose()
        {
            Close();
        }

        private void VAWindowControl_Closed(object sender, EventArgs e)
        {
            if (ViewModel != null)
            {
                // Stops the view model's display-data reading, and is skipped once Dispose has
                // cleared the view model.
                ViewModel.StopReadingDisplayData();
            }

        }
        public override void WindowKeyDown(object sender, KeyEventArgs e)
        {
            // WPF reports Alt+F4 as Key.System with F4 in SystemKey; both it and Escape are marked
            // handled so later handlers in the route do not act on them, and other keys pass
            // through.
            if (e.Key == Key.Escape
                || (e.Key == Key.System && (e.SystemKey == Key.F4)))
            {
                e.Handled = true;
            }
        }
    }
}
