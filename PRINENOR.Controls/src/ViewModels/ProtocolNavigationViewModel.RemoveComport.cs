using DPI.Windows;
using System.Collections.Generic;

namespace PRINENOR.Controls.ViewModels
{
    /// <summary>
    /// ViewModel to store protocol types and their relevant properties. This is mainly used to populate the configuration menu
    /// and also to show instrument connecive inforamtion in case of detached instruments.
    /// </summary>
    public partial class ProtocolNavigationViewModel : NavigationViewModel
    {
        /// <summary>
        /// Removes the connection node used by the given protocol setting from the network tree.
        /// </summary>
        /// <param name="protocolSetting"></param>
        private void RemoveComportFromNavigationTree(dynamic protocolSetting)
        {
            if (protocolSetting == null) return;

            // protocolSetting is dynamic, so Mode, ComPort, IPAddress and IPPort are bound at run
            // time; a missing member throws RuntimeBinderException.
            string networkTypeName = GetProtocolType(protocolSetting.Mode);
            // Every root node is searched, so one match can be removed under each protocol node of
            // that type.
            foreach (INode node in Root)
            {
                if (node != null && node.Childrens != null && node.Childrens.Count > 0)
                {
                    foreach (INode networkNode in node.Childrens)
                    {
                        // For nodes whose name differs from the protocol type, the list stays
                        // empty and is skipped.
                        List<INode> comports = new List<INode>();
                        if (networkNode.Name == networkTypeName)
                        {
                            comports = networkNode.Childrens;
                        }

                        if (comports != null && comports.Count > 0)
                        {
                            INode NodeToremove = null;
                            // Only the first matching node is removed from each protocol list;
                            // duplicates stay.
                            foreach (INode com in comports)
                            {
                                // A serial port match is tried first, so with both set the port
                                // wins over the address.
                                if (protocolSetting.ComPort != null && com.ComPort == protocolSetting.ComPort)
                                {
                                    NodeToremove = com;
                                    break;
                                }
                                /*
                                 * For mode 3 the node is matched by IP address and IP port
                                 */
                                if (NodeToremove == null && protocolSetting.Mode == 3
                                    && protocolSetting.IPAddress != null && protocolSetting.IPPort != null
                                    && com.IPAddress == protocolSetting.IPAddress
                                    && com.IPPort == protocolSetting.IPPort)
                                {
                                    NodeToremove = com;
                                    break;
                                }
                            }
                            if (NodeToremove != null)
                            {
                                // Removal happens after the loop because changing a List<T> while
                                // enumerating it throws InvalidOperationException.
                                comports.Remove(NodeToremove);
                                // This stores the same list instance back on the node.
                                networkNode.Childrens = comports;
                            }
                        }
                    }
                }
            }
        }
    }
}
