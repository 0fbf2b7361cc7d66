namespace PRINENOR.Modules.ObneVel.Core.Enums {
	/// <summary>
	/// 会员状态
	/// </summary>
	public enum MemberStatus {
		/// <summary>
		/// 正常
		/// </summary>
		Normal = 1,

		/// <summary>
		/// 冻结
		/// </summary>
		Freezed = 2,
	}
}
