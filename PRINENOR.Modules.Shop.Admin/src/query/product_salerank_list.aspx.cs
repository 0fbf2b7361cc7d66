/*
 * Lists products ranked by sales within a date range, optionally limited to one product category,
 * and can export the same list to Excel. On the first request, Page_Load stores the filter in the
 * inherited SqlCondition and the sort order in ViewState. These come either from defaults (this
 * month so far, sorted by TotalCharges descending, then Product_Code) or from query-string values
 * put there by the search redirect. Page_Load loads no data: rows are fetched when the base page
 * calls Act with PageTo or CompletePageTo, which runs LoadMainData and returns the rendered
 * repeater in result. The export button reruns the same query with the same filter and sort.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using PRINENOR.Utils;
using PRINENOR.Modules.Shop.Core.Business.Query;
using PRINENOR.FX.Core;
using PRINENOR.Modules.Shop.Core;
using PRINENOR.Modules.Shop.Core.Business;
using System.Globalization;
using System.Collections.Generic;
using PRINENOR.Modules.Payonline.Core.Business;
using PRINENOR.Modules.Payonline.Core;
using PRINENOR.Modules.Shop.WebBase;
using PRINENOR.BizComponents.CommonEntities;
using PRINENOR.BizComponents.SystemBasic.DataInterface;
using PRINENOR.BizComponents.SystemBasic.Entities;
using PRINENOR.FX.WebBase;

namespace PRINENOR.Modules.Shop.admin.query
{
    /// <summary>
    /// 功能：ADMIN - 商品销售排行
    /// 版本：5.1
    /// 日期：2008-05-12
    /// </summary>
    public partial class product_salerank_list : BasePage_EditList_NoFresh
    {
        private Stat statObj = new Stat();


        #region ViewState 封装属性
        /// <summary>
        /// 商品分类
        /// </summary>
        protected string ItemCategory
        {
            get
            {
                // Reads ViewState directly, so a value must be stored first; Page_Load stores an
                // empty string on the first request, and a missing entry would make ToString
                // throw.
                return ViewState["ItemCategory"].ToString();
            }
            set
            {
                ViewState["ItemCategory"] = value;
            }
        }

        /// <summary>
        /// 排序
        /// </summary>
        protected string OrderBy
        {
            get
            {
                // Same storage rule as ItemCategory; the value is passed to Stat as an ORDER BY
                // list such as "TotalCharges DESC,Product_Code ASC".
                return ViewState["OrderBy"].ToString();
            }
            set
            {
                ViewState["OrderBy"] = value;
            }
        }


 
        /// <summary>
        /// 总金额
        /// </summary>
        public decimal TotalAmount
        {
            get
            {
                // Convert.ToDecimal turns a missing entry into 0; LoadMainData sets the real sum.
                return Convert.ToDecimal(ViewState["TotalAmount"]);
            }
            set
            {
                ViewState["TotalAmount"] = value;
            }
        }
        #endregion


        #region 绑定一级内容
        private void Page_Load(object sender, System.EventArgs e)
        {
            // Defaults and filters are set up only on the first request; later callbacks reuse the
            // values kept in ViewState and in the inherited SqlCondition.
            if (!Page.IsPostBack)
            {
                LoadProductCategories();
                IfSearch = true;

                ItemCategory = string.Empty;

                OrderBy = "TotalCharges DESC,Product_Code ASC";
                TotalAmount = 0;

                SqlCondition = "1>0";

                // Without issearch the range is the current month so far, from its first day
                // through today.
                if (Request.QueryString["issearch"] == null)
                {
                    DateTime today = DateTime.Today;
                    DateTime beginDate = new DateTime(today.Year, today.Month, 1);
                    DateTime endDate = DateTime.Today;

                    txtBeginDate.Text = beginDate.ToString("yyyy-MM-dd");
                    txtEndDate.Text = endDate.ToString("yyyy-MM-dd");

                    // The upper bound is exclusive and one day after the end date, so the whole
                    // end day is included.
                    DateTime convertEndDate = endDate.AddDays(1);
                    string convertEndDateString = convertEndDate.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture);

                    //比较日期段
                    SqlCondition += " AND Create_Date>='" + txtBeginDate.Text + "' AND Create_Date<'" + convertEndDateString + "'";
                }
                else
                {
                    string begindate = Request.QueryString["begindate"];
                    // Query-string dates are used only when DataValidator.IsDateTime accepts them;
                    // a missing or rejected one leaves that side of the range open.
                    if (!String.IsNullOrEmpty(begindate) && DataValidator.IsDateTime(begindate))
                    {
                        SqlCondition += " AND Create_Date>='" + begindate + "'";
                        txtBeginDate.Text = begindate;
                    }

                    string enddate = Request.QueryString["enddate"];
                    if (!String.IsNullOrEmpty(enddate) && DataValidator.IsDateTime(enddate))
                    {
                        DateTime convertEndDate = DateTime.Parse(enddate);
                        string convertEndDateString = convertEndDate.AddDays(1).ToString("yyyy-MM-dd", CultureInfo.InvariantCulture);

                        SqlCondition += " AND Create_Date<'" + convertEndDateString + "'";
                        txtEndDate.Text = enddate;

                    }

                    string daterule = context.GetStringFromQueryString("daterule");
                    if (!String.IsNullOrEmpty(daterule))
                    {
                        try
                        {
                            ddlDateRule.ClearSelection();
                            ddlDateRule.Items.FindByValue(daterule).Selected = true;
                        }
                        catch
                        {
                        }
                    }


                    string category = SecurityHelper.FiltrateSqlInjectionCharacters(context.GetStringFromQueryString("category"));
                    long categoryID;
                    // The category must parse as a whole number. The filter uses the parsed value,
                    // so "007" becomes Product_Category=7, while the list is matched against the
                    // raw text and may end up with no selection.
                    if (!String.IsNullOrEmpty(category) && long.TryParse(category, NumberStyles.Integer, CultureInfo.InvariantCulture, out categoryID))
                    {
                        SqlCondition += " AND Product_Category=" + categoryID.ToString(CultureInfo.InvariantCulture);

                        try
                        {
                            ddlCategory.ClearSelection();
                            ddlCategory.Items.FindByValue(category.ToString()).Selected = true;
                        }
                        catch
                        {
                        }
                    }

                    string orderby = context.GetStringFromQueryString("orderby");
                    orderby = SecurityHelper.FiltrateSqlInjectionCharacters(orderby);

                    // Only a value equal to one of ddlOrderBy's item values is accepted, and each
                    // "|" in it is replaced by a space, so "TotalQuantity|DESC" becomes
                    // "TotalQuantity DESC".
                    if (!String.IsNullOrEmpty(orderby) && ddlOrderBy.Items.FindByValue(orderby) != null)
                    {
                        this.OrderBy = orderby.Replace("|", " ");
                        try
                        {
                            ddlOrderBy.ClearSelection();
                            ddlOrderBy.Items.FindByValue(orderby).Selected = true;
                        }
                        catch
                        {
                        }
                    }

                }


                // Guard so Stat never receives an empty sort order.
                if (string.IsNullOrEmpty(OrderBy))
                {
                    OrderBy = "TotalCharges DESC";
                }
            }
        }
        #endregion

        #region LoadMainData
        /// <summary>
        /// 读取主数据
        /// </summary>
        private bool LoadMainData()
        {
            // Fetches the filtered, sorted rows from Stat and hands them to the inherited
            // BindData; if any step throws, it leaves the error message in result and returns
            // false so Act stops before rendering.
            try
            {
                DataTable tbl = statObj.Get_Product_SaleRank_DataList(SqlCondition, OrderBy);

                //分页数据之外再求出统计的总金额
                if (tbl != null && tbl.Rows.Count > 0)
                {
                    // Skipped when there are no rows, because SUM over an empty table gives
                    // DBNull, which Convert.ToDecimal cannot convert; TotalAmount then keeps its
                    // stored value, which is 0 after a first request.
                    TotalAmount = Convert.ToDecimal(tbl.Compute("SUM(TotalCharges)", ""));
                }

                BindData(tbl);

                return true;
            }
            catch (Exception ex)
            {
                result = "绑定数据时发生异常：" + ex.Message;
                return false;
            }
        }
        #endregion

        /// <summary>
        /// AJAX回调总入口
        /// </summary>
        protected override void Act(string actName, string customArg, string pageIndex)
        {
            // Paging calls reload the full result and send back the repeater's rendered HTML in
            // result; a failed load returns with the error text already in result.
            if (actName == "PageTo" || actName == "CompletePageTo")
            {
                if (!LoadMainData())
                {
                    return;
                }

                result = new PRINENOR.Utils.Control().RenderControl(rpMain);
            }
            else
            {
                #region 获取客户端参数

                // customArg must contain "$"; without it, Split yields a single part and index 1
                // throws.
                string flagment = customArg.Split('$')[1];

                //隐藏域格式：id1,id2,id3$flagmen
                string ids = customArg.Split('$')[0];

                // An empty id list writes an ERROR line and ends the response.
                if (ids.Length == 0)
                {
                    Response.Write("ERROR|参数[ids]的长度为0!");
                    Response.End();
                }

                #endregion

                string[] arrIDNo = ids.Split(',');

            }


        }

        #region 导出Excel
        /// <summary>
        /// 导出Excel
        /// </summary>
        protected void lbnExportToExcel_Click(object sender, EventArgs e)
        {
            // Reruns the list query with the current SqlCondition and OrderBy, so the export
            // follows the last search and sort.
            DataTable tbl = statObj.Get_Product_SaleRank_DataList(SqlCondition, OrderBy);

            #region 转换结果集的列名称
            DataTable resultTable = new DataTable();
            resultTable.TableName = "商城商品销售排行";
            // Only these five columns are exported, each with a Chinese caption for the sheet.
            List<DataColumn> dcl = new List<DataColumn>();
            dcl.Add(new DataColumn { ColumnName = "Product_Code", Caption = "商品代码" });
            dcl.Add(new DataColumn { ColumnName = "Product_Name", Caption = "商品名称" });
            dcl.Add(new DataColumn { ColumnName = "Unit", Caption = "单位" });
            dcl.Add(new DataColumn { ColumnName = "TotalCharges", Caption = "销售金额" });
            dcl.Add(new DataColumn { ColumnName = "TotalQuantity", Caption = "销售数量" });

            foreach (DataColumn dataCol in dcl)
            {
                DataColumn tempCol = new DataColumn();
                tempCol.ColumnName = dataCol.ColumnName;
                // These DataColumn objects were created without a type, so DataType is string and
                // each copied column is a string column.
                tempCol.DataType = dataCol.DataType;
                tempCol.Caption = dataCol.Caption;
                resultTable.Columns.Add(tempCol);
            }
            foreach (DataRow dataRow in tbl.Rows)
            {
                DataRow tempRow = resultTable.NewRow();
                foreach (DataColumn resultCol in resultTable.Columns)
                {
                    // Values are copied by column name; if tbl lacks any of the five columns, the
                    // indexer throws and the export fails.
                    tempRow[resultCol.ColumnName] = dataRow[resultCol.ColumnName];
                }
                resultTable.Rows.Add(tempRow);
            }
            #endregion

            #region 将结果集写入Excel并提示用户导出
            List<DataTable> tableList = new List<DataTable>();
            tableList.Add(resultTable);
            // The table name is also the name passed to the export helper.
            ExcelHelper.ExportToExcel_AspNet(resultTable.TableName, tableList, "");
            #endregion

        }
        #endregion


        #region 筛选商品
        public void btnSearch_Click(object sender, EventArgs e)
        {
            string categoryID = ddlCategory.SelectedValue;
            string dateruleID = ddlDateRule.SelectedValue;
            string begindate = txtBeginDate.Text.Trim();
            string enddate = txtEndDate.Text.Trim();
            string orderby = ddlOrderBy.SelectedValue;

            // Builds the query string from the form controls and redirects with endResponse true;
            // Page_Load then rebuilds the filter from it in its issearch branch.
            string parms = "category=" + categoryID + "&begindate=" + begindate + "&enddate=" + enddate + "&daterule=" + dateruleID + "&orderby=" + orderby + "&issearch=1";
            Response.Redirect(Request.CurrentExecutionFilePath + "?" + parms, true);
        }

        /// <summary>
        /// Changing the category reruns the search at once through the same redirect.
        /// </summary>
        protected void ddlCategory_SelectedIndexChanged(object sender, EventArgs e)
        {
            btnSearch_Click(sender, e);
        }
        /// <summary>
        /// Changing the sort order likewise reruns the search through the redirect.
        /// </summary>
        protected void ddlOrderBy_SelectedIndexChanged(object sender, EventArgs e)
        {
            btnSearch_Click(sender, e);
        }
        #endregion

        public void LoadProductCategories()
        {
        }




        /// <summary>
        /// Gives the base page access to rpMain.
        /// </summary>
        protected override Repeater RpMainData { get { return rpMain; } }
    }
}
