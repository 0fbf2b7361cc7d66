/*
 * Wraps the employee data-access object with a duplicate check, code generation, exception
 * wrapping and row-to-entity mapping. Add first rejects a repeated name and mobile pair, then
 * takes a new code from the Employees table and inserts the entity. The other write and query
 * methods hand their arguments to the data layer unchanged. Every public method catches any
 * failure and rethrows a new Exception whose message starts with CODE_PATH and the method name.
 * The list methods fetch a DataTable and map it column by column. The duty business class calls
 * GetDataListCnt with a Duty_Code filter, and a count above zero blocks deleting that duty.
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
    /// 营业员，对象层。
    /// </summary>
    public class Employee {

        #region IEmployee 成员
        /// <summary>
        /// Created once in the constructor and used by every method of this instance; no other
        /// state is kept between calls.
        /// </summary>
        private PRINENOR.Modules.Membershop.Core.DataAccess.Basic.Employee employeeObj;
        /// <summary>
        /// Each rethrown message adds "Employee." after this prefix, so a failure in Add reads
        /// "Core.Employee.Employee.Add(...):" followed by the inner message.
        /// </summary>
        private const string CODE_PATH = "Core.Employee.";

        /// <summary>
        /// 构造方法。
        /// </summary>
        public Employee() {
            this.employeeObj = new PRINENOR.Modules.Membershop.Core.DataAccess.Basic.Employee();
        }

        /// <summary>
        /// 添加一个营业员信息。
        /// </summary>
        /// <param name="entity">实体对象。</param>
        /// <param name="errorMsg">错误信息。</param>
        /// <param name="args">其它参数。</param>
        /// <returns>true:添加成功；false:添加失败。</returns>
        public bool Add(EmployeeInfo entity, out string errorMsg, params object[] args) {

            // errorMsg is set only when the duplicate check rejects the entity, so a false result
            // from the insert itself comes back with errorMsg still null.
            errorMsg = null;

            try {
                // The name and mobile duplicate check runs only when a mobile number is given.
                // Staff without a mobile can be added with any name, including repeats.
                if (!string.IsNullOrEmpty(entity.MobileNo)) {
                    // When this returns true, Add stops with errorMsg set and nothing is inserted.
                    if (this.employeeObj.ExistsByNameAndMobileNo(entity.Employee_Name, entity.MobileNo)) {
                        errorMsg = "系统中已经存在具有相同姓名和手机号的员工！";
                        return false;
                    }
                }

                // Reads the code value from the Employees table. Any code set on the entity
                // beforehand is not used.
                int maxCode = PRINENOR.Modules.Membershop.Core.DataAccess.DBUtils.GetMaxValue(
                                    PRINENOR.Modules.Membershop.Core.Config.DBConfig.Tb_Prefix + "Employees", "Employee_Code", true);
                // No Shop_Code filter is given here, so the value is taken over all employees,
                // unlike the duty code, which is computed within one shop.
                string code = maxCode.ToString();
                // A result of 1 is replaced so the first numbered code starts at 1001. Any other
                // value is used as it stands; for example, 1005 gives the code "1005".
                if (code == "1") {
                    code = "1001";
                }
                // This overwrites any code already on the caller's entity, so after the call the
                // caller can read the generated code from the same object.
                entity.Employee_Code = code;

                // The code is assigned before the insert, so the inserted row always carries the
                // generated value.
                return employeeObj.Insert(entity);
            } catch (Exception ex) {
                // Only the message of the inner exception is kept in the rethrown one.
                throw new Exception(CODE_PATH + "Employee.Add(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 删除营业员信息。
        /// </summary>
        /// <param name="employee_Code">营业员信息主键。</param>
        /// <param name="errorMsg">错误信息。</param>
        /// <param name="args">其它参数。</param>
        /// <returns>true:删除成功；false:删除失败。</returns>
        public bool Delete(string employee_Code, out string errorMsg, params object[] args) {

            errorMsg = null;

            try {
                // No reference check runs before the delete, and errorMsg is never set, so a false
                // result carries no reason.
                return employeeObj.Delete(employee_Code);
            } catch (Exception ex) {
                throw new Exception(CODE_PATH + "Employee.Delete(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 修改营业员信息。
        /// </summary>
        /// <param name="entity">实体对象。</param>
        /// <param name="errorMsg">错误信息。</param>
        /// <param name="args">其它参数。</param>
        /// <returns>true:修改成功；false:修改失败。</returns>
        public bool Update(EmployeeInfo entity, out string errorMsg, params object[] args) {
            errorMsg = null;

            try {
                // Unlike Add, no name and mobile check runs here, and the code is not regenerated;
                // the entity goes to the data layer as given.
                return employeeObj.Update(entity);
            } catch (Exception ex) {
                throw new Exception(CODE_PATH + "Employee.Update(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 修改营业员信息的状态。
        /// </summary>
        /// <param name="key">营业员信息主键。</param>
        /// <param name="value">状态。</param>
        /// <returns>true:修改成功；false:修改失败。</returns>
        public bool UpdateStatus(string key, string value) {
            try {
                // key and value reach the data layer unchanged; nothing here checks that the
                // employee exists.
                return employeeObj.UpdateStatus(key, value);
            } catch (Exception ex) {
                throw new Exception(CODE_PATH + "Employee.UpdateStatus(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 判断营业员编号是否已经存在。
        /// </summary>
        /// <param name="employee_Code">营业员编号。</param>
        /// <returns>是否存在。</returns>
        public bool ExistsByID(string employee_Code) {
            try {
                return employeeObj.ExistsByID(employee_Code);
            } catch (Exception ex) {
                throw new Exception(CODE_PATH + "Employee.ExistsByID(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 判断营业员名称是否已经存在。
        /// </summary>
        /// <param name="employee_Name">营业员名称。</param>
        /// <returns>是否存在。</returns>
        public bool ExistsByName(string employee_Name) {
            try {
                // Only the name is passed, with no shop or mobile number, so this is a looser test
                // than the one Add uses.
                return employeeObj.ExistsByName(employee_Name);
            } catch (Exception ex) {
                throw new Exception(CODE_PATH + "Employee.ExistsByName(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 获取营业员实体对象。
        /// </summary>
        /// <param name="employee_Code">营业员编号。</param>
        /// <returns>营业员实体对象。</returns>
        public EmployeeInfo GetEntity(string employee_Code) {

            try {
                return employeeObj.GetEntity(employee_Code);
            } catch (Exception ex) {
                throw new Exception(CODE_PATH + "Employee.GetEntity(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 获取营业员信息DataTable。
        /// </summary>
        /// <param name="sqlFilter">条件语句。</param>
        /// <param name="orderBy">排序语句。</param>
        /// <returns>DataTable。</returns>
        public DataTable GetDataList(string sqlFilter, string orderBy) {
            try {
                return employeeObj.GetDataList(sqlFilter, orderBy);
            } catch (Exception ex) {
                throw new Exception(CODE_PATH + "Employee.GetDataList(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 获取营业员信息DataTable，可以指定当前页，每一页的记录数。
        /// </summary>
        /// <param name="currPage">当前页；如果为-1，表示获取所有记录。</param>
        /// <param name="pageSize">每一页的记录数。</param>
        /// <param name="sqlFilter">条件语句。</param>
        /// <param name="orderBy">排序语句。</param>
        /// <returns>DataTable。</returns>
        public DataTable GetDataList(int currPage, int pageSize, string sqlFilter, string orderBy) {

            try {
                // currPage and pageSize are passed unchanged; any special meaning, such as
                // currPage -1, is handled by the data layer.
                return employeeObj.GetDataList(currPage, pageSize, sqlFilter, orderBy);
            } catch (Exception ex) {
                throw new Exception(CODE_PATH + "Employee.GetDataList(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 获取满足条件的记录总数。
        /// </summary>
        /// <param name="sqlFilter">条件语句。</param>
        /// <returns>满足条件的记录总数。</returns>
        public int GetDataListCnt(string sqlFilter) {

            try {
                // sqlFilter is SQL text; callers must double single quotes in any values they
                // place in it, as the duty delete does for Duty_Code.
                return employeeObj.GetDataListCnt(sqlFilter);
            } catch (Exception ex) {
                throw new Exception(CODE_PATH + "Employee.GetDataListCnt(...):" + ex.Message);
            }
        }



        /// <summary>
        /// 根据SqlCondition和OrderBy从数据库中读取记录列表，并转换为List《EmployeeInfo》格式。
        /// </summary>
        /// <param name="sqlCondition">SqlCondition过滤条件</param>
        /// <param name="orderBy">orderBy排序条件</param>
        /// <returns>List《EmployeeInfo》格式的记录列表</returns>
        public List<EmployeeInfo> GetList(string sqlCondition, string orderBy) {

            try {
                // The rows are mapped by this class's own converter, so every column it reads must
                // be in the table that GetDataList returns.
                DataTable dtb = employeeObj.GetDataList(sqlCondition, orderBy);
                return this.ConvertDataTableToEntityList(dtb);
            } catch (Exception ex) {
                throw new Exception(CODE_PATH + "Employee.GetList(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 根据SqlCondition和OrderBy从数据库中读取记录列表，并转换为List《EmployeeInfo》格式。
        /// </summary>
        /// <param name="currPage">当前页数。</param>
        /// <param name="pageSize">每页要显示的数据行数。</param>
        /// <param name="sqlFilter">SqlCondition过滤条件</param>
        /// <param name="orderBy">orderBy排序条件</param>
        /// <returns>List《EmployeeInfo》格式的记录列表</returns>
        public List<EmployeeInfo> GetList(int currPage, int pageSize, string sqlFilter, string orderBy) {

            try {
                // Paging happens in the data layer; only the rows of the returned page are mapped.
                DataTable dtb = employeeObj.GetDataList(currPage, pageSize, sqlFilter, orderBy);
                return this.ConvertDataTableToEntityList(dtb);
            } catch (Exception ex) {
                throw new Exception(CODE_PATH + "Employee.GetList(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 将数据行转换为EmployeeInfo对象。
        /// </summary>
        /// <param name="dtb">数据表。</param>
        /// <returns>EmployeeInfo集合。</returns>
        private List<EmployeeInfo> ConvertDataTableToEntityList(DataTable dtb) {
            // An empty table gives an empty list, never null. This method has no try block of its
            // own; a null table or a bad column throws here and is wrapped by the calling GetList.
            List<EmployeeInfo> list = new List<EmployeeInfo>();
            EmployeeInfo entity = null;

            for (int i = 0; i < dtb.Rows.Count; i++) {
                // A new entity for each row, so a DBNull column keeps the EmployeeInfo default
                // instead of the previous row's value.
                entity = new EmployeeInfo();
                DataRow row = dtb.Rows[i];

                // Each column named below must exist in the table, or the indexer throws and the
                // whole list is lost; a DBNull value only skips the assignment.
                if (row["Employee_Code"] != DBNull.Value) {
                    entity.Employee_Code = row["Employee_Code"].ToString();
                }

                if (row["Employee_Name"] != DBNull.Value) {
                    entity.Employee_Name = row["Employee_Name"].ToString();
                }

                if (row["Sex"] != DBNull.Value) {
                    entity.Sex = row["Sex"].ToString();
                }

                if (row["BirthDate"] != DBNull.Value) {
                    // Convert.ToDateTime throws on a non-null value it cannot turn into a date,
                    // which also aborts the whole list.
                    entity.BirthDate = Convert.ToDateTime(row["BirthDate"]);
                }

                if (row["IDCardNo"] != DBNull.Value) {
                    entity.IDCardNo = row["IDCardNo"].ToString();
                }

                if (row["MobileNo"] != DBNull.Value) {
                    entity.MobileNo = row["MobileNo"].ToString();
                }

                if (row["Contact_Address"] != DBNull.Value) {
                    entity.Contact_Address = row["Contact_Address"].ToString();
                }

                if (row["Dept_Code"] != DBNull.Value) {
                    entity.Dept_Code = row["Dept_Code"].ToString();
                }

                if (row["Type_Code"] != DBNull.Value) {
                    entity.Type_Code = row["Type_Code"].ToString();
                }

                if (row["Duty_Code"] != DBNull.Value) {
                    entity.Duty_Code = row["Duty_Code"].ToString();
                }

                if (row["Remark"] != DBNull.Value) {
                    entity.Remark = row["Remark"].ToString();
                }

                if (row["Shop_Code"] != DBNull.Value) {
                    entity.Shop_Code = row["Shop_Code"].ToString();
                }

                if (row["Status"] != DBNull.Value) {
                    entity.Status = row["Status"].ToString();
                }

                if (row["Create_Date"] != DBNull.Value) {
                    entity.Create_Date = Convert.ToDateTime(row["Create_Date"]);
                }

                if (row["Operator_Code"] != DBNull.Value) {
                    entity.Operator_Code = row["Operator_Code"].ToString();
                }

                if (row["Operator_Name"] != DBNull.Value) {
                    entity.Operator_Name = row["Operator_Name"].ToString();
                }

                if (row["Is_SysDefine"] != DBNull.Value) {
                    // Is_SysDefine and Is_Show are copied as text, not as booleans, so callers
                    // compare the stored string values.
                    entity.Is_SysDefine = row["Is_SysDefine"].ToString();
                }

                if (row["Is_Show"] != DBNull.Value) {
                    entity.Is_Show = row["Is_Show"].ToString();
                }
                if (row["Input_Code"] != DBNull.Value) {
                    entity.Input_Code = row["Input_Code"].ToString();
                }

                // Entities are added in table order, so the list keeps the order given by orderBy
                // in the query.
                list.Add(entity);
            }

            return list;
        }

        #endregion
    }
}
