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
    /// 【业务逻辑层】会员分佣月报表
    /// </summary>
    public class MemberCommissionMonthReport
    {
        private const string CODE_PATH = "Core.MemberCommissionMonthReport.";

        private PRINENOR.Modules.Membershop.Core.DataAccess.MemberCommissionMonthReport memberCommissionMonthReportObj = null;

        public MemberCommissionMonthReport()
        {
            memberCommissionMonthReportObj = new PRINENOR.Modules.Membershop.Core.DataAccess.MemberCommissionMonthReport();
        }

        #region 增删改操作

        /// <summary>
        /// 添加 会员分佣月报表 数据
        /// </summary>
        /// <param name="entity">增加的会员分佣月报表 实体数据</param>
        /// <param name="trans">数据库事务对象</param>
        /// <param name="errorMsg">自定义异常</param>
        /// <param name="args">可选参数</param>
        /// <returns>返回bool类型的值, true:添加成功、false:添加失败</returns>
        public bool Add(PRINENOR.Modules.Membershop.Core.Models.MemberCommissionMonthReportInfo entity,SqlTransaction trans, out string errorMsg, params object[] args)
        {
            errorMsg = null;

            try
            {
                return memberCommissionMonthReportObj.Insert(entity,trans);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "Add(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 根据主键删除 会员分佣月报表 数据
        /// </summary>
        /// <param name="memberID">会员ID</param>
        /// <param name="monthStr">统计月份，如：2014-09</param>
        /// <param name="errorMsg">自定义异常</param>
        /// <param name="args">可选参数</param>
        /// <returns>返回 bool类型的值, true:删除成功、false:删除失败</returns>
        public bool Delete(string memberID, string monthStr, out string errorMsg, params object[] args)
        {
            errorMsg = null;

            try
            {
                return memberCommissionMonthReportObj.Delete(memberID, monthStr);
            }
            catch (Exception ex)
            {
                
                throw new Exception(CODE_PATH + "Delete(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 根据实体更新 会员分佣月报表 数据
        /// </summary>
        /// <param name="entity">要更新的会员分佣月报表 实体</param>
        /// <param name="trans">数据库事务对象</param>
        /// <param name="errorMsg">自定义异常</param>
        /// <param name="args">可选参数</param>
        /// <returns>返回 bool类型的值, true:更新成功、false:更新失败</returns>
        public bool Update(PRINENOR.Modules.Membershop.Core.Models.MemberCommissionMonthReportInfo entity,SqlTransaction trans, out string errorMsg, params object[] args)
        {
            errorMsg = null;

            try
            {
                return memberCommissionMonthReportObj.Update(entity, trans);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "Update(...):" + ex.Message);
            }
        }
        #endregion

        #region 查询操作

        /// <summary>
        /// 判断 会员分佣月报表 是否存在
        /// </summary>
        /// <param name="memberID">会员ID</param>
        /// <returns>返回 bool类型的值, true:存在、false:不存在 </returns>
        public bool ExistsByID(string memberID)
        {
            try
            {
                return memberCommissionMonthReportObj.ExistsByID(memberID);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "ExistsByID(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 根据主键获取 会员分佣月报表 实体数据
        /// </summary>
        /// <param name="memberID">会员ID</param>
        /// <param name="monthStr">统计月份，如：2014-09</param>
        /// <param name="trans">数据库事务对象</param>
        /// <returns>返回的是 会员分佣月报表 实体数据</returns>
        public PRINENOR.Modules.Membershop.Core.Models.MemberCommissionMonthReportInfo GetEntity(string memberID, string monthStr, SqlTransaction trans)
        {
            try
            {
                return memberCommissionMonthReportObj.GetEntity(memberID,monthStr, trans);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "GetEntity(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 获取 会员分佣月报表 的数据列表
        /// </summary>
        /// <param name="sqlFilter">查询参数，如：WHERE (m.TMCUST_Code LIKE @key OR m.TMCUST_Name LIKE @key OR m.TMCUST_IDCard LIKE @key)</param>
        /// <param name="orderBy">排序参数，如：ORDER BY Create_Time DESC</param>
        /// <returns>返回 数据表 的实体对象</returns>
        public DataTable GetDataList(string sqlFilter, string orderBy)
        {
            try
            {
                return memberCommissionMonthReportObj.GetDataList(sqlFilter, orderBy);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "GetDataList(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 根据分页获取 会员分佣月报表 的数据列表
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
                return memberCommissionMonthReportObj.GetDataList(currPage, pageSize, sqlFilter, orderBy);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "GetDataList(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 获取 会员分佣月报表 的数据列表行数
        /// </summary>
        /// <param name="sqlFilter">查询参数，如：WHERE (m.TMCUST_Code LIKE @key OR m.TMCUST_Name LIKE @key OR m.TMCUST_IDCard LIKE @key)</param>
        /// <returns>返回 数据表 的数据列表行数</returns>
        public int GetDataListCnt(string sqlFilter)
        {
            try
            {
                return memberCommissionMonthReportObj.GetDataListCnt(sqlFilter);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "GetDataListCnt(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 获取 会员分佣月报表 的实体列表
        /// </summary>
        /// <param name="sqlFilter">查询参数，如：WHERE (m.TMCUST_Code LIKE @key OR m.TMCUST_Name LIKE @key OR m.TMCUST_IDCard LIKE @key)</param>
        /// <param name="orderBy">排序参数，如：ORDER BY Create_Time DESC</param>
        /// <returns>返回 会员分佣月报表 的实体列表</returns>
        public List<PRINENOR.Modules.Membershop.Core.Models.MemberCommissionMonthReportInfo> GetList(string sqlFilter, string orderBy)
        {
            try
            {
                DataTable dtb = memberCommissionMonthReportObj.GetDataList(sqlFilter, orderBy);
                return ConvertDataTableToEntityList(dtb);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "GetList(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 分页获取 会员分佣月报表 的实体列表
        /// </summary>
        /// <param name="currPage">当前页码，如：1</param>
        /// <param name="pageSize">每页显示的记录数，如：10</param>
        /// <param name="sqlFilter">查询参数，如：WHERE (m.TMCUST_Code LIKE @key OR m.TMCUST_Name LIKE @key OR m.TMCUST_IDCard LIKE @key)</param>
        /// <param name="orderBy">排序参数，如：ORDER BY Create_Time DESC</param>
        /// <returns>返回 会员分佣月报表 的实体列表</returns>
        public List<PRINENOR.Modules.Membershop.Core.Models.MemberCommissionMonthReportInfo> GetList(int currPage, int pageSize, string sqlFilter, string orderBy)
        {
            try
            {
                DataTable dtb = memberCommissionMonthReportObj.GetDataList(currPage, pageSize, sqlFilter, orderBy);
                return ConvertDataTableToEntityList(dtb);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "GetList(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 带TopX获取 会员分佣月报表 的数据列表
        /// </summary>
        /// <param name="topNum">顶部X行数,如:top 10</param>
        /// <param name="sqlFilter">查询参数，如：WHERE (m.TMCUST_Code LIKE @key OR m.TMCUST_Name LIKE @key OR m.TMCUST_IDCard LIKE @key)</param>
        /// <param name="orderBy">排序参数，如：ORDER BY Create_Time DESC</param>
        /// <returns>返回 数据表 的实体对象</returns>
        public DataTable GetTopXDataList(int topNum, string sqlFilter, string orderBy)
        {
            try
            {
                return memberCommissionMonthReportObj.GetTopXDataList(topNum,sqlFilter, orderBy);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "GetTopXDataList(...):" + ex.Message);
            }
        }
        #endregion

        #region 类型转换

        /// <summary>
        /// 将 DataTable 数据表 转换为 会员分佣月报表 的实体列表
        /// </summary>
        /// <param name="dtb">数据表 的数据对象</param>
        /// <returns>返回 会员分佣月报表 的实体列表</returns>
        private List<PRINENOR.Modules.Membershop.Core.Models.MemberCommissionMonthReportInfo> ConvertDataTableToEntityList(DataTable dtb)
        {
            try
            {
                List<PRINENOR.Modules.Membershop.Core.Models.MemberCommissionMonthReportInfo> lstEntitys = new List<PRINENOR.Modules.Membershop.Core.Models.MemberCommissionMonthReportInfo>();
                PRINENOR.Modules.Membershop.Core.Models.MemberCommissionMonthReportInfo entity = null;
                for (int i = 0; i < dtb.Rows.Count; i++)
                {
                    entity = new PRINENOR.Modules.Membershop.Core.Models.MemberCommissionMonthReportInfo();
                    DataRow row = dtb.Rows[i];
                    entity = memberCommissionMonthReportObj.ConvertDataRowToEntity(row);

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
        /// 将 DataRow 数据行转换为 会员分佣月报表 的实体数据
        /// </summary>
        /// <param name="row">数据行 的数据对象</param>
        /// <returns>返回 会员分佣月报表 的实体数据</returns>
        public PRINENOR.Modules.Membershop.Core.Models.MemberCommissionMonthReportInfo ConvertDataRowToEntity(DataRow row)
        {
            try
            {
                return memberCommissionMonthReportObj.ConvertDataRowToEntity(row);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "ConvertDataRowToEntity(...):" + ex.Message);
            }
        }
        #endregion
    }
}
