/*
 * Shows every value of one attribute in a repeater and removes them one at a time. Each request
 * must carry attributeID in the query, and the first load turns it into SqlCondition. Act then
 * handles the two paging actions by rebinding and rendering the repeater into result, or handles
 * "Del" by parsing the selected ID and deleting that value.
 */
using System;
using System.Web.UI.WebControls;
using PRINENOR.Modules.Shop.Core.Business.Commodity;
using PRINENOR.Modules.Shop.WebBase;
using PRINENOR.Utils;


namespace PRINENOR.Modules.Shop.Admin.commodity
{
    /// <summary>
    /// commodity_producttype_specvalue_editlist 的摘要说明。
    /// </summary>
    public partial class producttype_specvalue_editlist : BasePage_EditList_NoFresh
    {
        ProductType productType = new ProductType();
        int attributeID;

        private void Page_Load(object sender, EventArgs e)
        {
            // Read on every request, including Act calls, since LoadMainData needs it together
            // with SqlCondition.
            attributeID = context.GetIntFromQueryString("attributeID");
            if (attributeID == -1)
            {
                Response.Write("参数[attributeID]的值无效！");
                Response.End();
            }

            if (!Page.IsPostBack)
            {
                IfSearch = false;
                // Built from the int ID alone, e.g. Attribute_ID=12, and set only on the first
                // request.
                SqlCondition = "Attribute_ID=" + attributeID;
                hfAttributeID.Value = attributeID.ToString();
            }
        }

        /// <summary>
        /// Binds every value row of the attribute ordered by Value_ID; on failure result gets the
        /// message, and false skips the render.
        /// </summary>
        private bool LoadMainData()
        {
            try
            {
                string order = "Value_ID ASC";
                System.Data.DataTable dt = productType.GetAttributeValueDataList(attributeID, SqlCondition, order);
                BindData(dt);
                return true;
            }
            catch (Exception ex)
            {
                result = "绑定数据时发生异常：" + ex.Message;
                return false;
            }
        }

        protected override void Act(string actName, string customArg, string pageIndex)
        {
            //==>>分页
            if (actName == "PageTo" || actName == "CompletePageTo")
            {
                if (!LoadMainData())
                    return;

                PRINENOR.Utils.Control ctlHelper = new PRINENOR.Utils.Control();
                // The repeater's rendered HTML is returned as the reply text.
                result = ctlHelper.RenderControl(rpMain);
                return;
            }

            // customArg is split as "ids$extra"; a value with no '$' throws on index [1].
            string multiArg = customArg.Split('$')[1];
            string selectedIDS = customArg.Split('$')[0];
            // With no IDs selected, the response ends with an ERROR-prefixed message.
            if (selectedIDS.Length == 0)
            {
                Response.Write("ERROR|参数[ids]的长度为0!");
                Response.End();
            }

            string[] arrID = selectedIDS.Split(',');

            //==>>删除
            if (actName == "Del")
            {
                // Two or more IDs, e.g. "4,7", are refused, so only one value is ever deleted per
                // call.
                if (arrID.Length > 1)
                {
                    result = "每次只能选中一项进行删除！";
                    return;
                }

                try
                {
                    string error = null;
                    // A non-numeric ID makes int.Parse throw inside the try, which is reported as
                    // a delete failure.
                    bool forDelete = productType.DeleteAttributeValue(int.Parse(selectedIDS), ref error);
                    if (forDelete)
                        result = "删除成功！";
                    else
                        result = "删除失败：" + error;
                }
                catch (Exception ex)
                {
                    result = "删除失败：" + ex.Message;
                }
            }
        }

        protected override Repeater RpMainData
        {
            get { return rpMain; }
        }
    }
}
