/*
 * Lists the instances of one shop voucher, chosen by the vouchercode query value and limited to
 * the current shop, with paging, filters and an Excel export. Filters travel in the query string.
 * btnSearch_Click and the drop-down change handlers build a URL from the current selections and
 * redirect to it. On the next first load, Page_Load turns those values into SqlCondition, restores
 * the drop-down selections and stores the total in RdCnt. Later page moves arrive in Act, which
 * loads one page through LoadMainData and returns the rendered repeater. lbnExportToExcel_Click
 * uses the same SqlCondition to fetch every row and reshapes the rows into a captioned sheet.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using PRINENOR.FX.Core;
using PRINENOR.Modules.Membershop.Core;
using PRINENOR.Modules.Membershop.Core.Business.Voucher;
using PRINENOR.Modules.Membershop.WebBase;
using PRINENOR.Utils;

namespace PRINENOR.Modules.Membershop.voucher
{
    /// <summary>
    /// 功能：社区版-本店代金券-本店代金券编辑-编辑界面
    /// 日期：2013-06-18 22:43
    /// </summary>
    public class shopvoucher_instances : BasePage_EditList_Pager_NoFresh
    {
        #region Controls;
        protected System.Web.UI.HtmlControls.HtmlForm Form1;
        protected System.Web.UI.ScriptManager ScriptManager1;
        protected System.Web.UI.WebControls.LinkButton lbnExportToExcel;
        protected System.Web.UI.UpdatePanel UpdatePanel1;
        protected System.Web.UI.WebControls.DropDownList ddlDistributeFlag;
        protected System.Web.UI.WebControls.DropDownList ddlUsingFlag;
        protected System.Web.UI.WebControls.DropDownList ddlExpiredFlag;
        protected System.Web.UI.WebControls.DropDownList ddlCustomerType;
        protected System.Web.UI.WebControls.DropDownList ddlSearchField;
        protected System.Web.UI.WebControls.TextBox txtKeyWords;
        protected System.Web.UI.WebControls.Button btnSearch;
        protected System.Web.UI.WebControls.Repeater rpMain;
        protected System.Web.UI.WebControls.HiddenField hfCurrPage;
        #endregion

        #region Members;
        /// <summary>
        /// Business object used for counts, page loads and the export.
        /// </summary>
        Voucher voucher = new Voucher();

        protected override System.Web.UI.WebControls.Repeater RpMainData
        {
            get { return rpMain; }
        }

        /// <summary>
        /// Set on every request, since Act and the export handler also pass it to the voucher
        /// queries.
        /// </summary>
        private string voucherCode;
        #endregion

        #region Event Handlers;
        private void Page_Load(object sender, System.EventArgs e)
        {
            // Every request reads the code first, and an empty value ends the response with a
            // message.
            voucherCode = context.GetStringFromQueryString("vouchercode");
            // The code is passed through FiltrateSqlInjectionCharacters before it is placed inside
            // quotes in SqlCondition.
            voucherCode = SecurityHelper.FiltrateSqlInjectionCharacters(voucherCode);
            if (string.IsNullOrEmpty(voucherCode))
            {
                Response.Write("参数[vouchercode]的值无效！");
                Response.End();
            }

            if (!Page.IsPostBack)
            {
                //1.1.加载查询数据项;
                LoadUsingFlagItems();
                // Both drop-downs must have their items before the query-string values below are
                // matched against them.
                LoadCustomerTypeItems();

                #region Init Page
                SaveCurrentPageIndex(hfCurrPage);

                //1.确定查询条件
                //1.1.默认
                IfSearch = false;
                // The base condition is this voucher code plus the current shop, and each filter
                // below appends " AND ...". For example, voucher V01 in shop S1 gives
                // Voucher_Code='V01' AND BelongTo_Shop_Code='S1'.
                SqlCondition = "Voucher_Code='" + voucherCode + "' AND BelongTo_Shop_Code='" + base.ShopCode + "'";

                //1.2.检查URL传入的搜索条件
                string keywords = SecurityHelper.FiltrateSqlInjectionCharacters(Request.QueryString["keywords"]);
                string searchField = SecurityHelper.FiltrateSqlInjectionCharacters(Request.QueryString["searchfield"]);
                // The keyword search applies only when both keywords and searchfield are present.
                if (!string.IsNullOrEmpty(keywords) && !string.IsNullOrEmpty(searchField))
                {
                    SqlCondition += " AND";
                    txtKeyWords.Text = keywords;

                    string sqlWhereField = "";
                    if (!string.IsNullOrEmpty(searchField))
                    {
                        // searchfield 1 searches VoucherNo and 2 searches Used_Shop_Name; any
                        // other value throws and fails the page load.
                        if (searchField == "1")
                        {
                            sqlWhereField = "VoucherNo";
                        }
                        else if (searchField == "2")
                        {
                            sqlWhereField = "Used_Shop_Name";
                        }
                        else
                        {
                            throw new Exception("未知的searchField:" + sqlWhereField);
                        }
                    }
                    SqlCondition += " " + sqlWhereField;

                    // With no searchtype the match is LIKE '%keywords%'; 1 also means LIKE and 2
                    // means exact equality. For example, searchfield=1 and keywords=A12 append "
                    // AND VoucherNo LIKE '%A12%'".
                    string searchType = SecurityHelper.FiltrateSqlInjectionCharacters(Request.QueryString["searchtype"]);
                    if (!string.IsNullOrEmpty(searchType))
                    {
                        if (searchType == "1")
                        {
                            SqlCondition += " LIKE '%" + keywords + "%'";
                        }
                        else if (searchType == "2")
                        {
                            SqlCondition += " ='" + keywords + "'";
                        }
                    }
                    else
                    {
                        SqlCondition += " LIKE '%" + keywords + "%'";
                    }

                    IfSearch = true;
                }

                // donateflag 0 keeps instances with an empty or null Customer_Type and 1 keeps
                // those that have one; the export's FFBZ column uses the same test.
                string donateFlag = SecurityHelper.FiltrateSqlInjectionCharacters(context.GetStringFromQueryString("donateflag"));
                if (!string.IsNullOrEmpty(donateFlag))
                {
                    if (donateFlag == "0")
                    {
                        SqlCondition += " AND (Customer_Type IS NULL OR Customer_Type='')";
                    }
                    else if (donateFlag == "1")
                    {
                        SqlCondition += " AND (Customer_Type IS NOT NULL AND Customer_Type<>'')";
                    }
                    IfSearch = true;

                    // FindByValue returns null for a value not in the list, and the resulting
                    // exception is swallowed so the drop-down keeps its default item.
                    try
                    {
                        ddlDistributeFlag.ClearSelection();
                        ddlDistributeFlag.Items.FindByValue(donateFlag.ToString()).Selected = true;
                    }
                    catch
                    {
                    }
                }

                string usingFlag = SecurityHelper.FiltrateSqlInjectionCharacters(context.GetStringFromQueryString("usingflag"));
                if (!string.IsNullOrEmpty(usingFlag))
                {
                    // Using_Flag is compared as text against the posted value.
                    SqlCondition += " AND Using_Flag='" + usingFlag + "'";
                    IfSearch = true;

                    try
                    {
                        ddlUsingFlag.ClearSelection();
                        ddlUsingFlag.Items.FindByValue(usingFlag.ToString()).Selected = true;
                    }
                    catch
                    {
                    }
                }

                string expiredFlag = SecurityHelper.FiltrateSqlInjectionCharacters(context.GetStringFromQueryString("expiredflag"));
                if (!string.IsNullOrEmpty(expiredFlag))
                {
                    // expiredflag 0 keeps instances expiring at or after the current time and 1
                    // keeps those expiring before it; the time is formatted to the minute by
                    // DateHelper.
                    if (expiredFlag == "0")
                    {
                        SqlCondition += " AND Voucher_Expire_Date>='" + DateHelper.GetLongTimeString_PrecisionToMinute(DateTime.Now) + "'";
                    }
                    else if (expiredFlag == "1")
                    {
                        SqlCondition += " AND Voucher_Expire_Date<'" + DateHelper.GetLongTimeString_PrecisionToMinute(DateTime.Now) + "'";
                    }
                    IfSearch = true;

                    try
                    {
                        ddlExpiredFlag.ClearSelection();
                        ddlExpiredFlag.Items.FindByValue(expiredFlag.ToString()).Selected = true;
                    }
                    catch
                    {
                    }
                }

                string customerType = SecurityHelper.FiltrateSqlInjectionCharacters(context.GetStringFromQueryString("customertype"));
                if (!string.IsNullOrEmpty(customerType))
                {
                    // Matches the numeric text values that LoadCustomerTypeItems gives the
                    // drop-down.
                    SqlCondition += " AND Customer_Type='" + customerType + "'";
                    IfSearch = true;

                    try
                    {
                        ddlCustomerType.ClearSelection();
                        ddlCustomerType.Items.FindByValue(customerType.ToString()).Selected = true;
                    }
                    catch
                    {
                    }
                }

                //2.1.为分页llbtnMore_Pager控件绑定记录总数
                RdCnt = voucher.GetVoucherInstanceDataListCnt(voucherCode, SqlCondition);
                #endregion
            }
        }

        //加载数据并绑定
        private bool LoadMainData(int currPage)
        {
            // Fetches one page of PageSize rows ordered by VoucherNo and binds both rows and
            // pager. On an exception it stores the message in result and returns false, so Act
            // skips rendering.
            try
            {
                string orderBy = "VoucherNo ASC";
                DataTable dt = voucher.GetVoucherInstanceDataList(voucherCode, currPage, this.PageSize, SqlCondition, orderBy);
                BindDataAndPager(currPage, dt);
                return true;
            }
            catch (Exception ex)
            {
                this.result = "绑定数据时发生异常：" + ex.Message;
                return false;
            }
        }
        #endregion

        #region Events For Action;
        protected override void Act(string actName, string customArg, string pageIndex)
        {
            //2.1.PageTo
            if (actName == "PageTo" || actName == "CompletePageTo")
            {
                // Only CompletePageTo recounts RdCnt, for when the total may have changed; PageTo
                // keeps the earlier count.
                if (actName == "CompletePageTo")
                {
                    this.RdCnt = voucher.GetVoucherInstanceDataListCnt(voucherCode, base.SqlCondition);
                }

                // pageIndex must be an integer string, because int.Parse throws otherwise.
                if (!this.LoadMainData(int.Parse(pageIndex))) return;
                this.result = new PRINENOR.Utils.Control().RenderControl(rpMain);
                return;
            }

            //2.2.del
            string ids = customArg.Split('$')[1];

            string joinedCode = customArg.Split('$')[0];
            if (joinedCode.Length == 0)
            {
                Response.Write("ERROR|参数[ids]的长度为0!");
                Response.End();
            }

            string[] arrJoinedCode = joinedCode.Split(',');
            string updateSql = string.Empty;
        }
        #endregion

        //导出Excel
        protected void lbnExportToExcel_Click(object sender, EventArgs e)
        {
            string orderBy = "VoucherNo ASC";  //排序
            // Asking for page 1 with Int32.MaxValue as the page size returns every row that
            // matches the current SqlCondition.
            DataTable dt = voucher.GetVoucherInstanceDataList(voucherCode, 1, Int32.MaxValue, this.SqlCondition, orderBy);

            DataTable dtCopy = new DataTable();
            // The sheet is named from TableName, which is also passed as the first argument of the
            // export call.
            dtCopy.TableName = "代金券明细";  //设置Excel的Sheet名

            //列定义;
            List<DataColumn> columns = new List<DataColumn>()
			{
				new DataColumn() { ColumnName = "VoucherNo", Caption="代金券编号", },
                 new DataColumn() { ColumnName = "Voucher_TakeEffect_Date", Caption="有效期-起始时间", },
				new DataColumn() { ColumnName = "Voucher_Expire_Date", Caption="有效期-截止时间", },
				new DataColumn() { ColumnName = "FFBZ", Caption="分发标志", },
				new DataColumn() { ColumnName = "Customer_Type", Caption="顾客类型", },
                new DataColumn() { ColumnName = "MemberID", Caption="会员ID", },
                new DataColumn() { ColumnName = "Using_Flag", Caption="使用标志", },
                new DataColumn() { ColumnName = "Used_Date", Caption="使用时间", },
			};

            // This column list fixes both which columns are exported and their order. The
            // definitions set no DataType, so each copy gets the default string type, which holds
            // the converted text values.
            foreach (DataColumn column in columns)
            {
                DataColumn copyColumn = new DataColumn();
                copyColumn.ColumnName = column.ColumnName;
                copyColumn.DataType = column.DataType;
                copyColumn.Caption = column.Caption;
                dtCopy.Columns.Add(copyColumn);
            }

            //数据拷贝;
            foreach (DataRow dr in dt.Rows)
            {
                DataRow row = dtCopy.NewRow();
                // Every column except FFBZ is read by the same name from the query result.
                foreach (DataColumn col in dtCopy.Columns)
                {
                    // Customer_Type and Using_Flag hold codes, which are replaced by their display
                    // text through the converters.
                    if (col.ColumnName == "Customer_Type")
                    {
                        //特殊处理顾客类型
                        row[col.ColumnName] = PRINENOR.Modules.Membershop.Core.Enums.ConsumeChargeConverter.CustomerTypeConverter.Convert_Value_ToText(dr[col.ColumnName].ToString());
                    }
                    else if (col.ColumnName == "Using_Flag")
                    {
                        //特殊处理使用标志
                        row[col.ColumnName] = PRINENOR.Modules.Membershop.Core.Enums.VoucherConverter.VoucherUsingFlagConverter.Convert_Value_ToText(dr[col.ColumnName].ToString());
                    }
                    else if (col.ColumnName == "FFBZ")
                    {
                        //特殊处理分发标志
                        row[col.ColumnName] = string.IsNullOrEmpty(dr["Customer_Type"].ToString()) ? "未分发" : "已分发";
                    }
                    else
                    {
                        // The remaining columns are copied unchanged by name.
                        row[col.ColumnName] = dr[col.ColumnName];
                    }
                }
                dtCopy.Rows.Add(row);
            }

            //将Excel文件输出到Web客户端;
            List<DataTable> sheetList = new List<DataTable>();
            sheetList.Add(dtCopy);

            // Sends the single-sheet workbook to the browser.
            PRINENOR.Utils.ExcelHelper.ExportToExcel_AspNet(dtCopy.TableName, sheetList, "");
        }

        #region 搜索;
        //搜索事件
        public void btnSearch_Click(object sender, EventArgs e)
        {
            // Filters are read from the posted controls and sent as query-string values, so
            // Page_Load rebuilds SqlCondition on the first load after the redirect.
            string donateFlag = this.ddlDistributeFlag.SelectedValue;
            string usingFlag = this.ddlUsingFlag.SelectedValue;
            string expiredFlag = this.ddlExpiredFlag.SelectedValue;
            string customerType = this.ddlCustomerType.SelectedValue;
            // Text equal to keywords_ToolTip counts as no keyword.
            string keyWords = txtKeyWords.Text.Trim() == keywords_ToolTip ? "" : txtKeyWords.Text.Trim();
            string searchField = this.ddlSearchField.SelectedValue;
            string seachType = "1"; //1表示模糊查询

            // Only the keywords are URL-encoded; the other values come from drop-down items.
            string queryString = "vouchercode=" + voucherCode
                                + "&donateflag=" + donateFlag
                                + "&usingflag=" + usingFlag
                                + "&expiredflag=" + expiredFlag
                                + "&customertype=" + customerType
                                + "&searchfield=" + searchField
                                + "&keywords=" + Server.UrlEncode(keyWords)
                                + "&seachtype=" + seachType;
            // pagesize is passed on so the chosen page size survives the redirect.
            if (!string.IsNullOrEmpty(Request.QueryString["pagesize"]))
            {
                queryString = queryString + "&pagesize=" + Request.QueryString["pagesize"];
            }

            // With endResponse set to true, the current request ends at the redirect.
            Response.Redirect(Request.CurrentExecutionFilePath + "?" + queryString, true);
        }

        protected void ddlCustomerType_SelectedIndexChanged(object sender, EventArgs e)
        {
            // A change in any drop-down reruns the whole search, so all current filters are
            // applied together.
            btnSearch_Click(sender, e);
        }

        protected void ddlUsingFlag_SelectedIndexChanged(object sender, EventArgs e)
        {
            btnSearch_Click(sender, e);
        }

        protected void ddlDistributeFlag_SelectedIndexChanged(object sender, EventArgs e)
        {
            btnSearch_Click(sender, e);
        }

        protected void ddlExpiredFlag_SelectedIndexChanged(object sender, EventArgs e)
        {
            btnSearch_Click(sender, e);
        }

        #region 数据项初始化加载
        public void LoadCustomerTypeItems()
        {
            // The empty-valued first item means no filter, because Page_Load skips an empty
            // customertype.
            this.ddlCustomerType.Items.Add(new ListItem("顾客类型", ""));

            Array valuesOfEnum = System.Enum.GetValues(typeof(PRINENOR.Modules.Membershop.Core.Enums.ConsumeCharge.CustomerType));
            ListItem item;
            // Each enum value is unboxed as an int, so the item value is its number as text and
            // the label comes from CustomerTypeConverter.
            foreach (int i in valuesOfEnum)
            {
                item = new ListItem(PRINENOR.Modules.Membershop.Core.Enums.ConsumeChargeConverter.CustomerTypeConverter.Convert_Value_ToText(i.ToString()), i.ToString());
                ddlCustomerType.Items.Add(item);
            }
        }

        public void LoadUsingFlagItems()
        {
            // The empty-valued first item means no filter, because Page_Load skips an empty
            // usingflag.
            this.ddlUsingFlag.Items.Add(new ListItem("使用标志", ""));

            Array valuesOfEnum = System.Enum.GetValues(typeof(PRINENOR.Modules.Membershop.Core.Enums.Voucher.VoucherUsingFlag));
            ListItem item;
            foreach (int i in valuesOfEnum)
            {
                item = new ListItem(PRINENOR.Modules.Membershop.Core.Enums.VoucherConverter.VoucherUsingFlagConverter.Convert_Value_ToText(i.ToString()), i.ToString());
                ddlUsingFlag.Items.Add(item);
            }
        }
        #endregion
        #endregion

        #region 前端调用方法;
        //设置行样式
        //有效期-截止时间早于当前时间时，则为过期;
        public string SetRowStyle(DateTime voucherExpireDate)
        {
            string result = "";
            // A voucher counts as expired once the current time is past its expiry date. The
            // method returns an attribute string ready to insert into the row tag, "
            // class='trExpired'", or an empty string.
            if (DateTime.Now > voucherExpireDate)
            {
                result = " class='trExpired'";
            }
            return result;
        }
        #endregion
    }//Class_end
}//Namespace_end
