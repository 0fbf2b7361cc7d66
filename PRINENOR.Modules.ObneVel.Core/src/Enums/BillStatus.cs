namespace PRINENOR.Modules.ObneVel.Core.Enums {
	/// <summary>
	/// 销售单状态
	/// </summary>
	public enum BillStatus {
		/// <summary>
		/// 有效
		/// </summary>
		Normal = 1,

		/// <summary>
		/// 已撤销
		/// </summary>
		Canceled = 2
	}
}
