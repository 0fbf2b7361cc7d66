/*
 * Gives business-layer access to member key-information history rows, the before-and-after records
 * that account correction writes. Every public method forwards to one data-access object created
 * in the constructor. Any failure is rethrown as a new Exception whose message is the class path,
 * the method name and the inner message. Rows come back either as the data layer's DataTable or,
 * through the private converter, as a list of entities. The paged and count queries take the same
 * SQL filter text, so a caller can size and page one result set. Insert takes the caller's
 * transaction and neither commits nor rolls it back.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Collections.Generic;

namespace PRINENOR.BizComponents.Member.Core.Business
{
    /// <summary>
    /// 会员关键信息历史记录业务处理
    /// </summary>
    public class MemberKeyInfoHistory
    {
        #region 变量定义

        /// <summary>
        /// Prefix placed before the method name in every rethrown message, e.g.
        /// "Core.MemberKeyInfoHistory.GetEntity(...):" followed by the inner message.
        /// </summary>
        private const string CODE_PATH = "Core.MemberKeyInfoHistory.";
        /// <summary>
        /// Single data-access object used by every method; it is set only in the constructor.
        /// </summary>
        private DataAccess.MemberKeyInfoHistory memberKeyInfoHistoryObj;

        #endregion

        #region 构造函数

        public MemberKeyInfoHistory()
        {
            this.memberKeyInfoHistoryObj = new DataAccess.MemberKeyInfoHistory();
        }

        #endregion

        /// <summary>
        /// 添加会员关键信息历史记录（调用者的事务内）
        /// </summary>
        public bool Insert(PRINENOR.BizComponents.Member.Entities.Models.MemberKeyInfoHistoryInfo entity, SqlTransaction trans, out int rID)
        {
            try
            {
                // rID is set by the data layer. Because the caller commits or rolls back, a
                // returned ID can refer to a row that is later rolled back.
                return this.memberKeyInfoHistoryObj.Insert(entity, trans, out rID);
            }
            catch (Exception ex)
            {
                // Wrapping replaces the exception type with Exception, so callers cannot catch
                // specific SQL errors from this method.
                throw new Exception(CODE_PATH + "MemberKeyInfoHistory.Insert(...):" + ex.Message);
            }
        }

        #region 外部方法：依据实体ID得到实体对象信息

        /// <summary>
        /// 依据实体ID得到实体对象信息
        /// </summary>
        /// <param name="rID">实体ID</param>
        /// <returns>会员关键信息历史记录对象</returns>
        public PRINENOR.BizComponents.Member.Entities.Models.MemberKeyInfoHistoryInfo GetEntity(int rID)
        {
            try
            {
                // Any data layer failure is rethrown with this class path prefixed to the message.
                return this.memberKeyInfoHistoryObj.GetEntity(rID);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "MemberKeyInfoHistory.GetEntity(...):"
                    + ex.Message);
            }
        }

        #endregion

        #region 外部方法列表：依据条件查询会员关键信息历史记录列表

        /// <summary>
        /// 依据条件查询会员关键信息历史记录列表
        /// </summary>
        /// <param name="sqlFilter">SQL查询条件</param>
        /// <param name="orderBy">排序条件</param>
        /// <returns>会员关键信息历史记录列表</returns>
        public DataTable GetDataList(string sqlFilter, string orderBy)
        {
            try
            {
                // sqlFilter and orderBy are passed through unchanged as SQL text.
                return this.memberKeyInfoHistoryObj.GetDataList(sqlFilter, orderBy);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "MemberKeyInfoHistory.GetDataList(...):"
                    + ex.Message);
            }
        }

        /// <summary>
        /// 依据条件查询会员关键信息历史记录列表
        /// </summary>
        /// <param name="currPage">当前页</param>
        /// <param name="pageSize">每页大小</param>
        /// <param name="sqlFilter">SQL查询条件</param>
        /// <param name="orderBy">排序条件</param>
        /// <returns>会员关键信息历史记录列表</returns>
        public DataTable GetDataList(int currPage, int pageSize, string sqlFilter, string orderBy)
        {
            try
            {
                // Paging by currPage and pageSize is done in the data layer.
                return this.memberKeyInfoHistoryObj.GetDataList(currPage, pageSize, sqlFilter, orderBy);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "MemberKeyInfoHistory.GetDataList(...):"
                    + ex.Message);
            }
        }

        /// <summary>
        /// 依据条件查询会员关键信息历史记录列表,限制记录总数
        /// </summary>
        /// <param name="sqlFilter">SQL查询条件</param>
        /// <returns>会员关键信息历史记录表记录数</returns>
        public int GetDataListCnt(string sqlFilter)
        {
            try
            {
                // Counts the rows matching sqlFilter, for use with the paged queries.
                return this.memberKeyInfoHistoryObj.GetDataListCnt(sqlFilter);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "MemberKeyInfoHistory.GetDataListCnt(...):"
                    + ex.Message);
            }
        }
       
        /// <summary>
        /// 依据条件查询会员关键信息历史记录列表
        /// </summary>
        /// <param name="sqlCondition">SQL查询条件</param>
        /// <param name="orderBy">排序条件</param>
        /// <returns>会员关键信息历史记录列表</returns>
        public List<PRINENOR.BizComponents.Member.Entities.Models.MemberKeyInfoHistoryInfo> GetList(
            string sqlCondition, string orderBy)
        {
            try
            {
                // The table read here is turned into entities by the converter below.
                DataTable dtb = this.memberKeyInfoHistoryObj.GetDataList(sqlCondition, orderBy);
                // An empty table gives an empty list. A null table makes the converter throw on
                // dtb.Rows, and that exception is wrapped below.
                return ConvertDataTableToEntityList(dtb);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "MemberKeyInfoHistory.GetList(...):"
                    + ex.Message);
            }
        }

        /// <summary>
        /// 依据条件查询会员关键信息历史记录列表
        /// </summary>
        /// <param name="currPage">当前页</param>
        /// <param name="pageSize">每页大小</param>
        /// <param name="sqlFilter">SQL查询条件</param>
        /// <param name="orderBy">排序条件</param>
        /// <returns>会员关键信息历史记录列表</returns>
        public List<PRINENOR.BizComponents.Member.Entities.Models.MemberKeyInfoHistoryInfo> GetList(
            int currPage, int pageSize, string sqlFilter, string orderBy)
        {
            try
            {
                DataTable dtb = this.memberKeyInfoHistoryObj.GetDataList(currPage, pageSize, sqlFilter, orderBy);
                // Same conversion as the unpaged overload, applied only to the rows of the
                // requested page.
                return ConvertDataTableToEntityList(dtb);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "MemberKeyInfoHistory.GetList(...):"
                    + ex.Message);
            }
        }

      

        /// <summary>
        /// 转换DataTable到实体列表
        /// </summary>
        /// <param name="dtb">内存数据表对象</param>
        /// <returns>实体列表</returns>
        private List<PRINENOR.BizComponents.Member.Entities.Models.MemberKeyInfoHistoryInfo> ConvertDataTableToEntityList(DataTable dtb)
        {
            // A new list is built on each call, so the caller owns it and can change it freely.
            List<PRINENOR.BizComponents.Member.Entities.Models.MemberKeyInfoHistoryInfo> list = new List<PRINENOR.BizComponents.Member.Entities.Models.MemberKeyInfoHistoryInfo>();
            PRINENOR.BizComponents.Member.Entities.Models.MemberKeyInfoHistoryInfo info = null;
            // Each column is copied only when not DBNull; Member_Name and Operator_Type must exist
            // in the result or the indexer throws.
            for (int i = 0; i < dtb.Rows.Count; i++)
            {
                // A new entity is made for each row; reusing one object would make every list item
                // show the last row.
                info = new PRINENOR.BizComponents.Member.Entities.Models.MemberKeyInfoHistoryInfo();
                DataRow dtr = dtb.Rows[i];

                if (dtr["RID"] != DBNull.Value)
                {
                    // Convert.ToInt32 throws for a value outside the Int32 range, which fails the
                    // whole list call.
                    info.RID = Convert.ToInt32(dtr["RID"]);
                }
                if (dtr["MemberID"] != DBNull.Value)
                {
                    info.MemberID = dtr["MemberID"].ToString();
                }
                if (dtr["Member_Name"] != DBNull.Value)
                {
                    info.Member_Name = dtr["Member_Name"].ToString();
                }
                if (dtr["Old_Value"] != DBNull.Value)
                {
                    info.Old_Value = dtr["Old_Value"].ToString();
                }
                if (dtr["New_Value"] != DBNull.Value)
                {
                    info.New_Value = dtr["New_Value"].ToString();
                }
                if (dtr["Operate_Date"] != DBNull.Value)
                {
                    // Convert.ToDateTime throws on a non-date value, so one bad row means no list
                    // is returned.
                    info.Operate_Date = Convert.ToDateTime(dtr["Operate_Date"]);
                }
                if (dtr["Operator_Type"] != DBNull.Value)
                {
                    info.Operator_Type = dtr["Operator_Type"].ToString();
                }
                if (dtr["Operator_Code"] != DBNull.Value)
                {
                    info.Operator_Code = dtr["Operator_Code"].ToString();
                }
                if (dtr["Operator_Name"] != DBNull.Value)
                {
                    info.Operator_Name = dtr["Operator_Name"].ToString();
                }

                // Text columns go through ToString, so a numeric shop code such as 12 becomes
                // "12".
                if (dtr["Shop_Code"] != DBNull.Value)
                {
                    info.Shop_Code = dtr["Shop_Code"].ToString();
                }
                if (dtr["Info_Type"] != DBNull.Value)
                {
                    // Info_Type holds the enum's numeric string, as written during account
                    // correction.
                    info.Info_Type = dtr["Info_Type"].ToString();
                }
                if (dtr["Remark"] != DBNull.Value)
                {
                    info.Remark = dtr["Remark"].ToString();
                }

                // Rows are added in table order, so the list keeps whatever ordering orderBy
                // produced.
                list.Add(info);
            }
            return list;
        }
        #endregion
    }
}
