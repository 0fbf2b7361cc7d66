/*
 * Refreshes navigation tree nodes after a protocol setting changes. It walks each root node's
 * children for protocol groups whose name matches the setting's mode, then updates the device
 * nodes under them. A device node matches either by COM port or by its old IP display text.
 */
using System.Text;
using PRINENOR.Core.Views;
using PRINENOR.ProductConfiguration.EventAggregator;
using PRINENOR.ProductConfiguration.Helper;
using PRINENOR.ProductConfiguration;
using PRINENOR.ProductConfiguration.Controls.ViewModels;
using DPI.Windows;


namespace PRINENOR.Controls.ViewModels
{
    public partial class ProtocolNavigationViewModel : NavigationViewModel
    {
        /// <summary>
        /// protocolSetting is dynamic, so its members resolve only at runtime. To match an IP node,
        /// oldValue must equal that node's text in the form "address : port, delayms Delay", for
        /// example "A : P, 100ms Delay".
        /// </summary>
        private void UpdateNodeInNavigationTree(dynamic protocolSetting, string oldValue = null)
        {
            if (protocolSetting == null)
            {
                return;
            }
            string protocolName = GetProtocolType(protocolSetting.Mode);
            this.Root.ForEach(C =>
            {
                if (C != null && C.Childrens != null && C.Childrens.Count > 0)
                {
                    C.Childrens.ForEach(P =>
                    {
                        if (P.Name == protocolName && 
                            P.Childrens != null && P.Childrens.Count > 0)
                        {
                            P.Childrens.ForEach(PC =>
                            {
                                if (PC.ComPort != null && PC.ComPort == protocolSetting.ComPort)
                                {
                                    UpdateConnectionProperties(protocolSetting, PC as IOPeriPheralNode);
                                    // This return only ends the lambda for this node, so ForEach
                                    // goes on to the next child.
                                    return;
                                }
                                if (string.IsNullOrEmpty(oldValue) == false &&
                                    string.IsNullOrEmpty(PC.IPAddress) == false &&
                                    string.IsNullOrEmpty(PC.IPPort) == false &&
                                    !string.IsNullOrEmpty(protocolSetting.IPAddress) &&
                                    !string.IsNullOrEmpty(protocolSetting.IPPort) &&
                                    (PC.IPAddress + " : " + PC.IPPort + ", " + PC.Delay + "ms Delay") == oldValue)
                                {
                                    UpdateConnectionProperties(protocolSetting, PC as IOPeriPheralNode);
                                    PC.IPAddress = protocolSetting.IPAddress;
                                    PC.IPPort = protocolSetting.IPPort;
                                    PC.Delay = protocolSetting.Delay;
                                    // Label and ComPort both become "address : port" without the
                                    // delay, and the ComPort check above compares against this
                                    // same text.
                                    PC.Label = PC.ComPort = protocolSetting.IPAddress + " : "
                                        + protocolSetting.IPPort;

                                    // The new label is used as the lookup key for the displayed
                                    // string.
                                    PC.DisplayString = ResourceProvider.GetString(PC.Label);
                                }
                            });
                        }

                    });
                }
            });
        }
    }
}
