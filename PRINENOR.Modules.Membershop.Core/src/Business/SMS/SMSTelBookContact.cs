/*
 * Wraps a data-access object for SMS phone-book contact records. Before an insert it checks for a
 * duplicate mobile number, and it turns DataTable results into SMSTelBookContactInfo lists. Every
 * public method forwards to the one data-access instance made in the constructor. On any exception
 * it throws a new Exception whose message is CODE_PATH, then the method name, then the caught
 * message. Add counts matching rows through this class's own GetDataListCnt, and the GetList
 * overloads map GetDataList tables with ConvertDataTableToEntityList.
 * SMSTelBookContactCategory.Delete creates an instance of this class to count contacts that still
 * carry a Category_Code before it removes that category.
 */
using System;
using System.Data;
using PRINENOR.Modules.Membershop.Core.Models.SMS;
using System.Collections.Generic;


namespace PRINENOR.Modules.Membershop.Core.Business.SMS
{
    /// <summary>
    /// 逻辑处理类。
    /// </summary>
    public class SMSTelBookContact
    {
        /// <summary>
        /// Prefix for every rethrown exception message in this class.
        /// </summary>
        private const string CODE_PATH = "Core.SMSTelBookContact.";

        /// <summary>
        /// Assigned only in the constructor and used by every method, so all calls on one object
        /// share this data-access instance.
        /// </summary>
        private DataAccess.SMS.SMSTelBookContact sMSTelBookContactObj;

        /// <summary>
        /// 初始化类的新实例。
        /// </summary>
        public SMSTelBookContact()
        {
            // Each business object gets its own data-access object, and
            // SMSTelBookContactCategory.Delete constructs a new one on every call.
            sMSTelBookContactObj = new DataAccess.SMS.SMSTelBookContact();
        }

        #region 事务逻辑

        /// <summary>
        /// 插入一个联系人实体。
        /// 
        /// </summary>
        /// <param name="entity">联系人实体</param>
        /// <param name="errorMsg">错误消息</param>
        /// <param name="args">拓展参数</param>
        /// <returns>成功插入则返回真，否则返回假</returns>
        public bool Add(SMSTelBookContactInfo entity, out string errorMsg, params object[] args)
        {
            // errorMsg stays null on every path except the duplicate-number rejection, so a false
            // from Insert comes back with no message.
            errorMsg = null;


            // The duplicate check counts rows whose MobileNo matches and whose Shop_Code is '000'
            // or the entity's own, with both values escaped: a Shop_Code of A'1 becomes 'A''1' in
            // the filter. A null MobileNo escapes to null, and concatenating null adds nothing, so
            // the filter becomes MobileNo=''.
            try
            {
                //检查手机号是否已经被使用
                if (GetDataListCnt("(Shop_Code='000' OR Shop_Code='" + SqlEscape(entity.Shop_Code) + "') AND MobileNo='" + SqlEscape(entity.MobileNo) + "'") > 0)
                {
                    // A duplicate number returns false with a message rather than throwing.
                    errorMsg = "系统中已经存在手机号为 " + entity.MobileNo + " 的联系人！";
                    return false;
                }

                // Reached only when the count was zero, and the result is the data-access Insert
                // result unchanged.
                return sMSTelBookContactObj.Insert(entity);
            }
            catch (Exception ex)
            {
                // Only the caught message is carried over. A failure inside the duplicate count
                // therefore reads
                // Core.SMSTelBookContact.SMSTelBookContact.Add(...):Core.SMSTelBookContact.SMSTelBookContact.GetDataListCnt(...):
                // followed by the original text.
                throw new Exception(CODE_PATH + "SMSTelBookContact.Add(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 删除一个联系人实体。
        /// 
        /// </summary>
        /// <param name="rID">联系人记录主ID</param>
        /// <param name="errorMsg">错误消息</param>
        /// <param name="args">拓展参数</param>
        /// <returns>成功删除则返回真，否则返回假</returns>
        public bool Delete(int rID, out string errorMsg, params object[] args)
        {
            // Delete never sets a message, so a false result carries errorMsg null.
            errorMsg = null;


            try
            {
                // Removes by RID with no reference or existence check here.
                // SMSTelBookContactCategory.Delete counts contacts by Category_Code, but nothing
                // here guards the contacts themselves.
                return sMSTelBookContactObj.Delete(rID);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "SMSTelBookContact.Delete(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 更新一个联系人实体。
        /// 
        /// </summary>
        /// <param name="entity">联系人实体</param>
        /// <param name="errorMsg">错误消息</param>
        /// <param name="args">拓展参数</param>
        /// <returns>成功更新则返回真，否则返回假</returns>
        public bool Update(SMSTelBookContactInfo entity, out string errorMsg, params object[] args)
        {
            errorMsg = null;


            try
            {
                // Update runs no mobile-number check, so an edit can produce a number that Add
                // would reject.
                return sMSTelBookContactObj.Update(entity);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "SMSTelBookContact.Update(...):" + ex.Message);
            }
        }


        /// <summary>
        /// 根据联系人ID判断指定的联系人是否在系统中存在。
        /// </summary>
        /// <param name="rID"></param>
        /// <returns></returns>
        public bool ExistsByID(int rID)
        {
            try
            {
                // The RID is forwarded with no range check, so 0 or a negative value goes straight
                // to the data-access layer.
                return sMSTelBookContactObj.ExistsByID(rID);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "SMSTelBookContact.ExistsByID(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 根据联系人名称判断指定的联系人是否在系统中基于给定的名称存在。
        /// </summary>
        /// <param name="contact_Name"></param>
        /// <returns></returns>
        public bool ExistsByName(string contact_Name)
        {
            try
            {
                // Checks the name only, with no Shop_Code scope, unlike the shop-scoped number
                // check in Add.
                return sMSTelBookContactObj.ExistsByName(contact_Name);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "SMSTelBookContact.ExistsByName(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 根据主ID获取一个联系人实体。
        /// 
        /// </summary>
        /// <param name="rID">联系人记录主ID</param>
        /// <returns></returns>
        public SMSTelBookContactInfo GetEntity(int rID)
        {
            try
            {
                return sMSTelBookContactObj.GetEntity(rID);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "SMSTelBookContact.GetEntity(...):" + ex.Message);
            }

        }

        /// <summary>
        /// 得到一个DataTable数据列表。
        /// </summary>
        /// <param name="sqlFilter">填写的sql过滤条件</param>
        /// <param name="orderBy">排序条件</param>
        /// <returns></returns>
        public DataTable GetDataList(string sqlFilter, string orderBy)
        {
            try
            {
                // sqlFilter and orderBy are passed on as written. Any quoted value inside them
                // must already have its single quotes doubled, as Add does through SqlEscape.
                return sMSTelBookContactObj.GetDataList(sqlFilter, orderBy);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "SMSTelBookContact.GetDataList(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 得到一个DataTable数据列表。
        /// </summary>
        /// <param name="currPage">当前页码</param>
        /// <param name="pageSize">每页行数</param>
        /// <param name="sqlFilter">SQL条件语句</param>
        /// <param name="orderBy">排序字段</param>
        /// <returns></returns>
        public DataTable GetDataList(int currPage, int pageSize, string sqlFilter, string orderBy)
        {
            try
            {
                // Page number and page size are forwarded unchanged, and the data-access overload
                // decides their base and bounds.
                return sMSTelBookContactObj.GetDataList(currPage, pageSize, sqlFilter, orderBy);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "SMSTelBookContact.GetDataList(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 得到数据列表数量
        /// </summary>
        /// <param name="sqlFilter">SQL条件语句</param>
        /// <returns></returns>
        public int GetDataListCnt(string sqlFilter)
        {
            try
            {
                // Add rejects a number when this returns more than zero.
                // SMSTelBookContactCategory.Delete uses the same test with a Category_Code filter.
                return sMSTelBookContactObj.GetDataListCnt(sqlFilter);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "SMSTelBookContact.GetDataListCnt(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 根据条件查询联系人数据实体
        /// </summary>
        /// <param name="sqlCondition"></param>
        /// <param name="orderBy"></param>
        /// <returns></returns>
        public List<SMSTelBookContactInfo> GetList(string sqlCondition, string orderBy)
        {
            try
            {
                var data = sMSTelBookContactObj.GetDataList(sqlCondition, orderBy);
                // Maps the whole result table. A missing expected column makes the mapper throw,
                // and that surfaces wrapped as a GetList exception.
                return this.ConvertDataTableToEntityList(data);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "SMSTelBookContact.GetList(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 根据条件查询联系人数据实体
        /// </summary>
        /// <param name="currPage">当前页码</param>
        /// <param name="pageSize">每页行数</param>
        /// <param name="sqlFilter">SQL条件语句</param>
        /// <param name="orderBy">排序字段</param>
        /// <returns></returns>
        public List<SMSTelBookContactInfo> GetList(int currPage, int pageSize, string sqlFilter, string orderBy)
        {
            try
            {
                var data = sMSTelBookContactObj.GetDataList(currPage, pageSize, sqlFilter, orderBy);
                // Only the rows of the requested page are mapped, so the list length never exceeds
                // what the data-access layer returned for that page.
                return this.ConvertDataTableToEntityList(data);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "SMSTelBookContact.GetList(...):" + ex.Message);
            }
        }

        /// <summary>
        /// Maps contact rows to entities. A null RID leaves 0, and other DBNull columns stay null.
        /// Each listed column must exist in the table.
        /// </summary>
        private List<SMSTelBookContactInfo> ConvertDataTableToEntityList(DataTable dtb)
        {
            var infoColl = new List<SMSTelBookContactInfo>();
            SMSTelBookContactInfo info = null;
            // Rows are visited in table order, so the list keeps whatever ordering orderBy
            // produced.
            for (int i = 0; i < dtb.Rows.Count; i++)
            {
                // A new entity per row, so list items never share an instance.
                info = new SMSTelBookContactInfo();
                DataRow dr = dtb.Rows[i];
                // If a listed column is absent, the DataRow indexer throws ArgumentException
                // rather than returning DBNull.
                if ((dr["RID"]) != DBNull.Value)
                {
                    // Convert.ToInt32 accepts other numeric column types but throws
                    // OverflowException beyond int range, for example a bigint of 3000000000.
                    info.RID = Convert.ToInt32(dr["RID"]);
                }
                if ((dr["Contact_Name"]) != DBNull.Value)
                {
                    info.Contact_Name = dr["Contact_Name"].ToString();
                }
                if ((dr["MobileNo"]) != DBNull.Value)
                {
                    info.MobileNo = dr["MobileNo"].ToString();
                }
                if ((dr["Input_Code"]) != DBNull.Value)
                {
                    info.Input_Code = dr["Input_Code"].ToString();
                }
                if ((dr["Remark"]) != DBNull.Value)
                {
                    info.Remark = dr["Remark"].ToString();
                }
                if ((dr["Category_Code"]) != DBNull.Value)
                {
                    info.Category_Code = dr["Category_Code"].ToString();
                }
                if ((dr["Shop_Code"]) != DBNull.Value)
                {
                    info.Shop_Code = dr["Shop_Code"].ToString();
                }
                infoColl.Add(info);
            }
            return infoColl;
        }

        /// <summary>
        /// 转义SQL字符串中的单引号。
        /// </summary>
        /// <param name="value">原始值</param>
        /// <returns></returns>
        private static string SqlEscape(string value)
        {
            // Doubles single quotes for use inside a quoted SQL literal. Null passes through
            // unchanged.
            return value == null ? null : value.Replace("'", "''");
        }

        #endregion

    }
}
