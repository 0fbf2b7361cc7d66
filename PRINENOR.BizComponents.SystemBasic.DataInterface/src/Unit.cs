/**
 *
 * 文件名：Unit.cs
 * 文件功能描述：计量单位DAL操作类
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;

using PRINENOR.BizComponents.CommonEntities;
using PRINENOR.BizComponents.CommonEntities.Enums;
using PRINENOR.BizComponents.SystemBasic.DataInterface.DataAccess;
using PRINENOR.BizComponents.SystemBasic.Entities.Models;

namespace PRINENOR.BizComponents.SystemBasic.DataInterface
{
    /// <summary>
    /// Static facade over DataAccess.Unit. Unlike the payment classes, it maps rows to UnitInfo
    /// itself in ConvertDataTableToEntityList instead of asking the data layer to do it.
    /// </summary>
    public class Unit
    {
        /// <summary>
        /// 错误信息提示KEY值路径
        /// </summary>
        private const string CODE_PATH = "Core.UnitDict.";

        #region 构造函数
        /// <summary>
        /// Holds no state, so the static members are called directly without an instance.
        /// </summary>
        public Unit()
        {
        }
        #endregion

        #region 数据查询
        /// <summary>
        /// 根据计量单位ID获取实体
        /// </summary>
        /// <param name="rID">计量单位ID</param>
        /// <returns>计量单位对象信息</returns>
        public static UnitInfo GetEntity(int rID)
        {
            // Failures are rethrown as a plain Exception whose message is the method tag followed
            // by the original message. The original exception is not attached.
            try
            {
                PRINENOR.BizComponents.SystemBasic.DataInterface.DataAccess.Unit unitObj = new PRINENOR.BizComponents.SystemBasic.DataInterface.DataAccess.Unit();
                // Units are looked up by their integer RID rather than by a code string; a missing
                // RID is handled by the data layer.
                return unitObj.GetEntity(rID);
            }
            catch (Exception ex)
            {
                throw new Exception("Core.UnitDict.UnitDict.GetEntity(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 根据输入SQL条件和排序字段获取相应的信息，用查询分类下的数据时
        /// </summary>
        /// <param name="sqlFilter"></param>
        /// <param name="orderBy"></param>
        /// <returns></returns>
        public static DataTable GetDataList(string sqlFilter, string orderBy)
        {
            try
            {
                PRINENOR.BizComponents.SystemBasic.DataInterface.DataAccess.Unit unitObj = new PRINENOR.BizComponents.SystemBasic.DataInterface.DataAccess.Unit();
                // Filter and sort strings are forwarded as raw text with no checks in this class.
                return unitObj.GetDataList(sqlFilter, orderBy);
            }
            catch (Exception ex)
            {
                throw new Exception("Core.UnitDict.UnitDict.GetDataList(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 根据输入SQL条件和排序字段获取相应的信息，用查询分类下的数据时
        /// </summary>
        /// <param name="currPage">当前页</param>
        /// <param name="pageSize">每页条数</param>
        /// <param name="sqlFilter"></param>
        /// <param name="orderBy"></param>
        /// <returns></returns>
        public static DataTable GetDataList(int currPage, int pageSize, string sqlFilter, string orderBy)
        {
            try
            {
                PRINENOR.BizComponents.SystemBasic.DataInterface.DataAccess.Unit unitObj = new PRINENOR.BizComponents.SystemBasic.DataInterface.DataAccess.Unit();
                // Paging arguments pass through unvalidated to the data layer.
                return unitObj.GetDataList(currPage, pageSize, sqlFilter, orderBy);
            }
            catch (Exception ex)
            {
                throw new Exception("Core.UnitDict.UnitDict.GetDataList(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 根据输入SQL条件获取全部数据数量
        /// </summary>
        /// <param name="sqlFilter"></param>
        /// <returns></returns>
        public static int GetDataListCnt(string sqlFilter)
        {
            try
            {
                PRINENOR.BizComponents.SystemBasic.DataInterface.DataAccess.Unit unitObj = new PRINENOR.BizComponents.SystemBasic.DataInterface.DataAccess.Unit();
                // Counts rows for a filter string of the same form the list methods accept.
                return unitObj.GetDataListCnt(sqlFilter);
            }
            catch (Exception ex)
            {
                throw new Exception("Core.UnitDict.UnitDict.GetDataListCnt(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 根据输入SQL条件和排序字段获取相应的信息用
        /// </summary>
        /// <param name="sqlCondition"></param>
        /// <param name="orderBy"></param>
        /// <returns></returns>
        public static List<UnitInfo> GetList(string sqlCondition, string orderBy)
        {
            try
            {
                PRINENOR.BizComponents.SystemBasic.DataInterface.DataAccess.Unit unitObj = new PRINENOR.BizComponents.SystemBasic.DataInterface.DataAccess.Unit();
                // The whole filtered table is read, then mapped here into UnitInfo objects.
                DataTable dtb = unitObj.GetDataList(sqlCondition, orderBy);

                return ConvertDataTableToEntityList(dtb);
            }
            catch (Exception ex)
            {
                throw new Exception("Core.UnitDict.UnitDict.GetList(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 根据输入SQL条件和排序字段获取相应的信息用
        /// </summary>
        /// <param name="currPage">当前页</param>
        /// <param name="pageSize">每页条数</param>
        /// <param name="sqlFilter"></param>
        /// <param name="orderBy"></param>
        /// <returns></returns>
        public static List<UnitInfo> GetList(int currPage, int pageSize, string sqlFilter, string orderBy)
        {
            try
            {
                PRINENOR.BizComponents.SystemBasic.DataInterface.DataAccess.Unit unitObj = new PRINENOR.BizComponents.SystemBasic.DataInterface.DataAccess.Unit();
                // Paged variant: only the returned page is mapped.
                DataTable dtb = unitObj.GetDataList(currPage, pageSize, sqlFilter, orderBy);

                return ConvertDataTableToEntityList(dtb);
            }
            catch (Exception ex)
            {
                throw new Exception("Core.UnitDict.UnitDict.GetList(...):" + ex.Message);
            }
        }

        #endregion
        #region 数据转换

        /// <summary>
        /// 将DataTable 转化为 UnitInfo 对象集合
        /// </summary>
        /// <param name="dtb"></param>
        /// <returns></returns>
        private static List<UnitInfo> ConvertDataTableToEntityList(DataTable dtb)
        {
            // Not wrapped in try/catch. Errors reach the calling GetList, which rethrows them with
            // its own tag.
            List<UnitInfo> list = new List<UnitInfo>();
            UnitInfo info = null;
            // An empty table returns an empty list.
            for (int i = 0; i < dtb.Rows.Count; i++)
            {
                info = new UnitInfo();

                DataRow row = dtb.Rows[i];
                // The RID, Unit_Name and Input_Code columns must all be present, because the
                // DataRow indexer throws for a missing name. A null value leaves the UnitInfo
                // default in place.
                if (row["RID"] != DBNull.Value)
                {
                    // Convert.ToInt32 throws if RID holds text that is not a whole number, which
                    // makes the whole GetList call fail.
                    info.RID = Convert.ToInt32(row["RID"]);
                }
                if (row["Unit_Name"] != DBNull.Value)
                {
                    info.Unit_Name = row["Unit_Name"].ToString();
                }
                if (row["Input_Code"] != DBNull.Value)
                {
                    info.Input_Code = row["Input_Code"].ToString();
                }

                // One UnitInfo per row is always added, so the list length equals the number of
                // rows.
                list.Add(info);
            }
            return list;
        }
        #endregion
    }
}
