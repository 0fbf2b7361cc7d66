namespace PRINENOR.Modules.ObneVel.Core.Enums {
	/// <summary>
	/// 员工状态
	/// </summary>
	public enum EmployeeStatus {
		/// <summary>
		/// 在岗
		/// </summary>
		OnTheJob = 1,

		/// <summary>
		/// 离职
		/// </summary>
		Dimission = 2,
	}
}
