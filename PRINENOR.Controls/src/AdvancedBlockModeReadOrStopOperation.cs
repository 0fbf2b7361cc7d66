/*
 * Toggles live reading of an advanced-block widget from a single Read/Stop button, using the
 * button's current label as the state. A Stop label means reading is active, so the subscriptions
 * and queued requests are torn down and the label returns to Read. Any other label starts reading
 * and switches the label to Stop.
 */
using System;
using System.Windows;
using DPI.UI;
using DPI.DeviceUI;

namespace PRINENOR.Controls
{
    public class AdvancedBlockModeReadOrStopOperation : OperationBase
    {
        #region Constructor

        public AdvancedBlockModeReadOrStopOperation(IWidgetController deviceDataConfiguration)
            : base(deviceDataConfiguration)
        {
        }

        #endregion Constructor

        #region Public Methods

        /// <summary>
        /// Always returns true; when the Read control is missing or is not a VAButtonControl,
        /// nothing happens. Off the UI thread the toggle is queued with BeginInvoke, so it may not
        /// have run yet when this returns.
        /// </summary>
        public bool Execute()
        {
            VAButtonControl readButton;

            IControl readControl = this._WidgetController.GetControl("Read");
            if (readControl != null)
            {
                readButton = readControl as VAButtonControl;
                if (readButton != null)
                {
                    if (readButton.Dispatcher.CheckAccess())
                    {
                        ReadAdvancedBlockMode(readButton);
                    }
                    else
                    {
                        readButton.Dispatcher.BeginInvoke(new Action(() =>
                        {
                            ReadAdvancedBlockMode(readButton);
                        }));
                    }
                }
            }

            return true;
        }

        #endregion Public methods

        #region Private Methods

        private void ReadAdvancedBlockMode(VAButtonControl readButton)
        {
            if (this._WidgetController == null)
                return;

            IControl progressControl = this._WidgetController.GetControl("ModeProgress");
            if (progressControl == null) { return; }
            VAProgressBar progress = progressControl as VAProgressBar;

            // The label is compared with the localized Stop text, so the check relies on the same
            // resource provider that set the label.
            if (readButton.btnControl.Content.ToString() == this.Device.ResourceProvider.GetString("res_Stop"))
            {
                this._WidgetController.UnSubscribe();
                (this.Device.DataSource as DPI.Network.DataSource).DisposeRequestQueue();
                this._WidgetController.WidgetSubscriptions.Clear();
                this._WidgetController.CancelRequests();
                readButton.btnControl.Content = this.Device.ResourceProvider.GetString("res_Read");
                progress.Visibility = Visibility.Collapsed;
            }
            else
            {
                progress.Visibility = Visibility.Visible;
                (this._WidgetController as DPI.UI.WidgetController).InitializeSubscriptions();
                this._WidgetController.Subscribe();
                this._WidgetController.RefreshAsync();
                readButton.btnControl.Content = this.Device.ResourceProvider.GetString("res_Stop");
            }
        }

        #endregion Private Methods
    }
}
