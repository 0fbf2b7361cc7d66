/*
 * Shows a modal dialog for changing a device's open and close stroke limits. The constructor
 * creates the view model, takes label text from its resource provider, picks an owner window and
 * blocks in ShowDialog until the view model raises Close, which closes and disposes the window.
 * Each Go button sends its entered value to the view model under its own tag. The input is cleared
 * only when the view model reports success.
 */
using DPI.UI;
using Microsoft.Practices.Composite.Events;
using System;
using System.Windows;
using PRINENOR.Controls.ViewModels.Common;

namespace PRINENOR.Controls.Views
{
    /// <summary>
    /// Interaction logic for ModifyStrokeLimitsView.xaml
    /// </summary>
    public partial class ModifyStrokeLimitsView : VAWindowControl
    {
        private DeviceUI _Device;
        public ModifyStrokeLimitsViewModel ViewModel
        {
            get { return DataContext as ModifyStrokeLimitsViewModel; }
            set { DataContext = value; }
        }

        /// <summary>
        /// Because ShowDialog blocks, this constructor returns only after the dialog has closed.
        /// </summary>
        public ModifyStrokeLimitsView(IDPIContainer unityContainer, IEventAggregator eventAggregator, DeviceUI device)
        {
            InitializeComponent();
            _Device = device;
            ViewModel = new ModifyStrokeLimitsViewModel(unityContainer, eventAggregator, device);
            if (ViewModel == null)
                return;
            ViewModel.Close += OnClose;
            ApplyLables();
            Owner = GetOwner();
            ShowInTaskbar = false;
            ShowDialog();
        }

        /// <summary>
        /// Both Go buttons get the same text. Nothing is set when the view model or its resource
        /// provider is missing.
        /// </summary>
        private void ApplyLables()
        {
            if (ViewModel == null || ViewModel.ResourceProvider == null)
                return;

            ResourceProvider = ViewModel.ResourceProvider;
            Title = ResourceProvider.GetString("res_ModifyStrokeLimits");
            grpModifylimits.Header = ResourceProvider.GetString("res_AdjustLimits");
            txtOpenLimit.Text = ResourceProvider.GetString("res_OpenLimit");
            txtCloseLimit.Text = ResourceProvider.GetString("res_CloseLimit");
            btnClose.Content = ResourceProvider.GetString("res_Close");
            btnHelp.Content = ResourceProvider.GetString("res_Help");
            btnGoOpen.Content = ResourceProvider.GetString("res_Go");
            btnGoClose.Content = ResourceProvider.GetString("res_Go");
        }

        /// <summary>
        /// With more than two windows, it returns the first loaded window, scanning from the last
        /// index down, that is not a progress, live communication or dock/undock window, or null if
        /// none matches. Otherwise it returns the window at index 0. It also returns null after a
        /// logged exception.
        /// </summary>
        private Window GetOwner()
        {
            Window owner = null;
            try
            {
                if (Application.Current.Windows.Count > 2)
                {
                    for (int i = Application.Current.Windows.Count - 1; i >= 0; i--)
                    {
                        var window = Application.Current.Windows[i];
                        if (window != null && (!(window is VAProgressWindow) && !(window is LiveCommunicationProtocolView))
                                                && window.IsLoaded && !(window is DockUndockWindow))
                        {
                            return window;
                        }
                    }
                }
                else
                {
                    owner = Application.Current.Windows[0];
                }
            }
            catch (Exception ex)
            {
                DPI.Log.ErrorException("Exception captured while setting window properties", ex);
            }
            return owner;
        }
        private void OnClose()
        {
            Close();
            Dispose(true);
        }

        /// <summary>
        /// Detaches OnClose, disposes the view model and clears DataContext. Resources are cleared
        /// only when disposing explicitly.
        /// </summary>
        protected override void Dispose(bool isDisposable)
        {
            if (isDisposable)
            {
                if (ViewModel != null)
                {
                    ViewModel.Close -= OnClose;
                    ViewModel.Dispose();
                    ViewModel = null;
                }
                this.Resources.Clear();
            }
            base.Dispose(isDisposable);
        }
        /// <summary>
        /// Sends the open-limit input, cast to float, under VA_ModifyOpenLimit. For example, an
        /// entry of 12.5 is sent as 12.5f and the box is reset to 0 when ModifyLimit returns true.
        /// A false result leaves the entry in place for correction.
        /// </summary>
        private void BtnModifyOpenLimit_Click(object sender, RoutedEventArgs e)
        {
            if (ViewModel != null)
            {
                string rangeTag = "VA_ModifyOpenLimit";
                {
                    if (ViewModel.ModifyLimit(rangeTag, (float)ModifyOpenLimit.Value.Value))
                        ModifyOpenLimit.Value = 0;
                }
            }
        }

        /// <summary>
        /// Works like the open-limit handler, but uses the VA_ModifyCloseLimit tag and the
        /// ModifyCloseLimit input.
        /// </summary>
        private void BtnModifyCloseLimit_Click(object sender, RoutedEventArgs e)
        {
            if (ViewModel != null)
            {
                string rangeTag = "VA_ModifyCloseLimit";
                if (ViewModel.ModifyLimit(rangeTag, (float)ModifyCloseLimit.Value.Value))
                    ModifyCloseLimit.Value = 0;
            }
        }
    }
}
