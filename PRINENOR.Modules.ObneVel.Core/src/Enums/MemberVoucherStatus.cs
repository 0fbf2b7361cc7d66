namespace PRINENOR.Modules.ObneVel.Core.Enums {
	/// <summary>
	/// 会员代金券状态
	/// </summary>
	public enum MemberVoucherStatus {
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
