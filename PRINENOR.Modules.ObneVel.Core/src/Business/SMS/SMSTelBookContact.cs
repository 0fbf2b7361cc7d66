/*
 * Business-layer access to telephone-book contacts. Each contact holds a name, mobile number,
 * input code, remark, category code and shop code. Add first counts contacts with the same mobile
 * number in either the entity's own shop or shop '000', and refuses the insert with a message in
 * errorMsg if any exist. Other writes and reads forward to one data-access instance. Values this
 * class splices into filter text go through EscapeSql, while filters received from callers are
 * forwarded as given. The GetList overloads map the data-access DataTable into
 * SMSTelBookContactInfo objects, and every public method rethrows failures as a new Exception
 * prefixed with CODE_PATH and a method label.
 */
using System;
using System.Data;
using System.Collections.Generic;
using PRINENOR.Modules.ObneVel.Core.DataAccess.SMS;
using PRINENOR.Modules.ObneVel.Core.Model.SMS;
using PRINENOR.Modules.ObneVel.Core.Config;

namespace PRINENOR.Modules.ObneVel.Core.Business.SMS
{
    /// <summary>
    /// 联系人列表[SMS_TelBookContact]
    /// </summary>
    public class SMSTelBookContact
    {
        /// <summary>
        /// Prefix of rethrown messages, for example
        /// "Core.SMSTelBookContact.SMSTelBookContact.Add(...):" followed by the inner message.
        /// </summary>
        private const string CODE_PATH = "Core.SMSTelBookContact.";

        /// <summary>
        /// Shared by every method and created once per business instance. It is fully qualified
        /// because, inside this class, SMSTelBookContact means the class itself.
        /// </summary>
        private PRINENOR.Modules.ObneVel.Core.DataAccess.SMS.SMSTelBookContact sMSTelBookContactObj;

        #region 初始化实例

        /// <summary>
        /// 联系人列表[SMS_TelBookContact]
        /// </summary>
        public SMSTelBookContact()
        {
            sMSTelBookContactObj = new PRINENOR.Modules.ObneVel.Core.DataAccess.SMS.SMSTelBookContact();
        }

        #endregion

        /// <summary>
        /// 转义SQL字符串中的单引号
        /// </summary>
        /// <param name="text">原始字符串</param>
        /// <returns>转义后的字符串</returns>
        private static string EscapeSql(string text)
        {
            // Doubles each single quote so the value can sit inside a '...' literal; for example
            // it's becomes it''s. Null is returned as null, and concatenating null in C# adds
            // nothing, so a null value produces the empty literal ''.
            return text == null ? null : text.Replace("'", "''");
        }

        //---------------------------------------------------------------认识的分割线--------------------------------------------------------

        #region 对象实体 添加、修改、删除

        /// <summary>
        /// 添加一个实体对象
        /// </summary>
        /// <param name="entity">实体对象</param>
        /// <param name="errorMsg">错误信息</param>
        /// <param name="args">自定义扩展参数</param>
        /// <returns>执行结果</returns>
        public Boolean Add(SMSTelBookContactInfo entity, out string errorMsg, params Object[] args)
        {
            // Cleared first; only the duplicate branch below writes a message.
            errorMsg = null;

            try
            {
                // For Shop_Code S01 and MobileNo 12345 the filter is (Shop_Code='000' OR
                // Shop_Code='S01') AND MobileNo='12345', and any count above zero blocks the
                // insert. Both values are escaped because they are spliced into the condition
                // text.
                if (this.GetDataListCnt("(Shop_Code='000' OR Shop_Code='" + EscapeSql(entity.Shop_Code) + "') AND MobileNo='" + EscapeSql(entity.MobileNo) + "'") > 0)
                {
                    // The message shows the raw, unescaped MobileNo. This is the only path in Add
                    // that returns false with a non-null errorMsg.
                    errorMsg = "系统中已经存在手机号为 " + entity.MobileNo + " 的联系人！";
                    return false;
                }
                // Reached only when the count is zero. The bool comes from the data layer's
                // Insert.
                return sMSTelBookContactObj.Insert(entity);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "SMSTelBookContact.Add(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 删除一个实体对象
        /// </summary>
        /// <param name="rID">编号</param>
        /// <param name="errorMsg">错误信息</param>
        /// <param name="args">自定义扩展参数</param>
        /// <returns>执行结果</returns>
        public bool Delete(int rID, out string errorMsg, params Object[] args)
        {
            errorMsg = null;

            try
            {
                // Deletion by record number is forwarded directly; no check is made for anything
                // that refers to the contact.
                return sMSTelBookContactObj.Delete(rID);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "SMSTelBookContact.Delete(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 更新一个实体对象
        /// </summary>
        /// <param name="entity">实体对象</param>
        /// <param name="errorMsg">错误信息</param>
        /// <param name="args">自定义扩展参数</param>
        /// <returns>执行结果</returns>
        public bool Update(SMSTelBookContactInfo entity, out string errorMsg, params Object[] args)
        {
            errorMsg = null;

            try
            {
                // Add's mobile-number duplicate check is not repeated here; the entity goes to the
                // data layer as is.
                return sMSTelBookContactObj.Update(entity);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "SMSTelBookContact.Update(...):" + ex.Message);
            }
        }

        #endregion

        //---------------------------------------------------------------认识的分割线--------------------------------------------------------

        #region 实体编号是否存在 实体名称是否存在 根据实体编号获取实体对象

        /// <summary>
        /// 根据ID判断某实体对象是否存在
        /// </summary>
        /// <param name="rID">编号</param>
        /// <returns>是否存在</returns>
        public bool ExistsByID(int rID)
        {
            try
            {
                // Existence is tested by record number alone.
                return sMSTelBookContactObj.ExistsByID(rID);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "SMSTelBookContact.ExistsByID(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 根据查询条件判断某实体对象是否存在
        /// </summary>
        /// <param name="contact_Name">实体名称</param>
        /// <returns>是否存在</returns>
        public bool ExistsByName(String contact_Name)
        {
            try
            {
                // Tests by contact name through the data layer. Add does not use this method; its
                // duplicate rule is the mobile-number count.
                return sMSTelBookContactObj.ExistsByName(contact_Name);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "SMSTelBookContact.ExistsByName(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 根据编号获取一个实体对象
        /// </summary>
        /// <param name="rID">编号</param>
        /// <returns>实体对象</returns>
        public SMSTelBookContactInfo GetEntity(int rID)
        {
            try
            {
                // The data layer's entity for rID is returned unchanged.
                return sMSTelBookContactObj.GetEntity(rID);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "SMSTelBookContact.GetEntity(...):" + ex.Message);
            }
        }
        #endregion

        //---------------------------------------------------------------认识的分割线--------------------------------------------------------

        #region 获取数据集合

        /// <summary>
        /// 根据查询条件获取数据列表
        /// </summary>
        /// <param name="sqlFilter">查询条件</param>
        /// <param name="orderBy">排序部分</param>
        /// <returns>数据列表</returns>
        public DataTable GetDataList(String sqlFilter, String orderBy)
        {
            try
            {
                // sqlFilter is taken as finished condition text, in the same form Add builds for
                // its count.
                return sMSTelBookContactObj.GetDataList(sqlFilter, orderBy);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "SMSTelBookContact.GetDataList(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 根据分页及查询条件获取数据列表
        /// </summary>
        /// <param name="currPage">当前页数</param>
        /// <param name="pageSize">每页数量</param>
        /// <param name="sqlFilter">查询条件</param>
        /// <param name="orderBy">排序部分</param>
        /// <returns>数据列表</returns>
        public DataTable GetDataList(int currPage, int pageSize, String sqlFilter, String orderBy)
        {
            try
            {
                // Paged variant; currPage and pageSize are forwarded without a range check.
                return sMSTelBookContactObj.GetDataList(currPage, pageSize, sqlFilter, orderBy);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "SMSTelBookContact.GetDataList(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 根据查询条件得到记录的条数
        /// </summary>
        /// <param name="sqlFilter">查询条件</param>
        /// <returns>条数</returns>
        public int GetDataListCnt(string sqlFilter)
        {
            try
            {
                // Besides callers of this class, Add uses this count for its duplicate test, and
                // the category class uses it to see whether any contact still belongs to a
                // category.
                return sMSTelBookContactObj.GetDataListCnt(sqlFilter);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "SMSTelBookContact.GetDataListCnt(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 根据查询条件获取对象列表
        /// </summary>
        /// <param name="sqlCondition">条件sql</param>
        /// <param name="orderBy">排序部分</param>
        /// <returns>对象列表</returns>
        public List<SMSTelBookContactInfo> GetList(String sqlCondition, String orderBy)
        {
            try
            {
                // Same data-access call and arguments as GetDataList, so the entity list holds the
                // same rows as that table.
                DataTable dataTable = sMSTelBookContactObj.GetDataList(sqlCondition, orderBy);
                // The conversion sits inside the try, so a missing column or a failed cast is
                // rethrown with the GetList label.
                return ConvertDataTableToEntityList(dataTable);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "SMSTelBookContact.GetList(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 根据分页及查询条件获取数据列表
        /// </summary>
        /// <param name="currPage">当前页数</param>
        /// <param name="pageSize">每页数量</param>
        /// <param name="sqlFilter">查询条件</param>
        /// <param name="orderBy">排序部分</param>
        /// <returns>对象列表</returns>
        public List<SMSTelBookContactInfo> GetList(int currPage, int pageSize, String sqlFilter, String orderBy)
        {
            try
            {
                // Only the requested page is fetched and mapped.
                DataTable dataTable = sMSTelBookContactObj.GetDataList(currPage, pageSize, sqlFilter, orderBy);
                return ConvertDataTableToEntityList(dataTable);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "SMSTelBookContact.GetList(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 将DataTable对象转化为实体对象列表
        /// </summary>
        /// <param name="dtb">DataTable对象</param>
        /// <returns>实体对象列表</returns>
        private List<SMSTelBookContactInfo> ConvertDataTableToEntityList(DataTable dtb)
        {
            // Returns an empty list for a table with no rows, never null.
            List<SMSTelBookContactInfo> returnList = new List<SMSTelBookContactInfo>();
            SMSTelBookContactInfo entity = null;

            for (int i = 0; i < dtb.Rows.Count; i++)
            {
                // One new entity per row. Any field whose column is DBNull stays at the default
                // value of SMSTelBookContactInfo.
                entity = new SMSTelBookContactInfo();
                DataRow row = dtb.Rows[i];

                // RID is the only converted column. Convert.ToInt32 throws on DBNull, hence the
                // test; the other columns are copied as text through ToString.
                if (row["RID"] != DBNull.Value)
                    entity.RID = Convert.ToInt32(row["RID"]);

                if (row["Contact_Name"] != DBNull.Value)
                    entity.Contact_Name = row["Contact_Name"].ToString();

                if (row["MobileNo"] != DBNull.Value)
                    entity.MobileNo = row["MobileNo"].ToString();

                if (row["Input_Code"] != DBNull.Value)
                    entity.Input_Code = row["Input_Code"].ToString();

                if (row["Remark"] != DBNull.Value)
                    entity.Remark = row["Remark"].ToString();

                // Category_Code is kept as text, the same form the category class filters on when
                // it counts contacts before deleting a category.
                if (row["Category_Code"] != DBNull.Value)
                    entity.Category_Code = row["Category_Code"].ToString();

                // Shop_Code is kept as text, matching the Shop_Code comparison that Add builds for
                // its duplicate check.
                if (row["Shop_Code"] != DBNull.Value)
                    entity.Shop_Code = row["Shop_Code"].ToString();

                returnList.Add(entity);
            }
            return returnList;
        }

        #endregion
    }
}
