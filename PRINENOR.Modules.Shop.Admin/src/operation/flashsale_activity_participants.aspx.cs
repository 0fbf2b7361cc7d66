/*
 * Shows the orders linked to one flash-sale activity as a paged repeater list. Page_Load checks
 * the activityID query value and, on the first request, loads the activity and its product. It
 * then stores an Activity_ID filter in SqlCondition and the matching order count in RdCnt. Later
 * paging callbacks come in through Act, which reuses that filter, loads one page through
 * LoadMainData and returns the rendered repeater HTML in result.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

using PRINENOR.Utils;
using PRINENOR.FX.Core.Config;
using PRINENOR.Modules.Shop.Core.Business.Operation.Flashsale;
using PRINENOR.Modules.Shop.Core.Business.Sale;
using PRINENOR.Modules.Shop.Core.Models.Operation.Flashsale;
using PRINENOR.Modules.Shop.Core.Business.Commodity;
using PRINENOR.Modules.Shop.Core.Models.Commodity;
using PRINENOR.Modules.Shop.WebBase;

namespace PRINENOR.Modules.Shop.Admin.operation
{
    public partial class flashsale_activity_participants : BasePage_EditList_Pager_NoFresh
    {
        public ActivityInfo activityInfo = new ActivityInfo();
        private Activity activity = new Activity();
        public ProductInfo productInfo = new ProductInfo();
        Product product = new Product();

        Order order = new Order();

        private int activityID;

        private void Page_Load(object sender, EventArgs e)
        {
            // A value of -1 means activityID is missing or unreadable. Response.End stops the
            // request so nothing below runs with it.
            activityID = context.GetIntFromQueryString("activityID");
            if (activityID == -1)
            {
                Response.Write("参数[activityID]的值无效！");
                Response.End();
            }
            
            if (!Page.IsPostBack)
            {
                activityInfo = activity.GetEntity(activityID);
                // A null result and an entity whose Activity_ID is 0 both count as a missing
                // activity.
                if (activityInfo == null || activityInfo.Activity_ID == 0)
                {
                    Response.Write("该活动不存在或已经删除!");
                    Response.End();
                }

                productInfo = product.GetEntity(activityInfo.Product_ID);

                SaveCurrentPageIndex(hfCurrPage);
                IfSearch = false;

                // Act uses the filter and total count set here for every later page request.
                SqlCondition = "Activity_ID=" + activityID.ToString();
                RdCnt = order.GetDataListCnt(SqlCondition);
            }
        }
        
        private bool LoadMainData(int currPage)
        {
            try
            {
                // On SQL2000 the key is cast to int so rows sort by numeric value, descending.
                // Other versions sort on Order_ID as stored.
                string orderBy = DBConfig.DBVersion == DBVersion.SQL2000 ? "cast(Order_ID as int) DESC" : "Order_ID DESC";
                var dataTable = order.GetDataList(currPage, PageSize, SqlCondition, orderBy);
                BindDataAndPager(currPage, dataTable);
                return true;
            }
            catch (Exception ex)
            {
                // The message goes into result, and false tells Act to return without rendering
                // the repeater.
                result = "绑定数据时发生异常：" + ex.Message;
                return false;
            }
        }

        protected override void Act(string actName, string customArg, string pageIndex)
        {
            if (actName == "PageTo" || actName == "CompletePageTo")
            {
                // CompletePageTo recounts the matching orders before loading the page. PageTo
                // keeps the count from the first load.
                if (actName == "CompletePageTo")
                {
                    RdCnt = order.GetDataListCnt(SqlCondition);
                }

                if (!LoadMainData(int.Parse(pageIndex)))
                    return;

                // The repeater, bound to the requested page, is rendered to an HTML string and
                // sent back through result.
                result = new PRINENOR.Utils.Control().RenderControl(rpMain);
                return;
            }


            // customArg is read as the ids and an argument joined by '$', ids first. An empty ids
            // part ends the response with an ERROR message.
            string arg = customArg.Split('$')[1];
            string strId = customArg.Split('$')[0];

            if (strId.Length == 0)
            {
                Response.Write("ERROR|参数[ids]的长度为0!");
                Response.End();
            }
        }

        /// <summary>
        /// Gives the base page's list and paging code access to rpMain.
        /// </summary>
        protected override Repeater RpMainData { get { return rpMain; } }
    }
}
