/*
 * Business wrapper over DataAccess.MemberChargeItem for the items a member holds, with their
 * quantities and consumed quantities. Add and the two quantity updates take the caller's
 * SqlTransaction, so they run inside whatever transaction the caller already holds. The read
 * methods take no transaction. Queries pass filter and ordering text straight through, and the
 * GetList overloads turn rows into MemberChargeItemInfo objects. Each method rethrows any
 * exception as a new Exception whose message begins with CODE_PATH and the method name.
 */
using System;
using System.Collections.Generic;
using System.Data;
using PRINENOR.Modules.ObneVel.Core.Model;
using PRINENOR.Modules.ObneVel.Core.Config;
using System.Data.SqlClient;

namespace PRINENOR.Modules.ObneVel.Core.Business
{
    /// <summary>
    /// 会员购买项目信息类
    /// </summary>
    public class MemberChargeItem
    {
        #region 成员变量

        /// <summary>
        /// 代码路径
        /// </summary>
        private const string CODE_PATH = "Core.MemberChargeItem.";

        /// <summary>
        /// 数据访问对象
        /// </summary>
        private DataAccess.MemberChargeItem memberChargeItemObj;

        #endregion

        #region 构造方法

        /// <summary>
        /// One data access object per instance, shared by every method below.
        /// </summary>
        public MemberChargeItem()
        {
            memberChargeItemObj = new DataAccess.MemberChargeItem();
        }

        #endregion

        #region 业务方法

        #region 新增方法

        /// <summary>
        /// The result is the data layer's Insert result. errorMsg is always null on return, and
        /// problems surface only as exceptions.
        /// </summary>
        public bool Add(MemberChargeItemInfo entity, SqlTransaction trans, out string errorMsg)
        {
            errorMsg = null;
            try
            {
                return memberChargeItemObj.Insert(entity, trans);
            }
            catch (Exception e)
            {
                throw new Exception(CODE_PATH + "MemberChargeItem.Add(...):" + e.Message);
            }
        } 


        /// <summary>
        /// The row is matched by memberID and itemCode. quantity is forwarded as given; whether it
        /// is added or assigned is decided by the data layer.
        /// </summary>
        public bool UpdateDonateQuantity(string memberID, string itemCode, decimal quantity, SqlTransaction trans)
        {
            try
            {
                return memberChargeItemObj.UpdateDonateQuantity(memberID, itemCode, quantity, trans);
            }
            catch (Exception e)
            {
                throw new Exception(CODE_PATH + "MemberChargeItem.UpdateDonateQuantity(...):" + e.Message);
            }
        }


        /// <summary>
        /// Same pattern as UpdateDonateQuantity, but aimed at the consumed quantity, under the
        /// caller's transaction.
        /// </summary>
        public bool UpdateConsumedQuantity(string memberID, string itemCode, decimal quantity, SqlTransaction trans)
        {
            try
            {
                return memberChargeItemObj.UpdateConsumedQuantity(memberID, itemCode, quantity, trans);
            }
            catch (Exception e)
            {
                throw new Exception(CODE_PATH + "MemberChargeItem.UpdateConsumedQuantity(...):" + e.Message);
            }
        }

        #endregion

        #region 查询方法

        /// <summary>
        /// Returns whatever the data layer returns for rID, with no null check here.
        /// </summary>
        public MemberChargeItemInfo GetEntity(int rID)
        {
            try
            {
                return memberChargeItemObj.GetEntity(rID);
            }
            catch (Exception e)
            {
                throw new Exception(CODE_PATH + "MemberChargeItem.GetEntity(...):" + e.Message);
            }
        }

        /// <summary>
        /// Uses the data layer's price variant instead of plain GetDataList. No method here maps
        /// its rows to entities, so callers read the table directly.
        /// </summary>
        public DataTable GetDataListWithPrice(string sqlFilter, string orderBy)
        {
            try
            {
                return memberChargeItemObj.GetDataListWithPrice(sqlFilter, orderBy);

            }
            catch (Exception e)
            {
                throw new Exception(CODE_PATH + "MemberChargeItem.GetDataListWithPrice(...):" + e.Message);
            }
        }

        /// <summary>
        /// Returns the unmapped table; GetList(sqlCondition, orderBy) wraps this same data layer
        /// call.
        /// </summary>
        public DataTable GetDataList(string sqlFilter, string orderBy)
        {
            try
            {
                return memberChargeItemObj.GetDataList(sqlFilter, orderBy);

            }
            catch (Exception e)
            {
                throw new Exception(CODE_PATH + "MemberChargeItem.GetDataList(...):" + e.Message);
            }
        }


        /// <summary>
        /// Paged table query; paging rules belong to DataAccess.MemberChargeItem.
        /// </summary>
        public DataTable GetDataList(int currPage, int pageSize, string sqlFilter, string orderBy)
        {
            try
            {
                return memberChargeItemObj.GetDataList(currPage, pageSize, sqlFilter, orderBy);
            }
            catch (Exception e)
            {
                throw new Exception(CODE_PATH + "MemberChargeItem.GetDataList(...):" + e.Message);
            }
        }


        /// <summary>
        /// Row count for sqlFilter. It can be paired with the paged query to size a page list.
        /// </summary>
        public int GetDataListCnt(string sqlFilter)
        {
            try
            {
                return memberChargeItemObj.GetDataListCnt(sqlFilter);
            }
            catch (Exception e)
            {
                throw new Exception(CODE_PATH + "MemberChargeItem.GetDataListCnt(...):" + e.Message);
            }
        }


        /// <summary>
        /// Fetches the table and converts it to entities. A mapping failure is rewrapped here, not
        /// in ConvertDataTableToEntityList.
        /// </summary>
        public List<MemberChargeItemInfo> GetList(string sqlCondition, string orderBy)
        {
            try
            {
                DataTable dtb = memberChargeItemObj.GetDataList(sqlCondition, orderBy);
                return ConvertDataTableToEntityList(dtb);
            }
            catch (Exception e)
            {
                throw new Exception(CODE_PATH + "MemberChargeItem.GetList(...):" + e.Message);
            }
        }


        /// <summary>
        /// Paged counterpart of GetList above.
        /// </summary>
        public List<MemberChargeItemInfo> GetList(int currPage, int pageSize, string sqlFilter, string orderBy)
        {
            try
            {
                DataTable dtb = memberChargeItemObj.GetDataList(currPage, pageSize, sqlFilter, orderBy);
                return ConvertDataTableToEntityList(dtb);
            }
            catch (Exception e)
            {
                throw new Exception(CODE_PATH + "MemberChargeItem.GetList(...):" + e.Message);
            }
        }
        
        #endregion

        #region 公共方法

        /// <summary>
        /// Builds one MemberChargeItemInfo per row, skipping DBNull columns. Item_Type, Item_Code,
        /// Item_Name and Unit are read as text; Quantity and Consumed_Quantity are read as
        /// decimals. A missing column makes the DataRow indexer throw, and the calling GetList
        /// rewraps that error.
        /// </summary>
        private List<MemberChargeItemInfo> ConvertDataTableToEntityList(DataTable dtb)
        {
            List<MemberChargeItemInfo> entityList = new List<MemberChargeItemInfo>();
            MemberChargeItemInfo entity = null;
            for (int i = 0; i < dtb.Rows.Count; i++)
            {
                entity = new MemberChargeItemInfo();
                DataRow row = dtb.Rows[i];
                if (row["RID"] != DBNull.Value)
                    entity.RID = Convert.ToInt32(row["RID"]);
                if (row["MemberID"] != DBNull.Value)
                    entity.MemberID = row["MemberID"].ToString();
                if (row["Item_Type"] != DBNull.Value)
                    entity.Item_Type = row["Item_Type"].ToString();
                if (row["Item_Code"] != DBNull.Value)
                    entity.Item_Code = row["Item_Code"].ToString();
                if (row["Item_Name"] != DBNull.Value)
                    entity.Item_Name = row["Item_Name"].ToString();
                if (row["Unit"] != DBNull.Value)
                    entity.Unit = row["Unit"].ToString();
                if (row["Quantity"] != DBNull.Value)
                    entity.Quantity = Convert.ToDecimal(row["Quantity"]);
                if (row["Consumed_Quantity"] != DBNull.Value)
                    entity.Consumed_Quantity = Convert.ToDecimal(row["Consumed_Quantity"]);

                entityList.Add(entity);
            }
            return entityList;
        }
        
        #endregion

        #endregion
    }
}
