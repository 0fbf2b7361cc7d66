/*
 * Shows the charge items of one charge record, chosen by masterid in the query string, with no
 * paging or filtering. Page_Load only validates the ID. The items are loaded through
 * Act("PageTo"), which first checks that the record exists and belongs to the current member.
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
using PRINENOR.Modules.ObneVel.Core.Business.Consume;

namespace PRINENOR.Modules.ObneVel.mycenter.memberinfo
{
    public partial class member_chargebookitem_list : MyCenter.WebBase.BasePage_EditList_NoFresh
    {
        int masterID;
        /// <summary>
        /// Used both for the ownership check and for the item query.
        /// </summary>
        private ChargeMaster chargeBookItemObj = new ChargeMaster();//受赠项目合计

        private void Page_Load(object sender, System.EventArgs e)
        {
            this.masterID = this.context.GetIntFromQueryString("masterid");
            // A masterid that GetIntFromQueryString returns as -1 writes an error and ends the
            // response.
            if (this.masterID == -1)
            {
                this.Response.Write("参数bookid的值无效！");
                this.Response.End();
            }

            if (!Page.IsPostBack)
            {
                this.SqlCondition = "";
                IfSearch = true;
            }
        }
        protected override System.Web.UI.WebControls.Repeater RpMainData
        {
            get { return myRepeater; }
        }
        private bool LoadMainData()
        {
            try
            {
                var master = chargeBookItemObj.GetEntity(this.masterID);
                // A missing record, or one whose MemberID differs from the signed-in member's,
                // yields a message in result instead of data.
                if (master == null || master.MemberID != this.MemberID)
                {
                    this.result = "该记录不存在或已经删除!";
                    return false;
                }
                DataTable dt = chargeBookItemObj.GetChargeItemDataList(this.masterID);

                BindData(dt);
                return true;
            }
            catch (System.Exception ex)
            {
                this.result = "绑定数据时发生异常：" + ex.Message;
                return false;
            }
        }

        protected override void Act(string actName, string customArg, string pageIndex)
        {
            // pageIndex is ignored here; every call reloads and renders all items of the record.
            if (actName == "PageTo")
            {
                //切换页
                if (!LoadMainData())
                    return;
                result = new PRINENOR.Utils.Control().RenderControl(this.myRepeater);
                return;
            }
            string controlArgs = customArg.Split('$')[1];
            string ids = customArg.Split('$')[0];

            if (ids.Length == 0)
            {
                this.Response.Write("ERROR|参数[ids]的长度为0!");
                this.Response.End();
            }
            string[] arrayID = ids.Split(',');
        }
    }
}
