/*
 * Lists the individual vouchers of one voucher definition, named by vouchercode, that belong to
 * the current shop and have not expired, with paging, extra filters and Excel export. Every
 * request first validates vouchercode. The first GET also confirms the voucher exists, fills the
 * using-flag and customer-type dropdowns, builds SqlCondition from the query string and counts the
 * matches into RdCnt. Filter changes redirect back with every parameter, vouchercode included, so
 * the condition is always rebuilt on a fresh load. Act answers paging callbacks by rendering the
 * repeater for one page, and the export reads every matching row with the same condition.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;

using System.Data;
using PRINENOR.FX.Core;
using PRINENOR.FX.Core.Config;
using PRINENOR.FX.Log;
using PRINENOR.FX.WebBase;

using PRINENOR.Utils;
using PRINENOR.Controls;
using PRINENOR.Controls.Pager;

using PRINENOR.Modules.ObneVel.Core.Business;
using PRINENOR.Modules.ObneVel.Core.Model;
using PRINENOR.Modules.ObneVel.Core.Enums;

//代金券
using PRINENOR.Modules.ObneVel.Core.Model.Voucher;
using PRINENOR.Modules.ObneVel.Core.Business.Voucher;

using PRINENOR.Modules.ObneVel.WebBase;

namespace PRINENOR.Modules.ObneVel.sale
{
    public partial class voucher_selectvoucher_step2 : BasePage_EditList_Pager_NoFresh
    {
        /// <summary>
        /// This is the filtered vouchercode from the query string. It is set on every request,
        /// postbacks included, because paging, export and the search redirect all pass it on.
        /// </summary>
        private string voucherCode;
        /// <summary>
        /// Filled only on the first GET, so it stays null on postbacks and callbacks.
        /// </summary>
        public VoucherDictInfo voucherInfo;
        /// <summary>
        /// This business object serves the count, paging and export queries for voucher instances.
        /// </summary>
        PRINENOR.Modules.ObneVel.Core.Business.Voucher.Voucher voucher = new PRINENOR.Modules.ObneVel.Core.Business.Voucher.Voucher();

        /// <summary>
        /// 网页加载事件
        /// </summary>
        private void Page_Load(object sender, System.EventArgs e)
        {
            this.voucherCode = context.GetStringFromQueryString("vouchercode");
            // The code is filtered before use, because it is quoted into SqlCondition and written
            // back into the redirect URL.
            this.voucherCode = SecurityHelper.FiltrateSqlInjectionCharacters(this.voucherCode);
            // A missing code, or one the filter leaves empty, ends the request here, before any
            // postback or callback handling runs.
            if (string.IsNullOrEmpty(this.voucherCode))
            {
                this.Response.Write("参数[vouchercode]的值无效！");
                this.Response.End();
            }

            if (!this.Page.IsPostBack)
            {
                //加载视图时，确定代金券是否有效存在
                this.voucherInfo = new PRINENOR.Modules.ObneVel.Core.Business.Voucher.Voucher().GetVoucherEntity(this.voucherCode);
                // Both a null entity and an entity with an empty Voucher_Code count as not found,
                // and either ends the response.
                if (this.voucherInfo == null || string.IsNullOrEmpty(this.voucherInfo.Voucher_Code))
                {
                    this.Response.Write("该记录不存在或已经删除！");
                    this.Response.End();
                }

                //使用标志
                LoadUsingFlagItems();
                //顾客类型
                LoadCustomerTypeItems();

                //"保存"当前页码, 供传递到客户端对话框使用
                SaveCurrentPageIndex(hfCurrPage);

                //确定是否有查询条件
                this.IfSearch = false;

                //begin--------------------------------------确定查询条件-----------------------------------------
                this.SqlCondition = "Voucher_Code='" + this.voucherCode + "' AND BelongTo_Shop_Code='" + this.ShopCode + "' AND Customer_Type='' AND Voucher_Expire_Date>='" + DateHelper.GetLongTimeString_PrecisionToMinute(DateTime.Now) + "'";
                //关键字
                string keywords = SecurityHelper.FiltrateSqlInjectionCharacters(this.Request.QueryString["keywords"]);
                //搜索字段
                string searchFieldValue = SecurityHelper.FiltrateSqlInjectionCharacters(this.Request.QueryString["searchfield"]);
                //如果关键字和搜索字段都不为空, 则进行字符串查询
                if (!string.IsNullOrEmpty(keywords) && !string.IsNullOrEmpty(searchFieldValue))
                {
                    // Keyword filtering follows the same pattern as the donation list, with two
                    // fields: 1 is VoucherNo and 2 is Used_Shop_Name. The dangling AND is
                    // completed by the column and operator below.
                    this.SqlCondition += " AND";
                    //显示到客户端
                    this.txtKeyWords.Text = keywords;
                    //理论值(SQLPart)
                    string searchField = "";
                    //搜索字段的情况判断
                    if (!string.IsNullOrEmpty(searchFieldValue))
                    {
                        //代金券号
                        if (searchFieldValue == "1") { searchField = "VoucherNo"; }
                        //使用门店
                        else if (searchFieldValue == "2") { searchField = "Used_Shop_Name"; }
                        else { throw new Exception("未知的searchField:" + searchField); }
                    }
                    //设置条件语句
                    this.SqlCondition += " " + searchField;

                    //查询匹配方式(1:大致匹配 2:精确匹配)
                    string searchType = SecurityHelper.FiltrateSqlInjectionCharacters(this.Request.QueryString["searchtype"]);
                    // searchtype 2 gives an exact match; 1 or no value gives a substring match.
                    // For example, searchfield=1 with keywords 0012 adds AND VoucherNo LIKE
                    // '%0012%'.
                    if (!string.IsNullOrEmpty(searchType))
                    {
                        //如果大致匹配
                        if (searchType == "1")
                        {
                            this.SqlCondition += " LIKE '%" + keywords + "%'";
                        }
                        else if (searchType == "2")
                        {
                            this.SqlCondition += " ='" + keywords + "'";
                        }
                    }
                    else
                    {
                        this.SqlCondition += " LIKE '%" + keywords + "%'";
                    }
                    //提交查询
                    this.IfSearch = true;
                }

                //赠送标志
                string donateFlag = SecurityHelper.FiltrateSqlInjectionCharacters(context.GetStringFromQueryString("donateflag"));
                // donateflag 0 keeps vouchers with a null or empty Customer_Type, and 1 keeps
                // those with a value. Any other non-empty value adds no clause but still sets
                // IfSearch and tries to select the dropdown item.
                if (!string.IsNullOrEmpty(donateFlag))
                {
                    if (donateFlag == "0")
                    {
                        this.SqlCondition += " AND (Customer_Type IS NULL OR Customer_Type='')";
                    }
                    else if (donateFlag == "1")
                    {
                        this.SqlCondition += " AND (Customer_Type IS NOT NULL AND Customer_Type<>'')";
                    }
                    //提交查询
                    this.IfSearch = true;

                    //改变"下拉框"选择项
                    try
                    {
                        // An unknown value leaves nothing selected, so the dropdown falls back to
                        // its first item. The catch swallows the null lookup.
                        ddlDonateFlag.ClearSelection();
                        ddlDonateFlag.Items.FindByValue(donateFlag.ToString()).Selected = true;
                    }
                    catch { }
                }

                //使用标志
                string usingFlag = SecurityHelper.FiltrateSqlInjectionCharacters(context.GetStringFromQueryString("usingflag"));
                if (!string.IsNullOrEmpty(usingFlag))
                {
                    // The value is compared as a quoted string, matching the integer strings the
                    // dropdown was filled with, so usingflag=1 adds AND Using_Flag='1'.
                    this.SqlCondition += " AND Using_Flag='" + usingFlag + "'";
                    //提交查询
                    this.IfSearch = true;

                    //改变"下拉框"选择项
                    try
                    {
                        ddlUsingFlag.ClearSelection();
                        ddlUsingFlag.Items.FindByValue(usingFlag.ToString()).Selected = true;
                    }
                    catch { }
                }

                //顾客类型
                string customerType = SecurityHelper.FiltrateSqlInjectionCharacters(context.GetStringFromQueryString("customertype"));
                if (!string.IsNullOrEmpty(customerType))
                {
                    // Customer type is matched the same way, as the quoted integer value from its
                    // dropdown.
                    this.SqlCondition += " AND Customer_Type='" + customerType + "'";
                    //提交查询
                    this.IfSearch = true;

                    //改变"下拉框"选择项
                    try
                    {
                        ddlCustomerType.ClearSelection();
                        ddlCustomerType.Items.FindByValue(customerType.ToString()).Selected = true;
                    }
                    catch { }
                }
                //end----------------------------------------确定查询条件-----------------------------------------

                this.RdCnt = this.voucher.GetVoucherInstanceDataListCnt(this.voucherCode, this.SqlCondition);
            }
        }

        /// <summary>
        /// 主要信息绑定加载方法
        /// </summary>
        /// <param name="currPage">当前页</param>
        /// <returns>true:成功  false:失败</returns>
        private bool LoadMainData(int currPage)
        {
            // Any failure becomes an error text in result and a false return, so Act renders
            // nothing.
            try
            {
                //排序
                string sort = "VoucherNo ASC";
                // Unlike the donation list, voucherCode goes to the query as its own argument
                // alongside SqlCondition, and rows are sorted by VoucherNo.
                DataTable dt = this.voucher.GetVoucherInstanceDataList(voucherCode, currPage, PageSize, this.SqlCondition, sort);
                BindDataAndPager(currPage, dt, Stlye.HYFBL);

                return true;
            }
            catch (Exception exp)
            {
                result = "绑定数据时发生异常：" + exp.Message;
                return false;
            }
        }

        /// <summary>
        /// 客户端请求已转到服务端处理
        /// </summary>
        /// <param name="actName">传给服务端的动作标识字符串</param>
        /// <param name="customArg">由客户端传递到服务器进行处理时要自定义的参数</param>
        /// <param name="pageIndex">客户端请求已转到服务端处理</param>
        protected override void Act(string actName, string customArg, string pageIndex)
        {
            //执行分页处理 
            if (actName == "PageTo" || actName == "CompletePageTo")
            {
                //特殊处理：补全数据行功能
                if (actName == "CompletePageTo") { this.RdCnt = this.voucher.GetVoucherInstanceDataListCnt(this.voucherCode, this.SqlCondition); }

                // For CompletePageTo, RdCnt was just recounted from the database, so the pager is
                // built from the current number of matches. PageTo keeps RdCnt unchanged.
                if (!this.LoadMainData(int.Parse(pageIndex))) return;
                // The rendered repeater HTML is the callback result that the client swaps in.
                result = new PRINENOR.Utils.Control().RenderControl(this.myRepeater);
                return;
            }

            // Other actions expect customArg in two $-separated parts. With no $, reading index 1
            // throws IndexOutOfRangeException.
            string voucherDonateInstanceID = customArg.Split('$')[1];
            string voucherDonateInstanceIDS = customArg.Split('$')[0];
            if (voucherDonateInstanceIDS.Length == 0)
            {
                // Response.End aborts the request, so this error text is the whole response.
                Response.Write("ERROR|参数[ids]的长度为0!");
                Response.End();
            }
        }

        #region 辅助方法

        /// <summary>
        /// 导出EXCEL
        /// </summary>
        protected void lbnExportToExcel_Click(object sender, EventArgs e)
        {
            string sort = "VoucherNo ASC";
            // Page 1 with int.MaxValue as the page size returns every matching instance of this
            // voucher.
            DataTable dt = this.voucher.GetVoucherInstanceDataList(voucherCode, 1, int.MaxValue, this.SqlCondition, sort);

            DataTable dt_Excel = new DataTable();
            dt_Excel.TableName = "代金券明细";

            // The order of these name and caption pairs becomes the column order in the sheet.
            List<DataColumn> lisExportColumns = new List<DataColumn>() { 
                new DataColumn{ ColumnName = "VoucherNo", Caption = "代金券编号"},
                new DataColumn{ ColumnName = "Voucher_TakeEffect_Date", Caption = "有效期-起始时间"},
                new DataColumn{ ColumnName = "Voucher_Expire_Date", Caption = "有效期-截止时间"},
                new DataColumn{ ColumnName = "Distribute_Operator_Name", Caption = "分发人"},
                new DataColumn{ ColumnName = "BelongTo_Shop_Name", Caption = "领取门店"},
                new DataColumn{ ColumnName = "Customer_Type", Caption = "顾客类型"},
                new DataColumn{ ColumnName = "Used_MemberID", Caption = "会员ID"},
                new DataColumn{ ColumnName = "Used_CardNo", Caption = "会员卡号"},
                new DataColumn{ ColumnName = "Using_Flag", Caption = "使用标志"},
                new DataColumn{ ColumnName = "Used_Date", Caption = "使用时间"},
                new DataColumn{ ColumnName = "Used_Shop_Name", Caption= "使用门店"}
            };

            foreach (var item in lisExportColumns)
            {
                DataColumn dataColumn = new DataColumn();
                dataColumn.ColumnName = item.ColumnName;
                // DataType is never set on the templates, so each column keeps the default string
                // type and copied values are stored as text.
                dataColumn.DataType = item.DataType;
                dataColumn.Caption = item.Caption;
                dt_Excel.Columns.Add(dataColumn);
            }

            //将取到的行数据插入"虚拟表"来代替原数据行数据
            foreach (DataRow dr in dt.Rows)
            {
                DataRow newRow = dt_Excel.NewRow();
                foreach (DataColumn dc in dt_Excel.Columns)
                {
                    //顾客类型
                    if (dc.ColumnName == "Customer_Type")
                    {
                        // Customer_Type and Using_Flag go through the same converters that label
                        // the dropdowns, so the sheet's text matches the filter lists. A DBNull
                        // value reaches the converter as an empty string.
                        newRow[dc.ColumnName] = ConsumeChargeConverter.CustomerTypeConverter.Convert_Value_ToText(dr[dc.ColumnName].ToString());
                    }
                    //使用标志
                    else if (dc.ColumnName == "Using_Flag")
                    {
                        newRow[dc.ColumnName] = VoucherConverter.VoucherUsingFlagConverter.Convert_Value_ToText(dr[dc.ColumnName].ToString());
                    }
                    else
                    {
                        // The remaining columns are copied by name, so the query result must
                        // contain every listed column or the indexer throws.
                        newRow[dc.ColumnName] = dr[dc.ColumnName];
                    }
                }
                dt_Excel.Rows.Add(newRow);
            }

            List<DataTable> dtList = new List<DataTable>();
            dtList.Add(dt_Excel);
            ExcelHelper.ExportToExcel_AspNet(dt_Excel.TableName, dtList, "");
        }

        /// <summary>
        /// 查询处理
        /// </summary>
        public void btnSearch_Click(object sender, EventArgs e)
        {
            //赠送标志
            string donateFlag = this.ddlDonateFlag.SelectedValue;
            //使用标志
            string usingFlag = this.ddlUsingFlag.SelectedValue;
            //顾客类型
            string customerType = this.ddlCustomerType.SelectedValue;
            //关键词过滤
            string keywords = this.txtKeyWords.Text.Trim() == keywords_ToolTip ? "" : this.txtKeyWords.Text.Trim();
            //搜索字段
            string searchField = this.ddlSearchField.SelectedValue;
            //搜索方式(默认大致匹配)
            string searchType = "1";
            //调用查询
            string parmUrl = "vouchercode=" + this.voucherCode + "&donateflag=" + donateFlag + "&usingflag=" + usingFlag + "&customertype=" + customerType + "&searchfield=" + searchField + "&keywords=" + this.Server.UrlEncode(keywords) + "&seachtype=" + searchType;
            //如果请求参数中含有pagesize类型, 则将此参数传送到客户端
            if (!string.IsNullOrEmpty(this.Request.QueryString["pagesize"]))
                parmUrl += "&pagesize=" + this.Request.QueryString["pagesize"];
            // vouchercode must travel in the redirect; otherwise Page_Load on the new request ends
            // with the invalid-parameter message. pagesize is carried over only when the current
            // URL has it.
            Response.Redirect(this.Request.CurrentExecutionFilePath + "?" + parmUrl, true);
        }

        #region 界面中的下拉列表数据动态加载
        /// <summary>
        /// 顾客类型
        /// </summary>
        public void LoadCustomerTypeItems()
        {
            // The empty-value first item means no customer-type filter, because Page_Load skips an
            // empty customertype.
            this.ddlCustomerType.Items.Add(new ListItem("顾客类型", ""));
            Array valueArray = Enum.GetValues(typeof(PRINENOR.Modules.ObneVel.Core.Enums.ConsumeCharge.CustomerType));
            ListItem li;
            foreach (int value in valueArray)
            {
                li = new ListItem(PRINENOR.Modules.ObneVel.Core.Enums.ConsumeChargeConverter.CustomerTypeConverter.Convert_Value_ToText(value.ToString()), value.ToString());
                this.ddlCustomerType.Items.Add(li);
            }
        }
        /// <summary>
        /// 使用标志
        /// </summary>
        public void LoadUsingFlagItems()
        {
            this.ddlUsingFlag.Items.Add(new ListItem("使用标志", ""));
            // Each using-flag enum member becomes an item with its integer as the value; the int
            // foreach requires an int underlying type.
            Array valueArray = Enum.GetValues(typeof(PRINENOR.Modules.ObneVel.Core.Enums.Voucher.VoucherUsingFlag));
            ListItem li;
            foreach (int value in valueArray)
            {
                li = new ListItem(PRINENOR.Modules.ObneVel.Core.Enums.VoucherConverter.VoucherUsingFlagConverter.Convert_Value_ToText(value.ToString()), value.ToString());
                this.ddlUsingFlag.Items.Add(li);
            }
        }
        #endregion

        /// <summary>
        /// 改变顾客类型调用查询
        /// </summary>
        protected void ddlCustomerType_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Changing the customer type reruns the search with every current filter.
            this.btnSearch_Click(sender, e);
        }

        /// <summary>
        /// 改变使用标志调用查询
        /// </summary>
        protected void ddlUsingFlag_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Changing the using flag reruns the search with every current filter.
            this.btnSearch_Click(sender, e);
        }

        /// <summary>
        /// 改变赠送标志调用查询
        /// </summary>
        protected void ddlDonateFlag_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Changing the donate flag reruns the search with every current filter.
            this.btnSearch_Click(sender, e);
        }
        #endregion

        #region 重载父类属性方法

        /// <summary>
        /// 重载父类的属性
        /// </summary>
        protected override Repeater RpMainData { get { return this.myRepeater; } }

        #endregion
    }
}
