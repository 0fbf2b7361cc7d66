/*
 * Builds a per-day sales total report for one charge item in the current shop. Page_Load checks
 * the itemcode value and builds a SQL filter from shop, item and a date window. The window is the
 * last seven days by default, or begindate/enddate when issearch is present, and the filter goes
 * to Stat.Get_ItemSale_ByDay_DataList. The returned rows are spread over every calendar day
 * between the two text-box dates, so days without sales show 0.00. The result is summed into
 * totalCharges, counted into RdCnt and bound to rpMain. All of this runs only on the first load,
 * so on postbacks the public fields keep their initial values.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Globalization;

using PRINENOR.FX.Core;
using PRINENOR.FX.WebBase;
using PRINENOR.Utils;
using PRINENOR.BizComponents;
using PRINENOR.BizComponents.CommonEntities.Models;
using PRINENOR.BizComponents.SystemBasic;
using PRINENOR.BizComponents.SystemBasic.Entities;
using PRINENOR.BizComponents.SystemBasic.Entities.Models;
using PRINENOR.BizComponents.SystemBasic.DataInterface;
using PRINENOR.BizComponents.Member;
using PRINENOR.BizComponents.Member.Entities;
using PRINENOR.BizComponents.Member.Entities.Models;
using PRINENOR.Modules.Membershop;
using PRINENOR.Modules.Membershop.Core;
using PRINENOR.Modules.Membershop.WebBase;

using PRINENOR.Modules.Membershop.Core.Business.Query;

namespace PRINENOR.Modules.MembershopMobile.query.stat
{
    public class sale_analysis_itemsale_byday : PRINENOR.Modules.MembershopMobile.WebBase.BasePage_Admin
    {
        Stat statObj = new Stat();

        /// <summary>
        /// One row per calendar day in the window, with the same columns as the query result;
        /// ChargeDate holds MM.dd text and TotalCharges a two-decimal string. It stays null on
        /// postbacks.
        /// </summary>
        public DataTable dtbData;
        /// <summary>
        /// Sum of TotalCharges over dtbData; it stays zero when the window is empty or nothing was
        /// sold.
        /// </summary>
        public decimal totalCharges = 0;
        /// <summary>
        /// Number of day rows bound, which is the number of days in the window counted inclusively;
        /// the default window gives 7.
        /// </summary>
        public int RdCnt = 0;

        #region 页面控件

        protected HtmlForm Form1;
        protected Literal ltStatDateRange;
        protected Repeater rpMain;
        protected Label lblHidden;
        protected PRINENOR.Controls.TextBox txtBeginDate;
        protected PRINENOR.Controls.TextBox txtEndDate;

        #endregion

        protected void Page_Load(object sender, EventArgs e)
        {
            //接收商品项目参数
            string itemCode = SecurityHelper.FiltrateSqlInjectionCharacters(Request.QueryString["itemcode"]);
            // A missing or empty itemcode, after filtering, ends the response before any query
            // runs; the return keeps the rest of the method from running.
            if (string.IsNullOrEmpty(itemCode))
            {
                Response.Write("参数[itemCode]的值无效!");
                Response.End();
                return;
            }

            //不是页面回传时执行的代码部分（仅初次载入页面时执行的代码）
            if (!this.Page.IsPostBack)
            {
                #region 加载商品项目数据（供导出使用）
                //重装基础数据
                string sqlCondition = "Shop_Code='" + base.ShopCode + "'";

                // The code treats RID 0 as an item that does not exist or was deleted, and answers
                // it with a message instead of an empty report.
                ChargeItemInfo chargeItem = ChargeItem.GetEntityByItemCode(itemCode);
                if (chargeItem.RID == 0)
                {
                    Response.Write("该项目不存在或已经删除!");
                    Response.End();
                    return;
                }

                // Single quotes are doubled so the code stays inside its quoted SQL literal; from
                // here the filter limits rows to this shop and this item.
                sqlCondition = sqlCondition + " AND (Item_Code='" + itemCode.Replace("'", "''") + "')";
                #endregion

                if (base.Request.QueryString["issearch"] == null)
                {
                    #region 本周

                    // The default window is the seven days ending today: if today is the 10th,
                    // weekStart is the 4th, and days 4 through 10 are covered inclusively.
                    System.DateTime weekStart = DateTime.Today.AddDays(-6);
                    System.DateTime now = DateTime.Today;

                    this.txtBeginDate.Text = DateHelper.GetShortDateString(weekStart);
                    this.txtEndDate.Text = DateHelper.GetShortDateString(now);

                    //重写SqlCondition条件语句(供导出数据使用)
                    string beginDate = weekStart.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture);
                    // The upper bound is exclusive and set to the start of tomorrow, so sales made
                    // at any time today still satisfy Operate_Date<endDate.
                    string endDate = now.AddDays(+1).ToString("yyyy-MM-dd", CultureInfo.InvariantCulture);
                    sqlCondition = sqlCondition + " AND Operate_Date>='" + beginDate + "' AND Operate_Date<'" + endDate + "'";

                    this.ltStatDateRange.Text = DateHelper.GetShortDateString(weekStart, "MM.dd") + " ~ " + DateHelper.GetShortDateString(now, "MM.dd");

                    #endregion
                }
                else
                {
                    #region 时间条件

                    // In search mode each bound is applied only when present and parseable, so
                    // either side can stay open; an invalid value leaves that side unfiltered and
                    // its text box unchanged.
                    string beginTime = Request.QueryString["begindate"];
                    if (!string.IsNullOrEmpty(beginTime) && DataValidator.IsDateTime(beginTime))
                    {
                        //重写SqlCondition条件语句(供导出数据使用)
                        sqlCondition = sqlCondition + " AND Operate_Date>='" + DateTime.Parse(beginTime).ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture) + "'";
                        this.txtBeginDate.Text = beginTime;
                        this.ltStatDateRange.Text = DateHelper.GetShortDateString(DateTime.Parse(beginTime), "MM.dd");
                    }
                    string endTime = Request.QueryString["enddate"];
                    if (!string.IsNullOrEmpty(endTime) && DataValidator.IsDateTime(endTime))
                    {
                        //重写SqlCondition条件语句(供导出数据使用)
                        System.DateTime endDay = DateTime.Parse(endTime);
                        // The upper bound is the exclusive next-day bound again: an enddate of the
                        // 10th becomes Operate_Date<'…-11', which covers the whole of the 10th.
                        string dayAfterEndString = endDay.AddDays(+1).ToString("yyyy-MM-dd", CultureInfo.InvariantCulture);
                        sqlCondition = sqlCondition + " AND Operate_Date<'" + dayAfterEndString + "'";
                        this.txtEndDate.Text = endTime;
                        // This text is appended to whatever the begin branch wrote; when begindate
                        // was absent, the label starts with " ~ ".
                        this.ltStatDateRange.Text = this.ltStatDateRange.Text + " ~ " + DateHelper.GetShortDateString(DateTime.Parse(endTime), "MM.dd");
                    }

                    // When both values are the same string, the label collapses to a single day.
                    // It shows 今天 only if the text equals today in yyyy-MM-dd form, so the same
                    // date written another way shows as MM.dd.
                    if (!string.IsNullOrEmpty(beginTime) && beginTime.Equals(endTime) && DataValidator.IsDateTime(beginTime))
                    {
                        if (beginTime.Equals(DateTime.Today.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture)))
                        {
                            this.ltStatDateRange.Text = "今天";
                        }
                        else
                        {
                            this.ltStatDateRange.Text = DateHelper.GetShortDateString(DateTime.Parse(beginTime), "MM.dd");
                        }
                    }
                    #endregion
                }

                // The loop below matches result rows by the MM.dd text in ChargeDate, so the query
                // result is expected to carry the date in that form.
                DataTable dtb = statObj.Get_ItemSale_ByDay_DataList(sqlCondition);
                //处理日期数据集
                this.dtbData = dtb.Clone();
                System.DateTime firstDay;
                // The loop bounds come from the text boxes, not from the SQL filter; if the begin
                // box holds nothing parseable, the window starts six days before today.
                if (!DateTime.TryParse(this.txtBeginDate.Text.Trim(), out firstDay))
                {
                    firstDay = System.DateTime.Today.AddDays(-6);
                }
                System.DateTime lastDay = firstDay;
                try
                {
                    // If the end box cannot be parsed, the window ends today. When firstDay is
                    // later than lastDay, the loop never runs and dtbData stays empty.
                    lastDay = DateTime.Parse(this.txtEndDate.Text.Trim());
                }
                catch
                {
                    lastDay = System.DateTime.Today;
                }
                // Every day from firstDay to lastDay inclusive gets exactly one row: the matched
                // amount, or 0.00.
                for (System.DateTime dt = firstDay; dt <= lastDay; dt = dt.AddDays(+1))
                {
                    string dd = dt.ToString("MM.dd", CultureInfo.InvariantCulture);
                    DataRow newrow = dtbData.NewRow();
                    bool found = false;

                    foreach (DataRow dr in dtb.Rows)
                    {
                        // This is a linear search for the first result row whose ChargeDate equals
                        // this day's MM.dd; the break makes the first match win.
                        string itemDate = dr["ChargeDate"].ToString();
                        // The amount is formatted with two decimals before it is stored, so 12.5
                        // becomes "12.50".
                        string totalCharges = Convert.ToDecimal(dr["TotalCharges"]).ToString("f2");
                        if (dd == itemDate)
                        {
                            found = true;

                            #region 保存该行部分数据
                            newrow["ChargeDate"] = dd;
                            newrow["TotalCharges"] = totalCharges;
                            dtbData.Rows.Add(newrow);
                            #endregion
                            break;
                        }
                    }

                    if (!found)
                    {
                        newrow["ChargeDate"] = dd;
                        newrow["TotalCharges"] = "0.00";
                        dtbData.Rows.Add(newrow);
                    }
                }

                #region 计算统计值
                // The string amounts are converted back to decimal and added: rows of 12.50, 0.00
                // and 3.00 give 15.50.
                if (dtbData != null && dtbData.Rows.Count > 0 && dtbData.Rows[0]["TotalCharges"] != DBNull.Value)
                {
                    foreach (DataRow dr in dtbData.Rows)
                    {
                        decimal totalCharges = Convert.ToDecimal(dr["TotalCharges"]);
                        this.totalCharges = this.totalCharges + totalCharges;
                    }
                }
                #endregion
                RdCnt = dtbData.Rows.Count;

                rpMain.DataSource = dtbData;
                rpMain.DataBind();
            }
        }
    }
}
