/*
 * Holds "0000" as the fixed code of the top administrator employee.
 */
namespace PRINENOR.Modules.ObneVel.Core.Enums
{
    public class EmployeeConst
    {
        /// <summary>
        /// 最高管理员员工编码
        /// </summary>
        public const string ADMINISTRATOR_EMPLOYEE_CODE = "0000";
    }
}
