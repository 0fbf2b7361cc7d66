/*
 * Shows one point card and its charge items, selected by the cardid query value. Page_Load ends
 * the response with a message if cardid is empty or no card is found. Otherwise, on first load, it
 * binds cardInfo.ChargeItems to rpMain. cardInfo is public so that the page's markup can show its
 * fields.
 */
using System;
using System.Web;
using PRINENOR.Utils;
using PRINENOR.FX.WebBase;
using PRINENOR.Modules.Membershop.WebBase;
using PRINENOR.Modules.Membershop.Core.Models;
using PRINENOR.Modules.Membershop.Core.Business;
using PRINENOR.Modules.Membershop.Core.Enums;
using PRINENOR.Modules.Membershop.Core.Models.PointCard;
using PRINENOR.Modules.Membershop.Core.Business.PointCard;
using PRINENOR.BizComponents.Member.Entities;
using PRINENOR.BizComponents.Member.API;

namespace PRINENOR.Modules.Membershop.pointcard
{
    public class pointcard_info : BasePage_Edit
    {
        protected System.Web.UI.HtmlControls.HtmlForm Form1;
        protected System.Web.UI.WebControls.Label lblFormTitle;
        protected System.Web.UI.WebControls.Repeater rpMain;

        protected void Page_Load(object sender, EventArgs e)
        {
            cardID = this.context.GetStringFromQueryString("cardid");
            if (string.IsNullOrEmpty(cardID))
            {
                Response.Write("参数[cardid]的值无效!");
                Response.End();
            }

            if (!Page.IsPostBack)
            {
                // No card is detected through an empty PointCard_ID on the returned entity, as
                // checked below, not through a null result.
                cardInfo = pointCard.GetEntity(cardID, true);
                if (string.IsNullOrEmpty(cardInfo.PointCard_ID))
                {
                    Response.Write("该记录不存在或已经删除!");
                    Response.End();
                }

                rpMain.DataSource = cardInfo.ChargeItems;
                rpMain.DataBind();
            }
        }

        private string cardID;
        /// <summary>
        /// Starts as an empty PointCardInfo. On postbacks it is not reloaded, so it stays empty
        /// there.
        /// </summary>
        public PointCardInfo cardInfo = new PointCardInfo();
        /// <summary>
        /// Business object whose GetEntity loads the card and its charge items.
        /// </summary>
        PointCard pointCard = new PointCard();
    }
}
