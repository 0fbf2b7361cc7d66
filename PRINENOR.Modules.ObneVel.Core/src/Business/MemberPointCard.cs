/*
 * Business layer for the per-use service cards a member holds, wrapping a data access object
 * created in the constructor. Writes cover delete by row id, update with a name-uniqueness check
 * when the name changes, and a status change keyed by the card charge id that runs in a
 * transaction supplied by the caller. Reads fetch a card by row id or by charge id, the first N
 * rows, filtered or paged tables, counts, entity lists built by ConvertDataTableToEntityList, and
 * a charge total. Each method rethrows failures as a plain Exception prefixed with CODE_PATH and
 * the method name.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Data;

using PRINENOR.Modules.ObneVel.Core.Config;
using PRINENOR.Modules.ObneVel.Core.Enums;
using PRINENOR.Modules.ObneVel.Core.Model;

namespace PRINENOR.Modules.ObneVel.Core.Business
{
    /// <summary>
    /// 会员拥有的计次消费卡业务类
    /// </summary>
    public class MemberPointCard
    {
        #region 变量声明...

        /// <summary>
        /// Message prefix. A failed Update reads
        /// 'Core.MemberPointCard.MemberPointCard.Update(...):' plus the inner text.
        /// </summary>
        private const string CODE_PATH = "Core.MemberPointCard.";

        /// <summary>
        /// Data access object created per instance and used by every method.
        /// </summary>
        private PRINENOR.Modules.ObneVel.Core.DataAccess.MemberPointCard memberPointCardObj;

        #endregion

        #region 类初始化...

        public MemberPointCard()
        {
            memberPointCardObj = new PRINENOR.Modules.ObneVel.Core.DataAccess.MemberPointCard();
        }

        #endregion

        #region 对象操作...

        #region 删除...

        /// <summary>
        /// 根据主键删除
        /// </summary>
        /// <param name="rID">主键</param>
        /// <param name="errorMsg">错误提示语</param>
        /// <param name="args">参数列表（如果需要的话）</param>
        /// <returns>是否成功</returns>
        public bool Delete(int rID, out string errorMsg, params Object[] args)
        {
            // errorMsg is always null here, because the method has no rule that rejects a delete.
            errorMsg = null;

            try
            {
                // Deletes by the numeric row id and returns the data layer's result unchanged.
                return memberPointCardObj.Delete(rID);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "MemberPointCard.Delete(...):" + ex.Message);
            }
        }
        #endregion

        #region 修改...

        /// <summary>
        /// 修改
        /// </summary>
        /// <param name="entity">实体对象</param>
        /// <param name="oldName">原姓名（名称）</param>
        /// <param name="errorMsg">错误提示语</param>
        /// <param name="args">参数列表（如果需要的话）</param>
        /// <returns>是否成功</returns>
        public bool Update(MemberPointCardInfo entity, string oldName, out string errorMsg, params Object[] args)
        {
            errorMsg = null;

            try
            {
                #region 是否名称不存在

                // The name check is skipped when the name is unchanged, so the card does not
                // collide with its own row. The comparison is case-sensitive, and what counts as a
                // matching name is decided by the data layer's ExistsByName.
                if (entity.PointCard_Name != oldName)
                {
                    if (ExistsByName(entity.PointCard_Name))
                    {
                        // A taken name returns false with this message rather than throwing.
                        errorMsg = "系统中已经存在名称为[" + entity.PointCard_Name + "]的会员拥有的计次消费卡！";
                        return false;
                    }
                }

                #endregion

                // The data layer's boolean result is returned directly; a false result is not
                // turned into an exception.
                return memberPointCardObj.Update(entity);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "MemberPointCard.Update(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 修改状态
        /// </summary>
        /// <param name="pointCardChargeID">消费卡充值ID</param>
        /// <param name="newStatus">新状态</param>
        /// <param name="trans">事务</param>
        /// <returns>是否成功</returns>
        public bool UpdateStatus(int pointCardChargeID, string newStatus, SqlTransaction trans)
        {
            try
            {
                // Keyed by the charge id rather than the row id. It runs inside trans, so the
                // status change commits or rolls back with the caller's other work; this method
                // neither commits nor rolls back.
                return memberPointCardObj.UpdateStatus(pointCardChargeID, newStatus, trans);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "MemberPointCard.UpdateStatus(...):" + ex.Message);
            }
        }
        #endregion

        #region 判断存在...

        /// <summary>
        /// 根据主键判断存在
        /// </summary>
        /// <param name="rID">主键号</param>
        /// <returns>是否存在</returns>
        public bool ExistsByID(int rID)
        {
            try
            {
                // Existence is checked by the numeric row id.
                return memberPointCardObj.ExistsByID(rID);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "MemberPointCard.ExistsByID(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 根据名称判断存在
        /// </summary>
        /// <param name="pointCard_Name">名称</param>
        /// <returns>是否存在</returns>
        public bool ExistsByName(string pointCard_Name)
        {
            try
            {
                // Used by Update for the duplicate-name rule.
                return memberPointCardObj.ExistsByName(pointCard_Name);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "MemberPointCard.ExistsByName(...):" + ex.Message);
            }
        }
        #endregion

        #region 获取实体...

        /// <summary>
        /// 根据主键获取实体
        /// </summary>
        /// <param name="rID">主键值</param>
        /// <returns>实体对象</returns>
        public MemberPointCardInfo GetEntity(int rID)
        {
            try
            {
                // Looks the card up by its numeric row id.
                return memberPointCardObj.GetEntity(rID);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "MemberPointCard.GetEntity(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 根据消费卡充值ID获取计次消费卡实体
        /// </summary>
        /// <param name="pointCardChargeID">消费卡充值ID</param>
        /// <returns>实体对象</returns>
        public MemberPointCardInfo GetEntityByPointCardChargeID(int pointCardChargeID)
        {
            try
            {
                // Looks the card up by its charge id rather than by RID. Errors here carry the
                // same 'MemberPointCard.GetEntity(...)' tag as GetEntity, so log messages read
                // alike for both lookups.
                return memberPointCardObj.GetEntityByPointCardChargeID(pointCardChargeID);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "MemberPointCard.GetEntity(...):" + ex.Message);
            }
        }

        #endregion

        #region 获取某一表达式在表中的值...

        /// <summary>
        /// 获取数据表信息列表
        /// </summary>
        /// <param name="topX">记录条数</param>
        /// <param name="sqlFilter">查询语句</param>
        /// <param name="orderBy">排序语句</param>
        /// <returns>数据集</returns>
        public DataTable GetTopXDataList(int topX, string sqlFilter, string orderBy)
        {
            try
            {
                // topX is passed through unchecked; how zero or negative values behave depends on
                // the data layer.
                return memberPointCardObj.GetTopXDataList(topX, sqlFilter, orderBy);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "MemberPointCard.GetTopXDataList(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 获取数据表信息列表
        /// </summary>
        /// <param name="sqlFilter">查询语句</param>
        /// <param name="orderBy">排序语句</param>
        /// <returns>数据集</returns>
        public DataTable GetDataList(string sqlFilter, string orderBy)
        {
            try
            {
                // Filter and order are SQL text passed unchanged.
                return memberPointCardObj.GetDataList(sqlFilter, orderBy);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "MemberPointCard.GetDataList(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 获取数据表信息列表
        /// </summary>
        /// <param name="currPage">当前页</param>
        /// <param name="pageSize">页大小</param>
        /// <param name="sqlFilter">查询语句</param>
        /// <param name="orderBy">排序语句</param>
        /// <returns>数据集</returns>
        public DataTable GetDataList(int currPage, int pageSize, string sqlFilter, string orderBy)
        {
            try
            {
                // Paging values go to the data layer without validation.
                return memberPointCardObj.GetDataList(currPage, pageSize, sqlFilter, orderBy);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "MemberPointCard.GetDataList(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 根据查询条件获取列表数据数量
        /// </summary>
        /// <param name="sqlFilter">查询条件语句</param>
        /// <returns>列表数据数量</returns>
        public int GetDataListCnt(string sqlFilter)
        {
            try
            {
                // Counts rows for the same kind of filter the list methods take.
                return memberPointCardObj.GetDataListCnt(sqlFilter);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "MemberPointCard.GetDataListCnt(...):" + ex.Message);
            }
        }
        #endregion

        #region 获取实体列表...

        /// <summary>
        /// 获取实体列表
        /// </summary>
        /// <param name="sqlCondition">条件语句</param>
        /// <param name="orderBy">排序语句</param>
        /// <returns>实体对象列表</returns>
        public List<MemberPointCardInfo> GetList(string sqlCondition, string orderBy)
        {
            try
            {
                // Unpaged query converted to entities.
                DataTable tb = memberPointCardObj.GetDataList(sqlCondition, orderBy);
                return ConvertDataTableToEntityList(tb);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "MemberPointCard.GetList(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 获取实体列表
        /// </summary>
        /// <param name="currPage">当前页</param>
        /// <param name="pageSize">页大小</param>
        /// <param name="sqlFilter">查询条件语句</param>
        /// <param name="orderBy">排序语句</param>
        /// <returns>实体对象列表</returns>
        public List<MemberPointCardInfo> GetList(int currPage, int pageSize, string sqlFilter, string orderBy)
        {
            try
            {
                // Paged query converted to entities, one per row of the requested page.
                DataTable tb = memberPointCardObj.GetDataList(currPage, pageSize, sqlFilter, orderBy);
                return ConvertDataTableToEntityList(tb);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "MemberPointCard.GetList(...):" + ex.Message);
            }
        }

        /// <summary>
        /// Builds one card entity per row in table order, copying fourteen columns, among them
        /// charge id, price, service count, validity dates, term, remaining count and shop code. A
        /// DBNull leaves that property at its default, and an empty table yields an empty list.
        /// </summary>
        private List<MemberPointCardInfo> ConvertDataTableToEntityList(DataTable dtb)
        {
            List<MemberPointCardInfo> list = new List<MemberPointCardInfo>();
            MemberPointCardInfo inf = null;

            for (int i = 0; i < dtb.Rows.Count; i++)
            {
                inf = new MemberPointCardInfo();
                DataRow row = dtb.Rows[i];

                if (row["RID"] != DBNull.Value) { inf.RID = Convert.ToInt32(row["RID"]); }
                if (row["PointCardCharge_ID"] != DBNull.Value) { inf.PointCardCharge_ID = Convert.ToInt32(row["PointCardCharge_ID"]); }
                if (row["MemberID"] != DBNull.Value) { inf.MemberID = row["MemberID"].ToString(); }
                if (row["PointCard_ID"] != DBNull.Value) { inf.PointCard_ID = row["PointCard_ID"].ToString(); }
                if (row["PointCard_Type"] != DBNull.Value) { inf.PointCard_Type = row["PointCard_Type"].ToString(); }
                if (row["PointCard_Name"] != DBNull.Value) { inf.PointCard_Name = row["PointCard_Name"].ToString(); }
                // Price is converted with Convert.ToDecimal and the counts with Convert.ToInt32.
                // Values they cannot convert raise exceptions that GetList wraps.
                if (row["PointCard_Price"] != DBNull.Value) { inf.PointCard_Price = Convert.ToDecimal(row["PointCard_Price"]); }
                if (row["PointCard_SrvCount"] != DBNull.Value) { inf.PointCard_SrvCount = Convert.ToInt32(row["PointCard_SrvCount"]); }
                // Begin and end dates are copied separately from PointCard_Term, and nothing here
                // ties them together.
                if (row["PointCard_Begin_Date"] != DBNull.Value) { inf.PointCard_Begin_Date = Convert.ToDateTime(row["PointCard_Begin_Date"]); }
                if (row["PointCard_End_Date"] != DBNull.Value) { inf.PointCard_End_Date = Convert.ToDateTime(row["PointCard_End_Date"]); }
                if (row["PointCard_Term"] != DBNull.Value) { inf.PointCard_Term = row["PointCard_Term"].ToString(); }
                if (row["PointCard_RemainingCount"] != DBNull.Value) { inf.PointCard_RemainingCount = Convert.ToInt32(row["PointCard_RemainingCount"]); }
                if (row["Member_Shop_Code"] != DBNull.Value) { inf.Member_Shop_Code = row["Member_Shop_Code"].ToString(); }
                if (row["Status"] != DBNull.Value) { inf.Status = row["Status"].ToString(); }

                list.Add(inf);
            }

            return list;
        }

        #endregion

        /// <summary>
        /// Returns the total through an out parameter instead of a return value. sqlFilter is
        /// passed unchanged to the data layer, which computes the sum.
        /// </summary>
        public void GetTotalCharges(string sqlFilter, out decimal totalCharges)
        {
            try
            {
                // If the data layer throws, totalCharges is never assigned. The caller gets the
                // wrapped exception and no value.
                memberPointCardObj.GetTotalCharges(sqlFilter, out totalCharges);
            }
            catch (Exception ex)
            {
                // Only ex.Message is carried into the rethrown exception.
                throw new Exception(CODE_PATH + "MemberPointCard.GetTotalCharges(...):" + ex.Message);
            }
        }
        #endregion
    }
}
