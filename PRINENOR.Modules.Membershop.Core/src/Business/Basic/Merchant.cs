/*
 * Business layer for merchant records: it checks business rules, then hands reads and writes to a
 * DataAccess.Basic.Merchant object created in the constructor and kept for the object's life. Add
 * and Update reject a duplicate name before writing. For a caller-supplied code, Add also rejects
 * a duplicate code, and it can instead generate the next "M"-prefixed code from the highest stored
 * one. Delete refuses while ChargeMaster still counts rows for the merchant. Rule failures return
 * false with the reason in errorMsg, and each method rethrows any exception as a new Exception
 * whose message is CODE_PATH, the method name and the original message.
 */
using System;
using System.Data;
using System.Collections.Generic;

using PRINENOR.BizComponents.CommonEntities.Enums;
using PRINENOR.BizComponents.SystemBasic.Entities.Models;
using PRINENOR.Modules.Membershop.Core.Config;
using PRINENOR.Modules.Membershop.Core.DataAccess;
using PRINENOR.Modules.Membershop.Core.Business.Basic;
using PRINENOR.Modules.Membershop.Core.Business.Consume;


namespace PRINENOR.Modules.Membershop.Core.Business.Basic
{
    /// <summary>
    /// 商家信息业务逻辑类
    /// </summary>
    public class Merchant
    {
        /// <summary>
        /// Prefix for wrapped exception messages, so an error from Add reads
        /// "Core.Merchant.Add(...):" followed by the original message text.
        /// </summary>
        private const string CODE_PATH = "Core.Merchant.";
        /// <summary>
        /// Data-access object that every method delegates to; it is created once in the constructor
        /// and never replaced.
        /// </summary>
        private DataAccess.Basic.Merchant merchantObj;

        #region 构造函数

        /// <summary>
        /// 默认构造函数
        /// </summary>
        public Merchant()
        {
            this.merchantObj = new DataAccess.Basic.Merchant();
        }

        #endregion

        /// <summary>
        /// 添加
        /// </summary>       
        public bool Add(MerchantInfo entity, bool autoCreateMerchantCode, out string merchantCode, out string errorMsg, params object[] args)
        {
            merchantCode = null;
            errorMsg = null;
            try
            {
                // A code supplied by the caller must not exist yet. When the code is generated,
                // this check is skipped because GetNewMerchantCode derives the code from the
                // stored codes.
                if (autoCreateMerchantCode == false && this.ExistsByID(entity.Merchant_Code) == true)
                {
                    errorMsg = "系统中已经存在编码为[" + entity.Merchant_Code + "]的商户！";
                    return false;
                }

                // Names must be unique in every case. This check runs before any code is
                // generated, so a rejected add leaves merchantCode null.
                if (this.ExistsByName(entity.Merchant_Name) == true)
                {
                    errorMsg = "系统中已经存在名称为[" + entity.Merchant_Name + "]的商户！";
                    return false;
                }


                if (autoCreateMerchantCode == true)
                {
                    // The generated code replaces whatever the caller put in Merchant_Code and is
                    // reported back through merchantCode.
                    entity.Merchant_Code = this.GetNewMerchantCode();
                    merchantCode = entity.Merchant_Code;
                }
                else
                {
                    merchantCode = entity.Merchant_Code;
                }

                // merchantCode is already set at this point, so it holds the intended code even if
                // Insert returns false.
                return this.merchantObj.Insert(entity);

            }
            catch (Exception ex)
            {
                // Only the message of the caught exception is carried into the new one, behind the
                // class and method path.
                throw new Exception(CODE_PATH + "Add(...):" + ex.Message);
            }

        }

        /// <summary>
        /// 删除
        /// </summary>       
        public bool Delete(string merchant_Code, out string errorMsg, params object[] args)
        {
            errorMsg = null;
            try
            {

                // The merchant may only be removed once no ChargeMaster rows carry its code. Null
                // becomes an empty string, and each single quote is doubled so the code stays
                // inside the SQL string literal; for example A'B becomes Merchant_Code='A''B'.
                if (new ChargeMaster().GetDataListCnt("Merchant_Code='" + (merchant_Code ?? "").Replace("'", "''") + "'") > 0)
                {
                    errorMsg = "该商户已存在业务数据，不允许删除！";
                    return false;
                }

                return this.merchantObj.Delete(merchant_Code);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "Delete(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 修改
        /// </summary>       
        public bool Update(MerchantInfo entity, string oldName, out string errorMsg, params object[] args)
        {
            errorMsg = null;
            try
            {
                // The name is only checked when it changed, so saving a merchant under its own
                // name does not clash with itself.
                if (entity.Merchant_Name != oldName
                    && this.ExistsByName(entity.Merchant_Name) == true)
                {
                    errorMsg = "系统中已经存在名称为[" + entity.Merchant_Name + "]的商户！";
                    return false;
                }
                return this.merchantObj.Update(entity);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "Update(...):" + ex.Message);
            }
        }


        /// <summary>
        /// 修改状态
        /// </summary>       
        public bool UpdateMerchantStatus(string key, string value)
        {
            try
            {
                // Pass-through to the data layer; key and value are handed on unchanged, and only
                // the exception message gets the path prefix.
                return this.merchantObj.UpdateMerchantStatus(key, value);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "Merchant.UpdateMerchantStatus(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 修改状态
        /// </summary>       
        public bool UpdateAPIStatus(string key, string value)
        {
            try
            {
                return this.merchantObj.UpdateAPIStatus(key, value);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "Merchant.UpdateAPIStatus(...):" + ex.Message);
            }
        }


        /// <summary>
        /// 修改图片
        /// </summary>
        public bool UpdateImage(string key, string value)
        {
            try
            {
                return this.merchantObj.UpdateImage(key, value);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "Merchant.UpdateImage(...):" + ex.Message);
            }
        }


        /// <summary>
        /// 判断是否存在
        /// </summary>       
        public bool ExistsByID(string merchant_Code)
        {
            try
            {
                return this.merchantObj.ExistsByID(merchant_Code);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "ExistsByID(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 判断是否存在
        /// </summary>       
        public bool ExistsByName(string merchant_Name)
        {
            try
            {
                return this.merchantObj.ExistsByName(merchant_Name);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "ExistsByName(...):" + ex.Message);
            }
        }

        public MerchantInfo GetEntity(string merchant_Code)
        {
            try
            {
                return this.merchantObj.GetEntity(merchant_Code);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "GetEntity(...):" + ex.Message);
            }
        }

        /// <summary>
        /// sqlFilter and orderBy go to the data layer as given, so callers build the filter text
        /// themselves.
        /// </summary>
        public DataTable GetDataList(string sqlFilter, string orderBy)
        {
            try
            {
                return this.merchantObj.GetDataList(sqlFilter, orderBy);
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
                return this.merchantObj.GetDataList(currPage, pageSize, sqlFilter, orderBy);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "GetDataList(...):" + ex.Message);
            }
        }

        /// <summary>
        /// MerchantCategory.Delete calls this with a Category_Code filter to count merchants before
        /// a category is removed.
        /// </summary>
        public int GetDataListCnt(string sqlFilter)
        {
            try
            {
                return this.merchantObj.GetDataListCnt(sqlFilter);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "GetDataListCnt(...):" + ex.Message);
            }
        }

        /// <summary>
        /// Runs the same query as GetDataList and turns each row into a MerchantInfo.
        /// </summary>
        public List<MerchantInfo> GetList(string sqlFilter, string orderBy)
        {
            try
            {
                DataTable dtbRet = this.merchantObj.GetDataList(sqlFilter, orderBy);
                return ConvertDataTableToEntityList(dtbRet);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "GetList(...):" + ex.Message);
            }
        }

        public List<MerchantInfo> GetList(int currPage, int pageSize, string sqlFilter, string orderBy)
        {
            try
            {
                DataTable dtbRet = this.merchantObj.GetDataList(currPage, pageSize, sqlFilter, orderBy);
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
                return this.merchantObj.GetTopXDataList(topNum, sqlFilter, orderBy);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "GetTopXDataList(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 将Datatable转换为Model list
        /// </summary>
        private List<MerchantInfo> ConvertDataTableToEntityList(DataTable dtb)
        {
            try
            {
                List<MerchantInfo> List = new List<MerchantInfo>();
                MerchantInfo entity = null;
                // Rows are converted in table order by the data layer. An empty table gives an
                // empty list, and a null table throws on Rows, which the catch rewraps.
                for (Int32 i = 0; i < dtb.Rows.Count; i++)
                {
                    entity = new MerchantInfo();
                    DataRow dr = dtb.Rows[i];
                    entity = this.merchantObj.ConvertDataRowToEntity(dr);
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
        public MerchantInfo ConvertDataRowToEntity(DataRow row)
        {
            try
            {
                return this.merchantObj.ConvertDataRowToEntity(row);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "ConvertDataRowToEntity(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 生成新的商户编码
        /// </summary>
        public string GetNewMerchantCode()
        {
            try
            {
                string strRetCode = string.Empty;
                // Reads every merchant sorted by code descending and uses only the first row as
                // the highest code in use.
                DataTable dtbMerchants = this.merchantObj.GetDataList("", "Merchant_Code DESC");
                if (dtbMerchants == null || dtbMerchants.Rows.Count == 0)
                {
                    // When there are no merchants yet, the code starts at "M" followed by 1 padded
                    // to five digits, giving "M00001".
                    strRetCode = "M" + "1".PadLeft(5, '0');
                }
                else
                {
                    string useCode = dtbMerchants.Rows[0]["Merchant_Code"].ToString();
                    // Removes every "M" and parses the rest. For example, "M00041" gives 41, plus
                    // one is 42, padded back to "M00042". If the remainder is not a number,
                    // Convert.ToInt32 throws and the catch rewraps the error.
                    int newCode = Convert.ToInt32(useCode.Replace("M", "")) + 1;
                    strRetCode = "M" + newCode.ToString().PadLeft(5, '0');

                }
                return strRetCode;
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "Merchant.GetNewMerchantCode(...):" + ex.Message);
            }
        }






    }

}
