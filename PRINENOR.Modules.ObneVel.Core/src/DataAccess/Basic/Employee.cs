/*
 * Employee data access on TableDAO for the Employees table, passing Employee_Code and
 * Employee_Name to the base.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using PRINENOR.Modules.ObneVel.Core.Model.Basic;

namespace PRINENOR.Modules.ObneVel.Core.DataAccess.Basic
{
    /// <summary>
    /// [DAL] Employees
    /// </summary>
    public class Employee : TableDAO<EmployeeInfo>
    {
        public Employee() : base("Employees", "Employee_Code", "Employee_Name") { }

        /// <summary>员工列表；表的别名为 e（员工下拉的条件写作 e.Shop_Code、e.Status……）</summary>
        public new DataTable GetDataList(string sqlFilter, string orderBy)
        {
            // A null or empty orderBy adds no ORDER BY. Because this is declared new, it runs only
            // when called through an Employee reference, not through a TableDAO one.
            return Query("SELECT * FROM " + TableName + " e" + Where(sqlFilter) + (string.IsNullOrEmpty(orderBy) ? "" : " ORDER BY " + orderBy), null);
        }
    }
}
