/*
 * Removes a communication protocol setting for the selected node, refusing while an open window's
 * title matches the setting's connection title. Otherwise the setting is marked for removal and
 * passed to the model save method for its protocol type. Only when that save reports a good status
 * is the setting dropped from the matching Preference collection, a tree refresh event published
 * and the view refreshed; on failure the error is logged and the diagnostic's additional info
 * shown.
 */
using DPI;
using DPI.Common;
using DPI.Data;
using PRINENOR.Controls.Events;

namespace PRINENOR.Controls.ViewModels
{
    public partial class PreferenceSettingViewModel : BaseViewModel
    {
        #region Methods

        private void RemoveAndSaveNodeSetting(dynamic protocolSetting)
        {
            DiagnosticInfo diagnostic = null;

            // Removal is blocked while a window for this connection is still open.
            if (CheckForSelctedPortInfo(protocolSetting))
            {
                _ = VAMessageBox.Show(ResourceProvider, ResourceProvider.GetString("res_ComportSettingIsInUse"), "res_ApplicationTitle", MessageIcon.ErrorIcon, true);
                return;
            }

            // The state is set before saving so the save call below receives the setting already
            // marked for removal.
            protocolSetting.State = State.Remove;

            if (protocolSetting is ModbusSetting)
            {
                // In mode 3 the key is the IP address joined directly to the port with no
                // separator; every other mode uses the COM port.
                var result = _SelectedNode.Mode == 3 ? _SelectedNode.IPAddress + _SelectedNode.IPPort : _SelectedNode.ComPort;
                diagnostic = PreferenceSettingModel.SaveModbusCommunicationSetting(protocolSetting, result);
            }
            else if (protocolSetting is XTERS232Setting)
            {
                var result = string.Empty;
                // Only mode 11 passes a COM port; any other mode saves with an empty string.
                if (_SelectedNode.Mode == 11)
                {
                    result = _SelectedNode.ComPort;
                }

                diagnostic = PreferenceSettingModel.SaveXTERS232CommunicationSetting(protocolSetting, result);
            }
            else if (protocolSetting is RTSACPSetting)
            {
                var result = string.Empty;
                // Only mode 14 passes a COM port; any other mode saves with an empty string.
                if (_SelectedNode.Mode == 14)
                {
                    result = _SelectedNode.ComPort;
                }

                diagnostic = PreferenceSettingModel.SaveRTSACPCommunicationSetting(protocolSetting, result);
            }
            else if (protocolSetting is HartModemSetting)
            {
                // The HART save methods take no port argument.
                diagnostic = PreferenceSettingModel.SaveHARTModemCommunicationSetting(protocolSetting);
            }
            else if (protocolSetting is HartMuxSetting)
            {
                diagnostic = PreferenceSettingModel.SaveHARTMuxCommunicationSetting(protocolSetting);
            }

            // The diagnostic stays null if the setting matches none of the five types, so such a
            // setting ends in the error branch.
            if (diagnostic != null && StatusCode.IsGood(diagnostic.StatusCode))
            {
                if (protocolSetting is ModbusSetting)
                {
                    Preference.CommunicationSetting.ModbusSettings.Remove(protocolSetting);
                }
                else if (protocolSetting is XTERS232Setting)
                {
                    Preference.CommunicationSetting.XTERS232Settings.Remove(protocolSetting);
                }
                else if (protocolSetting is RTSACPSetting)
                {
                    Preference.CommunicationSetting.RTSACPSettings.Remove(protocolSetting);
                }
                else if (protocolSetting is HartModemSetting)
                {
                    Preference.CommunicationSetting.HartModemSettings.Remove(protocolSetting);
                }
                else if (protocolSetting is HartMuxSetting)
                {
                    Preference.CommunicationSetting.HartMuxSettings.Remove(protocolSetting);
                }

                // The event carries the removed setting and the Remove state name, so subscribers
                // can update the tree for that node.
                _UpdateControlEvent.Publish(new WidgetInfo { EventName = "OnRefreshTreeEvent", ObjectInfo = "Comport", ObjectNode = protocolSetting, WidgetName = State.Remove.ToString() });
                RefreshView();
            }
            else
            {
                Log.Error(string.Format("Failed to Delete the Modbus Communication Setting for {0}", protocolSetting));
                // A null diagnostic shows an empty message.
                _ = VAMessageBox.Show(ResourceProvider, diagnostic != null ? diagnostic.AdditionalInfo : string.Empty, "res_ApplicationTitle", MessageIcon.ErrorIcon, true);
            }
        }

        /// <summary>
        /// Returns true when any open application window's title equals the setting's connection
        /// title, ignoring case.
        /// </summary>
        private bool CheckForSelctedPortInfo(dynamic protocolSetting)
        {
            string connectionTitle = GetWindowTitle(protocolSetting);

            foreach (System.Windows.Window win in System.Windows.Application.Current.Windows)
            {
                if (win != null)
                {
                    // A null or empty connection title never matches, so the method then returns
                    // false.
                    if (!string.IsNullOrEmpty(connectionTitle) && win.Title.ToLower().Equals(connectionTitle.ToLower()))
                    {
                        return true;
                    }
                }
            }

            return false;
        }
        #endregion Methods
    }
}
