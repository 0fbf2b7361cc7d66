namespace PRINENOR.Controls.TabCommon
{
	/// <summary>
	/// Summary description for TabEmun.
	/// </summary>
	public class TabEnum
	{
		#region 枚举
		
		/// <summary>
		/// 枚举
		/// </summary>
		/// <remarks>此枚举提供了可以选择的客户端事件枚举</remarks>
		public enum TabPagClientEvent{
			/// <summary>
			/// The last member name combines two events into a single option.
			/// </summary>
			onclick,
			onmouseover,
			onmouseout_onmouseover
		}

		/// <summary>
		/// 枚举
		/// </summary>
		/// <remarks>此枚举提供了可以选择的目标参数枚举</remarks>
		public enum Target{
			/// <summary>
			/// Names match HTML target keywords, so ToString gives the attribute value.
			/// </summary>
			_blank,
			_parent,
			_search,
			_self,
			_top
		}

		#endregion
	}
}
