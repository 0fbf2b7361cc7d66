/*
 * Holds the fixed employee codes of the super administrator and of a shop administrator.
 */
namespace PRINENOR.BizComponents.SystemBasic.Entities.Enums
{
	public class EmployeeConst
	{
		/// <summary>
		/// 超级管理员的员工编码
		/// </summary>
		public const string ADMINISTRATOR_EMPLOYEE_CODE = "0000";


        /// <summary>
        /// 门店管理员的员工编码
        /// </summary>
        public const string ADMIN_EMPLOYEE_CODE = "1001";
	}
}
