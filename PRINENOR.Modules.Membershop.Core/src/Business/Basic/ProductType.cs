/*
 * Business layer for product types and the specs that belong to each type, linked by the spec's
 * ProductType_ID. It holds a DataAccess.Basic.ProductType and a ProductTypeSpec, both made in the
 * constructor, and routes type calls to the first and spec calls to the second. New type and spec
 * IDs come from DBUtils.GetMaxValue and also set the starting Order_Index. Type names must be
 * unique among all types, while spec names only need to be unique within one type. Delete removes
 * the type first and its specs after it. GetEntity fills a type's Specs list from the spec table.
 */
using System;
using System.Data;
using System.Collections.Generic;

using PRINENOR.BizComponents.SystemBasic.Entities.Models;
using PRINENOR.Modules.Membershop.Core.Config;
using PRINENOR.Modules.Membershop.Core.DataAccess;
using PRINENOR.Modules.Membershop.Core.DataAccess.Basic;


namespace PRINENOR.Modules.Membershop.Core.Business.Basic
{
    /// <summary>
    /// 商品类型业务逻辑类
    /// </summary>
    public class ProductType
    {
        /// <summary>
        /// Prefix for wrapped exception messages, such as "Core.ProductType.Delete(...):" followed
        /// by the original message.
        /// </summary>
        private const string CODE_PATH = "Core.ProductType.";

        /// <summary>
        /// Data access for the product type rows themselves.
        /// </summary>
        private DataAccess.Basic.ProductType productTypeObj;
        /// <summary>
        /// Data access for the spec rows, which are selected by ProductType_ID wherever the specs
        /// of one type are needed.
        /// </summary>
        private ProductTypeSpec productTypeSpecObj;

        #region 构造函数

        /// <summary>
        /// 默认构造函数
        /// </summary>
        public ProductType()
        {
            this.productTypeObj = new DataAccess.Basic.ProductType();
            this.productTypeSpecObj = new ProductTypeSpec();
        }

        #endregion



        #region 类型/规格管理

        /// <summary>
        /// 添加类型
        /// </summary>
        public bool Add(ProductTypeInfo entity, out int typeID, out string errorMsg, params object[] args)
        {
            typeID = 0;
            errorMsg = null;
            try
            {
                // Type names are unique across all product types.
                if (this.ExistsByName(entity.Type_Name) == true)
                {
                    errorMsg = "系统中已经存在名称为[" + entity.Type_Name + "]的商品类型！";
                    return false;
                }

                // The ID is whatever DBUtils.GetMaxValue returns for Type_ID, and Order_Index
                // starts equal to it; for example, a new type with ID 7 also gets order 7.
                entity.Type_ID = DBUtils.GetMaxValue(DBConfig.Tb_Prefix + "ProductTypes", "Type_ID", true);
                entity.Order_Index = entity.Type_ID;
                // typeID is set before Insert, so the caller sees the ID even when Insert returns
                // false.
                typeID = entity.Type_ID;

                if (this.productTypeObj.Insert(entity) == true)
                {
                    return true;
                }
                return false;

            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "ProductType.Add(...):" + ex.Message);
            }

        }

        /// <summary>
        /// 添加规格
        /// </summary>
        public bool AddSpec(ProductTypeSpecInfo entity, out string errorMsg, params object[] args)
        {
            errorMsg = null;
            try
            {
                // Spec names only need to be unique within one product type. The lookup takes
                // ProductType_ID, so "Color" can exist under two different types.
                if (this.productTypeSpecObj.ExistsByName(entity.ProductType_ID, entity.Spec_Name) == true)
                {
                    errorMsg = "系统中已经存在名称为[" + entity.Spec_Name + "]的规格！";
                    return false;
                }

                // Spec_ID comes from DBUtils.GetMaxValue on the spec table, and Order_Index copies
                // it, as it does for types.
                entity.Spec_ID = DBUtils.GetMaxValue(DBConfig.Tb_Prefix + "ProductType_Specs", "Spec_ID", true);
                entity.Order_Index = entity.Spec_ID;

                if (this.productTypeSpecObj.Insert(entity) == true)
                {
                    return true;
                }
                return false;

            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "ProductType.AddSpec(...):" + ex.Message);
            }

        }

        /// <summary>
        /// 删除类型及其规格
        /// </summary>       
        public bool Delete(int type_ID, out string errorMsg, params object[] args)
        {
            errorMsg = null;
            try
            {
                // result reflects only whether the type row was deleted; the spec deletions below
                // do not change it.
                bool result = true;

                //先删除类型
                if (this.productTypeObj.Delete(type_ID) == true)
                {
                    result = true;
                }
                else
                {
                    result = false;
                }

                //如果成功，再删除规格
                if (result == true)
                {
                    // Specs are found by ProductType_ID and removed one at a time, and only after
                    // the type delete succeeded. When the type delete fails, its specs stay.
                    DataTable dataTableSpecs = this.productTypeSpecObj.GetDataList("ProductType_ID=" + type_ID.ToString(), "Spec_ID ASC");
                    if (dataTableSpecs != null && dataTableSpecs.Rows.Count > 0)
                    {
                        foreach (DataRow specRow in dataTableSpecs.Rows)
                        {
                            int specID = Convert.ToInt32(specRow["Spec_ID"]);
                            this.productTypeSpecObj.Delete(specID);
                        }
                    }
                }

                return result;
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "Delete(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 删除规格
        /// </summary>
        public bool DeleteSpec(int specID, out string errorMsg, params object[] args)
        {
            errorMsg = null;
            try
            {
                // Removes a single spec by ID and leaves its owning type untouched.
                return this.productTypeSpecObj.Delete(specID);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "DeleteSpec(...):" + ex.Message);
            }
        }


        /// <summary>
        /// 修改类型
        /// </summary>       
        public bool Update(ProductTypeInfo entity, string oldName, out string errorMsg, params object[] args)
        {
            errorMsg = null;
            try
            {
                // The name is only checked when it changed, so a type can be saved under its own
                // name.
                if (entity.Type_Name != oldName && this.ExistsByName(entity.Type_Name) == true)
                {
                    errorMsg = "系统中已经存在名称为[" + entity.Type_Name + "]的商品类型！";
                    return false;
                }
                return this.productTypeObj.Update(entity);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "Update(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 修改规格
        /// </summary>       
        public bool UpdateSpec(ProductTypeSpecInfo entity, string oldName, out string errorMsg, params object[] args)
        {
            errorMsg = null;
            try
            {
                // Follows the same rule as AddSpec, limited to the spec's ProductType_ID, and
                // applies only when the name changed.
                if (entity.Spec_Name != oldName && this.productTypeSpecObj.ExistsByName(entity.ProductType_ID, entity.Spec_Name) == true)
                {
                    errorMsg = "系统中已经存在名称为[" + entity.Spec_Name + "]的规格！";
                    return false;
                }
                return this.productTypeSpecObj.Update(entity);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "UpdateSpec(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 判断是否存在
        /// </summary>       
        public bool ExistsByID(int type_ID)
        {
            try
            {
                return this.productTypeObj.ExistsByID(type_ID);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "ExistsByID(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 判断是否存在
        /// </summary>       
        public bool ExistsByName(string type_Name)
        {
            try
            {
                return this.productTypeObj.ExistsByName(type_Name);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "ExistsByName(...):" + ex.Message);
            }
        }

        public ProductTypeInfo GetEntity(int type_ID, bool loadSpecs)
        {
            try
            {
                // Loads the type row first. Its specs are then read by ProductType_ID in
                // Order_Index order and converted one by one.
                ProductTypeInfo entity = this.productTypeObj.GetEntity(type_ID);

                DataTable dtbSpec = this.productTypeSpecObj.GetDataList("ProductType_ID=" + type_ID.ToString(), "Order_Index ASC");
                // Specs is only assigned when at least one spec row exists. With no specs, the
                // entity keeps whatever Specs value the data layer gave it.
                if (dtbSpec != null && dtbSpec.Rows.Count > 0)
                {
                    List<ProductTypeSpecInfo> SpecList = new List<ProductTypeSpecInfo>();
                    ProductTypeSpecInfo specInfo = null;
                    foreach (DataRow drSpec in dtbSpec.Rows)
                    {
                        specInfo = this.productTypeSpecObj.ConvertDataRowToEntity(drSpec);
                        SpecList.Add(specInfo);
                    }
                    entity.Specs = SpecList;
                }
                return entity;
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "GetEntity(...):" + ex.Message);
            }
        }

        public ProductTypeSpecInfo GetSpecEntity(int spec_ID)
        {
            try
            {
                return this.productTypeSpecObj.GetEntity(spec_ID);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "GetSpecEntity(...):" + ex.Message);
            }
        }

        /// <summary>
        /// Queries the type table; the filter and order text go to the data layer as given.
        /// </summary>
        public DataTable GetDataList(string sqlFilter, string orderBy)
        {
            try
            {
                return this.productTypeObj.GetDataList(sqlFilter, orderBy);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "GetDataList(...):" + ex.Message);
            }
        }

        public DataTable GetDataList(int currPage, int pageSize, string sqlFilter, string orderBy)
        {
            try
            {
                return this.productTypeObj.GetDataList(currPage, pageSize, sqlFilter, orderBy);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "GetDataList(...):" + ex.Message);
            }
        }

        public int GetDataListCnt(string sqlFilter)
        {
            try
            {
                return this.productTypeObj.GetDataListCnt(sqlFilter);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "GetDataListCnt(...):" + ex.Message);
            }
        }

        public List<ProductTypeInfo> GetList(string sqlFilter, string orderBy)
        {
            try
            {
                DataTable dtbRet = this.productTypeObj.GetDataList(sqlFilter, orderBy);
                return ConvertDataTableToEntityList(dtbRet);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "GetList(...):" + ex.Message);
            }
        }

        public List<ProductTypeInfo> GetList(int currPage, int pageSize, string sqlFilter, string orderBy)
        {
            try
            {
                DataTable dtbRet = this.productTypeObj.GetDataList(currPage, pageSize, sqlFilter, orderBy);
                return ConvertDataTableToEntityList(dtbRet);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "GetList(...):" + ex.Message);
            }
        }


        public DataTable GetTopXDataList(int topNum, string sqlFilter, string orderBy)
        {
            try
            {
                return this.productTypeObj.GetTopXDataList(topNum, sqlFilter, orderBy);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "GetTopXDataList(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 将Datatable转换为Model list
        /// </summary>
        private List<ProductTypeInfo> ConvertDataTableToEntityList(DataTable dtb)
        {
            try
            {
                List<ProductTypeInfo> List = new List<ProductTypeInfo>();
                ProductTypeInfo entity = null;
                // Rows are converted in table order. An empty table gives an empty list, and a
                // null table throws on Rows, which the catch rewraps.
                for (Int32 i = 0; i < dtb.Rows.Count; i++)
                {
                    entity = new ProductTypeInfo();
                    DataRow dr = dtb.Rows[i];
                    entity = this.productTypeObj.ConvertDataRowToEntity(dr);
                    List.Add(entity);
                }
                return List;
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "ConvertDataTableToEntityList(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 将一条记录转换为实体
        /// </summary>
        public ProductTypeInfo ConvertDataRowToEntity(DataRow row)
        {
            try
            {
                return this.productTypeObj.ConvertDataRowToEntity(row);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "ConvertDataRowToEntity(...):" + ex.Message);
            }
        }




        /// <summary>
        /// Spec-table counterpart of GetDataList. A filter such as "ProductType_ID=3" lists the
        /// specs of type 3, the same filter Delete and GetEntity build.
        /// </summary>
        public DataTable GetSpecDataList(string sqlFilter, string orderBy)
        {
            try
            {
                return this.productTypeSpecObj.GetDataList(sqlFilter, orderBy);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "GetSpecDataList(...):" + ex.Message);
            }
        }

        public DataTable GetSpecDataList(int currPage, int pageSize, string sqlFilter, string orderBy)
        {
            try
            {
                return this.productTypeSpecObj.GetDataList(currPage, pageSize, sqlFilter, orderBy);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "GetSpecDataList(...):" + ex.Message);
            }
        }

        /// <summary>
        /// Counts spec rows matching a filter written as SQL text, for example all specs of one
        /// ProductType_ID.
        /// </summary>
        public int GetSpecDataListCnt(string sqlFilter)
        {
            try
            {
                return this.productTypeSpecObj.GetDataListCnt(sqlFilter);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "GetSpecDataListCnt(...):" + ex.Message);
            }
        }
        #endregion





    }

}
