/*
 * Manages product types and their dependent rows: brand links, attributes (UsageMode 1) and
 * specifications (UsageMode 2), and their values. Three static TableGateway instances handle the
 * type, attribute and value tables, while brand links are written with plain SQL against a
 * prefixed table name. Writes that touch several tables run in a ReadCommitted TransactionWrapper
 * that is rolled back on any exception. Name checks are done before each write, and failures come
 * back as false plus a message in errorInfo. Lookups signal "not found" by returning an entity
 * whose ID is 0 rather than null.
 */
using System;
using System.Collections.Generic;
using System.Data;
using PRINENOR.Utils;
using PRINENOR.Modules.Shop.Core.Config;
using PRINENOR.Modules.Shop.Core.DataAccess;
using PRINENOR.Modules.Shop.Core.Models.Commodity;

namespace PRINENOR.Modules.Shop.Core.Business.Commodity
{
    /// <summary>
    /// 商品类型：类型、关联品牌，及其属性（UsageMode 1）与规格（UsageMode 2）和它们的值
    /// </summary>
    public partial class ProductType
    {
        /// <summary>
        /// Each gateway is bound to one table and its key column and is shared by all ProductType
        /// instances.
        /// </summary>
        private static readonly TableGateway<ProductTypeInfo> types = new TableGateway<ProductTypeInfo>("Shop_ProductTypes", "Type_ID");
        private static readonly TableGateway<AttributeInfo> attributes = new TableGateway<AttributeInfo>("Shop_ProductType_Attributes", "Attribute_ID");
        private static readonly TableGateway<AttributeValueInfo> attributeValues = new TableGateway<AttributeValueInfo>("Shop_ProductType_AttributeValues", "Value_ID");

        /// <summary>
        /// The name is built on each access from DBConfig.Tb_Prefix, because the brand table is
        /// reached through SQLHelper and not through a gateway.
        /// </summary>
        private static string BrandTable { get { return DBConfig.Tb_Prefix + "Shop_ProductType_Brands"; } }

        #region 类型
        /// <summary>
        /// 添加类型（名称不能重复）
        /// </summary>
        /// <param name="errorInfo">失败原因</param>
        public bool Add(ProductTypeInfo info, List<string> brandIDs, out int typeID, out string errorInfo)
        {
            // Both out values are set first so that every early return leaves them defined.
            typeID = 0;
            errorInfo = null;
            if (string.IsNullOrEmpty(info.Type_Name))
            {
                errorInfo = "类型名称不能为空！";
                return false;
            }
            // The name check runs before the transaction opens, so it decides only on rows that
            // are committed at that moment.
            if (types.Exists("Type_Name=@Name", TableGateway<ProductTypeInfo>.MakeParam("@Name", info.Type_Name)))
            {
                errorInfo = "类型名称“" + info.Type_Name + "”已经存在！";
                return false;
            }
            using (TransactionWrapper trans = new TransactionWrapper(DBConfig.ConnectionString, IsolationLevel.ReadCommitted))
            {
                try
                {
                    trans.BeginTrans();
                    // The new ID is written both to info and to typeID so that SaveBrands links
                    // the brands to the row just inserted.
                    typeID = info.Type_ID = types.Insert(info, trans.Transaction);
                    SaveBrands(typeID, brandIDs, trans);
                    // Complete is reached only after the brand links are written; if any brand
                    // insert throws, the catch rolls back the type row as well.
                    trans.Complete();
                    return true;
                }
                catch (Exception e)
                {
                    trans.Rollback();
                    errorInfo = "添加类型失败：" + e.Message;
                    return false;
                }
            }
        }

        /// <summary>
        /// 修改类型（改名时新名称不能与其它类型重复）
        /// </summary>
        public bool Update(ProductTypeInfo info, List<string> brandIDs, string oldTypeName, out string errorInfo)
        {
            errorInfo = null;
            if (string.IsNullOrEmpty(info.Type_Name))
            {
                errorInfo = "类型名称不能为空！";
                return false;
            }
            // The duplicate check is skipped when the name is unchanged and otherwise excludes
            // this type's own ID; for example, renaming "Shoes" to "Boots" fails only if some
            // other type is already called "Boots".
            if (info.Type_Name != oldTypeName && types.Exists("Type_Name=@Name AND Type_ID<>@ID",
                TableGateway<ProductTypeInfo>.MakeParam("@Name", info.Type_Name), TableGateway<ProductTypeInfo>.MakeParam("@ID", info.Type_ID)))
            {
                errorInfo = "类型名称“" + info.Type_Name + "”已经存在！";
                return false;
            }
            using (TransactionWrapper trans = new TransactionWrapper(DBConfig.ConnectionString, IsolationLevel.ReadCommitted))
            {
                try
                {
                    trans.BeginTrans();
                    // A false result means that no row matched the ID, so the transaction is
                    // rolled back before the brands are touched.
                    if (!types.Update(info, trans.Transaction))
                    {
                        trans.Rollback();
                        errorInfo = "类型不存在或已经删除！";
                        return false;
                    }
                    SaveBrands(info.Type_ID, brandIDs, trans);
                    trans.Complete();
                    return true;
                }
                catch (Exception e)
                {
                    trans.Rollback();
                    errorInfo = "修改类型失败：" + e.Message;
                    return false;
                }
            }
        }

        /// <summary>
        /// Brand links are replaced as a whole: every link for the type is deleted, then each ID in
        /// the list is inserted. A null list only clears the links, which Delete relies on. A
        /// non-numeric ID makes int.Parse throw inside the caller's transaction, so the caller
        /// rolls everything back.
        /// </summary>
        private static void SaveBrands(int typeID, List<string> brandIDs, TransactionWrapper trans)
        {
            SQLHelper.ExecuteNonQuery(trans.Transaction, CommandType.Text, "DELETE FROM " + BrandTable + " WHERE Type_ID=@Type_ID",
                SQLHelper.MakeInParam("@Type_ID", SqlDbType.Int, typeID));
            if (brandIDs == null) return;
            foreach (string id in brandIDs)
                SQLHelper.ExecuteNonQuery(trans.Transaction, CommandType.Text, "INSERT INTO " + BrandTable + "(Type_ID,Brand_ID) VALUES(@Type_ID,@Brand_ID)",
                    SQLHelper.MakeInParam("@Type_ID", SqlDbType.Int, typeID), SQLHelper.MakeInParam("@Brand_ID", SqlDbType.Int, int.Parse(id)));
        }

        /// <summary>
        /// 删除类型；已有商品或分类使用该类型时不能删除
        /// </summary>
        public bool Delete(int typeID, ref string errorInfo)
        {
            // The type is kept if any product or any category still uses it; either count being
            // non-zero blocks the delete.
            if (new Product().GetDataListCnt("ProductType_ID=" + typeID) > 0
                || new ProductCategory().GetList("ProductType_ID=" + typeID, "").Count > 0)
            {
                errorInfo = "该类型已被商品或分类使用，不能删除！";
                return false;
            }
            using (TransactionWrapper trans = new TransactionWrapper(DBConfig.ConnectionString, IsolationLevel.ReadCommitted))
            {
                try
                {
                    trans.BeginTrans();
                    SaveBrands(typeID, null, trans);
                    // Rows are removed from the bottom up: values of each attribute first, then
                    // the attributes, then the type, so that no child row points at a deleted
                    // parent.
                    foreach (AttributeInfo a in attributes.GetList("ProductType_ID=" + typeID, ""))
                        attributeValues.DeleteWhere("Attribute_ID=@ID", trans.Transaction, TableGateway<AttributeValueInfo>.MakeParam("@ID", a.Attribute_ID));
                    attributes.DeleteWhere("ProductType_ID=@ID", trans.Transaction, TableGateway<AttributeInfo>.MakeParam("@ID", typeID));
                    // The type row is deleted last; if it is not found, the rollback also restores
                    // the brand and attribute rows deleted above.
                    bool ok = types.Delete(typeID, trans.Transaction);
                    if (!ok)
                    {
                        trans.Rollback();
                        errorInfo = "类型不存在或已经删除！";
                        return false;
                    }
                    trans.Complete();
                    return true;
                }
                catch (Exception e)
                {
                    trans.Rollback();
                    errorInfo = "删除类型失败：" + e.Message;
                    return false;
                }
            }
        }

        /// <summary>
        /// The plain lookup leaves out attributes and specifications but still loads the brand IDs.
        /// </summary>
        public ProductTypeInfo GetEntity(int typeID)
        {
            return GetEntity(typeID, false);
        }

        /// <summary>
        /// 取类型及其关联品牌；loadAttributes 时带出属性、规格及其值
        /// </summary>
        public ProductTypeInfo GetEntity(int typeID, bool loadAttributes)
        {
            ProductTypeInfo info = types.GetEntity(typeID);
            // A Type_ID of 0 means the gateway found no row; that empty entity is returned without
            // running the brand query.
            if (info.Type_ID == 0) return info;
            // The brand IDs are added in ascending order because of the ORDER BY.
            foreach (DataRow dr in SQLHelper.ExecuteDataset(DBConfig.ConnectionString, CommandType.Text,
                "SELECT Brand_ID FROM " + BrandTable + " WHERE Type_ID=@Type_ID ORDER BY Brand_ID",
                SQLHelper.MakeInParam("@Type_ID", SqlDbType.Int, typeID)).Tables[0].Rows)
                info.BrandIDs.Add(Convert.ToInt32(dr["Brand_ID"]));
            // Each attribute is reloaded with its values through GetAttributeEntity, which costs
            // one extra query per attribute, in Order_Index then Attribute_ID order.
            if (loadAttributes)
                foreach (AttributeInfo a in attributes.GetList("ProductType_ID=@ID", "Order_Index ASC, Attribute_ID ASC", TableGateway<AttributeInfo>.MakeParam("@ID", typeID)))
                    info.Attributes.Add(GetAttributeEntity(a.Attribute_ID, true));
            return info;
        }

        public DataTable GetDataList(int currPage, int pageSize, string sqlFilter, string orderBy)
        {
            return types.GetDataList(currPage, pageSize, sqlFilter, orderBy);
        }

        public int GetDataListCnt(string sqlFilter)
        {
            return types.GetDataListCnt(sqlFilter);
        }
        #endregion

        #region 属性与规格
        /// <summary>
        /// 添加属性（规格）及其值；同一类型下名称不能重复
        /// </summary>
        public bool AddAttribute(AttributeInfo info, ref string errorInfo)
        {
            // An attribute name is unique per type and UsageMode, so the same name can exist once
            // as an attribute and once as a specification.
            if (string.IsNullOrEmpty(info.Attribute_Name))
            {
                errorInfo = "名称不能为空！";
                return false;
            }
            if (types.GetEntity(info.ProductType_ID).Type_ID == 0)
            {
                errorInfo = "商品类型不存在或已经删除！";
                return false;
            }
            if (attributes.Exists("ProductType_ID=@Type AND Attribute_Name=@Name AND UsageMode=@Mode",
                TableGateway<AttributeInfo>.MakeParam("@Type", info.ProductType_ID), TableGateway<AttributeInfo>.MakeParam("@Name", info.Attribute_Name),
                TableGateway<AttributeInfo>.MakeParam("@Mode", info.UsageMode)))
            {
                errorInfo = "“" + info.Attribute_Name + "”已经存在！";
                return false;
            }
            using (TransactionWrapper trans = new TransactionWrapper(DBConfig.ConnectionString, IsolationLevel.ReadCommitted))
            {
                try
                {
                    trans.BeginTrans();
                    info.Attribute_ID = attributes.Insert(info, trans.Transaction);
                    // Values are numbered by their position in info.Values, so ["Red","Green"] are
                    // given Order_Index 0 and 1. The values are not checked for duplicates here.
                    int index = 0;
                    foreach (AttributeValueInfo v in info.Values)
                    {
                        v.Attribute_ID = info.Attribute_ID;
                        v.Order_Index = index++;
                        v.Value_ID = attributeValues.Insert(v, trans.Transaction);
                    }
                    trans.Complete();
                    return true;
                }
                catch (Exception e)
                {
                    trans.Rollback();
                    errorInfo = "保存失败：" + e.Message;
                    return false;
                }
            }
        }

        /// <summary>
        /// 修改属性（规格）的名称与取值方式
        /// </summary>
        public bool UpdateAttribute(AttributeInfo info, ref string errorInfo)
        {
            if (string.IsNullOrEmpty(info.Attribute_Name))
            {
                errorInfo = "名称不能为空！";
                return false;
            }
            // Like AddAttribute, this excludes the attribute's own ID, so saving it without
            // renaming does not count as a clash with itself.
            if (attributes.Exists("ProductType_ID=@Type AND Attribute_Name=@Name AND UsageMode=@Mode AND Attribute_ID<>@ID",
                TableGateway<AttributeInfo>.MakeParam("@Type", info.ProductType_ID), TableGateway<AttributeInfo>.MakeParam("@Name", info.Attribute_Name),
                TableGateway<AttributeInfo>.MakeParam("@Mode", info.UsageMode), TableGateway<AttributeInfo>.MakeParam("@ID", info.Attribute_ID)))
            {
                errorInfo = "“" + info.Attribute_Name + "”已经存在！";
                return false;
            }
            if (!attributes.Update(info))
            {
                errorInfo = "不存在或已经删除！";
                return false;
            }
            return true;
        }

        /// <summary>
        /// 删除属性（规格）及其值
        /// </summary>
        public bool DeleteAttribute(int attributeID, out string errorInfo)
        {
            errorInfo = null;
            // The values are deleted before the attribute row, outside any transaction; a false
            // from Delete is reported as "missing".
            attributeValues.DeleteWhere("Attribute_ID=@ID", null, TableGateway<AttributeValueInfo>.MakeParam("@ID", attributeID));
            if (!attributes.Delete(attributeID))
            {
                errorInfo = "不存在或已经删除！";
                return false;
            }
            return true;
        }

        /// <summary>
        /// 取属性（规格）；没有时返回空对象（Attribute_ID为0）；loadValues 时带出其值
        /// </summary>
        public AttributeInfo GetAttributeEntity(int attributeID, bool loadValues)
        {
            // A missing attribute comes back as an entity with Attribute_ID 0, and values are
            // loaded only when the attribute was found.
            AttributeInfo info = attributes.GetEntity(attributeID);
            if (loadValues && info.Attribute_ID != 0)
                info.Values = attributeValues.GetList("Attribute_ID=@ID", "Order_Index ASC, Value_ID ASC", TableGateway<AttributeValueInfo>.MakeParam("@ID", attributeID));
            return info;
        }

        /// <summary>
        /// 类型下的属性（规格）列表
        /// </summary>
        public DataTable GetAttributeList(int typeID, string sqlFilter, string orderBy)
        {
            // The filter is always limited to the given type, and sqlFilter is appended with AND
            // only when it is not empty.
            return attributes.GetDataList("ProductType_ID=" + typeID + (string.IsNullOrEmpty(sqlFilter) ? "" : " AND " + sqlFilter), orderBy);
        }

        /// <summary>
        /// 添加属性（规格）值；同一属性下不能重复
        /// </summary>
        public bool AddAttributeValue(AttributeValueInfo info, ref string errorInfo)
        {
            if (string.IsNullOrEmpty(info.Value_Text))
            {
                errorInfo = "值不能为空！";
                return false;
            }
            // Checking the parent first keeps a value from being attached to an attribute ID that
            // no longer exists.
            if (attributes.GetEntity(info.Attribute_ID).Attribute_ID == 0)
            {
                errorInfo = "属性（规格）不存在或已经删除！";
                return false;
            }
            if (attributeValues.Exists("Attribute_ID=@ID AND Value_Text=@Text",
                TableGateway<AttributeValueInfo>.MakeParam("@ID", info.Attribute_ID), TableGateway<AttributeValueInfo>.MakeParam("@Text", info.Value_Text)))
            {
                errorInfo = "值“" + info.Value_Text + "”已经存在！";
                return false;
            }
            // The new value is appended at the end by taking the current count as its index; with
            // three values at 0 to 2 it gets 3. After deletions two values can share an index, and
            // then the Value_ID tiebreak in GetAttributeEntity orders them.
            info.Order_Index = attributeValues.GetDataListCnt("Attribute_ID=@ID", TableGateway<AttributeValueInfo>.MakeParam("@ID", info.Attribute_ID));
            info.Value_ID = attributeValues.Insert(info);
            // Success is judged by the generated key being positive.
            return info.Value_ID > 0;
        }

        public bool DeleteAttributeValue(int valueID, ref string errorInfo)
        {
            if (!attributeValues.Delete(valueID))
            {
                errorInfo = "值不存在或已经删除！";
                return false;
            }
            return true;
        }

        public DataTable GetAttributeValueDataList(string sqlFilter, string orderBy)
        {
            return attributeValues.GetDataList(sqlFilter, orderBy);
        }

        public DataTable GetAttributeValueDataList(int attributeID, string sqlFilter, string orderBy)
        {
            // Scopes the query to one attribute and appends sqlFilter with AND only when it is not
            // empty.
            return attributeValues.GetDataList("Attribute_ID=" + attributeID + (string.IsNullOrEmpty(sqlFilter) ? "" : " AND " + sqlFilter), orderBy);
        }
        #endregion
    }
}
