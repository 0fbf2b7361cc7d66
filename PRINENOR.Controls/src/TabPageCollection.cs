/*
 * Child-control collection that accepts only TabPage instances. Add, AddAt and Remove throw
 * ArgumentException for any other control, and RemoveAt rejects negative indexes before calling
 * the base. The indexer returns items already cast to TabPage.
 */
using System.Web;
using System.Web.UI;
using System.Security.Permissions;

namespace PRINENOR.Controls
{
	/// <summary>
	/// Summary description for TabPageCollection.
	/// </summary>
	[AspNetHostingPermission(SecurityAction.LinkDemand,Level=AspNetHostingPermissionLevel.Minimal),AspNetHostingPermission(SecurityAction.InheritanceDemand,Level=AspNetHostingPermissionLevel.Minimal)]
	public class TabPageCollection : ControlCollection
	{
		public TabPageCollection(Control oControl):base(oControl){}
		

		public override void Add(Control oControl) 
		{
			if(!(oControl is TabPage)) {
				throw new System.ArgumentException("您设置的控件必须是TabPage服务器端控件");
			}
			base.Add(oControl);
		}
		
		public override void AddAt(int index,Control child) 
		{
			if(!(child is TabPage))
			{
				throw new System.ArgumentException("您设置的控件必须是TabPage服务器端控件");
			}
			base.AddAt(index, child);
		}

		public override void Remove(Control value) 
		{
			if(!(value is TabPage))
			{
				throw new System.ArgumentException("您设置的控件必须是TabPage服务器端控件");
			}
			base.Remove(value);
		}
		
		public override void RemoveAt(int index) 
		{
			// Only negative indexes are checked here; an index past the end is left to the base
			// RemoveAt.
			if(index < 0)
			{
				throw new System.ArgumentException("您提供的索引值不正确");
			}
			base.RemoveAt(index);
		}

		public TabPage this[int index] 
		{
			get 
			{
				return((TabPage)base[index]);
			}
		}
	}
}
