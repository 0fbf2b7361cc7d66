namespace PRINENOR.Modules.ObneVel.Core.Enums {
	/// <summary>
	/// 机构状态
	/// </summary>
	public enum ShopStatus {
		/// <summary>
		/// 启用
		/// </summary>
		Enabled = 1,

		/// <summary>
		/// 禁用
		/// </summary>
		Disabled = 2
	}
}
