/*
 * Lists operators by joining the prefixed Employees table to the user table on employee code. The
 * 'administrator' user is always left out. An optional caller filter and sort order are appended
 * as raw SQL text.
 */
using System;
using System.Data;

using PRINENOR.Modules.Membershop.Core.Config;

namespace PRINENOR.Modules.Membershop.Core.Business
{
    /// <summary>
    /// 【业务逻辑层】 操作员查询服务
    /// </summary>
    public class Operator
    {
        private const string CODE_PATH = "PRINENOR.Modules.Membershop.Core.Business.Operator.";

        #region 查询操作

        /// <summary>
        /// 获取 操作员列表
        /// </summary>
        /// <param name="sqlFilter">查询参数</param>
        /// <param name="orderBy">排序参数</param>
        /// <returns>返回 数据表 的实体对象</returns>
        public DataTable GetOperators(string sqlFilter, string orderBy)
        {
            try
            {
                // The filter and sort are concatenated straight into the statement. For example,
                // sqlFilter "Dept='A'" and orderBy "UserID" give "... WHERE
                // UserID<>'administrator'  AND Dept='A' ORDER BY UserID ".
                if (!string.IsNullOrEmpty(sqlFilter))
                    sqlFilter = " AND " + sqlFilter;

                if (!string.IsNullOrEmpty(orderBy))
                    sqlFilter = sqlFilter + " ORDER BY " + orderBy;

                string sql = @"SELECT * FROM " + DBConfig.Tb_Prefix + "Employees employee INNER JOIN ys_UPMS_Users users ON employee.Employee_Code=EmployeeNo WHERE UserID<>'administrator' " + sqlFilter + " ";

                // Only the first table of the returned DataSet is used.
                return DBUtils.ExecuteDataSet(sql).Tables[0];
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "GetOperators(...):" + ex.Message);
            }
        }
        #endregion
    }
}
