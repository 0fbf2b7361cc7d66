namespace PRINENOR.Modules.ObneVel.Core.Enums {
	/// <summary>
	/// 日清单状态
	/// </summary>
	public enum DayAccountStatus {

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
