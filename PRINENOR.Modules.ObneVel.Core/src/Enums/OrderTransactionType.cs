namespace PRINENOR.Modules.ObneVel.Core.Enums {
	/// <summary>
	/// 交易类型
	/// </summary>
	public enum OrderTransactionType {
        /// <summary>
        /// 线上支付
        /// </summary>
		PayFirst = 1,
        /// <summary>
        /// 货到付款
        /// </summary>
		Huodaofukuan=2,
	}
}
