namespace PRINENOR.Modules.ObneVel.Core.Enums {
	/// <summary>
	/// 供应商类型
	/// </summary>
	public enum ChargeItemSupplierType {
		/// <summary>
		/// 供应商
		/// </summary>
		Supplier = 1,
		/// <summary>
		/// 其它
		/// </summary>
		Other = 9
	}
}
