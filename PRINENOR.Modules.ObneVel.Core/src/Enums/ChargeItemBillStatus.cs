namespace PRINENOR.Modules.ObneVel.Core.Enums {
	/// <summary>
	/// 收费项目单据状态
	/// </summary>
	public enum ChargeItemBillStatus {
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
