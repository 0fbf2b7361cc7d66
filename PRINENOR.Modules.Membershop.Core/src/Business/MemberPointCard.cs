/*
 * Wraps a data-access object of the same name with a business layer for member point cards
 * (计次消费卡). Most methods forward their arguments unchanged to the single data-access instance
 * created in the constructor. When a call fails, the method throws a new Exception whose message
 * is CODE_PATH plus a method label plus the original message. Update adds one business rule before
 * writing: a card name may not be reused when it changes. The GetList overloads run the same
 * queries as GetDataList and then map each DataTable row into a MemberPointCardInfo through
 * ConvertDataTableToEntityList.
 */
using System;
using System.Collections.Generic;
using System.Data;
using PRINENOR.Modules.Membershop.Core.Models;
using PRINENOR.Modules.Membershop.Core.DataAccess;
using System.Data.SqlClient;

namespace PRINENOR.Modules.Membershop.Core.Business
{
    /// <summary>
    /// 计次消费卡
    /// </summary>
    public class MemberPointCard
    {
        #region 链接和变量

        /// <summary>
        /// Prefix for every wrapped error message. For example, a failure in Delete reads
        /// "Core.MemberPointCard.MemberPointCard.Delete(...):" followed by the original message.
        /// Only the message text is carried over: the new Exception is built without an inner
        /// exception, so the original type and stack trace are not attached.
        /// </summary>
        private const string CODE_PATH = "Core.MemberPointCard.";

        /// <summary>
        /// Created once per business object and shared by every method, so all calls on one
        /// instance go through the same data-access object.
        /// </summary>
        private DataAccess.MemberPointCard memberPointCardObj;

        /// <summary>
        /// 构造方法
        /// </summary>
        public MemberPointCard()
        {
            memberPointCardObj = new DataAccess.MemberPointCard();
        }

        #endregion

        #region 删除

        /// <summary>
        /// 根据主键删除记录
        /// </summary>
        /// <returns></returns>
        public bool Delete(int rID, out string errorMsg, params object[] args)
        {
            // An out parameter must be assigned before any return. Delete never writes a message,
            // so a false result comes only from the data layer's Delete.
            errorMsg = null;
            try
            {
                return memberPointCardObj.Delete(rID);
            }
            catch (Exception ex)
            {
                // Any failure, including one thrown by the data layer, reaches the caller as a
                // plain Exception and never as a false return.
                throw new Exception(CODE_PATH + "MemberPointCard.Delete(...):" + ex.Message);
            }
        }

        #endregion

        #region 修改

        /// <summary>
        /// 修改记录
        /// </summary>
        /// <returns></returns>
        public bool Update(MemberPointCardInfo entity, string oldName, out string errorMsg, params object[] args)
        {
            // Cleared first so that a successful update, or a false result from the data layer,
            // leaves no stale text.
            errorMsg = null;
            try
            {
                // The existence check runs only when the name actually changes, so a card that
                // keeps its own name does not collide with itself. Example: oldName "A" and new
                // name "A" skips the check, while "A" to "B" with "B" already stored returns
                // false. The != test is an ordinal, case-sensitive comparison, so "a" versus "A"
                // counts as a change and triggers the check.
                if (entity.PointCard_Name != oldName)
                {
                    if (ExistsByName(entity.PointCard_Name))
                    {
                        // Puts the conflicting name into the message and returns false before
                        // anything is written to the store.
                        errorMsg = "系统中已经存在名称为[" + entity.PointCard_Name + "]的会员拥有的计次消费卡！";
                        return false;
                    }
                }

                // Reached only when the name is unchanged or free. The result is whatever the data
                // layer reports for the write.
                return memberPointCardObj.Update(entity);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "MemberPointCard.Update(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 更新记录状态记录
        /// </summary>
        /// <returns></returns>
        public bool UpdateStatus(int pointCardChargeID, string newStatus, SqlTransaction trans)
        {
            // Runs inside the caller's SqlTransaction, so the status change commits or rolls back
            // together with the caller's other work, and committing is the caller's job. The
            // record is chosen by pointCardChargeID, not by RID.
            try
            {
                return memberPointCardObj.UpdateStatus(pointCardChargeID, newStatus, trans);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "MemberPointCard.UpdateStatus(...):" + ex.Message);
            }
        }

        #endregion

        #region 判断是否存在

        /// <summary>
        /// 根据主键判断记录是否已经存在
        /// </summary>
        /// <param name="rID"></param>
        /// <returns></returns>
        public bool ExistsByID(int rID)
        {
            try
            {
                // Looks up by primary key (RID). ExistsByName below is the lookup that Update uses
                // for its name rule.
                return memberPointCardObj.ExistsByID(rID);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "MemberPointCard.ExistsByID(...):" + ex.Message);
            }
        }

        public bool ExistsByName(string pointCard_Name)
        {
            try
            {
                return memberPointCardObj.ExistsByName(pointCard_Name);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "MemberPointCard.ExistsByName(...):" + ex.Message);
            }
        }

        #endregion

        #region 获取实体对象

        /// <summary>
        /// 根据主键查询并获取实体对象
        /// </summary>
        /// <param name="rID"></param>
        /// <returns></returns>
        public MemberPointCardInfo GetEntity(int rID)
        {
            try
            {
                return memberPointCardObj.GetEntity(rID);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "MemberPointCard.GetEntity(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 根据PointCardChargeID获取实体对象
        /// </summary>
        /// <param name="pointCardChargeID"></param>
        /// <returns></returns>
        public MemberPointCardInfo GetEntityByPointCardChargeID(int pointCardChargeID)
        {
            try
            {
                // Looks the card up by its charge ID instead of by RID; this is the same key that
                // UpdateStatus uses.
                return memberPointCardObj.GetEntityByPointCardChargeID(pointCardChargeID);
            }
            catch (Exception ex)
            {
                // The label here is "GetEntity", so this failure text reads the same as that of
                // GetEntity(int).
                throw new Exception(CODE_PATH + "MemberPointCard.GetEntity(...):" + ex.Message);
            }
        }

        #endregion

        #region 获取DataTable

        /// <summary>
        /// 根据topx, sqlwhereclause, orderby获取前 N 个满足条件的按指定顺序排序的记录
        /// </summary>
        /// <param name="topX"></param>
        /// <param name="sqlFilter"></param>
        /// <param name="orderBy"></param>
        /// <returns></returns>
        public DataTable GetTopXDataList(int topX, string sqlFilter, string orderBy)
        {
            try
            {
                // topX, sqlFilter and orderBy are passed through unchanged; how they become a
                // query is decided in the data layer.
                return memberPointCardObj.GetTopXDataList(topX, sqlFilter, orderBy);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "MemberPointCard.GetTopXDataList(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 根据sqlwhereclause, orderby获取所有满足条件的按指定顺序排序的记录
        /// </summary>
        /// <param name="sqlFilter"></param>
        /// <param name="orderBy"></param>
        /// <returns></returns>
        public DataTable GetDataList(string sqlFilter, string orderBy)
        {
            try
            {
                return memberPointCardObj.GetDataList(sqlFilter, orderBy);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "MemberPointCard.GetDataList(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 获取一页的数据
        /// </summary>
        /// <param name="currPage"></param>
        /// <param name="pageSize"></param>
        /// <param name="sqlFilter"></param>
        /// <param name="orderBy"></param>
        /// <returns></returns>
        public DataTable GetDataList(int currPage, int pageSize, string sqlFilter, string orderBy)
        {
            try
            {
                // Paging arguments go through untouched; GetDataListCnt with the same sqlFilter
                // gives the total row count to show alongside one page.
                return memberPointCardObj.GetDataList(currPage, pageSize, sqlFilter, orderBy);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "MemberPointCard.GetDataList(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 获取查询结果的总行数
        /// </summary>
        /// <returns></returns>
        public int GetDataListCnt(string sqlFilter)
        {
            try
            {
                return memberPointCardObj.GetDataListCnt(sqlFilter);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "MemberPointCard.GetDataListCnt(...):" + ex.Message);
            }
        }

        #endregion

        #region 获取列表实体

        /// <summary>
        /// 根据sqlwhereclause, orderby获取所有满足条件的按指定顺序排序的记录
        /// </summary>
        /// <param name="sqlCondition"></param>
        /// <param name="orderBy"></param>
        /// <returns></returns>
        public List<MemberPointCardInfo> GetList(string sqlCondition, string orderBy)
        {
            try
            {
                // Runs the same data-access query as GetDataList(string, string), so both
                // overloads return the same rows, here as entities.
                DataTable dataTable = memberPointCardObj.GetDataList(sqlCondition, orderBy);
                return ConvertDataTableToEntityList(dataTable);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "MemberPointCard.GetList(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 获取一页的数据
        /// </summary>
        /// <param name="currPage"></param>
        /// <param name="pageSize"></param>
        /// <param name="sqlFilter"></param>
        /// <param name="orderBy"></param>
        /// <returns></returns>
        public List<MemberPointCardInfo> GetList(int currPage, int pageSize, string sqlFilter, string orderBy)
        {
            try
            {
                // Any mapping error raised inside ConvertDataTableToEntityList is caught here too
                // and wrapped with the GetList label.
                DataTable dataTable = memberPointCardObj.GetDataList(currPage, pageSize, sqlFilter, orderBy);
                return ConvertDataTableToEntityList(dataTable);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "MemberPointCard.GetList(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 将DataTable转化为实体集合
        /// </summary>
        /// <param name="dtb"></param>
        /// <returns></returns>
        private List<MemberPointCardInfo> ConvertDataTableToEntityList(DataTable dtb)
        {
            // Returns a new list even when the table has no rows, so callers get an empty list
            // rather than null. Reading a column by name throws if that column is missing from the
            // table; the calling GetList wraps that error.
            List<MemberPointCardInfo> retList = new List<MemberPointCardInfo>();
            MemberPointCardInfo entity = null;
            for (int i = 0; i < dtb.Rows.Count; i++)
            {
                // A fresh entity is created for each row so that every list item is a separate
                // object. Any column holding DBNull leaves its property at whatever value
                // MemberPointCardInfo starts with.
                entity = new MemberPointCardInfo();

                DataRow dr = dtb.Rows[i];
                if (dr["RID"] != DBNull.Value)
                {
                    // Convert.ToInt32 accepts any numeric column type the query returns, not only
                    // int.
                    entity.RID = Convert.ToInt32(dr["RID"]);
                }
                if (dr["PointCardCharge_ID"] != DBNull.Value)
                {
                    entity.PointCardCharge_ID = Convert.ToInt32(dr["PointCardCharge_ID"]);
                }
                if (dr["MemberID"] != DBNull.Value)
                {
                    // MemberID and the card ID are read as text through ToString, whatever the
                    // column's stored type.
                    entity.MemberID = dr["MemberID"].ToString();
                }
                if (dr["PointCard_ID"] != DBNull.Value)
                {
                    entity.PointCard_ID = dr["PointCard_ID"].ToString();
                }
                if (dr["PointCard_Type"] != DBNull.Value)
                {
                    entity.PointCard_Type = dr["PointCard_Type"].ToString();
                }
                if (dr["PointCard_Name"] != DBNull.Value)
                {
                    entity.PointCard_Name = dr["PointCard_Name"].ToString();
                }
                if (dr["PointCard_Price"] != DBNull.Value)
                {
                    // Price is kept as decimal, so money values are not rounded through floating
                    // point.
                    entity.PointCard_Price = Convert.ToDecimal(dr["PointCard_Price"]);
                }
                if (dr["PointCard_SrvCount"] != DBNull.Value)
                {
                    entity.PointCard_SrvCount = Convert.ToInt32(dr["PointCard_SrvCount"]);
                }
                if (dr["PointCard_Begin_Date"] != DBNull.Value)
                {
                    // Both the begin and end dates go through Convert.ToDateTime, so a string
                    // column also works if it parses as a date.
                    entity.PointCard_Begin_Date = Convert.ToDateTime(dr["PointCard_Begin_Date"]);
                }
                if (dr["PointCard_End_Date"] != DBNull.Value)
                {
                    entity.PointCard_End_Date = Convert.ToDateTime(dr["PointCard_End_Date"]);
                }
                if (dr["PointCard_Term"] != DBNull.Value)
                {
                    entity.PointCard_Term = dr["PointCard_Term"].ToString();
                }
                if (dr["PointCard_RemainingCount"] != DBNull.Value)
                {
                    // The remaining count is copied as stored; nothing here checks it against
                    // PointCard_SrvCount.
                    entity.PointCard_RemainingCount = Convert.ToInt32(dr["PointCard_RemainingCount"]);
                }
                if (dr["Member_Shop_Code"] != DBNull.Value)
                {
                    entity.Member_Shop_Code = dr["Member_Shop_Code"].ToString();
                }
                if (dr["Status"] != DBNull.Value)
                {
                    entity.Status = dr["Status"].ToString();
                }

                // Rows are added in table order, so the list keeps the orderBy sorting that the
                // query applied.
                retList.Add(entity);
            }
            return retList;
        }

        #endregion

        #region 获取消费金额统计

        /// <summary>
        /// 获取满足条件的消费金额统计
        /// </summary>
        /// <param name="sqlFilter"></param>
        /// <param name="totalCharges"></param>
        public void GetTotalCharges(string sqlFilter, out decimal totalCharges)
        {
            try
            {
                // The data layer assigns totalCharges through its own out parameter. If it throws,
                // this method throws too, so the caller never reads a total from a failed call.
                memberPointCardObj.GetTotalCharges(sqlFilter, out totalCharges);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "MemberPointCard.GetTotalCharges(...):" + ex.Message);
            }
        }

        #endregion
    }
}
