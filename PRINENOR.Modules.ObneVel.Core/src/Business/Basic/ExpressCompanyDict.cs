/*
 * Business-layer wrapper for logistics company records, delegating each operation to one
 * data-access object of the same class name. Add and Update reject a duplicate Company_Name
 * through ExistsByName before writing, and Add also takes a fresh code from GetNewCode. The other
 * public methods pass their arguments straight to the data layer. Each public method catches any
 * exception and throws a new plain Exception that carries only the inner message, prefixed by
 * CODE_PATH and the method name. The GetList overloads turn the data layer's DataTable into
 * entities through ConvertDataTableToEntityList.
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
	/// 物流公司 对象:(T_ExpressCompanyDict)业务类
	/// </summary>
	public class ExpressCompanyDict
	{
		#region 属性字段...

        /// <summary>
        /// Prefix for wrapped messages. A failing Add reads
        /// "Core.ExpressCompanyDict.ExpressCompanyDict.Add(...):" followed by the inner message. It
        /// is an instance field, not a const.
        /// </summary>
        private String CODE_PATH = "Core.ExpressCompanyDict.";
		/// <summary>
		/// Created once in the constructor and shared by every method of this instance.
		/// </summary>
		private PRINENOR.Modules.ObneVel.Core.DataAccess.Basic.ExpressCompanyDict companyObj;
		
		#endregion

		#region 构造函数...
		
		/// <summary>
		/// 构造函数
		/// </summary>
		public ExpressCompanyDict()
		{
			companyObj = new PRINENOR.Modules.ObneVel.Core.DataAccess.Basic.ExpressCompanyDict();			
		}
		
		#endregion	
				
		#region 插入...
		
		/// <summary>
		/// 插入数据
		/// </summary>
		/// <param name="entity">实体对象</param>
		/// <returns></returns>
		public bool Add(ExpressCompanyDictInfo entity, out string errorMsg, params Object[] args)						
		{
            // errorMsg stays null unless the name check fails. A false result from the data layer
            // also leaves it null.
            errorMsg = null;

			try
			{
                // The name check runs before the code is generated, so a rejected add uses no
                // code.
                if (ExistsByName(entity.Company_Name))
                {
                    errorMsg = "系统中已经存在名称为[" + entity.Company_Name + "]的物流公司！";
                    // A name conflict is reported through errorMsg and false, not thrown. Callers
                    // must check both the result and errorMsg.
                    return false;
                }

                // Any Company_Code already set on the entity is replaced.
                entity.Company_Code = GetNewCode();                

                // The data layer's result is returned unchanged, so false here comes with a null
                // errorMsg.
                return companyObj.Insert(entity);				
			}
			catch (Exception ex)
			{
                // The new exception has no inner exception set, so the original type and stack
                // trace are not kept.
                throw new Exception(CODE_PATH + "ExpressCompanyDict.Add(...):" + ex.Message);
			}
		}		
		
		#endregion	
		
		#region 修改...
		
		/// <summary>
		/// 删除数据
		/// </summary>
		/// <param name="supplier_Code">supplier_Code</param>
		/// <returns></returns>
        public bool Delete(string supplier_Code, out string errorMsg, params Object[] args)							
		{
            errorMsg = null;

			try
			{
                // The code is passed through as given. No check is made here for records that
                // still refer to this company.
                return companyObj.Delete(supplier_Code);				
			}
			catch (Exception ex)
			{
                throw new Exception(CODE_PATH + "ExpressCompanyDict.Delete(...):" + ex.Message);
			}
		}
		
		/// <summary>
		/// 更新
		/// </summary>
		/// <param name="entity">对象实体</param>
		/// <returns></returns>
        public bool Update(ExpressCompanyDictInfo entity, string oldName, out string errorMsg, params Object[] args)	
		{
            errorMsg = null;

			try
			{
                // The comparison is exact and case-sensitive. Changing only the letter case still
                // triggers the existence check.
                if (entity.Company_Name != oldName && ExistsByName(entity.Company_Name))
                {
                    errorMsg = "系统中已经存在名称为[" + entity.Company_Name + "]的物流公司！";
                    return false;
                }
                
                // The entity is written with whatever Company_Code it carries. Update never
                // regenerates the code.
                return companyObj.Update(entity);
			}
			catch (Exception ex)
			{
                throw new Exception(CODE_PATH + "ExpressCompanyDict.Update(...):" + ex.Message);
			}

		}
		
		/// <summary>
		/// Unlike the other write methods, this has no errorMsg and no name check. Key and value go
		/// to the data layer unchanged.
		/// </summary>
		public bool UpdateStatus(string key,string value)
		{
			try
			{
				return companyObj.UpdateStatus(key,value);
			}
			catch (Exception ex)
			{
                throw new Exception(CODE_PATH + "ExpressCompanyDict.UpdateStatus(...):" + ex.Message);
			}			
		}
		#endregion
		
		#region 统计
		/// <summary>
		/// 根据主键进行查找是否存在
		/// </summary>
		/// <param name="supplier_Code">supplier_Code</param>
		/// <returns></returns>
        public bool ExistsByID(string supplier_Code)
        {
			try
			{
                return companyObj.ExistsByID(supplier_Code);
			}
			catch (Exception ex)
			{
                throw new Exception(CODE_PATH + "ExpressCompanyDict.ExistsByID(...):" + ex.Message);
			}
		}

        /// <summary>
        /// Used by Add and Update to block duplicate company names.
        /// </summary>
        public bool ExistsByName(string supplier_Name)
        {
            try
            {
                // Add and Update both depend on this result. An exception here surfaces from them
                // wrapped twice, once with each method's prefix.
                return companyObj.ExistsByName(supplier_Name);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "ExpressCompanyDict.ExistsByName(...):" + ex.Message);
            }
        }
		#endregion		
	
		#region 查询...
		
        public ExpressCompanyDictInfo GetEntity(string supplier_Code)
		{
			try
			{
                return companyObj.GetEntity(supplier_Code);
			}
			catch (Exception ex)
			{
                throw new Exception(CODE_PATH + "ExpressCompanyDict.GetEntity(...):" + ex.Message);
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
				// sqlFilter and orderBy are handed on unchanged, with no escaping or validation at
				// this layer.
				return companyObj.GetDataList(sqlFilter, orderBy);
			}
			catch (Exception ex)
			{
                throw new Exception(CODE_PATH + "ExpressCompanyDict.GetDataList(...):" + ex.Message);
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
				// Paging arguments are not range-checked here. How page numbers and sizes are read
				// is left to the data layer.
				return companyObj.GetDataList(currPage, pageSize, sqlFilter , orderBy);
			}
			catch (Exception ex)
			{
                throw new Exception(CODE_PATH + "ExpressCompanyDict.GetDataList(...):" + ex.Message);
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
                // Takes the same filter form as GetDataList, so a caller can use the same filter
                // for a total count beside a paged list.
                return companyObj.GetDataListCnt(sqlFilter);                
			}
			catch (Exception ex)
			{
                throw new Exception(CODE_PATH + "ExpressCompanyDict.GetDataListCnt(...):" + ex.Message);
			}
		}
        
		/// <summary>
		/// 获得模型列表 参数:sqlCondition:传入的 Sql查询条件 orderBy:排序方式
		/// </summary>
		/// <param name="sqlCondition"></param>
		/// <returns></returns>		
		public List<ExpressCompanyDictInfo> GetList(string sqlCondition, string orderBy)								
       	{
			try
			{
				DataTable dtb = companyObj.GetDataList(sqlCondition, orderBy);
				
				// Entities from this path carry only the three columns that
				// ConvertDataTableToEntityList reads.
				return ConvertDataTableToEntityList(dtb);
			}
			catch (Exception ex)
			{
                throw new Exception(CODE_PATH + "ExpressCompanyDict.GetList(...):" + ex.Message);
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
        public List<ExpressCompanyDictInfo> GetList(int currPage, int pageSize, string sqlFilter, string orderBy)
		{
			try
			{
				// Same paging call as the DataTable overload, then the same row-to-entity
				// conversion.
				DataTable dtb = companyObj.GetDataList(currPage, pageSize, sqlFilter, orderBy);
				List<ExpressCompanyDictInfo> list = ConvertDataTableToEntityList(dtb);		
						
				return list;    
			}
			catch (Exception ex)
			{
                throw new Exception(CODE_PATH + "ExpressCompanyDict.GetList(...):" + ex.Message);
			}
		}
		
		/// <summary>
		/// 将DataTable转化为实体对象的LIST
		/// </summary>
		/// <param name="dtb"></param>
		/// <returns></returns>
        private List<ExpressCompanyDictInfo> ConvertDataTableToEntityList(DataTable dtb)
		{
            List<ExpressCompanyDictInfo> list = new List<ExpressCompanyDictInfo>();
            ExpressCompanyDictInfo entity = null;
			// An empty table gives an empty list, not null.
			for (int i = 0; i < dtb.Rows.Count; i++)
			{
                entity = new ExpressCompanyDictInfo();
				// Each named column must exist in the table, or the DataRow indexer throws and the
				// caller wraps the error.
				DataRow dtr = dtb.Rows[i];	

                // A DBNull column leaves that property at its default value. Any other value is
                // stored through ToString.
                if (dtr["Company_Code"] != DBNull.Value) { entity.Company_Code = dtr["Company_Code"].ToString(); }
                if (dtr["Company_Name"] != DBNull.Value) { entity.Company_Name = dtr["Company_Name"].ToString(); }
                if (dtr["Input_Code"] != DBNull.Value) { entity.Input_Code = dtr["Input_Code"].ToString(); }

				list.Add(entity); 
			}
			return list;
		}
		
		#endregion

        #region 其它

        /// <summary>
        /// Builds the next code from ExpressCompany_Dict. A result of 1 becomes "1001" (for
        /// example, 1 gives "1001"), and other values pass through unchanged.
        /// </summary>
        public string GetNewCode()
        {
            try
            {
                // The next code is derived from the Company_Code column of the prefixed
                // ExpressCompany_Dict table. Two concurrent calls run separately and can return
                // the same value.
                int codeVal = DBUtils.GetMaxValue(DBConfig.Tb_Prefix + "ExpressCompany_Dict", "Company_Code", true);
                // The number becomes a string with no padding, so 5 gives "5" and 1002 gives
                // "1002".
                string code = codeVal.ToString();
                if (code == "1") code = "1001";
                return code;
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "ExpressCompanyDict.GetNewCode(...):" + ex.Message);
            }
        }

        #endregion
			
	}
}
