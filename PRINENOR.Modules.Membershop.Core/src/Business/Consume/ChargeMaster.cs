/*
 * Business-layer service for consumption bills: a master record with charge items, per-item device
 * IDs, per-item extension columns and payment lines. Add writes a whole bill inside a
 * caller-supplied SqlTransaction. The master goes first so its generated ID can be stamped onto
 * items and payments, and each item's generated RID then keys its extension UPDATE and device
 * rows. GetChargeItems reverses this: it discovers EX_ columns in the result table, maps them to
 * type codes and rebuilds ExtendKeyValues as strings. Most other methods forward to the
 * data-access objects, and every method rethrows failures as a new Exception prefixed with
 * CODE_PATH.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Data.SqlClient;
using System.Data;
using System.Globalization;
using PRINENOR.BizComponents.SystemBasic.Entities.Models;
using PRINENOR.Modules.Membershop.Core.Config;
using PRINENOR.Modules.Membershop.Core.Models.Consume;
using ChargeItemInfo = PRINENOR.Modules.Membershop.Core.Models.Consume.ChargeItemInfo;
using PRINENOR.Modules.Membershop.Core.DataAccess.Consume;

namespace PRINENOR.Modules.Membershop.Core.Business.Consume
{
    public class ChargeMaster
    {
        /// <summary>
        /// Message prefix for every rethrown exception. Wrapped calls nest their prefixes, as shown
        /// at GetEntityByBizNo.
        /// </summary>
        private const string CODE_PATH = "Core.ChargeMaster.";

        /// <summary>
        /// These data-access objects are created once per instance in the constructor and reused by
        /// every call on that instance. Device-ID access instead builds a fresh ChargeItemDeviceID
        /// object per call.
        /// </summary>
        private DataAccess.Consume.ChargeMaster chargeMasterObj = null;

        private DataAccess.Consume.ChargeItem chargeItemObj = null;

        private DataAccess.Consume.ChargeGift chargeGiftObj = null;
                
        private DataAccess.Consume.ChargePayment chargePaymentObj = null;

        #region =======构造函数(Constructor)=======

        public ChargeMaster()
        {
            chargeMasterObj = new DataAccess.Consume.ChargeMaster();
            chargeItemObj = new DataAccess.Consume.ChargeItem();
            chargeGiftObj = new DataAccess.Consume.ChargeGift();
            chargePaymentObj = new DataAccess.Consume.ChargePayment();
        }
        #endregion

        #region =======消费主记录操作=======

        /// <summary>
        /// Persists a bill and all its children in trans. It either returns true or throws; it
        /// never returns false. errorMsg is only ever set to null, and args is not read.
        /// </summary>
        public bool Add(ChargeMasterInfo entity, List<BizEntityExtendColumnInfo> extendColumnMetas, 
            SqlTransaction trans, out int chargeID, out string errorMsg, params object[] args)
        {
            // Assigned up front as out parameters require; chargeID is overwritten by the master
            // insert below.
            chargeID = 0;
            errorMsg = null;

            // Nothing here commits or rolls back, so after a throw, rows already inserted stay
            // pending in the caller's transaction for the caller to resolve. The master row must
            // be inserted first, because its generated key is the MasterID that every item and
            // payment below refers to.
            try
            {

                //插入账单
                if (!chargeMasterObj.Insert(entity, trans, out chargeID))
                    throw new Exception("插入ChargeMaster记录失败！");

                // Written back so the caller's entity carries the new key once Add returns.
                entity.Charge_ID = chargeID;

                //处理消费项目
                foreach (ChargeItemInfo item in entity.ChargeItems)
                {
                    item.MasterID = chargeID;

                    int itemID = 0;
                    // The item's generated RID is needed both as the WHERE key of the extension
                    // UPDATE and as the ItemID of its device rows, so it is captured before either
                    // step runs.
                    if (!chargeItemObj.Insert(item, trans, out itemID))
                    {
                        throw new Exception("插入ChargeItem记录失败！");
                    }
                    item.RID = itemID;

                    //更新消费项目扩展信息
                    Dictionary<string, string> exKeyValues = item.ExtendKeyValues;
                    // Extension values are not part of the item insert; a second UPDATE sets every
                    // key in ExtendKeyValues in one statement. It is skipped when the dictionary
                    // is null or empty.
                    if (exKeyValues != null && exKeyValues.Keys.Count > 0)
                    {
                        //update [Charge_Items] set {0} where RID=xxx
                        string updateSql = "UPDATE " + DBConfig.Tb_Prefix + "Charge_Items SET {0} WHERE RID=" + itemID;
                        // {0} is later replaced by the comma-joined SET list. Example: keys EX_A
                        // (code 1, value x) and EX_B (no metadata, value 3) on RID 7 give UPDATE
                        // <Tb_Prefix>Charge_Items SET [EX_A]='x',[EX_B]=3 WHERE RID=7, with pairs
                        // in the order the dictionary enumerates them.
                        List<string> setIDValueSqlList = new List<string>();
                        foreach (string key in exKeyValues.Keys)
                        {
                            StringBuilder oneSetSB = new StringBuilder();
                            // The key becomes a bracketed identifier with any ] doubled, so key
                            // a]b is written as [a]]b]=.
                            oneSetSB.Append("[" + key.Replace("]", "]]") + "]=");
                            string value = "";
                            // This lookup succeeds for each key because the key comes from the
                            // same dictionary's Keys collection.
                            if (exKeyValues.TryGetValue(key, out value))
                            {
                                string colDataType = "";
                                // Both sides are lower-cased, so the match ignores case and the
                                // upper-cased keys GetChargeItems produces still find their
                                // metadata. extendColumnMetas must be non-null whenever an item
                                // has extension values, since Find is called on it.
                                BizEntityExtendColumnInfo columnMetaInfo = extendColumnMetas.Find(delegate(BizEntityExtendColumnInfo p)
                                {
                                    return p.Col_Name.ToLower() == key.ToLower();
                                });
                                if (columnMetaInfo != null)
                                {
                                    colDataType = columnMetaInfo.Col_DataType;
                                }

                                // Codes 1, 4 and 5 are written as quoted literals with single
                                // quotes doubled, so O'Neil becomes 'O''Neil'. Code 4 is the
                                // date-time code that GetChargeItems assigns.
                                if (colDataType == "1" || colDataType == "4" || colDataType == "5")
                                    value = "'" + (value ?? "").Replace("'", "''") + "'";
                                else
                                {
                                    // Any other code, including the empty code when no metadata
                                    // matches, is written bare only if the value parses as an
                                    // invariant-culture decimal with optional leading sign and
                                    // decimal point. "-12.50" stays -12.50, while "1,000", "1e3",
                                    // " 5" or a null value fail the parse and are quoted like text
                                    // (null becomes '').
                                    decimal number;
                                    if (!decimal.TryParse(value, NumberStyles.AllowLeadingSign | NumberStyles.AllowDecimalPoint,
                                        CultureInfo.InvariantCulture, out number))
                                        value = "'" + (value ?? "").Replace("'", "''") + "'";
                                }
                            }

                            oneSetSB.Append(value);
                            setIDValueSqlList.Add(oneSetSB.ToString());
                        }
                        updateSql = string.Format(updateSql, string.Join(",", setIDValueSqlList.ToArray()));
                        // Runs in the same transaction as the inserts. Zero affected rows is
                        // treated as failure and aborts the whole Add.
                        int affectedRow = DBUtils.ExecuteNonQuery(updateSql, trans);
                        if (affectedRow == 0)
                            throw new Exception("更新消费项目扩展信息失败！");
                    }

                    //处理设备ID
                    if (item.DeviceIDs.Count > 0)
                    {
                        // item.DeviceIDs must be non-null. Each device row is tied to the new item
                        // through ItemID and inserted in the same transaction.
                        ChargeItemDeviceID chargeItemDeviceIDObj = new ChargeItemDeviceID();
                        foreach (ChargeItemDeviceIDInfo deviceIDItem in item.DeviceIDs)
                        {
                            deviceIDItem.ItemID = itemID;
                            bool result = chargeItemDeviceIDObj.Insert(deviceIDItem, trans);
                            if (!result)
                                throw new Exception("插入设备ID失败！");
                        }
                    }
                }

                //处理消费支付明细
                foreach (ChargePaymentInfo payment in entity.Payments)
                {
                    // Payments are inserted only after every item succeeded, each stamped with the
                    // master key. An empty Payments list inserts nothing and still returns true.
                    payment.MasterID = chargeID;

                    if (!chargePaymentObj.Insert(payment, trans))
                    {
                        throw new Exception("插入ChargePayment记录失败！");
                    }
                }


                return true;
            }
            catch (Exception ex)
            {
                // Every failure, including the explicit throws above, becomes one Exception
                // carrying only the message text; the original type and stack are not kept.
                throw new Exception(CODE_PATH + "ChargeMaster.Add(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 删除账单表（备用，一般不使用）
        /// </summary>
        public bool Delete(int book_ID, out string errorMsg, params object[] args)
        {
            // Unlike the update methods, Delete takes no SqlTransaction; the result is whatever
            // the data layer returns for book_ID.
            errorMsg = null;

            try
            {
                return chargeMasterObj.Delete(book_ID);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "ChargeBookMaster.Delete(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 更新付费账单业务编号
        /// </summary>
        public bool UpdateBizNo(string bizNo, int chargeID, SqlTransaction trans)
        {
            // Takes the caller's transaction, so it can run in the same unit of work as Add once
            // the new chargeID is known.
            try
            {
                return chargeMasterObj.UpdateBizNo(bizNo, chargeID, trans);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "ChargeGift.UpdateBizNo(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 更新单据状态
        /// </summary>
        public bool UpdateBillStatus(int key, string billStatus, SqlTransaction trans)
        {
            try
            {
                // Forwards key, status and transaction unchanged; the bool comes straight from the
                // data layer.
                return chargeMasterObj.UpdateBillStatus(key, billStatus, trans);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "ChargeMaster.UpdateBillStatus(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 更新差销业务编号
        /// </summary>
        public bool UpdateCXBizNo(int key, string cxBizNo, SqlTransaction trans)
        {
            // Same pattern as UpdateBillStatus: a single forwarded call whose result is the data
            // layer's return value.
            try
            {
                return chargeMasterObj.UpdateCXBizNo(key, cxBizNo, trans);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "ChargeMaster.UpdateCXBizNo(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 获取实体
        /// </summary>
        public ChargeMasterInfo GetEntity(int charge_ID)
        {
            try
            {
                // Loads the master by Charge_ID only; this overload does not itself fill
                // ChargeItems or Payments.
                return chargeMasterObj.GetEntity(charge_ID);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "ChargeBookMaster.GetEntity(...):" + ex.Message);
            }
        }

        public ChargeMasterInfo GetEntity(string bizNo, bool loadItems, bool loadPayments)
        {
            try
            {
                // Looks up the master by business number first. The child lists are then filled by
                // separate queries keyed on the master's Charge_ID.
                ChargeMasterInfo masterInfo = chargeMasterObj.GetEntity(bizNo);

                if (loadItems)
                {
                    // If the bizNo lookup yields null, reading Charge_ID throws here whenever
                    // either flag is set, and the catch below rethrows it. With both flags false,
                    // the child lists stay as the data layer returned them.
                    masterInfo.ChargeItems = GetChargeItems(masterInfo.Charge_ID);
                }

                if (loadPayments)
                {
                    masterInfo.Payments = GetChargePayments(masterInfo.Charge_ID);
                }

                return masterInfo;
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "ChargeBookMaster.GetEntity(...):" + ex.Message);
            }
        }

        public ChargeMasterInfo GetEntityByBizNo(string bizNo)
        {
            try
            {
                // Failures are wrapped twice, giving messages such as
                // "Core.ChargeMaster.ChargeMaster.GetEntityByBizNo(...):Core.ChargeMaster.ChargeBookMaster.GetEntity(...):<inner
                // message>".
                return GetEntity(bizNo, false, false); 
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "ChargeMaster.GetEntityByBizNo(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 获数据表
        /// </summary>
        public DataTable GetDataList(string sqlFilter, string orderBy)
        {
            // The filter and order strings go to the master data layer exactly as given; the same
            // holds for the paged and count overloads below.
            try
            {
                return chargeMasterObj.GetDataList(sqlFilter, orderBy);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "ChargeBookMaster.GetDataList(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 获数据表(带分页)
        /// </summary>
        public DataTable GetDataList(int currPage, int pageSize, string sqlFilter, string orderBy)
        {
            try
            {
                return chargeMasterObj.GetDataList(currPage, pageSize, sqlFilter, orderBy);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "ChargeBookMaster.GetDataList(...):" + ex.Message);
            }
        }

        public int GetDataListCnt(string sqlFilter)
        {
            try
            {
                return chargeMasterObj.GetDataListCnt(sqlFilter);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "ChargeBookMaster.GetDataListCnt(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 获取费用统计
        /// </summary>
        public void GetTotalCharges(string sqlFilter, out decimal totalCosts, out decimal totalDiscounts,
            out decimal totalCharges, out decimal totalPayAmount)
        {
            // All four totals come from one data-layer call with the same sqlFilter. If that call
            // throws, the caller gets the wrapped exception instead of totals.
            try
            {
                chargeMasterObj.GetTotalCharges(sqlFilter, out totalCosts, out totalDiscounts,
                    out totalCharges, out totalPayAmount);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "ChargeMaster.GetTotalCharges(...):" + ex.Message);
            }
        }

        #endregion

        #region =======消费项目=======
        /// <summary>
        /// 获取ChargeItems
        /// </summary>
        public List<ChargeItemInfo> GetChargeItems(int charge_ID)
        {
            // Rebuilds item entities for one master. A first pass maps each EX_ column to a type
            // code. A second pass copies the fixed columns, formats extension values and loads
            // device IDs with one extra query per item. The filter is built from the integer key
            // and ordered by RID ascending.
            try
            {
                //获取原始数据
                DataTable table = chargeItemObj.GetDataList_For_ExtendKeyValues("MasterID=" + charge_ID.ToString(), "RID ASC");

                //"从数据列名中分析扩展键的值ExKeyValueMap，供后面循环使用"
                Dictionary<string, string> ExColumnKeyList = new Dictionary<string, string>();
                // Column names are upper-cased before the EX_ test, so ex_color and EX_COLOR both
                // qualify and are stored as EX_COLOR. These upper-cased names become the keys of
                // ExtendKeyValues, and reading dr[columnName] with them relies on DataRow column
                // lookup ignoring case.
                for (int j = 0; j < table.Columns.Count; j++)
                {
                    Type dataType = table.Columns[j].DataType;
                    string columnName = table.Columns[j].ColumnName.ToUpper();
                    string value = "";
                    if (columnName.StartsWith("EX_"))
                    {
                        // Codes follow the CLR column type: string 1, DateTime 4, int and long 2,
                        // decimal 3, anything else 1. These are the same code values Add checks in
                        // column metadata.
                        if (dataType == typeof(string))
                        {
                            value = "1";
                        }
                        else if (dataType == typeof(DateTime))
                        {
                            value = "4";
                        }
                        else if (dataType == typeof(int))
                        {
                            value = "2";
                        }
                        else if (dataType == typeof(long))
                        {
                            value = "2";
                        }
                        else if (dataType == typeof(decimal))
                        {
                            value = "3";
                        }
                        else
                            value = "1"; //default is Text type

                        ExColumnKeyList.Add(columnName, value);
                    }
                }

                List<ChargeItemInfo> entityList = new List<ChargeItemInfo>();
                ChargeItemInfo entity = null;
                // An empty table gives an empty list, never null.
                for (int i = 0; i < table.Rows.Count; i++)
                {
                    entity = new ChargeItemInfo();
                    DataRow dr = table.Rows[i];

                    // Each fixed column is copied only when it is not DBNull; otherwise the
                    // property keeps the default of a new ChargeItemInfo.
                    if (dr["RID"] != System.DBNull.Value)
                        entity.RID = Convert.ToInt32(dr["RID"]);
                    if (dr["MasterID"] != System.DBNull.Value)
                        entity.MasterID = Convert.ToInt32(dr["MasterID"]);
                    if (dr["Item_Type"] != System.DBNull.Value)
                        entity.Item_Type = dr["Item_Type"].ToString();
                    if (dr["Item_Category"] != System.DBNull.Value)
                        entity.Item_Category = dr["Item_Category"].ToString();
                    if (dr["Item_Code"] != System.DBNull.Value)
                        entity.Item_Code = dr["Item_Code"].ToString();
                    if (dr["Item_Name"] != System.DBNull.Value)
                        entity.Item_Name = dr["Item_Name"].ToString();
                    if (dr["Item_SpecCode"] != System.DBNull.Value)
                        entity.Item_SpecCode = dr["Item_SpecCode"].ToString();
                    if (dr["Item_Spec"] != System.DBNull.Value)
                        entity.Item_Spec = dr["Item_Spec"].ToString();
                    if (dr["Unit"] != System.DBNull.Value)
                        entity.Unit = dr["Unit"].ToString();
                    if (dr["Price"] != System.DBNull.Value)
                        entity.Price = Convert.ToDecimal(dr["Price"]);
                    if (dr["Quantity"] != System.DBNull.Value)
                        entity.Quantity = Convert.ToDecimal(dr["Quantity"]);
                    if (dr["Costs"] != System.DBNull.Value)
                        entity.Costs = Convert.ToDecimal(dr["Costs"]);
                    if (dr["Charges"] != System.DBNull.Value)
                        entity.Charges = Convert.ToDecimal(dr["Charges"]);
                    if (dr["Discounts"] != System.DBNull.Value)
                        entity.Discounts = Convert.ToDecimal(dr["Discounts"]);
                    if (dr["Discount_Desc"] != System.DBNull.Value)
                        entity.Discount_Desc = dr["Discount_Desc"].ToString();
                    if (dr["Waiter_Code"] != System.DBNull.Value)
                        entity.Waiter_Code = dr["Waiter_Code"].ToString();
                    if (dr["Waiter_Name"] != System.DBNull.Value)
                        entity.Waiter_Name = dr["Waiter_Name"].ToString();

                    //处理扩展信息
                    Dictionary<string, string> exKeyValues = null;
                    // exKeyValues is created only when the first EX_ column is visited. Items from
                    // a table with no EX_ columns therefore get ExtendKeyValues null, which Add
                    // treats as nothing to update.
                    foreach (string key in ExColumnKeyList.Keys)
                    {
                        string dataType = null;
                        if (ExColumnKeyList.TryGetValue(key, out dataType))
                        {
                            if (exKeyValues == null)
                                exKeyValues = new Dictionary<string, string>();

                            string columnName = key;
                            string value = "";

                            // Text, integer and decimal values use plain ToString.
                            // DBNull.ToString() returns an empty string, so null values in these
                            // columns come back as "".
                            if (dataType == "1" || dataType == "5")// String Type
                            {
                                value = dr[columnName].ToString();
                            }
                            else if (dataType == "4") // DateTime Type
                            {
                                // Null date-times stay "". Non-null ones use a fixed invariant
                                // pattern, so the text does not follow the server culture.
                                if (dr[columnName] != System.DBNull.Value)
                                    value = Convert.ToDateTime(dr[columnName]).ToString(
                                        "yyyy-MM-dd HH:mm:ss", System.Globalization.CultureInfo.InvariantCulture);
                            }
                            else if (dataType == "2") // Integer Type
                            {
                                value = dr[columnName].ToString();
                            }
                            else if (dataType == "3") // Decimal Type
                            {
                                // Decimals are turned into text with ToString in the current
                                // culture.
                                value = dr[columnName].ToString();
                            }
                            exKeyValues.Add(columnName, value);
                        }
                    }
                    entity.ExtendKeyValues = exKeyValues;

                    //加载设备ID
                    List<ChargeItemDeviceIDInfo> deviceIDs = new List<ChargeItemDeviceIDInfo>();
                    ChargeItemDeviceIDInfo chargeDeviceIDInfo = null;
                    ChargeItemDeviceID chargeItemDeviceIDObj = new ChargeItemDeviceID();
                    // One device-ID query per item, filtered on the item's RID and ordered by RID.
                    // Only ItemID and DeviceID are copied into each ChargeItemDeviceIDInfo.
                    DataTable tblDeviceIDInfos = chargeItemDeviceIDObj.GetDataList("ItemID=" + entity.RID, "RID ASC");
                    // entity.DeviceIDs is replaced only when rows exist; otherwise it keeps the
                    // value a new ChargeItemInfo starts with.
                    if (tblDeviceIDInfos != null && tblDeviceIDInfos.Rows.Count > 0)
                    {
                        foreach (DataRow deviceRow in tblDeviceIDInfos.Rows)
                        {
                            int itemID = Convert.ToInt32(deviceRow["ItemID"]);
                            string deviceID = deviceRow["DeviceID"].ToString();
                            chargeDeviceIDInfo = new ChargeItemDeviceIDInfo() { ItemID = itemID, DeviceID = deviceID };
                            deviceIDs.Add(chargeDeviceIDInfo);
                        }
                        entity.DeviceIDs = deviceIDs;
                    }


                    entityList.Add(entity);
                }

                return entityList;
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "ChargekMaster.GetChargeItems(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 获取消费项目数据表
        /// </summary>
        public DataTable GetChargeItemDataList(int charge_ID)
        {
            try
            {
                // Same filter and order as GetChargeItems, but returns the raw table from
                // GetDataList rather than GetDataList_For_ExtendKeyValues, with no entity mapping.
                return chargeItemObj.GetDataList("MasterID=" + charge_ID.ToString(), "RID ASC");
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "ChargekMaster.GetChargeItemDataList(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 获取消费项目数据表
        /// </summary>
        public DataTable GetChargeItemDataList(string sqlFilter, string orderBy)
        {
            try
            {
                return chargeItemObj.GetDataList(sqlFilter, orderBy);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "ChargekMaster.GetChargeItemDataList(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 获取消费项目数据表(带分页)
        /// </summary>
        public DataTable GetChargeItemDataList(int currPage, int pageSize, string sqlFilter, string orderBy)
        {
            try
            {
                return chargeItemObj.GetDataList(currPage, pageSize, sqlFilter, orderBy);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "ChargekMaster.GetChargeItemDataList(...):" + ex.Message);
            }
        }

        public int GetChargeItemDataListCnt(string sqlFilter)
        {
            try
            {
                return chargeItemObj.GetDataListCnt(sqlFilter);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "ChargekMaster.GetChargeItemDataListCnt(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 获取统计
        /// </summary>
        public void GetChargeItemTotalCharges(string sqlFilter, out decimal totalCharges, out decimal totalDiscountAmount)
        {
            // Both totals come from one data-layer call using sqlFilter; the out values are only
            // meaningful if no exception is thrown.
            try
            {
                chargeItemObj.GetTotalCharges(sqlFilter, out totalCharges, out totalDiscountAmount);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "ChargeItem.GetChargeItemTotalCharges(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 获取支付明细列表
        /// </summary>
        public List<ChargePaymentInfo> GetChargePayments(int charge_ID)
        {
            try
            {
                // Payments for one master, in ascending RID order. A DBNull column leaves the
                // matching property at its default, and an empty result gives an empty list, never
                // null.
                DataTable table = chargePaymentObj.GetDataList("MasterID=" + charge_ID.ToString(), "RID ASC");
                
                List<ChargePaymentInfo> entityList = new List<ChargePaymentInfo>();
                ChargePaymentInfo entity = null;
                for (int i = 0; i < table.Rows.Count; i++)
                {
                    entity = new ChargePaymentInfo();
                    DataRow dr = table.Rows[i];

                    if (dr["RID"] != System.DBNull.Value)
                        entity.RID = Convert.ToInt32(dr["RID"]);
                    if (dr["MasterID"] != System.DBNull.Value)
                        entity.MasterID = Convert.ToInt32(dr["MasterID"]);
                    if (dr["PayType_Code"] != System.DBNull.Value)
                        entity.PayType_Code = dr["PayType_Code"].ToString();
                    if (dr["PayType_Name"] != System.DBNull.Value)
                        entity.PayType_Name = dr["PayType_Name"].ToString();                    
                    if (dr["PayAmount"] != System.DBNull.Value)
                        entity.PayAmount = Convert.ToDecimal(dr["PayAmount"]);
                    if (dr["Certificate_No"] != System.DBNull.Value)
                        entity.Certificate_No = dr["Certificate_No"].ToString();

                    entityList.Add(entity);
                }

                return entityList;
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "ChargekMaster.GetChargePayments(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 获取支付数据表
        /// </summary>
        public DataTable GetPaymentDataList(string sqlFilter, string orderBy)
        {
            try
            {
                // Free-filter payment queries go through the master data-access object, not
                // chargePaymentObj.
                return chargeMasterObj.GetPaymentDataList(sqlFilter, orderBy);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "ChargeMaster.GetPaymentDataList(...):" + ex.Message);
            }
        }
        #endregion

        #region =======设备ID=======

        /// <summary>
        /// 获取设备ID数据表
        /// </summary>
        public DataTable GetChargeItemDeviceIDDataList(int itemID)
        {
            try
            {
                // No field holds a device-ID data-access object, so each call here constructs its
                // own.
                ChargeItemDeviceID chargeItemDeviceIDObj = new DataAccess.Consume.ChargeItemDeviceID();
                return chargeItemDeviceIDObj.GetDataList("ItemID=" + itemID.ToString(), "RID ASC");
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "ChargekMaster.GetChargeItemDeviceIDDataList(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 获取设备ID数据表(带分页)
        /// </summary>
        public DataTable GetChargeItemDeviceIDDataList(int currPage, int pageSize, string sqlFilter, string orderBy)
        {
            try
            {
                ChargeItemDeviceID chargeItemDeviceIDObj = new DataAccess.Consume.ChargeItemDeviceID();
                // Filter, order and paging values are passed through unchanged to the freshly
                // built ChargeItemDeviceID object.
                return chargeItemDeviceIDObj.GetDataList(currPage, pageSize, sqlFilter, orderBy);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "ChargekMaster.GetChargeItemDeviceIDDataList(...):" + ex.Message);
            }
        }

        public int GetChargeItemDeviceIDDataListCnt(string sqlFilter)
        {
            try
            {
                // The count uses the same kind of sqlFilter as the paged query, so callers can
                // pair it with that query to size their pages.
                ChargeItemDeviceID chargeItemDeviceIDObj = new DataAccess.Consume.ChargeItemDeviceID();
                return chargeItemDeviceIDObj.GetDataListCnt(sqlFilter);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "ChargekMaster.GetChargeItemDeviceIDDataListCnt(...):" + ex.Message);
            }
        }
        #endregion
    }
}
