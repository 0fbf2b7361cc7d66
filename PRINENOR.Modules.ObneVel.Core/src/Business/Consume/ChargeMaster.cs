/*
 * Business layer for sale records: a master row with its item and payment detail rows, plus
 * queries, totals and single-field updates on the master. Add writes the master first inside a
 * caller-supplied transaction, takes the generated key, and stamps it on every item and payment
 * before inserting them. Read methods either return DataTables straight from the data-access
 * objects or, for items and payments, map each row filtered by MasterID into an entity list. Every
 * public method rethrows failures as a plain Exception whose text is CODE_PATH, a method tag and
 * the original message.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Collections.Generic;
using PRINENOR.Modules.ObneVel.Core.DataAccess.Consume;
using PRINENOR.Modules.ObneVel.Core.Model.Consume;
using PRINENOR.Modules.ObneVel.Core.Config;

namespace PRINENOR.Modules.ObneVel.Core.Business.Consume
{
    /// <summary>
    /// 销售主记录(ChargeMaster业务逻辑层)
    /// </summary>
    public class ChargeMaster
    {
        //代码路径
        private const string CODE_PATH = "Core.ChargeMaster.";

        /// <summary>
        /// Master-table access object shared by all master operations; the transactional ones
        /// receive the caller's SqlTransaction on each call.
        /// </summary>
        private PRINENOR.Modules.ObneVel.Core.DataAccess.Consume.ChargeMaster chargeMasterObj;
        /// <summary>
        /// Item-table access object, used for Add's inserts and for the MasterID-filtered reads in
        /// GetChargeItems and the GetChargeItemDataList overloads.
        /// </summary>
        private PRINENOR.Modules.ObneVel.Core.DataAccess.Consume.ChargeItem chargeItemObj;
        private PRINENOR.Modules.ObneVel.Core.DataAccess.Consume.ChargeGift chargeGiftObj;
        /// <summary>
        /// Payment-table access object, written by Add and read by GetChargePayments.
        /// </summary>
        private PRINENOR.Modules.ObneVel.Core.DataAccess.Consume.ChargePayment chargePaymentObj;

        public ChargeMaster()
        {
            chargeMasterObj = new PRINENOR.Modules.ObneVel.Core.DataAccess.Consume.ChargeMaster();
            chargeItemObj = new PRINENOR.Modules.ObneVel.Core.DataAccess.Consume.ChargeItem();
            chargeGiftObj = new PRINENOR.Modules.ObneVel.Core.DataAccess.Consume.ChargeGift();
            chargePaymentObj = new PRINENOR.Modules.ObneVel.Core.DataAccess.Consume.ChargePayment();
        }

        /// <summary>
        /// 插入销售记录
        /// </summary>
        /// <param name="entity">销售记录实体</param>
        /// <param name="trans">事务</param>
        /// <param name="chargeID">输出参数，销售记录对应键值</param>
        /// <param name="errorMsg">出错时返回错误信息</param>
        /// <param name="args">其它参数</param>
        /// <returns>成功为true，反之为false</returns>
        public bool Add(ChargeMasterInfo entity, SqlTransaction trans, out int chargeID,out string errorMsg, params object[] args)
        {
            // The out parameters are set before the try so they are assigned on every path.
            // errorMsg stays null even on failure, because every failure leaves the method as an
            // exception.
            chargeID = 0;
            errorMsg = null;
            try
            {
                //1、插入销售主记录
                if (!this.chargeMasterObj.Insert(entity, trans, out chargeID))
                {
                    // A false result from the master insert is turned into an exception, so Add
                    // never returns false: it either returns true or throws.
                    throw new Exception("插入ChargeMaster记录失败！");
                }

                // The generated key is copied back onto the entity so the caller can read it there
                // as well as from chargeID. If the insert yields 1057, Charge_ID and every
                // detail's MasterID become 1057.
                entity.Charge_ID = chargeID;

                //2、插入明细
                foreach (ChargeItemInfo itemEntity in entity.ChargeItems)
                {
                    // Each item is linked to the new master before it is inserted, in list order.
                    // This method neither commits nor rolls back trans, so rows already written
                    // when a later insert fails are left to the caller's handling of the
                    // transaction.
                    itemEntity.MasterID = chargeID;
                    if (!this.chargeItemObj.Insert(itemEntity, trans))
                    {
                        throw new Exception("插入ChargeItem记录失败！");
                    }
                }

                //3、插入支付明细
                foreach (ChargePaymentInfo paymentEntity in entity.Payments)
                {
                    // Payments are written after all items and get the same key; they run only
                    // when every item insert has succeeded, since an item failure has already
                    // thrown.
                    paymentEntity.MasterID = chargeID;
                    if (!this.chargePaymentObj.Insert(paymentEntity, trans))
                    {
                        throw new Exception("插入ChargePayment记录失败！");
                    }
                }

                return true;
            }
            catch (Exception ex)
            {
                // The wrapped message nests the inner text. For example, when an item insert
                // fails, the result is
                // "Core.ChargeMaster.ChargeMaster.Add(...):插入ChargeItem记录失败！".
                throw new Exception(CODE_PATH + "ChargeMaster.Add(...):" + ex.Message);
            }
        }
        
        /// <summary>
        /// 根据销售记录键值删除销售记录
        /// </summary>
        /// <param name="book_ID">销售记录键值</param>
        /// <param name="errorMsg">出错时返回错误信息</param>
        /// <param name="args">其它参数</param>
        /// <returns>成功为true，反之为false</returns>
        public bool Delete(int book_ID, out string errorMsg, params object[] args)
        {
            // Unlike Add, Delete takes no transaction, and the data-access call's boolean is
            // returned as is; errorMsg is always null here.
            errorMsg = null;
            try
            {
                return this.chargeMasterObj.Delete(book_ID);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "ChargeBookMaster.Delete(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 根据订单号更新销售记录
        /// </summary>
        /// <param name="bizNo">订单号</param>
        /// <param name="chargeID">记录键值</param>
        /// <param name="trans">事务</param>
        /// <returns>成功为true，反之为false</returns>
        public bool UpdateBizNo(string bizNo, int chargeID, SqlTransaction trans)
        {
            try
            {
                // trans is passed straight through; this method neither commits nor rolls it back.
                return this.chargeMasterObj.UpdateBizNo(bizNo, chargeID, trans);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "ChargeGift.UpdateBizNo(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 根据主记录键值更新其存单状态
        /// </summary>
        /// <param name="key">主记录键值</param>
        /// <param name="billStatus">销售状态</param>
        /// <param name="trans">事务</param>
        /// <returns>成功为true，反之为false</returns>
        public bool UpdateBillStatus(int key, string billStatus, SqlTransaction trans)
        {
            try
            {
                // billStatus is a free string forwarded unchanged; this layer checks it against no
                // set of allowed values.
                return this.chargeMasterObj.UpdateBillStatus(key, billStatus, trans);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "ChargeMaster.UpdateBillStatus(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 根据主记录键值更新其结算单号
        /// </summary>
        /// <param name="key">主记录键值</param>
        /// <param name="cxBizNo">结算单号</param>
        /// <param name="trans">事务</param>
        /// <returns>成功为true，反之为false</returns>
        public bool UpdateCXBizNo(int key, string cxBizNo, SqlTransaction trans)
        {
            try
            {
                // This uses the same pass-through pattern as UpdateBillStatus, writing cxBizNo for
                // the row with the given key inside trans.
                return this.chargeMasterObj.UpdateCXBizNo(key, cxBizNo, trans);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "ChargeMaster.UpdateCXBizNo(...):" + ex.Message);
            }
        }
        
        /// <summary>
        /// 根据销售记录键值得到销售记录实体
        /// </summary>
        /// <param name="charge_ID">销售记录键值</param>
        /// <returns>销售记录实体</returns>
        public ChargeMasterInfo GetEntity(int charge_ID)
        {
            try
            {
                // The entity is returned exactly as the data-access lookup builds it. Item and
                // payment lists are loaded separately by GetChargeItems and GetChargePayments.
                return this.chargeMasterObj.GetEntity(charge_ID);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "ChargeBookMaster.GetEntity(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 根据订单号得到销售记录实体
        /// </summary>
        /// <param name="bizNo">订单号</param>
        /// <returns>销售记录实体</returns>
        public ChargeMasterInfo GetEntityByBizNo(string bizNo)
        {
            try
            {
                // The lookup goes by order number instead of key; bizNo is forwarded with no
                // quoting or escaping at this layer.
                return this.chargeMasterObj.GetEntityByBizNo(bizNo);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "ChargeMaster.GetEntityByBizNo(...):" + ex.Message);
            }
        }
        
        /// <summary>
        /// 得到ChargeMaster表中符合查询条件的记录
        /// </summary>
        /// <param name="sqlFilter">条件</param>
        /// <param name="orderBy">排序字段</param>
        /// <returns>ChargeMaster表中符合查询条件的记录</returns>
        public DataTable GetDataList(string sqlFilter, string orderBy)
        {
            try
            {
                return this.chargeMasterObj.GetDataList(sqlFilter, orderBy);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "ChargeBookMaster.GetDataList(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 得到ChargeMaster表的其中一页符合查询条件的记录
        /// </summary>
        /// <param name="currPage">当前页</param>
        /// <param name="pageSize">每页的记录个数</param>
        /// <param name="sqlFilter">条件</param>
        /// <param name="orderBy">排序字段</param>
        /// <returns>ChargeMaster表的其中一页符合查询条件的记录</returns>
        public DataTable GetDataList(int currPage, int pageSize, string sqlFilter, string orderBy)
        {
            try
            {
                // The data-access layer chooses the page; currPage and pageSize are not validated
                // here.
                return this.chargeMasterObj.GetDataList(currPage, pageSize, sqlFilter, orderBy);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "ChargeBookMaster.GetDataList(...):" + ex.Message);
            }
        }
                
        /// <summary>
        /// 根据条件得到ChargeMaster表的记录个数
        /// </summary>
        /// <param name="sqlFilter">条件</param>
        /// <returns>ChargeMaster表的记录个数</returns>
        public int GetDataListCnt(string sqlFilter)
        {
            try
            {
                // Given the same sqlFilter as the paging overload, the count lets a caller size
                // its pager: 45 rows at pageSize 20 means 3 pages.
                return this.chargeMasterObj.GetDataListCnt(sqlFilter);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "ChargeBookMaster.GetDataListCnt(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 根据条件得到ChargeMaster表总计
        /// </summary>
        /// <param name="sqlFilter">条件</param>
        /// <param name="totalCosts">总标准金额</param>
        /// <param name="totalDiscounts">总折扣金额</param>
        /// <param name="totalCharges">总应收金额</param>
        /// <param name="totalPayAmount">总支付金额</param>
        public void GetTotalCharges(string sqlFilter, out decimal totalCosts, out decimal totalDiscounts, out decimal totalCharges, out decimal totalPayAmount)
        {
            try
            {
                // All four totals come from one data-access call over the rows that match
                // sqlFilter. If that call throws, the method rethrows, so the caller never reads
                // the out values.
                this.chargeMasterObj.GetTotalCharges(sqlFilter, out totalCosts, out totalDiscounts, out totalCharges,out totalPayAmount);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "ChargeMaster.GetTotalCharges(...):" + ex.Message);
            }
        }
        
        /// <summary>
        /// 根据销售记录Id得到对应销售商品集合
        /// </summary>
        /// <param name="charge_ID">销售记录键值</param>
        /// <returns>销售商品集合</returns>
        public List<ChargeItemInfo> GetChargeItems(int charge_ID)
        {
            try
            {
                //查找商品明细列表
                DataTable dtb = this.chargeItemObj.GetDataList("MasterID=" + charge_ID.ToString(), "RID ASC");

                // The filter is built from the key: charge_ID 42 gives "MasterID=42". Rows come in
                // ascending RID, so the list follows RID order, and a sale with no item rows
                // yields an empty list, not null.
                List<ChargeItemInfo> items = new List<ChargeItemInfo>();
                ChargeItemInfo newEntity = null;
                for (int i = 0; i < dtb.Rows.Count; i++)
                {
                    newEntity = new ChargeItemInfo();
                    DataRow row = dtb.Rows[i];
                    // Each column is copied only when it is not DBNull. A NULL leaves that
                    // property at the value a new ChargeItemInfo starts with.
                    if (row["RID"] != System.DBNull.Value)
                    {
                        newEntity.RID = Convert.ToInt32(row["RID"]);
                    }
                    if (row["MasterID"] != System.DBNull.Value)
                    {
                        newEntity.MasterID = Convert.ToInt32(row["MasterID"]);
                    }
                    if (row["Item_Type"] != System.DBNull.Value)
                    {
                        newEntity.Item_Type = row["Item_Type"].ToString();
                    }
                    if (row["Item_Category"] != System.DBNull.Value)
                    {
                        newEntity.Item_Category = row["Item_Category"].ToString();
                    }
                    if (row["Item_Code"] != System.DBNull.Value)
                    {
                        newEntity.Item_Code = row["Item_Code"].ToString();
                    }
                    if (row["Item_Name"] != System.DBNull.Value)
                    {
                        newEntity.Item_Name = row["Item_Name"].ToString();
                    }
                    if (row["Unit"] != System.DBNull.Value)
                    {
                        newEntity.Unit = row["Unit"].ToString();
                    }
                    if (row["Price"] != System.DBNull.Value)
                    {
                        // Price and Quantity go through Convert.ToDecimal. A value that cannot be
                        // converted throws and is rewrapped below with the GetChargeItems tag.
                        newEntity.Price = Convert.ToDecimal(row["Price"]);
                    }
                    if (row["Quantity"] != System.DBNull.Value)
                    {
                        newEntity.Quantity = Convert.ToDecimal(row["Quantity"]);
                    }
                    // Column names differ from property names here: ItemCosts, ItemCharges and
                    // ItemDiscounts fill Costs, Charges and Discounts, and
                    // Item_Settle_Account_Flag later fills Settle_Account_Flag.
                    if (row["ItemCosts"] != System.DBNull.Value)
                    {
                        newEntity.Costs = Convert.ToDecimal(row["ItemCosts"]);
                    }
                    if (row["ItemCharges"] != System.DBNull.Value)
                    {
                        newEntity.Charges = Convert.ToDecimal(row["ItemCharges"]);
                    }
                    if (row["ItemDiscounts"] != System.DBNull.Value)
                    {
                        newEntity.Discounts = Convert.ToDecimal(row["ItemDiscounts"]);
                    }
                    if (row["Discount_Desc"] != System.DBNull.Value)
                    {
                        newEntity.Discount_Desc = row["Discount_Desc"].ToString();
                    }
                    if (row["Item_Settle_Account_Flag"] != System.DBNull.Value)
                    {
                        newEntity.Settle_Account_Flag = row["Item_Settle_Account_Flag"].ToString();
                    }
                    // The entity is added even when every column was NULL, so the list has exactly
                    // one entry per returned row.
                    items.Add(newEntity);
                }
                return items;
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "ChargekMaster.GetChargeItems(...):" + ex.Message);
            }
        }
        
        /// <summary>
        /// 根据销售记录Id得到对应销售商品集合
        /// </summary>
        /// <param name="charge_ID">销售记录键值</param>
        /// <returns>销售商品集合</returns>
        public DataTable GetChargeItemDataList(int charge_ID)
        {
            // This uses the same MasterID filter and RID order as GetChargeItems, but it returns
            // the raw DataTable, keeping every column the query returns instead of only the mapped
            // ones.
            try
            {
                //查找商品明细列表
                return this.chargeItemObj.GetDataList("MasterID=" + charge_ID.ToString(), "RID ASC");
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "ChargekMaster.GetChargeItemDataList(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 得到ChargeItem表的其中一页符合查询条件的记录
        /// </summary>
        /// <param name="currPage">当前页</param>
        /// <param name="pageSize">每页的记录个数</param>
        /// <param name="sqlFilter">条件</param>
        /// <param name="orderBy">排序字段</param>
        /// <returns>ChargeItem表的其中一页符合查询条件的记录</returns>
        public DataTable GetChargeItemDataList(int currPage, int pageSize, string sqlFilter, string orderBy)
        {
            try
            {
                // Unlike the single-key overload, the filter here is entirely the caller's, so it
                // need not restrict by MasterID.
                return this.chargeItemObj.GetDataList(currPage, pageSize, sqlFilter, orderBy);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "ChargekMaster.GetChargeItemDataList(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 根据条件得到ChargeItem表的记录个数
        /// </summary>
        /// <param name="sqlFilter">条件</param>
        /// <returns>ChargeItem表的记录个数</returns>
        public int GetChargeItemDataListCnt(string sqlFilter)
        {
            try
            {
                // The count uses the item table with the caller's filter, matching what the paged
                // GetChargeItemDataList overload lists.
                return this.chargeItemObj.GetDataListCnt(sqlFilter);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "ChargeBookMaster.GetChargeItemDataListCnt(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 根据条件得到ChargeItem表总计
        /// </summary>
        /// <param name="sqlFilter">条件</param>
        /// <param name="totalCharges">总应收金额</param>
        /// <param name="totalDiscountAmount">总折扣金额</param>
        public void GetChargeItemTotalCharges(string sqlFilter, out decimal totalCharges, out decimal totalDiscountAmount)
        {
            try
            {
                // Only two totals exist at item level, charges and discount amount, and the
                // data-access layer computes both over the rows that match sqlFilter.
                this.chargeItemObj.GetTotalCharges(sqlFilter, out totalCharges, out totalDiscountAmount);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "ChargeItem.GetChargeItemTotalCharges(...):" + ex.Message);
            }
        }
      
        /// <summary>
        /// 根据销售记录Id得到对应支付集合
        /// </summary>
        /// <param name="charge_ID">销售记录键值</param>
        /// <returns>支付集合</returns>
        public List<ChargePaymentInfo> GetChargePayments(int charge_ID)
        {
            try
            {
                //查找支付列表
                DataTable dtb = this.chargePaymentObj.GetDataList("MasterID=" + charge_ID.ToString(), "RID ASC");

                // Payments are mapped the same way as items: the filter is "MasterID=" plus the
                // key, order is ascending RID, NULL columns are skipped, and an empty table yields
                // an empty list.
                List<ChargePaymentInfo> items = new List<ChargePaymentInfo>();
                ChargePaymentInfo newEntity = null;
                for (int i = 0; i < dtb.Rows.Count; i++)
                {
                    newEntity = new ChargePaymentInfo();
                    DataRow row = dtb.Rows[i];
                    if (row["RID"] != System.DBNull.Value)
                    {
                        newEntity.RID = Convert.ToInt32(row["RID"]);
                    }
                    if (row["MasterID"] != System.DBNull.Value)
                    {
                        newEntity.MasterID = Convert.ToInt32(row["MasterID"]);
                    }
                    if (row["PayType_Code"] != System.DBNull.Value)
                    {
                        newEntity.PayType_Code = row["PayType_Code"].ToString();
                    }
                    if (row["PayType_Name"] != System.DBNull.Value)
                    {
                        newEntity.PayType_Name = row["PayType_Name"].ToString();
                    }
                    if (row["PayAmount"] != System.DBNull.Value)
                    {
                        // PayAmount goes through Convert.ToDecimal. A non-numeric value throws and
                        // is reported with the GetChargePayments tag.
                        newEntity.PayAmount = Convert.ToDecimal(row["PayAmount"]);
                    }
                    if (row["Certificate_No"] != System.DBNull.Value)
                    {
                        newEntity.Certificate_No = row["Certificate_No"].ToString();
                    }
                    items.Add(newEntity);
                }
                return items;
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "ChargekMaster.GetChargePayments(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 得到销售支付列表
        /// </summary>
        /// <param name="sqlFilter">查询条件</param>
        /// <param name="orderBy">排序字段</param>
        /// <returns>收款记录</returns>
        public DataTable GetPaymentDataList(string sqlFilter, string orderBy)
        {
            try
            {
                // The payment listing is served by the master-table object, not chargePaymentObj,
                // so its columns are set by that object's query.
                return this.chargeMasterObj.GetPaymentDataList(sqlFilter, orderBy);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "ChargeMaster.GetPaymentDataList(...):" + ex.Message);
            }
        }


    }
}
