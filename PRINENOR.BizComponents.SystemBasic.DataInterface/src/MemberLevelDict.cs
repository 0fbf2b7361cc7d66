/*
 * Provides static reads of member level dictionary entries. Each call creates a new
 * DataAccess.MemberLevelDict and returns its entity, DataTable or count. The GetList overloads
 * take the table that the matching GetDataList call would return and map each row into a
 * MemberLevelDictInfo with ConvertDataTableToEntityList. Nothing is kept between calls, so order
 * does not matter. Every failure, mapping errors included, becomes a plain Exception whose message
 * starts with CODE_PATH and the method name.
 */
using System;
using System.Collections.Generic;
using System.Data;

namespace PRINENOR.BizComponents.SystemBasic.DataInterface
{
	/// <summary>
	/// 会员等级字典
	/// </summary>
	public class MemberLevelDict
	{
		/// <summary>
		/// Prefix for rethrown messages, giving for example
		/// "Core.MemberLevelDict.MemberLevelDict.GetEntity(...):" followed by the original message.
		/// </summary>
		private const string CODE_PATH = "Core.MemberLevelDict.";//此类代码路径

		///// <summary>
		///// 创建自己的实例
		///// </summary>
		public MemberLevelDict()
		{
			
		}

        /// <summary>
        /// 返回会员等级字典实体
        /// </summary>
        /// <param name="level_Code">会员等级代码</param>
        /// <returns>会员等级字典实体</returns>
        public static PRINENOR.BizComponents.SystemBasic.Entities.Models.MemberLevelDictInfo GetEntity(String level_Code)
        {
            try
            {
                DataAccess.MemberLevelDict dataAccess = new DataAccess.MemberLevelDict();
                // The level code is passed on unchecked; the data-access layer decides the result
                // when no level matches.
                return dataAccess.GetEntity(level_Code);
            }
            catch (Exception ex)
            {
                // Only the message text of the caught exception is carried over; it is not kept as
                // InnerException.
                throw new Exception(CODE_PATH + "MemberLevelDict.GetEntity(...):" + ex.Message);
            }
        }

		/// <summary>
		/// 返回会员等级字典列表
		/// </summary>
		/// <param name="sqlFilter">查询条件</param>
		/// <param name="orderBy">排序</param>
		/// <returns>会员等级字典列表</returns>
		public static DataTable GetDataList(string sqlFilter, string orderBy) 
		{
			try
			{
                DataAccess.MemberLevelDict dataAccess = new DataAccess.MemberLevelDict();
				// Filter and order strings pass through unchanged.
				return dataAccess.GetDataList(sqlFilter, orderBy);
			}
			catch (Exception ex)
			{
				throw new Exception(CODE_PATH + "MemberLevelDict.GetDataList(...):" + ex.Message);
			}
		}

		/// <summary>
		/// 返回分页会员等级字典列表
		/// </summary>
		/// <param name="currPage">当前页</param>
		/// <param name="pageSize">每页显示的记录数</param>
		/// <param name="sqlFilter">查询条件</param>
		/// <param name="orderBy">排序</param>
		/// <returns>表示符合条件的会员等级字典列表</returns>
		public static DataTable GetDataList(int currPage, int pageSize, string sqlFilter, string orderBy) 
		{
			try
			{
                DataAccess.MemberLevelDict dataAccess = new DataAccess.MemberLevelDict();
				// Paging values are not checked here.
				return dataAccess.GetDataList(currPage, pageSize, sqlFilter, orderBy);
			}
			catch (Exception ex) 
			{
				throw new Exception(CODE_PATH + "MemberLevelDict.GetDataList(...):" + ex.Message);
			}
		}

		/// <summary>
		/// 获取表示会员等级记录个数
		/// </summary>
		/// <param name="sqlFilter">SQL过滤条件</param>
		/// <returns>符合条件的会员等级记录总个数</returns>
		public static int GetDataListCnt(string sqlFilter) 
		{
			try
			{
				DataAccess.MemberLevelDict dataAccess = new DataAccess.MemberLevelDict();
                // Uses only the filter, so the count covers every page for that sqlFilter rather
                // than one page.
                return dataAccess.GetDataListCnt(sqlFilter);
			}
			catch (Exception ex) 
			{
				throw new Exception(CODE_PATH + "MemberLevelDict.GetDataListCnt(...):" + ex.Message);
			}
		}

		/// <summary>
		/// 返回会员等级字典实体表示的不分页列表，适用于指定相应条件（可为空）来获取相应列表权限（可为空）。
		/// </summary>
		/// <param name="sqlCondition">指定的条件</param>
		/// <param name="orderBy">排序方法</param>
		/// <returns>会员等级字典实体表示的列表</returns>
		public static List<PRINENOR.BizComponents.SystemBasic.Entities.Models.MemberLevelDictInfo> GetList(string sqlCondition, string orderBy) 
		{
			try 
			{
                DataAccess.MemberLevelDict dataAccess = new DataAccess.MemberLevelDict();
                // Reading and mapping share one try, so a mapping error is reported under the
                // GetList prefix.
                DataTable dtbResult = dataAccess.GetDataList(sqlCondition, orderBy);
				List<PRINENOR.BizComponents.SystemBasic.Entities.Models.MemberLevelDictInfo> lstMemberLevelDictEntity = ConvertDataTableToEntityList(dtbResult);	//转换实体。
				return lstMemberLevelDictEntity;
			}
			catch(Exception ex)
			{
				throw new Exception(CODE_PATH + "MemberLevelDict.GetList(...):" + ex.Message);
			}
		}

		/// <summary>
		/// 返回分页会员等级字典实体表示的列表，适用于指定相应条件（可为空）来获取相应列表权限（可为空）。
		/// </summary>
		/// <param name="currPage">当前页</param>
		/// <param name="pageSize">每页显示记录数</param>
		/// <param name="sqlFilter">指定的条件</param>
		/// <param name="orderBy">排序方法</param>
		/// <returns>会员等级字典实体表示的列表</returns>
		public static List<PRINENOR.BizComponents.SystemBasic.Entities.Models.MemberLevelDictInfo> GetList(int currPage, int pageSize, string sqlFilter, string orderBy) 
		{
			try 
			{
                DataAccess.MemberLevelDict dataAccess = new DataAccess.MemberLevelDict();
                // Only the requested page is converted.
                DataTable dtbResult = dataAccess.GetDataList(currPage, pageSize, sqlFilter, orderBy);
				List<PRINENOR.BizComponents.SystemBasic.Entities.Models.MemberLevelDictInfo> lstMemberLevelDictEntity = ConvertDataTableToEntityList(dtbResult);	//转换实体。
				return lstMemberLevelDictEntity;
			} 
			catch(Exception ex) 
			{
				throw new Exception(CODE_PATH + "MemberLevelDict.GetList(...):" + ex.Message);
			}
		}

		/// <summary>
		/// 将Datatable转换为会员等级实体列表。
		/// </summary>
		/// <param name="dtb">会员等级已转换为字典项的Datatable。</param>
		/// <returns>会员等级实体列表</returns>
		private static List<PRINENOR.BizComponents.SystemBasic.Entities.Models.MemberLevelDictInfo> ConvertDataTableToEntityList(DataTable dtb) 
		{
			// One MemberLevelDictInfo per row, in row order; an empty table gives an empty list.
			List<PRINENOR.BizComponents.SystemBasic.Entities.Models.MemberLevelDictInfo> lstMemberLevelDictInfo = new List<PRINENOR.BizComponents.SystemBasic.Entities.Models.MemberLevelDictInfo>();	//会员等级实体列表。
			PRINENOR.BizComponents.SystemBasic.Entities.Models.MemberLevelDictInfo MemberLevelDictInfo = null;	//会员等级实体。
			for(int i = 0; i < dtb.Rows.Count; i++) 
			{
				MemberLevelDictInfo = new PRINENOR.BizComponents.SystemBasic.Entities.Models.MemberLevelDictInfo();
				DataRow dr = dtb.Rows[i];

				// Level_Code, Level_Name, Level_Value and Status must all exist as columns, since
				// the DataRow indexer throws ArgumentException on an unknown name. DBNull leaves
				// the property at its constructed default.
				if(dr["Level_Code"] != System.DBNull.Value) 
				{
                    MemberLevelDictInfo.Level_Code = dr["Level_Code"].ToString();
				}
				if(dr["Level_Name"] != System.DBNull.Value) 
				{
                    MemberLevelDictInfo.Level_Name = dr["Level_Name"].ToString();
				}
                if (dr["Level_Value"] != System.DBNull.Value)
                {
                    // Convert.ToByte accepts only 0 to 255. A stored 300 or a negative value
                    // throws OverflowException, which GetList then rethrows under its own prefix.
                    MemberLevelDictInfo.Level_Value = Convert.ToByte(dr["Level_Value"]);
                }
                if (dr["Status"] != System.DBNull.Value)
                {
                    MemberLevelDictInfo.Status = dr["Status"].ToString();
                }

				// The list keeps the row order of the table it was built from.
				lstMemberLevelDictInfo.Add(MemberLevelDictInfo);
			}
			return lstMemberLevelDictInfo;
		}
	}
}
