/*
 * Business layer for per-shop delivery addresses. It normalizes and validates input, then hands
 * every call to a data-access object of the same class name, held in a field that the constructor
 * creates. Add escapes quote characters, derives an upper-case pinyin input code and rejects an
 * address the shop already has. Update repeats that duplicate check only when the address text has
 * changed. Reads pass filter and order strings straight through, and the GetList methods turn the
 * returned DataTable into entity objects; lower-layer failures are rethrown as plain Exceptions
 * whose message starts with CODE_PATH and a method label.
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
    /// 字典表(CustomerAddressDict)业务类
    /// </summary>
    public class CustomerAddressDict
    {
        /// <summary>
        /// Prefix for every rethrown message. A failure in Add becomes
        /// "Core.CustomerAddressDict.CustomerAddressDict.Add(...):" followed by the inner
        /// exception's message.
        /// </summary>
        private const string CODE_PATH = "Core.CustomerAddressDict.";

        /// <summary>
        /// Data-access object used by all methods of this instance; the constructor creates it and
        /// nothing reassigns it.
        /// </summary>
        private PRINENOR.Modules.ObneVel.Core.DataAccess.Customer.CustomerAddressDict customerAddressDictObj;
        public CustomerAddressDict()
        {
            this.customerAddressDictObj = new PRINENOR.Modules.ObneVel.Core.DataAccess.Customer.CustomerAddressDict();
        }

        /// <summary>
        /// Returns false only for a duplicate address, with errorMsg set. Otherwise errorMsg stays
        /// null and the result is whatever Insert reports. A null Address throws on the escaping
        /// step and reaches the caller as the wrapped Exception.
        /// </summary>
        public bool Add(CustomerAddressDictInfo entity, out string errorMsg, params object[] args)
        {
            errorMsg = null;
            try
            {
                //规范参数
                entity.Address = entity.Address.Replace("'", "‘").Replace("\"", "“");

                //添加前验证
                entity.Input_Code = CodeChangeHelper.GetPinYinCodeUpper(entity.Address);
                // The lookup runs after escaping, so both checks see the stored form. An address
                // typed as O'Neil Rd is compared as O‘Neil Rd, and a second entry of the same text
                // is caught.
                if (Exists(entity.Shop_Code, entity.Address))
                {
                    errorMsg = "系统中已经存在送餐地址：" + entity.Address;
                    return false;
                }

                // Reached only when Exists found no row for this shop code and escaped address.
                return customerAddressDictObj.Insert(entity);
            }
            catch (Exception ex)
            {
                // Only the inner message is kept, prefixed with CODE_PATH and the method label.
                throw new Exception(CODE_PATH + "CustomerAddressDict.Add(...):" + ex.Message);
            }
        }
        /// <summary>
        /// No validation. The row with rID is handed to the data-access Delete and its boolean
        /// returned; errorMsg is always null here.
        /// </summary>
        public bool Delete(int rID, out string errorMsg, params object[] args)
        {
            errorMsg = null;
            try
            {
             
                return customerAddressDictObj.Delete(rID);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "CustomerAddressDict.Delete(...):" + ex.Message);
            }
        }
        /// <summary>
        /// oldAddress is the address before editing. The existence check runs only when the text
        /// changed, so saving a record whose address stays "12 Main St" does not report itself as a
        /// duplicate. The entity goes to Update as given, without quote escaping or Input_Code
        /// recalculation, so callers supply those values.
        /// </summary>
        public bool Update(CustomerAddressDictInfo entity, string oldAddress, out string errorMsg, params object[] args)
        {
            errorMsg = null;
            try
            {
                ////更新前验证(判断原值与现值是否不相等,如果不相等时才比较数据库中是否有重复的数据存在)
                if ((entity.Address != oldAddress) && Exists(entity.Shop_Code, entity.Address))
                {
                    errorMsg = "系统中已经存在送餐地址：" + entity.Address;
                    return false;
                }

                // Reached when the address is unchanged or no other row for the shop holds the new
                // text.
                return customerAddressDictObj.Update(entity);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "CustomerAddressDict.Update(...):" + ex.Message);
            }
        }
        /// <summary>
        /// Result comes from the data-access Exists for this shop code and address text. Add and
        /// Update call it with the text they are about to store.
        /// </summary>
        public bool Exists(string shopCode, string address)
        {
            try
            {
                return customerAddressDictObj.Exists(shopCode, address);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "CustomerAddressDict.ExistsByName(...):" + ex.Message);
            }
        }

        /// <summary>
        /// Returns whatever the data-access layer yields for rID; what happens when no row matches
        /// is decided there.
        /// </summary>
        public CustomerAddressDictInfo GetEntity(int rID)
        {
            try
            {
                return customerAddressDictObj.GetEntity(rID);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "CustomerAddressDict.GetEntity(...):" + ex.Message);
            }
        }

        //前topNum笔的数据集
        public DataTable GetTopXDataList(int topNum, string sqlFilter, string orderBy)
        {
            try
            {
                // topNum limits the number of rows; sqlFilter and orderBy are passed on unchanged
                // as text.
                return customerAddressDictObj.GetTopXDataList(topNum, sqlFilter, orderBy);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "ShopDict.GetTopXDataList(...):" + ex.Message);
            }
        }

        public DataTable GetDataList(string sqlFilter, string orderBy)
        {
            try
            {
                // Unpaged form: all rows matching sqlFilter, ordered by orderBy.
                return customerAddressDictObj.GetDataList(sqlFilter, orderBy);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "CustomerAddressDict.GetDataList(...):" + ex.Message);
            }
        }
        //带分页参数查询
        public DataTable GetDataList(int currPage, int pageSize, string sqlFilter, string orderBy)
        {
            try
            {
                // currPage and pageSize are handed on untouched; page numbering is set by the
                // data-access layer.
                return customerAddressDictObj.GetDataList(currPage, pageSize, sqlFilter, orderBy);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "CustomerAddressDict.GetDataList(...):" + ex.Message);
            }
        }

        public int GetDataListCnt(string sqlFilter)
        {
            try
            {
                // Counts rows matching sqlFilter, the same filter string the list methods take.
                return customerAddressDictObj.GetDataListCnt(sqlFilter);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "CustomerAddressDict.GetDataListCnt(...):" + ex.Message);
            }
        }

        public List<CustomerAddressDictInfo> GetList(string sqlCondition, string orderBy)
        {

            try
            {
                // Same query as the unpaged GetDataList; only the conversion to entities is added.
                DataTable dtb = customerAddressDictObj.GetDataList(sqlCondition, orderBy);
                return ConvertDataTableToEntityList(dtb);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "CustomerAddressDict.GetList(...):" + ex.Message);
            }
        }

        //带分页参数查询
        public List<CustomerAddressDictInfo> GetList(int currPage, int pageSize, string sqlFilter, string orderBy)
        {
            try
            {
                // Paged query as in the paged GetDataList, then converted to entities.
                DataTable dtb = customerAddressDictObj.GetDataList(currPage, pageSize, sqlFilter, orderBy);
                return ConvertDataTableToEntityList(dtb);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "CustomerAddressDict.GetList(...):" + ex.Message);
            }
        }

        /// <summary>
        /// Builds one new entity per row, in table order, so an empty table gives an empty list.
        /// Exceptions thrown here reach callers wrapped by GetList's catch.
        /// </summary>
        private List<CustomerAddressDictInfo> ConvertDataTableToEntityList(DataTable dtb)
        {
            List<CustomerAddressDictInfo> lst = new List<CustomerAddressDictInfo>();
            CustomerAddressDictInfo entityObj = null;

            for (int i = 0; i < dtb.Rows.Count; i++)
            {
                entityObj = new CustomerAddressDictInfo();

                DataRow row = dtb.Rows[i];
                // A DBNull column leaves that property at its default. Each of the five columns
                // must exist in the table, or the DataRow indexer throws ArgumentException.
                if (row["RID"] != DBNull.Value) { entityObj.RID = Convert.ToInt32(row["RID"]); }
                if (row["Shop_Code"] != DBNull.Value) { entityObj.Shop_Code = row["Shop_Code"].ToString(); }
                if (row["Shop_Name"] != DBNull.Value) { entityObj.Shop_Name = row["Shop_Name"].ToString(); }
                if (row["Address"] != DBNull.Value) { entityObj.Address = row["Address"].ToString(); }
                if (row["Input_Code"] != DBNull.Value) { entityObj.Input_Code = row["Input_Code"].ToString(); }

                lst.Add(entityObj);
            }

            return lst;
        }
    }
}
