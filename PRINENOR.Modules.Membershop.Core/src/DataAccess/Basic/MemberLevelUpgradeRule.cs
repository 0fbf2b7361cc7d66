/*
 * Reads and writes the prefixed Member_Level_UpgradeRules table, which holds one row per
 * Level_Code with three minimum amounts and a Rules_LogicalRelationship text value. It also lists
 * those rules joined to the level dictionary. Insert and Update bind the same five named
 * parameters from GetParameters, while Delete, ExistsByID and GetEntity match on Level_Code
 * through GetKeyParameter. GetDataList accepts raw filter and order fragments, rejects a filter
 * that starts with WHERE or AND, and adds the WHERE itself. Database errors are rethrown as plain
 * Exceptions whose message begins with a per-method CODE_METHOD label.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using PRINENOR.BizComponents.SystemBasic.Entities.Models;
using PRINENOR.FX.Core;
using PRINENOR.Modules.Membershop.Core.Config;
using PRINENOR.Utils;

namespace PRINENOR.Modules.Membershop.Core.DataAccess.Basic
{
    /// <summary>
    /// 数据访问类:MemberLevelUpgradeRule(会员等级自动升级规则)
    /// </summary>	
    public class MemberLevelUpgradeRule : DAOBase
    {
        #region -- 远程调用类层标识 --

        /// <summary>
        /// 远程调用类层标识。
        /// </summary>		
        private const string CODE_PATH = "DAL.MemberLevelUpgradeRule.";

        #endregion 远程调用类层标识

        #region -- 工作 T-SQL 指令 --

        //定义参数数组
        private SqlParameter[] parms;

        /// <summary>
        /// Read once from DBConfig when the type is first used, then concatenated into each
        /// instance's SQL strings.
        /// </summary>
        private static string Tb_Prefix = DBConfig.Tb_Prefix;

        /// <summary>
        /// Placeholders bind by name to GetParameters, which sends the three amounts as Decimal and
        /// Level_Code and Rules_LogicalRelationship as VarChar.
        /// </summary>
        private string SQL_INSERT = "INSERT INTO "+Tb_Prefix+"Member_Level_UpgradeRules(Level_Code,Rule_Min_Charge_Amount,Rule_Min_Consume_Amount,Rule_Min_PointCardCharge_Amount,Rules_LogicalRelationship)"
                                                  +"VALUES(@Level_Code,@Rule_Min_Charge_Amount,@Rule_Min_Consume_Amount,@Rule_Min_PointCardCharge_Amount,@Rules_LogicalRelationship)";

        private string SQL_DELETE = "DELETE FROM "+Tb_Prefix+"Member_Level_UpgradeRules WHERE Level_Code=@Level_Code";

        /// <summary>
        /// Level_Code is set to the same value it is matched on, so Update can change the amounts
        /// and Rules_LogicalRelationship but cannot move a rule to another level.
        /// </summary>
        private string SQL_UPDATE = "UPDATE "+Tb_Prefix+"Member_Level_UpgradeRules SET Level_Code=@Level_Code,Rule_Min_Charge_Amount=@Rule_Min_Charge_Amount,Rule_Min_Consume_Amount=@Rule_Min_Consume_Amount,Rule_Min_PointCardCharge_Amount=@Rule_Min_PointCardCharge_Amount,Rules_LogicalRelationship=@Rules_LogicalRelationship WHERE Level_Code=@Level_Code";

        private string SQL_GETENTITY = "SELECT * FROM " + Tb_Prefix + "Member_Level_UpgradeRules WHERE Level_Code=@Level_Code";

        /// <summary>
        /// Same query as SQL_GETENTITY; ExistsByID only asks whether a first row exists.
        /// </summary>
        private string SQL_EXISTS_BY_ID = "SELECT * FROM " + Tb_Prefix + "Member_Level_UpgradeRules WHERE Level_Code=@Level_Code";

        private string SQL_EXISTS_BY_NAME = "SELECT * FROM "+Tb_Prefix+"Member_Level_UpgradeRules WHERE ";

        /// <summary>
        /// The inner join keeps only levels that have a rule row. Wrapping the join as derived
        /// table T lets GetDataList filter and sort on any level or rule column by its plain name,
        /// such as Level_Code, without a table alias.
        /// </summary>
        private string SQL_GETLIST = "SELECT * FROM (SELECT levelDict.*,rules.Rule_Min_Charge_Amount,rules.Rule_Min_Consume_Amount,rules.Rule_Min_PointCardCharge_Amount,rules.Rules_LogicalRelationShip FROM " + Tb_Prefix + "Member_Level_Dict levelDict INNER JOIN " + Tb_Prefix + "Member_Level_UpgradeRules rules  ON levelDict.Level_Code=rules.Level_Code) AS T";

        private string PRO_GETLIST = Tb_Prefix+"Pager201301";

        #endregion 工作 T-SQL 指令

        #region -- 工作方法 --

        /// <summary>
        /// 增加一条记录。
        /// </summary>
        /// <param name="entity">会员等级自动升级规则实体类</param>
        /// <returns>是否添加成功</returns>	
        public bool Insert(MemberLevelUpgradeRuleInfo entity)
        {
            // Built at compile time; Insert errors surface as
            // "DAL.MemberLevelUpgradeRule.MemberLevelUpgradeRule.Insert(...):" followed by the
            // original message.
            const string CODE_METHOD = CODE_PATH + "MemberLevelUpgradeRule.Insert(...):";

            try
            {
                // Assigns the shared parms field, which Update also overwrites; Delete, ExistsByID
                // and GetEntity use locals instead.
                parms = GetParameters(entity);
                int cnt = SQLHelper.ExecuteNonQuery(DBConfig.ConnectionString, CommandType.Text, SQL_INSERT, parms);
                // True when a row was inserted; a database failure lands in the catch rather than
                // returning false.
                return (cnt > 0);
            }
            catch (Exception x)
            {
                throw new Exception(CODE_METHOD + x.Message);
            }
        }

        /// <summary>
        /// 删除一条记录。
        /// </summary>
        /// <param name="level_Code">会员等级Code</param>
        /// <returns>是否删除成功</returns>		
        public bool Delete(string level_Code)
        {
            const string CODE_METHOD = CODE_PATH + "MemberLevelUpgradeRule.Delete(...):";

            try
            {
                SqlParameter[] parms = GetKeyParameter(level_Code);
                int rowCnt = SQLHelper.ExecuteNonQuery(DBConfig.ConnectionString, CommandType.Text, SQL_DELETE, parms);
                // False when no rule exists for the level, so deleting a missing rule is not an
                // error.
                return (rowCnt > 0);
            }
            catch (Exception x)
            {
                throw new Exception(CODE_METHOD + x.Message);
            }
        }

        /// <summary>
        /// 更新一条记录。
        /// </summary>
        /// <param name="entity">会员等级自动升级规则实体类</param>
        /// <returns>是否更新成功</returns>		
        public bool Update(MemberLevelUpgradeRuleInfo entity)
        {
            const string CODE_METHOD = CODE_PATH + "MemberLevelUpgradeRule.Update(...):";

            try
            {
                parms = GetParameters(entity);
                int rowCnt = SQLHelper.ExecuteNonQuery(DBConfig.ConnectionString, CommandType.Text, SQL_UPDATE, parms);
                // False when no rule row has the entity's Level_Code; Update does not insert one.
                return (rowCnt > 0);
            }
            catch (Exception x)
            {
                throw new Exception(CODE_METHOD + x.Message);
            }
        }

        /// <summary>
        /// 判断会员等级自动升级规则是否存在
        /// </summary>
        /// <param name="level_Code">会员等级Code</param>
        /// <returns>存在返回true,否则false</returns>			
        public bool ExistsByID(string level_Code)
        {
            const string CODE_METHOD = CODE_PATH + "MemberLevelUpgradeRule.ExistsByID(...):";
            bool reValue = false;

            try
            {
                SqlParameter[] parms = GetKeyParameter(level_Code);
                // The using block disposes the reader even if Read throws, which the explicit
                // Close alone would not cover.
                using (SqlDataReader reader = SQLHelper.ExecuteReader(DBConfig.ConnectionString, CommandType.Text, SQL_EXISTS_BY_ID, parms))
                {
                    if (reader.Read())
                    {
                        reValue = true;
                    }

                    reader.Close();
                }

                return reValue;
            }
            catch (Exception x)
            {
                throw new Exception(CODE_METHOD + x.Message);
            }
        }

        /// <summary>
        /// 得到单个会员等级自动升级规则实体。
        /// </summary>
        /// <param name="level_Code">会员等级Code</param>
        /// <returns>会员等级自动升级规则实体类</returns>		
        public MemberLevelUpgradeRuleInfo GetEntity(string level_Code)
        {
            const string CODE_METHOD = CODE_PATH + "MemberLevelUpgradeRule.GetEntity(...):";

            // Returned as is when no row matches, so a missing rule gives an entity with no fields
            // filled from the database, not null.
            var entity = new MemberLevelUpgradeRuleInfo();

            try
            {
                SqlParameter[] parms = GetKeyParameter(level_Code);
                using (SqlDataReader reader = SQLHelper.ExecuteReader(DBConfig.ConnectionString, CommandType.Text, SQL_GETENTITY, parms))
                {
                    if (reader.Read())
                    {
                        entity.Level_Code = reader["Level_Code"].ToString();
                        // Convert.ToDecimal throws on DBNull, so a NULL amount in any of these
                        // three columns makes GetEntity fail with the wrapped message rather than
                        // yield zero.
                        entity.Rule_Min_Charge_Amount = Convert.ToDecimal(reader["Rule_Min_Charge_Amount"]);
                        entity.Rule_Min_Consume_Amount = Convert.ToDecimal(reader["Rule_Min_Consume_Amount"]);
                        entity.Rule_Min_PointCardCharge_Amount = Convert.ToDecimal(reader["Rule_Min_PointCardCharge_Amount"]);
                        // ToString turns a NULL value into an empty string, so this field cannot
                        // make the read fail.
                        entity.Rules_LogicalRelationship = reader["Rules_LogicalRelationship"].ToString();
                    }

                    reader.Close();
                }

                return entity;
            }
            catch (Exception x)
            {
                throw new Exception(CODE_METHOD + x.Message);
            }
        }

        /// <summary>
        /// 得到会员等级自动升级规则列表
        /// </summary>
        /// <param name="sqlFilter">可以是符合T-SQL规范的任何合法的SQL(表名、列名之类的T-SQL关键词应用[]括起来.)，
        /// 也可以为空引用（Nothing 在Visual Basic中,null 在 C#中）。</param>
        /// <param name="orderBy">可以是符合T-SQL规范的任何合法的SQL，也可以为空引用
        /// （Nothing 在Visual Basic中,null 在 C#中）。</param>
        /// <returns>返回DataTable</returns>		
        public DataTable GetDataList(string sqlFilter, string orderBy)
        {
            const string CODE_METHOD = CODE_PATH + "MemberLevelUpgradeRule.GetDataList(...):";

            // Null becomes empty so that the prefix checks and the emptiness test below handle
            // both alike.
            sqlFilter = (sqlFilter == null) ? string.Empty : sqlFilter;

            // Upper-cased and trimmed only for the checks; the original sqlFilter is what gets
            // appended.
            string sqlFilterUpper = sqlFilter.ToUpper().Trim();
            // Thrown before the try, so this message does not carry the CODE_METHOD prefix.
            if (sqlFilterUpper.StartsWith("WHERE"))
                throw new Exception("参数[sqlFilter]的值不能以\"where\"开头！");

            if (sqlFilterUpper.StartsWith("AND"))
                throw new Exception("参数[sqlFilter]的值不能以\"and\"开头！");

            string sqlSelect = SQL_GETLIST;

            if (!string.IsNullOrEmpty(sqlFilter))
                sqlSelect += " WHERE 1=1" + " AND " + sqlFilter;

            if (!string.IsNullOrEmpty(orderBy))
                sqlSelect += " ORDER BY " + orderBy;

            try
            {
                DataSet ds = SQLHelper.ExecuteDataset(DBConfig.ConnectionString, CommandType.Text, sqlSelect);
                return ds.Tables[0];
            }
            catch (Exception x)
            {
                throw new Exception(CODE_METHOD + x.Message);
            }
        }

        //构造语句参数
        private SqlParameter[] GetParameters(MemberLevelUpgradeRuleInfo entity)
        {
            // Names must match the placeholders in SQL_INSERT and SQL_UPDATE; the three amounts
            // are sent as Decimal.
            return new[]
                {
                        SQLHelper.MakeInParam("@Level_Code",SqlDbType.VarChar,entity.Level_Code),
                        SQLHelper.MakeInParam("@Rule_Min_Charge_Amount",SqlDbType.Decimal,entity.Rule_Min_Charge_Amount),
                        SQLHelper.MakeInParam("@Rule_Min_Consume_Amount",SqlDbType.Decimal,entity.Rule_Min_Consume_Amount),
                        SQLHelper.MakeInParam("@Rule_Min_PointCardCharge_Amount",SqlDbType.Decimal,entity.Rule_Min_PointCardCharge_Amount),
                        SQLHelper.MakeInParam("@Rules_LogicalRelationship",SqlDbType.VarChar,entity.Rules_LogicalRelationship)
                };
        }

        //构造语句参数
        private SqlParameter[] GetKeyParameter(string level_Code)
        {
            // Used by Delete, ExistsByID and GetEntity, whose queries match on Level_Code only.
            return new[]
                {
                        SQLHelper.MakeInParam("@Level_Code",SqlDbType.VarChar,level_Code)
                };
        }
        #endregion 工作方法
    } 
}
