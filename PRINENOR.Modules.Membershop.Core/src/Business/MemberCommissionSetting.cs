using System;
using System.Data;
using System.Collections.Generic;
using System.Data.SqlClient;

using PRINENOR.Modules.Membershop.Core.Config;
using PRINENOR.Modules.Membershop.Core.Enums;
using PRINENOR.Modules.Membershop.Core.Models;
namespace PRINENOR.Modules.Membershop.Core.Business
{
    /// <summary>
    /// 【业务逻辑层】会员分佣配置表
    /// </summary>
    public class MemberCommissionSetting
    {
        private const string CODE_PATH = "Core.MemberCommissionSetting.";

        private PRINENOR.Modules.Membershop.Core.DataAccess.MemberCommissionSetting memberCommissionSettingObj = null;

        public MemberCommissionSetting()
        {
            memberCommissionSettingObj = new PRINENOR.Modules.Membershop.Core.DataAccess.MemberCommissionSetting();
        }

        #region 增删改操作

        /// <summary>
        /// 添加 会员分佣配置表 数据
        /// </summary>
        /// <param name="entity">增加的会员分佣配置表 实体数据</param>
        /// <param name="errorMsg">自定义异常</param>
        /// <param name="args">可选参数</param>
        /// <returns>返回bool类型的值, true:添加成功、false:添加失败</returns>
        public bool Add(PRINENOR.Modules.Membershop.Core.Models.MemberCommissionSettingInfo entity,out string errorMsg, params object[] args)
        {
            errorMsg = null;

            try
            {
                return memberCommissionSettingObj.Insert(entity);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "Add(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 根据主键删除 会员分佣配置表 数据
        /// </summary>
        /// <param name="level">会员级别</param>
        /// <param name="errorMsg">自定义异常</param>
        /// <param name="args">可选参数</param>
        /// <returns>返回 bool类型的值, true:删除成功、false:删除失败</returns>
        public bool Delete(int level, out string errorMsg, params object[] args)
        {
            errorMsg = null;

            try
            {
                return memberCommissionSettingObj.Delete(level);
            }
            catch (Exception ex)
            {
                
                throw new Exception(CODE_PATH + "Delete(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 根据实体更新 会员分佣配置表 数据
        /// </summary>
        /// <param name="entity">要更新的会员分佣配置表 实体</param>
        /// <param name="errorMsg">自定义异常</param>
        /// <param name="args">可选参数</param>
        /// <returns>返回 bool类型的值, true:更新成功、false:更新失败</returns>
        public bool Update(PRINENOR.Modules.Membershop.Core.Models.MemberCommissionSettingInfo entity, out string errorMsg, params object[] args)
        {
            errorMsg = null;

            try
            {
                return memberCommissionSettingObj.Update(entity);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "Update(...):" + ex.Message);
            }
        }
        #endregion

        #region 查询操作

        /// <summary>
        /// 判断 会员分佣配置表 是否存在
        /// </summary>
        /// <param name="level">会员级别</param>
        /// <returns>返回 bool类型的值, true:存在、false:不存在 </returns>
        public bool ExistsByID(int level)
        {
            try
            {
                return memberCommissionSettingObj.ExistsByID(level);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "ExistsByID(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 根据主键获取 会员分佣配置表 实体数据
        /// </summary>
        /// <param name="level">会员级别</param>
        /// <returns>返回的是 会员分佣配置表 实体数据</returns>
        public PRINENOR.Modules.Membershop.Core.Models.MemberCommissionSettingInfo GetEntity(int level)
        {
            try
            {
                return memberCommissionSettingObj.GetEntity(level);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "GetEntity(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 获取 会员分佣配置表 的数据列表
        /// </summary>
        /// <param name="sqlFilter">查询参数，如：WHERE (m.TMCUST_Code LIKE @key OR m.TMCUST_Name LIKE @key OR m.TMCUST_IDCard LIKE @key)</param>
        /// <param name="orderBy">排序参数，如：ORDER BY Create_Time DESC</param>
        /// <returns>返回 数据表 的实体对象</returns>
        public DataTable GetDataList(string sqlFilter, string orderBy)
        {
            try
            {
                return memberCommissionSettingObj.GetDataList(sqlFilter, orderBy);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "GetDataList(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 根据分页获取 会员分佣配置表 的数据列表
        /// </summary>
        /// <param name="currPage">当前页码，如：1</param>
        /// <param name="pageSize">每页显示的记录数，如：10</param>
        /// <param name="sqlFilter">查询参数，如：WHERE (m.TMCUST_Code LIKE @key OR m.TMCUST_Name LIKE @key OR m.TMCUST_IDCard LIKE @key)</param>
        /// <param name="orderBy">排序参数，如：ORDER BY Create_Time DESC</param>
        /// <returns>返回 数据表 的实体对象</returns>
        public DataTable GetDataList(int currPage, int pageSize, string sqlFilter, string orderBy)
        {
            try
            {
                return memberCommissionSettingObj.GetDataList(currPage, pageSize, sqlFilter, orderBy);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "GetDataList(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 获取 会员分佣配置表 的数据列表行数
        /// </summary>
        /// <param name="sqlFilter">查询参数，如：WHERE (m.TMCUST_Code LIKE @key OR m.TMCUST_Name LIKE @key OR m.TMCUST_IDCard LIKE @key)</param>
        /// <returns>返回 数据表 的数据列表行数</returns>
        public int GetDataListCnt(string sqlFilter)
        {
            try
            {
                return memberCommissionSettingObj.GetDataListCnt(sqlFilter);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "GetDataListCnt(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 获取 会员分佣配置表 的实体列表
        /// </summary>
        /// <param name="sqlFilter">查询参数，如：WHERE (m.TMCUST_Code LIKE @key OR m.TMCUST_Name LIKE @key OR m.TMCUST_IDCard LIKE @key)</param>
        /// <param name="orderBy">排序参数，如：ORDER BY Create_Time DESC</param>
        /// <returns>返回 会员分佣配置表 的实体列表</returns>
        public List<PRINENOR.Modules.Membershop.Core.Models.MemberCommissionSettingInfo> GetList(string sqlFilter, string orderBy)
        {
            try
            {
                DataTable dtb = memberCommissionSettingObj.GetDataList(sqlFilter, orderBy);
                return ConvertDataTableToEntityList(dtb);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "GetList(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 获取 会员分佣配置表 的实体列表
        /// </summary>
        /// <param name="sqlFilter">查询参数，如：WHERE (m.TMCUST_Code LIKE @key OR m.TMCUST_Name LIKE @key OR m.TMCUST_IDCard LIKE @key)</param>
        /// <param name="orderBy">排序参数，如：ORDER BY Create_Time DESC</param>
        /// <param name="trans">数据库事务对象</param>
        /// <returns>返回 会员分佣配置表 的实体列表</returns>
        public List<PRINENOR.Modules.Membershop.Core.Models.MemberCommissionSettingInfo> GetList(string sqlFilter, string orderBy,SqlTransaction trans)
        {
            try
            {
                DataTable dtb = memberCommissionSettingObj.GetDataList(sqlFilter, orderBy,trans);
                return ConvertDataTableToEntityList(dtb);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "GetList(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 分页获取 会员分佣配置表 的实体列表
        /// </summary>
        /// <param name="currPage">当前页码，如：1</param>
        /// <param name="pageSize">每页显示的记录数，如：10</param>
        /// <param name="sqlFilter">查询参数，如：WHERE (m.TMCUST_Code LIKE @key OR m.TMCUST_Name LIKE @key OR m.TMCUST_IDCard LIKE @key)</param>
        /// <param name="orderBy">排序参数，如：ORDER BY Create_Time DESC</param>
        /// <returns>返回 会员分佣配置表 的实体列表</returns>
        public List<PRINENOR.Modules.Membershop.Core.Models.MemberCommissionSettingInfo> GetList(int currPage, int pageSize, string sqlFilter, string orderBy)
        {
            try
            {
                DataTable dtb = memberCommissionSettingObj.GetDataList(currPage, pageSize, sqlFilter, orderBy);
                return ConvertDataTableToEntityList(dtb);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "GetList(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 带TopX获取 会员分佣配置表 的数据列表
        /// </summary>
        /// <param name="topNum">顶部X行数,如:top 10</param>
        /// <param name="sqlFilter">查询参数，如：WHERE (m.TMCUST_Code LIKE @key OR m.TMCUST_Name LIKE @key OR m.TMCUST_IDCard LIKE @key)</param>
        /// <param name="orderBy">排序参数，如：ORDER BY Create_Time DESC</param>
        /// <returns>返回 数据表 的实体对象</returns>
        public DataTable GetTopXDataList(int topNum, string sqlFilter, string orderBy)
        {
            try
            {
                return memberCommissionSettingObj.GetTopXDataList(topNum,sqlFilter, orderBy);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "GetTopXDataList(...):" + ex.Message);
            }
        }
        #endregion

        #region 类型转换

        /// <summary>
        /// 将 DataTable 数据表 转换为 会员分佣配置表 的实体列表
        /// </summary>
        /// <param name="dtb">数据表 的数据对象</param>
        /// <returns>返回 会员分佣配置表 的实体列表</returns>
        private List<PRINENOR.Modules.Membershop.Core.Models.MemberCommissionSettingInfo> ConvertDataTableToEntityList(DataTable dtb)
        {
            try
            {
                List<PRINENOR.Modules.Membershop.Core.Models.MemberCommissionSettingInfo> lstEntitys = new List<PRINENOR.Modules.Membershop.Core.Models.MemberCommissionSettingInfo>();
                PRINENOR.Modules.Membershop.Core.Models.MemberCommissionSettingInfo entity = null;
                for (int i = 0; i < dtb.Rows.Count; i++)
                {
                    entity = new PRINENOR.Modules.Membershop.Core.Models.MemberCommissionSettingInfo();
                    DataRow row = dtb.Rows[i];
                    entity = memberCommissionSettingObj.ConvertDataRowToEntity(row);

                    lstEntitys.Add(entity);
                }
                return lstEntitys;
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "ConvertDataTableToEntityList(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 将 DataRow 数据行转换为 会员分佣配置表 的实体数据
        /// </summary>
        /// <param name="row">数据行 的数据对象</param>
        /// <returns>返回 会员分佣配置表 的实体数据</returns>
        public PRINENOR.Modules.Membershop.Core.Models.MemberCommissionSettingInfo ConvertDataRowToEntity(DataRow row)
        {
            try
            {
                return memberCommissionSettingObj.ConvertDataRowToEntity(row);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "ConvertDataRowToEntity(...):" + ex.Message);
            }
        }
        #endregion
    }
}
