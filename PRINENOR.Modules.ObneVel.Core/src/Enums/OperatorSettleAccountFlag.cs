namespace PRINENOR.Modules.ObneVel.Core.Enums {
	/// <summary>
	/// 操作员是否结清
	/// </summary>
	public enum OperatorSettleAccountFlag {
		/// <summary>
		/// 未结清（包含撤销后的未结清）
		/// </summary>
		NotSettleAccount = 1,
		/// <summary>
		/// 已结清
		/// </summary>
		SettleAccounted = 2,

	}
}
