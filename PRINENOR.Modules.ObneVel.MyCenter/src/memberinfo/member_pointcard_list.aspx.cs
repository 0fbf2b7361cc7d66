/*
 * Lists a member's point cards in Normal status with paging, a charge total and Excel export. On
 * the first GET, Page_Load builds SqlCondition from the member ID, an optional cardtype and either
 * a default one-month Got_Date window or keyword and date filters from the query string, then
 * stores the row count and charge total. Act serves later page requests through LoadMainData, and
 * btnSearch_Click redirects back here with the form's filters so Page_Load rebuilds the condition.
 * FormatExpireDate picks the expiry text shown for a card.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;

using PRINENOR.FX.Core;
using PRINENOR.FX.Core.Config;
using PRINENOR.Utils;
using PRINENOR.Modules.ObneVel.Core;
using PRINENOR.Modules.ObneVel.Core.Business;
using PRINENOR.Modules.ObneVel.Core.Config;
using PRINENOR.Modules.ObneVel.Core.Enums;
using PRINENOR.Modules.ObneVel.Core.Model;
using PRINENOR.Modules.ObneVel.MyCenter.WebBase;
using DBConfig = PRINENOR.FX.Core.Config.DBConfig;

namespace PRINENOR.Modules.ObneVel.mycenter.memberinfo
{
    public class member_pointcard_list : BasePage_EditList_Pager_NoFresh
    {
        /// <summary>
        /// One Member instance serves the count, the total, the paged list and the export, each
        /// given the same SqlCondition together with memberID.
        /// </summary>
        Member member = new Member();

        string memberID;

        protected HtmlForm Form1;
        protected ScriptManager ScriptManager1;
        protected LinkButton lbnExportToExcel;
        protected UpdatePanel UpdatePanel1;
        protected DropDownList ddlSearchField;
        protected System.Web.UI.WebControls.TextBox txtKeyWords;
        protected DropDownList ddlDateRule;
        protected PRINENOR.Controls.TextBox txtBeginDate;
        protected PRINENOR.Controls.TextBox txtEndDate;
        protected Button btnSearch;
        protected Repeater myRepeater;
        protected HiddenField hfCurrPage;

        /// <summary>
        /// The total is computed only on the first load and kept in ViewState for postbacks; a
        /// missing entry reads as 0 through Convert.ToDecimal.
        /// </summary>
        protected decimal TotalCharges
        {
            get { return Convert.ToDecimal(this.ViewState["TotalCharges"]); }
            set { this.ViewState["TotalCharges"] = value; }
        }

        private void Page_Load(object sender, System.EventArgs e)
        {
            memberID = MemberID;
            // An empty member ID writes an error and ends the response, so no query runs without a
            // member.
            if (string.IsNullOrEmpty(memberID))
            {
                Response.Write("参数[memberid]的值无效！");
                Response.End();
            }

            if (!this.Page.IsPostBack)
            {

                this.SaveCurrentPageIndex(hfCurrPage);

                // IfSearch is set true by each filter applied below; the base condition matches
                // this member (quotes doubled) and Status equal to Normal's numeric value, which
                // the "d" format gives.
                this.IfSearch = false;

                //查询项初始化
                SqlCondition = "MemberID='" + memberID.Replace("'", "''") + "' AND Status='" + MemberPointCardStatus.Normal.ToString("d") + "'";

                #region 根据计次卡类型进行统计

                int cardType = context.GetIntFromQueryString("cardtype");
                // -1 stands for no cardtype in the URL; any other integer restricts PointCard_Type
                // and marks the page as searched.
                if (cardType != -1)
                {
                    SqlCondition += " AND PointCard_Type='" + cardType + "'";
                    this.IfSearch = true;
                }
                #endregion


                // A request without issearch, which btnSearch_Click always adds, defaults to cards
                // got in the last month, using the filled begin box as the lower bound.
                if (Request.QueryString["issearch"] == null)
                {
                    txtBeginDate.Text = DateTime.Now.AddMonths(-1).ToString("yyyy-MM-dd", System.Globalization.CultureInfo.InvariantCulture);
                    SqlCondition += " AND Got_Date>='" + txtBeginDate.Text + "'";
                    this.IfSearch = true;
                }
                else
                {
                    #region 过滤查询参数

                    // Keywords and field pass through FiltrateSqlInjectionCharacters first, and
                    // the keyword is also quote-doubled where it enters the SQL.
                    string keyWords = SecurityHelper.FiltrateSqlInjectionCharacters(Request.QueryString["keywords"]);

                    string searchField = SecurityHelper.FiltrateSqlInjectionCharacters(Request.QueryString["searchfield"]);


                    // A keyword filter needs both values; searchField 1 maps to PointCard_Name and
                    // any other value throws. Example: keywords ab with field 1 and no searchtype
                    // appends AND PointCard_Name LIKE '%ab%'.
                    if (!string.IsNullOrEmpty(keyWords) && !string.IsNullOrEmpty(searchField))
                    {
                        SqlCondition += " AND";
                        txtKeyWords.Text = keyWords;

                        string fieldCondStr = "";
                        if (!string.IsNullOrEmpty(searchField))
                        {
                            if (searchField == "1")
                            {
                                fieldCondStr = "PointCard_Name";

                            }
                            else
                            {
                                throw new Exception("未知的searchField:" + searchField);
                            }
                        }


                        SqlCondition += " " + fieldCondStr;

                        string searchType = SecurityHelper.FiltrateSqlInjectionCharacters(Request.QueryString["searchtype"]);

                        // searchtype 1 gives a contains match and 2 an exact match; with no
                        // searchtype the contains match is used.
                        if (!string.IsNullOrEmpty(searchType))
                        {
                            if (searchType == "1")
                            {
                                SqlCondition += " LIKE '%" + keyWords.Replace("'", "''") + "%'";
                            }
                            else if (searchType == "2")
                            {
                                SqlCondition += " ='" + keyWords.Replace("'", "''") + "'";
                            }
                        }
                        else
                        {
                            SqlCondition += " LIKE '%" + keyWords.Replace("'", "''") + "%'";
                        }

                        // The empty catch keeps a field value missing from the list from failing
                        // the page.
                        try
                        {
                            ddlSearchField.ClearSelection();
                            ddlSearchField.Items.FindByValue(searchField).Selected = true;
                        }
                        catch
                        {
                        }

                        this.IfSearch = true;
                    }


                    //开始日期
                    string beginDate = Request.QueryString["begindate"];
                    // The begin date is normalised to invariant yyyy-MM-dd HH:mm:ss for the SQL,
                    // while the raw text goes back into the box.
                    if (!string.IsNullOrEmpty(beginDate) && DataValidator.IsDateTime(beginDate))
                    {
                        string strBeginDate = DateTime.Parse(beginDate).ToString("yyyy-MM-dd HH:mm:ss", System.Globalization.CultureInfo.InvariantCulture);
                        SqlCondition += " AND Got_Date>='" + strBeginDate + "'";

                        txtBeginDate.Text = beginDate;

                        this.IfSearch = true;
                    }

                    //结束日期
                    string endDate = Request.QueryString["enddate"];
                    if (!string.IsNullOrEmpty(endDate) && DataValidator.IsDateTime(endDate))
                    {
                        // The end day is made inclusive: an end date D becomes Got_Date < D plus
                        // one day, so cards got at any time on D are kept.
                        DateTime tempEndDate = DateTime.Parse(endDate);
                        string strEndDate = tempEndDate.AddDays(1).ToString("yyyy-MM-dd", System.Globalization.CultureInfo.InvariantCulture);

                        SqlCondition += " AND Got_Date<'" + strEndDate + "'";

                        txtEndDate.Text = endDate;
                        this.IfSearch = true;
                    }
                    string dateRule = context.GetStringFromQueryString("daterule");
                    if (!string.IsNullOrEmpty(dateRule))
                    {
                        // An unmatched daterule leaves the list unselected, because the null from
                        // FindByValue is swallowed here.
                        try
                        {
                            ddlDateRule.ClearSelection();
                            ddlDateRule.Items.FindByValue(dateRule).Selected = true;
                        }
                        catch
                        {
                        }
                    }
                    #endregion
                }


                // The count and total are taken once with the finished condition, and the total is
                // then kept in ViewState.
                RdCnt = member.GetPointCardDataListCnt(SqlCondition, memberID);
                decimal totalCharges = 0.0M;
                member.GetTotalPointCardChargeAmount(SqlCondition, out totalCharges);
                TotalCharges = totalCharges;
            }
        }

        private bool LoadMainData(int currPage)
        {
            DataTable dt;

            string orderRule;
            try
            {
                // On SQL2000 RID is cast to int so the descending order is numeric rather than
                // textual.
                orderRule = DBConfig.DBVersion == DBVersion.SQL2000 ? "cast(RID as int) DESC" : "RID DESC";
                dt = member.GetPointCardDataList(currPage, PageSize, memberID, SqlCondition, orderRule);

                this.BindDataAndPager(currPage, dt);

                return true;
            }
            catch (Exception ex)
            {
                // The error text goes into result and false is returned, so Act returns the
                // message instead of rows.
                result = "绑定数据时发生异常：" + ex.Message;
                return false;
            }

        }
        #region 覆写

        /// <summary>
        /// PageTo rebinds the requested page and returns the repeater's rendered HTML in result;
        /// other actions expect customArg as ids$flag and answer an empty id part with an ERROR
        /// text and ended response.
        /// </summary>
        protected override void Act(string actName,string customArg, string pageIndex)
        {
            //分页
            if (actName == "PageTo")
            {
                //1、重新绑定数据
                if (!LoadMainData(int.Parse(pageIndex)))
                {
                    return;
                }

                //更改数据行
                result = new Utils.Control().RenderControl(myRepeater);
                return;
            }

            //获取修改项的数据主键
            string[] customArgArr = customArg.Split('$');
            string closeFlag = customArgArr[1];

            string idList = customArgArr[0];

            if (idList.Length == 0) { Response.Write("ERROR|参数[ids]的长度为0!"); Response.End(); }

        }
        #endregion

        protected void lbnExportToExcel_Click(object sender, EventArgs e)
        {
            //1. 构造excel文件结构
            DataTable excelData = new DataTable();//  要导出数据

            //1.1 指名工作表名
            excelData.TableName = "充次记录";


            //1.2 指名列
            List<DataColumn> columns = new List<DataColumn>() { 
                new DataColumn { ColumnName = "PointCard_ID", Caption = "计次卡编号" },
                new DataColumn  { ColumnName = "PointCard_Type",   Caption = "计次卡类型"  },
                new DataColumn{ ColumnName = "PointCard_Name",  Caption = "计次卡名称"  },
                new DataColumn{ ColumnName = "PointCard_SrvCount",  Caption = "可用次数"  },
                new DataColumn{ ColumnName = "PointCard_RemainingCount",  Caption = "剩余次数"  },
                new DataColumn{ ColumnName = "PointCard_Begin_Date",  Caption = "卡生效日期"  },
                new DataColumn{ ColumnName = "PointCard_End_Date",  Caption = "卡过期日期"  },
                new DataColumn{ ColumnName = "PointCard_Price",  Caption = "计次卡价格"  },
                new DataColumn{ ColumnName = "Got_Date", Caption = "充次日期"  }
                };


            //1.3 将列加入表中
            foreach (DataColumn col in columns)
            {
                // The template columns have no type set, so each copied column is string-typed and
                // values are stored as text.
                DataColumn c = new DataColumn();
                c.ColumnName = col.ColumnName;
                c.DataType = col.DataType;
                c.Caption = col.Caption;
                //注  此时c.AllowDBNull 的值为true
                excelData.Columns.Add(c);
            }




            //1.4 取得数据表的数据
            string orderRule = DBConfig.DBVersion == DBVersion.SQL2000 ? "cast(RID as int) DESC" : "RID DESC";
            // Page 1 with int.MaxValue rows fetches all cards matching the current condition, in
            // the on-screen order.
            DataTable dt = member.GetPointCardDataList(1, int.MaxValue, memberID, SqlCondition, orderRule);

            foreach (DataRow dr in dt.Rows)
            {
                DataRow newRow = excelData.NewRow();

                foreach (DataColumn col in excelData.Columns)
                {
                    newRow[col.ColumnName] = dr[col.ColumnName];
                    // PointCard_Type is stored as a code, and the converter replaces it with its
                    // display text in the export.
                    if (col.ColumnName == "PointCard_Type")
                    {
                        newRow[col.ColumnName] = PointCardTypeConverter.Convert_Value_ToText(dr[col.ColumnName].ToString());
                    }
                }
                excelData.Rows.Add(newRow);
            }

            //2. 导出excel文件
            List<DataTable> sheets = new List<DataTable>();
            sheets.Add(excelData);

            ExcelHelper.ExportToExcel_AspNet(excelData.TableName, sheets, "");
        }

        /// <summary>
        /// Gives the base pager the repeater it binds and renders.
        /// </summary>
        protected override Repeater RpMainData
        {
            get { return myRepeater; }
        }

        /// <summary>
        /// FixedConsume cards get a fixed never-expire text, compared by the enum's numeric string;
        /// any other type gets the date passed in.
        /// </summary>
        protected string FormatExpireDate(string expireDate, string pointCardType)
        {
            if (pointCardType == PointCardType.FixedConsume.ToString("d"))
            {
                return "永不过期";
            }

            return expireDate;
        }

        public void btnSearch_Click(object sender, EventArgs e)
        {
            // cardtype is read from the current URL, not the form, so a card-type filter carries
            // over to every search.
            string cardType = Request.QueryString["cardtype"];
            // Text equal to the keyword tooltip counts as no keyword; the keyword is URL-encoded
            // for the redirect.
            string keyWords = txtKeyWords.Text.Trim() == this.keywords_ToolTip ? "" : txtKeyWords.Text.Trim();
            string searchField = ddlSearchField.SelectedValue;
            string searchtype = "1";
            string daterule = ddlDateRule.SelectedValue;

            string beginDate = txtBeginDate.Text.Trim();
            string endDate = txtEndDate.Text.Trim();

            string searchUrlPara = "memberid=" + memberID + "&cardtype=" + cardType + "&keywords=" + Server.UrlEncode(keyWords) + "&searchfield=" + searchField +
                           "&seachtype=" + searchtype + "&begindate=" + beginDate + "&enddate=" + endDate + "&daterule=" + daterule + "&issearch=1";

            // pagesize is carried over only when the current URL has one, and Redirect with true
            // ends this request.
            if (!string.IsNullOrEmpty(Request.QueryString["pagesize"]))
            {
                searchUrlPara += "&pagesize=" + Request.QueryString["pagesize"];
            }
            Response.Redirect(Request.CurrentExecutionFilePath + "?" + searchUrlPara, true);

        }
    }
}
