/*
 * Shows the items of one gift donation, chosen by the "rid" query parameter. The rid must be valid
 * before anything else runs. Paging requests arrive through Act as "PageTo": they query the
 * donation's items sorted by RID, bind them through the base page, and return the rendered
 * repeater HTML in result. Other actions split customArg into an id list and an action type.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;

using PRINENOR.Controls;
using PRINENOR.Utils;
using PRINENOR.Modules.ObneVel.Core;
using PRINENOR.Modules.ObneVel.Core.Model.Gift;
using PRINENOR.Modules.ObneVel.Core.Business.Gift;
using PRINENOR.Modules.ObneVel.WebBase;

namespace PRINENOR.Modules.ObneVel.gift
{
    public class gift_donate_detail : BasePage_EditList_NoFresh
    {
        public GiftDonateInfo donateInfo = new GiftDonateInfo();
        private GiftDonate giftDonate = new GiftDonate();
        /// <summary>
        /// The donation whose items are listed. It is set from the query string on every load.
        /// </summary>
        private int RID;
        protected System.Web.UI.HtmlControls.HtmlHead Head1;
        protected System.Web.UI.HtmlControls.HtmlForm Form1;
        protected System.Web.UI.ScriptManager ScriptManager1;
        protected System.Web.UI.WebControls.Repeater myRepeater;

        private void Page_Load(object sender, EventArgs e)
        {
            //获取GET方式传进来的rid参数
            this.RID = context.GetIntFromQueryString("rid");
            // A value of -1 is treated as invalid. The plain text reply lets the calling script
            // recognise the response as an error.
            if (this.RID == -1)
            {
                //以这种方式终止页面显示，以便Javascript脚本可以知道是错误响应，从而弹出对应的提示信息
                Response.Write("参数bookid的值无效！");
                Response.End();
            }

            if (!this.Page.IsPostBack)
            {
                //默认初次读取时不按条件查询
                base.SqlCondition = "";
                // The first load uses no extra filter, and IfSearch is set so the base page
                // performs the query.
                base.IfSearch = true;
            }
        }
      

        /// <summary>
        /// 绑定主表数据
        /// </summary>
        /// <returns></returns>
        private bool LoadMainData()
        {
            try
            {
                string sortCondition = "RID ASC";
              
                // Items are limited to this donation's RID and to the base page's current
                // SqlCondition.
                DataTable dt = this.giftDonate.GetDonateGiftItems(RID,base.SqlCondition, sortCondition);

                base.BindData(dt);

                return true;
            }
            catch (Exception ex)
            {
                // On failure, result carries the error text back to the caller instead of the
                // repeater HTML.
                result = "绑定数据时发生异常：" + ex.Message;
                return false;
            }
        }


        #region 服务端响应函数

        /// <summary>
        /// 服务端响应方法
        /// </summary>
        /// <param name="actName"></param>
        /// <param name="customArg">格式：ids$附加参数</param>
        protected override void Act(string actName, string customArg, string pageIndex)
        {
            if (actName == "PageTo")
            {
                if (!LoadMainData())
                {
                    return;
                }
                // result is set to the repeater's rendered markup, which is returned for the
                // requested page.
                result = new PRINENOR.Utils.Control().RenderControl(this.myRepeater);
            }
            else
            {

                // customArg is expected as "ids$type". Without a '$', taking element [1] throws.
                string ActType = customArg.Split(new char[] { '$' })[1];
                string ids = customArg.Split(new char[] { '$' })[0];
                if (ids.Length == 0)
                {
                    // An empty id list ends the response with an "ERROR|" reply.
                    Response.Write("ERROR|参数[ids]的长度为0!");
                    Response.End();
                }
                string[] idArray = ids.Split(new char[] { ',' });
             
            }
        }

        #endregion

        /// <summary>
        /// 返回数据控件
        /// </summary>
        protected override Repeater RpMainData
        {
            // The base page binds data into and renders this repeater.
            get { return myRepeater; }
        }
    }
}
