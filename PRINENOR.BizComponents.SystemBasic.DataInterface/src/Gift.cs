/*
 * Gives callers static read access to gift dictionary records. Each method forwards its arguments
 * to a new DataAccess.Gift object and returns the entity, DataTable or count unchanged. The two
 * GetList overloads add one step: they take the DataTable from the matching GetDataList call and
 * map every row into a GiftInfo through ConvertDataTableToEntityList. No state is kept between
 * calls, because every method builds its own data-access object, so calls may come in any order.
 * Any exception, including one raised while mapping rows, is rethrown as a plain Exception whose
 * message starts with CODE_PATH and the method name.
 */
using System;
using System.Collections.Generic;
using System.Data;

namespace PRINENOR.BizComponents.SystemBasic.DataInterface
{
	/// <summary>
	/// 礼品字典
	/// </summary>
	public class Gift
	{
		/// <summary>
		/// Prefix for every rethrown message. Joined with the method text it yields, for example,
		/// "Core.GiftDict.GiftDict.GetEntity(...):" followed by the original message.
		/// </summary>
		private const string CODE_PATH = "Core.GiftDict.";//此类代码路径

		///// <summary>
		///// 创建自己的实例
		///// </summary>
		public Gift()
		{
			
		}

        /// <summary>
        /// 返回礼品字典实体
        /// </summary>
        /// <param name="rID">实体ID</param>
        /// <returns>礼品字典实体</returns>
        public static PRINENOR.BizComponents.SystemBasic.Entities.Models.GiftInfo GetEntity(int rID)
        {
            // Only the caught exception's message text is kept. The exception itself is not
            // attached as InnerException, so callers see neither its type nor its stack trace.
            try
            {
                DataAccess.Gift dataAccess = new DataAccess.Gift();
                // The data-access result for rID is returned as is; what comes back when no record
                // matches is decided by that layer.
                return dataAccess.GetEntity(rID);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "GiftDict.GetEntity(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 返回礼品字典实体
        /// </summary>
        /// <param name="itemCode">礼品代码</param>
        /// <returns>礼品字典实体</returns>
        public static PRINENOR.BizComponents.SystemBasic.Entities.Models.GiftInfo GetEntityByCode(string itemCode)
        {
            try
            {
                DataAccess.Gift dataAccess = new DataAccess.Gift();
                // Same lookup as GetEntity but keyed by the gift code string, which is passed on
                // without any check here.
                return dataAccess.GetEntityByCode(itemCode);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "GiftDict.GetEntityByCode(...):" + ex.Message);
            }
        }

		/// <summary>
		/// 返回礼品字典列表
		/// </summary>
		/// <param name="sqlFilter">查询条件</param>
		/// <param name="orderBy">排序</param>
		/// <returns>礼品字典列表</returns>
		public static DataTable GetDataList(string sqlFilter, string orderBy) 
		{
			try
			{
                DataAccess.Gift giftDictObj = new DataAccess.Gift();
				// sqlFilter and orderBy reach the data-access layer exactly as given; nothing here
				// checks or changes them.
				return giftDictObj.GetDataList(sqlFilter, orderBy);
			}
			catch (Exception ex)
			{
				throw new Exception(CODE_PATH + "GiftDict.GetDataList(..):" + ex.Message);
			}
		}

		/// <summary>
		/// 列出在交易指定[当前交易]内的实体数据
		/// </summary>
		/// <param name="sqlFilter">查询条件</param>
		/// <param name="orderBy">排序</param>
		/// <param name="trans">当前交易</param>
		/// <returns>礼品字典列表</returns>
		public static DataTable GetDataList(string sqlFilter, string orderBy, System.Data.SqlClient.SqlTransaction trans)
		{
			try
			{
				DataAccess.Gift giftDictObj = new DataAccess.Gift();
				// The caller's SqlTransaction is passed through so the read runs in it. Nothing
				// here commits or rolls it back, so the caller still owns it.
				return giftDictObj.GetDataList(sqlFilter, orderBy, trans);
			}
			catch (Exception ex)
			{
				// This message text matches the two-argument overload, so the text alone does not
				// show which overload failed.
				throw new Exception(CODE_PATH + "GiftDict.GetDataList(..):" + ex.Message); 
			}
		}

		/// <summary>
		/// 返回分页礼品字典列表
		/// </summary>
		/// <param name="currPage">当前页</param>
		/// <param name="pageSize">每页显示的记录数</param>
		/// <param name="sqlFilter">查询条件</param>
		/// <param name="orderBy">排序</param>
		/// <returns>表示符合条件的礼品字典列表</returns>
		public static DataTable GetDataList(int currPage, int pageSize, string sqlFilter, string orderBy) 
		{
			try
			{
                DataAccess.Gift giftDictObj = new DataAccess.Gift();
				// currPage and pageSize are not checked here; how a page number maps to rows is
				// set by the data-access method.
				return giftDictObj.GetDataList(currPage, pageSize, sqlFilter, orderBy);
			}
			catch (Exception ex) 
			{
				throw new Exception(CODE_PATH + "GiftDict.GetDataList(...):" + ex.Message); 
			}
		}

		/// <summary>
		/// 获取表示礼品记录个数
		/// </summary>
		/// <param name="sqlFilter">SQL过滤条件</param>
		/// <returns>符合条件的礼品记录总个数</returns>
		public static int GetDataListCnt(string sqlFilter) 
		{
			try
			{
                DataAccess.Gift giftDictObj = new DataAccess.Gift();
				// Only the filter is passed, with no paging or order, so the result is the total
				// for that filter. For example, 45 matches with pageSize 20 spans pages 1 to 3.
				return giftDictObj.GetDataListCnt(sqlFilter);
			}
			catch (Exception ex) 
			{
				throw new Exception(CODE_PATH + "GiftDict.GetDataListCnt(...):" + ex.Message); 
			}
		}

		/// <summary>
		/// 返回礼品字典实体表示的不分页列表，适用于指定相应条件（可为空）来获取相应列表权限（可为空）。
		/// </summary>
		/// <param name="sqlCondition">指定的条件</param>
		/// <param name="orderBy">排序方法</param>
		/// <returns>礼品字典实体表示的列表</returns>
		public static List<PRINENOR.BizComponents.SystemBasic.Entities.Models.GiftInfo> GetList(string sqlCondition, string orderBy) 
		{
			try 
			{
                DataAccess.Gift giftDictObj = new DataAccess.Gift();
				// The unpaged table is read first and then mapped, both inside the try, so a
				// failure in either step is reported under the GetList prefix.
				DataTable dtbResult = giftDictObj.GetDataList(sqlCondition, orderBy);
				List<PRINENOR.BizComponents.SystemBasic.Entities.Models.GiftInfo> lstGiftDictEntity = ConvertDataTableToEntityList(dtbResult);	//转换实体。
				return lstGiftDictEntity;
			}
			catch(Exception ex)
			{
				throw new Exception(CODE_PATH + "GiftDict.GetList(...):" + ex.Message);
			}
		}

		/// <summary>
		/// 返回分页礼品字典实体表示的列表，适用于指定相应条件（可为空）来获取相应列表权限（可为空）。
		/// </summary>
		/// <param name="currPage">当前页</param>
		/// <param name="pageSize">每页显示记录数</param>
		/// <param name="sqlFilter">指定的条件</param>
		/// <param name="orderBy">排序方法</param>
		/// <returns>礼品字典实体表示的列表</returns>
		public static List<PRINENOR.BizComponents.SystemBasic.Entities.Models.GiftInfo> GetList(int currPage, int pageSize, string sqlFilter, string orderBy) 
		{
			try 
			{
                DataAccess.Gift giftDictObj = new DataAccess.Gift();
				// Only the rows of the requested page are mapped, so the list is never longer than
				// that page.
				DataTable dtbResult = giftDictObj.GetDataList(currPage, pageSize, sqlFilter, orderBy);
				List<PRINENOR.BizComponents.SystemBasic.Entities.Models.GiftInfo> lstGiftDictEntity = ConvertDataTableToEntityList(dtbResult);	//转换实体。
				return lstGiftDictEntity;
			} 
			catch(Exception ex) 
			{
				throw new Exception(CODE_PATH + "GiftDict.GetList(...):" + ex.Message);
			}
		}

		/// <summary>
		/// 将Datatable转换为礼品实体列表。
		/// </summary>
		/// <param name="dtb">礼品已转换为字典项的Datatable。</param>
		/// <returns>礼品实体列表</returns>
		private static List<PRINENOR.BizComponents.SystemBasic.Entities.Models.GiftInfo> ConvertDataTableToEntityList(DataTable dtb) 
		{
			// One GiftInfo per row, in row order; an empty table gives an empty list, not null.
			List<PRINENOR.BizComponents.SystemBasic.Entities.Models.GiftInfo> lstGiftDictInfo = new List<PRINENOR.BizComponents.SystemBasic.Entities.Models.GiftInfo>();	//礼品实体列表。
			PRINENOR.BizComponents.SystemBasic.Entities.Models.GiftInfo GiftDictInfo = null;	//礼品实体。
			for(int i = 0; i < dtb.Rows.Count; i++) 
			{
				// A new object per row keeps entries independent. A DBNull column is skipped,
				// which leaves that property at whatever the GiftInfo constructor set.
				GiftDictInfo = new PRINENOR.BizComponents.SystemBasic.Entities.Models.GiftInfo();
				DataRow dr = dtb.Rows[i];

				// Every column named below must exist in the table. The DataRow indexer throws
				// ArgumentException on an unknown name, so a query that omits any one of them
				// fails the whole conversion.
				if(dr["RID"] != System.DBNull.Value)
				{
					GiftDictInfo.RID = Convert.ToInt32(dr["RID"]);
				}
				
                if (dr["Item_Type"] != System.DBNull.Value)
                {
                    GiftDictInfo.Item_Type = dr["Item_Type"].ToString();
                }
                if (dr["Item_Code"] != System.DBNull.Value)
                {
                    GiftDictInfo.Item_Code = dr["Item_Code"].ToString();
                }
                if (dr["Item_Name"] != System.DBNull.Value)
                {
                    GiftDictInfo.Item_Name = dr["Item_Name"].ToString();
                }
                if (dr["Input_Code"] != System.DBNull.Value)
                {
                    GiftDictInfo.Input_Code = dr["Input_Code"].ToString();
                }
                if (dr["Unit"] != System.DBNull.Value)
                {
                    GiftDictInfo.Unit = dr["Unit"].ToString();
                }
                if (dr["Purchase_Price"] != System.DBNull.Value)
                {
                    // Convert.ToDecimal throws if the stored value cannot be read as a number,
                    // such as a non-numeric string.
                    GiftDictInfo.Purchase_Price = Convert.ToDecimal(dr["Purchase_Price"]);
                }
                if (dr["Create_Date"] != System.DBNull.Value)
                {
                    // Convert.ToDateTime likewise throws on a value it cannot parse as a date.
                    GiftDictInfo.Create_Date = Convert.ToDateTime(dr["Create_Date"]);
                }
                if (dr["Operator_Code"] != System.DBNull.Value)
                {
                    GiftDictInfo.Operator_Code = dr["Operator_Code"].ToString();
                }
                if (dr["Operator_Name"] != System.DBNull.Value)
                {
                    GiftDictInfo.Operator_Name = dr["Operator_Name"].ToString();
                }
                if (dr["Category_Code"] != System.DBNull.Value)
                {
                    GiftDictInfo.Category_Code = dr["Category_Code"].ToString();
                }
                if (dr["Cost_Points"] != System.DBNull.Value)
                {
                    // Convert.ToInt32 throws OverflowException outside the int range; a stored
                    // 3000000000, for example, fails the mapping.
                    GiftDictInfo.Cost_Points = Convert.ToInt32(dr["Cost_Points"]);
                }
                if (dr["Item_Image"] != System.DBNull.Value)
                {
                    GiftDictInfo.Item_Image = dr["Item_Image"].ToString();
                }
                if (dr["Is_Auto_StockManage"] != System.DBNull.Value)
                {
                    // Copied as its string form rather than turned into a bool. If the column
                    // holds a bool, ToString gives "True" or "False".
                    GiftDictInfo.Is_Auto_StockManage = dr["Is_Auto_StockManage"].ToString();
                }
                if (dr["Remark"] != System.DBNull.Value)
                {
                    GiftDictInfo.Remark = dr["Remark"].ToString();
                }
                if (dr["Status"] != System.DBNull.Value)
                {
                    GiftDictInfo.Status = dr["Status"].ToString();
                }
                if (dr["Item_Desc"] != System.DBNull.Value)
                {
                    GiftDictInfo.Item_Desc = dr["Item_Desc"].ToString();
                }
                if (dr["Shop_Code"] != System.DBNull.Value)
                {
                    GiftDictInfo.Shop_Code = dr["Shop_Code"].ToString();
                }

				lstGiftDictInfo.Add(GiftDictInfo);
			}
			return lstGiftDictInfo;
		}
		#region 获取礼品店铺库存信息
		/// <summary>
		/// 返回筛选礼品字典列表
		/// </summary>
		/// <param name="topNumber">前n名</param>
		/// <param name="sqlFilter">查询条件</param>
		/// <param name="orderBy">排序</param>
		/// <returns>礼品字典列表</returns>
        public static DataTable GetTopXDataList(int topNumber, string sqlFilter, string orderBy)
		{
			try
			{
                DataAccess.Gift giftDictObj = new DataAccess.Gift();
				// topNumber is passed on unchanged; the data-access method decides how it bounds
				// the rows.
				return giftDictObj.GetTopXDataList(topNumber, sqlFilter, orderBy);
			}
			catch (Exception ex)
			{
				throw new Exception(CODE_PATH + "GiftDict.GetTopXDataList(...):" + ex.Message);
			}
		}
		/// <summary>
		/// 列出礼品信息及店铺库存信息
		/// </summary>
		/// <param name="topNumber">前n名</param>
		/// <param name="rangeLimitSQL">范围限制条件</param>
		/// <param name="localShopCode">本店铺代码</param>
		/// <param name="sqlFilter">查询条件</param>
		/// <param name="orderBy">排序</param>
		/// <returns>礼品及库存列表</returns>
        public static DataTable GetDataList_With_Stock(int topNumber, string rangeLimitSQL, string localShopCode, 
            string sqlFilter, string orderBy)
		{
			try
			{
                DataAccess.Gift giftDictObj = new DataAccess.Gift();
				// All five arguments pass through in the same order. rangeLimitSQL and
				// localShopCode are interpreted only by the data-access method.
				return giftDictObj.GetDataList_With_Stock(topNumber, rangeLimitSQL, localShopCode,sqlFilter, orderBy);
			}
			catch (Exception ex)
			{
				// The prefix here reads "Core.GiftDict.Gift.GetDataList_With_Stock(...):" followed
				// by the original message.
				throw new Exception(CODE_PATH + "Gift.GetDataList_With_Stock(...):" + ex.Message);
			}
		}
		#endregion	
	}
}
