namespace PRINENOR.Modules.ObneVel.Core.Enums {
	/// <summary>
	/// 礼品单状态
	/// </summary>
	public enum GiftBillStatus {
		/// <summary>
		/// 新单
		/// </summary>
		NewBill = 1,
		/// <summary>
		/// 已审核
		/// </summary>
		Checked = 2,
	}
}
