namespace PRINENOR.Modules.ObneVel.Core.Enums {
	/// <summary>
	/// 欠款状态
	/// </summary>
	public enum CustomerDebtIsRepaied {
		/// <summary>
		/// 未结清
		/// </summary>
		No = 0,

		/// <summary>
		/// 已结清
		/// </summary>
		Yes = 1
	}
}
