/*
 * Drives the preference settings screen for device nodes and releases it at the end. Update opens
 * a settings view chosen by the selected node's device mode, but only when the "IsServiceRunning"
 * global setting converts to true. Otherwise it shows an error box. UpdateEvent reacts to a tree
 * refresh by reloading the stored preference and redrawing. HandleNavigation sets the Add and
 * Modify button flags from the node type. Dispose unsubscribes from the update event, releases
 * selections and lists, and empties the preference through ClerePreferenceValue.
 */
using System;
using System.ServiceProcess;
using System.Windows;
using SOLRELIO.Core;
using SOLRELIO.Core.Logging;
using SOLRELIO.Data;
using SOLRELIO.Data.Constants;
using SOLRELIO.Data.XTERS232;
using SOLRELIO.Localization;
using SOLRELIO.UI;
using SOLRELIO.Util;
using SOLRELIO.Windows;
using Microsoft.Practices.Composite.Events;
using PRINENOR.Controls.Events;
using PRINENOR.Controls.Views;

namespace PRINENOR.Controls.ViewModels
{
    public partial class PreferenceSettingViewModel : BaseViewModel
    {
        public override void Update(object parameter)
        {
            // The service flag comes from a global setting through Convert.ToBoolean, so only a
            // value that converts to true opens a settings view.
            if (Convert.ToBoolean(GlobalSetting.GetSetting("IsServiceRunning")))
            {
                // The mode decides the view: either HART mode opens the HART view, and XTERS232
                // and RTSACP have their own views. Any other mode falls through to the Modbus
                // view.
                if (SelectedNode.Mode.Equals(DeviceModel.HART_MODEM) || SelectedNode.Mode.Equals(DeviceModel.HART_MUX))
                {
                    new HartSettingView(UnityContainer, EventAggregator, ResourceProvider, false,
                                        _SelectedNode);
                }
                else if (SelectedNode.Mode.Equals(DeviceModel.XTERS232))
                {
                    new XTERS232SettingView(UnityContainer, EventAggregator, ResourceProvider, false,
                                            _SelectedNode);
                }
                else if (SelectedNode.Mode.Equals(DeviceModel.RTSACP))
                {
                    new RTSACPSettingView(UnityContainer, EventAggregator, ResourceProvider, false,
                                        _SelectedNode);
                }
                else
                {
                    new ModbusSettingView(UnityContainer, EventAggregator, ResourceProvider, false,
                                          _SelectedNode);
                }
            }
            else
            {
                // When the service is not running, no view is opened and only the localized error
                // message is shown.
                VAMessageBox.Show(this.ResourceProvider, "res_ServiceIsNotRunning", "res_ApplicationTitle",
                                  MessageIcon.ErrorIcon, true);
            }

        }

        public override void UpdateEvent(WidgetInfo widgetInfo)
        {
            // Only the tree refresh event is handled; events with any other name are ignored.
            if (widgetInfo.EventName == "OnRefreshTreeEvent")
            {
                // To retrieve preference value, once ComputerNode ie.Tree refreshed
                this.Preference = PreferenceSettingModel.GetPreferenceSetting();
                // Preference is reloaded before the communication settings load and the view
                // refresh run.
                LoadCommunicationSetting();
                RefreshView();
            }
        }

        // Handle Tree Navigation
        internal void HandleNavigation()
        {
            // With no selected node, both button flags keep their previous values.
            if (SelectedNode == null)
            {
                return;
            }

            // Add is enabled only on protocol nodes. For example, a ProtocolNode ends with Add on
            // and Modify off, and a plain device node ends with Add off and Modify on.
            if (SelectedNode is ProtocolNode)
            {
                this.EnableAddButton = true;
            }
            else
            {
                this.EnableAddButton = false;
            }

            // Computer and protocol nodes, and nodes named "EmersonFieldbus" or "NIFFCard", cannot
            // be modified.
            if (SelectedNode is ComputerNode || SelectedNode is ProtocolNode ||
                SelectedNode.Name == "EmersonFieldbus" ||
                SelectedNode.Name == "NIFFCard")
            {
                this.EnableModifyButton = false;
                return;
            }

            else
            {
                this.EnableModifyButton = true;
            }
        }

        protected override void Dispose(bool isDisposable)
        {
            if (isDisposable)
            {
                // Unsubscribing first stops the aggregator from calling UpdateEvent on an instance
                // whose fields are being released.
                if (_UpdateControlEvent != null)
                {
                    _UpdateControlEvent.Unsubscribe(UpdateEvent);
                    _UpdateControlEvent = null;
                }

                // Each member is checked for null, released, then set to null, so a repeated
                // Dispose skips members that are already gone.
                if (_SelectedNode != null)
                {
                    _SelectedNode.Dispose();
                    _SelectedNode = null;
                }
                if (_SelectedLanguage != null)
                {
                    _SelectedLanguage.Dispose();
                    _SelectedLanguage = null;
                }
                if (_SelectedPaperSize != null)
                {
                    _SelectedPaperSize.Dispose();
                    _SelectedPaperSize = null;
                }
                if (_SelectedReportType != null)
                {
                    _SelectedReportType.Dispose();
                    _SelectedReportType = null;
                }
                if (_SelectedServer != null)
                {
                    _SelectedServer.Dispose();
                    _SelectedServer = null;
                }
                if (_Languages != null)
                {
                    _Languages.Clear();
                    _Languages = null;
                }
                if (_PaperSizes != null)
                {
                    _PaperSizes.Clear();
                    _PaperSizes = null;
                }
                if (_ReportTypes != null)
                {
                    _ReportTypes.Clear();
                    _ReportTypes = null;
                }
                if (_Servers != null)
                {
                    _Servers.Clear();
                    _Servers = null;
                }
                if (_Root != null)
                {
                    _Root.Clear();
                    _Root = null;
                }

                // ClerePreferenceValue reads Preference without its own null check, so it runs
                // only inside this guard.
                if (Preference != null)
                {
                    ClerePreferenceValue();
                    Preference = null;
                }

                Close = null;
                Refresh = null;
                PreferenceSettingModel = null;
            }
            // The base class is disposed whether or not isDisposable is true.
            base.Dispose(isDisposable);
        }

        /// <summary>
        /// Requires Preference to be non-null. The three communication lists are emptied and then
        /// detached. The other six settings are only set to null.
        /// </summary>
        private void ClerePreferenceValue()
        {
            // Without a communication setting, no list is touched, but the six settings below are
            // still cleared.
            if (Preference.CommunicationSetting != null)
            {
                if (Preference.CommunicationSetting.HartModemSettings != null)
                {
                    Preference.CommunicationSetting.HartModemSettings.Clear();
                    Preference.CommunicationSetting.HartModemSettings = null;
                }

                if (Preference.CommunicationSetting.HartMuxSettings != null)
                {
                    Preference.CommunicationSetting.HartMuxSettings.Clear();
                    Preference.CommunicationSetting.HartMuxSettings = null;
                }

                if (Preference.CommunicationSetting.ModbusSettings != null)
                {
                    Preference.CommunicationSetting.ModbusSettings.Clear();
                    Preference.CommunicationSetting.ModbusSettings = null;
                }
            }
            Preference.LanguageSetting = null;
            Preference.ReportSetting = null;
            Preference.SchedulerSetting = null;
            Preference.AuditLogSetting = null;
            Preference.EMailSetting = null;
            Preference.GeneralSetting = null;
        }
    }
}
