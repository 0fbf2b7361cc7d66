namespace PRINENOR.Modules.ObneVel.Core.Enums {
	/// <summary>
	/// 提成模式
	/// </summary>
	public enum ChargeItemCommisionType {
        /// <summary>
        /// 未设置
        /// </summary>
        None=0,

		/// <summary>
		/// 按金额比例提成
		/// </summary>
		ByRate = 1,
		/// <summary>
		/// 按单次总金额提成
		/// </summary>
		ByAmount = 2
	}
}
