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
    }
}
