/*
 * Reads member level upgrade rules through static methods. Each call builds a new
 * DataAccess.MemberLevelUpgradeRule and returns its entity or DataTable. GetList maps that table
 * into MemberLevelUpgradeRuleInfo objects through ConvertDataTableToEntityList.
 * Convert_RulesRelationShip_ValueToText turns the stored rule-relationship code into display text.
 * No state is shared between calls. The data-access methods are wrapped so that failures become a
 * plain Exception prefixed with CODE_PATH and the method name.
 */
using System;
using System.Collections.Generic;
using System.Data;

namespace PRINENOR.BizComponents.SystemBasic.DataInterface
{
    /// <summary>
    /// 会员升级规则
    /// </summary>
    public class MemberLevelUpgradeRule
    {
        /// <summary>
        /// Prefix for rethrown messages, giving for example
        /// "Core.MemberLevelUpgradeRule.MemberLevelUpgradeRule.GetList(...):" followed by the
        /// original message.
        /// </summary>
        private const string CODE_PATH = "Core.MemberLevelUpgradeRule.";//此类代码路径

        #region 创建新的实例
        /// <summary>
        /// 创建自己的实例
        /// </summary>
        public MemberLevelUpgradeRule()
		{
			
		}
        #endregion

        /// <summary>
        /// 返回会员等级升级规则实体
        /// </summary>
        /// <param name="level_Code">会员等级代码</param>
        /// <returns>会员等级升级规则实体</returns>
        public static PRINENOR.BizComponents.SystemBasic.Entities.Models.MemberLevelUpgradeRuleInfo GetEntity(String level_Code)
        {
            try
            {
                DataAccess.MemberLevelUpgradeRule dataAccess = new DataAccess.MemberLevelUpgradeRule();
                // The level code is forwarded unchecked; the data-access layer defines the result
                // when no rule matches.
                return dataAccess.GetEntity(level_Code);
            }
            catch (Exception ex)
            {
                // Only the message text is kept; the caught exception is not attached as
                // InnerException.
                throw new Exception(CODE_PATH + "MemberLevelUpgradeRule.GetEntity(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 返回会员等级升级规则列表
        /// </summary>
        /// <param name="sqlFilter">查询条件</param>
        /// <param name="orderBy">排序</param>
        /// <returns>会员等级升级规则列表</returns>
        public static DataTable GetDataList(string sqlFilter, string orderBy)
        {
            try
            {
                DataAccess.MemberLevelUpgradeRule dataAccess = new DataAccess.MemberLevelUpgradeRule();
                // Filter and order strings pass through unchanged; there is no paged or count
                // variant for this data.
                return dataAccess.GetDataList(sqlFilter, orderBy);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "MemberLevelUpgradeRule.GetDataList(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 返回会员等级升级规则实体表示的不分页列表，适用于指定相应条件（可为空）来获取相应列表权限（可为空）。
        /// </summary>
        /// <param name="sqlFilter">指定的条件</param>
        /// <param name="orderBy">排序方法</param>
        /// <returns>会员等级升级规则实体表示的列表</returns>
        public static List<PRINENOR.BizComponents.SystemBasic.Entities.Models.MemberLevelUpgradeRuleInfo> GetList(string sqlFilter, string orderBy)
        {
            try
            {
                DataAccess.MemberLevelUpgradeRule dataAccess = new DataAccess.MemberLevelUpgradeRule();
                // Reading and mapping share one try, so conversion errors are reported with the
                // GetList prefix.
                DataTable dtbResult = dataAccess.GetDataList(sqlFilter, orderBy);
                List<PRINENOR.BizComponents.SystemBasic.Entities.Models.MemberLevelUpgradeRuleInfo> lstMemberLevelUpgradeRuleEntity = ConvertDataTableToEntityList(dtbResult);	//转换实体。
                return lstMemberLevelUpgradeRuleEntity;
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "MemberLevelUpgradeRule.GetList(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 将Datatable转换为会员等级升级规则实体列表。
        /// </summary>
        /// <param name="dtb">会员等级升级规则已转换为字典项的Datatable。</param>
        /// <returns>会员等级升级规则实体列表</returns>
        private static List<PRINENOR.BizComponents.SystemBasic.Entities.Models.MemberLevelUpgradeRuleInfo> ConvertDataTableToEntityList(DataTable dtb)
        {
            // One MemberLevelUpgradeRuleInfo per row, in row order; an empty table yields an empty
            // list.
            List<PRINENOR.BizComponents.SystemBasic.Entities.Models.MemberLevelUpgradeRuleInfo> lstMemberLevelUpgradeRuleInfo = new List<PRINENOR.BizComponents.SystemBasic.Entities.Models.MemberLevelUpgradeRuleInfo>();	//会员等级升级规则实体列表。
            PRINENOR.BizComponents.SystemBasic.Entities.Models.MemberLevelUpgradeRuleInfo MemberLevelUpgradeRuleInfo = null;	//会员等级升级规则实体。
            for (int i = 0; i < dtb.Rows.Count; i++)
            {
                MemberLevelUpgradeRuleInfo = new PRINENOR.BizComponents.SystemBasic.Entities.Models.MemberLevelUpgradeRuleInfo();
                DataRow dr = dtb.Rows[i];

                // All five columns read below must be present, because the DataRow indexer throws
                // ArgumentException on an unknown name. DBNull leaves a property at its
                // constructed default.
                if (dr["Level_Code"] != System.DBNull.Value) 
				{
                    MemberLevelUpgradeRuleInfo.Level_Code = dr["Level_Code"].ToString();
				}
                if (dr["Rule_Min_Charge_Amount"] != System.DBNull.Value)
                {
                    // The three amount columns go through Convert.ToDecimal, which throws on a
                    // value it cannot read as a number.
                    MemberLevelUpgradeRuleInfo.Rule_Min_Charge_Amount = Convert.ToDecimal(dr["Rule_Min_Charge_Amount"]);
                }
                if (dr["Rule_Min_Consume_Amount"] != System.DBNull.Value)
                {
                    MemberLevelUpgradeRuleInfo.Rule_Min_Consume_Amount = Convert.ToDecimal(dr["Rule_Min_Consume_Amount"]);
                }
                if (dr["Rule_Min_PointCardCharge_Amount"] != System.DBNull.Value)
                {
                    MemberLevelUpgradeRuleInfo.Rule_Min_PointCardCharge_Amount = Convert.ToDecimal(dr["Rule_Min_PointCardCharge_Amount"]);
                }
                if (dr["Rules_LogicalRelationship"] != System.DBNull.Value)
                {
                    // Kept as the raw stored code; Convert_RulesRelationShip_ValueToText turns it
                    // into display text.
                    MemberLevelUpgradeRuleInfo.Rules_LogicalRelationship = dr["Rules_LogicalRelationship"].ToString();
                }
                lstMemberLevelUpgradeRuleInfo.Add(MemberLevelUpgradeRuleInfo);
            }
            return lstMemberLevelUpgradeRuleInfo;
        }

        /// <summary>
        /// 会员升级规则逻辑关系存储字符转换为字符
        /// </summary>
        /// <param name="value">会员升级规则逻辑关系存储字符</param>
        /// <returns>逻辑关系的显示文字</returns>
        public static string Convert_RulesRelationShip_ValueToText(string value)
        {
            // "1" maps to "并且" (and) and "2" to "或者" (or); any other code, such as "3", is
            // returned as given. A null value reaches the default branch, where ToString throws
            // NullReferenceException, and this method has no wrapping try.
            switch (value)
            {
                case "1": return "并且"; 
                case "2": return "或者"; 
                default: return value.ToString(); 
            }
        }
    }
}
