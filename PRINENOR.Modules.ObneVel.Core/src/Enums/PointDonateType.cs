namespace PRINENOR.Modules.ObneVel.Core.Enums {
	/// <summary>
	/// 赠送类型
	/// </summary>
	public enum PointDonateType {
		/// <summary>
		/// 免费赠
		/// </summary>
		FreeDonate = 1,

		/// <summary>
		/// 充值赠
		/// </summary>
		ChargeDonate = 2,

		/// <summary>
		/// 消费赠
		/// </summary>
		ConsumeDonate = 3,
	}
}
