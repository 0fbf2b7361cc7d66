namespace PRINENOR.Modules.ObneVel.Core.Enums {
	/// <summary>
	/// 销售单类型
	/// </summary>
	public enum BillType {
		/// <summary>
		/// 普通销售单
		/// </summary>
		NormalBill = 1,

		/// <summary>
		/// 超现单
		/// </summary>
		CXBill = 2
	}
}
