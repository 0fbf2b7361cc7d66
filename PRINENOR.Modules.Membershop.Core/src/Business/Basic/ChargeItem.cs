/*
 * Manages the dictionary of charge items (goods and services) and their specs as a business layer
 * over the data-access ChargeItem held in chargeItemDictObj, creating the spec, stock, charge,
 * point-card, member-item and in-bill data-access objects per call. Write methods validate first,
 * checking duplicate codes or names and any business records that reference an Item_Code or
 * Item_SpecCode, and return false with a message in errorMsg before anything is written. Filters
 * are built as SQL condition text, with quoted values passed through EscapeSqlText. Every public
 * method wraps any exception in a plain Exception whose message starts with CODE_PATH and the
 * method name.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Data.SqlTypes;
using PRINENOR.Utils;
using PRINENOR.BizComponents;
using PRINENOR.BizComponents.CommonEntities;
using PRINENOR.BizComponents.CommonEntities.Enums;
using PRINENOR.BizComponents.SystemBasic.Entities.Models;
using PRINENOR.BizComponents.Member.Entities.Models;
using PRINENOR.Modules.Membershop.Core.DataAccess;
using PRINENOR.Modules.Membershop.Core.DataAccess.Consume;
using PRINENOR.Modules.Membershop.Core.Business.Goods;
using PRINENOR.Modules.Membershop.Core.Business.Consume;
using PRINENOR.Modules.Membershop.Core.Enums;
using PRINENOR.Modules.Membershop.Core.Config;
using PRINENOR.Modules.Membershop.Core.DataAccess.Basic;
using PRINENOR.Modules.Membershop.Core.DataAccess.PointCard;
using PRINENOR.FX.Core.Config;
using DBConfig = PRINENOR.Modules.Membershop.Core.Config.DBConfig;
using ChargeMaster = PRINENOR.Modules.Membershop.Core.Business.Consume.ChargeMaster;

namespace PRINENOR.Modules.Membershop.Core.Business.Basic
{
    /// <summary>
    /// 服务项目字典
    /// </summary>
    public class ChargeItem
    {
        /// <summary>
        /// Prefix for wrapped exception messages; Add failing with message M is rethrown as
        /// "Core.ChargeItemDict.ChargeItemDict.Add(...):M".
        /// </summary>
        private const string CODE_PATH = "Core.ChargeItemDict.";
        /// <summary>
        /// Data-access object shared by all methods of this instance; spec and reference lookups
        /// use fresh data-access objects instead.
        /// </summary>
        private PRINENOR.Modules.Membershop.Core.DataAccess.Basic.ChargeItem chargeItemDictObj = null;

        
        /// <summary>
        /// 构造函数
        /// </summary>
        public ChargeItem()
        {
            // Created once here, so every call on this instance goes through the same data-access
            // object.
            this.chargeItemDictObj = new DataAccess.Basic.ChargeItem();
        }

        /// <summary>
        /// 转义SQL字符串中的单引号
        /// </summary>
        private static string EscapeSqlText(string value)
        {
            // Doubles each single quote so the value can sit inside a '...' SQL literal, e.g.
            // O'Neil becomes O''Neil; null is returned as null, and the caller still supplies the
            // surrounding quotes.
            return value == null ? null : value.Replace("'", "''");
        }


        /// <summary>
        /// 添加项目/服务方法
        /// </summary>
        /// <param name="entity"></param>
        /// <param name="errorMsg"></param>
        /// <param name="args"></param>
        /// <returns></returns>
        public bool Add(ChargeItemInfo entity, out string errorMsg, params object[] args)
        {
            // errorMsg stays null unless one of the validation checks below fails.
            errorMsg = null;
            try
            {
                // Codes must be unique across the whole dictionary; this is checked before the
                // name, so a clash on both reports the code.
                if (this.ExistsByCode(entity.Item_Code))
                {
                    errorMsg = "系统中已经存在编码为[" + entity.Item_Code + "]的项目！";
                    return false;
                }

                string item_Name = EscapeSqlText(entity.Item_Name);
                // Names only clash within the entity's own shop or shop "000", the code
                // ConvertToGlobal writes, so two other shops may each hold an item with the same
                // name; any matching row, whatever its RID, blocks the insert.
                DataTable itemDT = this.GetDataList("Item_Name='" + item_Name + "' AND (Shop_Code='" + EscapeSqlText(entity.Shop_Code) + "' OR Shop_Code='000')" 
                    , "RID ASC");
                if (itemDT != null && itemDT.Rows.Count > 0)
                {
                    errorMsg = "系统中已经存在名称为[" + entity.Item_Name + "]的项目！";
                    return false;
                }

                int newItemID = 0;
                // The value Insert hands back through newItemID becomes each spec's ItemID below;
                // specs are written only when this insert reports success.
                bool result = this.chargeItemDictObj.Insert(entity, out newItemID);
                // Specs are stored only when Is_Spec_Enabled equals the numeric text of YesNo.Yes;
                // any other value, including null, skips them even if entity.Specs holds entries.
                if (result && entity.Is_Spec_Enabled == ((int)YesNo.Yes).ToString("d"))
                {
                    // One spec data-access object serves all spec inserts for this item.
                    DataAccess.Basic.ChargeItemSpec ItemSpecObj = new DataAccess.Basic.ChargeItemSpec();
                    foreach (ChargeItemSpecInfo specInfo in entity.Specs)
                    {
                        specInfo.ItemID = newItemID;
                        ItemSpecObj.Insert(specInfo);
                    }
                }

                // The returned value reflects only the item insert; what the spec inserts return
                // does not change it.
                return result;
            }
            catch (Exception ex)
            {
                // Any exception from a check, the item insert or a spec insert is rethrown with
                // the CODE_PATH prefix and the original message.
                throw new Exception(CODE_PATH + "ChargeItemDict.Add(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 删除项目/服务信息
        /// </summary>
        /// <param name="rID"></param>
        /// <param name="errorMsg"></param>
        /// <param name="args"></param>
        /// <returns></returns>
        public bool Delete(int rID, out string errorMsg, params object[] args)
        {
            errorMsg = null;
            try
            {
                // A missing record is reported as a message rather than an exception, whether
                // GetEntity returns null or an entity with RID 0.
                ChargeItemInfo entity = this.GetEntity(rID);
                if (entity == null || entity.RID == 0)
                {
                    errorMsg = "该记录不存在或已经删除！";
                    return false;
                }
                // The item code is escaped once and reused in all four usage counts below.
                string itemCode = EscapeSqlText(entity.Item_Code);
                // Deletion is refused if any stock, charge, point-card or member-item record still
                // references this Item_Code; the checks run in that order and the first non-zero
                // count returns with the same message.
                int cnt = new Stock().GetDataListCnt("Item_Code='" + itemCode + "'");
                if (cnt > 0)
                {
                    errorMsg = "该项目已存在业务数据，不允许删除！";
                    return false;
                }
                cnt = new ChargeMaster().GetChargeItemDataListCnt("Item_Code='" + itemCode + "'");
                if (cnt > 0)
                {
                    errorMsg = "该项目已存在业务数据，不允许删除！";
                    return false;
                }

                cnt = new DataAccess.PointCard.PointCardChargeItem().GetDataListCnt("Item_Code='" + itemCode + "'");
                if (cnt > 0)
                {
                    errorMsg = "该项目已存在业务数据，不允许删除！";
                    return false;
                }

                cnt = new MemberChargeItem().GetDataListCnt("Item_Code='" + itemCode + "'");
                if (cnt > 0)
                {
                    errorMsg = "该项目已存在业务数据，不允许删除！";
                    return false;
                }

                // Reached only when all four counts are zero; the delete goes by rID, not by code.
                return chargeItemDictObj.Delete(rID);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "ChargeItemDict.Delete(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 修改项目/服务信息
        /// </summary>
        /// <param name="entity"></param>
        /// <param name="errorMsg"></param>
        /// <param name="args"></param>
        /// <returns></returns>
        public bool Update(ChargeItemInfo entity, string oldName, string oldItemType, out string errorMsg, params object[] args)
        {
            errorMsg = null;
            try
            {
                // Unlike Add, the name check is not limited to a shop: ExistsByName takes the name
                // alone, and it runs only when the name differs from oldName, so saving an
                // unchanged name does not conflict with the item itself.
                if (entity.Item_Name != oldName && this.ExistsByName(entity.Item_Name))
                {
                    errorMsg = "系统中已经存在名称为[" + entity.Item_Name + "]的项目！";
                    return false;
                }
                // Changing Item_Type is blocked by the same four reference counts Delete uses;
                // other fields may change even when business records exist. oldItemType must be
                // the stored type, otherwise this guard compares against the wrong value.
                if (entity.Item_Type != oldItemType)
                {
                    string itemCode = EscapeSqlText(entity.Item_Code);
                    int cnt = new Stock().GetDataListCnt("Item_Code='" + itemCode + "'");
                    if (cnt > 0)
                    {
                        errorMsg = "该项目已存在业务数据，不允许修改项目类型！";
                        return false;
                    }
                    cnt = new ChargeMaster().GetChargeItemDataListCnt("Item_Code='" + itemCode + "'");
                    if (cnt > 0)
                    {
                        errorMsg = "该项目已存在业务数据，不允许修改项目类型！";
                        return false;
                    }

                    cnt = new DataAccess.PointCard.PointCardChargeItem().GetDataListCnt("Item_Code='" + itemCode + "'");
                    if (cnt > 0)
                    {
                        errorMsg = "该项目已存在业务数据，不允许修改项目类型！";
                        return false;
                    }

                    cnt = new MemberChargeItem().GetDataListCnt("Item_Code='" + itemCode + "'");
                    if (cnt > 0)
                    {
                        errorMsg = "该项目已存在业务数据，不允许修改项目类型！";
                        return false;
                    }
                }

                // The item row is written before any spec work; a false result skips the spec
                // inserts below but not the price update that follows.
                bool result = chargeItemDictObj.Update(entity);
                if (result && entity.Is_Spec_Enabled == ((int)YesNo.Yes).ToString("d"))
                {
                    DataAccess.Basic.ChargeItemSpec ItemSpecObj = new DataAccess.Basic.ChargeItemSpec();
                    // Each spec in entity.Specs is inserted as a new row under entity.RID; nothing
                    // here removes or updates specs the item already has.
                    foreach (ChargeItemSpecInfo specInfo in entity.Specs)
                    {
                        specInfo.ItemID = entity.RID;
                        ItemSpecObj.Insert(specInfo);
                    }
                }

                // Keeps the default spec's price in step with the item price: the row with this
                // ItemID and the spec code GlobalVariables.GetDefaultItemSpecCode derives from
                // Item_Code gets Spec_Price set to Price with two decimals (12.5 as 12.50). It
                // runs whatever result holds and changes nothing if no such row exists.
                string sql = "UPDATE " + DBConfig.Tb_Prefix + "ChargeItem_Specs"
                    + " SET Spec_Price='" + entity.Price.ToString("F2") + "'"
                    + " WHERE ItemID=" + entity.RID.ToString() + " AND Spec_Code='" + EscapeSqlText(GlobalVariables.GetDefaultItemSpecCode(entity.Item_Code)) + "'";
                // Runs as its own statement through DBUtils after the item update and any spec
                // inserts.
                DBUtils.ExecuteNonQuery(sql);

                return result;
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "ChargeItemDict.Update(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 更新“项目/服务”的图片
        /// </summary>
        /// <param name="key"></param>
        /// <param name="value"></param>
        /// <returns></returns>
        public bool UpdateImage(string key, string value)
        {
            try
            {
                // Thin pass-through: key and value go unchanged to the data-access layer and only
                // the exception is wrapped; the status and column updates below follow the same
                // pattern.
                return this.chargeItemDictObj.UpdateImage(key, value);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "ChargeItemDict.UpdateImage(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 更新“项目/服务”的状态
        /// </summary>
        /// <param name="key"></param>
        /// <param name="value"></param>
        /// <returns></returns>
        public bool UpdateStatus(string key, string value)
        {
            try
            {
                // Status text goes to the data-access layer unchanged; no check here restricts its
                // values.
                return this.chargeItemDictObj.UpdateStatus(key, value);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "ChargeItemDict.UpdateStatus(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 更新“该项目是否笑脸指示状态系统自动管理”
        /// </summary>
        /// <returns></returns>
        public bool UpdateColumn_IsAutoStockManage(string key, string value)
        {
            try
            {
                // Same pass-through pattern; value is the flag text for the Is_Auto_StockManage
                // column.
                return this.chargeItemDictObj.UpdateColumn_IsAutoStockManage(key, value);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "ChargeItemDict.UpdateColumn_IsAutoStockManage(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 更新“该项目是否需要指示监控的设备编号”
        /// </summary>
        /// <returns></returns>
        public bool UpdateColumn_IsDeviceIDEnabled(string key, string value)
        {
            try
            {
                // Pass-through for the Is_DeviceID_Enabled flag of the record identified by key.
                return this.chargeItemDictObj.UpdateColumn_IsDeviceIDEnabled(key, value);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "ChargeItemDict.UpdateColumn_IsDeviceIDEnabled(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 更新“该项目是否启用规格？”
        /// </summary>
        /// <returns></returns>
        public bool UpdateColumn_IsSpecEnabled(string key, string value)
        {
            try
            {
                // Only flips the flag; it neither adds nor removes spec rows, unlike Add and
                // Update, which insert entity.Specs when the flag is on.
                return this.chargeItemDictObj.UpdateColumn_IsSpecEnabled(key, value);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "ChargeItemDict.UpdateColumn_IsSpecEnabled(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 更新“该服务是否支持预约功能？”
        /// </summary>
        /// <returns></returns>
        public bool UpdateColumn_IsSupportAppointment(string key, string value)
        {
            try
            {
                // Pass-through for the appointment flag; key and value are not checked here.
                return this.chargeItemDictObj.UpdateColumn_IsSupportAppointment(key, value);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "ChargeItemDict.UpdateColumn_IsSupportAppointment(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 更新“该记录是否向公开门户/商城发布？”
        /// </summary>
        /// <returns></returns>
        public bool UpdateColumn_IsReleasedToPortal(string key, string value)
        {
            try
            {
                // Pass-through for the portal release flag, used the same way as the other column
                // updates.
                return this.chargeItemDictObj.UpdateColumn_IsReleasedToPortal(key, value);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "ChargeItemDict.UpdateColumn_IsReleasedToPortal(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 判断编码为“Item_Code”的项目/服务是否存在
        /// </summary>
        /// <param name="itemCode">编码</param>
        public bool ExistsByCode(string itemCode)
        {
            try
            {
                // Add calls this before inserting; the result says whether any record already has
                // this code.
                return this.chargeItemDictObj.ExistsByCode(itemCode);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "ChargeItemDict.ExistsByCode(...):" + ex.Message);
            }
        }
        
        /// <summary>
        /// 判断名称为“Item_Name”的项目/服务是否存在
        /// </summary>
        /// <param name="item_Name">项目/服务名称</param>
        /// <returns></returns>
        public bool ExistsByName(string item_Name)
        {
            try
            {
                // Update calls this when the name changes; the lookup takes the name only, with no
                // shop condition.
                return this.chargeItemDictObj.ExistsByName(item_Name);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "ChargeItemDict.ExistsByName(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 获取指定记录的信息
        /// </summary>
        /// <param name="rID">记录内码</param>
        /// <returns></returns>
        public ChargeItemInfo GetEntity(int rID)
        {
            try
            {
                // Delete and ConvertToGlobal call this; Delete treats both null and RID 0 as not
                // found.
                return this.chargeItemDictObj.GetEntity(rID);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "ChargeItemDict.GetEntity(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 获取指定记录的信息
        /// </summary>
        /// <param name="itemCode">项目编码</param>
        /// <returns></returns>
        public ChargeItemInfo GetEntityByItemCode(string itemCode)
        {
            try
            {
                return this.chargeItemDictObj.GetEntityByItemCode(itemCode);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "ChargeItemDict.GetEntityByItemCode(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 通过指定条件，获取所有记录列表
        /// </summary>
        /// <param name="sqlFilter">条件</param>
        /// <param name="orderBy">排序方式</param>
        public DataTable GetDataList(string sqlFilter, string orderBy)
        {
            try
            {
                // sqlFilter is SQL condition text; callers in this class escape quoted values with
                // EscapeSqlText before building it.
                return this.chargeItemDictObj.GetDataList(sqlFilter, orderBy);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "ChargeItemDict.GetDataList(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 通过指定条件，获取所有记录列表
        /// </summary>
        /// <param name="sqlFilter">条件</param>
        /// <param name="orderBy">排序方式</param>
        /// <param name="trans">事务对象</param>
        public DataTable GetDataList(string sqlFilter, string orderBy, SqlTransaction trans)
        {
            try
            {
                // Same query as above, with the caller's SqlTransaction passed through to the
                // data-access layer.
                return this.chargeItemDictObj.GetDataList(sqlFilter, orderBy,trans);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "ChargeItemDict.GetDataList(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 通过指定条件，获指定页数据集合
        /// </summary>
        /// <param name="currPage">当前页</param>
        /// <param name="pageSize">页大小</param>
        /// <param name="sqlFilter">条件</param>
        /// <param name="orderBy">排序</param>
        public DataTable GetDataList(int currPage, int pageSize, string sqlFilter, string orderBy)
        {
            try
            {
                // Returns one page of matching rows; the paging on currPage and pageSize is done
                // by the data-access layer.
                return this.chargeItemDictObj.GetDataList(currPage, pageSize, sqlFilter, orderBy);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "ChargeItemDict.GetDataList(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 通过指定条件，统计总记录数
        /// </summary>
        /// <param name="sqlFilter"></param>
        public int GetDataListCnt(string sqlFilter)
        {
            try
            {
                // Counts rows matching sqlFilter; Delete and Update rely on the same kind of count
                // from the other data-access classes.
                return this.chargeItemDictObj.GetDataListCnt(sqlFilter);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "ChargeItemDict.GetDataListCnt(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 获取指定条件下的记录列表
        /// </summary>
        /// <param name="sqlCondition">过滤条件</param>
        /// <param name="orderBy">排序方式</param>
        /// <returns></returns>
        public List<ChargeItemInfo> GetList(string sqlCondition, string orderBy)
        {
            try
            {
                // Same query as GetDataList, converted to entities, so the table must contain
                // every column the converter reads.
                DataTable dtb = this.chargeItemDictObj.GetDataList(sqlCondition, orderBy);
                return ConvertDataTableToEntityList(dtb);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "ChargeItemDict.GetList(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 获取指定条件下的记录列表
        /// </summary>
        /// <param name="sqlFilter">过滤条件</param>
        /// <param name="orderBy">排序方式</param>
        /// <returns></returns>
        public List<ChargeItemInfo> GetList(int currPage, int pageSize, string sqlFilter, string orderBy)
        {
            try
            {
                // Paged variant: only the rows of page currPage are converted.
                DataTable dtb = this.chargeItemDictObj.GetDataList(currPage, pageSize, sqlFilter, orderBy);
                return ConvertDataTableToEntityList(dtb);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "ChargeItemDict.GetList(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 将DataTable记录集合转换为实体对象集合
        /// </summary>
        /// <param name="dtb"></param>
        /// <returns></returns>
        private List<ChargeItemInfo> ConvertDataTableToEntityList(DataTable dtb)
        {
            // dtb must not be null; an empty table gives an empty list. Each row becomes a new
            // ChargeItemInfo, so entities share no state.
            List<ChargeItemInfo> entityList = new List<ChargeItemInfo>();
            ChargeItemInfo entity = null;

            for (int i = 0; i < dtb.Rows.Count; i++)
            {
                entity = new ChargeItemInfo();

                DataRow dr = dtb.Rows[i];

                // Every column is copied only when it is not DBNull, so a NULL leaves the property
                // at whatever ChargeItemInfo sets by default. Reading dr[name] throws if the table
                // lacks that column, so queries feeding this method must return all of these
                // columns.
                if (dr["RID"] != DBNull.Value)
                {
                    entity.RID = Convert.ToInt32(dr["RID"]);
                }
                if (dr["Item_Type"] != DBNull.Value)
                {
                    entity.Item_Type = dr["Item_Type"].ToString();
                }

                if (dr["Item_Code"] != DBNull.Value)
                {
                    entity.Item_Code = dr["Item_Code"].ToString();
                }

                if (dr["Item_Name"] != DBNull.Value)
                {
                    entity.Item_Name = dr["Item_Name"].ToString();
                }

                if (dr["Input_Code"] != DBNull.Value)
                {
                    entity.Input_Code = dr["Input_Code"].ToString();
                }

                if (dr["Unit"] != DBNull.Value)
                {
                    entity.Unit = dr["Unit"].ToString();
                }

                if (dr["Price"] != DBNull.Value)
                {
                    // Price and the other decimal columns go through Convert.ToDecimal, which
                    // accepts any numeric column type.
                    entity.Price = Convert.ToDecimal(dr["Price"]);
                }

                if (dr["Purchase_Price"] != DBNull.Value)
                {
                    entity.Purchase_Price = Convert.ToDecimal(dr["Purchase_Price"]);
                }

                if (dr["Item_Image"] != DBNull.Value)
                {
                    entity.Item_Image = dr["Item_Image"].ToString();
                }

                if (dr["Create_Date"] != DBNull.Value)
                {
                    entity.Create_Date = Convert.ToDateTime(dr["Create_Date"]);
                }

                if (dr["Operator_Code"] != DBNull.Value)
                {
                    entity.Operator_Code = dr["Operator_Code"].ToString();
                }

                if (dr["Operator_Name"] != DBNull.Value)
                {
                    entity.Operator_Name = dr["Operator_Name"].ToString();
                }

                if (dr["Category_Code"] != DBNull.Value)
                {
                    entity.Category_Code = dr["Category_Code"].ToString();
                }

                if (dr["Commision_Type"] != DBNull.Value)
                {
                    entity.Commision_Type = dr["Commision_Type"].ToString();
                }

                if (dr["Commision_XS"] != DBNull.Value)
                {
                    entity.Commision_XS = Convert.ToDecimal(dr["Commision_XS"]);
                }

                if (dr["Is_Support_SaleActivity"] != DBNull.Value)
                {
                    entity.Is_Support_SaleActivity = dr["Is_Support_SaleActivity"].ToString();
                }

                if (dr["Is_SysDefine"] != DBNull.Value)
                {
                    entity.Is_SysDefine = dr["Is_SysDefine"].ToString();
                }

                if (dr["Is_Auto_StockManage"] != DBNull.Value)
                {
                    entity.Is_Auto_StockManage = dr["Is_Auto_StockManage"].ToString();
                }

                if (dr["Min_Level_Number"] != DBNull.Value)
                {
                    // These two level columns pass through ToString before Convert.ToDecimal, so
                    // their text must parse as a decimal.
                    entity.Min_Level_Number = Convert.ToDecimal(dr["Min_Level_Number"].ToString());
                }

                if (dr["Max_Level_Number"] != DBNull.Value)
                {
                    entity.Max_Level_Number = Convert.ToDecimal(dr["Max_Level_Number"].ToString());
                }

                if (dr["Is_DeviceID_Enabled"] != DBNull.Value)
                {
                    entity.Is_DeviceID_Enabled = dr["Is_DeviceID_Enabled"].ToString();
                }

                if (dr["Is_Spec_Enabled"] != DBNull.Value)
                {
                    entity.Is_Spec_Enabled = dr["Is_Spec_Enabled"].ToString();
                }

                if (dr["Remark"] != DBNull.Value)
                {
                    entity.Remark = dr["Remark"].ToString();
                }

                if (dr["Member_Discount"] != DBNull.Value)
                {
                    entity.Member_Discount = Convert.ToDecimal(dr["Member_Discount"]);
                }

                if (dr["Status"] != DBNull.Value)
                {
                    entity.Status = dr["Status"].ToString();
                }

                if (dr["Item_Desc"] != DBNull.Value)
                {
                    entity.Item_Desc = dr["Item_Desc"].ToString();
                }
                if (dr["Stars"] != DBNull.Value)
                {
                    // Stars must fit a byte; Convert.ToByte throws OverflowException for values
                    // below 0 or above 255, which aborts the whole conversion.
                    entity.Stars = Convert.ToByte(dr["Stars"]);
                }
                if (dr["Order_Count"] != DBNull.Value)
                {
                    entity.Order_Count = Convert.ToInt32(dr["Order_Count"]);
                }
                if (dr["Comment_Count"] != DBNull.Value)
                {
                    entity.Comment_Count = Convert.ToInt32(dr["Comment_Count"]);
                }
                if (dr["Share_Count"] != DBNull.Value)
                {
                    entity.Share_Count = Convert.ToInt32(dr["Share_Count"]);
                }
                if (dr["Is_Support_Comment"] != DBNull.Value)
                {
                    entity.Is_Support_Comment = dr["Is_Support_Comment"].ToString();
                }
                if (dr["Is_Support_Appointment"] != DBNull.Value)
                {
                    entity.Is_Support_Appointment = dr["Is_Support_Appointment"].ToString();
                }
                if (dr["Is_ReleasedToPortal"] != DBNull.Value)
                {
                    entity.Is_ReleasedToPortal = dr["Is_ReleasedToPortal"].ToString();
                }

                if (dr["Is_ReleasedToShop"] != DBNull.Value)
                {
                    entity.Is_ReleasedToShop = dr["Is_ReleasedToShop"].ToString();
                }

                if (dr["Shop_Code"] != DBNull.Value)
                {
                    entity.Shop_Code = dr["Shop_Code"].ToString();
                }

                // Rows keep the table's order, which comes from the orderBy the caller passed.
                entityList.Add(entity);
            }

            return entityList;
        }

        /// <summary>
        /// 获取新的项目/服务编码
        /// </summary>
        /// <returns></returns>
        public string GetNewItemCode(SystemConfig systemConfig)
        {
            try
            {
                // Stays empty when ItemCode_DataFormat is neither "1" nor "2", so callers get
                // string.Empty rather than a generated code.
                string itemCode = string.Empty;

                if (systemConfig.BizConfigInfo.ItemCode_DataFormat == "1")//若为自增即使用顺序号
                {
                    // Sequential format: the next code is derived from the Item_Code values in the
                    // prefixed ChargeItems table by DBUtils.GetMaxValue.
                    Int32 nextID = DBUtils.GetMaxValue(DBConfig.Tb_Prefix + "ChargeItems", "Item_Code", true);
                    itemCode = nextID.ToString();
                    // A computed value of exactly "3" is replaced with "10001"; every other value,
                    // such as 4 or 10002, is used unchanged.
                    if (itemCode == "3")
                    {
                        itemCode = "10001";
                    }
                }
                else if (systemConfig.BizConfigInfo.ItemCode_DataFormat == "2")//若为时间戳
                {
                    // Timestamp format gives a 14-digit local-time string to the second, written
                    // with invariant culture; two calls within the same second get the same code,
                    // which Add's ExistsByCode check would then reject.
                    itemCode = DateTime.Now.ToString("yyyyMMddHHmmss",System.Globalization.CultureInfo.InvariantCulture);
                }

                return itemCode;
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "ChargeItemDict.GetNewItemCode(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 根据指定条件获取指定行数的记录集合，并按指定方式排序
        /// </summary>
        /// <param name="topNumber">记录行数</param>
        /// <param name="sqlFilter">条件</param>
        /// <param name="orderBy">排序方式</param>
        public DataTable GetTopXDataList(int topNumber, string sqlFilter, string orderBy)
        {
            try
            {
                // Returns at most topNumber matching rows in orderBy order.
                return this.chargeItemDictObj.GetTopXDataList(topNumber, sqlFilter, orderBy);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "ChargeItemDict.GetTopXDataList(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 获取记录集合
        /// </summary>
        /// <param name="topNumber">记录行数</param>
        /// <param name="rangeLimitSQL">门店限制范围的SQL</param>
        /// <param name="localShopCode">当前门店编码</param>
        /// <param name="sqlFilter">自定义的条件SQL</param>
        /// <param name="orderBy">排序方式</param>
        /// <returns></returns>
        public DataTable GetDataList_With_Stock(int topNumber, string rangeLimitSQL, string localShopCode, string sqlFilter, string orderBy)
        {
            try
            {
                // Passes the shop range SQL, current shop code and custom filter through
                // unchanged; combining them with stock data is done in the data-access layer.
                return this.chargeItemDictObj.GetDataList_With_Stock(topNumber, rangeLimitSQL, localShopCode, sqlFilter, orderBy);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "ChargeItemDict.GetDataList_With_Stock(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 获取项目及规格记录集合
        /// </summary>
        /// <param name="currPage"></param>
        /// <param name="pageSize"></param>
        /// <param name="sqlFilter"></param>
        /// <param name="orderBy"></param>
        /// <returns></returns>
        public DataTable GetDataList_With_Spec(int currPage, int pageSize, string sqlFilter, string orderBy)
        {
            try
            {
                // Paged item-and-spec rows; GetDataList_With_Spec_Cnt counts with the same kind of
                // filter.
                return this.chargeItemDictObj.GetDataList_With_Spec(currPage, pageSize, sqlFilter, orderBy);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "ChargeItemDict.GetDataList_With_Spec(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 获取项目及规格记录总数
        /// </summary>
        /// <param name="sqlFilter"></param>
        /// <returns></returns>
        public int GetDataList_With_Spec_Cnt(string sqlFilter)
        {
            try
            {
                // Total for the item-and-spec listing, matching GetDataList_With_Spec's filter.
                return this.chargeItemDictObj.GetDataList_With_Spec_Cnt(sqlFilter);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "ChargeItemDict.GetDataList_With_Spec_Cnt(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 将一条门店级的项目/服务记录转换为全局的项目/服务记录
        /// </summary>
        /// <param name="key"></param>
        /// <returns></returns>
        public bool ConvertToGlobal(string key,string oldShopCode, out string errorMsg)
        {
            errorMsg = null;
            try
            {
                // key must be the numeric record ID; int.Parse throws on other text, and the
                // FormatException is rethrown with the prefix below.
                ChargeItemInfo entity = this.GetEntity(int.Parse(key));
                string item_Name = EscapeSqlText(entity.Item_Name);
                // Global names must be unique across all shops: any record with the same name
                // whose Shop_Code differs from oldShopCode, whether already global or in another
                // shop, blocks the move. E.g. moving 'Tea' from shop 001 fails if shop 002 or the
                // global dictionary has 'Tea'; another 'Tea' in shop 001 does not.
                DataTable itemDT = this.GetDataList("Item_Name='" + item_Name + "' AND Shop_Code<>'" + EscapeSqlText(oldShopCode) + "'"
                    , "RID ASC");
                if (itemDT != null && itemDT.Rows.Count > 0)
                {
                    errorMsg = "系统中（即：全局字典中或其他门店的商品/服务项目字典中）已经存在名称为[" + entity.Item_Name + "]的项目！";
                    return false;
                }

                // Rewrites the record's shop code to "000", the same code Add's name check treats
                // as shared by every shop.
                return this.chargeItemDictObj.ConvertToGlobal(key, "000");
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "ChargeItemDict.ConvertToGlobal(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 添加项目/服务规格
        /// </summary>
        /// <param name="entity"></param>
        /// <param name="errorMsg"></param>
        /// <param name="args"></param>
        /// <returns></returns>
        public bool AddSpec(ChargeItemSpecInfo entity, out string errorMsg, params object[] args)
        {
            errorMsg = null;
            try
            {
                DataAccess.Basic.ChargeItemSpec ItemSpecObj = new DataAccess.Basic.ChargeItemSpec();

                // Spec codes must be unique across all specs of all items, not only within this
                // item; the check counts by Spec_Code alone.
                int cnt = ItemSpecObj.GetDataListCnt("Spec_Code='" + EscapeSqlText(entity.Spec_Code) + "'");
                if (cnt > 0)
                {
                    errorMsg = "已存在编码" + entity.Spec_Code + "的规格！";
                    return false;
                }

                // entity.ItemID must already be set by the caller; unlike Add and Update, nothing
                // here assigns it.
                return ItemSpecObj.Insert(entity);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "ChargeItemDict.AddSpec(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 删除项目/服务规格
        /// </summary>
        /// <param name="specID"></param>
        /// <param name="errorMsg"></param>
        /// <param name="args"></param>
        /// <returns></returns>
        public bool DeleteSpec(int specID, out string errorMsg, params object[] args)
        {
            errorMsg = null;
            try
            {
                // Null or RID 0 from GetSpecEntity both mean the spec is missing.
                ChargeItemSpecInfo entity = this.GetSpecEntity(specID);
                if (entity == null || entity.RID == 0)
                {
                    errorMsg = "该规格不存在或已经删除！";
                    return false;
                }

                string itemSpecCode = entity.Spec_Code;
                // Deletion is refused while any in-bill item or charge item references this spec
                // code, checked in that order with one shared message.
                int cnt = new InBill().GetBillItemDataListCnt("Item_SpecCode='" + EscapeSqlText(itemSpecCode.ToString()) + "'");
                if (cnt > 0)
                {
                    errorMsg = "该规格的商品已存在业务数据，不允许删除！";
                    return false;
                }
                // Same spec code, escaped again for the charge-item count.
                cnt = new ChargeMaster().GetChargeItemDataListCnt("Item_SpecCode='" + EscapeSqlText(itemSpecCode.ToString()) + "'");
                if (cnt > 0)
                {
                    errorMsg = "该规格的商品已存在业务数据，不允许删除！";
                    return false;
                }

                // A new spec data-access object is created for the delete; the spec is removed by
                // specID, not by code.
                return new DataAccess.Basic.ChargeItemSpec().Delete(specID);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "ChargeItemDict.DeleteSpec(...):" + ex.Message);
            }

        }

        /// <summary>
        /// 修改项目/服务规格
        /// </summary>
        /// <param name="entity"></param>
        /// <param name="errorMsg"></param>
        /// <param name="args"></param>
        /// <returns></returns>
        public bool UpdateSpec(ChargeItemSpecInfo entity, string oldSpecValue, out string errorMsg, params object[] args)
        {
            errorMsg = null;
            try
            {
                // Only a changed Spec_Value is guarded; a price-only change skips both counts and
                // goes straight to the update. oldSpecValue must be the stored value for this
                // comparison to mean anything.
                if (entity.Spec_Value != oldSpecValue)
                {
                    // Counts in-bill items with this spec code before allowing the value change.
                    int cnt = new InBill().GetBillItemDataListCnt("Item_SpecCode='" + EscapeSqlText(entity.Spec_Code) + "'");
                    if (cnt > 0)
                    {
                        errorMsg = "该规格的商品已存在业务数据，不允许修改规格值，只能修改价格！";
                        return false;
                    }

                    // The second reference check queries the prefixed Charge_Items table directly
                    // by Item_SpecCode, with the code escaped for the literal.
                    cnt = DBUtils.ExecuteCount("SELECT COUNT(*) FROM " + DBConfig.Tb_Prefix + "Charge_Items WHERE Item_SpecCode='" + EscapeSqlText(entity.Spec_Code) + "'");
                    if (cnt > 0)
                    {
                        errorMsg = "该规格的商品已存在业务数据，不允许修改规格值，只能修改价格！";
                        return false;
                    }
                }

                // Reached when the value is unchanged or no records reference the spec.
                return new DataAccess.Basic.ChargeItemSpec().Update(entity);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "ChargeItemDict.UpdateSpec(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 获取指定记录的信息
        /// </summary>
        /// <param name="specID">记录内码</param>
        /// <returns></returns>
        public ChargeItemSpecInfo GetSpecEntity(int specID)
        {
            try
            {
                // Uses a fresh spec data-access object; DeleteSpec relies on the returned entity's
                // RID and Spec_Code.
                return new DataAccess.Basic.ChargeItemSpec().GetEntity(specID);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "ChargeItemDict.GetSpecEntity(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 获取当前项目的规格集合
        /// </summary>
        /// <param name="itemID"></param>
        public DataTable GetSpecDataList(int itemID)
        {
            try
            {
                // Passing string.Empty selects the filter-less branch of the overload, so all
                // specs of itemID are returned.
                return this.GetSpecDataList(itemID, string.Empty);
            }
            catch (Exception ex)
            {
                // An exception from the inner overload is wrapped twice, so its message carries
                // the GetSpecDataList prefix two times.
                throw new Exception(CODE_PATH + "ChargeItemDict.GetSpecDataList(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 获取当前项目的规格集合
        /// </summary>
        /// <param name="itemID"></param>
        public DataTable GetSpecDataList(int itemID, string sqlFilter)
        {
            try
            {
                // The item condition is always prepended, e.g. itemID 5 with "Spec_Value='L'"
                // becomes "ItemID=5 AND Spec_Value='L'", and an empty or null filter gives just
                // "ItemID=5".
                if (!string.IsNullOrEmpty(sqlFilter))
                {
                    sqlFilter = "ItemID=" + itemID.ToString() + " AND " + sqlFilter;
                }
                else
                {
                    sqlFilter = "ItemID=" + itemID.ToString();
                }
                // A fresh spec data-access object runs the query, ordered by RID; only the item
                // condition and caller filter narrow it.
                return new DataAccess.Basic.ChargeItemSpec().GetDataList(sqlFilter, "RID ASC");
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "ChargeItemDict.GetSpecDataList(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 根据规格编码获取商品单价
        /// </summary>
        /// <param name="itemSpecCode"></param>
        /// <returns></returns>
        public decimal GetItemPriceBySpec(string itemSpecCode)
        {
            try
            {
                // Looks up the unit price by spec code through a fresh spec data-access object.
                return new DataAccess.Basic.ChargeItemSpec().GetItemPrice(itemSpecCode);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "GetItemPrice(...):" + ex.Message);
            }
        }
    }
}
