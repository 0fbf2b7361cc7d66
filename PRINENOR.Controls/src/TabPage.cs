/*
 * Tab page control that renders as a div and keeps its caption, tooltip, link URL and link target
 * in ViewState, so they persist across postbacks. The constructors store the initial caption
 * through Text. The hint properties come from the WebControl base class.
 */
using System.ComponentModel;
using System.Web.UI;

namespace PRINENOR.Controls
{
	/// <summary>
	/// Summary description for TabPage.
	/// </summary>
	[
		DefaultProperty("Text"),
		ToolboxData("<{0}:TabPage runat=server></{0}:TabPage>"),
		ParseChildren(false), 
		PersistChildren(true),
		Designer(typeof(TabControlViewDesigner)),
		TypeConverter(typeof(System.ComponentModel.ExpandableObjectConverter)),
	]
	public class TabPage : WebControl
	{
		#region 自定义控件的选项页属性
		/// <summary>
		/// 选项页名称
		/// </summary>
		/// <remarks>获取选项页的文本值</remarks>
		[
		DefaultValue("new TabPage"),
		Bindable(true),
		Category("自定义选项页属性"),
		Description("TabPage页的文本"),
		Localizable( true )
		]		
		public string Text
		{
			get 
			{
				// A key that was never set reads back as an empty string rather than null;
				// TabPageToolTip and NavigateUrl follow the same pattern.
				if(this.ViewState["TabPageText"] == null) 
					return string.Empty;
				return (string)this.ViewState["TabPageText"];
			}
			set 
			{
				this.ViewState["TabPageText"] = value;
			}
		}
		
		/// <summary>
		/// 选项页工具提示
		/// </summary>
		/// <remarks>选项页工具提示</remarks>
		[
		DefaultValue(""),
		Bindable(true),
		Category("自定义选项页属性"),
		Description("将鼠标停靠在控件上时显示的工具提示"),
		Localizable( true )
		]
		public string TabPageToolTip
		{
			get 
			{
				if(this.ViewState["TabPageToolTip"] == null) 
					return string.Empty;
				return (string)this.ViewState["TabPageToolTip"];
			}
			set 
			{
				this.ViewState["TabPageToolTip"] = value;
			}
		}
		
		/// <summary>
		/// 链接URL
		/// </summary>
		/// <remarks>获取超链接的URL引用地址</remarks>
		[
		DefaultValue(""),
		Bindable(true),
		Category("自定义选项页属性"),
		Description("控件链接的URL"),
		Localizable( true )
		]
		public string NavigateUrl
		{
			get
			{
				if(this.ViewState["TabNavigateUrl"] == null)
					return string.Empty;
				return (string)this.ViewState["TabNavigateUrl"];
			}
			set
			{
				this.ViewState["TabNavigateUrl"] = value;
			}
		}
		
		/// <summary>
		/// 链接窗口显示位置
		/// </summary>
		/// <remarks>允许指定在什么位置显示已经选择的超链接内容。也就是说链接的内容将在什么样的窗口被显示</remarks>
		[
		DefaultValue(""),
		Bindable(true),
		Category("自定义选项页属性"),
		Description("允许指定在什么位置显示已经选择的超链接内容。也就是说链接的内容将在什么样的窗口被显示"),
		Localizable( true )
		]
		public PRINENOR.Controls.TabCommon.TabEnum.Target Target
		{
			get
			{
				// When unset, Target reads as _self rather than _blank, the first enum member.
				if(this.ViewState["TabTarget"] == null)
					return PRINENOR.Controls.TabCommon.TabEnum.Target._self;
				// The stored value is the boxed enum written by the setter, so this cast unboxes
				// it directly.
				return (PRINENOR.Controls.TabCommon.TabEnum.Target)this.ViewState["TabTarget"];
			}
			set
			{
				this.ViewState["TabTarget"] = value;
			}
		}
	
		#endregion
			

		/// <summary>
		/// 构造函数
		/// </summary>
		public TabPage() : this("新选项页") 
		{

		}
		
		/// <summary>
		/// 构造函数
		/// </summary>
		/// <param name="tabName">标签名称</param>
		public TabPage(string tabName) 
		{
			// Assigns through the Text setter, so the default constructor's caption is stored
			// under TabPageText just like a later assignment.
			this.Text = tabName;
		}

		/// <summary>
		/// 继承基类WebControl的TagKey属性
		/// </summary>
		/// <remarks>.Net中的WebControl基类封装了很多的属性及方法，这里重载了TagKey属性，然后返回HtmlTextWriterTag类的Div属性，为的是让在呈现该自定义控件的时候能首先产生一对DIV标签，这就是个性化之一</remarks>
		protected override HtmlTextWriterTag TagKey
		{
			// A div replaces the span tag that a plain WebControl renders.
			get
			{
				//设置产生的标签类型为Div层
				return HtmlTextWriterTag.Div;
			}
		}
	}//end class TabPage
}
