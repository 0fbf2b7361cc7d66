/*
 * Builds a port node from a protocol setting, then applies its properties to a peripheral node and
 * to each of that node's children.
 */
using DPI.Windows;

namespace PRINENOR.Controls.ViewModels
{
    public partial class ProtocolNavigationViewModel : NavigationViewModel
    {
		private void UpdateConnectionProperties(object protocolSetting, DPI.Windows.INode ioPeriPheralNode)
		{
			// The dynamic cast makes CreateNode pick its overload from the runtime type of
			// protocolSetting.
			IOPeriPheralNode portNode = CreateNode((dynamic)protocolSetting, null);
			if (!(portNode != null)) return;
			this.SetNodeProperties(ioPeriPheralNode, portNode);
			this.SetConnectionProperties((ioPeriPheralNode as IOPeriPheralNode));
			if (ioPeriPheralNode.Childrens != null && ioPeriPheralNode.Childrens.Count > 0)
			{
				// Every child is given the same portNode as its parent.
				ioPeriPheralNode.Childrens.ForEach(delegate (DPI.Windows.INode D)
				{
					this.SetNodeProperties(D, portNode);
					this.SetConnectionProperties((D as DeviceNode));
				});
			}
		}
    }
}
