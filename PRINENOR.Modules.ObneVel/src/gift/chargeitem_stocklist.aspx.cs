/*
 * Lists the current shop's product stock in a paged repeater and can export the same rows to
 * Excel. On first load, Page_Load builds SqlCondition from the shop code, the product item type
 * and the optional keywords, searchfield and searchtype query values. It then stores the total row
 * count in RdCnt. Page requests arrive through Act, which calls LoadMainData to fetch one page
 * with that condition and renders the repeater into result. The search button redirects back to
 * this page with the search values in the query string, so a search always passes through the
 * first-load path.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.Data;
using System.Collections.Generic;
using PRINENOR.Modules.ObneVel.WebBase;
using PRINENOR.Modules.ObneVel.Core.Model.Gift;
using PRINENOR.Modules.ObneVel.Core.Model.Basic;
using PRINENOR.Modules.ObneVel.Core.Business.Gift;
using PRINENOR.Modules.ObneVel.Core.Business.Basic;
using PRINENOR.Utils;
using PRINENOR.FX.Core.Config;

namespace PRINENOR.Modules.ObneVel.gift
{
    public partial class chargeitem_stocklist : PRINENOR.Modules.ObneVel.WebBase.BasePage_EditList_Pager_NoFresh
    {
        #region 实例化相应的业务对象

        /// <summary>
        /// Business object shared by the count in Page_Load, the page fetch in LoadMainData and the
        /// full fetch in the Excel export.
        /// </summary>
        private PRINENOR.Modules.ObneVel.Core.Business.Gift.Stock stock = new PRINENOR.Modules.ObneVel.Core.Business.Gift.Stock();

        #endregion

        #region 属性

        /// <summary>
        /// 显示列表信息的Repeater控件
        /// </summary>
        protected override Repeater RpMainData
        {
            // Returns myRepeater, the control that LoadMainData binds rows to and that Act renders
            // back to the caller.
            get { return myRepeater; }
        } 

        #endregion

        private void Page_Load(object sender, EventArgs e)
        {
            if (!Page.IsPostBack)
            {
                //保存当前页号
                SaveCurrentPageIndex(hfCurrPage);

                IfSearch = false;//初始化是否进行了检索

                // The base condition keeps only product-type items of the current shop, with the
                // enum written as its numeric string by ToString("d"). Any search terms are
                // appended after it with AND.
                this.SqlCondition = DBTable.Gift_Stock.Field.Item_Type + "='" + Core.Enums.ChargeItemType.Product.ToString("d") + "'"
                    + " AND " + DBTable.Gift_Stock.Field.Stock_Shop_Code + "='" + ShopCode + "'";

                #region 查询

                // Both keywords and searchfield must be non-empty for a search condition to be
                // added; otherwise IfSearch stays false and only the base condition is used.
                string keywords = SecurityHelper.FiltrateSqlInjectionCharacters(Request.QueryString["keywords"]);
                string searchField = SecurityHelper.FiltrateSqlInjectionCharacters(Request.QueryString["searchfield"]);
                if (!string.IsNullOrEmpty(keywords) && !string.IsNullOrEmpty(searchField))
                {
                    this.SqlCondition += " AND";//追加查询条件

                    //区分搜索字段
                    this.txtKeyWords.Text = keywords;
                    string item_Column = "";

                    if (!string.IsNullOrEmpty(searchField))
                    {
                        switch (searchField)
                        {
                            // A searchfield of "1" searches the item name and "2" the item code;
                            // any other value throws and stops the page load.
                            case "1":
                                item_Column = DBTable.Gift_Stock.Field.Item_Name;
                                break;
                            case "2":
                                item_Column = DBTable.Gift_Stock.Field.Item_Code;
                                break;
                            default:
                                throw new Exception("未知的searchField:" + item_Column);
                        }
                    }
                    this.SqlCondition += " " + item_Column;

                    string searchType = SecurityHelper.FiltrateSqlInjectionCharacters(Request.QueryString["searchtype"]);
                    // A searchtype of "1", or no searchtype at all, gives a contains match, so
                    // keywords "tea" become LIKE '%tea%'. A searchtype of "2" gives an exact
                    // match.
                    if (!string.IsNullOrEmpty(searchType))
                    {
                        switch (searchType)
                        {
                            case "1":
                                this.SqlCondition += " LIKE '%" + keywords + "%'";
                                break;
                            case "2":
                                this.SqlCondition += " ='" + keywords + "'";
                                break;
                        }//switch
                    }
                    else
                    {
                        this.SqlCondition += " LIKE '%" + keywords + "%'";
                    }

                    //控制DDL
                    try
                    {
                        ddlSearchField.ClearSelection();
                        // FindByValue returns null when the value is not in the list, and the
                        // empty catch keeps that from stopping the load.
                        ddlSearchField.Items.FindByValue(searchField).Selected = true;
                    }
                    catch { }

                    IfSearch = true;//标识进行了检索
                }//end if
                #endregion

                //不管进入页面时是否是从超链接过来的，都必须加载数据
                RdCnt = stock.GetDataListCnt(this.SqlCondition);　//获取总记录数
            }//end if Not Postback
        }
        /// <summary>
        /// 从后台获取数据，实际数据加载
        /// </summary>
        /// <param name="currPage"></param>
        /// <returns></returns>
        private bool LoadMainData(int currPage)
        {
            try
            {
                //sql server2000数据库特殊处理，2005和2008不需要处理
                string orderby = DBConfig.DBVersion == DBVersion.SQL2000 ? "cast(" + DBTable.Gift_Stock.Field.RID + " as int) ASC" : DBTable.Gift_Stock.Field.RID + " ASC";
                // Rows are sorted by RID ascending; on SQL Server 2000 the RID is cast to int in
                // the ORDER BY first.
                DataTable dtbl = stock.GetDataList(currPage, this.PageSize, this.SqlCondition, orderby);
                BindDataAndPager(currPage, dtbl);　//绑定数据
                return true;
            }
            catch (Exception ex)
            {
                // The message goes into result and false is returned, so Act returns without
                // rendering the repeater.
                result = "绑定数据时发生异常：" + ex.Message;
                return false;
            }
        }

        protected override void Act(string actName, string customArg, string pageIndex)
        {
            //判断是否处于Page操作
            if (actName == "PageTo")
            {
                // pageIndex goes through int.Parse, so a non-numeric value throws here.
                if (!LoadMainData(int.Parse(pageIndex)))    //传输当前页到下一个页面，执行相应操作
                    return;
                // After a successful page load, result holds the repeater's rendered HTML.
                result = new PRINENOR.Utils.Control().RenderControl(myRepeater);  //加载无数据时，分页控件是否显示，需要注意
                return;
            }
            // customArg is split on '$', with the ids in the first part and page information in
            // the second; an argument without '$' makes index [1] throw.
            string pageBackInfo = customArg.Split('$')[1];
            string _ids = customArg.Split('$')[0];//【重要】必须在每一个分支都存在字符串_ids
            if (_ids.Length == 0)
            {
                Response.Write("ERROR|参数[ids]的长度为0!");
                Response.End();
            }
            string[] ids = _ids.Split(',');
        }

        protected void lbnExportToExcel_Click(object sender, EventArgs e)
        {
            //sql server2000数据库特殊处理，2005和2008不需要处理
            string orderby = DBConfig.DBVersion == DBVersion.SQL2000 ? "cast(" + DBTable.Gift_Stock.Field.RID + " as int) ASC" : DBTable.Gift_Stock.Field.RID + " ASC";
            // Page 1 with a page size of int.MaxValue fetches every row that matches the current
            // condition in one call.
            DataTable dtDataSource = stock.GetDataList(1, int.MaxValue, this.SqlCondition, orderby);//查询所有符合条件的数据

            DataTable dtDestination = new DataTable();
            dtDestination.TableName = "礼品库存";

            // These three columns, with their captions, make up the export layout. Their DataType
            // is left at the DataColumn default of string, and that type is copied below.
            List<DataColumn> columns = new List<DataColumn>();
            columns.Add(new DataColumn()
            {
                ColumnName = DBTable.Gift_Stock.Field.Item_Code,
                Caption = "礼品代码"
            });
            columns.Add(new DataColumn()
            {
                ColumnName = DBTable.Gift_Stock.Field.Item_Name,
                Caption = "礼品名称"
            });
            columns.Add(new DataColumn()
            {
                ColumnName = DBTable.Gift_Stock.Field.Stock_Count,
                Caption = "库存数量"
            });

            foreach (DataColumn col in columns)
            {
                DataColumn newCol = new DataColumn();
                newCol.ColumnName = col.ColumnName;
                newCol.DataType = col.DataType;
                newCol.Caption = col.Caption;

                dtDestination.Columns.Add(newCol);
            }

            //向导出到Excel的表中放数据
            foreach (DataRow dr in dtDataSource.Rows)
            {
                DataRow newRow = dtDestination.NewRow();
                foreach (DataColumn col in dtDestination.Columns)
                {
                    // Each destination column name must also exist in the source table, or the
                    // indexer throws.
                    newRow[col.ColumnName] = dr[col.ColumnName];
                }
                dtDestination.Rows.Add(newRow);
            }//end foreach

            //导出到Excel
            List<DataTable> DtblForExportList = new List<DataTable>();
            DtblForExportList.Add(dtDestination);
            // The table name is also passed as the first argument of the export call.
            PRINENOR.Utils.ExcelHelper.ExportToExcel_AspNet(dtDestination.TableName, DtblForExportList, string.Empty);
        }

        //检索
        #region 自动生成 检索button事件 【无须修改】
        /// <summary>
        /// 【自动产生 检索button事件】
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void btnSearch_Click(object sender, EventArgs e)
        {
            // Text equal to the tooltip placeholder counts as empty keywords.
            string keywords = this.txtKeyWords.Text.Trim() == this.keywords_ToolTip ? "" : this.txtKeyWords.Text.Trim();
            string searchField = this.ddlSearchField.SelectedValue;//支持的选项：1,Item_Name;2,Item_Code
            string searchType = "1";
            // The keywords are URL-encoded, and pagesize is carried over when it is present in the
            // current query string.
            string _c = "keywords=" + Server.UrlEncode(keywords) + "&searchfield=" + searchField + "&seachtype=" + searchType;
            if (!string.IsNullOrEmpty(Request.QueryString["pagesize"]))
            {
                _c += "&pagesize=" + Request.QueryString["pagesize"];
            }//end if
            // Redirect with true ends the current response, so the return after it is never
            // reached.
            Response.Redirect(Request.CurrentExecutionFilePath + "?" + _c, true);
            return;
        }  
        #endregion
    }
}
