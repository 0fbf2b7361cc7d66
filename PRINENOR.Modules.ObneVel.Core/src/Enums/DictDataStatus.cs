namespace PRINENOR.Modules.ObneVel.Core.Enums {
	/// <summary>
	/// 字典数据状态
	/// </summary>
	public enum DictDataStatus {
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
