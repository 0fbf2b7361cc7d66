/*
 * Handles a double-click in the protocol navigation tree by checking that the selected
 * peripheral's connection is still reachable before it opens that peripheral's polling window.
 * Serial types are checked against the available COM ports and HART against the HART ports. Modbus
 * TCP is checked by pinging the host and probing the port. A failed check shows a localized
 * message with the node's ComPort and stops. Nodes that are not peripherals fall back to the base
 * navigation behaviour.
 */
using DPI.Controls;
using DPI.ScanPayload;
using DPI.Util;
using DPI.Windows;
using System;
using System.Data;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace PRINENOR.Controls.ViewModels
{
    public partial class ProtocolNavigationViewModel : NavigationViewModel
    {
        
        #region Overrides

        public override void OnMouseDoubleClick()
        {
            if (null != SelectedNode && SelectedNode is IOPeriPheralNode)
            {
                // All five serial protocol types share one check: if the node's ComPort is missing
                // from the Modbus port list, the device counts as disconnected.
                if ((SelectedNode as IOPeriPheralNode).ConnectionProperties["CONNECTIONTYPE"].Equals("dpi.modbus.serial.rtu") || (SelectedNode as IOPeriPheralNode).ConnectionProperties["CONNECTIONTYPE"].Equals("dpi.modbus.serial.rtuSlave") || (SelectedNode as IOPeriPheralNode).ConnectionProperties["CONNECTIONTYPE"].Equals("dpi.xters232.serial.rs232") || (SelectedNode as IOPeriPheralNode).ConnectionProperties["CONNECTIONTYPE"].Equals("dpi.multiplexer.rs485") || (SelectedNode as IOPeriPheralNode).ConnectionProperties["CONNECTIONTYPE"].Equals("dpi.rtsacp.serial.rtsacp"))
                {
                    if (!ComPortHelper.GetModbusPorts().Contains(SelectedNode.ComPort))
                    {
                        VAMessageBox.Show(AppLocalizationConverter.AppResourceProvider, string.Format(AppLocalizationConverter.AppResourceProvider.GetString("res_COMRemovedAndDiviceDisconnectedMessage"), SelectedNode.ComPort), "res_ApplicationTitle", MessageIcon.InformationIcon, true);
                        // Returning here keeps the polling window from opening on a port that is
                        // gone.
                        return;
                    }
                }
                else if ((SelectedNode as IOPeriPheralNode).ConnectionProperties["CONNECTIONTYPE"].Equals("dpi.hart.serial.bel202"))
                {
                    // HART nodes are checked against their own port list rather than the Modbus
                    // one.
                    if (!ComPortHelper.GetHartPorts().Contains(SelectedNode.ComPort))
                    {
                        VAMessageBox.Show(AppLocalizationConverter.AppResourceProvider, string.Format(AppLocalizationConverter.AppResourceProvider.GetString("res_COMRemovedAndDiviceDisconnectedMessage"), SelectedNode.ComPort), "res_ApplicationTitle", MessageIcon.InformationIcon, true);
                        return;
                    }
                }
                else if ((SelectedNode as IOPeriPheralNode).ConnectionProperties.ContainsKey("CONNECTIONTYPE") && (SelectedNode as IOPeriPheralNode).ConnectionProperties["CONNECTIONTYPE"].Equals("dpi.modbus.serial.tcp") && (SelectedNode as IOPeriPheralNode).ConnectionProperties.ContainsKey("IPADDRESS") && !ComPortHelper.PingHost((SelectedNode as IOPeriPheralNode).ConnectionProperties["IPADDRESS"]) && (SelectedNode as IOPeriPheralNode).ConnectionProperties.ContainsKey("TCPPORT") && !ComPortHelper.CheckAvailableTCPPort(Convert.ToInt32((SelectedNode as IOPeriPheralNode).ConnectionProperties["TCPPORT"])))
                {
                    // This branch runs only when all three keys exist, the ping fails and the TCP
                    // port check also fails. If either check succeeds or a key is absent, control
                    // falls through to the polling window.
                    VAMessageBox.Show(AppLocalizationConverter.AppResourceProvider, string.Format(AppLocalizationConverter.AppResourceProvider.GetString("res_ConnectionRemovedAndDeviceDisconnectedMessage"), SelectedNode.ComPort), "res_ApplicationTitle", MessageIcon.InformationIcon, true);
                    return;
                }
                // Reached by every peripheral that passed its check, and by connection types none
                // of the branches above test.
                HandlePollingWindow(SelectedNode as IOPeriPheralNode);
            }
            else
                base.OnMouseDoubleClick();
        }

        #endregion
    }
}
