/*
 * Wraps the express-company data-access object with business rules and uniform error reporting.
 * Add refuses a duplicate name through ExistsByName, then fills Company_Code from GetNewCode
 * before inserting. Update repeats the name check only when the name has changed. Every other
 * public method forwards to the single companyObj created in the constructor. Every catch rethrows
 * a plain Exception whose text is CODE_PATH, a method label and the caught message, and GetList
 * runs the same queries as GetDataList before mapping rows to entities through
 * ConvertDataTableToEntityList.
 */
using System;
using System.Data;
using System.Collections.Generic;

using PRINENOR.BizComponents.CommonEntities;
using PRINENOR.BizComponents.CommonEntities.Enums;
using PRINENOR.BizComponents.SystemBasic.Entities.Models;
using PRINENOR.Modules.Membershop.Core.DataAccess;
using PRINENOR.Modules.Membershop.Core.DataAccess.Basic;

namespace PRINENOR.Modules.Membershop.Core.Business.Basic {
    /// <summary>
    /// 物流公司，对象层。
    /// </summary>
    public class ExpressCompanies {
        #region IExpressCompanyDict 成员
        /// <summary>
        /// Created once in the constructor and shared by every method; no method replaces it, so an
        /// instance always works through the same data-access object.
        /// </summary>
        private PRINENOR.Modules.Membershop.Core.DataAccess.Basic.ExpressCompany companyObj;
        /// <summary>
        /// Prefix for rethrown messages. Joined with the labels in the catch blocks it gives text
        /// such as "Core.ExpressCompanyDict.ExpressCompanyDict.Add(...):" followed by the caught
        /// message.
        /// </summary>
        private const string CODE_PATH = "Core.ExpressCompanyDict.";

        /// <summary>
        /// 构造方法。
        /// </summary>
        public ExpressCompanies() {
            this.companyObj = new PRINENOR.Modules.Membershop.Core.DataAccess.Basic.ExpressCompany();
        }

        /// <summary>
        /// 添加一个物流公司信息。
        /// </summary>
        /// <param name="entity">实体对象。</param>
        /// <param name="errorMsg">错误信息。</param>
        /// <param name="args">其它参数。</param>
        /// <returns>true:添加成功；false:添加失败。</returns>
        public bool Add(ExpressCompanyInfo entity, out string errorMsg, params object[] args) {

            // errorMsg is set only when a duplicate name is found. On success, and when the insert
            // returns false, it stays null, so callers must read the bool first.
            errorMsg = null;

            try {
                // The name check and the code generation are separate calls made before the
                // insert.
                if (this.ExistsByName(entity.Company_Name)) {
                    // A duplicate name is reported through errorMsg and a false return, not
                    // through an exception; only failures from the data layer reach the catch.
                    errorMsg = "系统中已经存在名称为[" + entity.Company_Name + "]的物流公司！";
                    return false;
                }

                // The code is assigned here and overwrites whatever the caller put in
                // Company_Code, so callers cannot choose it.
                entity.Company_Code = this.GetNewCode();

                return companyObj.Insert(entity);
            } catch (Exception ex) {
                // Only the message text of the caught exception is carried into the new one,
                // prefixed with the class path and the method label.
                throw new Exception(CODE_PATH + "ExpressCompanyDict.Add(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 删除物流公司信息。
        /// </summary>
        /// <param name="supplier_Code">物流公司信息主键。</param>
        /// <param name="errorMsg">错误信息。</param>
        /// <param name="args">其它参数。</param>
        /// <returns>true:删除成功；false:删除失败。</returns>
        public bool Delete(string supplier_Code, out string errorMsg, params object[] args) {

            // Delete never sets errorMsg to anything but null; a false return comes straight from
            // companyObj.Delete.
            errorMsg = null;

            try {
                return companyObj.Delete(supplier_Code);
            } catch (Exception ex) {
                throw new Exception(CODE_PATH + "ExpressCompanyDict.Delete(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 修改物流公司信息。
        /// </summary>
        /// <param name="entity">实体对象。</param>
        /// <param name="oldName">原物流公司信息名称。</param>
        /// <param name="errorMsg">错误信息。</param>
        /// <param name="args">其它参数。</param>
        /// <returns>true:修改成功；false:修改失败。</returns>
        public bool Update(ExpressCompanyInfo entity, string oldName, out string errorMsg, params object[] args) {
            errorMsg = null;

            try {
                string newName = entity.Company_Name;
                // String inequality here is ordinal and case-sensitive, so renaming "abc" to "ABC"
                // counts as a change and runs the duplicate check.
                if (newName != oldName) {
                    if (ExistsByName(newName)) {
                        errorMsg = "系统中已经存在名称为[" + entity.Company_Name + "]的物流公司！";
                        return false;
                    }
                }

                // When the name is unchanged the update goes through with no check.
                return companyObj.Update(entity);
            } catch (Exception ex) {
                throw new Exception(CODE_PATH + "ExpressCompanyDict.Update(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 修改物流公司信息的状态。
        /// </summary>
        /// <param name="key">物流公司信息主键。</param>
        /// <param name="value">状态。</param>
        /// <returns>true:修改成功；false:修改失败。</returns>
        public bool UpdateStatus(string key, string value) {
            try {
                // Neither key nor value is checked here; the result is whatever
                // companyObj.UpdateStatus returns.
                return companyObj.UpdateStatus(key, value);
            } catch (Exception ex) {
                throw new Exception(CODE_PATH + "ExpressCompanyDict.UpdateStatus(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 判断物流公司编号是否已经存在。
        /// </summary>
        /// <param name="supplier_Code">物流公司编号。</param>
        /// <returns>是否存在。</returns>
        public bool ExistsByID(string supplier_Code) {
            try {
                return companyObj.ExistsByID(supplier_Code);
            } catch (Exception ex) {
                throw new Exception(CODE_PATH + "ExpressCompanyDict.ExistsByID(...):" + ex.Message);
            }
        }


        /// <summary>
        /// 判断物流公司名称是否已经存在。
        /// </summary>
        /// <param name="supplier_Name">物流公司名称。</param>
        /// <returns>是否存在。</returns>
        public bool ExistsByName(string supplier_Name) {
            try {
                // Add and Update call this method, so a failure here surfaces from them wrapped
                // twice, e.g.
                // "Core.ExpressCompanyDict.ExpressCompanyDict.Add(...):Core.ExpressCompanyDict.ExpressCompanyDict.ExistsByName(...):"
                // followed by the original message.
                return companyObj.ExistsByName(supplier_Name);
            } catch (Exception ex) {
                throw new Exception(CODE_PATH + "ExpressCompanyDict.ExistsByName(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 获取物流公司实体对象。
        /// </summary>
        /// <param name="supplier_Code">物流公司编号。</param>
        /// <returns>物流公司实体对象。</returns>
        public ExpressCompanyInfo GetEntity(string supplier_Code) {

            try {
                // Passed through unchanged; what comes back for an unknown code is decided by
                // companyObj.GetEntity.
                return companyObj.GetEntity(supplier_Code);
            } catch (Exception ex) {
                throw new Exception(CODE_PATH + "ExpressCompanyDict.GetEntity(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 获取物流公司信息DataTable。
        /// </summary>
        /// <param name="sqlFilter">条件语句。</param>
        /// <param name="orderBy">排序语句。</param>
        /// <returns>DataTable。</returns>
        public DataTable GetDataList(string sqlFilter, string orderBy) {
            try {
                return companyObj.GetDataList(sqlFilter, orderBy);
            } catch (Exception ex) {
                throw new Exception(CODE_PATH + "ExpressCompanyDict.GetDataList(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 获取物流公司信息DataTable，可以指定当前页，每一页的记录数。
        /// </summary>
        /// <param name="currPage">当前页；如果为-1，表示获取所有记录。</param>
        /// <param name="pageSize">每一页的记录数。</param>
        /// <param name="sqlFilter">条件语句。</param>
        /// <param name="orderBy">排序语句。</param>
        /// <returns>DataTable。</returns>
        public DataTable GetDataList(int currPage, int pageSize, string sqlFilter, string orderBy) {

            try {
                return companyObj.GetDataList(currPage, pageSize, sqlFilter, orderBy);
            } catch (Exception ex) {
                throw new Exception(CODE_PATH + "ExpressCompanyDict.GetDataList(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 获取满足条件的记录总数。
        /// </summary>
        /// <param name="sqlFilter">条件语句。</param>
        /// <returns>满足条件的记录总数。</returns>
        public int GetDataListCnt(string sqlFilter) {

            try {
                return companyObj.GetDataListCnt(sqlFilter);
            } catch (Exception ex) {
                throw new Exception(CODE_PATH + "ExpressCompanyDict.GetDataListCnt(...):" + ex.Message);
            }
        }



        /// <summary>
        /// 根据SqlCondition和OrderBy从数据库中读取记录列表，并转换为List《ExpressCompanyInfo》格式。
        /// </summary>
        /// <param name="sqlCondition">SqlCondition过滤条件</param>
        /// <param name="orderBy">orderBy排序条件</param>
        /// <returns>List《ExpressCompanyInfo》格式的记录列表</returns>
        public List<ExpressCompanyInfo> GetList(string sqlCondition, string orderBy) {

            try {
                // Uses the same unpaged query as GetDataList and then maps the rows; an empty
                // table yields an empty list rather than null.
                DataTable dtb = companyObj.GetDataList(sqlCondition, orderBy);
                return this.ConvertDataTableToEntityList(dtb);
            } catch (Exception ex) {
                throw new Exception(CODE_PATH + "ExpressCompanyDict.GetList(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 根据SqlCondition和OrderBy从数据库中读取记录列表，并转换为List《ExpressCompanyInfo》格式。
        /// </summary>
        /// <param name="currPage">当前页数。</param>
        /// <param name="pageSize">每页要显示的数据行数。</param>
        /// <param name="sqlFilter">SqlCondition过滤条件</param>
        /// <param name="orderBy">orderBy排序条件</param>
        /// <returns>List《ExpressCompanyInfo》格式的记录列表</returns>
        public List<ExpressCompanyInfo> GetList(int currPage, int pageSize, string sqlFilter, string orderBy) {

            try {
                // The paged variant maps only the rows of the requested page, so the list length
                // is the page's row count.
                DataTable dtb = companyObj.GetDataList(currPage, pageSize, sqlFilter, orderBy);
                return this.ConvertDataTableToEntityList(dtb);
            } catch (Exception ex) {
                throw new Exception(CODE_PATH + "ExpressCompanyDict.GetList(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 将数据行转换为ExpressCompanyInfo对象。
        /// </summary>
        /// <param name="dtb">数据表。</param>
        /// <returns>ExpressCompanyInfo集合。</returns>
        private List<ExpressCompanyInfo> ConvertDataTableToEntityList(DataTable dtb) {
            // One new entity is built per row, so the list length always equals dtb.Rows.Count;
            // only Company_Code, Company_Name and Input_Code are copied.
            List<ExpressCompanyInfo> list = new List<ExpressCompanyInfo>();
            ExpressCompanyInfo entity = null;

            for (int i = 0; i < dtb.Rows.Count; i++) {
                entity = new ExpressCompanyInfo();
                DataRow row = dtb.Rows[i];

                // A DBNull column leaves that property at its default. All three columns must
                // exist in the table, because the DataRow indexer throws ArgumentException for an
                // unknown column name.
                if (row["Company_Code"] != DBNull.Value) {
                    entity.Company_Code = row["Company_Code"].ToString();
                }

                if (row["Company_Name"] != DBNull.Value) {
                    entity.Company_Name = row["Company_Name"].ToString();
                }

                if (row["Input_Code"] != DBNull.Value) {
                    entity.Input_Code = row["Input_Code"].ToString();
                }
                list.Add(entity);
            }

            return list;
        }

        /// <summary>
        /// 获取新编号。
        /// </summary>
        /// <returns>新编号。</returns>
        public string GetNewCode() {
            try {
                // Reads a value for Company_Code from the ExpressCompanies table, whose name is
                // built with the configured table prefix; that value, in decimal text form,
                // becomes the new code.
                int maxCode = PRINENOR.Modules.Membershop.Core.DataAccess.DBUtils.GetMaxValue(PRINENOR.Modules.Membershop.Core.Config.DBConfig.Tb_Prefix + "ExpressCompanies", "Company_Code", true);
                string code = maxCode.ToString();
                // The comparison is on the text form. This is the same as checking the integer for
                // 1, since int.ToString never adds padding.
                if (code == "1") {
                    // Only the value 1 is replaced: 1 becomes "1001", while for example 1005 stays
                    // "1005".
                    code = "1001";
                }
                return code;
            } catch (Exception ex) {
                throw new Exception(CODE_PATH + "ExpressCompanyDict.GetNewCode(...):" + ex.Message);
            }
        }

        #endregion
    }
}
