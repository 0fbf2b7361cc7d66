using System.Web.UI;
using System.ComponentModel;
using System.Web.UI.WebControls;

namespace PRINENOR.Controls
{
	/// <summary>
	/// Summary description for WebControl.
	/// </summary>
	public class WebControl : System.Web.UI.WebControls.WebControl,IWebControl
	{
		#region 添加HINT属性
		/** 
         * WebControl对应的HintTitle
         */
		private string _hintTitle="";
		
		/** 
		 * WebControl对应的HintInfo
		 */
		private string _hintInfo="";
		
		/** 
		 * 层偏移量，单位为像素，为正数表示向左偏移，为负数表示向右偏移
		 */
		private int _hintLeftOffSet=0;
		
		/** 
		 * 层偏移量，单位为像素，为正数表示在控件上方，为负数表示在控件下方
		 */
		private int _hintTopOffSet=0;

		/** 
		 * 层提示框显示位置，default="up",可用值为"up","down"
		 */
		private string _hintShowType="up";
				
		/** 
		 * 层提示框显示高度，default="50",单位为像素
		 */
		private int _hintHeight=50;
		
		/** 
		 * 设置提示层HintTitle属性方法
		 * string
		 */
		[Bindable(true),Category("Appearance"),DefaultValue("")]
		public string HintTitle
		{
			get 
			{
				return _hintTitle;
			}
			set 
			{
				_hintTitle=value;
			}
		}//end set HintTitle
		
		/** 
		 * 设置提示层HintInfo属性方法
		 * string
		 */
		[Bindable(true),Category("Appearance"),DefaultValue("")]
		public string HintInfo
		{
			get 
			{
				return _hintInfo;
			}
			set 
			{
				_hintInfo=value;
			}
		}//end set HintInfo
		
		/** 
		 * 设置提示层HintLeftOffSet属性方法
		 * int
		 */
		[Bindable(true),Category("Appearance"),DefaultValue(0)]		
		public int HintLeftOffSet
		{
			get 
			{
				return _hintLeftOffSet;
			}
			set 
			{
				_hintLeftOffSet=value;
			}
		}//end set HintLeftOffSet
		
		/** 
		 * 设置提示层HintTopOffSet属性方法
		 * int
		 */
		[Bindable(true),Category("Appearance"),DefaultValue(0)]		
		public int HintTopOffSet
		{
			get 
			{
				return _hintTopOffSet;
			}
			set 
			{
				_hintTopOffSet=value;
			}
		}//end set HintTopOffSet
				
		/** 
		 * 设置提示层HintShowType属性方法
		 * string
		 */
		[Bindable(true),Category("Appearance"),DefaultValue("up")]		
		public string HintShowType
		{
			get 
			{
				return _hintShowType;
			}
			set 
			{
				_hintShowType=value;
			}
		}//end set HintShowType
		
		/** 
		 * 设置提示层HintHeight属性方法
		 * int
		 */
		[Bindable(true),Category("Appearance"),DefaultValue(50)]		
		public int HintHeight
		{
			get 
			{
				return _hintHeight;
			}
			set 
			{
				_hintHeight=value;
			}
		}//end set HintHeight
		#endregion
		
	}//end class
}//end namespace
