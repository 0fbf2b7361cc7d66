namespace PRINENOR.Modules.ObneVel.Core.Enums {
	/// <summary>
	/// 会员储值卡
	/// </summary>
	public enum MemberPointCardStatus {
		/// <summary>
		/// 启用
		/// </summary>
		Normal = 1,
		/// <summary>
		/// 禁用
		/// </summary>
		Canceld = 2
	}
}
