/*
 * Business rules for the gifts offered on the member self-service exchange platform, layered over
 * the data-access Gift class that does the SQL work. Add rejects a second gift with the same item
 * code, and Delete refuses a gift once order items refer to its item code; both report the reason
 * through errorMsg and return false rather than throwing. Stock and statistics updates take the
 * caller's SqlTransaction, so they commit or roll back with the caller's other statements. GetList
 * runs the DataTable query and maps each row to a GiftInfo. Each public method rethrows failures
 * as a plain Exception prefixed with CODE_PATH and the method name.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Collections.Generic;
using PRINENOR.Modules.ObneVel.Core.Model.GiftShop;
using PRINENOR.Modules.ObneVel.Core.DataAccess.GiftShop;

namespace PRINENOR.Modules.ObneVel.Core.Business.GiftShop
{
    public class Gift
    {
        private const string CODE_PATH = "Core.Gift.";
        /// <summary>
        /// A single data-access instance, created by the constructor and shared by all the public
        /// methods.
        /// </summary>
        private PRINENOR.Modules.ObneVel.Core.DataAccess.GiftShop.Gift giftObj;

        public Gift()
        {
            giftObj = new PRINENOR.Modules.ObneVel.Core.DataAccess.GiftShop.Gift();
        }

        /// <summary>
        /// Returns false with a user-facing message when ExistsByItemCode already finds
        /// entity.Item_Code; otherwise returns the insert's result. errorMsg stays null unless the
        /// duplicate check fails, and a null entity fails on the property read and surfaces as the
        /// wrapped exception.
        /// </summary>
        public bool Add(PRINENOR.Modules.ObneVel.Core.Model.GiftShop.GiftInfo entity, out string errorMsg, params object[] args)
        {
            errorMsg = null;
            try
            {
                if (this.ExistsByItemCode(entity.Item_Code))
                {
                    errorMsg = "会员自助兑换平台上已经存在该礼品，不能重复添加！";
                    return false;
                }

                return giftObj.Insert(entity);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "Gift.Add(...):" + ex.Message);
            }
        }

        /// <summary>
        /// Loads the gift first to learn its item code, then counts order items with that code. Any
        /// count above zero blocks the delete with a message and false, and only a count of zero
        /// reaches giftObj.Delete.
        /// </summary>
        public bool Delete(int rID, out string errorMsg, params object[] args)
        {
            errorMsg = null;
            try
            {
                var old = this.GetEntity(rID);

                //已经产生兑换单，则不允许删除
                var orderItemObj = new PRINENOR.Modules.ObneVel.Core.DataAccess.GiftShop.OrderItem();
                // The item code is embedded as an SQL literal with single quotes doubled, so code
                // AB'C becomes Item_Code='AB''C'. A null code is treated as empty and matches only
                // rows whose Item_Code is empty.
                if (orderItemObj.GetDataListCnt("Item_Code='" + (old.Item_Code ?? string.Empty).Replace("'", "''") + "'") > 0)
                {
                    errorMsg = "该礼品已经存在业务数据，不能从会员自助兑换平台中删除！";
                    return false;
                }

                return giftObj.Delete(rID);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "Gift.Delete(...):" + ex.Message);
            }
        }

        /// <summary>
        /// Passes the entity straight to the update without the item-code check that Add performs.
        /// </summary>
        public bool Update(PRINENOR.Modules.ObneVel.Core.Model.GiftShop.GiftInfo entity, out string errorMsg, params object[] args)
        {
            errorMsg = null;
            try
            {
                return giftObj.Update(entity);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "Gift.Update(...):" + ex.Message);
            }
        }

        public bool UpdateReleaseStatus(string key, string value)
        {
            try
            {
                return giftObj.UpdateReleaseStatus(key, value);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "Gift.UpdateReleaseStatus(...):" + ex.Message);
            }
        }

        /// <summary>
        /// Stock change for the gift with itemCode, run inside trans so it commits or rolls back
        /// together with the caller's other statements.
        /// </summary>
        public bool UpdateStockCount(string itemCode, decimal quantity, SqlTransaction trans)
        {
            try
            {
                return giftObj.UpdateStockCount(itemCode, quantity, trans);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "Gift.UpdateStockCount(...):" + ex.Message);
            }
        }

        /// <summary>
        /// Per-gift order statistics update, joined to trans like UpdateStockCount; orderTimes is a
        /// whole count while orderQuantity is decimal.
        /// </summary>
        public bool UpdateStatInfo(string itemCode, int orderTimes, decimal orderQuantity, SqlTransaction trans)
        {
            try
            {
                return giftObj.UpdateStatInfo(itemCode, orderTimes, orderQuantity, trans);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "Gift.UpdateStatInfo(...):" + ex.Message);
            }
        }

        public bool ExistsByItemCode(string itemCode)
        {
            try
            {
                return giftObj.ExistsByItemCode(itemCode);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "Gift.ExistsByItemCode(...):" + ex.Message);
            }
        }

        public PRINENOR.Modules.ObneVel.Core.Model.GiftShop.GiftInfo GetEntity(int rID)
        {
            try
            {
                return giftObj.GetEntity(rID);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "Gift.GetEntity(...):" + ex.Message);
            }
        }

        public DataTable GetDataList(string sqlFilter, string orderBy)
        {
            try
            {
                return giftObj.GetDataList(sqlFilter, orderBy);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "Gift.GetDataList(...):" + ex.Message);
            }
        }

        /// <summary>
        /// Paged overload; pair it with GetDataListCnt using the same filter to get the total row
        /// count.
        /// </summary>
        public DataTable GetDataList(int currPage, int pageSize, string sqlFilter, string orderBy)
        {
            try
            {
                return giftObj.GetDataList(currPage, pageSize, sqlFilter, orderBy);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "Gift.GetDataList(...):" + ex.Message);
            }
        }

        public int GetDataListCnt(string sqlFilter)
        {
            try
            {
                return giftObj.GetDataListCnt(sqlFilter);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "Gift.GetDataListCnt(...):" + ex.Message);
            }
        }

        /// <summary>
        /// Runs the same query as GetDataList, then maps every row to a GiftInfo; an empty result
        /// gives an empty list, not null.
        /// </summary>
        public List<PRINENOR.Modules.ObneVel.Core.Model.GiftShop.GiftInfo> GetList(string sqlCondition, string orderBy)
        {
            try
            {
                DataTable dtb = giftObj.GetDataList(sqlCondition, orderBy);

                return ConvertDataTableToEntityList(dtb);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "Gift.GetList(...):" + ex.Message);
            }
        }

        public List<PRINENOR.Modules.ObneVel.Core.Model.GiftShop.GiftInfo> GetList(int currPage, int pageSize, string sqlFilter, string orderBy)
        {
            try
            {
                DataTable dtb = giftObj.GetDataList(currPage, pageSize, sqlFilter, orderBy);

                return ConvertDataTableToEntityList(dtb);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "Gift.GetList(...):" + ex.Message);
            }
        }

        /// <summary>
        /// Builds one new GiftInfo per row, in table order. A DBNull column leaves that property at
        /// its GiftInfo default. Each of the eight named columns must exist in the table, because
        /// the DataRow string indexer throws for a missing column.
        /// </summary>
        private List<PRINENOR.Modules.ObneVel.Core.Model.GiftShop.GiftInfo> ConvertDataTableToEntityList(DataTable dtb)
        {
            List<PRINENOR.Modules.ObneVel.Core.Model.GiftShop.GiftInfo> list = new List<PRINENOR.Modules.ObneVel.Core.Model.GiftShop.GiftInfo>();
            PRINENOR.Modules.ObneVel.Core.Model.GiftShop.GiftInfo item = null;
            for (int i = 0; i < dtb.Rows.Count; i++)
            {
                item = new PRINENOR.Modules.ObneVel.Core.Model.GiftShop.GiftInfo();
                DataRow dr = dtb.Rows[i];
                if (dr["RID"] != System.DBNull.Value)
                {
                    item.RID = Convert.ToInt32(dr["RID"]);
                }

                if (dr["Item_Code"] != System.DBNull.Value)
                {
                    item.Item_Code = dr["Item_Code"].ToString();
                }

                // Cost_Points is read as a whole number while Stock_Count below keeps decimals, so
                // a stock of 12.5 stays 12.5.
                if (dr["Cost_Points"] != System.DBNull.Value)
                {
                    item.Cost_Points = Convert.ToInt32(dr["Cost_Points"]);
                }

                if (dr["Stock_Count"] != System.DBNull.Value)
                {
                    item.Stock_Count = Convert.ToDecimal(dr["Stock_Count"]);
                }

                if (dr["Is_Released"] != System.DBNull.Value)
                {
                    item.Is_Released = dr["Is_Released"].ToString();
                }

                if (dr["Add_Date"] != System.DBNull.Value)
                {
                    item.Add_Date = Convert.ToDateTime(dr["Add_Date"]);
                }

                // Totals kept per gift: Total_Order_Times as an int count and Total_Order_Count as
                // a decimal quantity.
                if (dr["Total_Order_Times"] != System.DBNull.Value)
                {
                    item.Total_Order_Times = Convert.ToInt32(dr["Total_Order_Times"]);
                }

                if (dr["Total_Order_Count"] != System.DBNull.Value)
                {
                    item.Total_Order_Count = Convert.ToDecimal(dr["Total_Order_Count"]);
                }

                list.Add(item);
            }

            return list;
        }
    }
}
