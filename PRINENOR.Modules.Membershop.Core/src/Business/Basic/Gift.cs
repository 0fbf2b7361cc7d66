/*
 * Manages the gift dictionary at the business level. It wraps one data-access object, created in
 * the constructor, and every read and write goes through that object. Add, Update and Delete first
 * check rules: duplicate codes and names, plus stock, donation and points exchange records read
 * through other classes. A rule failure comes back as false with a message in errorMsg. Data-layer
 * exceptions are rethrown with the CODE_PATH prefix. The remaining methods are lookups, conversion
 * of rows to GiftInfo lists, generation of new item codes, and moving a shop's gift into the
 * global dictionary.
 */
using System;
using System.Data;
using System.Web;
using System.Collections.Generic;
using System.Globalization;

using PRINENOR.Utils;

using PRINENOR.FX.Core.Config;
using PRINENOR.Modules.Membershop.Core.Config;
using PRINENOR.Modules.Membershop.Core.DataAccess;

using PRINENOR.BizComponents.SystemBasic.Entities.Models;
using PRINENOR.Modules.Membershop.Core.Business.Gift;
using PRINENOR.Modules.Membershop.Core.Business.Sale;
using DBConfig = PRINENOR.Modules.Membershop.Core.Config.DBConfig;

namespace PRINENOR.Modules.Membershop.Core.Business.Basic
{
    /// <summary>
    /// 礼品字典（业务对象）
    /// </summary>
    public class Gift
    {
        /// <summary>
        /// 构造方法
        /// </summary>
        public Gift()
        {
            giftDictObj = new PRINENOR.Modules.Membershop.Core.DataAccess.Basic.Gift();
        }
        private const string CODE_PATH = "Core.GiftDict.";

        /// <summary>
        /// The only route to the data layer. Every method except EscapeSqlValue reads or writes
        /// through it, so it has to be set before any call, as the constructor does.
        /// </summary>
        private PRINENOR.Modules.Membershop.Core.DataAccess.Basic.Gift giftDictObj;
        #region 公有方法

        #region 增、删、改方法

        /// <summary>
        /// 插入一条新记录
        /// </summary>
        /// <param name="entity">实体对象</param>
        /// <param name="errorMsg">错误信息</param>
        /// <param name="args">[默认预留]</param>
        /// <returns>true成功，false失败；errorMsg表示失败的原因</returns>
        public bool Add(GiftInfo entity, out string errorMsg, params object[] args)
        {
            // errorMsg starts as null, so a true result always comes with a null message; only the
            // rule branches below fill it in.
            errorMsg = null;
            try
            {
                //exist item_code
                if (this.ExistsByCode(entity.Item_Code))
                {
                    // The code check runs first, so a duplicate Item_Code stops the insert before
                    // the name query is built.
                    errorMsg = "系统中已经存在编码为[" + entity.Item_Code + "]的礼品！";

                    return false;
                }
                // Doubles single quotes so a value cannot end the quoted literal in the filter
                // string below. For example, Tom's Mug becomes Tom''s Mug.
                string item_Name = EscapeSqlValue(entity.Item_Name);
                // Names need to be unique only among rows of the entity's own shop and rows with
                // Shop_Code '000', the global dictionary. The same name in another shop's
                // dictionary does not block the insert. Rows come back ordered by RID, but only
                // their count is used.
                DataTable dt = this.GetDataList("Item_Name='" + item_Name + "' AND (Shop_Code='" + EscapeSqlValue(entity.Shop_Code) + "' OR Shop_Code='000')", "RID ASC");//只查本店和总部字典
                // A null table is treated the same as no matching rows.
                if (dt != null && dt.Rows.Count > 0)
                {
                    errorMsg = "系统中（即：全局字典中或本店字典中）已经存在名称为[" + entity.Item_Name + "]的礼品！";
                    return false;
                }

                //插入一条记录
                return giftDictObj.Insert(entity);
            }
            catch (Exception ex)
            {
                // Every exception from the checks or the insert is rethrown as a plain Exception
                // with the prefix and the original message only. The original exception type and
                // stack trace are not attached.
                throw new Exception(CODE_PATH + "GiftDict.Add(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 删除记录
        /// </summary>
        /// <param name="rID">数据行</param>
        /// <param name="errorMsg">错误信息</param>
        /// <param name="args">[默认预留]</param>
        /// <returns>true成功，false失败；errorMsg表示失败的原因</returns>
        public bool Delete(int rID, out string errorMsg, params object[] args)
        {
            errorMsg = null;
            try
            {
                //检查该项目是否存在
                GiftInfo gift = this.GetEntity(rID);
                // A null result and an entity with RID 0 are both reported as a record that does
                // not exist or has already been deleted.
                if (gift == null || gift.RID == 0)
                {
                    errorMsg = "该记录不存在或已经删除！";
                    return false;
                }

                //判断礼品是否存在库存
                Stock stock = new PRINENOR.Modules.Membershop.Core.Business.Gift.Stock();
                // The usage checks look up rows by the stored gift's Item_Code. One returned row
                // is enough to refuse the delete. dt.Rows is read with no null check, so each of
                // these lookups must return a table.
                DataTable dt = stock.GetDataList("Item_Code='" + EscapeSqlValue(gift.Item_Code) + "'", "Stock_ID ASC");
                if (dt.Rows.Count > 0)
                {
                    // All three checks give the same message, so the caller cannot tell whether
                    // stock, donation or exchange records blocked the delete.
                    errorMsg = "该项目已存在业务数据，不允许删除！";
                    return false;
                }

                //判断礼品是否存在捐赠业务数据
                GiftDonate donate = new PRINENOR.Modules.Membershop.Core.Business.Sale.GiftDonate();
                // Donation item records are the second check and run only when no stock row was
                // found.
                dt = donate.GetDonateItemDataList(1, 1, "Item_Code='" + EscapeSqlValue(gift.Item_Code) + "'", "RID ASC");
                if (dt.Rows.Count > 0)
                {
                    errorMsg = "该项目已存在业务数据，不允许删除！";
                    return false;
                }

                //判断礼品是否存在积分兑换数据
                PRINENOR.Modules.Membershop.Core.DataAccess.Sale.GiftExchangeItem exitem = new PRINENOR.Modules.Membershop.Core.DataAccess.Sale.GiftExchangeItem();
                // Points exchange items are read straight from their data-access class, with the
                // same Item_Code filter and the same one-row-blocks rule.
                dt = exitem.GetDataList(1, 1, "Item_Code='" + EscapeSqlValue(gift.Item_Code) + "'", "RID ASC");
                if (dt.Rows.Count > 0)
                {
                    errorMsg = "该项目已存在业务数据，不允许删除！";
                    return false;
                }

                //删除
                return giftDictObj.Delete(rID);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "GiftDict.Delete(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 更新实体记录
        /// </summary>
        /// <param name="entity">实体对象</param>
        /// <param name="oldName">原名称</param>
        /// <param name="oldItemType">原类型</param>
        /// <param name="errorMsg">错误信息</param>
        /// <param name="args">[默认预留]</param>
        /// <returns>true成功，false失败；errorMsg表示失败的原因</returns>
        public bool Update(GiftInfo entity, string oldName, string oldItemType, out string errorMsg, params object[] args)
        {
            errorMsg = null;
            try
            {
                //检查是否存在重复（项目编码不允许修改）
                if (entity.Item_Name != oldName && ExistsByName(entity.Item_Name))
                {
                    // The name check runs only when the name has changed. It calls ExistsByName
                    // with no shop filter here, unlike the shop-scoped query in Add, so its scope
                    // is whatever that lookup covers.
                    errorMsg = "系统中已经存在名称为[" + entity.Item_Name + "]的礼品！";
                    return false;
                }

                //如果修改了项目类型，那么必须只有在未使用的情况下，才允许修改
                if (entity.Item_Type != oldItemType)
                {
                    // A change of Item_Type runs the same three usage checks as Delete, keyed by
                    // entity.Item_Code. Changes to other fields skip these checks and go straight
                    // to the update.
                    Stock stock = new PRINENOR.Modules.Membershop.Core.Business.Gift.Stock();
                    DataTable dt = stock.GetDataList("Item_Code='" + EscapeSqlValue(entity.Item_Code) + "'", "Stock_ID ASC");
                    if (dt.Rows.Count > 0)
                    {
                        // The type change is refused as soon as one check finds a row; the
                        // remaining checks are not run.
                        errorMsg = "该项目已存在业务数据，不允许修改项目类型！";
                        return false;
                    }

                    //判断礼品是否存在捐赠业务数据
                    GiftDonate donate = new PRINENOR.Modules.Membershop.Core.Business.Sale.GiftDonate();
                    dt = donate.GetDonateItemDataList(1, 1, "Item_Code='" + EscapeSqlValue(entity.Item_Code) + "'", "RID ASC");
                    if (dt.Rows.Count > 0)
                    {
                        errorMsg = "该项目已存在业务数据，不允许修改项目类型！";
                        return false;
                    }

                    //判断礼品是否存在积分兑换数据
                    PRINENOR.Modules.Membershop.Core.DataAccess.Sale.GiftExchangeItem exitem = new PRINENOR.Modules.Membershop.Core.DataAccess.Sale.GiftExchangeItem();
                    dt = exitem.GetDataList(1, 1, "Item_Code='" + EscapeSqlValue(entity.Item_Code) + "'", "RID ASC");
                    if (dt.Rows.Count > 0)
                    {
                        errorMsg = "该项目已存在业务数据，不允许修改项目类型！";
                        return false;
                    }
                }

                //更新一条记录
                return giftDictObj.Update(entity);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "GiftDict.Update(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 更新Status字段
        /// </summary>
        /// <param name="key">关键字段</param>
        /// <param name="value">新字段值</param>
        /// <returns>成功返加true，失败返回false</returns>
        public bool UpdateStatus(string key, string value)
        {
            try
            {
                // Key and value go to the data layer unchanged; nothing is checked at this level.
                return giftDictObj.UpdateStatus(key, value);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "GiftDict.UpdateStatus(...):" + ex.Message);
            }
        }
        /// <summary>
        /// 更新Is_Auto_StockManage字段
        /// </summary>
        /// <param name="key">关键字段</param>
        /// <param name="value">新字段值</param>
        /// <returns>成功返加true，失败返回false</returns>
        public bool UpdateColumn_IsAutoStockManage(string key, string value)
        {
            try
            {
                // Same pass-through as UpdateStatus, for the Is_Auto_StockManage column.
                return giftDictObj.UpdateColumn_IsAutoStockManage(key, value);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "GiftDict.UpdateColumn_IsAutoStockManage(...):" + ex.Message);
            }
        }
        #endregion

        #region 自定义方法
        /// <summary>
        /// 判断代码是否存在
        /// </summary>
        /// <param name="itemCode">项目代码</param>
        /// <returns>存在返回true，否则返回false</returns>
        public bool ExistsByCode(string itemCode)
        {
            try
            {
                // Add calls this before its name check, so this lookup decides whether a code
                // counts as taken.
                return this.giftDictObj.ExistsByCode(itemCode);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "ChargeItemDict.ExistsByCode(...):" + ex.Message);
            }
        }
        /// <summary>
        /// 判断名称是否存在
        /// </summary>
        /// <param name="item_Name">项目名称</param>
        /// <returns>存在返回true，否则返回false</returns>
        public bool ExistsByName(string item_Name)
        {
            try
            {
                // Update calls this only after the name has actually changed.
                return giftDictObj.ExistsByName(item_Name);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "GiftDict.ExistsByName(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 获取GiftInfo实体对象
        /// </summary>
        /// <param name="rID">数据行</param>
        /// <returns>GiftInfo实体对象</returns>
        public GiftInfo GetEntity(int rID)
        {
            try
            {

                // No not-found handling here; Delete treats a null entity or an entity with RID 0
                // as missing.
                return giftDictObj.GetEntity(rID);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "GiftDict.GetEntity(...):" + ex.Message);
            }
        }
        /// <summary>
        /// 更加项目代码获取GiftInfo实体对象
        /// </summary>
        /// <param name="itemCode">项目代码</param>
        /// <returns>GiftInfo实体对象</returns>
        public GiftInfo GetEntityByCode(string itemCode)
        {
            try
            {
                return giftDictObj.GetEntityByCode(itemCode);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "GiftDict.GetEntityByCode(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 获取列表
        /// </summary>
        /// <param name="sqlFilter">查询条件</param>
        /// <param name="orderBy">排序条件</param>
        /// <returns>列表数据</returns>
        public DataTable GetDataList(string sqlFilter, string orderBy)
        {
            try
            {
                // The filter text is passed on exactly as given, so callers must escape any values
                // they splice into it, as Add does with EscapeSqlValue.
                return giftDictObj.GetDataList(sqlFilter, orderBy);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "GiftDict.GetDataList(..\u0003):" + ex.Message);
            }
        }
        public DataTable GetDataList(string sqlFilter, string orderBy, System.Data.SqlClient.SqlTransaction trans)
        {
            try
            {
                // This overload runs the lookup inside the caller's SqlTransaction, and the caller
                // keeps ownership of its commit or rollback.
                return giftDictObj.GetDataList(sqlFilter, orderBy, trans);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "GiftDict.GetDataList(..\u0003):" + ex.Message);
            }
        }
        /// <summary>
        /// 获取分页列表
        /// </summary>
        /// <param name="currPage">第几页</param>
        /// <param name="pageSize">每页大小</param>
        /// <param name="sqlFilter">查询条件</param>
        /// <param name="orderBy">排序条件</param>
        /// <returns>列表</returns>
        public DataTable GetDataList(int currPage, int pageSize, string sqlFilter, string orderBy)
        {
            try
            {
                // currPage and pageSize go to the data layer unchanged; how they become row ranges
                // is decided there.
                return this.giftDictObj.GetDataList(currPage, pageSize, sqlFilter, orderBy);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "GiftDict.GetDataList(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 获取数据行数
        /// </summary>
        /// <param name="sqlFilter">查询条件</param>
        /// <returns>数据行数</returns>
        public int GetDataListCnt(string sqlFilter)
        {
            try
            {
                // The count uses the same filter text as GetDataList, so the two should be given
                // matching conditions.
                return giftDictObj.GetDataListCnt(sqlFilter);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "GiftDict.GetDataListCnt(...):" + ex.Message);
            }
        }
        /// <summary>
        /// 获取实体列表对象
        /// </summary>
        /// <param name="sqlCondition">查询条件</param>
        /// <param name="orderBy">排序条件</param>
        /// <returns>GiftInfo lists</returns>
        public List<GiftInfo> GetList(string sqlCondition, string orderBy)
        {
            try
            {
                // Reads the same table as the unpaged GetDataList and then maps each row to a
                // GiftInfo.
                DataTable dt = this.giftDictObj.GetDataList(sqlCondition, orderBy);
                return ConvertDataTableToEntityList(dt);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "GiftDict.GetList(...):" + ex.Message);
            }
        }
        /// <summary>
        /// 获取分页列表
        /// </summary>
        /// <param name="currPage">第几页</param>
        /// <param name="pageSize">每页大小</param>
        /// <param name="sqlFilter">查询条件</param>
        /// <param name="orderBy">排序条件</param>
        /// <returns>GiftInfo list</returns>
        public List<GiftInfo> GetList(int currPage, int pageSize, string sqlFilter, string orderBy)
        {
            try
            {
                // The paged variant maps only the rows the data layer returns for that page.
                DataTable dt = this.giftDictObj.GetDataList(currPage, pageSize, sqlFilter, orderBy);
                return ConvertDataTableToEntityList(dt);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "GiftDict.GetList(...):" + ex.Message);
            }
        }
        #region 私有方法
        /// <summary>
        /// 将DataTable转换成实体列表对象
        /// </summary>
        /// <param name="dtb">数据表格</param>
        /// <returns>GiftInfo 实体列表</returns>
        private List<GiftInfo> ConvertDataTableToEntityList(DataTable dtb)
        {
            // An empty table gives an empty list, not null. A null table throws here, and the
            // public caller wraps that exception.
            List<GiftInfo> entityList = new List<GiftInfo>();
            GiftInfo entity = null;

            for (int i = 0; i < dtb.Rows.Count; i++)
            {
                entity = new GiftInfo();
                DataRow dr = dtb.Rows[i];

                // Each column is copied only when it is not DBNull, so a null Cost_Points, for
                // example, leaves GiftInfo's default value in place. Indexing a column the table
                // lacks throws, so the query must return all eighteen columns read here.
                if (dr["RID"] != System.DBNull.Value)
                {
                    // RID, Cost_Points, Purchase_Price and Create_Date go through Convert, which
                    // throws if the stored value cannot be turned into the target type.
                    entity.RID = Convert.ToInt32(dr["RID"]);
                }
                if (dr["Item_Type"] != System.DBNull.Value)
                {
                    entity.Item_Type = dr["Item_Type"].ToString();
                }
                if (dr["Item_Code"] != System.DBNull.Value)
                {
                    entity.Item_Code = dr["Item_Code"].ToString();
                }
                if (dr["Item_Name"] != System.DBNull.Value)
                {
                    entity.Item_Name = dr["Item_Name"].ToString();
                }
                if (dr["Input_Code"] != System.DBNull.Value)
                {
                    entity.Input_Code = dr["Input_Code"].ToString();
                }
                if (dr["Unit"] != System.DBNull.Value)
                {
                    entity.Unit = dr["Unit"].ToString();
                }
                if (dr["Purchase_Price"] != System.DBNull.Value)
                {
                    entity.Purchase_Price = Convert.ToDecimal(dr["Purchase_Price"]);
                }
                if (dr["Create_Date"] != System.DBNull.Value)
                {
                    entity.Create_Date = Convert.ToDateTime(dr["Create_Date"]);
                }
                if (dr["Operator_Code"] != System.DBNull.Value)
                {
                    entity.Operator_Code = dr["Operator_Code"].ToString();
                }
                if (dr["Operator_Name"] != System.DBNull.Value)
                {
                    entity.Operator_Name = dr["Operator_Name"].ToString();
                }
                if (dr["Category_Code"] != System.DBNull.Value)
                {
                    entity.Category_Code = dr["Category_Code"].ToString();
                }
                if (dr["Cost_Points"] != System.DBNull.Value)
                {
                    entity.Cost_Points = Convert.ToInt32(dr["Cost_Points"]);
                }
                if (dr["Item_Image"] != System.DBNull.Value)
                {
                    entity.Item_Image = dr["Item_Image"].ToString();
                }
                if (dr["Is_Auto_StockManage"] != System.DBNull.Value)
                {
                    // Is_Auto_StockManage and Status stay as strings, the same form that
                    // UpdateColumn_IsAutoStockManage and UpdateStatus take as new values.
                    entity.Is_Auto_StockManage = dr["Is_Auto_StockManage"].ToString();
                }
                if (dr["Remark"] != System.DBNull.Value)
                {
                    entity.Remark = dr["Remark"].ToString();
                }
                if (dr["Status"] != System.DBNull.Value)
                {
                    entity.Status = dr["Status"].ToString();
                }
                if (dr["Item_Desc"] != System.DBNull.Value)
                {
                    entity.Item_Desc = dr["Item_Desc"].ToString();
                }
                if (dr["Shop_Code"] != System.DBNull.Value)
                {
                    entity.Shop_Code = dr["Shop_Code"].ToString();
                }
                entityList.Add(entity);
            }
            return entityList;
        }

        /// <summary>
        /// 转义SQL字符串值中的单引号
        /// </summary>
        /// <param name="value">原始值</param>
        /// <returns>转义后的值</returns>
        private static string EscapeSqlValue(string value)
        {
            // Null passes through as null. Only single quotes are doubled; every other character
            // is left as it is.
            return value == null ? null : value.Replace("'", "''");
        }
        #endregion
        /// <summary>
        /// 获取Context(门店)，Gifts（礼品）表的自动生成编码
        /// </summary>
        /// <param name="systemConfig">系统配置参数</param>
        /// <returns>新的Item_Code</returns>
        public string GetNewItemCode(SystemConfig systemConfig)
        {
            try
            {
                String item_code = string.Empty;

                // The configured format decides the code. "1" takes the value from
                // DBUtils.GetMaxValue on the prefixed Gifts table's Item_Code, "2" uses the
                // current time, and any other setting returns an empty string.
                if (systemConfig.BizConfigInfo.ItemCode_DataFormat == "1")
                {
                    int maxcode = DBUtils.GetMaxValue(DBConfig.Tb_Prefix + "Gifts", "Item_Code", true);
                    item_code = maxcode.ToString();
                    // When the lookup yields 1, the code is set to 10001 instead; any other value
                    // is used as returned.
                    if (item_code == "1")
                    {
                        item_code = "10001";
                    }
                }
                else if (systemConfig.BizConfigInfo.ItemCode_DataFormat == "2")
                {
                    // Gives a 14-digit local-time code, so two calls in the same second get the
                    // same code. The invariant culture keeps the digit form independent of the
                    // thread culture.
                    item_code = DateTime.Now.ToString("yyyyMMddHHmmss", CultureInfo.InvariantCulture);
                }

                return item_code;
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "GiftDict.GetNewItemCode(...):" + ex.Message);
            }
        }
        /// <summary>
        /// 获取礼品Top记录
        /// </summary>
        /// <param name="topNumber">数量</param>
        /// <param name="sqlFilter">查询条件</param>
        /// <param name="orderBy">排序条件</param>
        /// <returns>列表</returns>
        public DataTable GetTopXDataList(int topNumber, string sqlFilter, string orderBy)
        {
            try
            {
                // topNumber, filter and order go to the data layer unchanged.
                return giftDictObj.GetTopXDataList(topNumber, sqlFilter, orderBy);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "GiftDict.GetTopXDataList(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 获取实体列表带库存数据
        /// </summary>
        /// <param name="topNumber">记录数</param>
        /// <param name="rangeLimitSQL">数据范围条件限定部分</param>
        /// <param name="localShopCode">本店铺代码</param>
        /// <param name="sqlFilter">查询条件</param>
        /// <param name="orderBy">排序条件</param>
        /// <returns>列表</returns>
        public DataTable GetDataList_With_Stock(int topNumber, string rangeLimitSQL, string localShopCode, string sqlFilter, string orderBy)
        {
            try
            {
                // The range condition and the local shop code are passed through as given; how
                // they combine with the stock data is decided in the data layer.
                return giftDictObj.GetDataList_With_Stock(topNumber, rangeLimitSQL, localShopCode, sqlFilter, orderBy);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "Gift.GetDataList_With_Stock(...):" + ex.Message);
            }
        }
        /// <summary>
        /// 转换为全局版
        /// </summary>
        /// <param name="key">数据行</param>
        /// <param name="oldShopCode"> 原始门店代码 </param>
        /// <param name="errorMsg">错误信息</param>
        /// <returns>成功返加true，失败返回false</returns>
        public bool ConvertToGlobal(string key, string oldShopCode, out string errorMsg)
        {
            errorMsg = null;
            try
            {
                // Int32.Parse throws on a key that is not a whole number. A null entity would make
                // the next line throw. Both surface as the wrapped exception.
                GiftInfo entity = GetEntity(Int32.Parse(key));
                //检查是否名称重复：只需要检查企业版（全局版）的数据即可
                string item_Name = EscapeSqlValue(entity.Item_Name);
                // The duplicate check leaves out rows of the old shop, so the name is compared
                // against the global dictionary and every other shop. For example, converting shop
                // 101's Mug fails if shop 102 or '000' already has a Mug.
                DataTable dt = this.GetDataList("Item_Name='" + item_Name + "' AND Shop_Code<>'" + EscapeSqlValue(oldShopCode) + "'", "RID ASC");
                if (dt != null && dt.Rows.Count > 0)
                {
                    errorMsg = "系统中（即：全局字典中或其他门店的礼品字典中）已经存在名称为[" + entity.Item_Name + "]的项目！";
                    return false;
                }

                // On success the row's shop code becomes '000', the value Add treats as the global
                // dictionary, which makes the gift visible to every shop's name check.
                return giftDictObj.ConvertToGlobal(key, "000");
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "GiftDict.ConvertToGlobal(...):" + ex.Message);
            }
        }
        #endregion
        #endregion
    }
}
