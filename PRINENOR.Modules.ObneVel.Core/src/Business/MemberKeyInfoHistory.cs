/*
 * Read-only access to member key-information change records, each holding an old and new value, an
 * info type, the operator, shop and date. Every method forwards to DataAccess.MemberKeyInfoHistory
 * and rewraps any exception with CODE_PATH and the method name. The GetList overloads also map the
 * returned rows to MemberKeyInfoHistoryInfo objects. No method here inserts, updates or deletes
 * records.
 */
using System;
using System.Collections.Generic;
using System.Data;
using PRINENOR.Modules.ObneVel.Core.Model;
using PRINENOR.Modules.ObneVel.Core.Config;

namespace PRINENOR.Modules.ObneVel.Core.Business
{
    /// <summary>
    /// 会员信息修改记录类
    /// </summary>
    public class MemberKeyInfoHistory
    {
        #region 成员变量

        /// <summary>
        /// 代码路径
        /// </summary>
        private const string CODE_PATH = "Core.MemberKeyInfoHistory.";

        /// <summary>
        /// 数据访问对象
        /// </summary>
        private DataAccess.MemberKeyInfoHistory memberKeyInfoHistoryObj;

        #endregion

        #region 构造方法

        /// <summary>
        /// One data access object per instance, reused by every query.
        /// </summary>
        public MemberKeyInfoHistory()
        {
            memberKeyInfoHistoryObj = new DataAccess.MemberKeyInfoHistory();
        }

        #endregion

        #region 业务方法

        #region 查询方法

        /// <summary>
        /// Single record by RID; a missing record is handled however the data layer returns it.
        /// </summary>
        public MemberKeyInfoHistoryInfo GetEntity(int rID)
        {
            try
            {
                return memberKeyInfoHistoryObj.GetEntity(rID);
            }
            catch (Exception e)
            {
                throw new Exception(CODE_PATH + "MemberKeyInfoHistory.GetEntity(...):" + e.Message);
            }
        }


        /// <summary>
        /// Raw table for sqlFilter and orderBy, both passed through as SQL text.
        /// </summary>
        public DataTable GetDataList(string sqlFilter, string orderBy)
        {
            try
            {
                return memberKeyInfoHistoryObj.GetDataList(sqlFilter, orderBy);

            }
            catch (Exception e)
            {
                throw new Exception(CODE_PATH + "MemberKeyInfoHistory.GetDataList(...):" + e.Message);
            }
        }


        /// <summary>
        /// Paged raw table; page numbering is decided in the data layer.
        /// </summary>
        public DataTable GetDataList(int currPage, int pageSize, string sqlFilter, string orderBy)
        {
            try
            {
                return memberKeyInfoHistoryObj.GetDataList(currPage, pageSize, sqlFilter, orderBy);
            }
            catch (Exception e)
            {
                throw new Exception(CODE_PATH + "MemberKeyInfoHistory.GetDataList(...):" + e.Message);
            }
        }


        /// <summary>
        /// Number of rows matching sqlFilter, suited to paging alongside the paged queries.
        /// </summary>
        public int GetDataListCnt(string sqlFilter)
        {
            try
            {
                return memberKeyInfoHistoryObj.GetDataListCnt(sqlFilter);
            }
            catch (Exception e)
            {
                throw new Exception(CODE_PATH + "MemberKeyInfoHistory.GetDataListCnt(...):" + e.Message);
            }
        }


        /// <summary>
        /// Same data layer call as GetDataList(sqlFilter, orderBy), with rows mapped to entities.
        /// </summary>
        public List<MemberKeyInfoHistoryInfo> GetList(string sqlCondition, string orderBy)
        {
            try
            {
                DataTable dtb = memberKeyInfoHistoryObj.GetDataList(sqlCondition, orderBy);
                return ConvertDataTableToEntityList(dtb);
            }
            catch (Exception e)
            {
                throw new Exception(CODE_PATH + "MemberKeyInfoHistory.GetList(...):" + e.Message);
            }
        }


        /// <summary>
        /// Paged counterpart of GetList above.
        /// </summary>
        public List<MemberKeyInfoHistoryInfo> GetList(int currPage, int pageSize, string sqlFilter, string orderBy)
        {
            try
            {
                DataTable dtb = memberKeyInfoHistoryObj.GetDataList(currPage, pageSize, sqlFilter, orderBy);
                return ConvertDataTableToEntityList(dtb);
            }
            catch (Exception e)
            {
                throw new Exception(CODE_PATH + "MemberKeyInfoHistory.GetList(...):" + e.Message);
            }
        }
        
        #endregion

        #region 公共方法

        /// <summary>
        /// One entity per row, with DBNull columns left at their defaults. Old_Value and New_Value
        /// stay text whatever Info_Type says they describe. Operate_Date goes through
        /// Convert.ToDateTime. Each named column must exist in the table, or the DataRow indexer
        /// throws.
        /// </summary>
        private List<MemberKeyInfoHistoryInfo> ConvertDataTableToEntityList(DataTable dtb)
        {
            List<MemberKeyInfoHistoryInfo> entityList = new List<MemberKeyInfoHistoryInfo>();
            MemberKeyInfoHistoryInfo entity = null;
            for (int i = 0; i < dtb.Rows.Count; i++)
            {
                entity = new MemberKeyInfoHistoryInfo();
                DataRow row = dtb.Rows[i];
                if (row["RID"] != DBNull.Value)
                    entity.RID = Convert.ToInt32(row["RID"]);
                if (row["MemberID"] != DBNull.Value)
                    entity.MemberID = row["MemberID"].ToString();
                if (row["Old_Value"] != DBNull.Value)
                    entity.Old_Value = row["Old_Value"].ToString();
                if (row["New_Value"] != DBNull.Value)
                    entity.New_Value = row["New_Value"].ToString();
                if (row["Operate_Date"] != DBNull.Value)
                    entity.Operate_Date = Convert.ToDateTime(row["Operate_Date"]);
                if (row["Operator_Code"] != DBNull.Value)
                    entity.Operator_Code = row["Operator_Code"].ToString();
                if (row["Operator_Name"] != DBNull.Value)
                    entity.Operator_Name = row["Operator_Name"].ToString();
                if (row["Shop_Code"] != DBNull.Value)
                    entity.Shop_Code = row["Shop_Code"].ToString();
                if (row["Info_Type"] != DBNull.Value)
                    entity.Info_Type = row["Info_Type"].ToString();
                if (row["Remark"] != DBNull.Value)
                    entity.Remark = row["Remark"].ToString();
                entityList.Add(entity);
            }
            return entityList;
        }
        
        #endregion

        #endregion
    }
}
