//CreateTime:2014/2/15 18:47:49
using System;
using System.Data.SqlClient;
using System.Data; 
using System.Collections.Generic;
using PRINENOR.Modules.Membershop.Core.Models;

namespace PRINENOR.Modules.Membershop.Core.Business
{
    /// <summary>
    /// MemberChargeItem 
    /// </summary>
    public class MemberChargeItem
    {
        private const string CODE_PATH = "Core.MemberChargeItem.";  //代码路径常量
        /// <summary>
        /// CODE_PATH starts every rethrown message, so the caller can see which layer and method
        /// failed. For example, a failure in GetEntity surfaces as
        /// "Core.MemberChargeItem.MemberChargeItem.GetEntity(...):" followed by the inner message,
        /// with the class name appearing twice.
        /// </summary>
        private DataAccess.MemberChargeItem memberChargeItemObj;	//数据访问类实例

        public MemberChargeItem()
        {
            memberChargeItemObj = new DataAccess.MemberChargeItem();
        }
        
        /// <summary>
        ///  添加一条记录
        /// </summary>
        public bool Add(MemberChargeItemInfo entity, SqlTransaction trans, out string errorMsg)
        {
            // Always null on return, because every failure is thrown as an exception instead.
            errorMsg = null;
            try
            {
                // The insert runs inside the caller's transaction, so committing or rolling back
                // is left to the caller. Only the inner message is carried into the new exception,
                // not its type or stack trace.
                return memberChargeItemObj.Insert(entity,trans);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "MemberChargeItem.Add(...):" + ex.Message);
            }
        }

        /// <summary>
        ///  更新一条记录
        /// </summary>
        public bool UpdateDonateQuantity(string memberID, string itemCode, decimal quantity, DateTime expireDate, SqlTransaction trans)
        {
            try
            {
                // The member ID, item code, quantity and expiry date are passed through unchanged,
                // and the update joins the caller's transaction.
                return memberChargeItemObj.UpdateDonateQuantity(memberID, itemCode, quantity, expireDate, trans);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "MemberChargeItem.UpdateDonateQuantity(...):" + ex.Message);
            }
        }



        /// <summary>
        ///  更新一条记录
        /// </summary>
        public bool UpdateConsumedQuantity(int RID, decimal quantity, SqlTransaction trans)
        {
            try
            {
                // The row is chosen by RID, and the new quantity is applied inside the caller's
                // transaction.
                return memberChargeItemObj.UpdateConsumedQuantity(RID, quantity, trans);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "MemberChargeItem.UpdateConsumedQuantity(...):" + ex.Message);
            }
        }

        /// <summary>
        ///  根据RID获取单个实体
        /// </summary>
        public MemberChargeItemInfo GetEntity(int rID)
        {
            try
            {
                // Whatever the data layer returns for an RID that has no row is handed back
                // unchanged.
                return memberChargeItemObj.GetEntity(rID);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "MemberChargeItem.GetEntity(...):" + ex.Message);
            }
        }


        public DataTable GetDataListWithPrice(string sqlFilter, string orderBy)
        {
            try
            {
                return memberChargeItemObj.GetDataListWithPrice(sqlFilter, orderBy);
            }
            catch (Exception ex)
            {
                // The prefix is written out in full instead of built from CODE_PATH, but it
                // produces the same text as CODE_PATH + "MemberChargeItem.".
                throw new Exception("Core.MemberChargeItem.MemberChargeItem.GetDataListWithPrice(...):" + ex.Message);
            }
        }



        /// <summary>
        ///  获取DataTable列表
        /// </summary>
        public DataTable GetDataList(string sqlFilter, string orderBy)
        {
            try
            {
                // sqlFilter and orderBy are passed through as given, so their format is set by the
                // data layer.
                return memberChargeItemObj.GetDataList(sqlFilter, orderBy);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "MemberChargeItem.GetDataList(...):" + ex.Message);
            }
        }

        /// <summary>
        ///  获取DataTable列表
        /// </summary>
        public DataTable GetDataList(int currPage, int pageSize, string sqlFilter, string orderBy)
        {
            try
            {
                // currPage and pageSize are passed through without any range check.
                return memberChargeItemObj.GetDataList(currPage, pageSize, sqlFilter, orderBy);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "MemberChargeItem.GetDataList(...):" + ex.Message);
            }
        }

        /// <summary>
        ///  获取DataTable总记录数
        /// </summary>
        public int GetDataListCnt(string sqlFilter)
        {
            try
            {
                // Using the same sqlFilter as the paged GetDataList gives the total behind the
                // pages; for example, a count of 45 with pageSize 10 means pages 1 to 5.
                return memberChargeItemObj.GetDataListCnt(sqlFilter);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "MemberChargeItem.GetDataListCnt(...):" + ex.Message);
            }
        }

        /// <summary>
        ///  获取List
        /// </summary>
        public List<MemberChargeItemInfo> GetList(string sqlCondition, string orderBy)
        {
            try
            {
                // Reuses the unpaged DataTable query and maps its rows in this class.
                DataTable dtb = memberChargeItemObj.GetDataList(sqlCondition, orderBy);
                // The converter has no try block of its own, so a missing column or bad value is
                // reported under the GetList prefix.
                return ConvertDataTableToEntityList(dtb);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "MemberChargeItem.GetList(...):" + ex.Message);
            }
        }

        /// <summary>
        ///  获取List
        /// </summary>
        public List<MemberChargeItemInfo> GetList(int currPage, int pageSize, string sqlFilter, string orderBy)
        {
            try
            {
                DataTable dtb = memberChargeItemObj.GetDataList(currPage, pageSize, sqlFilter, orderBy);
                return ConvertDataTableToEntityList(dtb);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "MemberChargeItem.GetList(...):" + ex.Message);
            }
        }
        
        //将数据表转为实体对象列表。
        private List<MemberChargeItemInfo> ConvertDataTableToEntityList(DataTable dtb)
        {
            // An empty table yields an empty list, never null.
            List<MemberChargeItemInfo> memberChargeItemList = new List<MemberChargeItemInfo>();
            MemberChargeItemInfo entity = null;
            for (int i = 0; i < dtb.Rows.Count; i++)
            {
                // A fresh entity is created for each row, so list items share no state.
                entity = new MemberChargeItemInfo();
                DataRow rowData = dtb.Rows[i];


                // Each column must exist in the table, or the indexer throws. A NULL value leaves
                // the property at its default; for example, a NULL RID stays 0.
                if (rowData["RID"] != DBNull.Value)
                {
                    // Convert.ToInt32 throws if the stored value cannot be read as an integer.
                    entity.RID = Convert.ToInt32(rowData["RID"]);
                }

                if (rowData["MemberID"] != DBNull.Value)
                {
                    entity.MemberID = rowData["MemberID"].ToString();
                }

                if (rowData["Item_Type"] != DBNull.Value)
                {
                    entity.Item_Type = rowData["Item_Type"].ToString();
                }

                if (rowData["Item_Code"] != DBNull.Value)
                {
                    entity.Item_Code = rowData["Item_Code"].ToString();
                }

                if (rowData["Item_Name"] != DBNull.Value)
                {
                    entity.Item_Name = rowData["Item_Name"].ToString();
                }

                if (rowData["Unit"] != DBNull.Value)
                {
                    entity.Unit = rowData["Unit"].ToString();
                }

                if (rowData["Quantity"] != DBNull.Value)
                {
                    // Quantity and Consumed_Quantity are read as decimal, matching the decimal
                    // quantity that the update methods take.
                    entity.Quantity = Convert.ToDecimal(rowData["Quantity"]);
                }

                if (rowData["Consumed_Quantity"] != DBNull.Value)
                {
                    entity.Consumed_Quantity = Convert.ToDecimal(rowData["Consumed_Quantity"]);
                }

                if (rowData["Expire_Date"] != DBNull.Value)
                {
                    // A NULL Expire_Date leaves the property at the entity's default value.
                    entity.Expire_Date = Convert.ToDateTime(rowData["Expire_Date"]);
                }

                memberChargeItemList.Add(entity);
            }

            return memberChargeItemList;

        }

    }
}
