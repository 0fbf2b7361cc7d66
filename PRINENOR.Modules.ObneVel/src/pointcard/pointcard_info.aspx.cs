/*
 * Shows one point card, found by the cardid query value, with its charge items bound to a
 * repeater. A missing cardid, or a card whose PointCard_ID comes back empty, ends the response
 * with a message.
 */
using System;
using PRINENOR.Modules.ObneVel.Core.Business.PointCard;
using PRINENOR.Modules.ObneVel.Core.Model.PointCard;
using PRINENOR.Modules.ObneVel.WebBase;

namespace PRINENOR.Modules.ObneVel.pointcard
{
    public class pointcard_info : BasePage_Edit
    {
        private string cardID;
        public PointCardInfo cardInfo = new PointCardInfo();
        private PointCard pointCard = new PointCard();

        protected System.Web.UI.HtmlControls.HtmlForm Form1;
        protected System.Web.UI.WebControls.Label lblFormTitle;
        protected System.Web.UI.WebControls.Repeater myRepeater;

        protected void Page_Load(object sender, EventArgs e)
        {
            this.cardID = context.GetStringFromQueryString("cardid");
            // The check runs on every request, before the postback test.
            if (string.IsNullOrEmpty(cardID)) { Response.Write("参数[cardid]的值无效!"); Response.End(); }

            if (!Page.IsPostBack)
            {
                cardInfo = this.pointCard.GetEntity(cardID, true);
                // An empty PointCard_ID on the returned entity is what signals that no card was
                // found.
                if (string.IsNullOrEmpty(cardInfo.PointCard_ID)) { Response.Write("该记录不存在或已经删除!"); Response.End(); }

                this.myRepeater.DataSource = cardInfo.ChargeItems;
                this.myRepeater.DataBind();
            }
        }
    }
}
