/*
 * Reads and writes employee rows in the prefixed Employees table through SQLHelper, and maps them
 * to and from EmployeeInfo. Insert and Update send all nineteen columns built by GetParameters.
 * Delete, ExistsByID and GetEntity share the single-key parameter from GetKeyParameter. The list
 * and count queries are built on SQL_GETLIST, which joins in shop, duty and type names. It is run
 * either as plain text with a caller's filter and order, or through a paging stored procedure.
 * Each public method rethrows failures from its query as a new Exception whose message starts with
 * the class path and method name.
 */
using System;
using System.Data;
using System.Data.SqlClient;

using PRINENOR.BizComponents.SystemBasic.Entities.Models;
using PRINENOR.Utils;

namespace PRINENOR.Modules.Membershop.Core.DataAccess.Basic
{
    /// <summary>
    /// 数据库访问类：Employee。
    /// </summary>
    public class Employee : DAOBase
    {
        /// <summary>
        /// 代码的路径
        /// </summary>
        private const string CODE_PATH = "DAL.Employee.";
        /// <summary>
        /// CODE_PATH and CODE_NAME are joined into the prefix of every rethrown message, e.g.
        /// "DAL.Employee.Employee.Insert(...):" followed by the original message.
        /// </summary>
        private const string CODE_NAME = "Employee";

        /// <summary>
        /// Instance field shared by Insert, Update and UpdateStatus, so it holds whichever array
        /// was built last; the other methods declare a local of the same name that hides it.
        /// </summary>
        SqlParameter[] parms;
        /// <summary>
        /// 插入一条新记录。
        /// </summary>
        /// <returns></returns>
        public bool Insert(EmployeeInfo entity)
        {
            try
            {
                // Parameter names from GetParameters must match the @names in SQL_INSERT, since
                // values are bound by name, not by position.
                parms = GetParameters(entity);
                int effectLine = SQLHelper.ExecuteNonQuery(Config.DBConfig.ConnectionString, CommandType.Text,
                    SQL_INSERT, parms);
                // Returns true when at least one row was inserted; a database error such as a
                // constraint violation ends in the catch below instead of returning false.
                return effectLine > 0;
            }
            catch (Exception ex)
            {
                // Only the message is carried into the new Exception; the original exception
                // object, its type and its stack trace are not attached.
                throw new Exception(CODE_PATH + CODE_NAME + ".Insert(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 删除一条记录。
        /// </summary>
        /// <returns></returns>
        public bool Delete(string employee_Code)
        {
            try
            {
                // Delete matches on Employee_Code alone and returns false when no row had that
                // code.
                SqlParameter[] parms = this.GetKeyParameter(employee_Code);
                int effectLine = SQLHelper.ExecuteNonQuery(Config.DBConfig.ConnectionString, CommandType.Text,
                    SQL_DELETE, parms);
                return effectLine > 0;
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + CODE_NAME + ".Delete(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 修改一条记录。
        /// </summary>
        /// <returns></returns>
        public bool Update(EmployeeInfo entity)
        {
            try
            {
                // Update reuses the full nineteen-value set, so every column is overwritten with
                // the entity's values; to keep existing values, start from an entity loaded by
                // GetEntity.
                parms = this.GetParameters(entity);
                int effectLine = SQLHelper.ExecuteNonQuery(Config.DBConfig.ConnectionString, CommandType.Text,
                    SQL_UPDATE, parms);
                // False means no row had the entity's Employee_Code.
                return effectLine > 0;
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + CODE_NAME + ".Update(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 修改一条记录的状态。
        /// </summary>
        /// <returns></returns>
        public bool UpdateStatus(string key, string value)
        {
            try
            {
                // key is the Employee_Code to match and value is the new Status; only the Status
                // column changes.
                parms = new SqlParameter[]
                {
                    SQLHelper.MakeInParam("@Status", SqlDbType.VarChar, value),
                    SQLHelper.MakeInParam("@Employee_Code", SqlDbType.VarChar , key)
                };
                int effectLine = SQLHelper.ExecuteNonQuery(Config.DBConfig.ConnectionString, CommandType.Text,
                    SQL_UPDATE_STATUS,
                    parms);
                // True when at least one row's status was updated.
                return effectLine > 0;
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + CODE_NAME + ".UpdateStatus(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 判断相应的记录是否存在。
        /// </summary>
        /// <param name="employee_Code">主键值.</param>
        /// <returns></returns>
        public bool ExistsByID(string employee_Code)
        {
            bool exists = false;
            try
            {
                // Runs the same query as GetEntity but only checks whether a first row arrives.
                SqlParameter[] parms = this.GetKeyParameter(employee_Code);
                SqlDataReader dr = SQLHelper.ExecuteReader(Config.DBConfig.ConnectionString, CommandType.Text,
                    SQL_EXISTS_BY_ID,
                    parms);
                // One Read is enough: any matching row makes the result true, and the remaining
                // rows are not read.
                if (dr.Read())
                {
                    exists = true;
                }
                // The reader is closed here after the check, as nothing else in the method closes
                // it.
                dr.Close();
                return exists;
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + CODE_NAME + ".ExistsByID(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 判断相应的记录是否存在。
        /// </summary>
        /// <param name="employee_Name">判断的关键字.</param>
        /// <returns></returns>
        public bool ExistsByName(string employee_Name)
        {
            bool exists = false;
            try
            {
                // Employee_Name is not the key, so several employees may share a name; the result
                // is true if any one of them matches exactly.
                SqlParameter[] parms = { SQLHelper.MakeInParam("@Employee_Name", SqlDbType.VarChar , employee_Name) };
                SqlDataReader dr = SQLHelper.ExecuteReader(Config.DBConfig.ConnectionString, CommandType.Text,
                    SQL_EXISTS_BY_NAME,
                    parms);
                if (dr.Read())
                {
                    exists = true;
                }
                dr.Close();
                return exists;
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + CODE_NAME + ".ExistsByName(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 判断相应的记录是否存在。
        /// </summary>
        /// <param name="employee_Name">姓名.</param>
        /// <param name="mobileNo">手机号码.</param>
        public bool ExistsByNameAndMobileNo(string employee_Name, string mobileNo)
        {
            bool exists = false;
            try
            {
                // Name and mobile number must both match on the same row, e.g. a row with the name
                // but another number does not count.
                SqlParameter[] parms = 
                {
                    SQLHelper.MakeInParam("@Employee_Name",SqlDbType.VarChar,employee_Name),
                    SQLHelper.MakeInParam("@MobileNo",SqlDbType.VarChar,mobileNo)
                };
                SqlDataReader dr = SQLHelper.ExecuteReader(Config.DBConfig.ConnectionString, CommandType.Text,
                    SQL_EXISTS_BY_NAMEANDMOBILENO, parms);
                if (dr.Read())
                {
                    exists = true;
                }
                dr.Close();
                return exists;
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + CODE_NAME + ".ExistsByNameAndMobileNo(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 获取相应的记录的一个实体。
        /// </summary>
        /// <param name="employee_Code">主键值.</param>
        /// <returns></returns>
        public EmployeeInfo GetEntity(string employee_Code)
        {
            // Created before the query so that a missing code still returns an object: when no row
            // matches, the caller gets this EmployeeInfo with the values its constructor set, not
            // null.
            EmployeeInfo sp_entity = new EmployeeInfo();
            try
            {
                SqlParameter[] parms = this.GetKeyParameter(employee_Code);
                SqlDataReader dr = SQLHelper.ExecuteReader(Config.DBConfig.ConnectionString, CommandType.Text,
                    SQL_GETENTITY, parms);
                // Only the first matching row is mapped.
                if (dr.Read())
                {
                    // ToString on a DBNull column gives an empty string, so null text columns
                    // become "" rather than null.
                    sp_entity.Employee_Code = dr["Employee_Code"].ToString();
                    sp_entity.Employee_Name = dr["Employee_Name"].ToString();
                    sp_entity.Sex = dr["Sex"].ToString();
                    // Date columns are checked for DBNull first because Convert.ToDateTime throws
                    // on DBNull; a null BirthDate leaves the property as constructed.
                    if (dr["BirthDate"] != DBNull.Value) sp_entity.BirthDate = Convert.ToDateTime(dr["BirthDate"]);
                    sp_entity.IDCardNo = dr["IDCardNo"].ToString();
                    sp_entity.MobileNo = dr["MobileNo"].ToString();
                    sp_entity.Contact_Address = dr["Contact_Address"].ToString();
                    sp_entity.Dept_Code = dr["Dept_Code"].ToString();
                    sp_entity.Type_Code = dr["Type_Code"].ToString();
                    sp_entity.Duty_Code = dr["Duty_Code"].ToString();
                    sp_entity.Remark = dr["Remark"].ToString();
                    sp_entity.Shop_Code = dr["Shop_Code"].ToString();
                    sp_entity.Status = dr["Status"].ToString();
                    // Same guard for Create_Date.
                    if (dr["Create_Date"] != DBNull.Value) sp_entity.Create_Date = Convert.ToDateTime(dr["Create_Date"]);
                    sp_entity.Operator_Code = dr["Operator_Code"].ToString();
                    sp_entity.Operator_Name = dr["Operator_Name"].ToString();
                    sp_entity.Is_SysDefine = dr["Is_SysDefine"].ToString();
                    sp_entity.Is_Show = dr["Is_Show"].ToString();
                    sp_entity.Input_Code = dr["Input_Code"].ToString();
                }
                dr.Close();
                return sp_entity;
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + CODE_NAME + ".GetEntity(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 获取记录列表
        /// </summary>
        /// <param name="sqlFilter">sql语句的where部分，什么都不加</param>
        /// <param name="orderBy">sql语句的order by部分，什么都不加</param>
        /// <returns></returns>
        public DataTable GetDataList(string sqlFilter, string orderBy)
        {
            // A null filter is treated as empty, so no WHERE clause is added.
            sqlFilter = sqlFilter == null ? string.Empty : sqlFilter;
            string sqlFilterUpper = sqlFilter.ToUpper().Trim();
            // The filter is checked after trimming and upper-casing, so "  where ..." or "And ..."
            // is rejected; these exceptions are thrown before the try block and so carry no
            // class-path prefix.
            if (sqlFilterUpper.StartsWith("WHERE"))
            {
                throw new Exception("参数[sqlFilter]的值不能以\"where\"开头！");
            }
            else if (sqlFilterUpper.StartsWith("AND"))
            {
                throw new Exception("参数[sqlFilter]的值不能以\"and\"开头！");
            }

            // SQL_GETLIST ends in a derived table aliased T, so the appended WHERE and ORDER BY
            // act on the joined result and may name Shop_Name, Duty_Name or Type_Name. Example:
            // sqlFilter "Status='1'" and orderBy "Employee_Name" give SQL_GETLIST + " WHERE 1=1
            // AND Status='1' ORDER BY Employee_Name".
            string filter = this.SQL_GETLIST;
            if (!string.IsNullOrEmpty(sqlFilter))
            {
                // The 1=1 term lets the caller's condition follow AND directly.
                filter += " WHERE 1=1 AND " + sqlFilter;
            }
            if (!string.IsNullOrEmpty(orderBy))
            {
                filter += " ORDER BY " + orderBy;
            }

            try
            {
                // Uses Config.DBConfig.ConnectionString with no parameters and returns the first
                // table of the result set.
                DataSet ds = SQLHelper.ExecuteDataset(Config.DBConfig.ConnectionString, CommandType.Text, filter);
                return ds.Tables[0];
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + CODE_NAME + ".GetDataList(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 获取记录列表（通过存储过程获取）
        /// </summary>
        /// <param name="currPage"></param>
        /// <param name="pageSize"></param>
        /// <param name="sqlFilter">sql语句的查询条件，【不支持 and 或 where 开头】</param>
        /// <param name="orderBy">排序，【不支持 order by 开头】</param>
        /// <returns></returns>
        public DataTable GetDataList(int currPage, int pageSize, string sqlFilter, string orderBy)
        {
            // Same null handling and WHERE/AND check as the unpaged overload.
            sqlFilter = sqlFilter == null ? string.Empty : sqlFilter;
            string filterString = sqlFilter.ToUpper().Trim();
            if (filterString.StartsWith("WHERE"))
            {
                throw new Exception("参数[sqlFilter]的值不能以\"where\"开头！");
            }
            else if (filterString.StartsWith("AND"))
            {
                throw new Exception("参数[sqlFilter]的值不能以\"and\"开头！");
            }

            // The list query is passed in parentheses as @TableName, i.e. as a subquery rather
            // than a table name. Its inner join to Shops leaves out employees whose Shop_Code
            // matches no shop, while its left joins keep employees without a duty or type, with
            // null names.
            string sqlTableName = "(" + SQL_GETLIST + ")";

            // Employee_Code is given as @KeyFieldName; the filter and order are passed without
            // WHERE or ORDER BY keywords, as the checks above require for the filter.
            SqlParameter[] parms = {
				                        SQLHelper.MakeInParam("@TableName", SqlDbType.VarChar, sqlTableName),
				                        SQLHelper.MakeInParam("@SqlFilter", SqlDbType.VarChar, sqlFilter),
				                        SQLHelper.MakeInParam("@KeyFieldName",SqlDbType.VarChar , "Employee_Code"),
				                        SQLHelper.MakeInParam("@OrderBy",SqlDbType.VarChar ,orderBy),
				                        SQLHelper.MakeInParam("@PageIndex",SqlDbType.Int ,currPage),
				                        SQLHelper.MakeInParam("@PageSize",SqlDbType.Int ,pageSize)
			                        };

            try
            {
                // Unlike the unpaged overload, this uses the ConnectionString member inherited
                // from DAOBase and runs the stored procedure named in PRO_GETLIST.
                DataSet ds = SQLHelper.ExecuteDataset(this.ConnectionString, CommandType.StoredProcedure, PRO_GETLIST,
                    parms);
                return ds.Tables[0];
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + CODE_NAME + ".GetDataList(...):" + ex.Message);
            }
        }




        /// <summary>
        /// 获取记录数
        /// </summary>
        /// <param name="sqlFilter">sql语句的filter部分，什么都不加</param>
        /// <returns></returns>
        public int GetDataListCnt(string sqlFilter)
        {
            // Validation sits inside the try here, so its messages are rewrapped with the
            // class-path prefix.
            try
            {
                sqlFilter = sqlFilter == null ? string.Empty : sqlFilter;
                string sqlFilterUpper = sqlFilter.ToUpper().Trim();
                if (sqlFilterUpper.StartsWith("WHERE"))
                {
                    throw new Exception("参数[sqlFilter]的值不能以\"where\"开头！");
                }
                else if (sqlFilterUpper.StartsWith("AND"))
                {
                    throw new Exception("参数[sqlFilter]的值不能以\"and\"开头！");
                }

                if (!string.IsNullOrEmpty(sqlFilter))
                {
                    // Here WHERE is added without the "1=1 AND" used by GetDataList.
                    sqlFilter = "WHERE " + sqlFilter;
                }
                // Fills the {0} placeholder with the list query aliased t and stores the result
                // back in the field. On later calls the text has no placeholder left, so Format
                // returns it unchanged and the query stays the same. Example: filter "Status='1'"
                // yields "SELECT COUNT(*) FROM (" + SQL_GETLIST + ") as t WHERE Status='1'".
                this.SQL_GETLIST_CNT = string.Format(SQL_GETLIST_CNT, "(" + SQL_GETLIST + ") as t");
                string filter = this.SQL_GETLIST_CNT + " " + sqlFilter;

                // COUNT(*) comes back as a boxed int, so the direct cast holds; the count covers
                // the same joined rows that GetDataList returns for the same filter.
                return (int)SQLHelper.ExecuteScalar(this.ConnectionString, CommandType.Text, filter);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + CODE_NAME + ".GetDataListCnt(...):" + ex.Message);
            }
        }



        /// <summary>
        /// 将EmployeeInfo中的属性值赋给SqlParameter[]
        /// </summary>
        /// <param name="entity">EmployeeInfo</param>
        /// <returns>SqlParameter[]</returns>
        private SqlParameter[] GetParameters(EmployeeInfo entity)
        {
            // Builds one named parameter per column of SQL_INSERT and SQL_UPDATE; the two dates
            // are typed DateTime and the rest VarChar.
            SqlParameter[] parms = {
				                        SQLHelper.MakeInParam("@Employee_Code",SqlDbType.VarChar,entity.Employee_Code),
				                        SQLHelper.MakeInParam("@Employee_Name",SqlDbType.VarChar,entity.Employee_Name),
				                        SQLHelper.MakeInParam("@Sex",SqlDbType.VarChar,entity.Sex),
				                        SQLHelper.MakeInParam("@BirthDate",SqlDbType.DateTime,entity.BirthDate),
				                        SQLHelper.MakeInParam("@IDCardNo",SqlDbType.VarChar,entity.IDCardNo),
				                        SQLHelper.MakeInParam("@MobileNo",SqlDbType.VarChar,entity.MobileNo),
				                        SQLHelper.MakeInParam("@Contact_Address",SqlDbType.VarChar,entity.Contact_Address),
				                        SQLHelper.MakeInParam("@Dept_Code",SqlDbType.VarChar,entity.Dept_Code),
				                        SQLHelper.MakeInParam("@Type_Code",SqlDbType.VarChar,entity.Type_Code),
				                        SQLHelper.MakeInParam("@Duty_Code",SqlDbType.VarChar,entity.Duty_Code),
				                        SQLHelper.MakeInParam("@Remark",SqlDbType.VarChar,entity.Remark),
				                        SQLHelper.MakeInParam("@Shop_Code",SqlDbType.VarChar,entity.Shop_Code),
				                        SQLHelper.MakeInParam("@Status",SqlDbType.VarChar,entity.Status),
				                        SQLHelper.MakeInParam("@Create_Date",SqlDbType.DateTime,entity.Create_Date),
				                        SQLHelper.MakeInParam("@Operator_Code",SqlDbType.VarChar,entity.Operator_Code),
				                        SQLHelper.MakeInParam("@Operator_Name",SqlDbType.VarChar,entity.Operator_Name),
				                        SQLHelper.MakeInParam("@Is_SysDefine",SqlDbType.VarChar,entity.Is_SysDefine),
				                        SQLHelper.MakeInParam("@Is_Show",SqlDbType.VarChar,entity.Is_Show),
				                        SQLHelper.MakeInParam("@Input_Code",SqlDbType.VarChar,entity.Input_Code)
			                        };
            return parms;
        }

        /// <summary>
        /// 返回主键参数
        /// </summary>
        /// <param name="employee_Code"></param>
        /// <returns></returns>
        private SqlParameter[] GetKeyParameter(string employee_Code)
        {
            // The single @Employee_Code parameter used by Delete, ExistsByID and GetEntity, all of
            // which match on Employee_Code.
            SqlParameter[] parms = { 
				                        SQLHelper.MakeInParam("@Employee_Code" , SqlDbType.VarChar ,employee_Code)
			                        };
            return parms;
        }

		/// <summary>
		/// Static, so it is set when the type is first used, before any instance field initializer
		/// below concatenates it into the SQL text; each statement therefore targets prefixed names
		/// such as Tb_Prefix + "Employees".
		/// </summary>
		private static string Tb_Prefix = PRINENOR.Modules.Membershop.Core.Config.DBConfig.Tb_Prefix;

		#region << SQL 语 句 >>
		private string SQL_INSERT=
			"INSERT INTO "+Tb_Prefix+"Employees("+
			"Employee_Code,Employee_Name,Sex,BirthDate,IDCardNo,MobileNo,Contact_Address,Dept_Code,Type_Code,Duty_Code,Remark,Shop_Code,Status,Create_Date,Operator_Code,Operator_Name,Is_SysDefine,Is_Show,Input_Code"+
			")VALUES("+
			"@Employee_Code,@Employee_Name,@Sex,@BirthDate,@IDCardNo,@MobileNo,@Contact_Address,@Dept_Code,@Type_Code,@Duty_Code,@Remark,@Shop_Code,@Status,@Create_Date,@Operator_Code,@Operator_Name,@Is_SysDefine,@Is_Show,@Input_Code"+
			")";
		
		private string SQL_DELETE=
			"DELETE FROM "+Tb_Prefix+"Employees WHERE Employee_Code=@Employee_Code";
		
		/// <summary>
		/// Employee_Code appears in both SET and WHERE with the same parameter, so the key of the
		/// matched row cannot be changed through Update.
		/// </summary>
		private string SQL_UPDATE=
			"UPDATE "+Tb_Prefix+"Employees SET "+
			"Employee_Code=@Employee_Code,Employee_Name=@Employee_Name,Sex=@Sex,BirthDate=@BirthDate,IDCardNo=@IDCardNo,MobileNo=@MobileNo,Contact_Address=@Contact_Address,Dept_Code=@Dept_Code,Type_Code=@Type_Code,Duty_Code=@Duty_Code,Remark=@Remark,Shop_Code=@Shop_Code,Status=@Status,Create_Date=@Create_Date,Operator_Code=@Operator_Code,Operator_Name=@Operator_Name,Is_SysDefine=@Is_SysDefine,Is_Show=@Is_Show,Input_Code=@Input_Code WHERE Employee_Code=@Employee_Code";

		private string SQL_UPDATE_STATUS=
			"UPDATE "+Tb_Prefix+"Employees SET Status=@Status WHERE Employee_Code=@Employee_Code";
		
		/// <summary>
		/// GetEntity selects all columns and reads them by name, so column order does not matter,
		/// but each name read there must exist in the table.
		/// </summary>
		private string SQL_GETENTITY=
			"SELECT * FROM "+Tb_Prefix+"Employees WHERE Employee_Code=@Employee_Code";

		/// <summary>
		/// Same text as SQL_GETENTITY; ExistsByID only needs to know whether a row comes back.
		/// </summary>
		private string SQL_EXISTS_BY_ID=
			"SELECT * FROM "+Tb_Prefix+"Employees WHERE Employee_Code=@Employee_Code";
		
		private string SQL_EXISTS_BY_NAME=
			"SELECT * FROM "+Tb_Prefix+"Employees WHERE Employee_Name=@Employee_Name";

        /// <summary>
        /// ExistsByNameAndMobileNo requires both values to match on one row.
        /// </summary>
        private string SQL_EXISTS_BY_NAMEANDMOBILENO =
			"SELECT * FROM "+Tb_Prefix+"Employees WHERE Employee_Name=@Employee_Name AND MobileNo=@MobileNo";

        // 读取列表：要取几个表的几个字段，可自行修改！
        private string SQL_GETLIST =
            "SELECT * FROM (" +
                "SELECT e.*,s.Shop_Name,duty.Duty_Name,et.Type_Name FROM " + Tb_Prefix + "Employees e INNER JOIN " +
                "" + Tb_Prefix + "Shops s on e.Shop_Code=s.Shop_Code " +
                "LEFT JOIN " + Tb_Prefix + "Duties duty on e.Duty_Code=duty.Duty_Code " +
                "LEFT JOIN " + Tb_Prefix + "Employee_Types et on e.Type_Code=et.Type_Code" +
            ") AS T";
		
        # endregion

        /// <summary>
        /// 获取记录数的SQL
        /// </summary>
        private string SQL_GETLIST_CNT = "SELECT COUNT(*) FROM {0}";

        /// <summary>
        /// 获取记录列表分页存储过程的名称
        /// </summary>
        private string PRO_GETLIST = Tb_Prefix+"Pager201301";
    }
}
