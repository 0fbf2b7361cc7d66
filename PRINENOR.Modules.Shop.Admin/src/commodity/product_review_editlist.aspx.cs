/*
 * Lists the reviews of one product, paged through the base list page, with keyword search,
 * single-item delete and bulk status changes. On the first request, Page_Load builds SqlCondition
 * from the productID and any search parameters, then stores the total count in RdCnt. Act,
 * overriding the base handler, either reloads a page of rows for paging or parses a selected-ID
 * list for Del, Release and Close, leaving its outcome text in result. The search button redirects
 * back here with the search in the query string, so Page_Load rebuilds the filter.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using PRINENOR.FX.Core;
using PRINENOR.FX.Config;
using PRINENOR.FX.WebBase;
using PRINENOR.Utils;
using PRINENOR.Modules.Shop.WebBase;
using PRINENOR.Modules.Shop.Core.Business.Commodity;
using PRINENOR.Modules.Shop.Core.Business.Sale;
using PRINENOR.Modules.Shop.Core.Models.Commodity;

namespace PRINENOR.Modules.Shop.Admin.commodity
{
    /// <summary>
    ///商品评论 页面处理类
    ///</summary>
    public partial class product_review_editlist :BasePage_EditList_Pager_NoFresh
    {
        /// <summary>
        /// Read from the query string on every request, including postbacks, because
        /// btnSearch_Click needs it to build the redirect.
        /// </summary>
        private int productID;
        /// <summary>
        /// Loaded only on the first request; on postbacks it stays an empty ProductInfo.
        /// </summary>
        public ProductInfo productInfo = new ProductInfo();
        Product product = new Product();
        PRINENOR.Modules.Shop.Core.Business.Sale.ProductReview review = new PRINENOR.Modules.Shop.Core.Business.Sale.ProductReview();

        #region 页面初始化相关
        private void Page_Load(object sender, System.EventArgs e)
        {
            #region 校验传来的查询参数值
            // A value of -1 is treated as invalid, and Response.End stops the request after
            // writing the message.
            productID = context.GetIntFromQueryString("productID");
            if (productID == -1)
            {
                Response.Write("参数[productID]的值无效！");
                Response.End();
            }
            #endregion

            if (!Page.IsPostBack)
            {
                productInfo = product.GetEntity(productID);
                // A product lookup that returns null or Product_ID 0 also ends the response.
                if (productInfo == null || productInfo.Product_ID == 0)
                {
                    Response.Write("productID为" + productID + "的商品不存在！");
                    Response.End();
                }

                #region 页面初始化相关操作

                SaveCurrentPageIndex(hfCurrPage);//保存当前URL参数中的pageIndex到本地缓存

                IfSearch = false;
                // Every query is scoped to this product, and a search appends to it. For example,
                // productID 5, searchfield 2 and keywords abc give Product_ID=5 AND Member_Name
                // LIKE '%abc%'.
                SqlCondition = "Product_ID="+productID;
                #region 处理查询参数

                // Both values pass through SecurityHelper.FiltrateSqlInjectionCharacters. The
                // keywords also have their single quotes doubled when placed in the condition.
                string tmpKeywords = SecurityHelper.FiltrateSqlInjectionCharacters(Request.QueryString["keywords"]);
                string tmpSearchField = SecurityHelper.FiltrateSqlInjectionCharacters(Request.QueryString["searchfield"]);
       
                if (!string.IsNullOrEmpty(tmpKeywords) && !string.IsNullOrEmpty(tmpSearchField))
                {
                    SqlCondition+=" AND";
                    txtKeyWords.Text = tmpKeywords;
       
                    string sField = "";
                    if (!string.IsNullOrEmpty(tmpSearchField))
                    {
                        // Search field codes 1, 2 and 3 map to MemberID, Member_Name and
                        // Reviewed_Content; any other code throws.
                        if (tmpSearchField == "1")
                            sField = "MemberID";
                        else if (tmpSearchField == "2")
                            sField = "Member_Name";
                        else if (tmpSearchField == "3")
                            sField = "Reviewed_Content";
                        else
                            throw new Exception("未知的searchField:" + sField );
                    }
                    SqlCondition += " " + sField;

                    string searchType = SecurityHelper.FiltrateSqlInjectionCharacters(Request.QueryString["searchtype"]);
                    // searchtype 1 gives a substring LIKE and 2 an exact match. A missing value
                    // falls back to LIKE.
                    if (!string.IsNullOrEmpty(searchType))
                    {
                        if (searchType == "1")
                        {
                            SqlCondition += " LIKE '%" + tmpKeywords.Replace("'", "''") + "%'";
                        }
                        else if (searchType == "2")
                        {
                            SqlCondition += " ='" + tmpKeywords.Replace("'", "''") + "'";
                        }
                    }
                    else
                    {
                        SqlCondition += " LIKE '%" + tmpKeywords.Replace("'", "''") + "%'";
                    }
       
                    try
                    {
                        this.ddlSearchField.ClearSelection();
                        // If the value is not in the list, FindByValue returns null and the
                        // resulting exception is swallowed, leaving nothing selected.
                        this.ddlSearchField.Items.FindByValue(tmpSearchField).Selected = true;
                    }
                    catch { ;}
       
                    IfSearch = true;
                }

                #endregion

                // The count is taken once here and reused for paging; only CompletePageTo
                // recounts.
                RdCnt = review.GetDataListCnt(SqlCondition);
                #endregion
            }
        }
        #endregion

        #region 列表操作方法

        /// <summary>
        /// 绑定主列表数据和分页控件
        /// </summary>
        private bool LoadMainData(int currPage)
        {
            try
            {
                // On SQL Server 2000, RID is cast to int for the descending sort; otherwise it is
                // sorted as stored.
                string sqlSort = PRINENOR.FX.Core.Config.DBConfig.DBVersion == PRINENOR.FX.Core.Config.DBVersion.SQL2000 ?
                  "cast(RID as int) DESC" : "RID DESC";

                DataTable dt = review.GetDataList(currPage, PageSize, SqlCondition, sqlSort);
       
                BindDataAndPager(currPage, dt);
                return true;
            }
            catch (Exception ex)
            {
                // On failure it returns false with the message in result, which Act then leaves as
                // its output.
                result = "绑定数据时发生异常：" + ex.Message;
                return false;
            }
        }
       
        protected override void Act(string actName, string customArg, string pageIndex)
        {
            if (actName == "PageTo" || actName == "CompletePageTo")
            {
                if (actName == "CompletePageTo")
                {
                    RdCnt = review.GetDataListCnt(SqlCondition);
                }

                if (!LoadMainData(Int32.Parse(pageIndex)))
                    return;

                // For paging actions, the result is the rendered HTML of rpMain after binding.
                result = new PRINENOR.Utils.Control().RenderControl(rpMain);
                return;
            }

            #region 校验参数

            // customArg is split on '$'. The first part is a comma-separated ID list such as
            // 4,7,9, and a second part must exist or the [1] index throws.
            string rid = customArg.Split('$')[1];
            string ids = customArg.Split('$')[0];

            // An empty ID list writes an ERROR| response and ends the request.
            if (ids.Length == 0)
            {
                Response.Write("ERROR|参数[ids]的长度为0!");
                Response.End();
            }

            string[] idsArray = ids.Split(',');
            #endregion
       
            if (actName == "Del")
            {
       
                #region 删除
                // Delete accepts exactly one ID. int.Parse throws on a non-numeric ID, and the
                // catch reports that as a failed delete.
                if (idsArray.Length > 1)
                {
                    result = "每次只能选中一项进行删除！";
                    return;
                }
       
                try
                {
                    string retInfo = null;
       
                    bool delRet = review.Delete(int.Parse(ids),out retInfo);
                    if (!delRet)
                    {
                        result = "删除失败：" + retInfo;
                        return;
                    }
       
                    result = "删除成功！";
                }
                catch (Exception ex)
                {
                    result = "删除失败：" + ex.Message;
                    return;
                }
                #endregion
            }
            else if (actName == "Release")
            {
                #region 发布
     
                int successCnt = 0;
                int failCnt = 0;
                
                // Each ID is updated on its own, so one failure doesn't stop the rest; Release
                // sets status 2 and Close sets 3. For example, three IDs with one failed update
                // report 3 selected, 2 updated and 1 failed.
                foreach (string strRid in idsArray)
                {
                    try
                    {
                        if (!review.UpdateStatus(strRid, "2"))
                        {
                            failCnt++;
                        }
                        else
                        {
                            successCnt++;
                        }
                    }
                    catch (Exception)
                    {
                        failCnt++;
                    }
                }
                result = "操作完毕！共选中 " + idsArray.Length.ToString() + " 条记录，更新成功 " + successCnt.ToString() + " 条，失败 " + failCnt.ToString() + " 条！";
                #endregion
            }
            else if (actName == "Close")
            {
                #region 关闭
                int successCnt = 0;
                int failCnt = 0;

                foreach (string strRid in idsArray)
                {
                    try
                    {
                        if (!review.UpdateStatus(strRid, "3"))
                        {
                            failCnt++;
                        }
                        else
                        {
                            successCnt++;
                        }
                    }
                    catch (Exception)
                    {
                        failCnt++;
                    }
                }
                result = "操作完毕！共选中 " + idsArray.Length.ToString() + " 条记录，更新成功 " + successCnt.ToString() + " 条，失败 " + failCnt.ToString() + " 条！";
                #endregion
            }
        }
       
        #endregion

        #region 查询操作

        /// <summary>
        /// 查询
        /// </summary>
        public void btnSearch_Click(object sender, System.EventArgs e)
        {
            // Text equal to the keywords tooltip is the placeholder and counts as no keywords.
            string keywords = txtKeyWords.Text.Trim() == keywords_ToolTip ? "" : txtKeyWords.Text.Trim();
            string searchfield = ddlSearchField.SelectedValue;
            string searchtype      = "1";
       
            string urlParams = "productID="+productID+"&keywords=" + Server.UrlEncode(keywords) + "&searchfield=" + searchfield + "&seachtype="+searchtype+"&issearch=1";
            if (!string.IsNullOrEmpty(Request.QueryString["pagesize"]))
            {
                urlParams += "&pagesize=" + Request.QueryString["pagesize"];
            }
            // The redirect ends this request, and the new request rebuilds the filter and count in
            // Page_Load. With an empty keyword, Page_Load adds no search condition.
            Response.Redirect(Request.CurrentExecutionFilePath + "?" + urlParams, true);
        }
        #endregion

        #region 重写父类属性
        /// <summary>
        /// 主列表绑定的Repeater控件
        /// </summary>
        protected override System.Web.UI.WebControls.Repeater RpMainData
        {
            // Hands rpMain to the base list page as its main repeater.
            get { return this.rpMain; }
        }
        #endregion
    }
}
