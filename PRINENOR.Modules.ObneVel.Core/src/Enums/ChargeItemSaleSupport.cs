namespace PRINENOR.Modules.ObneVel.Core.Enums {
	/// <summary>
	/// 销售权限
	/// </summary>
	public enum ChargeItemSaleSupport {
		/// <summary>
		/// 支持
		/// </summary>
		Support = 1,
		/// <summary>
		/// 不支持
		/// </summary>
		NotSupport = 0,
	}
}
