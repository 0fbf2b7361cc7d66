/*
 * Static entry points for employee records. Each creates a fresh DataAccess.Employee per call,
 * forwards the arguments, and wraps any failure in a plain Exception. The messages repeat the
 * class name after CODE_PATH, so a failure in GetEntity reads
 * "Core.Employee.Employee.GetEntity(...):" followed by the inner message. The GetList overloads
 * fetch a DataTable and map each row to an EmployeeInfo here, column by column, instead of asking
 * the data-access object to convert rows.
 */
using System;
using System.Data;
using System.Collections.Generic;
using PRINENOR.Utils;
using PRINENOR.BizComponents.SystemBasic.Entities.Models;
using PRINENOR.BizComponents.SystemBasic.DataInterface.DataAccess;

namespace PRINENOR.BizComponents.SystemBasic.DataInterface
{
    /// <summary> 
    /// [业务逻辑类]
    /// </summary> 
    public class Employee
    {
        //代码块名称空间
        private const string CODE_PATH = "Core.Employee.";

        /// <summary>
        /// Every member is static; the constructor does nothing.
        /// </summary>
        public Employee()
        { }

        #region General Operations

        /// <summary>
        /// 根据主健获取实体;
        /// </summary>
        /// <param name="employee_Code">主健</param>
        /// <returns>返回employee_Code实体</returns>
        public static EmployeeInfo GetEntity(string employee_Code)
        {
            // The key is a string employee code. The data-access result is returned unchanged,
            // whatever it is for an unknown code.
            try
            {
                DataAccess.Employee dao = new DataAccess.Employee();
                return dao.GetEntity(employee_Code);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "Employee.GetEntity(...):" + ex.Message);
            }
        }

        /// <summary>
        /// (通用方法)根据过滤条件和排序字段，获取数据列表(不分页)
        /// </summary>
        /// <param name="sqlFilter">String sqlFilter数据过滤条件(SQL-Where条件子句-不带Where,示例：Employee_Code='abc' and RealName like '%w3%')</param>
        /// <param name="orderBy">String orderByExpression排序(参数例子:Employee_Code ASC,RealName DESC)</param>
        /// <returns>DataTable</returns>
        public static DataTable GetDataList(string sqlFilter, string orderBy)
        {
            // The filter and sort text pass through unchanged to the data-access layer, which
            // decides how they are checked and turned into SQL.
            try
            {
                DataAccess.Employee dao = new DataAccess.Employee();
                return dao.GetDataList(sqlFilter, orderBy);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "Employee.GetDataList(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 获取分页数据列表
        /// </summary>
        /// <param name="currPage">当前页</param>
        /// <param name="pageSize">每页大小</param>
        /// <param name="sqlFilter">数据过滤条件</param>
        /// <param name="orderBy">排序</param>
        /// <returns>DataTable</returns>
        public static DataTable GetDataList(int currPage, int pageSize, string sqlFilter, string orderBy)
        {
            // How currPage and pageSize map to rows is decided by the data-access layer.
            try
            {
                DataAccess.Employee dao = new DataAccess.Employee();
                return dao.GetDataList(currPage, pageSize, sqlFilter, orderBy);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "Employee.GetDataList(...):" + ex.Message);
            }
        }

        /// <summary>
        /// (通用方法)根据过滤条件，获取数据列表记录数
        /// </summary>
        /// <param name="sqlFilter">String sqlFilter数据过滤条件(SQL-Where条件子句-不带Where,示例：Employee_Code='abc' and RealName like '%w3%')</param>
        public static int GetDataListCnt(string sqlFilter)
        {
            // Use the same filter as the paged query, so a page count computed from it matches the
            // pages returned.
            try
            {
                DataAccess.Employee dao = new DataAccess.Employee();
                return dao.GetDataListCnt(sqlFilter);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "Employee.GetDataListCnt(...):" + ex.Message);
            }
        }
        #endregion

        /// <summary>
        /// Use condition to get a List instance
        /// </summary>
        /// <param name="sqlCondition">condition of filter</param>
        /// <param name="orderBy">orderBy expresion</param>
        /// <returns>List実体集</returns>
        public static List<EmployeeInfo> GetList(string sqlCondition, string orderBy)
        {
            // Conversion runs inside this try, and ConvertDataTableToEntityList has no catch of
            // its own. So a missing column or a bad date surfaces as
            // "Core.Employee.Employee.GetList(...):" plus the inner message.
            try
            {
                DataAccess.Employee dao = new DataAccess.Employee();
                DataTable dtb = dao.GetDataList(sqlCondition, orderBy);
                return ConvertDataTableToEntityList(dtb);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "Employee.GetList(...):" + ex.Message);
            }
        }

        /// <summary>
        /// Use condition to get a List instance
        /// </summary>
        /// <param name="currPage">current page</param>
        /// <param name="pageSize">page size</param>
        /// <param name="sqlFilter">condition of filter</param>
        /// <param name="orderBy">orderBy expresion</param>
        /// <returns>List実体集</returns>
        public static List<EmployeeInfo> GetList(int currPage, int pageSize, string sqlFilter, string orderBy)
        {
            // Only the rows of the requested page are fetched and converted.
            try
            {
                DataAccess.Employee dao = new DataAccess.Employee();
                DataTable dtb = dao.GetDataList(currPage, pageSize, sqlFilter, orderBy);
                return ConvertDataTableToEntityList(dtb);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "Employee.GetList(...):" + ex.Message);
            }
        }
        #region 辅助方法

        /// <summary>
        /// 将数据表转换成实体List
        /// </summary>
        /// <param name="dtb">数据表</param>
        /// <returns>实体List</returns>
        private static List<EmployeeInfo> ConvertDataTableToEntityList(DataTable dtb)
        {
            // An empty table gives an empty list, never null. The table must contain all eighteen
            // columns read below. The DataRow indexer throws for any column that is absent, even
            // one whose value would have been null.
            List<EmployeeInfo> result = new List<EmployeeInfo>();
            EmployeeInfo entity = null;
            // Each row gets its own new EmployeeInfo, so list entries never share an instance, and
            // the list keeps the table's row order.
            for (int i = 0; i < dtb.Rows.Count; i++)
            {
                entity = new EmployeeInfo();
                DataRow row = dtb.Rows[i];
                // A DBNull value skips the assignment, so that property keeps whatever value a new
                // EmployeeInfo has. Text properties are filled with ToString, so a non-text column
                // arrives as its text form.
                if (row["Employee_Code"] != System.DBNull.Value) entity.Employee_Code = row["Employee_Code"].ToString();  //员工编码
                if (row["Employee_Name"] != System.DBNull.Value) entity.Employee_Name = row["Employee_Name"].ToString();  //员工姓名
                if (row["Sex"] != System.DBNull.Value) entity.Sex = row["Sex"].ToString();  //性别
                // Convert.ToDateTime returns a DateTime column value as it is. A text value is
                // parsed with the current culture and throws a FormatException if it is not a
                // date.
                if (row["BirthDate"] != System.DBNull.Value) entity.BirthDate = Convert.ToDateTime(row["BirthDate"]);  //出生日期
                if (row["IDCardNo"] != System.DBNull.Value) entity.IDCardNo = row["IDCardNo"].ToString();  //身份证号
                if (row["MobileNo"] != System.DBNull.Value) entity.MobileNo = row["MobileNo"].ToString();  //手机号码
                if (row["Contact_Address"] != System.DBNull.Value) entity.Contact_Address = row["Contact_Address"].ToString();  //联系地址
                if (row["Dept_Code"] != System.DBNull.Value) entity.Dept_Code = row["Dept_Code"].ToString();  //所属部门
                if (row["Duty_Code"] != System.DBNull.Value) entity.Duty_Code = row["Duty_Code"].ToString();  //职务
                if (row["Remark"] != System.DBNull.Value) entity.Remark = row["Remark"].ToString();  //备注
                if (row["Shop_Code"] != System.DBNull.Value) entity.Shop_Code = row["Shop_Code"].ToString();  //门店编码
                // The status flag stays a string, exactly as stored, and is not turned into a
                // bool. The same holds for Is_SysDefine and Is_Show below.
                if (row["Status"] != System.DBNull.Value) entity.Status = row["Status"].ToString();  //状态(Y直接有效,N无效)
                // This date is converted the same way as BirthDate.
                if (row["Create_Date"] != System.DBNull.Value) entity.Create_Date = Convert.ToDateTime(row["Create_Date"]);  //最后修改日期
                if (row["Operator_Code"] != System.DBNull.Value) entity.Operator_Code = row["Operator_Code"].ToString();  //操作人编码
                if (row["Operator_Name"] != System.DBNull.Value) entity.Operator_Name = row["Operator_Name"].ToString();  //操作人
                if (row["Is_SysDefine"] != System.DBNull.Value) entity.Is_SysDefine = row["Is_SysDefine"].ToString();  //是否系统定义
                if (row["Is_Show"] != System.DBNull.Value) entity.Is_Show = row["Is_Show"].ToString();  //是否在菜单中显示
                if (row["Input_Code"] != System.DBNull.Value) entity.Input_Code = row["Input_Code"].ToString();  //助记符
                result.Add(entity);
            }
            return result;
        }
        #endregion
    }
}
