/*
 * Lets a shop pick stock items and add them to a stocktaking bill whose ID comes from the rid
 * query value. A normal request lists the shop's stock detail rows in Normal status, filtered by
 * item type, category and keyword. SqlCondition is built on the first GET and copied, with the
 * bill ID, into hidden fields. A request with an act query value is handled separately: "add" runs
 * Add, which reads those hidden fields and the chosen option from the posted form and creates a
 * bill item for each qualifying stock row. It replies through ResponseOk or ResponseError without
 * building the list. Changing a filter redirects back here with the criteria in the URL.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.Xml.XPath;
using System.Data;
using System.Web.Services;
using System.Web.Services.Protocols;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.Web.Security;
using PRINENOR.FX.WebBase;
using PRINENOR.Utils;
using PRINENOR.FX.Core.Config;
using PRINENOR.Controls;
using PRINENOR.Modules.Payonline.Core.Config;
using PRINENOR.Modules.Payonline.Core.Models;
using PRINENOR.FX.Log;
using PRINENOR.BizComponents.SystemBasic.Entities.Models;
using System.Reflection.Emit;
using PRINENOR.Modules.Membershop.WebBase;
using PRINENOR.Modules.Membershop.Core.Business.Goods;
using PRINENOR.Modules.Membershop.Core.Models.Goods;
using PRINENOR.BizComponents.SystemBasic.DataInterface;
using PRINENOR.Modules.Membershop.Core.Enums;


namespace PRINENOR.Modules.Membershop.goods
{
    /// <summary>
    /// 盘点表项目管理
    /// </summary>	
    public class chargeitem_stocktaking_takeitem : BasePage_EditList_Pager_NoFresh
    {
        /// <summary>
        /// 盘点单ID
        /// </summary>
        private int RID;

        /// <summary>
        /// Data access for stock detail rows; the count, page and add queries all pass it
        /// SqlCondition.
        /// </summary>
        private Stock stock = new Stock();

        #region 页面变量声明

        /// <summary>
        /// 表单
        /// </summary>
        protected System.Web.UI.HtmlControls.HtmlForm Form1;

        protected System.Web.UI.ScriptManager ScriptManager1;

        protected System.Web.UI.UpdatePanel UpdatePanel1;

        /// <summary>
        /// 项目类型
        /// </summary>
        protected System.Web.UI.WebControls.DropDownList ddlItemType;

        /// <summary>
        /// 分类
        /// </summary>
        protected System.Web.UI.WebControls.DropDownList ddlCategory;

        /// <summary>
        /// 搜索字段清单
        /// </summary>
        protected System.Web.UI.WebControls.DropDownList ddlSearchField;

        /// <summary>
        /// 查询条件
        /// </summary>
        protected System.Web.UI.WebControls.TextBox txtKeyWords;


        /// <summary>
        /// 查询
        /// </summary>
        protected System.Web.UI.WebControls.Button btnSearch;

        protected System.Web.UI.WebControls.Repeater rpMain;

        /// <summary>
        /// 操作选项ID
        /// </summary>
        protected System.Web.UI.WebControls.RadioButtonList rbnTakeOption;

        /// <summary>
        /// 当前页码
        /// </summary>
        protected System.Web.UI.WebControls.HiddenField hfCurrPage;

        /// <summary>
        /// 店铺代码
        /// </summary>
        protected System.Web.UI.WebControls.HiddenField hfShopCode;

        /// <summary>
        /// 盘点单ID
        /// </summary>
        protected System.Web.UI.WebControls.HiddenField hfStockBillID;

        /// <summary>
        /// 商品查询条件
        /// </summary>
        protected System.Web.UI.WebControls.HiddenField hfSQLCondition;

        /// <summary>
        /// 选中的项目代码
        /// </summary>
        protected System.Web.UI.WebControls.HiddenField hfKeyIDStorage;
        #endregion


        #region Pager\Repeater



        protected override Repeater RpMainData
        {
            get { return rpMain; }
        }
      

        #endregion

        #region ======来自父类的方法=====
        /// <summary>
        /// Two modes share this handler: a request with act ends after its reply, and only requests
        /// without act go on to check rid and build the list.
        /// </summary>
        private void Page_Load(object sender, System.EventArgs e)
        {
            string action = Request.QueryString["act"];
            if (!string.IsNullOrEmpty(action))
            {
                // The act value is lower-cased, so "Add" or "ADD" also reaches Add.
                action = action.ToLower();
                string strErr = null;
                bool isOk = false;
                switch (action)
                {
                    case "add":
                        isOk = Add(out strErr);
                        break;
                   
                    // Any other act leaves isOk false with no error text, which becomes the
                    // unknown-value message below.
                    default:
                        break;
                }
                if (isOk)
                {
                    ResponseOk();
                }
                else
                {
                    if (string.IsNullOrEmpty(strErr))
                    {
                        strErr = "未知的参数值：act=" + action;
                    }
                    ResponseError(strErr);
                }
                // Returning here skips the rid check and the list setup, so an act request needs
                // no rid.
                return;
            }
            this.RID = context.GetIntFromQueryString("rid");
            // -1 is treated as invalid or missing, and Response.End stops the request.
            if (this.RID == -1)
            {
                this.Response.Write("参数rid的值无效！");
                this.Response.End();
            }
            if (!this.Page.IsPostBack)
            {
                // The bill ID goes into a hidden field because Add reads it from the posted form,
                // not from rid. The two drop-downs are filled before the selection code below,
                // since FindByValue can only find items already loaded.
                this.hfStockBillID.Value = this.RID.ToString();
                //加载项目分类
                this.LoadChargeItemCategories();
                //加载项目类型
                this.LoadChargeItemTypeItems();
                SaveCurrentPageIndex(this.hfCurrPage);
                IfSearch = false;
                // The base filter keeps only the current shop's rows whose Stock_Status equals the
                // number of StockStatus.Normal, e.g. shop S01 gives "Stock_Shop_Code='S01' AND
                // Stock_Status='n'", where n is that number.
                SqlCondition = "Stock_Shop_Code='" + this.ShopCode + "' AND Stock_Status='" + ((int)Core.Enums.StockManage.StockStatus.Normal).ToString("d") + "'";
                string keywords = SecurityHelper.FiltrateSqlInjectionCharacters(Request.QueryString["keywords"]);//查询关键词
                string searchField = SecurityHelper.FiltrateSqlInjectionCharacters(Request.QueryString["searchfield"]);//搜索字段
                // Both keywords and searchfield are required before any keyword condition is
                // added.
                if (!string.IsNullOrEmpty(keywords) && !string.IsNullOrEmpty(searchField))
                {
                    SqlCondition += " AND";
                    this.txtKeyWords.Text = keywords;

                    string searchFieldName = "";
                    if (!string.IsNullOrEmpty(searchField))
                    {
                        // "1" searches Item_Name and "2" searches Item_Code; any other code
                        // throws.
                        if (searchField == "1")
                        {
                            searchFieldName = "Item_Name";
                        }
                        else if (searchField == "2")
                        {
                            searchFieldName = "Item_Code";
                        }
                        else
                        {
                            throw new Exception("未知的searchField:" + searchFieldName);
                        }
                    }
                    SqlCondition += " " + searchFieldName;
                    // Single quotes that remain after filtering are doubled so the keyword stays
                    // inside its SQL literal.
                    string keywordsLiteral = keywords.Replace("'", "''");
                    string searchType = SecurityHelper.FiltrateSqlInjectionCharacters(Request.QueryString["searchtype"]);//查询类型
                    // With keywords=ab and searchfield=2, a missing searchtype or "1" appends "
                    // AND Item_Code LIKE '%ab%'", and "2" appends " AND Item_Code ='ab'".
                    if (!string.IsNullOrEmpty(searchType))
                    {
                        if (searchType == "1")
                        {
                            SqlCondition += " LIKE '%" + keywordsLiteral + "%'";
                        }
                        else if (searchType == "2")
                        {
                            SqlCondition += " ='" + keywordsLiteral + "'";
                        }
                    }
                    else
                    {
                        SqlCondition += " LIKE '%" + keywordsLiteral + "%'";
                    }

                    try
                    {
                        // FindByValue returns null for a value that is not in the list; the empty
                        // catch swallows that so the page still renders.
                        this.ddlSearchField.ClearSelection();
                        this.ddlSearchField.Items.FindByValue(searchField).Selected = true;
                    }
                    catch
                    { }
                    IfSearch = true;
                }
                // -1 means no item type was given; any other integer is appended as a number, e.g.
                // itemtype=3 adds " AND Item_Type=3".
                int itemType = this.context.GetIntFromQueryString("itemtype");
                if (itemType != -1)
                {
                    SqlCondition += " AND Item_Type=" + itemType.ToString();
                    IfSearch = true;
                    try
                    {
                        this.ddlItemType.ClearSelection();
                        this.ddlItemType.Items.FindByValue(itemType.ToString()).Selected = true;
                    }
                    catch
                    { }
                }
                string category = SecurityHelper.FiltrateSqlInjectionCharacters(context.GetStringFromQueryString("category"));
                // An empty category value adds no category condition.
                if (!string.IsNullOrEmpty(category))
                {
                    string categoryLiteral = category.Replace("'", "''");
                    ChargeItemCategoryInfo categoryInfo = ChargeItemCategory.GetEntity(category);
                    // A leaf category, whose IsLastNode equals the number of YesNo.Yes, filters on
                    // its own code only.
                    if (categoryInfo.IsLastNode == ((int)PRINENOR.BizComponents.CommonEntities.Enums.YesNo.Yes).ToString("d"))
                    {
                        SqlCondition += " AND Category_Code='" + categoryLiteral + "'";
                        IfSearch = true;
                    }
                    else
                    {
                        List<string> cateogoryCodeList = new List<string>();
                        // For a parent category, every category whose Category_Path contains the
                        // code between '|' marks is collected, e.g. A1 with descendants A1B and
                        // A1C gives " AND (Category_Code='A1' OR Category_Code IN('A1B','A1C'))".
                        DataTable dtCategorys = ChargeItemCategory.GetDataList("Category_Path LIKE '%|" + categoryLiteral + "|%'", "Order_Index ASC");
                        foreach (DataRow dr in dtCategorys.Rows)
                        {
                            string categoryCode = dr["Category_Code"].ToString();
                            // Each code is wrapped in single quotes, with its own quotes doubled,
                            // so the IN list stays valid SQL.
                            cateogoryCodeList.Add("'" + categoryCode.Replace("'", "''") + "'");
                        }
                        // When no category path matches, no category condition is added and the
                        // list is not narrowed.
                        if (cateogoryCodeList.Count > 0)
                        {
                            SqlCondition += " AND (Category_Code='" + categoryLiteral + "' OR Category_Code IN(" + string.Join(",", cateogoryCodeList.ToArray()) + "))";
                            IfSearch = true;
                        }


                    }
                    try
                    {
                        this.ddlCategory.ClearSelection();
                        this.ddlCategory.Items.FindByValue(category).Selected = true;
                    }
                    catch
                    { }


                }
                // The finished filter is copied to a hidden field so the page carries it on the
                // form posted with an add request.
                this.hfSQLCondition.Value = this.SqlCondition;
                // The count is taken once here; "PageTo" reuses it and "CompletePageTo" counts
                // again.
                RdCnt = this.stock.GetStockDetailDataListCnt(this.SqlCondition);//记录总数   

            }
        }
        /// <summary>
        /// On failure returns false with the exception text in result, which Act returns instead of
        /// rendered rows.
        /// </summary>
        private bool LoadMainData(int currPage)
        {
            try
            {
                // Rows are shown in Item_SpecCode order, the same order Add loads them in.
                string orderBy = "Item_SpecCode ASC";
                DataTable dtResult = this.stock.GetStockDetailDataList(currPage, PageSize, SqlCondition, orderBy);
                BindDataAndPager(currPage, dtResult);
                return true;
            }
            catch (Exception ex)
            {
                base.result = "绑定数据时发生异常：" + ex.Message;
                return false;
            }
        }
        

        protected override void Act(string actName, string customArg, string pageIndex)
        {
            // "PageTo" reloads only the page. "CompletePageTo" first counts again so the pager
            // reflects changes since the first load.
            if (actName == "PageTo" || actName == "CompletePageTo")//PageTo:分页控件调用:不重新加载记录总数,CompletePageTo:点击页面中标签:重新加载记录总数
            {
                if (actName == "CompletePageTo")
                {
                    RdCnt = this.stock.GetStockDetailDataListCnt(SqlCondition);//记录总数   
                }
                if (!LoadMainData(int.Parse(pageIndex)))
                {
                    //得到结果                   
                    return;
                }
                else
                {
                    //得到结果
                    result = new PRINENOR.Utils.Control().RenderControl(rpMain);
                    return;
                }
            }
            // customArg has the form "ids$key"; an empty ids part ends the response with an
            // "ERROR|" message.
            string key = customArg.Split('$')[1];
            string ids = customArg.Split('$')[0];
            if (ids.Length == 0)
            {
                this.Response.Write("ERROR|参数[ids]的长度为0!");
                this.Response.End();
            }
        }
        #endregion


        #region 页面加载时加载数据
        #region "绑定控件"

        #endregion
        #region 按钮事件

        /// <summary>
        /// 查询
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void btnSearch_Click(object sender, EventArgs e)
        {
            string itemType = this.ddlItemType.SelectedValue;
            // The item type and category come straight from the drop-downs; an empty category
            // value adds no category filter on reload.
            string category = this.ddlCategory.SelectedValue;

            // Text equal to the placeholder tooltip counts as no keyword.
            string keywords = this.txtKeyWords.Text.Trim() == keywords_ToolTip ? "" : this.txtKeyWords.Text.Trim();
            string searchField = this.ddlSearchField.SelectedValue;
            string searchType = "1";//查询类型（目前包括1=模糊搜索，2=精确搜索
            // rid and every filter go into the URL so Page_Load can rebuild the whole SqlCondition
            // on the next GET, and any pagesize is carried over.
            string addUrl = "rid=" + this.RID.ToString()
                + "&itemtype=" + itemType
                + "&category=" + category
                + "&keywords=" + Server.UrlEncode(keywords)
                + "&searchfield=" + searchField
                + "&seachtype=" + searchType;
            if (!string.IsNullOrEmpty(Request.QueryString["pagesize"]))
            {
                addUrl = addUrl + "&pagesize=" + Request.QueryString["pagesize"];
            }
            // Passing true ends the current request after the redirect.
            Response.Redirect(Request.CurrentExecutionFilePath + "?" + addUrl, true);
        }
        /// <summary>
        /// 项目类型
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected void ddlItemType_SelectedIndexChanged(object sender, EventArgs e)
        {
            // A change of item type runs the same redirect as the search button, so the list
            // reloads with all current criteria.
            btnSearch_Click(sender, e);
        }
        /// <summary> 
        /// 选择商品分类
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected void ddlCategory_SelectedIndexChanged(object sender, EventArgs e)
        {
            // A change of category reuses the search redirect in the same way.
            btnSearch_Click(sender, e);
        }
        #endregion 按钮事件

        #region 加载项目类型项目

        /// <summary>
        /// 加载项目类型项目
        /// </summary>
        public void LoadChargeItemTypeItems()
        {
            //加载"请选择"
            this.ddlItemType.Items.Add(new ListItem("项目类型", ""));
            //加载余下的项目类型清单
            Array values = Enum.GetValues(typeof(PRINENOR.BizComponents.SystemBasic.Entities.Enums.ChargeItem.ItemType));
            ListItem chargeItemType;
            // Each ItemType value is unboxed to int. Its text comes from ItemTypeConverter, and
            // its list value is the number as a string, matching the itemtype query value that
            // Page_Load parses.
            foreach (int value in values)
            {
                chargeItemType = new ListItem(PRINENOR.BizComponents.SystemBasic.Entities.Enums.ChargeItem.ItemTypeConverter.Convert_Value_ToText(value.ToString()), value.ToString());
                // ServiceItem is left out of the item-type list.
                if (value != (int)PRINENOR.BizComponents.SystemBasic.Entities.Enums.ChargeItem.ItemType.ServiceItem)
                {
                    this.ddlItemType.Items.Add(chargeItemType);
                }
            }
        }

        #endregion

        #region 加载充值项目分类

        /// <summary>
        /// 加载充值项目分类
        /// </summary>
        public void LoadChargeItemCategories()
        {
            ChargeItemCategory.GetDropdownList(this.ddlCategory, "项目分类", "", true, true);
        }
        #endregion
        #endregion

        #region 添加商品到盘点单
        /// <summary>
        /// 添加商品到盘点单
        /// </summary>
        /// <param name="errorInfo"></param>
        /// <returns></returns>
        private bool Add(out string errorInfo)
        {
            // Returns true when at least one bill item was added. On false, errorInfo holds the
            // reason, with "01|" in front for validation failures.
            errorInfo = string.Empty;
            string keyIdsIDStorage = "";
            string operationOption = "";
            int stockBillID = 0;
            try
            {
                // Values are read from the posted form by control name. hfKeyIDStorage holds
                // comma-separated item codes, rbnTakeOption picks the mode, and hfStockBillID
                // names the bill.
                keyIdsIDStorage = this.Request.Form["hfKeyIDStorage"];
                operationOption = this.Request.Form["rbnTakeOption"];
                // A missing or non-numeric bill ID makes int.Parse throw, and the catch below
                // reports it as a validation failure.
                stockBillID = int.Parse(this.Request.Form["hfStockBillID"]);
                string sqlCondition = this.Request.Form["hfSQLCondition"];
                // Mode "1" works on the selected codes, so it needs at least one.
                if (operationOption == "1" && string.IsNullOrEmpty(keyIdsIDStorage))
                {
                    errorInfo = "01|请选择要添加的项目!";
                    return false;
                }

            }
            catch (Exception ex)
            {
                errorInfo = "数据赋值及校验失败：" + ex.Message;
                return false;
            }



            /****复核完成，开始处理****/

            try
            {
                // All matching stock rows are loaded in one query, in Item_SpecCode order. Both
                // modes then look rows up in this table and do not query once per item.
                DataTable dtStockDetails = this.stock.GetStockDetailDataList(1, int.MaxValue, SqlCondition, "Item_SpecCode ASC");
                int iAddCount = 0;
                Stocktaking stocktakingBll = new Stocktaking();

                // One info object is created for each code, and each matching row overwrites its
                // fields before the add call.
                StocktakingBillItemInfo stocktakingBillItemInfo = null;
                string strErrInfo = null;
                // Holds each row's Stock_Status; an empty status counts as Normal.
                string logiCode = "";
                if (operationOption == "1")
                {
                    //一、在选中记录内操作
                    string[] codesLogistp = keyIdsIDStorage.Split(',');
                    // e.g. selected codes "A,B" are handled in that order, each against the rows
                    // loaded above.
                    foreach (string code in codesLogistp)
                    {

                        stocktakingBillItemInfo = new StocktakingBillItemInfo();
                        stocktakingBillItemInfo.MasterID = stockBillID;
                        stocktakingBillItemInfo.Item_Code = code;
                        // A code with no matching row adds nothing and gives no error.
                        DataRow[] drs = dtStockDetails.Select("Item_Code='" + code + "'");
                        if (drs != null && drs.Length >= 1)
                        {
                            foreach (DataRow dr in drs)
                            {
                                logiCode = dr["Stock_Status"].ToString();
                                if (string.IsNullOrEmpty(logiCode))
                                {
                                    logiCode = ((int)Core.Enums.StockManage.StockStatus.Normal).ToString("d");
                                }
                                stocktakingBillItemInfo.Item_Name = dr["Item_Name"].ToString();
                                stocktakingBillItemInfo.Item_SpecCode = dr["Item_SpecCode"].ToString();
                                stocktakingBillItemInfo.Item_Spec = dr["Item_Spec"].ToString();
                                stocktakingBillItemInfo.Unit = dr["Unit"].ToString();
                                // A null or DBNull stock count becomes a book quantity of 0; the
                                // counted quantity always starts at 0.
                                if (dr["Stock_Count"] != null && dr["Stock_Count"] != DBNull.Value)
                                {
                                    stocktakingBillItemInfo.Account_Quantity = Convert.ToInt32(dr["Stock_Count"]);
                                }
                                else
                                {
                                    stocktakingBillItemInfo.Account_Quantity = 0;
                                }

                                stocktakingBillItemInfo.Real_Quantity = 0;
                                try
                                {
                                    // Only rows in Normal status are added, and iAddCount grows
                                    // only when AddStocktakingBillItem returns true.
                                    if (logiCode == ((int)Core.Enums.StockManage.StockStatus.Normal).ToString("d"))
                                    {
                                        if (stocktakingBll.AddStocktakingBillItem(stocktakingBillItemInfo, out strErrInfo))
                                        {
                                            iAddCount++;
                                        }
                                    }
                                }
                                catch (Exception ex)
                                {
                                    // An exception for one row is recorded and the loop goes on
                                    // with the rest, so one failure does not stop the batch.
                                    strErrInfo = ex.Message;
                                    errorInfo = ex.Message;
                                }
                            }


                        }
                    }
                }
                else if (operationOption == "2")
                {//二、查询出的数据操作
                    // Mode "2" needs the filtered table to have rows; an empty result returns a
                    // "01|" message asking for a query first.
                    if (dtStockDetails != null && dtStockDetails.Rows.Count > 0)
                    {
                        string codeString = "";
                        foreach (DataRow dr in dtStockDetails.Rows)
                        {
                            codeString = dr["Item_Code"].ToString();
                            stocktakingBillItemInfo = new StocktakingBillItemInfo();
                            stocktakingBillItemInfo.MasterID = stockBillID;
                            stocktakingBillItemInfo.Item_Code = codeString;
                            // Each row's code is looked up again in the full table, so every row
                            // that shares the code goes through the same add step as in mode "1".
                            DataRow[] drs = dtStockDetails.Select("Item_Code='" + codeString + "'");
                            if (drs != null && drs.Length >= 1)
                            {
                                foreach (DataRow sumdr in drs)
                                {
                                    logiCode = sumdr["Stock_Status"].ToString();
                                    if (string.IsNullOrEmpty(logiCode))
                                    {
                                        logiCode = ((int)Core.Enums.StockManage.StockStatus.Normal).ToString("d");
                                    }
                                    stocktakingBillItemInfo.Item_Name = sumdr["Item_Name"].ToString();
                                    stocktakingBillItemInfo.Item_SpecCode = sumdr["Item_SpecCode"].ToString();
                                    stocktakingBillItemInfo.Item_Spec = sumdr["Item_Spec"].ToString();
                                    stocktakingBillItemInfo.Unit = sumdr["Unit"].ToString();
                                    if (sumdr["Stock_Count"] != null && sumdr["Stock_Count"] != DBNull.Value)
                                    {
                                        stocktakingBillItemInfo.Account_Quantity = Convert.ToInt32(sumdr["Stock_Count"]);
                                    }
                                    else
                                    {
                                        stocktakingBillItemInfo.Account_Quantity = 0;
                                    }

                                    stocktakingBillItemInfo.Real_Quantity = 0;
                                    try
                                    {
                                        if (logiCode == ((int)Core.Enums.StockManage.StockStatus.Normal).ToString("d"))
                                        {
                                            if (stocktakingBll.AddStocktakingBillItem(stocktakingBillItemInfo, out strErrInfo))
                                            {
                                                iAddCount++;
                                            }
                                        }
                                    }
                                    catch (Exception ex)
                                    {
                                        strErrInfo = ex.Message;
                                        errorInfo = ex.Message;
                                    }
                                }


                            }
                        }
                    }
                    else
                    {
                        errorInfo = "01|请先查询出商品!";
                        return false;
                    }
                }
                else
                {
                    // Any option other than "1" or "2" is rejected.
                    errorInfo = "01|未知的“操作选项”值：" + operationOption;
                    return false;
                }
                // When nothing was added, the last error from AddStocktakingBillItem or from an
                // exception is returned. If there is none, a fixed message says the items are
                // already in the list or their stock is locked.
                if (iAddCount == 0)
                {
                    if (string.IsNullOrEmpty(strErrInfo))
                    {
                        strErrInfo = "选中的商品在发送清单中已经存在或商品库存已锁定，因而被忽略！";
                    }
                    errorInfo = strErrInfo;
                    return false;
                }
                // Succeeds as long as one item was added, even if other rows failed.
                return true;
            }
            catch (Exception ex)
            {
                // Exceptions outside the per-row handling, such as from the stock query, end the
                // add with this message.
                errorInfo = "执行添加时发生异常：" + ex.Message;
                return false;
            }
        }
        #endregion
    }
}
