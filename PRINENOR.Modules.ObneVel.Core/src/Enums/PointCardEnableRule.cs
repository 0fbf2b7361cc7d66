namespace PRINENOR.Modules.ObneVel.Core.Enums {
	/// <summary>
	/// 储值卡生效规则
	/// </summary>
	public enum PointCardEnableRule {
		/// <summary>
		/// 立即生效
		/// </summary>
		Enable_Immediate = 1,

		/// <summary>
		/// 次月生效
		/// </summary>
		Enable_NextMonth = 2,
	}
}
