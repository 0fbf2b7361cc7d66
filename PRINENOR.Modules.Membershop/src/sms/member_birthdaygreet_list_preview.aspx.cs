/*
 * Lists the members whose birthday falls on the month and day given in the birthdate query string,
 * with paged display and an Excel export of the full set. On first load, Page_Load builds
 * SqlCondition and OrderBy and stores the total count in RdCnt. Later paging requests arrive
 * through Act, which calls LoadMainData to fetch one page with that same condition and renders
 * rpMain into result. The export reads the same condition and order without paging, copies a fixed
 * set of columns into a new table and hands it to ExcelHelper.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Globalization;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using PRINENOR.FX.WebBase;
using PRINENOR.Modules.Membershop.Core.Business;
using PRINENOR.Modules.Membershop.Core.Models;
using PRINENOR.Modules.Membershop.Core.Models.SMS;
using PRINENOR.Modules.Membershop.Core.Business.Basic;
using PRINENOR.Modules.Membershop.Core.Models.Basic;
using PRINENOR.BizComponents.CommonEntities.Enums;
using PRINENOR.BizComponents.Member.Entities.Enums;
using PRINENOR.Modules.Membershop.Core.Enums.SMS;
using PRINENOR.Modules.Membershop.WebBase;
using PRINENOR.Utils;
using PRINENOR.BizComponents.Member.API;

namespace PRINENOR.Modules.Membershop.sms
{
    public partial class member_birthdaygreet_list_preview : BasePage_EditList_Pager_NoFresh
    {
        #region 页面初始化
        /// <summary>
        /// 页面初始化
        /// </summary>
        private void Page_Load(object sender, EventArgs e)
        {
            if (!Page.IsPostBack)
            {
                #region 预加载
                SaveCurrentPageIndex(hfCurrPage);

                IfSearch = false;

                // The always-true seed lets every later filter be appended with a leading " AND "
                // without checking whether it is the first clause.
                SqlCondition = "1>0";
                OrderBy = "MemberID ASC";
                #region 处理生日入参
                // Dashes are swapped for '|' before the filter call and back afterwards, so any
                // change the filter makes to '-' does not reach the date separators; doubling
                // single quotes keeps the value inside the SQL string literal.
                string birthdate = (Request.QueryString["birthdate"] ?? "").Replace("-", "|");
                string secValue = SecurityHelper.FiltrateSqlInjectionCharacters(birthdate);
                string birthdateStr = secValue.Replace("|", "-").Replace("'", "''");
                if (string.IsNullOrEmpty(birthdateStr))
                {
                    // With no birthdate given, the condition still gets a well-formed date:
                    // DateHelper.NULL_DATE in invariant yyyy-MM-dd form.
                    birthdateStr = DateHelper.NULL_DATE.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture);
                }
                #endregion
                // Only month and day are compared, so the year is ignored; for
                // birthdate=1990-05-17 this matches month 5 and day 17, meaning every member born
                // on 17 May in any year.
                SqlCondition += " AND (month(BirthDate) = month('" + birthdateStr + "') and day(BirthDate) = day('" + birthdateStr + "'))";
                IfSearch = true;

                // The total is counted once here; later PageTo requests reuse it, and only
                // CompletePageTo counts again.
                RdCnt = PRINENOR.BizComponents.Member.API.Member.GetMemberDataListCnt(SqlCondition);
                #endregion

            }

        }
        /// <summary>
        /// 载入列表页主要数据
        /// </summary>
        /// <param name="currPage"></param>
        /// <returns></returns>
        private bool LoadMainData(int currPage)
        {
            try
            {
                string orderBy = OrderBy;

                // The page uses the same SqlCondition and OrderBy as the count, so the page rows
                // and the total describe the same set.
                DataTable data = PRINENOR.BizComponents.Member.API.Member.GetMemberDataList(currPage, PageSize, SqlCondition, orderBy);


                BindDataAndPager(currPage, data);
                return true;
            }
            catch (Exception ex)
            {
                // The message is left in result and false is returned, so Act skips rendering and
                // the caller receives the error text instead of HTML.
                result = "绑定数据时发生异常：" + ex.Message;
                return false;
            }
        }

        #endregion
        #region 公共控制事件方法
        /// <summary>
        /// 统一的Ajax动作型事件处理方法
        /// </summary>
        /// <param name="actName"></param>
        /// <param name="customArg"></param>
        /// <param name="pageIndex"></param>
        protected override void Act(string actName, string customArg, string pageIndex)
        {
            // Both paging actions reload the requested page; CompletePageTo first recounts so the
            // total reflects rows that changed since the first load.
            if (actName == "PageTo" || actName == "CompletePageTo")
            {
                if (actName == "CompletePageTo")
                {
                    RdCnt = PRINENOR.BizComponents.Member.API.Member.GetMemberDataListCnt(SqlCondition);
                }

                if (!LoadMainData(int.Parse(pageIndex)))
                {
                    return;
                }
                // Renders the freshly bound repeater to HTML and returns it through result.
                result = new Utils.Control().RenderControl(rpMain);
                return;
            }

            // customArg is expected as "ids$rid": the comma-separated ids before the '$' and a
            // second value after it; without a '$', index 1 throws.
            string sRid = customArg.Split('$')[1];
            string sDataIds = customArg.Split('$')[0];

            // An empty id list ends the response with an ERROR| message instead of continuing.
            if (sDataIds.Length == 0)
            {
                Response.Write("ERROR|参数[ids]的长度为0!");
                Response.End();
            }

            string[] dataIds = sDataIds.Split(',');
        }
        #endregion

        #region 导出Excel事件
        /// <summary>
        /// 导出Excel
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected void lbnExportToExcel_Click(object sender, EventArgs e)
        {
            string orderBy = OrderBy;
            // This overload takes no page arguments, so the export covers every matching member,
            // not just the visible page.
            DataTable dt = PRINENOR.BizComponents.Member.API.Member.GetMemberDataList(SqlCondition, orderBy);

            DataTable dt_excel = new DataTable();

            #region 表结构定义
            dt_excel.TableName = "会员列表";

            // These entries fix which source fields are exported and their Chinese captions; since
            // none sets DataType, every column gets the DataColumn default of string.
            List<DataColumn> cols = new List<DataColumn>(){
                new DataColumn(){ColumnName = "MemberID",Caption = "会员ID"},
                new DataColumn(){ColumnName= "Member_Name",Caption="会员姓名"},
                new DataColumn(){ColumnName= "IDCardNo",Caption="身份证号"},
                new DataColumn(){ColumnName="CardNo",Caption="会员卡号"},
                new DataColumn(){ColumnName="MobileNo",Caption="手机号"},
                new DataColumn(){ColumnName="BirthDate",Caption="出生日期"},
                new DataColumn(){ColumnName="Account_Balance",Caption="账户余额"},
                new DataColumn(){ColumnName="Level_Name",Caption="会员级别"},
                new DataColumn(){ColumnName="Account_Points",Caption="账户积分"},
                new DataColumn(){ColumnName="Create_Date",Caption="办卡日期"},
                new DataColumn(){ColumnName="Salesman_Name",Caption="客户经理"},
                new DataColumn(){ColumnName="Introducer_Name",Caption="推荐人"},
                new DataColumn(){ColumnName="Introducer_ID",Caption="推荐人ID"},
                new DataColumn(){ColumnName="Status",Caption="会员状态"},
            };
            #endregion

            foreach (DataColumn col in cols)
            {
                DataColumn newCol = new DataColumn();
                newCol.ColumnName = col.ColumnName;
                newCol.DataType = col.DataType;
                newCol.Caption = col.Caption;
                dt_excel.Columns.Add(newCol);
            }

            foreach (DataRow dr in dt.Rows)
            {
                DataRow row = dt_excel.NewRow();
                #region 特殊处理 只会备份有限字段

                foreach (DataColumn col in dt_excel.Columns)
                {
                    // Values are copied by column name, so the source table must contain every
                    // listed column or this indexer throws.
                    row[col.ColumnName] = dr[col.ColumnName];
                    if (col.ColumnName == "Status")
                    {
                        // Status is stored as a raw value and is replaced with its display text
                        // for the spreadsheet.
                        row[col.ColumnName] = PRINENOR.BizComponents.Member.Entities.Enums.MemberStatusConverter.Convert_Value_ToText(dr[col.ColumnName].ToString());
                    }
                }
                #endregion
                dt_excel.Rows.Add(row);
            }

            List<DataTable> dts = new List<DataTable>(){dt_excel};
            ExcelHelper.ExportToExcel_AspNet(dt_excel.TableName, dts, "");
        }
        #endregion
        #region 公共属性
        /// <summary>
        /// 主数据绑定对象
        /// </summary>
        protected override Repeater RpMainData
        {
            // Gives the base page the repeater it binds and pages.
            get { return rpMain; }
        }
        #endregion
    }
}
