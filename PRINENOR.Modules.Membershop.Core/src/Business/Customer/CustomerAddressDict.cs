/*
 * Maintains a per-shop list of delivery addresses, forwarding storage and queries to a data-access
 * CustomerAddressDict object that each instance creates. Add rewrites quote characters in the
 * address, derives Input_Code from the result and refuses an address already stored for the same
 * shop. Update repeats the duplicate check only when the address text has changed. A refused
 * duplicate comes back as false with errorMsg set, while any exception is rethrown as a new
 * Exception carrying CODE_PATH, a method label and the original message.
 */
using System;
using System.Data;
using PRINENOR.Modules.Membershop.Core.Models.Customer;
using PRINENOR.Modules.Membershop.Core.DataAccess.Customer;
using PRINENOR.Utils;

namespace PRINENOR.Modules.Membershop.Core.Business.Customer
{
    public class CustomerAddressDict
    {
        /// <summary>
        /// Prefix for wrapped error messages, for example
        /// "Core.CustomerAddressDict.CustomerAddressDict.Add(...):" followed by the inner message.
        /// </summary>
        private const string CODE_PATH = "Core.CustomerAddressDict.";
        /// <summary>
        /// Created in the constructor and used by every method; it also backs Exists, which Add and
        /// Update call before writing.
        /// </summary>
        private PRINENOR.Modules.Membershop.Core.DataAccess.Customer.CustomerAddressDict customerAddressDictObj = null;
        /// <summary>
        /// 构造函数
        /// </summary>
        public CustomerAddressDict()
        {
            this.customerAddressDictObj = new PRINENOR.Modules.Membershop.Core.DataAccess.Customer.CustomerAddressDict();
        }

        /// <summary>
        /// 新增
        /// </summary>
        public bool Add(CustomerAddressDictInfo entity, out string errorMsg, params object[] args)
        {
            // Assigned first so the out parameter is null on success and when an exception
            // escapes; only the duplicate branch fills it.
            errorMsg = null;
            try
            {
                //添加双引号-替代，避免前台解析时出错
                entity.Address = entity.Address.Replace("'", "‘").Replace("\"", "“");

                // Input_Code is derived from the address after the quote substitution above, so
                // both stored values use the substituted characters; a null Address has already
                // thrown by this point and surfaces as the wrapped exception.
                entity.Input_Code = CodeChangeHelper.GetPinYinCodeUpper(entity.Address);
                // The duplicate check is scoped to the shop code and sees the substituted text, so
                // an address typed with ' matches one stored with ‘. On a match nothing is
                // inserted, and the caller gets false plus a message naming the address.
                if (Exists(entity.Shop_Code, entity.Address))
                {
                    errorMsg = "系统中已经存在送餐地址：" + entity.Address;
                    return false;
                }
                return this.customerAddressDictObj.Insert(entity);
            }
            catch (Exception err)
            {
                throw new Exception(CODE_PATH + "CustomerAddressDict.Add(...):" + err.Message);

            }
        }
        /// <summary>
        ////删除
        /// </summary>
        public bool Delete(int rID,out string errorMsg, params object[] args)
        {
            errorMsg = null;
            try
            {
                return this.customerAddressDictObj.Delete(rID);
            }
            catch (Exception err)
            {
                throw new Exception(CODE_PATH + "CustomerAddressDict.Delete(...):" + err.Message);

            }
        }
        /// <summary>
        /// 更新
        /// </summary>
        public bool Update(CustomerAddressDictInfo entity, string oldAddress, 
            out string errorMsg, params object[] args)
        {
            errorMsg = null;
            try
            {
                // Skips the check when the address is unchanged, so a record is not counted as its
                // own duplicate; the comparison is exact and case-sensitive, so changing "a" to
                // "A" still runs the check.
                if (entity.Address != oldAddress && Exists(entity.Shop_Code, entity.Address))
                {
                    errorMsg = "系统中已经存在送餐地址：" + entity.Address;
                    return false;
                }

                // Writes the entity exactly as passed, including whatever Address text and
                // Input_Code the caller set.
                return this.customerAddressDictObj.Update(entity);
            }
            catch (Exception err)
            {
                throw new Exception(CODE_PATH + "CustomerAddressDict.Update(...):" + err.Message);

            }
        }
        /// <summary>
        /// 是否已经存在
        /// </summary>
        /// <returns></returns>
        public bool Exists(string shopCode, string address)
        {
            try
            {
                // Whether the shop code and address pair exists is decided entirely by the data
                // layer; Add and Update both test this same pair.
                return this.customerAddressDictObj.Exists(shopCode, address);
            }
            catch (Exception err)
            {
                throw new Exception(CODE_PATH + "CustomerAddressDict.ExistsByName(...):" + err.Message);

            }
        }

        /// <summary>
        /// 获得实体
        /// </summary>
        public CustomerAddressDictInfo GetEntity(int rID)
        {
            try
            {
                return this.customerAddressDictObj.GetEntity(rID);
            }
            catch (Exception err)
            {
                throw new Exception(CODE_PATH + "CustomerAddressDict.GetEntity(...):" + err.Message);

            }
        }

        /// <summary>
        /// 获得前几条数据列表
        /// </summary>
        public DataTable GetTopXDataList(int topNum, string sqlFilter, string orderBy)
        {
            try
            {
                return this.customerAddressDictObj.GetTopXDataList(topNum, sqlFilter, orderBy);
            }
            catch (Exception err)
            {
                throw new Exception(CODE_PATH + "ShopDict.GetTopXDataList(...):" + err.Message);
            }
        }
        /// <summary>
        /// 获得列表
        /// </summary>
        public DataTable GetDataList(string sqlFilter, string orderBy)
        {
            try
            {
                return this.customerAddressDictObj.GetDataList(sqlFilter, orderBy);
            }
            catch (Exception err)
            {
                throw new Exception(CODE_PATH + "CustomerAddressDict.GetDataList(...):" + err.Message);

            }

        }
        /// <summary>
        /// 获得分页列表
        /// </summary>
        public DataTable GetDataList(int currPage, int pageSize, string sqlFilter, string orderBy)
        {
            try
            {
                return this.customerAddressDictObj.GetDataList(currPage, pageSize, sqlFilter, orderBy);
            }
            catch (Exception err)
            {
                throw new Exception(CODE_PATH + "CustomerAddressDict.GetDataList(...):" + err.Message);

            }
        }
        /// <summary>
        /// 获得记录数
        /// </summary>
        public int GetDataListCnt(string sqlFilter)
        {
            try
            {
                return this.customerAddressDictObj.GetDataListCnt(sqlFilter);
            }
            catch (Exception err)
            {
                throw new Exception(CODE_PATH + "CustomerAddressDict.GetDataListCnt(...):" + err.Message);

            }
        }

        /// <summary>
        /// 获取实体列表
        /// </summary>
        public System.Collections.Generic.List<CustomerAddressDictInfo> GetList(string sqlCondition, string orderBy)
        {
            try
            {
                // Converts through the private helper below; an empty table gives an empty list.
                System.Data.DataTable dtb = this.customerAddressDictObj.GetDataList(sqlCondition, orderBy);
                return ConvertDataTableToEntityList(dtb);
            }
            catch (Exception err)
            {
                throw new Exception(CODE_PATH + "CustomerAddressDict.GetList(...):" + err.Message);
            }
        }

        /// <summary>
        /// 获取实体分页列表
        /// </summary>
        public System.Collections.Generic.List<CustomerAddressDictInfo> GetList(int currPage, int pageSize, 
            string sqlFilter, string orderBy)
        {
            try
            {
                System.Data.DataTable dtb = this.customerAddressDictObj.GetDataList(currPage, pageSize, sqlFilter, orderBy);
                return ConvertDataTableToEntityList(dtb);
            }
            catch (Exception err)
            {
                throw new Exception(CODE_PATH + "CustomerAddressDict.GetList(...):" + err.Message);
            }
        }

        /// <summary>
        /// 将Datatable转换成实体列表
        /// </summary>
        private System.Collections.Generic.List<CustomerAddressDictInfo> ConvertDataTableToEntityList(System.Data.DataTable dtb)
        {
            System.Collections.Generic.List<CustomerAddressDictInfo> list = new System.Collections.Generic.List<CustomerAddressDictInfo>();
            CustomerAddressDictInfo entity = null;
            // Builds one CustomerAddressDictInfo per row in table order. Each of the five columns
            // must be present by name or the DataRow indexer throws, and a DBNull value leaves
            // that property as the new entity set it.
            for (int i = 0; i < dtb.Rows.Count; i++)
            {
                entity = new CustomerAddressDictInfo();
                DataRow dr = dtb.Rows[i];
                if (dr["RID"] != DBNull.Value)
                {
                    // Convert.ToInt32 throws on a non-numeric RID, which stops the whole
                    // conversion; GetList then wraps that error.
                    entity.RID = System.Convert.ToInt32(dr["RID"]);
                }
                if (dr["Shop_Code"] != DBNull.Value)
                {
                    entity.Shop_Code = dr["Shop_Code"].ToString();
                }
                if (dr["Shop_Name"] != DBNull.Value)
                {
                    entity.Shop_Name = dr["Shop_Name"].ToString();
                }
                if (dr["Address"] != DBNull.Value)
                {
                    entity.Address = dr["Address"].ToString();
                }
                if (dr["Input_Code"] != DBNull.Value)
                {
                    entity.Input_Code = dr["Input_Code"].ToString();
                }

                list.Add(entity);
            }
            return list;
        }




    }
}
