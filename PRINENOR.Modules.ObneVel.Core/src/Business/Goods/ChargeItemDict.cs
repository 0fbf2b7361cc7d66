/*
 * Business layer for the charge item dictionary, the goods and service items a shop sells. It
 * checks rules and then passes reads and writes to the data-access class of the same name. Add,
 * Delete, Update and ConvertToGlobal run their checks first: code and name uniqueness, and whether
 * stock, in-shop consumption, physical-card consumption or member service records use the item
 * code. They report a rule failure through errorMsg with a false return. Any other error is caught
 * and rethrown as a plain Exception whose message is CODE_PATH plus the method name plus the
 * original message.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;

using PRINENOR.Utils;

using PRINENOR.Modules.ObneVel.Core.Model.Goods;
using PRINENOR.Modules.ObneVel.Core.DataAccess.PointCard;
using PRINENOR.Modules.ObneVel.Core.Business.Consume;
using PRINENOR.Modules.ObneVel.Core.Config;
using PRINENOR.Modules.ObneVel.Core.DataAccess;

namespace PRINENOR.Modules.ObneVel.Core.Business.Goods
{
	public class ChargeItemDict
	{        
		/// <summary>
		/// Prefix put in front of every rethrown message, so callers can see which business method
		/// failed from the message text alone.
		/// </summary>
		private const string CODE_PATH = "Core.ChargeItemDict.";

        /// <summary>
        /// Data-access object created once per instance. Every query and write in this class goes
        /// through it, so one ChargeItemDict object holds no other state between calls.
        /// </summary>
        private PRINENOR.Modules.ObneVel.Core.DataAccess.Goods.ChargeItemDict chargeItemDictObj;
		/// <summary>
		/// ChargeItemDict
		/// </summary>
		public ChargeItemDict()
		{
            chargeItemDictObj = new PRINENOR.Modules.ObneVel.Core.DataAccess.Goods.ChargeItemDict();
		}

        #region method
        /// <summary>
        /// Returns true only if both uniqueness checks pass and the insert succeeds. On a rule
        /// failure errorMsg holds the reason and nothing is written. args is accepted but not read.
        /// </summary>
        public bool Add(ChargeItemDictInfo entity, out string errorMsg,params object[] args)
        {
            errorMsg = null;
            try
            {
                // Code uniqueness comes first and is checked with ExistsByCode, not limited to a
                // shop, so a duplicate code is rejected before any name lookup runs.
                if (this.ExistsByCode(entity.Item_Code))
                {
                    errorMsg = "系统中已经存在代码为[" + entity.Item_Code + "]的收费项目！";
                    return false;
                }

                // 增加对项目名称的插入性检查
                string Item_Name = PRINENOR.Utils.SecurityHelper.FiltrateSqlInjectionCharacters(entity.Item_Name);
                // Single quotes are doubled because the value is pasted into a filter string. A
                // null shop code becomes an empty string rather than failing.
                string Shop_Code = (entity.Shop_Code ?? string.Empty).Replace("'", "''");
                // The name must be unused both in the item's own shop and in shop '000', which the
                // error message calls the global dictionary. For example, with Shop_Code "A01" and
                // name "Wash" the filter is Item_Name='Wash' AND (Shop_Code='A01' OR
                // Shop_Code='000'), so a "Wash" in shop B02 does not block the add.
                DataTable dt = GetDataList("Item_Name='" + Item_Name + "' AND (Shop_Code='" + Shop_Code + "' OR Shop_Code='000')", "RID ASC");
                if ((dt != null) && (dt.Rows.Count > 0))
                {
                    errorMsg = "系统中（即：全局字典中或本店字典中）已经存在名称为[" + entity.Item_Name + "]的收费项目！";
                    return false;
                }

                return chargeItemDictObj.Insert(entity);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "ChargeItemDict.Add(...):" + ex.Message);
            }
        }
        /// <summary>
        /// Deletes a record by RID only if nothing refers to its item code. The four usage checks
        /// run in order and stop at the first hit, so at most one error message is produced. args
        /// is not read.
        /// </summary>
        public bool Delete(int rID, out string errorMsg, params object[] args)
        {
            errorMsg = null;
            try
            {
                // 0判断该项目是否可删除
                ChargeItemDictInfo info = this.GetEntity(rID);
                // A null entity or one with RID 0 is treated as already deleted, and no usage
                // check runs.
                if ((info == null) || (info.RID == 0))
                {
                    errorMsg = "该记录不存在或已经删除！";
                    return false;
                }

                // The code is read from the stored record, not from the caller, and its quotes are
                // doubled before it goes into the filters below.
                string itemCode = (info.Item_Code ?? string.Empty).Replace("'", "''");

                // 增加判断：该项目是否有业务数据
                Stock stockObj = new Stock();
                DataTable dt = stockObj.GetDataList("Item_Code='" + itemCode + "'", "Stock_ID ASC");
                if (dt.Rows.Count > 0)
                {
                    errorMsg = "该项目已存在业务数据，不允许删除！";
                    return false;
                }

                // 增加门店消费的检查
                ChargeBookItem ChargeBookItemObj = new ChargeBookItem();
                // Asks for page 1 with a page size of 1. This fetches at most one row, which is
                // enough to prove the code is in use.
                DataTable chargeBookItemTable = ChargeBookItemObj.GetDataList(1, 1, "Item_Code='" + itemCode + "'", "RID ASC");
                if (chargeBookItemTable.Rows.Count > 0)
                {
                    errorMsg = "该项目已存在业务数据，不允许删除！";
                    return false;
                }

                // 增加实体卡消费的检查
                PointCardChargeItem PointCardChargeItemObj = new PointCardChargeItem();
                DataTable pointCardChargeItemTable = PointCardChargeItemObj.GetDataList(1, 1, "Item_Code='" + itemCode + "'", "RID ASC");
                if (pointCardChargeItemTable.Rows.Count > 0)
                {
                    errorMsg = "该项目已存在业务数据，不允许删除！";
                    return false;
                }

                // 增加会员服务使用的检查
                MemberChargeItem MemberChargeItemObj = new MemberChargeItem();
                DataTable memberChargeItemTable = MemberChargeItemObj.GetDataList(1, 1, "Item_Code='" + itemCode + "'", "RID ASC");
                if (memberChargeItemTable.Rows.Count > 0)
                {
                    errorMsg = "该项目已存在业务数据，不允许删除！";
                    return false;
                }

                // Reached only when stock, in-shop consumption, physical-card consumption and
                // member service records all have no row for the code.
                return chargeItemDictObj.Delete(rID);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "ChargeItemDict.Delete(...):" + ex.Message);
            }
        }
        /// <summary>
        /// oldName and oldItemType are the values before the edit, supplied by the caller; they
        /// decide which checks run. If neither changed, the update goes straight to the data layer.
        /// args is not read.
        /// </summary>
        public bool Update(ChargeItemDictInfo entity,string oldName,string oldItemType, out string errorMsg, params object[] args)
        {
            errorMsg = null;
            try
            {
                // 修改项目名称时【2010-11-23】
                if ((entity.Item_Name != oldName) && ExistsByName(entity.Item_Name))
                {
                    errorMsg = "系统中已经存在名称为[" + entity.Item_Name + "]的收费项目！";
                    return false;
                }

                // 修改项目类型时
                if (entity.Item_Type != oldItemType)
                {
                    // 已存在业务数据，不允许修改项目类型
                    string itemCode = (entity.Item_Code ?? string.Empty).Replace("'", "''");

                    // 判断该项目是否可删除
                    Stock stockObj = new Stock();
                    DataTable dt = stockObj.GetDataList("Item_Code='" + itemCode + "'", "Stock_ID ASC");
                    if (dt.Rows.Count > 0)
                    {
                        errorMsg = "该项目已存在业务数据，不允许修改项目类型！";
                        return false;
                    }

                    // 会员门店消费明细
                    ChargeBookItem chargeBookItemObj = new ChargeBookItem();
                    DataTable chargeBookItemTable = chargeBookItemObj.GetDataList(1, 1, "Item_Code='" + itemCode + "'", "RID ASC");
                    if (chargeBookItemTable.Rows.Count > 0)
                    {
                        errorMsg = "该项目已存在业务数据，不允许修改项目类型！";
                        return false;
                    }

                    // 会员实体卡消费明细
                    PointCardChargeItem pointCardChargeItemObj = new PointCardChargeItem();
                    DataTable pointCardChargeItemTable = pointCardChargeItemObj.GetDataList(1, 1, "Item_Code='" + itemCode + "'", "RID ASC");
                    if (pointCardChargeItemTable.Rows.Count > 0)
                    {
                        errorMsg = "该项目已存在业务数据，不允许修改项目类型！";
                        return false;
                    }

                    // 会员其他服务使用明细
                    MemberChargeItem memberChargeItemObj = new MemberChargeItem();
                    DataTable memberChargeItemTable = memberChargeItemObj.GetDataList(1, 1, "Item_Code='" + itemCode + "'", "RID ASC");
                    if (memberChargeItemTable.Rows.Count > 0)
                    {
                        errorMsg = "该项目已存在业务数据，不允许修改项目类型！";
                        return false;
                    }
                }

                // Only reached when every applicable check passed; the data layer decides what is
                // written.
                return chargeItemDictObj.Update(entity);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "ChargeItemDict.Update(...):" + ex.Message);
            }
        }
        /// <summary>
        /// Pass-through to the data layer's status update for the record identified by key. Only
        /// the error wrapping is added.
        /// </summary>
        public bool UpdateStatus(string key, string value)
        {
            try
            {
                return chargeItemDictObj.UpdateStatus(key, value);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "ChargeItemDict.UpdateStatus(...):" + ex.Message);
            }
        }
        /// <summary>
        /// Used by Add before inserting. Whether the data layer limits the search to a shop is not
        /// decided here.
        /// </summary>
        public bool ExistsByCode(string itemCode)
        {
            try
            {
                return chargeItemDictObj.ExistsByCode(itemCode);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "ChargeItemDict.ExistsByCode(...):" + ex.Message);
            }
        }
        public bool ExistsByName(string item_Name)
        {
            try
            {
                return chargeItemDictObj.ExistsByName(item_Name);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "ChargeItemDict.ExistsByName(...):" + ex.Message);
            }
        }

        /// <summary>
        /// Returns whatever the data layer returns. Delete treats a null result or RID 0 as a
        /// missing record, and ConvertToGlobal uses the result without a null check.
        /// </summary>
        public ChargeItemDictInfo GetEntity(int rID)
        {
            try
            {
                return chargeItemDictObj.GetEntity(rID);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "ChargeItemDict.GetEntity(...):" + ex.Message);
            }
        }

        public ChargeItemDictInfo GetEntityByItemCode(string itemCode)
        {
            try
            {
                return chargeItemDictObj.GetEntityByItemCode(itemCode);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "ChargeItemDict.GetEntityByItemCode(...):" + ex.Message);
            }
        }

        /// <summary>
        /// sqlFilter is used as a raw filter string, so callers must escape their own values, as
        /// Add and ConvertToGlobal do by doubling quotes.
        /// </summary>
        public DataTable GetDataList(string sqlFilter, string orderBy)
        {
            try
            {
                return chargeItemDictObj.GetDataList(sqlFilter, orderBy);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "ChargeItemDict.GetDataList(...):" + ex.Message);
            }
        }

        /// <summary>
        /// Overload that runs the query on the caller's SqlTransaction, so it can see rows the same
        /// transaction has not yet committed.
        /// </summary>
        public DataTable GetDataList(string sqlFilter, string orderBy,SqlTransaction trans)
        {
            try
            {
                return chargeItemDictObj.GetDataList(sqlFilter, orderBy, trans);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "ChargeItemDict.GetDataList(...):" + ex.Message);
            }
        }

        /// <summary>
        /// Paged overload. Delete and Update call the same pattern on other tables with page 1 and
        /// size 1 just to test whether a row exists.
        /// </summary>
        public DataTable GetDataList(int currPage, int pageSize, string sqlFilter, string orderBy)
        {
            try
            {
                return chargeItemDictObj.GetDataList(currPage, pageSize, sqlFilter, orderBy);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "ChargeItemDict.GetDataList(...):" + ex.Message);
            }
        }

        public int GetDataListCnt(string sqlFilter)
        {
            try
            {
                return chargeItemDictObj.GetDataListCnt(sqlFilter);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "ChargeItemDict.GetDataListCnt(...):" + ex.Message);
            }
        }

        /// <summary>
        /// Builds typed entities from the unpaged query. Conversion errors, such as a missing
        /// column, are wrapped with this method's name.
        /// </summary>
        public List<ChargeItemDictInfo> GetList(string sqlCondition, string orderBy)
        {
            try
            {
                DataTable dtb = chargeItemDictObj.GetDataList(sqlCondition, orderBy);
                return ConvertDataTableToEntityList(dtb);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "ChargeItemDict.GetList(...):" + ex.Message);
            }
        }

        /// <summary>
        /// Paged version of GetList. An empty page gives an empty list, not null.
        /// </summary>
        public List<ChargeItemDictInfo> GetList(int currPage, int pageSize, string sqlFilter, string orderBy)
        {
            try
            {
                DataTable dtb = chargeItemDictObj.GetDataList(currPage, pageSize, sqlFilter, orderBy);
                return ConvertDataTableToEntityList(dtb);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "ChargeItemDict.GetList(...):" + ex.Message);
            }
        }

        /// <summary>
        /// Maps each row to a new entity. A DBNull column leaves that property at the default set
        /// by ChargeItemDictInfo. Every listed column must exist in the table, because indexing a
        /// DataRow by a missing column name throws. That means this only works with queries that
        /// return the full column set.
        /// </summary>
        private List<ChargeItemDictInfo> ConvertDataTableToEntityList(DataTable dtb)
        {
            List<ChargeItemDictInfo> list = new List<ChargeItemDictInfo>();
            ChargeItemDictInfo entity = null;
            for (int i = 0; i < dtb.Rows.Count; i++)
            {
                entity = new ChargeItemDictInfo();
                DataRow row = dtb.Rows[i];
                if (row["RID"] != DBNull.Value)
                {
                    entity.RID = Convert.ToInt32(row["RID"]);
                }
                if (row["Item_Type"] != DBNull.Value)
                {
                    entity.Item_Type = row["Item_Type"].ToString();
                }
                if (row["Item_Code"] != DBNull.Value)
                {
                    entity.Item_Code = row["Item_Code"].ToString();
                }
                if (row["Item_Name"] != DBNull.Value)
                {
                    entity.Item_Name = row["Item_Name"].ToString();
                }
                if (row["Input_Code"] != DBNull.Value)
                {
                    entity.Input_Code = row["Input_Code"].ToString();
                }
                if (row["Unit"] != DBNull.Value)
                {
                    entity.Unit = row["Unit"].ToString();
                }
                if (row["Price"] != DBNull.Value)
                {
                    entity.Price = Convert.ToDecimal(row["Price"]);
                }
                if (row["Purchase_Price"] != DBNull.Value)
                {
                    entity.Purchase_Price = Convert.ToDecimal(row["Purchase_Price"]);
                }
                if (row["Create_Date"] != DBNull.Value)
                {
                    entity.Create_Date = Convert.ToDateTime(row["Create_Date"]);
                }
                if (row["Operator_Code"] != DBNull.Value)
                {
                    entity.Operator_Code = row["Operator_Code"].ToString();
                }
                if (row["Operator_Name"] != DBNull.Value)
                {
                    entity.Operator_Name = row["Operator_Name"].ToString();
                }
                if (row["Category_Code"] != DBNull.Value)
                {
                    entity.Category_Code = row["Category_Code"].ToString();
                }
                if (row["Commision_Type"] != DBNull.Value)
                {
                    entity.Commision_Type = row["Commision_Type"].ToString();
                }
                if (row["Commision_XS"] != DBNull.Value)
                {
                    entity.Commision_XS = Convert.ToDecimal(row["Commision_XS"]);
                }
                if (row["Is_Support_SaleStrategy"] != DBNull.Value)
                {
                    entity.Is_Support_SaleStrategy = row["Is_Support_SaleStrategy"].ToString();
                }
                if (row["Is_SysDefine"] != DBNull.Value)
                {
                    entity.Is_SysDefine = row["Is_SysDefine"].ToString();
                }
                if (row["Is_Auto_StockManage"] != DBNull.Value)
                {
                    entity.Is_Auto_StockManage = row["Is_Auto_StockManage"].ToString();
                }
                if (row["Min_Level_Number"] != DBNull.Value)
                {
                    // Unlike the other decimals, these two are read through ToString and then
                    // parsed, so the text form of the database value must parse as a decimal in
                    // the current culture.
                    entity.Min_Level_Number = Convert.ToDecimal(row["Min_Level_Number"].ToString());
                }
                if (row["Max_Level_Number"] != DBNull.Value)
                {
                    entity.Max_Level_Number = Convert.ToDecimal(row["Max_Level_Number"].ToString());
                }
                if (row["Remark"] != DBNull.Value)
                {
                    entity.Remark = row["Remark"].ToString();
                }
                if (row["Member_Discount"] != DBNull.Value)
                {
                    entity.Member_Discount = Convert.ToDecimal(row["Member_Discount"]);
                }

                if (row["Status"] != DBNull.Value)
                {
                    entity.Status = row["Status"].ToString();
                }
                if (row["Item_Desc"] != DBNull.Value)
                {
                    entity.Item_Desc = row["Item_Desc"].ToString();
                }

                if (row["Stars"] != DBNull.Value)
                {
                    // Convert.ToByte throws OverflowException for values above 255 or below 0, and
                    // GetList then rethrows that as its own wrapped error.
                    entity.Stars = Convert.ToByte(row["Stars"]);
                }
                if (row["Order_Count"] != DBNull.Value)
                {
                    entity.Order_Count = Convert.ToInt32(row["Order_Count"]);
                }
                if (row["Comment_Count"] != DBNull.Value)
                {
                    entity.Comment_Count = Convert.ToInt32(row["Comment_Count"]);
                }
                if (row["Share_Count"] != DBNull.Value)
                {
                    entity.Share_Count = Convert.ToInt32(row["Share_Count"]);
                }
                if (row["Is_Support_Comment"] != DBNull.Value)
                {
                    entity.Is_Support_Comment = row["Is_Support_Comment"].ToString();
                }

                if (row["Shop_Code"] != DBNull.Value)
                {
                    entity.Shop_Code = row["Shop_Code"].ToString();
                }

                list.Add(entity);
            }
            return list;
        }

        /// <summary>
        /// Builds the next item code as text from DBUtils.GetMaxValue on the prefixed
        /// ChargeItem_Dict table's Item_Code column. The result is not reserved, so two callers can
        /// get the same code and only the later Add will fail its ExistsByCode check.
        /// </summary>
        public string GetNewItemCode()
        {
            try
            {
                // 获取绝对最大的代码
                int temp_NewItemCode = DBUtils.GetMaxValue(DBConfig.Tb_Prefix + "ChargeItem_Dict", "Item_Code", true);
                string newItemCode = temp_NewItemCode.ToString();
                // 修改当门店删掉商品后从1开始的问题
                if (newItemCode == "2")
                {
                    newItemCode = "10001";
                }

                return newItemCode;

            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "ChargeItemDict.GetNewItemCode(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 获取前X名商品或服务项目
        /// </summary>
        public DataTable GetTopXDataList(int topNumber, string sqlFilter, string orderBy)
        {
            try
            {
                // Pass-through; topNumber limits how many rows the data layer returns.
                return chargeItemDictObj.GetTopXDataList(topNumber, sqlFilter, orderBy);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "ChargeItemDict.GetTopXDataList(...):" + ex.Message);
            }
        }
        /// <summary>
        /// 获取服务项目及库存信息
        /// </summary>
        public DataTable GetDataList_With_Stock(int topNumber, string rangeLimitSQL, string localShopCode, string sqlFilter, string orderBy)
        {
            try
            {
                // Pass-through. rangeLimitSQL and localShopCode go to the data layer unchanged,
                // and their meaning is set there.
                return chargeItemDictObj.GetDataList_With_Stock(topNumber, rangeLimitSQL, localShopCode, sqlFilter, orderBy);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "ChargeItemDict.GetDataList_With_Stock(...):" + ex.Message);
            }
        }
        /// <summary>
        /// 将非全局的项目转化为全局项目
        /// </summary>
        /// <param name="oldShopCode">转化为全局项目之前的门店编码值</param>
        public bool ConvertToGlobal(string key, string oldShopCode, out string errorMsg)
        {
            errorMsg = null;
            try
            {
                // int.Parse throws FormatException for text that is not a number, and a missing
                // record gives a null entity. Both end up as the wrapped exception below, not as
                // errorMsg.
                ChargeItemDictInfo entity = this.GetEntity(int.Parse(key));

                // 增加对项目名称的插入性检查
                string Item_Name = PRINENOR.Utils.SecurityHelper.FiltrateSqlInjectionCharacters(entity.Item_Name);
                string Old_Shop_Code = (oldShopCode ?? string.Empty).Replace("'", "''");
                // The filter checks every shop except the old one, including the global one. For
                // example, with oldShopCode "A01" and name "Wash", a "Wash" row in B02 or in the
                // global dictionary blocks the move. Rows in A01, such as this item itself, do
                // not.
                DataTable dt = GetDataList("Item_Name='" + Item_Name + "' AND Shop_Code<>'" + Old_Shop_Code + "'", "RID ASC");
                if ((dt != null) && (dt.Rows.Count > 0))
                {
                    errorMsg = "系统中（即：全局字典中或其他门店的商品/服务项目字典中）已经存在名称为[" + entity.Item_Name + "]的项目！";
                    return false;
                }

                // Uses the shared GLOBAL_SHOP_CODE constant as the new shop code. The string key
                // is passed on unchanged, not the parsed number.
                return chargeItemDictObj.ConvertToGlobal(key, Enums.GlobalVariables.GLOBAL_SHOP_CODE);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "ChargeItemDict.ConvertToGlobal(...):" + ex.Message);
            }
        }
        #endregion
        #region methodEx
        #endregion
	}
}
