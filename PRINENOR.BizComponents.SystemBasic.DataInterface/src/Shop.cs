/*
 * Static facade over the Shop data-access class. It offers lookup of one shop by its code,
 * filtered and paged DataTable queries, a row count, and lists of ShopInfo. Each public method
 * creates its own data-access object and passes arguments on unchanged, so nothing is shared
 * between calls and no call order is required. The list overloads use a private mapper that copies
 * fifteen columns, all as strings, and skips database nulls. Failures in the public methods are
 * rethrown as a plain Exception with a prefixed message.
 */
using System;
using System.Collections.Generic;
using PRINENOR.BizComponents.SystemBasic.Entities.Models;
using PRINENOR.FX.Core;
using System.Data;
using System.Data.Common;
using System.Data.SqlClient;
using PRINENOR.BizComponents.SystemBasic.DataInterface.DataAccess;

namespace PRINENOR.BizComponents.SystemBasic.DataInterface
{ 
	/// <summary>
	/// Shop 的摘要说明
	/// </summary>
	public class Shop
	{		
		#region  方法
        
        /// <summary>
        /// Error prefix. With the method text appended, a message reads for example
        /// "Core.ShopDict.ShopDict.GetEntity(...):" followed by the caught exception's message.
        /// </summary>
        private const string CODE_PATH = "Core.ShopDict.";
		#region 默认构造函数
		/// <summary>
		/// Nothing to initialise; every member is static.
		/// </summary>
		public Shop()
		{
		}
		#endregion

        #region Entity与DataRow相互转换
        
        /// <summary>
        /// 获取实体
        /// </summary>
        /// <param name="shop_Code"></param>
        /// <returns></returns>
        public static ShopInfo GetEntity(string shop_Code)
        {
            try
            {
                // The key is a string code passed as given. What comes back for an unknown code is
                // decided by the data-access class, and the mapper below is not used here.
                DataInterface.DataAccess.Shop ShopUtilities = new DataInterface.DataAccess.Shop();
                return ShopUtilities.GetEntity(shop_Code);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "ShopDict.GetEntity(...):" + ex.Message);
            }
        }
        #endregion
        #region 基础常用方式

        /// <summary>
        /// 获取指定条件的数据列表
        /// </summary>
        /// <param name="sqlFilter">查询条件</param>
        /// <param name="orderBy">排序规则</param>
        /// <returns></returns>
        public static DataTable GetDataList(string sqlFilter, string orderBy)
        {
            try
            {
                // Filter and ordering text go through unchanged; no clauses are added.
                DataInterface.DataAccess.Shop ShopUtilities = new DataInterface.DataAccess.Shop();
                return ShopUtilities.GetDataList(sqlFilter, orderBy);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "ShopDict.GetDataList(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 获取指定条件和分页的的数据列表
        /// </summary>
        /// <param name="currPage">当前页</param>
        /// <param name="pageSize">每页最大记录数</param>
        /// <param name="sqlFilter">查询条件</param>
        /// <param name="orderBy">排序规则</param>
        /// <returns></returns>
        public static DataTable GetDataList(int currPage, int pageSize, string sqlFilter, string orderBy)
        {
            try
            {
                // Page number and size are forwarded without checks.
                DataInterface.DataAccess.Shop ShopUtilities = new DataInterface.DataAccess.Shop();
                return ShopUtilities.GetDataList(currPage, pageSize, sqlFilter, orderBy);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "ShopDict.GetDataList(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 根据检索条件获取结果集条数
        /// </summary>
        /// <param name="sqlFilter">检索条件</param>
        /// <returns></returns>
        public static int GetDataListCnt( string sqlFilter)
        {
            try
            {
                // Total rows for a filter. With the paged overloads it gives the page count, e.g.
                // 45 rows at pageSize 20 span 3 pages.
                DataInterface.DataAccess.Shop ShopUtilities = new DataInterface.DataAccess.Shop();
                return ShopUtilities.GetDataListCnt(sqlFilter);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "ShopDict.GetDataListCnt(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 获取指定条件的实体集合
        /// </summary>
        /// <param name="sqlCondition">查询条件</param>
        /// <param name="orderBy">排序规则</param>
        /// <returns></returns>
        public static List<ShopInfo> GetList(string sqlCondition, string orderBy)
        {
            try
            {
                // sqlCondition plays the same role as sqlFilter in the other overloads and is
                // passed straight to the data-access query.
                DataInterface.DataAccess.Shop ShopUtilities = new DataInterface.DataAccess.Shop();
                DataTable results = ShopUtilities.GetDataList(sqlCondition, orderBy);
                return ConvertDataTableToEntityList(results);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "ShopDict.GetList(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 获取指定条件和分页的实体集合
        /// </summary>
        /// <param name="currPage">当前页</param>
        /// <param name="pageSize">每页最大记录数</param>
        /// <param name="sqlFilter">查询条件</param>
        /// <param name="orderBy">排序规则</param>
        /// <returns></returns>
        public static List<ShopInfo> GetList(int currPage, int pageSize, string sqlFilter, string orderBy)
        {
            try
            {
                // Only the rows of the requested page are mapped into ShopInfo objects.
                DataInterface.DataAccess.Shop ShopUtilities = new DataInterface.DataAccess.Shop();
                DataTable results = ShopUtilities.GetDataList(currPage, pageSize, sqlFilter, orderBy);
                return ConvertDataTableToEntityList(results);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "ShopDict.GetList(...):" + ex.Message);
            }
        }
        #endregion
        #region 集合转换

        /// <summary>
        /// Has no try/catch, so errors propagate to the calling GetList, which adds the prefix.
        /// Every one of the fifteen column names must exist in the table, since DataRow indexing by
        /// a missing name throws ArgumentException. An empty table gives an empty list.
        /// </summary>
        private static List<ShopInfo> ConvertDataTableToEntityList(DataTable dtb)
        {
            List<ShopInfo> ShopInfoEntityList = new List<ShopInfo>();
            ShopInfo ShopInfo = null;
            for (int i = 0; i < dtb.Rows.Count; i++)
            {
                // A new object per row, so any DBNull column leaves that property at its initial
                // value instead of inheriting the previous row's value.
                ShopInfo = new ShopInfo();
                DataRow row = dtb.Rows[i];
                if (row["Shop_Code"] != DBNull.Value)
                {
                    // Every column, including the province, city and district codes and Status, is
                    // read with ToString, so all these properties end up as strings.
                    ShopInfo.Shop_Code = row["Shop_Code"].ToString();
                }
                if (row["Shop_Name"] != DBNull.Value)
                {
                    ShopInfo.Shop_Name = row["Shop_Name"].ToString();
                }
                if (row["Shop_Phone"] != DBNull.Value)
                {
                    ShopInfo.Shop_Phone = row["Shop_Phone"].ToString();
                }
                if (row["Province_Code"] != DBNull.Value)
                {
                    ShopInfo.Province_Code = row["Province_Code"].ToString();
                }
                if (row["Province_Name"] != DBNull.Value)
                {
                    ShopInfo.Province_Name = row["Province_Name"].ToString();
                }
                if (row["City_Code"] != DBNull.Value)
                {
                    ShopInfo.City_Code = row["City_Code"].ToString();
                }
                if (row["City_Name"] != DBNull.Value)
                {
                    ShopInfo.City_Name = row["City_Name"].ToString();
                }
                if (row["District_Code"] != DBNull.Value)
                {
                    ShopInfo.District_Code = row["District_Code"].ToString();
                }
                if (row["District_Name"] != DBNull.Value)
                {
                    ShopInfo.District_Name = row["District_Name"].ToString();
                }
                if (row["City_InputCode"] != DBNull.Value)
                {
                    ShopInfo.City_InputCode = row["City_InputCode"].ToString();
                }
                if (row["Shop_Address"] != DBNull.Value)
                {
                    ShopInfo.Shop_Address = row["Shop_Address"].ToString();
                }
                if (row["Shop_Photo"] != DBNull.Value)
                {
                    ShopInfo.Shop_Photo = row["Shop_Photo"].ToString();
                }
                if (row["BusinessHours"] != DBNull.Value)
                {
                    ShopInfo.BusinessHours = row["BusinessHours"].ToString();
                }
                if (row["Verification_Code"] != DBNull.Value)
                {
                    ShopInfo.Verification_Code = row["Verification_Code"].ToString();
                }
                if (row["Status"] != DBNull.Value)
                {
                    ShopInfo.Status = row["Status"].ToString();
                }
                // Entities are appended in table order, preserving the query's orderBy.
                ShopInfoEntityList.Add(ShopInfo);
            }
            return ShopInfoEntityList;
        }
        #endregion

		#endregion
	}
}
