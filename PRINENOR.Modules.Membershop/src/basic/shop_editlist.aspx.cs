/*
 * Lists shops with paging, keyword and status filters, and enables or disables selected shops
 * through ajax actions. The first GET builds SqlCondition from the keywords and status query
 * values, counts the matching rows into RdCnt and saves the page index. Paging requests later
 * arrive through Act, which reads a page of rows with that condition and renders rpMain into
 * result. Searching or changing the status redirects to the same page with new query values, so
 * filtering always runs through Page_Load. For SoftType 1 the list is skipped and the first shop's
 * edit page opens instead.
 */
using System;
using System.Data;
using System.Web.UI.WebControls;

using PRINENOR.FX.Core;
using PRINENOR.FX.WebBase;
using PRINENOR.BizComponents;
using PRINENOR.BizComponents.CommonEntities;
using PRINENOR.BizComponents.CommonEntities.Enums;
using PRINENOR.BizComponents.SystemBasic.Entities.Models;
using PRINENOR.Utils;
using PRINENOR.Modules.Membershop.WebBase;
using PRINENOR.Modules.Membershop.Core.Business.Basic;

namespace PRINENOR.Modules.Membershop.basic
{           
	/// <summary>
	/// 门店信息列表（代码隐藏类）
	/// </summary>
	public partial class shop_editlist : BasePage_EditList_Pager_NoFresh
	{	    
        #region 成员变量
        // 行提示
        public string keywords_ToolTip = "在此输入门店名称关键词";

        /// <summary>
        /// 门店表 业务处理对象
        /// </summary>
        private PRINENOR.Modules.Membershop.Core.Business.Basic.Shop shop = new PRINENOR.Modules.Membershop.Core.Business.Basic.Shop();
        #endregion

        /// <summary>
        /// Gives the base pager class the repeater it binds and renders.
        /// </summary>
        protected override Repeater RpMainData
        {
            get { return rpMain; }
        }

        #region 事件处理

        private void Page_Load(object sender, System.EventArgs e)
        {
            if (!Page.IsPostBack)
            {
                // Shops are read in Shop_Code order and the first row's code opens shop_edit.aspx.
                // With no shops, the list loads as usual.
                if (SystemInfo.SoftInfo.SoftType == "1")
                {
                    var tblTempData = shop.GetDataList("", "Shop_Code ASC");
                    if (tblTempData != null && tblTempData.Rows.Count > 0)
                    {
                        /* 如果有门店数据则跳转到第一条门店记录上去 */
                        string firstShopCode = tblTempData.Rows[0]["Shop_Code"].ToString();
                        Response.Redirect("shop_edit.aspx?shopcode=" + firstShopCode, true);
                    }
                }

                /*绑定状态*/
                LoadShopStatusItems();

                base.SaveCurrentPageIndex(hfCurrPage);
                base.IfSearch = false;
                // Starting from the always-true 1>0 lets every filter below be appended with a
                // leading AND.
                base.SqlCondition = "1>0"; //基础的查询条件：为了少写一些条件拼接的方面，总是默认加上1>0
                #region 查询条件

                /*关键词查询时的条件*/
                string keywords = SecurityHelper.FiltrateSqlInjectionCharacters(Request.QueryString["keywords"]);

                if (!string.IsNullOrEmpty(keywords))
                {
                    this.txtKeyWords.Text = keywords;
                    // Single quotes are doubled before the keyword goes into the LIKE clause; for
                    // example, O'K becomes O''K. The keyword is matched against both Shop_Name and
                    // Input_Code.
                    string keywordsSql = keywords.Replace("'", "''");
                    this.SqlCondition += " AND (Shop_Name LIKE '%" + keywordsSql + "%' OR Input_Code LIKE '%" + keywordsSql + "%')";
                    base.IfSearch = true;
                }

                /***/
                int status = context.GetIntFromQueryString("status");

                // A value of -1 means no status filter. Any other value adds an exact match on
                // Status and preselects that list item. If the value is not in the list,
                // FindByValue yields null and the resulting exception is ignored.
                if (status != -1)
                {
                    base.SqlCondition +=  " AND Status='" + status.ToString() + "'"; 
                    base.IfSearch = true;
                    try
                    {
                        this.ddlShopStatus.ClearSelection();
                        this.ddlShopStatus.Items.FindByValue(status.ToString()).Selected = true;
                    }
                    catch
                    {
                    }
                }
                #endregion            

                /*获取总的数量*/
                this.RdCnt = shop.GetDataListCnt(base.SqlCondition);
            }
        }

        #endregion     

        #region 响应ajax请求的过程代码


        /// <summary>
        /// 绑定主表格数据
        /// </summary>
        /// <returns></returns>
        private bool LoadMainData(int currPage)
        {
            try
            {
                // Casting the code to int sorts shops numerically, so 9 comes before 10. The
                // string order used in Page_Load would put 10 before 9.
                string strOrderBy = "cast(Shop_Code as int) ASC";
                DataTable tblDatas = shop.GetDataList(currPage, this.PageSize, base.SqlCondition, strOrderBy);

                BindDataAndPager(currPage, tblDatas);

                return true;
            }
            catch (Exception ex)
            {
                // On failure the message goes into result and false stops the rendering step in
                // Act.
                this.result = "绑定数据时发生异常：" + ex.Message;
                return false;
            }
        }


        protected override void Act(string actName, string customArg, string pageIndex)
        {
            if (actName == "PageTo" || actName == "CompletePageTo") //分页事件
            {
                // CompletePageTo recounts before loading, so the total reflects rows changed since
                // the first load.
                if (actName == "CompletePageTo")
                    this.RdCnt = shop.GetDataListCnt(base.SqlCondition);

                // pageIndex must be numeric, because int.Parse throws on any other text.
                if (!LoadMainData(int.Parse(pageIndex)))
                    return;
                 
                this.result = new Utils.Control().RenderControl(this.rpMain);
                return;
            }


			/*以下是列表操作方式*/

            #region 前置校验

            string shopCode = customArg.Split('$')[0];
            // customArg is expected as codes$oldName, and without a '$' index 1 throws. The codes
            // are comma separated; for example, 3,5,8 gives three ids.
            string shopName_Old = customArg.Split('$')[1];

            if (shopCode.Length == 0)
            {
                Response.Write("ERROR|参数[ids]的长度为0!");
                Response.End();
            }

            string[] ids = shopCode.Split(',');

            string strWhere = string.Empty;

            #endregion 前置校验

            #region 启用

            // Each id is updated on its own. A false return or an exception counts as a failure
            // and the loop continues, so with 3 ids and one failure the message reports 2
            // succeeded and 1 failed.
            if (actName == "Enable")
            {
                int succCount = 0;
                int failCount = 0;
                foreach (string id in ids)
                {
                    try
                    {
                        if (! shop.UpdateStatus(id, ((int)DictDataStatus.Normal).ToString("d")))
                        {
                            failCount++;
                            continue;
                        }
                        succCount++;
                    }
                    catch (Exception)
                    {
                        failCount++;
                        continue;
                    }
                }
                this.result = "操作完毕！共选中 " + ids.Length.ToString() + " 条记录，更新成功 " + succCount.ToString() + " 条，失败 " + failCount.ToString() + " 条！";
            }
                #endregion 启用
            #region 禁用
            else if (actName == "Disable")
            {
                int succCount = 0;
                int failCount = 0;
                foreach (string id in ids)
                {
                    try
                    {
                        // Same counting as Enable, but sets the Disabled status.
                        if (!shop.UpdateStatus(id, ((int)DictDataStatus.Disabled).ToString("d")))
                        {
                            failCount++;
                            continue;
                        }
                        succCount++;
                    }
                    catch (Exception)
                    {
                        failCount++;
                        continue;
                    }
                }
                this.result = "操作完毕！共选中 " + ids.Length.ToString() + " 条记录，更新成功 " + succCount.ToString() + " 条，失败 " + failCount.ToString() + " 条！";
            }
            #endregion 禁用
        }

        #endregion 响应ajax请求的过程代码

        /// <summary>
        /// 查询按钮的事件处理
        /// </summary>
        public void btnSearch_Click(object sender, System.EventArgs e)
        {
            //从搜索框中获取关键词
            string tbKeyWords = this.txtKeyWords.Text.Trim() == this.keywords_ToolTip ? "" : this.txtKeyWords.Text.Trim();
            //获取分页大小
            string customParams = "keywords=" + Server.UrlEncode(tbKeyWords) + "&status=" + ddlShopStatus.SelectedValue;
            // A keyword box still showing its placeholder text counts as empty. An existing
            // pagesize query value is carried over, and the redirect to the same page makes
            // Page_Load rebuild the filters.
            if (!string.IsNullOrEmpty(Request.QueryString["pagesize"]))
                customParams += "&pagesize=" + Request.QueryString["pagesize"];
                                
            Response.Redirect((Request.CurrentExecutionFilePath + "?" + customParams), true);
        }

        /// <summary>
        /// Changing the status list runs the same redirect as the search button.
        /// </summary>
        protected void ddlShopStatus_SelectedIndexChanged(object sender, EventArgs e)
        {
            btnSearch_Click(sender, e);
        }
        #region 绑定状态

        /// <summary>
        /// 绑定门店状态
        /// </summary>
        public void LoadShopStatusItems()
        {
            // The leading item has an empty value and stands for all statuses. Each DictDataStatus
            // value follows, labelled by DictDataStatusConverter.
            ddlShopStatus.Items.Add(new ListItem("门店状态", ""));
            Array itemValues = Enum.GetValues(typeof(DictDataStatus));
            ListItem tempItem = null;
            foreach (int itemValue in itemValues)
            {
                tempItem = new ListItem(PRINENOR.BizComponents.CommonEntities.Enums.DictDataStatusConverter.Convert_Value_ToText(itemValue.ToString()), itemValue.ToString());
                ddlShopStatus.Items.Add(tempItem);
            }
        }
        #endregion 绑定状态
	}
   
}
