/*
 * Provides the business layer for employee records by passing each call to one data-access
 * Employee object created in the constructor. Adding an employee first derives a new Employee_Code
 * from the current maximum in the employees table and then inserts. The other writes and lookups
 * delegate directly to the data layer. List queries get a DataTable from the data layer and map
 * each row into an EmployeeInfo through a shared converter. Every method catches any exception and
 * throws a new one whose message starts with CODE_PATH plus the method name.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using PRINENOR.Modules.ObneVel.Core.Config;
using PRINENOR.Modules.ObneVel.Core.Enums;
using PRINENOR.Modules.ObneVel.Core.DataAccess;
using PRINENOR.Modules.ObneVel.Core.Model;
using PRINENOR.Modules.ObneVel.Core.Model.Basic;

namespace PRINENOR.Modules.ObneVel.Core.Business.Basic
{
	/// <summary>
	/// Employee 对象:(T_Employees)业务类
	/// </summary>
	public class Employee
	{
		#region 属性字段...

        /// <summary>
        /// Prefix placed before the method name in every rethrown message, e.g.
        /// "Core.Employee.Employee.Delete(...):" followed by the original exception's message.
        /// </summary>
        private String CODE_PATH = "Core.Employee.";
		/// <summary>
		/// Single data-access instance owned by this object and reused by every method; it is
		/// created once in the constructor.
		/// </summary>
		private PRINENOR.Modules.ObneVel.Core.DataAccess.Basic.Employee employeeObj;
		
		#endregion

		#region 构造函数...
		
		/// <summary>
		/// 构造函数
		/// </summary>
		public Employee()
		{
			employeeObj = new PRINENOR.Modules.ObneVel.Core.DataAccess.Basic.Employee();			
		}
		
		#endregion	
				
		#region 插入...
		
		/// <summary>
		/// 插入数据
		/// </summary>
		/// <param name="entity">实体对象</param>
		/// <returns></returns>
		public bool Add(EmployeeInfo entity, out string errorMsg, params Object[] args)						
		{
            // Callers get null here; failures reach them as exceptions rather than through
            // errorMsg.
            errorMsg = null;

			try
			{				
                // The table name is built from DBConfig.Tb_Prefix, so the lookup follows the
                // configured prefix; the integer returned by DBUtils.GetMaxValue becomes the new
                // code as text.
                int codeVal = DBUtils.GetMaxValue(DBConfig.Tb_Prefix + "Employees", "Employee_Code", true);
                string code = codeVal.ToString();
                // A result of 1 is replaced so the first code is "1001"; any other value is used
                // as is, e.g. 1007 gives "1007".
                if (code == "1") code = "1001";
                // Any Employee_Code already set on entity is overwritten, and the caller's object
                // carries the assigned code afterwards.
                entity.Employee_Code = code;

				// Returns whatever the data layer reports for the insert.
				return employeeObj.Insert(entity);				
			}
			catch (Exception ex)
			{
                // Only the caught exception's message text goes into the new exception, after the
                // location prefix.
                throw new Exception(CODE_PATH + "Employee.Add(...):" + ex.Message);
			}
		}		
		
		#endregion	
		
		#region 修改...
		
		/// <summary>
		/// 删除数据
		/// </summary>
		/// <param name="employee_Code">employee_Code</param>
		/// <returns></returns>
        public bool Delete(string employee_Code, out string errorMsg, params Object[] args)							
		{
            errorMsg = null;

			try
			{
                // Delete, Update, UpdateStatus and the lookups below add only the exception
                // wrapping around the data-access call of the same name.
                return employeeObj.Delete(employee_Code);				
			}
			catch (Exception ex)
			{
                throw new Exception(CODE_PATH + "Employee.Delete(...):" + ex.Message);
			}
		}
		
		/// <summary>
		/// 更新
		/// </summary>
		/// <param name="entity">对象实体</param>
		/// <returns></returns>
        public bool Update(EmployeeInfo entity, out string errorMsg, params Object[] args)	
		{
            errorMsg = null;

			try
			{
                return employeeObj.Update(entity);
			}
			catch (Exception ex)
			{
                throw new Exception(CODE_PATH + "Employee.Update(...):" + ex.Message);
			}

		}
		
		/// <summary>
		/// Unlike Add, Delete and Update, this takes no errorMsg or args; key and value are passed
		/// straight to the data layer.
		/// </summary>
		public bool UpdateStatus(string key,string value)
		{
			try
			{
				return employeeObj.UpdateStatus(key,value);
			}
			catch (Exception ex)
			{
                throw new Exception(CODE_PATH + "Employee.UpdateStatus(...):" + ex.Message);
			}
			
		}
		#endregion
		
		#region 统计
		/// <summary>
		/// 根据主键进行查找是否存在
		/// </summary>
		/// <param name="employee_Code">employee_Code</param>
		/// <returns></returns>
        public bool ExistsByID(string employee_Code)
        {
			try
			{
                return employeeObj.ExistsByID(employee_Code);
			}
			catch (Exception ex)
			{
                throw new Exception(CODE_PATH + "Employee.ExistsByID(...):" + ex.Message);
			}
		}

        public bool ExistsByName(string employee_Name)
        {
            try
            {
                return employeeObj.ExistsByName(employee_Name);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "Employee.ExistsByName(...):" + ex.Message);
            }
        }
		#endregion		
	
		#region 查询...
		
        /// <summary>
        /// Returns whatever the data layer produces for the code, with no further checks at this
        /// level.
        /// </summary>
        public EmployeeInfo GetEntity(string employee_Code)
		{
			try
			{
                return employeeObj.GetEntity(employee_Code);
			}
			catch (Exception ex)
			{
                throw new Exception(CODE_PATH + "Employee.GetEntity(...):" + ex.Message);
			}
		}
				
		/// <summary>
		/// 得到数据,返回DataTable
		/// </summary>
		/// <param name="sqlFilter">Sql查询条件</param>
		/// <param name="orderBy">排序方式</param>
		/// <returns>DataTable</returns>
		public DataTable GetDataList(string sqlFilter, string orderBy)							
		{
			try
			{                
				// sqlFilter and orderBy are handed on unchanged; this layer neither builds nor
				// checks the SQL text.
				return employeeObj.GetDataList(sqlFilter, orderBy);
			}
			catch (Exception ex)
			{
                throw new Exception(CODE_PATH + "Employee.GetDataList(...):" + ex.Message);
			}
		}
		
		/// <summary>
		/// 获取分页对象(DataTable)
		/// </summary>
		/// <param name="currPage">当前页</param>
		/// <param name="pageSize">每页大小</param>
		/// <param name="sqlFilter">Sql查询条件</param>
		/// <param name="orderBy">排序方式</param>
		/// <returns></returns>
		public DataTable GetDataList(int currPage, int pageSize, string sqlFilter, string orderBy)											
		{
			try
			{
				// currPage and pageSize are passed as given; any bounds rules are those of the
				// data layer.
				return employeeObj.GetDataList(currPage, pageSize, sqlFilter , orderBy);
			}
			catch (Exception ex)
			{
                throw new Exception(CODE_PATH + "Employee.GetDataList(...):" + ex.Message);
			}
		}
		
		/// <summary>
		/// 得到记录数
		/// </summary>
		/// <param name="sqlFilter">Sql查询条件</param>
		/// <returns>记录数</returns>
        public int GetDataListCnt(string sqlFilter)
		{
			try
			{
                return employeeObj.GetDataListCnt(sqlFilter);                
			}
			catch (Exception ex)
			{
                throw new Exception(CODE_PATH + "Employee.GetDataListCnt(...):" + ex.Message);
			}
		}
        
		/// <summary>
		/// 获得模型列表 参数:sqlCondition:传入的 Sql查询条件 orderBy:排序方式
		/// </summary>
		/// <param name="sqlCondition"></param>
		/// <returns></returns>		
		public List<EmployeeInfo> GetList(string sqlCondition, string orderBy)								
       	{
			try
			{
				// Runs the same query as GetDataList(sqlFilter, orderBy), then converts the rows
				// to entities.
				DataTable dtb = employeeObj.GetDataList(sqlCondition, orderBy);
				
				return ConvertDataTableToEntityList(dtb);
			}
			catch (Exception ex)
			{
                throw new Exception(CODE_PATH + "Employee.GetList(...):" + ex.Message);
			}
		}
		
		/// <summary>
		/// 列表(可用于分页页面)
		/// </summary>
		/// <param name="currPage">当前页</param>
		/// <param name="pageSize">页面大小</param>
		/// <param name="sqlFilter">Sql查询条件</param>
		/// <param name="orderBy">排序方式</param>
		/// <returns></returns>
        public List<EmployeeInfo> GetList(int currPage, int pageSize, string sqlFilter, string orderBy)
		{
			try
			{
				DataTable dtb = employeeObj.GetDataList(currPage, pageSize, sqlFilter, orderBy);
				// Only the rows of the requested page are converted.
				List<EmployeeInfo> list = ConvertDataTableToEntityList(dtb);		
						
				return list;    
			}
			catch (Exception ex)
			{
                throw new Exception(CODE_PATH + "Employee.GetList(...):" + ex.Message);
			}
		}
		
		/// <summary>
		/// 将DataTable转化为实体对象的LIST
		/// </summary>
		/// <param name="dtb"></param>
		/// <returns></returns>
        private List<EmployeeInfo> ConvertDataTableToEntityList(DataTable dtb)
		{
			// An empty table yields an empty list rather than null.
			List<EmployeeInfo> list = new List<EmployeeInfo>();
			EmployeeInfo entity = null;
			for (int i = 0; i < dtb.Rows.Count; i++)
			{
				// A fresh EmployeeInfo per row, so list items never share state.
				entity = new EmployeeInfo();
				DataRow dtr = dtb.Rows[i];	

				// Each named column must exist in the table or the DataRow indexer throws; a
				// DBNull value leaves the property at its EmployeeInfo default.
				if (dtr["Employee_Code"] != DBNull.Value) { entity.Employee_Code = dtr["Employee_Code"].ToString(); }
				if (dtr["Employee_Name"] != DBNull.Value) { entity.Employee_Name = dtr["Employee_Name"].ToString(); }
                if (dtr["Sex"] != DBNull.Value) { entity.Sex = dtr["Sex"].ToString(); }
                // BirthDate and Create_Date go through Convert.ToDateTime; every other column,
                // including Status, Is_SysDefine and Is_Show, is copied as a string via ToString.
                if (dtr["BirthDate"] != DBNull.Value) { entity.BirthDate = Convert.ToDateTime(dtr["BirthDate"]); }
                if (dtr["IDCardNo"] != DBNull.Value) { entity.IDCardNo = dtr["IDCardNo"].ToString(); }
                if (dtr["MobileNo"] != DBNull.Value) { entity.MobileNo = dtr["MobileNo"].ToString(); }
                if (dtr["Contact_Address"] != DBNull.Value) { entity.Contact_Address = dtr["Contact_Address"].ToString(); }
                if (dtr["Dept_Code"] != DBNull.Value) { entity.Dept_Code = dtr["Dept_Code"].ToString(); }
                if (dtr["Shop_Code"] != DBNull.Value) { entity.Shop_Code = dtr["Shop_Code"].ToString(); }
				if (dtr["Status"] != DBNull.Value) { entity.Status = dtr["Status"].ToString(); }
                if (dtr["Create_Date"] != DBNull.Value) { entity.Create_Date = Convert.ToDateTime(dtr["Create_Date"]); }
                if (dtr["Operator_Code"] != DBNull.Value) { entity.Operator_Code = dtr["Operator_Code"].ToString(); }
                if (dtr["Operator_Name"] != DBNull.Value) { entity.Operator_Name = dtr["Operator_Name"].ToString(); }
                if (dtr["Is_SysDefine"] != DBNull.Value) { entity.Is_SysDefine = dtr["Is_SysDefine"].ToString(); }
				if (dtr["Is_Show"] != DBNull.Value) { entity.Is_Show = dtr["Is_Show"].ToString(); }
                if (dtr["Input_Code"] != DBNull.Value) { entity.Input_Code = dtr["Input_Code"].ToString(); }

				list.Add(entity); 
			}
			return list;
		}
		
		#endregion
			
	}
}
