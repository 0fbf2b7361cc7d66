namespace PRINENOR.Modules.ObneVel.Core.Enums {
	/// <summary>
	/// 短信-模板类别状态
	/// </summary>
	public enum SMSTemplateCategoryStatus {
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
