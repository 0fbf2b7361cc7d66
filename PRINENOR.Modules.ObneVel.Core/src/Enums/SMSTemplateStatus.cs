namespace PRINENOR.Modules.ObneVel.Core.Enums {
	/// <summary>
	/// 短信模板状态
	/// </summary>
	public enum SMSTemplateStatus {
		/// <summary>
		/// 启用
		/// </summary>
		Enabled = 1,

		/// <summary>
		/// 停用
		/// </summary>
		Disabled = 2,
	}
}
