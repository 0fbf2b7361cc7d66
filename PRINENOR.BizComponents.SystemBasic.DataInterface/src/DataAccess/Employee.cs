/*
 * Reads employees: one row by code from the employee table, plus lists, paged lists and counts
 * from a query that joins each employee to its shop (inner join) and its duty (left join), so the
 * results carry Shop_Name and Duty_Name. Because the join sits inside a derived table, caller
 * filters and sort expressions can use those joined columns as well as employee columns. The list,
 * paged and count methods take the same bare-condition filter and reject one that begins with
 * WHERE or AND. Failures are rethrown with a "DAL.Employee.Employee.<method>(...):" message
 * prefix.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using PRINENOR.FX.Core;
using PRINENOR.FX.Core.Config;
using PRINENOR.Utils;
using PRINENOR.BizComponents.SystemBasic.Entities.Models;

namespace PRINENOR.BizComponents.SystemBasic.DataInterface.DataAccess
{
    /// <summary>
    /// 数据层：员工表
    /// </summary>
    public class Employee : DAOBase
    {
        private const string CODE_PATH = "DAL.Employee.";

        /// <summary>
        /// Static, so it is set before the instance SQL strings below are built from it.
        /// </summary>
        private static string Tb_Prefix = DBConfig.Tb_Prefix;
        private SqlParameter[] parms;
        private string SQL_GETENTITY = "SELECT * FROM " + Tb_Prefix + "Employees WHERE Employee_Code=@Employee_Code";
        /// <summary>
        /// Employees without a matching shop row drop out because of the inner join, while a
        /// missing duty only leaves Duty_Name null; wrapping the join as T lets the appended WHERE
        /// and ORDER BY use the joined column names.
        /// </summary>
        private string SQL_GETLIST = "SELECT * FROM (SELECT e.*,s.Shop_Name,duty.Duty_Name FROM " + Tb_Prefix + "Employees e INNER JOIN " + Tb_Prefix + "Shops s on e.Shop_Code=s.Shop_Code LEFT JOIN " + Tb_Prefix + "Duties duty on e.Duty_Code=duty.Duty_Code) AS T";
        /// <summary>
        /// This starting value is replaced inside GetDataListCnt before it is ever used in a query.
        /// </summary>
        private string SQL_GETLIST_CNT = @"SELECT COUNT(*) FROM {0}";
        private string PRO_GETLIST = Tb_Prefix + "Pager201301";

        #region 实体
        /// <summary>
        /// 获取一个实体对象
        /// </summary>
        public EmployeeInfo GetEntity(string employee_Code)
        {
            // Returned unfilled when no employee has the code, so a miss never shows up as null.
            EmployeeInfo entity = new EmployeeInfo();
                try
            {

                SqlParameter[] sqlParams = GetKeyParameter(employee_Code);
                // Reads the employee table alone, not the join, so shop and duty names are not
                // loaded into the entity here.
                SqlDataReader dr = SQLHelper.ExecuteReader(DBConfig.ConnectionString, CommandType.Text, SQL_GETENTITY, sqlParams);
                if (dr.Read())
                {
                    entity.Employee_Code = dr["Employee_Code"].ToString();
                    entity.Employee_Name = dr["Employee_Name"].ToString();
                    entity.Sex = dr["Sex"].ToString();
                    // Only the two date columns are guarded against DBNull, because
                    // Convert.ToDateTime cannot accept it; a null date leaves the property at its
                    // default, while null text columns become empty strings.
                    if (dr["BirthDate"] != DBNull.Value) entity.BirthDate = Convert.ToDateTime(dr["BirthDate"]);
                    entity.IDCardNo = dr["IDCardNo"].ToString();
                    entity.MobileNo = dr["MobileNo"].ToString();
                    entity.Contact_Address = dr["Contact_Address"].ToString();
                    entity.Dept_Code = dr["Dept_Code"].ToString();
                    entity.Type_Code = dr["Type_Code"].ToString();
                    entity.Duty_Code = dr["Duty_Code"].ToString();
                    entity.Remark = dr["Remark"].ToString();
                    entity.Shop_Code = dr["Shop_Code"].ToString();
                    entity.Status = dr["Status"].ToString();
                    if (dr["Create_Date"] != DBNull.Value) entity.Create_Date = Convert.ToDateTime(dr["Create_Date"]);
                    entity.Operator_Code = dr["Operator_Code"].ToString();
                    entity.Operator_Name = dr["Operator_Name"].ToString();
                    entity.Is_SysDefine = dr["Is_SysDefine"].ToString();
                    entity.Is_Show = dr["Is_Show"].ToString();
                    entity.Input_Code = dr["Input_Code"].ToString();
                             }
                dr.Close();
                return entity;
            }
            catch (Exception ex)
            {
                // The rethrown exception keeps only the original message, prefixed as
                // "DAL.Employee.Employee.GetEntity(...):".
                throw new Exception(CODE_PATH + "Employee.GetEntity(...):" + ex.Message);
            }
        }

        #endregion

        #region 数据列表
        /// <summary>
        /// 取数据列表
        /// </summary>
        /// <param name="sqlFilter">sql过滤字符串，如:using like '%well%' and  name='test'</param>
        /// <param name="orderBy">排序字段，如: using desc, name asc</param>
        /// <returns></returns>
        public DataTable GetDataList(string sqlFilter, string orderBy)
        {
            sqlFilter = (sqlFilter == null) ? String.Empty : sqlFilter;
            String sqlFilterUpper = sqlFilter.ToUpper().Trim();
            if (sqlFilterUpper.StartsWith("WHERE"))
            {
                throw new Exception("参数[sqlFilter]的值不能以\"where\"开头！");
            }
            if (sqlFilterUpper.StartsWith("AND"))
            {
                throw new Exception("参数[sqlFilter]的值不能以\"and\"开头！");
            }
            // Example: filter "Shop_Name like '%A%'" and order "Employee_Name" append " WHERE 1=1
            // AND Shop_Name like '%A%' ORDER BY Employee_Name" to the joined query, filtering the
            // derived table T.
            string sql = SQL_GETLIST;
            if (!String.IsNullOrEmpty(sqlFilter))
            {
                sql += " WHERE 1=1 AND " + sqlFilter;
            }
            if (!String.IsNullOrEmpty(orderBy))
            {
                sql += " ORDER BY " + orderBy;
            }
            try
            {
                return SQLHelper.ExecuteDataset(DBConfig.ConnectionString, CommandType.Text, sql).Tables[0];
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "Employee.GetDataList(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 取数据列表，支持分页
        /// </summary>
        /// <param name="currPage">当前页码</param>
        /// <param name="pageSize">页大小</param>
        /// <param name="sqlFilter">sql过滤字符串，如: using = '1' and recordnum like '%2%'</param>
        /// <param name="orderBy">排序字段，如: using desc, sex asc, age</param>
        /// <returns></returns>
        public DataTable GetDataList(int currPage, int pageSize, string sqlFilter, string orderBy)
        {
            sqlFilter = (sqlFilter == null) ? String.Empty : sqlFilter;
            String sqlFilterUpper = sqlFilter.ToUpper().Trim();
            if (sqlFilterUpper.StartsWith("WHERE"))
            {
                throw new Exception("参数[sqlFilter]的值不能以\"where\"开头！");
            }
            if (sqlFilterUpper.StartsWith("AND"))
            {
                throw new Exception("参数[sqlFilter]的值不能以\"and\"开头！");
            }
            SqlParameter[] parms;
            DataSet ds;
            // The joined query, wrapped in parentheses, is passed where the other classes pass a
            // plain table name, so the pager works over the joined rows; Employee_Code is the key
            // field it receives.
            string tbName = @"(" + SQL_GETLIST + ")";
            parms = new SqlParameter[] {
					SQLHelper.MakeInParam("@TableName", SqlDbType.VarChar, tbName),
					SQLHelper.MakeInParam("@SqlFilter", SqlDbType.VarChar, sqlFilter),
					SQLHelper.MakeInParam("@KeyFieldName", SqlDbType.VarChar, "Employee_Code"),
					SQLHelper.MakeInParam("@OrderBy", SqlDbType.VarChar, orderBy),
					SQLHelper.MakeInParam("@PageIndex", SqlDbType.Int, currPage),
					SQLHelper.MakeInParam("@PageSize", SqlDbType.Int, pageSize)
				};

            try
            {
                ds = SQLHelper.ExecuteDataset(ConnectionString, CommandType.StoredProcedure, PRO_GETLIST, parms);
                return ds.Tables[0];
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "Employee.GetDataList(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 取数据列表数
        /// </summary>
        /// <param name="sqlFilter">sql过滤字符串，如: using = '1' and recordnum like '%2%'</param>
        /// <returns></returns>
        public int GetDataListCnt(string sqlFilter)
        {
            try
            {
                sqlFilter = (sqlFilter == null) ? String.Empty : sqlFilter;
                String sqlFilterUpper = sqlFilter.ToUpper().Trim();
                if (sqlFilterUpper.StartsWith("WHERE"))
                {
                    throw new Exception("参数[sqlFilter]的值不能以\"where\"开头！");
                }
                if (sqlFilterUpper.StartsWith("AND"))
                {
                    throw new Exception("参数[sqlFilter]的值不能以\"and\"开头！");
                }
                if (!String.IsNullOrEmpty(sqlFilter))
                {
                    sqlFilter = "WHERE " + sqlFilter;
                }

                // Rebuilds the count query on every call by wrapping the joined query as derived
                // table t, so the count covers the same rows the list methods return and the
                // filter can use joined columns.
                SQL_GETLIST_CNT = string.Format(@"SELECT COUNT(*) FROM {0}", "(" + SQL_GETLIST + ") as t");
                // Example: filter "Status='1'" gives "SELECT COUNT(*) FROM (<joined query>) as t
                // WHERE Status='1'"; with no filter, only a trailing space follows.
                string sql = SQL_GETLIST_CNT + " " + sqlFilter;

                return (int)SQLHelper.ExecuteScalar(ConnectionString, CommandType.Text, sql);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "Employee.GetDataListCnt(...):" + ex.Message);
            }
        }
        #endregion

        #region 私有函数

        /// <summary>
        /// 设置一个SqlParameter的主键
        /// </summary>
        private SqlParameter[] GetKeyParameter(string employee_Code)
        {
            // Creates the single @Employee_Code parameter that SQL_GETENTITY binds.
            SqlParameter[] parms = new SqlParameter[]{
                    SQLHelper.MakeInParam("@Employee_Code",  SqlDbType.VarChar,   employee_Code)    
            };
            return parms;
        }

        #endregion

    }

}
