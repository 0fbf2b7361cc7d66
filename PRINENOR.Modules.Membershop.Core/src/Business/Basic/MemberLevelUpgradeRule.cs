/*
 * Wraps a data-access object for member level upgrade rules, keyed by a string level code, and
 * rewraps every exception with the CODE_PATH prefix while keeping only its message. GetList runs
 * the same query as GetDataList and maps each row to an entity here, field by field. A static
 * helper turns the stored logical-relationship value into display text.
 */
using System;
using System.Data;
using System.Web;
using System.Collections.Generic;
using PRINENOR.BizComponents;
using PRINENOR.BizComponents.SystemBasic.Entities.Models;
using PRINENOR.Modules.Membershop.Core.Config;
using PRINENOR.Modules.Membershop.Core.DataAccess;
using PRINENOR.Utils;

namespace PRINENOR.Modules.Membershop.Core.Business.Basic
{
    /// <summary>
    /// 会员等级升级规则逻辑处理类
    /// </summary>
    public class MemberLevelUpgradeRule
    {
        #region 变量及属性

        private const string CODE_PATH = "Core.MemberLevelUpgradeRule.";

        /// <summary>
        /// Created once in the constructor and shared by all instance methods; each call is a
        /// single operation with no transaction here.
        /// </summary>
        private PRINENOR.Modules.Membershop.Core.DataAccess.Basic.MemberLevelUpgradeRule memberLevelUpgradeRuleObj;

        #endregion
        #region 构造函数

        public MemberLevelUpgradeRule()
		{
			memberLevelUpgradeRuleObj = new PRINENOR.Modules.Membershop.Core.DataAccess.Basic.MemberLevelUpgradeRule();
		}
		#endregion

        #region 基础方法

        /// <summary>
		/// 插入MemberLevelUpgradeRule数据
        /// </summary>
        public bool Add(MemberLevelUpgradeRuleInfo entity, out string errorMsg, params object[] args)
		{
            // errorMsg is always null on return; failures surface as exceptions, and the bool
            // comes straight from the data-access Insert.
            errorMsg = null;
            try
            {
                return memberLevelUpgradeRuleObj.Insert(entity);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "MemberLevelUpgradeRule.Add(...):" + ex.Message);
            }
        }

		/// <summary>
		/// 根据编码删除MemberLevelUpgradeRule表数据
		/// </summary>
        public bool Delete(string level_Code, out string errorMsg, params object[] args)
        {
            errorMsg = null;
            try
            {
                // Rows are addressed by Level_Code, the same key ExistsByID and GetEntity use.
                return memberLevelUpgradeRuleObj.Delete(level_Code);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "MemberLevelUpgradeRule.Delete(...):" + ex.Message);
            }
        }

		/// <summary>
		/// 更新MemberLevelUpgradeRule数据
		/// </summary>
        public bool Update(MemberLevelUpgradeRuleInfo entity, out string errorMsg, params object[] args)
		{
            errorMsg = null;
            try
            {
                return memberLevelUpgradeRuleObj.Update(entity);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "MemberLevelUpgradeRule.Update(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 根据指定编码判定MemberLevelUpgradeRule表中是否已经存在
        /// </summary>
        public bool ExistsByID(string level_Code)
        {
            try
            {
                return memberLevelUpgradeRuleObj.ExistsByID(level_Code);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "MemberLevelUpgradeRule.ExistsByID(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 根据指定编码获取MemberLevelUpgradeRule数据实体
        /// </summary>
        public MemberLevelUpgradeRuleInfo GetEntity(string level_Code)
        {
            try
            {
                return memberLevelUpgradeRuleObj.GetEntity(level_Code);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "MemberLevelUpgradeRule.GetEntity(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 根据指定条件获取MemberLevelUpgradeRule表数据集
        /// </summary>
        public DataTable GetDataList(string sqlFilter, string orderBy)
        {
            try
            {
                return memberLevelUpgradeRuleObj.GetDataList(sqlFilter, orderBy);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "MemberLevelUpgradeRule.GetDataList(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 根据指定条件获取MemberLevelUpgradeRule表数据集实体列表
        /// </summary>
        public List<MemberLevelUpgradeRuleInfo> GetList(string sqlFilter, string orderBy)
        {
            try
            {
                // Mapping happens inside this try, so a missing column or bad value in
                // ConvertDataTableToEntityList is rewrapped with the GetList prefix.
                DataTable dtb = memberLevelUpgradeRuleObj.GetDataList(sqlFilter, orderBy);
                return ConvertDataTableToEntityList(dtb);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "MemberLevelUpgradeRule.GetList(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 将数据集转换为实体列表
        /// </summary>
        private List<MemberLevelUpgradeRuleInfo> ConvertDataTableToEntityList(DataTable dtb)
        {
            // No try here; exceptions reach the caller's handler. An empty table gives an empty
            // list.
            List<MemberLevelUpgradeRuleInfo> lst = new List<MemberLevelUpgradeRuleInfo>();
            MemberLevelUpgradeRuleInfo entity = null;
            for (int i = 0; i < dtb.Rows.Count; i++)
            {
                entity = new MemberLevelUpgradeRuleInfo();
                DataRow row = dtb.Rows[i];

                // Each field is set only when its column is not DBNull, so null columns leave the
                // entity's default value; a column absent from the table makes the indexer throw.
                if (row["Level_Code"] != DBNull.Value) { entity.Level_Code = row["Level_Code"].ToString(); }
                // Amount columns go through Convert.ToDecimal, which accepts any numeric database
                // type, e.g. an int 500 becomes 500m.
                if (row["Rule_Min_Charge_Amount"] != DBNull.Value) { entity.Rule_Min_Charge_Amount = Convert.ToDecimal(row["Rule_Min_Charge_Amount"]); }
                if (row["Rule_Min_Consume_Amount"] != DBNull.Value) { entity.Rule_Min_Consume_Amount = Convert.ToDecimal(row["Rule_Min_Consume_Amount"]); }
                if (row["Rule_Min_PointCardCharge_Amount"] != DBNull.Value) { entity.Rule_Min_PointCardCharge_Amount = Convert.ToDecimal(row["Rule_Min_PointCardCharge_Amount"]); }
                if (row["Rules_LogicalRelationship"] != DBNull.Value) { entity.Rules_LogicalRelationship = row["Rules_LogicalRelationship"].ToString(); }

                lst.Add(entity);
            }
            return lst;
        }

        //将等级逻辑关系的值转换为对应的文字
        //[值：逻辑与 1、逻辑或 2]
        public static string Convert_RulesRelationShip_ValueToText(string value)
        {
            // Maps "1" to the text for logical AND and "2" to that for OR; any other value is
            // returned as given, e.g. "3" gives "3". A null value falls past both cases and
            // value.ToString() then throws NullReferenceException.
            switch (value)
            {
                case "1":
                    return "并且";
                case "2":
                    return "或者";
            }
            return value.ToString();
        }

        #endregion
    }
}
