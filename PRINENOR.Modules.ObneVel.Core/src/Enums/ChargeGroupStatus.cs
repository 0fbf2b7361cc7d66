namespace PRINENOR.Modules.ObneVel.Core.Enums {
	/// <summary>
	/// 收费项目分组状态
	/// </summary>
	public enum ChargeGroupStatus {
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
