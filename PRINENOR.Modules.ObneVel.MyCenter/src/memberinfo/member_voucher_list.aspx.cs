/*
 * Lists the vouchers given to the current member, with paging, keyword, using-flag and expiry
 * filters, and an Excel export. A first GET reads the filters from the query string and builds
 * SqlCondition and the row count. Postbacks and paging calls then use that condition without
 * rebuilding it. Searching, or changing either flag list, redirects to a new GET that carries the
 * filters, so each search starts the condition again. Paging and export both read the same
 * condition through one business object.
 */
using System;
using System.Data;
using PRINENOR.FX.WebBase;
using System.Collections.Generic;
using PRINENOR.Utils;
using PRINENOR.Modules.ObneVel.MyCenter.WebBase;
using PRINENOR.Modules.ObneVel.Core;
using PRINENOR.FX.Core.Config;
using PRINENOR.Modules.ObneVel.Core.Enums;
using static PRINENOR.Modules.ObneVel.Core.Enums.VoucherConverter;

namespace PRINENOR.Modules.ObneVel.mycenter.memberinfo
{
	public class member_voucher_list : BasePage_EditList_Pager_NoFresh
    {
        #region "变量声明..."

        /// <summary>
        /// Business object behind the count, the paged list and the full export list, all queried
        /// with the same SqlCondition.
        /// </summary>
        private PRINENOR.Modules.ObneVel.Core.Business.MemberVoucher voucher = new PRINENOR.Modules.ObneVel.Core.Business.MemberVoucher();
        /// <summary>
        /// Set at the top of every request from MemberID; the later steps run only when it is
        /// non-empty.
        /// </summary>
        private string memberID;
        #endregion

        #region "控件声明..."
        protected System.Web.UI.HtmlControls.HtmlForm Form1;
        protected System.Web.UI.ScriptManager ScriptManager1;
        protected System.Web.UI.WebControls.LinkButton lbnExportToExcel;
        protected System.Web.UI.UpdatePanel UpdatePanel1;
        protected System.Web.UI.WebControls.DropDownList ddlUsingFlag;
        protected System.Web.UI.WebControls.DropDownList ddlExpiredFlag;
        protected System.Web.UI.WebControls.DropDownList ddlSearchField;
        protected System.Web.UI.WebControls.TextBox txtKeyWords;
        protected System.Web.UI.WebControls.Button btnSearch;
        protected System.Web.UI.WebControls.Repeater myRepeater;
        protected System.Web.UI.WebControls.HiddenField hfCurrPage;
        #endregion

        #region "Page_Load..."
        private void Page_Load(object sender, System.EventArgs e)
        {
            memberID = MemberID;
            // A missing member ends the response here, so nothing below runs with an empty member
            // ID.
            if (string.IsNullOrEmpty(memberID))
            {
                Response.Write("参数[memberid]的值无效！");
                Response.End();
            }

            // The condition is built only on first load; searches arrive as new GETs through the
            // redirect in btnSearch_Click, not as postbacks.
            if (!this.Page.IsPostBack)
            {
                #region "数据的初始化"
                // The flag list is filled before the query string is read, so the usingflag value
                // can be selected in it further down.
                this.LoadUsingFlagItems();
                #endregion

                base.SaveCurrentPageIndex(hfCurrPage);
                base.IfSearch = false;
                // Every search starts from the member clause, so a result can never include
                // another member's vouchers.
                base.SqlCondition = "MemberID='" + QuoteSqlText(memberID) + "'";
                string _keywords = SecurityHelper.FiltrateSqlInjectionCharacters(Request.QueryString["keywords"]);
                string _searchField = SecurityHelper.FiltrateSqlInjectionCharacters(Request.QueryString["searchfield"]);

                // The keyword clause is added only when both keyword and field are given; with
                // just one of them no " AND" is appended and the condition stays whole.
                if (!string.IsNullOrEmpty(_keywords) && !string.IsNullOrEmpty(_searchField))
                {
                    SqlCondition += " AND";
                    this.txtKeyWords.Text = _keywords;
                    //搜索字段
                    string searchField = "";
                    if (!string.IsNullOrEmpty(_searchField))
                    {
                        // Field values map to fixed column names. Any value other than "1", "2" or
                        // "3" throws rather than put the raw value into the SQL.
                        if (_searchField == "1")
                        {
                            searchField = "VoucherNo";
                        }
                        else if (_searchField == "2")
                        {
                            searchField = "Voucher_Name";
                        }
                        else if (_searchField == "3")
                        {
                            searchField = "Used_Shop_Name";
                        }
                        else
                        {
                            throw new Exception("未知的searchField:" + searchField);
                        }
                    }
                    SqlCondition += " " + searchField;

                    // btnSearch_Click writes the key as "seachtype", so on those requests this
                    // reads null and the LIKE branch below applies.
                    string searchType = SecurityHelper.FiltrateSqlInjectionCharacters(Request.QueryString["searchtype"]);
                    if (!string.IsNullOrEmpty(searchType))
                    {
                        if (searchType == "1")
                        {
                            SqlCondition += " LIKE '%" + QuoteSqlText(_keywords) + "%'";
                        }
                        else if (searchType == "2")
                        {
                            SqlCondition += " ='" + QuoteSqlText(_keywords) + "'";
                        }
                    }
                    else
                    {
                        SqlCondition += " LIKE '%" + QuoteSqlText(_keywords) + "%'";
                    }
                    base.IfSearch = true;
                }

                //使用标志
                string usingFlag = SecurityHelper.FiltrateSqlInjectionCharacters(context.GetStringFromQueryString("usingflag"));
                // The flag is quoted as text, for example a value of 1 adds " AND Using_Flag='1'".
                if (!string.IsNullOrEmpty(usingFlag))
                {
                    SqlCondition += " AND Using_Flag='" + QuoteSqlText(usingFlag) + "'";
                    base.IfSearch = true;

                    //绑定控件
                    try
                    {
                        // FindByValue returns null for a value not in the list; the empty catch
                        // below keeps the search running with no item selected.
                        ddlUsingFlag.ClearSelection();
                        ddlUsingFlag.Items.FindByValue(usingFlag.ToString()).Selected = true;
                    }
                    catch { }
                }

                //过期标志
                string expiredFlag = SecurityHelper.FiltrateSqlInjectionCharacters(context.GetStringFromQueryString("expiredflag"));
                if (!string.IsNullOrEmpty(expiredFlag))
                {
                    // "0" keeps cards that are still valid and "1" keeps expired ones, both
                    // compared against the current time. Any other non-empty value adds no clause
                    // but still marks the page as searched.
                    if (expiredFlag == "0")
                    {
                        SqlCondition += " AND Voucher_Expire_Date>='" + DateHelper.GetLongTimeString_PrecisionToMinute(System.DateTime.Now) + "'";

                    }
                    else if (expiredFlag == "1")
                    {

                        SqlCondition += " AND Voucher_Expire_Date<'" + PRINENOR.Utils.DateHelper.GetLongTimeString_PrecisionToMinute(System.DateTime.Now) + "'";
                    }
                    base.IfSearch = true;

                    //绑定控件
                    try
                    {
                        ddlExpiredFlag.ClearSelection();
                        ddlExpiredFlag.Items.FindByValue(expiredFlag.ToString()).Selected = true;
                    }
                    catch { }
                }
                // The count is taken once per search from the finished condition; plain paging
                // calls reuse it.
                RdCnt = voucher.GetDataListCnt(SqlCondition);
            }
        }
        #endregion

        /// <summary>
        /// Doubles each single quote so the value stays inside its SQL string literal, for example
        /// O'Neil becomes O''Neil. A null input is returned as null.
        /// </summary>
        private static string QuoteSqlText(string value)
        {
            return value == null ? value : value.Replace("'", "''");
        }

        /// <summary>
        /// Loads one page into the repeater, newest voucher number first. On failure the message
        /// goes into result and false is returned instead of throwing.
        /// </summary>
        private bool LoadMainData(int currPage)
        {
            try
            {
                string sortExpression = "VoucherNo DESC";

                DataTable dt = voucher.GetDataList(currPage, this.PageSize, SqlCondition, sortExpression);

                base.BindDataAndPager(currPage, dt);

                return true;
            }
            catch (Exception ex)
            {
                this.result = "绑定数据时发生异常：" + ex.Message;
                return false;
            }
        }

        #region Act(动作指派)
        /// <summary>
        /// 动作指派
        /// </summary>
        /// <param name="actName">动作名称</param>
        protected override void Act(string actName, string customArg, string pageIndex)
        {
            // "CompletePageTo" recounts the rows before loading the page, so the pager total
            // follows changes made since the search. "PageTo" keeps the stored count.
            if (actName == "PageTo" || actName == "CompletePageTo")
            {
                if (actName == "CompletePageTo")
                {
                    RdCnt = voucher.GetDataListCnt(SqlCondition);
                }

                if (!this.LoadMainData(int.Parse(pageIndex)))
                {
                    return;
                }

                // Only the repeater markup is sent back, and only after the page loaded; on
                // failure result already holds the error message.
                result = new PRINENOR.Utils.Control().RenderControl(myRepeater);
            }
            else
            {
                // customArg must contain a '$'; without one, indexing [1] throws
                // IndexOutOfRangeException.
                string actArg = customArg.Split('$')[1];
                string ids = customArg.Split('$')[0];
                // An empty id list ends the response with an "ERROR|" prefixed message.
                if (ids.Length == 0)
                {
                    Response.Write("ERROR|参数[ids]的长度为0!");
                    Response.End();
                }
            }
        }
        #endregion

        #region lbnExportToExcel_Click(导出EXCEL)
        protected void lbnExportToExcel_Click(object sender, System.EventArgs e)
        {
            string sortExpression = "VoucherNo DESC";
            // This overload takes no page number or size and is given the current search
            // condition, so the export covers the rows the list is filtered to.
            DataTable dataSource = voucher.GetDataList(SqlCondition, sortExpression);

            //转换数据为自定义的列名与自定义的列的显示顺序
            DataTable dtResult = new DataTable();
            dtResult.TableName = "代金券";
            List<DataColumn> dcs = new List<DataColumn>();
            dcs.Add(new DataColumn()
            {
                ColumnName = "Using_Flag",
                Caption = "使用标志"
            });
            dcs.Add(new DataColumn()
            {
                ColumnName = "VoucherNo",
                Caption = "代金券编号"
            });
            dcs.Add(new DataColumn()
            {
                ColumnName = "Voucher_Name",
                Caption = "代金券名称"
            });
            dcs.Add(new DataColumn()
            {
                ColumnName = "Face_Value",
                Caption = "代金券面值"
            });
            dcs.Add(new DataColumn()
            {
                ColumnName = "Limit_MinConsumeAmount_PerBill",
                Caption = "限最低消费金额"
            });
            dcs.Add(new DataColumn()
            {
                ColumnName = "Voucher_TakeEffect_Date",
                Caption = "有效期-起始日期"
            });
            dcs.Add(new DataColumn()
            {
                ColumnName = "Voucher_Expire_Date",
                Caption = "有效期-过期日期"
            });
            dcs.Add(new DataColumn()
            {
                ColumnName = "Distribute_Date",
                Caption = "受赠日期"
            });
            dcs.Add(new DataColumn()
            {
                ColumnName = "BelongTo_Shop_Name",
                Caption = "受赠门店"
            });
            dcs.Add(new DataColumn()
            {
                ColumnName = "Distribute_Operator_Code",
                Caption = "赠送人"
            });
            dcs.Add(new DataColumn()
            {
                ColumnName = "Used_Date",
                Caption = "使用时间"
            });
            dcs.Add(new DataColumn()
            {
                ColumnName = "Used_Shop_Name",
                Caption = "使用门店"
            });
            // Each column is copied into a new instance, because a DataColumn can belong to only
            // one DataTable. Every copy keeps the default string type of a new DataColumn.
            foreach (DataColumn dc in dcs)
            {
                DataColumn c = new DataColumn();
                c.ColumnName = dc.ColumnName;
                c.DataType = dc.DataType;
                c.Caption = dc.Caption;
                dtResult.Columns.Add(c);
            }

            //巡查每一行中的列，只有包含在预先设置的自定义列的DataColumn才选取出来。
            foreach (DataRow dr in dataSource.Rows)
            {
                DataRow newRow = dtResult.NewRow();

                foreach (DataColumn dc in dtResult.Columns)
                {
                    newRow[dc.ColumnName] = dr[dc.ColumnName];

                    //特殊处理...
                    if (dc.ColumnName == "Using_Flag")
                    {
                        // The numeric using flag is written as display text, so the sheet shows
                        // the flag name instead of its code.
                        newRow[dc.ColumnName] = VoucherUsingFlagConverter.Convert_Value_ToText(dr[dc.ColumnName].ToString());
                    }
                }
                dtResult.Rows.Add(newRow);
            }

            List<DataTable> dts = new List<DataTable>();
            dts.Add(dtResult);
            ExcelHelper.ExportToExcel_AspNet(dtResult.TableName, dts, "");
        }
        #endregion

        #region btnSearch_Click(搜索)
        /// <summary>
        /// 搜索
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void btnSearch_Click(object sender, EventArgs e)
        {
            string usingFlag = this.ddlUsingFlag.SelectedValue;
            string expiredFlag = this.ddlExpiredFlag.SelectedValue;
            // The text box tooltip text counts as no keyword.
            string keywords = this.txtKeyWords.Text.Trim() == this.keywords_ToolTip ? "" : this.txtKeyWords.Text.Trim();
            string searchfield = this.ddlSearchField.SelectedValue;
            string seachtype = "1";

            //构成新的URL
            string strArg = "memberid=" + memberID +
                "&usingflag=" + usingFlag +
                "&expiredflag=" + expiredFlag +
                "&searchfield=" + searchfield +
                "&keywords=" + Server.UrlEncode(keywords) +
                "&seachtype=" + seachtype;

            if (!string.IsNullOrEmpty(base.Request.QueryString["pagesize"]))
            {
                strArg += "&pagesize=" + base.Request.QueryString["pagesize"];
            }
            // Passing true ends the response, so nothing in this handler runs after the redirect.
            Response.Redirect(Request.CurrentExecutionFilePath + "?" + strArg, true);
        }
        #endregion

        #region ddlUsingFlag_SelectedIndexChanged(使用标志选项改变)
        /// <summary>
        /// 使用标志选项改变
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected void ddlUsingFlag_SelectedIndexChanged(object sender, EventArgs e)
        {
            // A change in either flag list runs the same redirect as the search button, carrying
            // all current filter values.
            this.btnSearch_Click(sender, e);
        }
        #endregion

        #region ddlExpiredFlag_SelectedIndexChanged(过期标志选项改变)
        /// <summary>
        /// 过期标志选项改变
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected void ddlExpiredFlag_SelectedIndexChanged(object sender, EventArgs e)
        {
            this.btnSearch_Click(sender, e);
        }
        #endregion

        #region "数据绑定..."

        #region LoadUsingFlagItems(加载使用标志)
        /// <summary>
        /// 加载使用标志
        /// </summary>
        public void LoadUsingFlagItems()
        {
            // The first item has an empty value, which Page_Load reads as no using-flag filter.
            this.ddlUsingFlag.Items.Add(new System.Web.UI.WebControls.ListItem("使用标志", ""));

            System.Array enums = System.Enum.GetValues(typeof(Core.Enums.Voucher.VoucherUsingFlag));
            // Each enum value is unboxed to int, which requires the enum's underlying type to be
            // int. Its text comes from the same converter the export uses.
            foreach (int enumValue in enums)
            {
                System.Web.UI.WebControls.ListItem li = new System.Web.UI.WebControls.ListItem(VoucherUsingFlagConverter.Convert_Value_ToText(enumValue.ToString()), enumValue.ToString());
                this.ddlUsingFlag.Items.Add(li);
            }
        }
        #endregion

        #region SetRowStyle(设置行样式)
        /// <summary>
        /// Returns a class attribute for rows whose expiry time has passed, or an empty string
        /// otherwise. A voucher expiring exactly now is not yet styled as expired.
        /// </summary>
        public string SetRowStyle(DateTime voucherExpireDate)
        {
            if (DateTime.Now > voucherExpireDate)
            {
                return " class='trExpired'";
            }
            return "";
        }
        #endregion

        #endregion

        /// <summary>
        /// Gives the base pager the repeater that BindDataAndPager fills.
        /// </summary>
        protected override System.Web.UI.WebControls.Repeater RpMainData
        {
            get { return myRepeater; }
        }
    }
}
