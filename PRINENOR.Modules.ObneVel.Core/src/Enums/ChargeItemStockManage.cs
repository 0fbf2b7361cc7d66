namespace PRINENOR.Modules.ObneVel.Core.Enums {
	/// <summary>
	/// 库存管理
	/// </summary>
	public enum ChargeItemStockManage {

		/// <summary>
		/// No
		/// </summary>
		No = 0,

		/// <summary>
		/// Yes
		/// </summary>
		Yes = 1
	}
}
