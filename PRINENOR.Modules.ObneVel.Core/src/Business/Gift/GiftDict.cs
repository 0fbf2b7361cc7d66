/*
 * Business layer over the gift dictionary data-access object. It checks gift items before they are
 * inserted, updated, deleted or promoted to the global dictionary, and passes every other query
 * straight through. The checks build SQL filter strings for GetDataList, doubling single quotes
 * through EscapeSqlLiteral or filtering the name with SecurityHelper before the text is joined in.
 * Deleting an item, or changing its type, is refused while stock rows, donation item rows or
 * exchange item rows still use the item code, so those three lookups run before any write. Every
 * public method except the constructor catches any exception and throws a new Exception instead.
 * That message starts with CODE_PATH and the method name and carries only the inner message.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Collections.Generic;

using PRINENOR.Modules.ObneVel.Core.DataAccess;
using PRINENOR.Modules.ObneVel.Core.Config;
using PRINENOR.Utils;

using Entity=PRINENOR.Modules.ObneVel.Core.Model.Gift.GiftDictInfo;


namespace PRINENOR.Modules.ObneVel.Core.Business.Gift
{
    /// <summary>
    /// 前端项目字典的业务逻辑类文件
    /// </summary>
    public class GiftDict
    {
        /// <summary>
        /// Prefix for every rethrown message, followed by the method name and the inner message,
        /// e.g. "Core.GiftDict." + "GiftDict.Add(...):" + ex.Message.
        /// </summary>
        private const string CODE_PATH = "Core.GiftDict.";

        /// <summary>
        /// Created once per instance in the constructor and used for every read and write of the
        /// gift dictionary table; Add and ConvertToGlobal create a second business instance, which
        /// has its own data-access object, for their name checks.
        /// </summary>
        private DataAccess.Gift.GiftDict giftDictObj = null;

        /// <summary>
        /// 构造函数
        /// </summary>
        public GiftDict()
        {
            giftDictObj = new DataAccess.Gift.GiftDict();
        }

        /// <summary>
        /// 添加
        /// </summary>
        /// <returns>成功返回true;否则返回false.</returns>
        public bool Add(Entity entity, out string errorMsg, params object[] args)
        {
            // errorMsg stays null on success and when an exception is thrown; only the validation
            // paths that return false set it.
            errorMsg = null;
            try
            {
                // This passes Item_Code to ExistsByCode, so the value checked is the code, not the
                // name.
                if (ExistsByCode(entity.Item_Code))
                {
                    errorMsg = "系统中已经存在代码为[" + entity.Item_Code + "]的礼品！";
                    return false;
                }

                //****************判断名称是否已重复开始*****************
                string tempItemName = SecurityHelper.FiltrateSqlInjectionCharacters(entity.Item_Name);
                // The name query runs through a fresh business instance, so it goes through that
                // instance's own data-access object and not through giftDictObj.
                PRINENOR.Modules.ObneVel.Core.Business.Gift.GiftDict gift_Dict = new PRINENOR.Modules.ObneVel.Core.Business.Gift.GiftDict();
                // A new gift name must not clash with gifts of the same shop or of the global
                // dictionary, whose Shop_Code is "000".
                System.Data.DataTable itemNameExistTable = gift_Dict.GetDataList("Item_Name='" + tempItemName
                    + "' AND (Shop_Code='" + EscapeSqlLiteral(entity.Shop_Code)
                    + "' OR Shop_Code='" + Enums.GlobalVariables.GLOBAL_SHOP_CODE + "')", "RID ASC");
                // A null table counts the same as an empty one, so Add goes on to Insert; one
                // matching row in either the item's shop or the global dictionary is enough to
                // refuse.
                if (itemNameExistTable != null && itemNameExistTable.Rows.Count > 0)
                {
                    errorMsg = "系统中（即：全局字典中或本店字典中）已经存在名称为[" + entity.Item_Name + "]的礼品！";
                    return false;
                }
                //****************判断名称是否已重复结束*****************

                return giftDictObj.Insert(entity);
            }
            catch (Exception ex)
            {
                // Any exception, including one thrown by Insert, comes back as a plain Exception
                // that carries only its message, so callers cannot catch by the original type.
                throw new Exception(CODE_PATH + "GiftDict.Add(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 删除
        /// </summary>
        /// <returns>成功返回true;否则返回false.</returns>
        public bool Delete(int rID, out string errorMsg, params object[] args)
        {
            errorMsg = null;
            try
            {
                //**********根据主键查询(即：带删除的记录)开始**********
                Entity tempEntity = this.GetEntity(rID);
                // A null result or an RID of 0 both count as missing and end the delete with an
                // error message, not an exception.
                if (tempEntity == null || tempEntity.RID == 0)
                {
                    errorMsg = "该记录不存在或已经删除！";
                    return false;
                }

                //**********如果库存表中有该项目的交集记录时，不允许删除，开始**********
                DataTable dt_stock = new Stock().GetDataList("Item_Code='" + EscapeSqlLiteral(tempEntity.Item_Code) + "'", "Stock_ID ASC");
                if (dt_stock.Rows.Count > 0)
                {
                    errorMsg = "该项目已存在业务数据，不允许删除！";
                    return false;
                }

                //**********如果捐赠记录表中有该项目的交集记录时，不允许删除，开始**********
                DataTable dt_donate = new GiftDonate().GetDonateItemDataList(1, 1,
                    "Item_Code='" + EscapeSqlLiteral(tempEntity.Item_Code) + "'", "RID ASC");
                // Page 1 with page size 1 is enough, because a single returned row proves that at
                // least one donation item uses this code.
                if (dt_donate.Rows.Count > 0)
                {
                    errorMsg = "该项目已存在业务数据，不允许删除！";
                    return false;
                }

                //**********如果兑换记录表中有该项目的交集记录时，不允许删除，开始**********
                DataTable dt_exchange = new DataAccess.Sale.GiftExchangeItem().GetDataList(1, 1,
                    "Item_Code='" + EscapeSqlLiteral(tempEntity.Item_Code) + "'", "RID ASC");
                // This is the same one-row probe against exchange item rows; all three checks
                // share one message, so the caller cannot tell which table blocked the delete.
                if (dt_exchange.Rows.Count > 0)
                {
                    errorMsg = "该项目已存在业务数据，不允许删除！";
                    return false;
                }
                //**********如果兑换记录表中有该项目的交集记录时，不允许删除，结束**********


                return giftDictObj.Delete(rID);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "GiftDict.Delete(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 修改
        /// </summary>
        /// <returns>成功返回true;否则返回false.</returns>
        public bool Update(Entity entity, string oldName, string oldItemType,
            out string errorMsg, params object[] args)
        {
            errorMsg = null;
            try
            {
                // The name is checked only when it differs from oldName, and the check goes
                // through ExistsByName instead of the shop-scoped filter that Add builds.
                if (entity.Item_Name != oldName
                    && ExistsByName(entity.Item_Name))
                {
                    errorMsg = "系统中已经存在名称为[" + entity.Item_Name + "]的礼品！";
                    return false;
                }

                //******若修改了项目类型(即：药品、非药品)开始******
                if (entity.Item_Type != oldItemType)
                {
                    // This runs only when the item type differs from oldItemType. The three
                    // reference checks from Delete guard the change, keyed on the entity's current
                    // Item_Code.
                    DataTable dt_stock = new Stock().GetDataList("Item_Code='" + EscapeSqlLiteral(entity.Item_Code) + "'", "Stock_ID ASC");
                    if (dt_stock.Rows.Count > 0)
                    {
                        errorMsg = "该项目已存在业务数据，不允许修改项目类型！";
                        return false;
                    }
                    DataTable dt_donate = new GiftDonate().GetDonateItemDataList(1, 1,
                        "Item_Code='" + EscapeSqlLiteral(entity.Item_Code) + "'", "RID ASC");
                    if (dt_donate.Rows.Count > 0)
                    {
                        errorMsg = "该项目已存在业务数据，不允许修改项目类型！";
                        return false;
                    }

                    DataTable dt_exchange = new DataAccess.Sale.GiftExchangeItem().GetDataList(1, 1,
                        "Item_Code='" + EscapeSqlLiteral(entity.Item_Code) + "'", "RID ASC");
                    if (dt_exchange.Rows.Count > 0)
                    {
                        errorMsg = "该项目已存在业务数据，不允许修改项目类型！";
                        return false;
                    }
                }
                //******若存在业务数据关系，则不允许修改项目类型(即：药品、非药品)end******


                return giftDictObj.Update(entity);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "GiftDict.Update(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 更新状态。
        /// </summary>
        public bool UpdateStatus(string key, string value)
        {
            try
            {
                // key and value go to the data-access layer as given; nothing here checks first
                // that the record exists.
                return giftDictObj.UpdateStatus(key, value);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "GiftDict.UpdateStatus(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 检查指定的记录是否存在。
        /// </summary>
        /// <returns>如果存在返回true。否则返回false。</returns>
        public bool ExistsByCode(string itemCode)
        {
            try
            {
                return giftDictObj.ExistsByCode(itemCode);
            }
            catch (Exception ex)
            {
                // The message prefix names ChargeItemDict, not GiftDict, so search for that text
                // when tracing this error.
                throw new Exception(CODE_PATH + "ChargeItemDict.ExistsByCode(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 是否存在相同名称（item_Name）的记录
        /// </summary>
        public bool ExistsByName(string item_Name)
        {
            try
            {
                return giftDictObj.ExistsByName(item_Name);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "GiftDict.ExistsByName(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 根据ID（rID）获取记录
        /// </summary>
        public Entity GetEntity(int rID)
        {
            try
            {
                // Delete treats a null result or an entity with RID 0 as a missing record.
                return giftDictObj.GetEntity(rID);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "GiftDict.GetEntity(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 根据唯一常量（itemCode）项目编码获取记录
        /// </summary>
        public Entity GetEntityByCode(string itemCode)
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
        /// 获取（Gift_Dict表中）满足条件的记录
        /// </summary>
        public DataTable GetDataList(string sqlFilter, string orderBy)
        {
            try
            {
                // sqlFilter and orderBy are raw SQL fragments put into the query as given; the
                // callers in this class double quotes in the values before they build them.
                return giftDictObj.GetDataList(sqlFilter, orderBy);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "GiftDict.GetDataList(..\u0003):" + ex.Message);
            }
        }

        /// <summary>
        /// 获取（Gift_Dict表中）满足条件的记录
        /// </summary>
        public DataTable GetDataList(string sqlFilter, string orderBy, SqlTransaction trans)
        {
            try
            {
                // This overload reads inside the caller's transaction; GiftDonate.Add uses it to
                // read the auto stock flags while its own writes are still open.
                return giftDictObj.GetDataList(sqlFilter, orderBy, trans);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "GiftDict.GetDataList(..\u0003):" + ex.Message);
            }
        }

        /// <summary>
        /// 获取（Gift_Dict表中）满足条件的记录
        /// </summary>
        public DataTable GetDataList(int currPage, int pageSize, string sqlFilter, string orderBy)
        {
            try
            {
                // Paged form; currPage and pageSize pass to the data-access layer unchanged.
                return giftDictObj.GetDataList(currPage, pageSize, sqlFilter, orderBy);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "GiftDict.GetDataList(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 获取（Gift_Dict表中）满足条件的记录总数
        /// </summary>
        public int GetDataListCnt(string sqlFilter)
        {
            try
            {
                // Counts the rows that match the same filter syntax as GetDataList, for use
                // alongside the paged overloads.
                return giftDictObj.GetDataListCnt(sqlFilter);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "GiftDict.GetDataListCnt(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 根据查询条件，获取满足条件的记录列表
        /// </summary>
        public List<Entity> GetList(string sqlCondition, string orderBy)
        {
            try
            {
                DataTable dt = giftDictObj.GetDataList(sqlCondition, orderBy);
                // Reads the unpaged table and maps it to entities through
                // ConvertDataTableToEntityList.
                return ConvertDataTableToEntityList(dt);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "GiftDict.GetList(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 根据查询条件，获取满足条件的记录列表
        /// </summary>
        public List<Entity> GetList(int currPage, int pageSize, string sqlFilter, string orderBy)
        {
            try
            {
                DataTable dt = giftDictObj.GetDataList(currPage, pageSize, sqlFilter, orderBy);
                // Same mapping as the unpaged GetList, applied to one page of rows.
                return ConvertDataTableToEntityList(dt);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "GiftDict.GetList(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 将DataTable转换为EntityList
        /// </summary>
        private List<Entity> ConvertDataTableToEntityList(DataTable dtb)
        {
            // Builds one entity per row in table order; an empty table gives an empty list and
            // never null.
            List<Entity> list = new List<Entity>();
            Entity entity = null;
            for (int i = 0; i < dtb.Rows.Count; i++)
            {
                entity = new Entity();

                DataRow row = dtb.Rows[i];

                // Each column is copied only when it is not DBNull, so a null column leaves that
                // property at the value a new entity starts with. The DataRow indexer throws if a
                // named column is absent from the table.
                if (row["RID"] != System.DBNull.Value)
                {
                    entity.RID = Convert.ToInt32(row["RID"]);
                }
                if (row["Item_Type"] != System.DBNull.Value)
                {
                    entity.Item_Type = row["Item_Type"].ToString();
                }
                if (row["Item_Code"] != System.DBNull.Value)
                {
                    entity.Item_Code = row["Item_Code"].ToString();
                }
                if (row["Item_Name"] != System.DBNull.Value)
                {
                    entity.Item_Name = row["Item_Name"].ToString();
                }
                if (row["Input_Code"] != System.DBNull.Value)
                {
                    entity.Input_Code = row["Input_Code"].ToString();
                }
                if (row["Unit"] != System.DBNull.Value)
                {
                    entity.Unit = row["Unit"].ToString();
                }
                if (row["Purchase_Price"] != System.DBNull.Value)
                {
                    // Purchase_Price goes through Convert.ToDecimal and Cost_Points through
                    // Convert.ToInt32, so the stored values must convert to those types.
                    entity.Purchase_Price = Convert.ToDecimal(row["Purchase_Price"]);
                }

                if (row["Create_Date"] != System.DBNull.Value)
                {
                    entity.Create_Date = Convert.ToDateTime(row["Create_Date"]);
                }
                if (row["Operator_Code"] != System.DBNull.Value)
                {
                    entity.Operator_Code = row["Operator_Code"].ToString();
                }
                if (row["Operator_Name"] != System.DBNull.Value)
                {
                    entity.Operator_Name = row["Operator_Name"].ToString();
                }

                if (row["Category_Code"] != System.DBNull.Value)
                {
                    entity.Category_Code = row["Category_Code"].ToString();
                }
                if (row["Cost_Points"] != System.DBNull.Value)
                {
                    entity.Cost_Points = Convert.ToInt32(row["Cost_Points"]);
                }
                if (row["Item_Pic"] != System.DBNull.Value)
                {
                    entity.Item_Pic = row["Item_Pic"].ToString();
                }
                if (row["Is_Auto_StockManage"] != System.DBNull.Value)
                {
                    entity.Is_Auto_StockManage = row["Is_Auto_StockManage"].ToString();
                }
                if (row["Remark"] != System.DBNull.Value)
                {
                    entity.Remark = row["Remark"].ToString();
                }
                if (row["Status"] != System.DBNull.Value)
                {
                    entity.Status = row["Status"].ToString();
                }
                if (row["Item_Desc"] != System.DBNull.Value)
                {
                    entity.Item_Desc = row["Item_Desc"].ToString();
                }
                if (row["Shop_Code"] != System.DBNull.Value)
                {
                    entity.Shop_Code = row["Shop_Code"].ToString();
                }

                // Entities are added in row order, so the list keeps the orderBy of the query.
                list.Add(entity);
            }

            return list;
        }

        #region "常规操作之外的自定义的一些方法(目前均是整合了旧框架的方法)开始"

        /// <summary>
        /// 获取新ID号
        /// </summary>
        public string GetNewItemCode()
        {
            try
            {
                // GetMaxValue returns 1 when the table has no codes, so the first gift code
                // becomes "10001"; later codes follow the stored maximum.
                int newID = DBUtils.GetMaxValue(DBConfig.Tb_Prefix + "Gift_Dict", "Item_Code", true);
                // newID is the stored maximum code as computed by GetMaxValue; only the single
                // value 1 is replaced below.
                string tempItemCode = newID.ToString();
                if (tempItemCode == "1")
                {
                    tempItemCode = "10001";
                }
                return tempItemCode;
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "GiftDict.GetNewItemCode(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 获取指定记录个数的项目列表
        /// </summary>
        public DataTable GetTopXDataList(int topNumber, string sqlFilter, string orderBy)
        {
            try
            {
                // topNumber limits how many rows come back; the filter and order work as in
                // GetDataList.
                return giftDictObj.GetTopXDataList(topNumber, sqlFilter, orderBy);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "GiftDict.GetTopXDataList(...):" + ex.Message);
            }
        }

        #endregion

        /// <summary>
        /// 转换为全局字典
        /// </summary>
        /// <returns>成功返回true;否则返回false.</returns>
        public bool ConvertToGlobal(string key, string oldShopCode, out string errorMsg)
        {
            errorMsg = null;
            try
            {
                // key must be a numeric RID; int.Parse throws on anything else, and the exception
                // is rewrapped below.
                Entity entity = this.GetEntity(int.Parse(key));
                //****************判断名称是否已重复开始*****************
                string tempItemName = SecurityHelper.FiltrateSqlInjectionCharacters(entity.Item_Name);
                // The loaded entity is used only for its name. If GetEntity returns null, reading
                // Item_Name throws, and the outer catch rewraps that exception.
                PRINENOR.Modules.ObneVel.Core.Business.Gift.GiftDict gift_Dict = new PRINENOR.Modules.ObneVel.Core.Business.Gift.GiftDict();
                // Promoting to global requires the name to be unused in every other shop and in
                // the global dictionary, since all of them will see the item.
                System.Data.DataTable itemNameExistTable = gift_Dict.GetDataList("Item_Name='" + tempItemName
                    + "' AND Shop_Code<>'" + EscapeSqlLiteral(oldShopCode) + "'", "RID ASC");//因为门店表中已经不包含000了，所以不需要AND("Shop_Code"<>"000")
                // Any row in the global dictionary or in another shop with the same name blocks
                // the promotion; rows of the item's own shop, oldShopCode, are left out of the
                // check.
                if (itemNameExistTable != null && itemNameExistTable.Rows.Count > 0)
                {
                    errorMsg = "系统中（即：全局字典中或其他门店的礼品字典中）已经存在名称为[" + entity.Item_Name + "]的项目！";
                    return false;
                }
                //****************判断名称是否已重复结束*****************

                return giftDictObj.ConvertToGlobal(key, Enums.GlobalVariables.GLOBAL_SHOP_CODE);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "GiftDict.ConvertToGlobal(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 转义SQL字符串常量中的单引号
        /// </summary>
        private static string EscapeSqlLiteral(string value)
        {
            // Doubles each single quote so the value can sit inside a '...' SQL literal, e.g. a'b
            // becomes a''b. A null value stays null, and string concatenation then adds nothing
            // for it.
            return value == null ? null : value.Replace("'", "''");
        }
    }
}
