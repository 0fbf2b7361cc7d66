/*
 * Writes each pending edit of an advanced-block widget to the device one item at a time, showing a
 * progress bar, then decides whether live reading resumes. Nothing happens unless the widget
 * controller reports unsaved changes. The Read button is relabelled Stop first, so the
 * read-or-stop operation treats its next press as a stop. A failed write ends the loop and tears
 * the subscriptions down. A fully successful run rebuilds and restarts them, followed by an
 * asynchronous refresh.
 */
using System;
using System.Threading;
using System.Windows;
using DPI.Common;
using DPI.UI;
using DPI.DeviceUI;

namespace PRINENOR.Controls
{
    public class AdvancedBlockModeApplyOperation : OperationBase
    {
        #region Constructor

        public AdvancedBlockModeApplyOperation(IWidgetController deviceDataConfiguration)
            : base(deviceDataConfiguration)
        {
        }

        #endregion Constructor

        #region Public Methods

        /// <summary>
        /// Returns false only when the ModeProgress control is missing. Otherwise it returns true,
        /// including when a write fails or nothing was dirty.
        /// </summary>
        public bool Execute()
        {
            VAProgressBar progress;
            if (this._WidgetController.IsDirty)
            {
                IControl readControl = this._WidgetController.GetControl("Read");
                if (readControl != null)
                {
                    VAButtonControl readButton = readControl as VAButtonControl;
                    if (readButton != null)
                    {
                        // Invoke is synchronous, so the label already reads Stop before any write
                        // starts.
                        readButton.Dispatcher.Invoke(new Action(() => readButton.btnControl.Content = this.Device.ResourceProvider.GetString("res_Stop")));
                    }
                }

                IControl progressControl = this._WidgetController.GetControl("ModeProgress");
                if (progressControl == null) { return false; }
                progress = progressControl as VAProgressBar;

                Random random = new Random();

                StatusCode commandResult = null;
                foreach (DPI.Data.DataItem item in this._WidgetController.BindableItemCollection)
                {
                    // Only items the user has changed (hot) are written, and only if they hold a
                    // value and a definition, belong to the device and are not dependent items.
                    if (item.Definition != null && item.IsHot && item.Value != null && item.IsDeviceItem && !item.IsDependentItem)
                    {
                        this.Device.SetCommunicationStatus(CommunicationStatus.Active);
                        // On the UI thread the progress update runs inline. From other threads it
                        // is queued with BeginInvoke, in which case the write below may start
                        // before the bar changes.
                        if (progress.txtProgress.Dispatcher.CheckAccess())
                        {
                            progress.Visibility = Visibility.Visible;
                            progress.prgControl.Value = 20;
                            progress.prgControl.Width = 500;
                            progress.prgControl.Minimum = 0;
                            progress.prgControl.Maximum = 100;
                            // The bar shows a random position from 0 to 99 while the item is
                            // written, not a measured fraction.
                            progress.prgControl.Value = random.Next(0, 100);
                            progress.txtProgress.Text = string.Format("{0} {1} ...", Device.ResourceProvider.GetString("res_Writing"), Device.ResourceProvider.GetString(item.Definition.Label));
                        }
                        else
                        {
                            progress.txtProgress.Dispatcher.BeginInvoke(new Action(() =>
                            {
                                progress.Visibility = Visibility.Visible;
                                progress.prgControl.Value = 0;
                                progress.prgControl.Width = 500;
                                progress.prgControl.Minimum = 0;
                                progress.prgControl.Maximum = 100;
                                progress.prgControl.Value = random.Next(0, 100);
                                progress.txtProgress.Text = string.Format("{0} {1} ...", Device.ResourceProvider.GetString("res_Writing"), Device.ResourceProvider.GetString(item.Definition.Label));
                                progress.Visibility = Visibility.Visible;
                            }));
                        }

                        commandResult = this._WidgetController.WriteItem(item);

                        // On the first error the status is marked inactive and the loop stops,
                        // leaving that item and any later ones hot.
                        if (StatusCode.IsError(commandResult))
                        {
                            this.Device.SetCommunicationStatus(CommunicationStatus.InActive);
                            break;
                        }
                        this._WidgetController.ClearHotItem(item.Name);
                        if (progress.txtProgress.Dispatcher.CheckAccess())
                        {
                            progress.prgControl.Value = 100;
                        }
                        else
                        {
                            progress.txtProgress.Dispatcher.BeginInvoke(new Action(() =>
                            {
                                progress.prgControl.Value = 100;
                            }));
                        }
                        Thread.Sleep(100);
                    }
                }

                // Only the last write's result is checked here, which after the break is the
                // failing one. The teardown matches the Stop branch of the read-or-stop operation.
                if (StatusCode.IsError(commandResult))
                {
                    this._WidgetController.UnSubscribe();
                    (this.Device.DataSource as DPI.Network.DataSource).DisposeRequestQueue();
                    this._WidgetController.WidgetSubscriptions.Clear();
                    this._WidgetController.CancelRequests();
                }
                else
                {
                    (this._WidgetController as DPI.UI.WidgetController).InitializeSubscriptions();
                    this._WidgetController.Subscribe();
                    this._WidgetController.RefreshAsync();
                }
            }
            return true;
        }
        #endregion Public methods

    }
}
