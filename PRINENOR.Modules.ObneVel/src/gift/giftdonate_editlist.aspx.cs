/*
 * Shows the current shop's donation items in a paged repeater, with filters carried in the query
 * string, an Excel export and a single-bill reversal. On first load, Page_Load turns the query
 * string into base.SqlCondition and stores the matching row count in RdCnt. btnSearch_Click and
 * the drop-down handlers turn the form back into a query string and redirect, so every search
 * arrives as a fresh GET. Paging and reversal come through Act, where LoadMainData fetches one
 * page for the shared condition and the repeater is rendered into result. The export reads every
 * row for the same condition and writes the donation type as text.
 */
using System;
using System.Data;
using System.Collections.Generic;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Data.SqlClient;
using PRINENOR.FX.Core.Config;
using PRINENOR.Controls;
using PRINENOR.Utils;
using PRINENOR.Modules.ObneVel.Core;
using PRINENOR.Modules.ObneVel.Core.Enums;
using PRINENOR.Modules.ObneVel.Core.Model.Gift;
using PRINENOR.Modules.ObneVel.Core.Business.Gift;
using PRINENOR.Modules.ObneVel.WebBase;

namespace PRINENOR.Modules.ObneVel.gift
{
    /// <summary>
    /// Paged list of donation items for the current shop, with search, Excel export and single-bill
    /// reversal.
    /// </summary>
    public class giftdonate_editlist : BasePage_EditList_Pager_NoFresh
    {
        /// <summary>
        /// Protected fields that ASP.NET binds by ID to the server controls in the page markup.
        /// Renaming one needs the same change in the markup.
        /// </summary>
        protected System.Web.UI.HtmlControls.HtmlForm Form1;
        protected System.Web.UI.ScriptManager ScriptManager1;
        protected System.Web.UI.WebControls.LinkButton lbnExportToExcel;
        protected System.Web.UI.UpdatePanel UpdatePanel1;
        protected System.Web.UI.WebControls.DropDownList ddlDonateType;
        protected System.Web.UI.WebControls.DropDownList ddlSearchField;
        protected System.Web.UI.WebControls.TextBox txtKeyWords;
        protected System.Web.UI.WebControls.DropDownList ddlDateRule;
        protected PRINENOR.Controls.TextBox txtBeginDate;
        protected PRINENOR.Controls.TextBox txtEndDate;
        protected System.Web.UI.WebControls.Button btnSearch;
        protected System.Web.UI.WebControls.Repeater myRepeater;
        protected System.Web.UI.WebControls.HiddenField hfCurrPage;
        protected System.Web.UI.WebControls.DropDownList ddlCXReason;
        protected System.Web.UI.WebControls.CheckBox ckbNotify;

        /// <summary>
        /// One business object per request, used for the count in Page_Load, the page query in
        /// LoadMainData, the export query and the reversal in Act.
        /// </summary>
        GiftDonate giftDonate = new GiftDonate();

        private void Page_Load(object sender, EventArgs e)
        {
            if (!this.Page.IsPostBack)
            {
                // The type list is filled before the query string is read, because the FindByValue
                // call further down can only select an item that already exists.
                this.LoadDonateTypeItems();
                //生成更新界面的表单标记
                base.SaveCurrentPageIndex(this.hfCurrPage);

              

                //默认初次读取时按本门店
                base.IfSearch = false;
                // The list is always restricted to the current shop, and every later filter is
                // appended with AND.
                base.SqlCondition = "Shop_Code='" + base.ShopCode + "'";

                // Without "issearch", the default view shows only today's donations from midnight
                // onward.
                if (Request.QueryString["issearch"] == null)
                {
                    this.txtBeginDate.Text = DateTime.Now.ToString("yyyy-MM-dd", System.Globalization.CultureInfo.InvariantCulture);
                    base.SqlCondition = base.SqlCondition + " AND Operate_Date>='" + this.txtBeginDate.Text + "'";
                    base.IfSearch = true;
                }
                else
                {
                    //赠送类型
                    int donateType = context.GetIntFromQueryString("donatetype");
                    // Any integer other than -1 is added as a type filter, even one with no enum
                    // member. In that case only the drop-down selection fails, and the empty catch
                    // swallows that failure.
                    if (donateType != -1)
                    {
                        base.SqlCondition = base.SqlCondition + " AND Donate_Type='" + donateType.ToString() + "'";
                        base.IfSearch = true;

                        //设置下拉框
                        try
                        {
                            this.ddlDonateType.ClearSelection();
                            // FindByValue returns null for an unknown value; the empty catch
                            // leaves the list unselected instead of failing the page.
                            this.ddlDonateType.Items.FindByValue(donateType.ToString()).Selected = true;
                        }
                        catch { }
                    }
                    //==================字段搜索==============START
                    string KeyWords = Request.QueryString["keywords"];
                    // Keywords and field codes pass through the filter, and the keyword is also
                    // quoted-doubled below before it goes into the SQL text.
                    KeyWords = SecurityHelper.FiltrateSqlInjectionCharacters(KeyWords);
                    string SearchField = Request.QueryString["searchfield"];
                    SearchField = SecurityHelper.FiltrateSqlInjectionCharacters(SearchField);
                    // Field search applies only when both a keyword and a field code are present.
                    if (!string.IsNullOrEmpty(KeyWords) && !string.IsNullOrEmpty(SearchField))
                    {

                        // The condition grows in three pieces: " AND", then the column name, then
                        // the LIKE or = part. For searchfield=2 and keywords=ab it gains " AND
                        // Item_Name LIKE '%ab%'".
                        base.SqlCondition = base.SqlCondition + " AND";
                        this.txtKeyWords.Text = KeyWords;
                        // Maps the numeric field code to a column name. Any code outside 1 to 6
                        // throws and fails the page load, so only these six columns can be
                        // searched.
                        string searchFieldName = "";
                        if (!string.IsNullOrEmpty(SearchField))
                        {
                            //SearchField参数值（6个）：
                            //代码1、品名2、姓名3、卡号4、操作员5、赠送单号6

                            if (SearchField == "1") { searchFieldName = "Item_Code"; }
                            else if (SearchField == "2") { searchFieldName = "Item_Name"; }
                            else if (SearchField == "3") { searchFieldName = "[Name]"; }
                            else if (SearchField == "4") { searchFieldName = "CardNo"; }
                            else if (SearchField == "5") { searchFieldName = "Operator_Name"; }
                            else if (SearchField == "6") { searchFieldName = "BizNo"; }
                            else { throw new Exception("未知的searchField:" + SearchField); }
                        }

                        base.SqlCondition = base.SqlCondition + " " + searchFieldName;
                        // Doubling single quotes keeps the keyword inside its string literal: a'b
                        // becomes a''b.
                        string keyWordsLiteral = KeyWords.Replace("'", "''");
                        // This reads "searchtype", but btnSearch_Click writes "seachtype", so from
                        // the search button this value is empty and the fuzzy LIKE branch applies.
                        string seachType = SecurityHelper.FiltrateSqlInjectionCharacters(Request.QueryString["searchtype"]);
                        //seachType 1 模糊搜索 2 精确搜索
                        if (!string.IsNullOrEmpty(seachType))
                        {
                            if (seachType == "1")
                            {
                                // A value other than "1" or "2" appends nothing after the field
                                // name.
                                base.SqlCondition = base.SqlCondition + " LIKE '%" + keyWordsLiteral + "%'";
                            }
                            else if (seachType == "2")
                            {
                                base.SqlCondition = base.SqlCondition + " ='" + keyWordsLiteral + "'";
                            }
                        }
                        else
                        {
                            base.SqlCondition = base.SqlCondition + " LIKE '%" + keyWordsLiteral + "%'";
                        }

                        //设置下拉框
                        try
                        {
                            this.ddlSearchField.ClearSelection();
                            this.ddlSearchField.Items.FindByValue(SearchField).Selected = true;
                        }
                        catch { }

                        base.IfSearch = true;
                    }
                    //==================字段搜索==============END
                    //时间
                    string beginDate = Request.QueryString["begindate"];
                    // The begin date goes into the condition exactly as typed once
                    // DataValidator.IsDateTime accepts it. Unlike the end date, it is not
                    // reformatted.
                    if (!string.IsNullOrEmpty(beginDate) && DataValidator.IsDateTime(beginDate))
                    {
                        base.SqlCondition = base.SqlCondition + " AND Operate_Date>='" + beginDate + "'";
                        this.txtBeginDate.Text = beginDate;
                        base.IfSearch = true;
                    }
                    string endDate = Request.QueryString["enddate"];
                    if (!string.IsNullOrEmpty(endDate) && DataValidator.IsDateTime(endDate))
                    {
                        // The end date is inclusive: 2024-05-10 becomes "Operate_Date <
                        // '2024-05-11'", which covers the whole last day.
                        DateTime dt = DateTime.Parse(endDate);
                        // The shifted date is formatted with the invariant culture, so the SQL
                        // literal is always yyyy-MM-dd whatever the server culture is.
                        string newEndDate = dt.AddDays(1).ToString("yyyy-MM-dd", System.Globalization.CultureInfo.InvariantCulture);
                        base.SqlCondition = base.SqlCondition + " AND Operate_Date<'" + newEndDate + "'";
                        // The text box shows the date the user entered, not the shifted one, so a
                        // repeated search does not keep moving the end date forward.
                        this.txtEndDate.Text = endDate;
                        base.IfSearch = true;
                    }
                    // The date rule only restores the drop-down; it adds nothing to the condition.
                    string daterule = context.GetStringFromQueryString("daterule");
                    // Like the other drop-downs, an unknown rule value makes FindByValue return
                    // null, and the empty catch leaves nothing selected.
                    if (!string.IsNullOrEmpty(daterule))
                    {
                        try
                        {
                            this.ddlDateRule.ClearSelection();
                            this.ddlDateRule.Items.FindByValue(daterule).Selected = true;
                        }
                        catch { }
                    }
                    
                }

                //计算总数
                this.RdCnt = this.giftDonate.GetDonateItemDataListCnt(base.SqlCondition);
            }
        }



        /// <summary>
        /// 绑定主表数据
        /// </summary>
        /// <returns></returns>
        private bool LoadMainData(int currPage)
        {
            // Any exception while querying or binding is turned into a message in result and a
            // false return. Act then skips rendering, so the client receives the message instead
            // of the list.
            try
            {
      

                //基于SQL2000作的设计：
                //由于SQL2000没有ROW_NUMBER()函数，因此必须使用T-SQL的“TOP”函数来代替。
                //使用“TOP”函数来代替“ROW_NUMBER()”，从而解决Sort参数为字符型字段时排序结果异常的问题。
                string sortCondition = DBConfig.DBVersion == DBVersion.SQL2000 ? "cast(RID as int) ASC" : "RID ASC";


                //由T-SQL代码实现排序、分页后返回的结果集
                DataTable dt = this.giftDonate.GetDonateItemDataList(currPage, PageSize, base.SqlCondition, sortCondition);

                //绑定数据
                base.BindDataAndPager(currPage, dt);

                return true;

            }
            catch (Exception ex)
            {
                result = "绑定数据时发生异常：" + ex.Message;
                return false;
            }
        }


        #region 服务端响应函数

        /// <summary>
        /// 服务端响应方法
        /// </summary>
        /// <param name="actName"></param>
        /// <param name="customArg">格式：ids$撤单原因</param>
        protected override void Act(string actName, string customArg, string pageIndex)
        {
            // "PageTo" renders one page of the list. Any other actName is a row action whose
            // customArg has the form "ids$reason".
            if (actName == "PageTo")
            {
                // pageIndex comes from the client; a non-numeric value throws here.
                if (!LoadMainData(int.Parse(pageIndex)))
                {
                    return;
                }
                // The repeater is rendered to an HTML string and returned through result rather
                // than by a full postback.
                result = new PRINENOR.Utils.Control().RenderControl(this.myRepeater);
            }
            else
            {
                //参数格式样例：123$撤单原因
                string cancelCause = customArg.Split(new char[] { '$' })[1];
                // customArg is split on '$'. Without a '$', the [1] index in the previous
                // statement throws. A reason that contains '$' keeps only the text before the next
                // '$', so "5$wrong$item" stores "wrong".
                string ids = customArg.Split(new char[] { '$' })[0];
                
                // Response.End stops the request here, so an empty id list never reaches the
                // action code below.
                if (ids.Length == 0)
                {
                    Response.Write("ERROR|参数[ids]的长度为0!");
                    Response.End();
                }
                // ids is comma-separated: "5,7" gives two entries, which the CX branch then
                // refuses.
                string[] idArray = ids.Split(new char[] { ',' });

                string optInfo = string.Empty;
              
                if (actName == "CX")
                {
                    // Reversal is limited to one donation per call, so ids must be a single
                    // integer.
                    if (idArray.Length > 1)
                    {
                        result = base.CreateServerActResult("每次只能选中一项进行处理！", false);
                        return;
                    }
                    // int.Parse on a non-numeric id throws inside this try. It is reported as a
                    // failed reversal rather than as an error page.
                    try
                    {
                        // The cancel reason reaches CXBill only through this memo, prefixed with a
                        // fixed label.
                        string memo = "撤单原因：" + cancelCause;
                        string giftBill_Add = null;
                        string result_Info = null;
                        // On success, giftBill_Add holds the reversal's number and is returned to
                        // the client.
                        if (!this.giftDonate.CXBill(int.Parse(ids), this.EmployeeID, this.EmployeeName, this.ShopCode, memo, base.SystemConfig, out giftBill_Add, out result_Info))
                        {
                            // result_Info carries CXBill's own explanation of why the reversal was
                            // refused.
                            result = base.CreateServerActResult("撤单失败：" + result_Info, false);
                        }
                        else
                        {
                            result = base.CreateServerActResult("撤单成功！", true, giftBill_Add);
                        }
                    }
                    catch (Exception ex)
                    {
                        result = base.CreateServerActResult("撤单失败：" + ex.Message, false);
                    }
                }



            }
        }
       
        #endregion
        protected void lbnExportToExcel_Click(object sender, EventArgs e)
        {
            // The sort is the same one LoadMainData uses, so rows export in list order. Asking for
            // page 1 with a page size of int.MaxValue returns every row matching
            // base.SqlCondition, not just the visible page.
            string sortCondition = DBConfig.DBVersion == DBVersion.SQL2000 ? "cast(RID as int) ASC" : "RID ASC";
            //由T-SQL代码实现排序、分页后返回的结果集
            DataTable dt = this.giftDonate.GetDonateItemDataList(1, int.MaxValue, base.SqlCondition, sortCondition);

            DataTable dtResult = new DataTable();


            dtResult.TableName = "礼品赠送记录";
            List<DataColumn> colList = new List<DataColumn>();

            #region 生成“礼品赠送记录”DataTable的列
            // The order of this list sets the column order of the exported table. ColumnName picks
            // the source column in the query result, and Caption holds the Chinese header text.
            colList.Add(new DataColumn() { ColumnName = "BizNo", Caption = "赠送单号" });
            colList.Add(new DataColumn() { ColumnName = "Donate_Type", Caption = "赠送类型" });
            colList.Add(new DataColumn() { ColumnName = "Item_Code", Caption = "代码" });
            colList.Add(new DataColumn() { ColumnName = "Item_Name", Caption = "品名" });
            colList.Add(new DataColumn() { ColumnName = "Unit", Caption = "单位" });
            colList.Add(new DataColumn() { ColumnName = "Price", Caption = "单价" });
            colList.Add(new DataColumn() { ColumnName = "Quantity", Caption = "数量" });
            colList.Add(new DataColumn() { ColumnName = "Amount", Caption = "金额" });
            colList.Add(new DataColumn() { ColumnName = "Operate_Date", Caption = "赠送日期" });
            colList.Add(new DataColumn() { ColumnName = "CardNo", Caption = "会员卡号" });
            colList.Add(new DataColumn() { ColumnName = "Name", Caption = "会员姓名" });
            colList.Add(new DataColumn() { ColumnName = "Remark", Caption = "备注" });
            colList.Add(new DataColumn() { ColumnName = "Donate_BizNo", Caption = "业务单号" });
            colList.Add(new DataColumn() { ColumnName = "Operator_Name", Caption = "操作员" });
            colList.Add(new DataColumn() { ColumnName = "Shop_Name", Caption = "门店" });
            foreach (DataColumn col in colList)
            {
                // Each column is copied into a new DataColumn, because a DataColumn can belong to
                // only one table.
                DataColumn dc = new DataColumn();
                dc.ColumnName = col.ColumnName;
                // A new DataColumn's DataType defaults to string, so every column of the export
                // table is a string column.
                dc.DataType = col.DataType;
                dc.Caption = col.Caption;
                dtResult.Columns.Add(dc);
            }
            #endregion

            #region 写数据行
            foreach (DataRow dr in dt.Rows)
            {

                DataRow curDr = dtResult.NewRow();
                foreach (DataColumn rsCol in dtResult.Columns)
                {
                    // Every export column must exist in the query result, or the indexer throws.
                    curDr[rsCol.ColumnName] = dr[rsCol.ColumnName];

                    // This runs after the plain copy and overwrites the copied type code with its
                    // display text.
                    if (rsCol.ColumnName == "Donate_Type")
                    {
                        // The numeric type is replaced by its display text, so the exported sheet
                        // shows names.
                        curDr[rsCol.ColumnName] = PRINENOR.Modules.ObneVel.Core.Enums.GiftDonateTypeConverter.Convert_Value_ToText(dr[rsCol.ColumnName].ToString());
                    }
                   
                   
                }
                dtResult.Rows.Add(curDr);
            }
            #endregion

            List<DataTable> dts = new List<DataTable>();
            dts.Add(dtResult);
            // The single table is passed inside a list, with its TableName as the first argument.
            ExcelHelper.ExportToExcel_AspNet(dtResult.TableName, dts, "");

        }
        /// <summary>
        /// 搜索查询
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void btnSearch_Click(object sender, EventArgs e)
        {
            //赠送类型
            string donatetype = ddlDonateType.SelectedValue;
            //取得搜索条件
            //关键词（搜索词）
            string keywords = (this.txtKeyWords.Text.Trim() == this.keywords_ToolTip) ? "" : this.txtKeyWords.Text.Trim();


            //搜索字段
            string searchfield = this.ddlSearchField.SelectedValue;
            //搜索方式
            string searchtype = "1";

            //搜索时间范围约束规则
            string daterule = this.ddlDateRule.SelectedValue;

            //时间
            string beginDate = this.txtBeginDate.Text.Trim();
            // Keywords are URL-encoded, but the dates go into the URL as typed. Page_Load checks
            // each date with DataValidator.IsDateTime before using it.
            string endDate = this.txtEndDate.Text.Trim();
         

            //构造URL的Query
            string queryStr = "donatetype=" + donatetype
                + "&keywords=" + Server.UrlEncode(keywords)
                + "&searchfield=" + searchfield
                + "&seachtype=" + searchtype
                + "&begindate=" + beginDate
                + "&enddate=" + endDate
                + "&daterule=" + daterule
                + "&issearch=1";

            // A page size given in the current URL is carried over into the search URL.
            if (!string.IsNullOrEmpty(Request.QueryString["pagesize"]))
            {
                queryStr = queryStr + "&pagesize=" + Request.QueryString["pagesize"];
            }

            //跳转
            Response.Redirect(Request.CurrentExecutionFilePath + "?" + queryStr, true);
        }

        protected void ddlDonateType_SelectedIndexChanged(object sender, EventArgs e)
        {

            // A type change runs the full search, so the new type is combined with the keyword and
            // dates currently in the form.
            btnSearch_Click(sender, e);
        }
        protected void ddlOperateType_SelectedIndexChanged(object sender, EventArgs e)
        {

            // Same as the type handler: a selection change re-runs the search with the whole form.
            btnSearch_Click(sender, e);
        }

        /// <summary>
        /// 绑定[赠送类型]菜单项
        /// </summary>
        public void LoadDonateTypeItems()
        {
            // The leading blank item means "all types"; it fails the int parse, which returns -1,
            // so no type filter is added.
            this.ddlDonateType.Items.Add(new ListItem("赠送类型",""));
            // Enum.GetValues returns the members sorted by value. Each is cast to int for the item
            // value, and its text comes from GiftDonateTypeConverter.
            Array values = Enum.GetValues(typeof(GiftDonateType));
            foreach (int val in values)
            {
                ListItem li = new ListItem(PRINENOR.Modules.ObneVel.Core.Enums.GiftDonateTypeConverter.Convert_Value_ToText(val.ToString()), val.ToString());
                this.ddlDonateType.Items.Add(li);
            }
        }
        /// <summary>
        /// 返回数据控件
        /// </summary>
        protected override Repeater RpMainData
        {
            // Hands myRepeater to the base pager class, which binds and renders it.
            get { return myRepeater; }
        }

    }
}
