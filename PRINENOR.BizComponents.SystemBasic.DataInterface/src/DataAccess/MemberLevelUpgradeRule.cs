/*
 * Reads member level upgrade rules in two ways. GetEntity loads the rule row for one level code
 * from the prefixed Member_Level_UpgradeRules table into a MemberLevelUpgradeRuleInfo, and
 * GetDataList returns level dictionary rows joined with their rule columns, filtered and sorted by
 * SQL fragments that the caller supplies. Filters may not begin with WHERE or AND, because
 * GetDataList adds the keyword itself. Failures come back as plain Exceptions prefixed with
 * CODE_PATH and the method name.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using PRINENOR.Utils;
using PRINENOR.BizComponents.SystemBasic.Entities.Models;
using PRINENOR.FX.Core.Config;

namespace PRINENOR.BizComponents.SystemBasic.DataInterface.DataAccess
{
    public class MemberLevelUpgradeRule : DAOBase
    {

        #region 附加属性
        /// <summary>
        /// Read once per type, before the instance SQL strings below are built from it.
        /// </summary>
        private static string Tb_Prefix = DBConfig.Tb_Prefix;
        #endregion  ---附加属性


        #region 定义
        private const string CODE_PATH = "DAL.MemberLevelUpgradeRule.";
        private SqlParameter[] parms;


        /// <summary>
        /// Reads only the rules table, so GetEntity gets no level name or other dictionary columns.
        /// </summary>
        private string SQL_GETENTITY = @"SELECT * FROM " + Tb_Prefix + "Member_Level_UpgradeRules WHERE Level_Code=@Level_Code";

        /// <summary>
        /// The join is wrapped as derived table T, so the WHERE and ORDER BY that GetDataList
        /// appends can name dictionary and rule columns alike without aliases; because it is an
        /// inner join, it leaves out levels with no rule row.
        /// </summary>
        private string SQL_GETLIST = @"SELECT * FROM (SELECT levelDict.*,rules.Rule_Min_Charge_Amount,rules.Rule_Min_Consume_Amount,rules.Rule_Min_PointCardCharge_Amount,rules.Rules_LogicalRelationShip FROM " + Tb_Prefix + @"Member_Level_Dict levelDict INNER JOIN " + Tb_Prefix + @"Member_Level_UpgradeRules rules  ON levelDict.Level_Code=rules.Level_Code) AS T";
 
        private string PRO_GETLIST = Tb_Prefix + "Pager201301";

        #endregion



        #region 方法

        /// <summary>
        /// 取得一个实体对象
        /// </summary>
        /// <param name="level_Code">会员等级代码</param>
        /// <returns>会员等级晋升规则实体对象</returns>
        public MemberLevelUpgradeRuleInfo GetEntity(string level_Code)
        {
            // When no rule exists for the code, this object is returned with nothing set.
            MemberLevelUpgradeRuleInfo entity = new MemberLevelUpgradeRuleInfo();
            try
            {
                //取得参数
                SqlParameter[] parms = GetKeyParameter(level_Code);
                //执行
                SqlDataReader dr = SQLHelper.ExecuteReader(DBConfig.ConnectionString, CommandType.Text, SQL_GETENTITY, parms);
                //取得数据
                if (dr.Read())
                {
                    entity.Level_Code = dr["Level_Code"].ToString();
                    // Convert.ToDecimal throws on a database NULL, so a rule row with an empty
                    // amount column surfaces as the wrapped exception below.
                    entity.Rule_Min_Charge_Amount = Convert.ToDecimal(dr["Rule_Min_Charge_Amount"]);
                    entity.Rule_Min_Consume_Amount = Convert.ToDecimal(dr["Rule_Min_Consume_Amount"]);
                    entity.Rule_Min_PointCardCharge_Amount = Convert.ToDecimal(dr["Rule_Min_PointCardCharge_Amount"]);
                    entity.Rules_LogicalRelationship = dr["Rules_LogicalRelationship"].ToString();
                }
                //关闭
                dr.Close();
                //返回
                return entity;
            }
            catch (Exception ex)
            {
                // Only the original message is kept, after the CODE_PATH prefix and the method
                // name.
                throw new Exception(CODE_PATH + "MemberLevelUpgradeRule.GetEntity(...):" + ex.Message);
            }
        }

        

        /// <summary>
        /// 取得 会员等级晋升规则 数据行
        /// </summary>
        /// <remarks>
        /// 如果不需要排序， orderBy 参数请传递NULL
        /// </remarks>
        /// <param name="sqlFilter">SQL过滤条件（注意：不允许以 "WHERE" 或 "AND" 开头！）</param>
        /// <param name="orderBy">排序条件</param>
        /// <returns></returns>
        public DataTable GetDataList(string sqlFilter, string orderBy)
        {
            sqlFilter = sqlFilter == null ? string.Empty : sqlFilter;
            string trimSqlFilter = sqlFilter.ToUpper().Trim();
            // The checks run on an upper-cased, trimmed copy and throw before the try, so their
            // messages carry no CODE_PATH prefix.
            if (trimSqlFilter.StartsWith("WHERE"))
            {
                throw new Exception("参数[sqlFilter]的值不能以\"where\"开头！");
            }
            if (trimSqlFilter.StartsWith("AND"))
            {
                throw new Exception("参数[sqlFilter]的值不能以\"and\"开头！");
            }

            //SQL语句
            string strSql = SQL_GETLIST;

            if (!string.IsNullOrEmpty(sqlFilter))
            {
                // Example: filter "Rule_Min_Consume_Amount>0" and orderBy "Level_Code" give SELECT
                // * FROM (...) AS T WHERE 1=1 AND Rule_Min_Consume_Amount>0 ORDER BY Level_Code.
                strSql += " WHERE 1=1 AND " + sqlFilter;
            }

            //整理 sql 语句将排序字符串添加到其后
            if (!string.IsNullOrEmpty(orderBy))
            {
                strSql += " ORDER BY " + orderBy;
            }
            //执行并返回
            try
            {
                // Uses DBConfig.ConnectionString and returns only the first table of the DataSet.
                return SQLHelper.ExecuteDataset(DBConfig.ConnectionString, CommandType.Text, strSql).Tables[0];
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "MemberLevelUpgradeRule.GetDataList(...):" + ex.Message);
            }
        }
        #endregion





        /// <summary>
        /// 取得 SqlParameter 数组
        /// </summary>
        /// <param name="level_Code"></param>
        /// <returns></returns>
        private SqlParameter[] GetKeyParameter(string level_Code)
        {
            // The @Level_Code name must match the placeholder in SQL_GETENTITY.
            SqlParameter[] parms = new SqlParameter[]{
                SQLHelper.MakeInParam("@Level_Code",SqlDbType.VarChar,level_Code)
            };
            return parms;
        }
    }
}
