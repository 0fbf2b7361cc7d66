/*
 * Exposes gift category dictionary reads as static methods. Each one creates a new
 * DataAccess.GiftCategory and returns its entity, DataTable or count. The GetList overloads fetch
 * the same table as the matching GetDataList call and turn every row into a GiftCategoryInfo
 * through ConvertDataTableToEntityList. No state is shared, so the calls need no particular order.
 * Failures, including mapping errors, are rethrown as a plain Exception whose message begins with
 * CODE_PATH and the method name.
 */
using System;
using System.Collections.Generic;
using System.Data;

namespace PRINENOR.BizComponents.SystemBasic.DataInterface
{
	/// <summary>
	/// 礼品类别
	/// </summary>
	public class GiftCategory
	{
		/// <summary>
		/// Prefix for rethrown messages. A failed count, for example, reports
		/// "Core.GiftCategoryDict.GiftCategoryDict.GetDataListCnt(...):" followed by the original
		/// message.
		/// </summary>
		private const string CODE_PATH = "Core.GiftCategoryDict.";//此类代码路径

		///// <summary>
		///// 创建自己的实例
		///// </summary>
		public GiftCategory()
		{
			
		}

        /// <summary>
        /// 返回礼品类别字典实体
        /// </summary>
        /// <param name="category_Code">礼品类别代码</param>
        /// <returns>礼品类别字典实体</returns>
        public static PRINENOR.BizComponents.SystemBasic.Entities.Models.GiftCategoryInfo GetEntity(string category_Code)
        {
            try
            {
                DataAccess.GiftCategory dataAccess = new DataAccess.GiftCategory();
                // The category code is passed on unchecked. The result, including the case where
                // no category matches, comes from the data-access layer.
                return dataAccess.GetEntity(category_Code);
            }
            catch (Exception ex)
            {
                // Only the message text survives; the caught exception is not attached as
                // InnerException.
                throw new Exception(CODE_PATH + "GiftCategoryDict.GetEntity(...):" + ex.Message);
            }
        }

		/// <summary>
		/// 返回礼品类别字典列表
		/// </summary>
		/// <param name="sqlFilter">查询条件</param>
		/// <param name="orderBy">排序</param>
		/// <returns>礼品类别字典列表</returns>
		public static DataTable GetDataList(string sqlFilter, string orderBy) 
		{
			try
			{
				DataAccess.GiftCategory dataAccess = new DataAccess.GiftCategory();
				// Filter and order strings are forwarded exactly as given.
				return dataAccess.GetDataList(sqlFilter, orderBy);
			}
			catch (Exception ex)
			{
				throw new Exception(CODE_PATH + "GiftCategoryDict.GetDataList(...):" + ex.Message);
			}
		}

		/// <summary>
		/// 返回分页礼品类别字典列表
		/// </summary>
		/// <param name="currPage">当前页</param>
		/// <param name="pageSize">每页显示的记录数</param>
		/// <param name="sqlFilter">查询条件</param>
		/// <param name="orderBy">排序</param>
		/// <returns>表示符合条件的礼品类别字典列表</returns>
		public static DataTable GetDataList(int currPage, int pageSize, string sqlFilter, string orderBy) 
		{
			try
			{
				DataAccess.GiftCategory dataAccess = new DataAccess.GiftCategory();
				// Paging values are not validated here; their meaning is set by the data-access
				// method.
				return dataAccess.GetDataList(currPage, pageSize, sqlFilter, orderBy);
			}
			catch (Exception ex) 
			{
				throw new Exception(CODE_PATH + "GiftCategoryDict.GetDataList(...):" + ex.Message);
			}
		}

		/// <summary>
		/// 获取表示礼品类别记录个数
		/// </summary>
		/// <param name="sqlFilter">SQL过滤条件</param>
		/// <returns>符合条件的礼品类别记录总个数</returns>
		public static int GetDataListCnt(string sqlFilter) 
		{
			try
			{
				DataAccess.GiftCategory dataAccess = new DataAccess.GiftCategory();
				// Counts with the filter alone, so the result is the total for that sqlFilter
				// across all pages rather than the size of one page.
				return dataAccess.GetDataListCnt(sqlFilter);
			}
			catch (Exception ex) 
			{
				throw new Exception(CODE_PATH + "GiftCategoryDict.GetDataListCnt(...):" + ex.Message);
			}
		}

		/// <summary>
		/// 返回礼品类别字典实体表示的不分页列表，适用于指定相应条件（可为空）来获取相应列表权限（可为空）。
		/// </summary>
		/// <param name="sqlCondition">指定的条件</param>
		/// <param name="orderBy">排序方法</param>
		/// <returns>礼品类别字典实体表示的列表</returns>
		public static List<PRINENOR.BizComponents.SystemBasic.Entities.Models.GiftCategoryInfo> GetList(string sqlCondition, string orderBy) 
		{
			try 
			{
				DataAccess.GiftCategory dataAccess = new DataAccess.GiftCategory();
				// Reading and mapping both sit inside the try, so a missing column or a bad value
				// is reported with the GetList prefix.
				DataTable dtbResult = dataAccess.GetDataList(sqlCondition, orderBy);
				List<PRINENOR.BizComponents.SystemBasic.Entities.Models.GiftCategoryInfo> lstGiftCategoryDictEntity = ConvertDataTableToEntityList(dtbResult);	//转换实体。
				return lstGiftCategoryDictEntity;
			}
			catch(Exception ex)
			{
				throw new Exception(CODE_PATH + "GiftCategoryDict.GetList(...):" + ex.Message);
			}
		}

		/// <summary>
		/// 返回分页礼品类别字典实体表示的列表，适用于指定相应条件（可为空）来获取相应列表权限（可为空）。
		/// </summary>
		/// <param name="currPage">当前页</param>
		/// <param name="pageSize">每页显示记录数</param>
		/// <param name="sqlFilter">指定的条件</param>
		/// <param name="orderBy">排序方法</param>
		/// <returns>礼品类别字典实体表示的列表</returns>
		public static List<PRINENOR.BizComponents.SystemBasic.Entities.Models.GiftCategoryInfo> GetList(int currPage, int pageSize, string sqlFilter, string orderBy) 
		{
			try 
			{
				DataAccess.GiftCategory dataAccess = new DataAccess.GiftCategory();
				// Only the requested page's rows reach the mapper.
				DataTable dtbResult = dataAccess.GetDataList(currPage, pageSize, sqlFilter, orderBy);
				List<PRINENOR.BizComponents.SystemBasic.Entities.Models.GiftCategoryInfo> lstGiftCategoryDictEntity = ConvertDataTableToEntityList(dtbResult);	//转换实体。
				return lstGiftCategoryDictEntity;
			} 
			catch(Exception ex) 
			{
				throw new Exception(CODE_PATH + "GiftCategoryDict.GetList(...):" + ex.Message);
			}
		}

		/// <summary>
		/// 将Datatable转换为礼品类别实体列表。
		/// </summary>
		/// <param name="dtb">礼品类别已转换为字典项的Datatable。</param>
		/// <returns>礼品类别实体列表</returns>
		private static List<PRINENOR.BizComponents.SystemBasic.Entities.Models.GiftCategoryInfo> ConvertDataTableToEntityList(DataTable dtb) 
		{
			// One GiftCategoryInfo per row, in row order; an empty table yields an empty list.
			List<PRINENOR.BizComponents.SystemBasic.Entities.Models.GiftCategoryInfo> lstGiftCategoryDictInfo = new List<PRINENOR.BizComponents.SystemBasic.Entities.Models.GiftCategoryInfo>();	//礼品类别实体列表。
			PRINENOR.BizComponents.SystemBasic.Entities.Models.GiftCategoryInfo GiftCategoryDictInfo = null;	//礼品类别实体。
			for(int i = 0; i < dtb.Rows.Count; i++) 
			{
				GiftCategoryDictInfo = new PRINENOR.BizComponents.SystemBasic.Entities.Models.GiftCategoryInfo();
				DataRow dr = dtb.Rows[i];

				// Category_Code, Category_Name and Status must all be columns of the table,
				// because the DataRow indexer throws ArgumentException on an unknown name. A
				// DBNull value leaves the property at its constructed default.
				if(dr["Category_Code"] != System.DBNull.Value) 
				{
                    GiftCategoryDictInfo.Category_Code = dr["Category_Code"].ToString();
				}
				if(dr["Category_Name"] != System.DBNull.Value) 
				{
                    GiftCategoryDictInfo.Category_Name = dr["Category_Name"].ToString();
				}
				if(dr["Status"] != System.DBNull.Value) 
				{
                    GiftCategoryDictInfo.Status = dr["Status"].ToString();
				}

				lstGiftCategoryDictInfo.Add(GiftCategoryDictInfo);
			}
			return lstGiftCategoryDictInfo;
		}
	}
}
