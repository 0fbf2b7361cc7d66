/*
 * Employee status codes starting at 1; an unset field reads 0, matching neither OnTheJob nor
 * Dimission.
 */
namespace PRINENOR.BizComponents.SystemBasic.Entities.Enums
{
	/// <summary>
	/// 员工状态
	/// </summary>
	public enum EmployeeStatus
	{
		OnTheJob = 1,
		Dimission = 2,
	}
}
