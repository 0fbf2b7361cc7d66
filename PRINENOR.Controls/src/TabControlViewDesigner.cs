/*
 * Design-time container designer for the tab controls that only sets the design frame to 100%
 * width.
 */
using System;
using System.Web.UI.Design;
using System.Security.Permissions;

namespace PRINENOR.Controls
{
	/// <summary>
	/// Summary description for TabConViewDesigner.
	/// </summary>
	[SecurityPermission(SecurityAction.Demand,Flags=SecurityPermissionFlag.UnmanagedCode)]

	public class TabControlViewDesigner : ContainerControlDesigner
	{
		public TabControlViewDesigner():base()
		{
			base.FrameStyle.Width = System.Web.UI.WebControls.Unit.Percentage(100);
		}
	}
}
