namespace PRINENOR.Modules.ObneVel.Core.Enums {
	/// <summary>
	/// 储值卡类型
	/// </summary>
	public enum PointCardType {
		/// <summary>
		/// 免费消费型
		/// </summary>
		FreeConsume = 1,
		/// <summary>
		/// 定次消费型
		/// </summary>
		FixedConsume = 2
	}
}
