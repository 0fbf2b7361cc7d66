/*
 * Loads a shop gift by the shopgiftid query value, then loads its dictionary entry by the gift's
 * item code, and exposes both as public fields for the page markup. The two lookups run in order,
 * and only on first load. If either record is missing, the response ends with a not-found message.
 */
using System;
using System.Web;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using PRINENOR.Modules.ObneVel.Core.Business.GiftShop;
using PRINENOR.Modules.ObneVel.Core.Model.GiftShop;
using PRINENOR.Modules.ObneVel.Core.Model.Gift;
using PRINENOR.Modules.ObneVel.Core.Business.Gift;

namespace PRINENOR.Modules.ObneVel.MyCenter.giftshop
{
    /// <summary>
    /// 礼品兑换、礼品详情页面
    /// </summary>
    public class gift_view : MyCenter.WebBase.BasePage_Edit
    {
        /// <summary>
        /// 记录主键RID
        /// </summary>
        public int RID = 0;
        protected HtmlForm Form1;
        protected Label lblFormTitle;
        private PRINENOR.Modules.ObneVel.Core.Business.GiftShop.Gift gift = new PRINENOR.Modules.ObneVel.Core.Business.GiftShop.Gift();
        /// <summary>
        /// 礼品信息
        /// </summary>
        public PRINENOR.Modules.ObneVel.Core.Model.GiftShop.GiftInfo giftInfo = new PRINENOR.Modules.ObneVel.Core.Model.GiftShop.GiftInfo();
        private GiftDict giftDict = new GiftDict();
        /// <summary>
        /// 礼品字典信息
        /// </summary>
        public PRINENOR.Modules.ObneVel.Core.Model.Gift.GiftDictInfo giftDictInfo = new PRINENOR.Modules.ObneVel.Core.Model.Gift.GiftDictInfo();
        protected void Page_Load(object sender, System.EventArgs e)
        {
            // This is read on every request, postbacks included, so RID always follows the current
            // query string.
            this.RID = this.context.GetIntFromQueryString("shopgiftid");
            if (!this.Page.IsPostBack)
            {
                //根据RID获取礼品信息
                this.giftInfo = gift.GetEntity(RID);
                // A RID of 0 marks a record that was not found. Response.End stops the page here,
                // so the dictionary lookup below never runs for a missing gift.
                if (giftInfo.RID == 0)
                {
                    this.Response.Write("该记录不存在或已经删除!");
                    this.Response.End();
                }
                this.giftDictInfo = giftDict.GetEntityByCode(giftInfo.Item_Code);
                if (giftDictInfo.RID == 0)
                {
                    this.Response.Write("该记录不存在或已经删除!");
                    this.Response.End();
                }
            }
        }
    }
}
