namespace PRINENOR.Modules.ObneVel.Core.Enums {
	/// <summary>
	/// 自动库存管理
	/// </summary>
	public enum GiftAutoStockManage {
		/// <summary>
		/// 否
		/// </summary>
		No = 0,

		/// <summary>
		/// 是
		/// </summary>
		Yes = 1
	}
}
