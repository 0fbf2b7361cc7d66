namespace PRINENOR.Modules.ObneVel.Core.Enums {
	/// <summary>
    /// 储值卡状态
	/// </summary>
	public enum PointCardStatus {
		/// <summary>
		/// 启用
		/// </summary>
		Enabled = 1,

		/// <summary>
		/// 禁用
		/// </summary>
		Disabled = 2,
	}
}
