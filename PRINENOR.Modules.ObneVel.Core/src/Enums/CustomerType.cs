namespace PRINENOR.Modules.ObneVel.Core.Enums {
	/// <summary>
	/// 客户类型
	/// </summary>
	public enum CustomerType {
		/// <summary>
		/// 会员
		/// </summary>
		Member = 1,

		/// <summary>
		/// 自由客户
		/// </summary>
		FreeCustomer =2
	}
}
