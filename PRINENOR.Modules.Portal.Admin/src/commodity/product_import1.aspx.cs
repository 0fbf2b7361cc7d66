/*
 * Lets an admin browse charge items filtered by type, category and keyword, and copy chosen ones
 * into the portal as products. Page_Load works in two modes. With an "act" query value it answers
 * Ajax calls: "add" imports the posted item codes and "get" returns every item code that matches
 * the saved filter. Without it, the first request fills the dropdowns and builds SqlCondition from
 * the query string, then keeps it in a hidden field and in session so that GetAll can reuse it.
 * Search controls redirect back here with new query values, paging runs through Act, and the Excel
 * export reads the same SqlCondition.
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
using PRINENOR.Utils;
using PRINENOR.Modules.Portal.WebBase;
using PRINENOR.BizComponents.SystemBasic.DataInterface;
using PRINENOR.BizComponents.SystemBasic.Entities.Models;
using PRINENOR.BizComponents.SystemBasic.Entities.Enums.ChargeItem;
using PRINENOR.Modules.Portal.Core.Business.Commodity;
using PRINENOR.Modules.Portal.Core.Models.Commodity;
using PRINENOR.Modules.Portal.Core.Config;
using PRINENOR.FX.Core.Config;
using PRINENOR.BizComponents.CommonEntities.Enums;
using System.IO;

namespace PRINENOR.Modules.Portal.Admin.commodity
{
    /// <summary>
    /// product_import1 的摘要说明。
    /// </summary>
    public partial class product_import1 : BasePage_EditList_Pager_NoFresh
    {
        #region 页面加载事件

        /// <summary>
        /// 页面加载事件
        /// </summary>
        private void Page_Load(object sender, System.EventArgs e)
        {
            // A non-empty act switches the request to Ajax handling. It is lowercased so that
            // "ADD" and "add" reach the same case.
            string act = Request.QueryString["act"];
            if (!string.IsNullOrEmpty(act))
            {
                #region Ajax执行

                act = act.ToLower();
                bool suc = false;
                string errorInfo = null;

                switch (act)
                {
                    #region "添加项目"

                    case "add":
                        {
                            int suc_cnt = 0;
                            // On success this writes "ok|" plus the count and ends the response;
                            // for example, 3 of 5 codes imported gives "ok|3". On failure, control
                            // falls through to ResponseError with errorInfo.
                            suc = Add(out errorInfo, out suc_cnt);
                            if (suc)
                            {
                                Response.Write("ok|" + suc_cnt);
                                Response.End();
                            }
                        }
                        break;
                    #endregion

                    #region 获取所有项目

                    case "get":
                        {
                            string data = null;

                            // The comma-joined code list is written raw with no status prefix,
                            // unlike the "ok|" reply of the add branch.
                            suc = GetAll(out data, out errorInfo);

                            if (suc)
                            {
                                Response.Write(data);
                                Response.End();
                                return;
                            }
                        }
                        break;
                    #endregion
                }

                if (suc)
                {
                    ResponseOk();
                }
                else
                {
                    // An unrecognised act leaves suc false and errorInfo null, so the message
                    // names the act value that was sent.
                    if (string.IsNullOrEmpty(errorInfo))
                    {
                        errorInfo = "未知的参数值：act=" + act;
                    }

                    ResponseError(errorInfo);
                }
                #endregion
            }
            else
            {
                #region 第一次加载
                
                // Dropdown loading and condition building run only on the initial request and are
                // skipped on postbacks.
                if (!this.Page.IsPostBack)
                {
                    LoadPortalProductCategories();
                    LoadChargeItemCategories();
                    LoadChargeItemTypeItems();
                  
                    SaveCurrentPageIndex(hfCurrPage);

                    IfSearch = false;
                    // The base filter leaves out three fixed item codes and keeps only rows whose
                    // shop code is '000' or the current ShopCode. Every later filter is appended
                    // to it with AND.
                    SqlCondition = "Item_Code<>'00000' AND Item_Code<>'00001' AND Item_Code<>'00002' AND (Shop_Code='000' OR Shop_Code='" + ShopCode + "')";

                    #region 接收传入的查询条件值

                    string keywords = SecurityHelper.FiltrateSqlInjectionCharacters(Request.QueryString["keywords"]);
                    string searchField = SecurityHelper.FiltrateSqlInjectionCharacters(Request.QueryString["searchfield"]);
                    // A keyword filter needs both keywords and searchfield. For example,
                    // keywords=abc with searchfield=1 and no searchtype appends " AND Item_Name
                    // LIKE '%abc%'".
                    if (!string.IsNullOrEmpty(keywords) && !string.IsNullOrEmpty(searchField))
                    {
                        SqlCondition += " AND";
                        txtKeyWords.Text = keywords;

                        //生成搜索条件
                        string fileName = "";
                        // Value 1 maps to Item_Name and 2 to Item_Code; any other value throws,
                        // which aborts the page load.
                        if (!string.IsNullOrEmpty(searchField))
                        {
                            if (searchField == "1")
                            {
                                fileName = "Item_Name";
                            }
                            else if (searchField == "2")
                            {
                                fileName = "Item_Code";
                            }
                            else
                            {
                                throw new Exception("未知的searchField:" + searchField);
                            }
                        }
                        SqlCondition += " " + fileName;

                        //搜索类型
                        string searchType = SecurityHelper.FiltrateSqlInjectionCharacters(Request.QueryString["searchtype"]);//1：模糊查询 2：精确查询
                        // A searchtype of "1", or no searchtype at all, gives a substring LIKE
                        // match, and "2" gives an exact equality match.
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

                        // FindByValue returns null when no item has that value, so setting
                        // Selected would throw. The empty catch leaves the dropdown unselected
                        // instead of failing the page.
                        try
                        {
                            ddlSearchField.ClearSelection();
                            ddlSearchField.Items.FindByValue(searchField).Selected = true;
                        }
                        catch { }

                        IfSearch = true;
                    }


                    //根据类型搜索
                    int itemType = context.GetIntFromQueryString("itemtype");
                    // A value of -1 is treated as "no type given", so no Item_Type filter is
                    // added.
                    if (itemType != -1)
                    {
                        SqlCondition += " AND Item_Type=" + itemType;
                        IfSearch = true;

                        try
                        {
                            ddlItemType.ClearSelection();
                            ddlItemType.Items.FindByValue(itemType.ToString()).Selected = true;
                        }
                        catch { }
                    }

                    //根据项目分类搜索
                    string category = SecurityHelper.FiltrateSqlInjectionCharacters(context.GetStringFromQueryString("category"));
                    if (!string.IsNullOrEmpty(category))
                    {
                        ChargeItemCategoryInfo category_Entity = ChargeItemCategory.GetEntity(category);
                        // A leaf category filters on its own code. Any other category collects
                        // every category whose Category_Path contains "|code|" into an IN list,
                        // such as IN('0101','0102').
                        if (category_Entity.IsLastNode == Convert.ToInt32(YesNo.Yes).ToString("d")) //if category is LastNode
                        {
                            SqlCondition += " AND Category_Code='" + category + "'";
                            IfSearch = true;
                        }
                        else//if top category
                        {
                            //获得其下的所有下级分类
                            List<string> list = new List<string>();
                            DataTable dtbCategories = ChargeItemCategory.GetDataList("Category_Path LIKE '%|" + category + "|%'", "Order_Index ASC");
                            foreach (DataRow rdCategory in dtbCategories.Rows)
                            {
                                string category_Code = rdCategory["Category_Code"].ToString();
                                list.Add("'" + category_Code + "'");
                            }
                            // When no category path matches, no category filter is added and
                            // IfSearch keeps its earlier value.
                            if (list.Count > 0)
                            {
                                SqlCondition += " AND Category_Code IN(" + string.Join(",", list.ToArray()) + ")";
                                IfSearch = true;
                            }
                        }

                        try
                        {
                            ddlCategory.ClearSelection();
                            ddlCategory.Items.FindByValue(category).Selected = true;
                        }
                        catch { }
                    }
                    #endregion

                    // The session copy is the one GetAll reads for the "get" call, so "take all"
                    // selects from the same filter the list was built with.
                    hfSQLCondition.Value = SqlCondition;
                    Session["PORTAL_PRODUCT_IMPORTCONDITION1"] = SqlCondition;
                    //绑定数据
                    RdCnt = ChargeItem.GetDataListCnt(SqlCondition);
                }

                #endregion
            }
        }
        #endregion

        #region 加载主(从)数据

        /// <summary>
        /// 加载主数据
        /// </summary>
        /// <param name="currPage">要呈现的页码</param>
        private bool LoadMainData(int currPage)
        {
            try
            {
                // On SQL2000 the cast makes RID sort as a number rather than as text, so "10" does
                // not come before "9".
                String order_field = PRINENOR.FX.Core.Config.DBConfig.DBVersion == DBVersion.SQL2000 ? "cast(RID as int)" : "RID";
                String ordertxt = order_field + " ASC";      //顺序排列

                // Only the rows of page currPage, PageSize at a time, are fetched under the
                // current SqlCondition.
                DataTable dtbSource = ChargeItem.GetDataList(currPage, PageSize, SqlCondition, ordertxt);

                BindDataAndPager(currPage, dtbSource);

                return true;
            }
            catch (Exception ex)
            {
                // The message goes into result, and returning false makes Act stop before
                // rendering the repeater.
                result = "绑定数据时发生异常：" + ex.Message;
                return false;
            }
        }
        #endregion

        #region each control's event

        /// <summary>
        /// Ajax-执行相关操作
        /// </summary>
        protected override void Act(string actName, string customArg, string pageIndex)
        {
            #region 翻页(尾部)

            // CompletePageTo recounts RdCnt first so that the pager reflects the current total,
            // while PageTo reuses the count it already has.
            if (actName == "PageTo" || actName == "CompletePageTo")
            {
                if (actName == "CompletePageTo")
                {
                    RdCnt = ChargeItem.GetDataListCnt(SqlCondition);
                }

                if (!LoadMainData(int.Parse(pageIndex))) return;
                // The repeater is rendered to an HTML string in result, which becomes the Ajax
                // reply.
                result = new PRINENOR.Utils.Control().RenderControl((System.Web.UI.Control)rpMain);
            }
            #endregion

            #region  添加项目到门户

            else if (actName == "productimport")
            {
                //customArg 可能出现的情况：takeAllOption$3 OR 28,29,31,32$undefined
                string[] argSplitArr = customArg.Split('$');
                // customArg is split on '$': index 0 holds the comma-separated ids and index 1 the
                // option, so "28,29,31,32$undefined" gives takeOption "undefined". An argument
                // with no '$' makes index 1 throw.
                string takeOption = argSplitArr[1];//1:获取全部项目｜获取选中项目  2:按项目分类获取项目
                string idListTemp = argSplitArr[0];

                // An empty id list writes an "ERROR|" reply and ends the response, which stops the
                // method here.
                if (idListTemp.Length == 0)
                {
                    Response.Write("ERROR|参数[ids]的长度为0!");
                    Response.End();
                }

                string[] idArr = idListTemp.Split(',');
                string strInfo = string.Empty;
            }

            #endregion
        }

        //列表导出Excel
        protected void lbnExportToExcel_Click(object sender, EventArgs e)
        {
            // The export uses the same ordering as the list but fetches every matching row rather
            // than a single page.
            String order_field = PRINENOR.FX.Core.Config.DBConfig.DBVersion == DBVersion.SQL2000 ? "cast(RID as int)" : "RID";
            String ordertxt = order_field + " ASC";      //顺序排列

            DataTable dtbSource = ChargeItem.GetDataList(SqlCondition, ordertxt);

            //要转换的列
            DataTable dtbTarget = new DataTable();
            dtbTarget.TableName = "商品字典";

            // These columns serve only as templates. Their names and captions are copied into
            // fresh columns, and since DataType was never set it stays the default string type, so
            // every exported cell holds text.
            List<DataColumn> needColumns = new List<DataColumn>()
            {
                new DataColumn(){ColumnName = "Item_Type",Caption = "类型"},
                new DataColumn(){ColumnName ="Item_Code",Caption = "代码"},
                new DataColumn(){ColumnName ="Item_Name",Caption = "名称"},
                new DataColumn(){ColumnName ="Unit",Caption = "单位"},
                new DataColumn(){ColumnName ="Price",Caption = "单价"},
                new DataColumn(){ColumnName ="Commision_Type",Caption = "提成类型"},
                new DataColumn(){ColumnName ="Commision_XS",Caption = "提成系数"},
                new DataColumn(){ColumnName ="Member_Discount",Caption = "会员折扣"},
                new DataColumn(){ColumnName ="Create_Date",Caption = "创建日期"},
                new DataColumn(){ColumnName ="Status",Caption = "状态"}
            };

            //创建列头
            foreach (DataColumn needColumn in needColumns)
            {
                DataColumn column = new DataColumn();
                column.ColumnName = needColumn.ColumnName;
                column.DataType = needColumn.DataType;
                column.Caption = needColumn.Caption;
                dtbTarget.Columns.Add(column);
            }

            //向新DATATABLE中插入数据
            foreach (DataRow rdSource in dtbSource.Rows)
            {
                DataRow rdTarget = dtbTarget.NewRow();

                foreach (DataColumn column in dtbTarget.Columns)
                {
                    // Each value is copied by column name, so the source table must contain every
                    // listed column or the indexer throws. Item_Type, Commision_Type and Status
                    // are then overwritten with display text from their converters.
                    rdTarget[column.ColumnName] = rdSource[column.ColumnName];

                    if (column.ColumnName == "Item_Type")
                    {
                        rdTarget[column.ColumnName] = ItemTypeConverter.Convert_Value_ToText(rdSource[column.ColumnName].ToString());
                    }
                    else if (column.ColumnName == "Commision_Type")
                    {
                        rdTarget[column.ColumnName] = CommisionTypeConverter.Convert_Value_ToText(rdSource[column.ColumnName].ToString());
                    }
                    else if (column.ColumnName == "Status")
                    {
                        rdTarget[column.ColumnName] = DictDataStatusConverter.Convert_Value_ToText(rdSource[column.ColumnName].ToString());
                    }
                }
                dtbTarget.Rows.Add(rdTarget);
            }

            List<DataTable> dtbSheet = new List<DataTable>();
            dtbSheet.Add(dtbTarget);
            // The single converted table is exported as one sheet, named after
            // dtbTarget.TableName.
            ExcelHelper.ExportToExcel_AspNet(dtbTarget.TableName, dtbSheet, "");
        }

        #endregion

        //搜索所需参数:搜索值,包含或等于
        public void btnSearch_Click(object sender, EventArgs e)
        {
            string itemType = ddlItemType.SelectedValue;
            string categoryPath = ddlCategory.SelectedValue;
            // If the textbox still shows its tooltip text, it counts as no keywords.
            string keywords = txtKeyWords.Text.Trim() == keywords_ToolTip ? "" : txtKeyWords.Text.Trim();
            string searchfield = ddlSearchField.SelectedValue;
            string seachtype = "1";//1：模糊查询 2：精确查询

            // Builds the query string that Page_Load reads after the redirect. Keywords are
            // URL-encoded because they are typed by the user.
            string strParam = "itemtype=" + itemType +
                              "&category=" + categoryPath +
                              "&keywords=" + Server.UrlEncode(keywords) +
                              "&searchfield=" + searchfield +
                              "&seachtype=" + seachtype;

            // Carries the current pagesize over, so a new search keeps the same page size.
            if (!string.IsNullOrEmpty(Request.QueryString["pagesize"]))
            {
                strParam += "&pagesize=" + Request.QueryString["pagesize"];
            }
            // Redirecting with endResponse true stops the rest of the postback. The filter lives
            // in the URL and is rebuilt by Page_Load's first-load path.
            Response.Redirect(Request.CurrentExecutionFilePath + "?" + strParam, true);
        }

        //按类型搜索
        protected void ddlItemType_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Any dropdown change reruns the full search using the current values of all the
            // search controls.
            btnSearch_Click(sender, e);
        }

        //按分类搜索
        protected void ddlCategory_SelectedIndexChanged(object sender, EventArgs e)
        {
            btnSearch_Click(sender, e);
        }

        //按状态搜索
        protected void ddlChargeItemStatus_SelectedIndexChanged(object sender, EventArgs e)
        {
            btnSearch_Click(sender, e);
        }

        #region 加载下拉框数据

        //加载并绑定项目状态
        public void LoadChargeItemStatusItems()
        {
        }

        //加载并绑定项目类型
        public void LoadChargeItemTypeItems()
        {
            // The first entry has an empty value and stands for "all types".
            ddlItemType.Items.Add(new System.Web.UI.WebControls.ListItem("项目类型", ""));

            Array itemTypes =
                Enum.GetValues(typeof(PRINENOR.BizComponents.SystemBasic.Entities.Enums.ChargeItem.ItemType));
            // Each enum member is unboxed to its integer, which becomes the item value; the
            // converter supplies the display text.
            foreach (int itemTypeInt in itemTypes)
            {
                ListItem li = new ListItem(ItemTypeConverter.Convert_Value_ToText(itemTypeInt.ToString()), itemTypeInt.ToString());
                ddlItemType.Items.Add(li);
            }
        }

        //加载并绑定项目分类下拉框
        public void LoadChargeItemCategories()
        {
            ChargeItemCategory.GetDropdownList((System.Web.UI.WebControls.DropDownList)ddlCategory, "项目分类", "", true, true);
        }

        #endregion

        #region 控件属性

        /// <summary>
        /// Hands rpMain to the base page, which uses it for paged binding.
        /// </summary>
        protected override Repeater RpMainData
        {
            get { return rpMain; }
        }

        /// <summary>
        /// 加载并绑定门户产品分类下拉框
        /// </summary>
        private void LoadPortalProductCategories()
        {
            ProductCategory productCategory = new ProductCategory();
            productCategory.GetDropdownList(ddlPortalProductCategories, "", "");
        }
        #endregion
        #region "添加商品"

        /// <summary>
        /// Reads the posted comma list of item codes, takeOption and targetCategoryID, then imports
        /// each code on its own so that one failure does not stop the rest. Every attempt goes into
        /// a log table kept in session. The method returns true if at least one product was added,
        /// and suc_cnt carries the number added.
        /// </summary>
        private bool Add(out string errorInfo, out int suc_cnt)
        {
            suc_cnt = 0;
            errorInfo = string.Empty;

            //Request.Form["keyString"]:是得到商品代码组合成的字符串。
            string takeFromProductCodeList = "";
            string takeOption = "";
            string targetCategoryID = "";

            #region 赋值&校验(限制)

            try
            {
                //Request.Form["keyString"]:是得到商品代码组合成的字符串。
                takeFromProductCodeList = Request.Form["keyString"];
                //1：把选择的项目拿来(只有这一项设了)   2:把选择的项目拿来放于选择的分类下
                takeOption = Request.Form["takeOption"];
                //2:把选择的项目拿来放于选择的分类下
                targetCategoryID = Request.Form["targetCategoryID"];

                // Validation errors carry the "01|" prefix. Option "2" also requires a target
                // category.
                if (string.IsNullOrEmpty(takeFromProductCodeList))
                {
                    errorInfo = "01|请选择要添加的项目!";
                    return false;
                }
                if (takeOption == "2")
                {
                    if (string.IsNullOrEmpty(targetCategoryID))
                    {
                        errorInfo = "01|请选择目标分类!";
                        return false;
                    }
                }

            }
            catch (Exception exp)
            {
                errorInfo = "数据赋值及校验失败：" + exp.Message;
                return false;
            }

            #endregion

            try
            {
                //创建一个datatable显示导入的日志
                #region "创建一张日志表"
                DataTable dtbLog = new DataTable();
                dtbLog.Columns.Add(new DataColumn("项目名称"));
                dtbLog.Columns.Add(new DataColumn("导入结果"));
                dtbLog.Columns.Add(new DataColumn("导入失败原因"));

                #endregion

                ChargeItemInfo chargeItem = null;

                ProductCategory portalProductCategory = new ProductCategory();
                Product portalProduct = new Product();

                ChargeItemCategory.GetList("", "Category_Code ASC");
                String error = null;

                #region "循环导入项目"

                // For example, "A01,A02" gives two iterations. An empty piece, such as one left by
                // a trailing comma, is still looked up.
                string[] keySpitArr = takeFromProductCodeList.Split(',');
                foreach (string code in keySpitArr)
                {
                    try
                    {
                        // Clearing chargeItem first means that if the lookup throws, the catch
                        // logs the raw code instead of the previous item's name.
                        chargeItem = null;
                        chargeItem = ChargeItem.GetEntityByItemCode(code);

                        ProductInfo product = new ProductInfo();
                        // The new product copies code, name, input code, unit, price, description,
                        // stars and image from the charge item, with market price equal to price.
                        // Counters start at zero, the new, hot and commend flags are "0", and
                        // status is "1".
                        product.ProductType_ID = 0;
                        product.Brand_ID = 0;
                        product.Product_Code = chargeItem.Item_Code;
                        product.GoodsNo = chargeItem.Item_Code;
                        product.Product_Name = chargeItem.Item_Name;
                        product.Input_Code = chargeItem.Input_Code;
                        product.Unit = chargeItem.Unit;
                        product.Price = chargeItem.Price;
                        product.Market_Price = chargeItem.Price;
                        product.Order_Index = 0;
                        product.Promotion_Image = string.Empty;
                        product.Product_ShortDesc = string.Empty;
                        product.Product_Desc = chargeItem.Item_Desc;
                        product.SaleSupport_Desc = string.Empty;
                        product.Parameters_Desc = string.Empty;
                        product.PackingList_Desc = string.Empty;
                        product.Stars = chargeItem.Stars;
                        product.Min_Order_Count = 1;
                        product.Stock_Count = 0;
                        product.Weight = 0;

                        product.Is_New = "0";
                        product.Is_Commend = "0";
                        product.Is_Hot = "0";
                        product.Is_Has_SKU = "0";

                        product.Hit_Count = 0;
                        product.Take_Count = 0;
                        product.Order_Count = 0;
                        product.Is_Support_Comment = "0";
                        product.Comment_Count = 0;
                        product.Haoping_Count = 0;
                        product.Zhongping_Count = 0;
                        product.Chaping_Count = 0;
                        product.Share_Count = 0;

                        product.Product_Image1 = chargeItem.Item_Image;
                        product.SEO_Title = chargeItem.Item_Name;
                        product.SEO_Keywords = chargeItem.Item_Name;
                        product.SEO_Description =chargeItem.Item_Name;
                        product.Create_Date = DateTime.Now;
                        product.Operator_Code = base.EmployeeID;
                        product.Operator_Name = base.EmployeeName;
                        product.Status = "1";
                        // Only option "2" assigns a category; otherwise ProductCategory_ID keeps
                        // whatever ProductInfo starts with.
                        if (takeOption == "2")
                        {
                            // A non-numeric targetCategoryID makes int.Parse throw inside the
                            // per-item try, so every item is logged as failed with that message.
                            product.ProductCategory_ID = int.Parse(targetCategoryID);
                        }
                       
                        #region 图片复制
                        // The small, medium and large images are copied from the s, m and l
                        // subfolders of the charge item folder into the matching subfolders of the
                        // product folder, keeping the same file name.
                        if (!string.IsNullOrEmpty(chargeItem.Item_Image))
                        {
                            string chargeItemDestSrc = PRINENOR.FX.Core.Config.ResourceConfig.GetChargeItemPhyRootFolder();
                            string itemImageSmallSrc = chargeItemDestSrc + @"\s\" + chargeItem.Item_Image;
                            string itemImageMedSrc = chargeItemDestSrc + @"\m\" + chargeItem.Item_Image;
                            string itemImageLargeSrc = chargeItemDestSrc + @"\l\" + chargeItem.Item_Image;

                            string productImageDestSrc = PRINENOR.Modules.Portal.Core.Config.ResourceConfig.GetProductPhyRootFolder();
                            string itemImageSmallTargetSrc = productImageDestSrc + @"\s";
                            string itemImageMedTargetSrc = productImageDestSrc + @"\m";
                            string itemImageLargeTargetSrc = productImageDestSrc + @"\l";

                            // The target subfolders are created before copying so that the copy
                            // calls have a folder to write into.
                            if (!Directory.Exists(itemImageSmallTargetSrc))//确保image目录始终存在
                            {
                                Directory.CreateDirectory(itemImageSmallTargetSrc);
                            }
                            if (!Directory.Exists(itemImageMedTargetSrc))
                            {
                                Directory.CreateDirectory(itemImageMedTargetSrc);
                            }
                            if (!Directory.Exists(itemImageLargeTargetSrc))
                            {
                                Directory.CreateDirectory(itemImageLargeTargetSrc);
                            }
                            // Each size is copied in its own try, so a missing file for one size
                            // skips only that copy and does not block the others or the import.
                            try
                            {
                                FSHelper.CopyFile(itemImageSmallSrc, itemImageSmallTargetSrc + @"\" + product.Product_Image1);
                            }
                            catch
                            { }
                            try
                            {
                                FSHelper.CopyFile(itemImageMedSrc, itemImageMedTargetSrc + @"\" + product.Product_Image1);
                            }
                            catch
                            { }
                            try
                            {
                                FSHelper.CopyFile(itemImageLargeSrc, itemImageLargeTargetSrc + @"\" + product.Product_Image1);
                            }
                            catch
                            { }
                          
                        }
                        #endregion

                        // error receives the failure reason by ref, and that reason is written
                        // into the log row.
                        if (portalProduct.Add(product, null, null, ref error))
                        {
                            //成功添加一个项目,则序号加1
                            suc_cnt++;
                            AddImportLog(dtbLog, chargeItem.Item_Name, "成功", string.Empty);
                        }
                        else
                        {
                            AddImportLog(dtbLog, chargeItem.Item_Name, "失败", error);
                        }
                    }
                    catch (Exception exp)
                    {
                        error = exp.Message;
                        errorInfo = error;
                        // The log names the item if the lookup succeeded, otherwise the raw code
                        // that failed.
                        AddImportLog(dtbLog, chargeItem != null ? chargeItem.Item_Name : code, "失败", error);
                    }


                }


                #endregion

                // The log replaces any earlier one in session on each import run.
                Session["PORTAL_PRODUCT_IMPORTLOG1"] = dtbLog;

                // Partial success counts as success. Only zero successes returns false, and the
                // summary message replaces any single-item error text.
                if (suc_cnt == 0)
                {
                    errorInfo = "所有项目均导入失败！";
                    return false;
                }

                return true;
            }
            catch (Exception exp)
            {
                errorInfo = "执行添加时发生异常：" + exp.Message;
                return false;
            }
        }

        /// <summary>
        /// templateCode holds the item name or code shown in the log's name column.
        /// </summary>
        private void AddImportLog(DataTable dtbLog, string templateCode, string importResult, string importDesc)
        {
            DataRow rd = dtbLog.NewRow();
            rd["项目名称"] = templateCode;
            rd["导入结果"] = importResult;
            rd["导入失败原因"] = importDesc;
            dtbLog.Rows.Add(rd);
        }
        #endregion

        #region "获得所有项目"

        /// <summary>
        /// 获取当前搜索条件下的所有项目(编号以逗号隔开)
        /// </summary>
        /// <returns></returns>
        private bool GetAll(out string data, out string errorInfo)
        {
            errorInfo = string.Empty;
            data = string.Empty;

            try
            {
                // The condition is the one saved by Page_Load on the first load. If the session
                // has lost it, the caller is asked to refresh the page, which rebuilds it.
                string sqlCondition = Session["PORTAL_PRODUCT_IMPORTCONDITION1"] as string;
                if (string.IsNullOrEmpty(sqlCondition))
                {
                    errorInfo = "01|查询条件已失效，请刷新页面后重试!";
                    return false;
                }
                // Unlike the paged list, this orders by plain RID without the SQL2000 cast.
                string orderby = "RID ASC";
                DataTable dtb = ChargeItem.GetDataList(sqlCondition, orderby);

                foreach (DataRow rd in dtb.Rows)
                {
                    string itemCode = rd["Item_Code"].ToString();
                    // A comma goes before each code and the leading one is stripped afterwards:
                    // rows A01 and A02 give ",A01,A02" and then "A01,A02". Zero rows return an
                    // empty string with success.
                    data += "," + itemCode;
                }
                if (data.StartsWith(","))
                {
                    data = data.Remove(0, 1);
                }

                return true;
            }
            catch (Exception exp)
            {
                errorInfo = "01|" + exp.Message;
                return false;
            }
        }
        #endregion
    }
}
