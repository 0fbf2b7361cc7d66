namespace PRINENOR.Modules.ObneVel.Core.Enums {
	/// <summary>
	/// 日清明细业务类型
	/// </summary>
	public enum DayAccountItemBizType {
		/// <summary>
		/// 充值收款
		/// </summary>
		CZSK = 1,

		/// <summary>
		/// 销费收款
		/// </summary>
		XFSK =2,

		/// <summary>
		/// 进出库销税收款
		/// </summary>
		JCKXSSK = 3,
        /// <summary>
        /// 提现
        /// </summary>
        Tx =4
	}
}
