/*
 * Business layer for a shop's regular customers, looked up by shop code and mobile number. Storage
 * is delegated to a data-access object of the same class name. Add works as insert-or-update: it
 * escapes quotes in the address, checks ExistsByMobile, and for a number already stored updates
 * that row by mobile number, keeping the stored address when none is supplied. Update and Delete
 * pass straight through by entity or RID, queries pass filter and order strings through, and the
 * GetList methods map rows to entities; failures are rethrown prefixed with CODE_PATH.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;

using PRINENOR.Modules.ObneVel.Core.Model;
using PRINENOR.Modules.ObneVel.Core.Model.Customer;
using PRINENOR.Modules.ObneVel.Core.DataAccess;
using PRINENOR.Modules.ObneVel.Core.DataAccess.Customer;
using PRINENOR.Utils;

namespace PRINENOR.Modules.ObneVel.Core.Business.Customer
{
    /// <summary>
    /// 字典表(RegularCustomer)业务类
    /// </summary>
    public class RegularCustomer
    {
        /// <summary>
        /// Prefix for rethrown messages, followed by the class and method label and the inner
        /// message.
        /// </summary>
        private const string CODE_PATH = "Core.RegularCustomer.";

        /// <summary>
        /// Data-access object used by all methods; the constructor creates it.
        /// </summary>
        private PRINENOR.Modules.ObneVel.Core.DataAccess.Customer.RegularCustomer regularCustomerObj;
        public RegularCustomer()
        {
            this.regularCustomerObj = new PRINENOR.Modules.ObneVel.Core.DataAccess.Customer.RegularCustomer();
        }

        /// <summary>
        /// Returns the result of either UpdateByMobileNo or Insert. errorMsg is set to null and
        /// never filled, because a repeated number is not treated as an error. A null Address is
        /// allowed here and skipped by the escaping step.
        /// </summary>
        public bool Add(RegularCustomerInfo entity, out string errorMsg, params object[] args)
        {
            errorMsg = null;
            try
            {
                //规范参数
                if (entity.Address != null) { entity.Address = entity.Address.Replace("'", "‘").Replace("\"", "“"); }

                //添加前验证
                //电话号码重复,转而去执行更新操作
                if (ExistsByMobile(entity.Shop_Code, entity.MobileNo))
                {
                    //如果实体的地址为空,则取以前的地址
                    if (string.IsNullOrEmpty(entity.Address)) { entity.Address = GetEntityByMobile(entity.Shop_Code, entity.MobileNo).Address; }

                    // Keyed on Shop_Code and MobileNo. If the stored row has address "5 Elm St"
                    // and the incoming Address is empty, the line above copies "5 Elm St" in, so
                    // the update keeps it; a non-empty incoming address replaces it.
                    return UpdateByMobileNo(entity);
                }
                // Reached only for a mobile number not yet stored under this shop code.
                return regularCustomerObj.Insert(entity);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "RegularCustomer.Add(...):" + ex.Message);
            }
        }
        /// <summary>
        /// No checks are made. The row with rID is removed through the data-access layer; errorMsg
        /// is always null.
        /// </summary>
        public bool Delete(int rID, out string errorMsg, params object[] args)
        {
            errorMsg = null;
            try
            {

                return regularCustomerObj.Delete(rID);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "RegularCustomer.Delete(...):" + ex.Message);
            }
        }
        /// <summary>
        /// Writes the entity as given, with no duplicate-mobile check and no address escaping;
        /// errorMsg is always null.
        /// </summary>
        public bool Update(RegularCustomerInfo entity, string oldName, out string errorMsg, params object[] args)
        {
            errorMsg = null;
            try
            {
                return regularCustomerObj.Update(entity);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "RegularCustomer.Update(...):" + ex.Message);
            }
        }

        /// <summary>
        /// Locates the row by shop code and mobile number instead of RID; Add uses it for a number
        /// that is already stored.
        /// </summary>
        public bool UpdateByMobileNo(RegularCustomerInfo entity)
        {
            try
            {
                return regularCustomerObj.UpdateByMobileNo(entity);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "RegularCustomer.UpdateByMobileNo(...):" + ex.Message);
            }
        }

        /// <summary>
        /// The shop code is passed with the number, so the lookup is made for that shop code and
        /// number together.
        /// </summary>
        public bool ExistsByMobile(string shopCode,string mobileNo)
        {
            try
            {
                return regularCustomerObj.ExistsByMobile(shopCode,mobileNo);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "RegularCustomer.ExistsByMobile(...):" + ex.Message);
            }
        }

        /// <summary>
        /// Returns whatever the data-access layer yields for rID.
        /// </summary>
        public RegularCustomerInfo GetEntity(int rID)
        {
            try
            {
                return regularCustomerObj.GetEntity(rID);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "RegularCustomer.GetEntity(...):" + ex.Message);
            }
        }

        /// <summary>
        /// Add calls this only after ExistsByMobile returned true, and reads .Address from the
        /// result without a null check.
        /// </summary>
        public RegularCustomerInfo GetEntityByMobile(string shopCode, string mobileNo)
        {
            try
            {
                return regularCustomerObj.GetEntityByMobile(shopCode, mobileNo);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "RegularCustomer.GetEntity(...):" + ex.Message);
            }
        }

        public DataTable GetDataList(string sqlFilter, string orderBy)
        {
            try
            {
                // Unpaged list of raw rows; sqlFilter and orderBy go through unchanged.
                return regularCustomerObj.GetDataList(sqlFilter, orderBy);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "RegularCustomer.GetDataList(...):" + ex.Message);
            }
        }
        //带分页参数查询
        public DataTable GetDataList(int currPage, int pageSize, string sqlFilter, string orderBy)
        {
            try
            {
                // currPage and pageSize are passed on; their numbering is defined by the
                // data-access layer.
                return regularCustomerObj.GetDataList(currPage, pageSize, sqlFilter, orderBy);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "RegularCustomer.GetDataList(...):" + ex.Message);
            }
        }

        public int GetDataListCnt(string sqlFilter)
        {
            try
            {
                // Counts rows under the same filter string the list methods accept.
                return regularCustomerObj.GetDataListCnt(sqlFilter);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "RegularCustomer.GetDataListCnt(...):" + ex.Message);
            }
        }

        public List<RegularCustomerInfo> GetList(string sqlCondition, string orderBy)
        {

            try
            {
                // Same query as the unpaged GetDataList, converted to entities.
                DataTable dtb = regularCustomerObj.GetDataList(sqlCondition, orderBy);
                return ConvertDataTableToEntityList(dtb);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "RegularCustomer.GetList(...):" + ex.Message);
            }
        }

        //带分页参数查询
        public List<RegularCustomerInfo> GetList(int currPage, int pageSize, string sqlFilter, string orderBy)
        {
            try
            {
                // Paged query, converted to entities.
                DataTable dtb = regularCustomerObj.GetDataList(currPage, pageSize, sqlFilter, orderBy);
                return ConvertDataTableToEntityList(dtb);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "RegularCustomer.GetList(...):" + ex.Message);
            }
        }

        /// <summary>
        /// Creates one entity per row in table order; an empty table gives an empty list. Each of
        /// the six columns must exist in the table, or the DataRow indexer throws
        /// ArgumentException.
        /// </summary>
        private List<RegularCustomerInfo> ConvertDataTableToEntityList(DataTable dtb)
        {
            List<RegularCustomerInfo> lst = new List<RegularCustomerInfo>();
            RegularCustomerInfo entityObj = null;

            for (int i = 0; i < dtb.Rows.Count; i++)
            {
                entityObj = new RegularCustomerInfo();

                DataRow row = dtb.Rows[i];
                // A DBNull column leaves the matching property at its default.
                if (row["RID"] != DBNull.Value) { entityObj.RID = Convert.ToInt32(row["RID"]); }
                if (row["Shop_Code"] != DBNull.Value) { entityObj.Shop_Code = row["Shop_Code"].ToString(); }
                if (row["Shop_Name"] != DBNull.Value) { entityObj.Shop_Name = row["Shop_Name"].ToString(); }
                if (row["MobileNo"] != DBNull.Value) { entityObj.MobileNo = row["MobileNo"].ToString(); }
                if (row["Customer_Name"] != DBNull.Value) { entityObj.Customer_Name = row["Customer_Name"].ToString(); }
                if (row["Address"] != DBNull.Value) { entityObj.Address = row["Address"].ToString(); }

                lst.Add(entityObj);
            }

            return lst;
        }
    }
}
