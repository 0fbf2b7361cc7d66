/*
 * Answers with one point card's details as a hand-built JSON object. Page_Load reads cardid,
 * LoadData loads the card and formats its fields, and the text is written before the response
 * ends. A card with no name yields an empty body, and any exception during loading yields the
 * plain text error.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using PRINENOR.Modules.Membershop.Core.Business.PointCard;
using PRINENOR.Modules.Membershop.Core.Models.PointCard;
using PRINENOR.Modules.Membershop.Core.Enums.PointCard;
using System.Globalization;

namespace PRINENOR.Modules.Membershop.datasrc
{
    public partial class get_pointcardinfo_json : System.Web.UI.Page
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            // cardid is required. If it is absent, QueryString returns null and Trim throws before
            // the try block.
            string cardid = Request.QueryString["cardid"].Trim();
            string content = string.Empty;
            try
            {
                content = LoadData(cardid);
            }
            catch (Exception)
            {
                // Response.End stops the page here, so the later Write of the empty content is
                // never reached.
                Response.Write("error");
                Response.End();
            }
            Response.Write(content);
            Response.End();
        }


        private string LoadData(string cardid)
        {
            PointCard card = new PointCard();
            PointCardInfo cardInfo = card.GetEntity(cardid, false);
            // An empty card name is treated as "card not found" and answered with an empty string.
            if (string.IsNullOrEmpty(cardInfo.PointCard_Name))
            {
                return "";
            }

            string str_pointCard_ID = cardInfo.PointCard_ID.ToString();
            string str_pointCard_Type = cardInfo.PointCard_Type;
            string str_pointCard_TypeName = PointCardTypeConverter.Convert_Value_ToText(cardInfo.PointCard_Type);
            string str_point_Name = cardInfo.PointCard_Name;
            // F2 always gives two decimal places, so a price of 25 becomes 25.00.
            string str_point_Price = cardInfo.PointCard_Price.ToString("F2");
            string str_point_SrvCount = cardInfo.PointCard_SrvCount.ToString();
            string str_point_EnableRule = cardInfo.PointCard_Enable_Rule;
            string str_validTermNumber = cardInfo.PointCard_ValidTerm_Number.ToString();
            string str_validTermUnit = cardInfo.PointCard_ValidTerm_Unit;
            string str_shopCode = cardInfo.Shop_Code;
            string str_shopName = cardInfo.Shop_Name;
            // The creation date uses the invariant culture so its yyyy-MM-dd form does not vary
            // with server settings.
            string str_createDate = cardInfo.Create_Date.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture);

            // Every field, numbers included, is written as a quoted JSON string, in the fixed key
            // order below.
            string toJsonString = "{\"cardID\":\"" + str_pointCard_ID + "\"," +
                                   "\"cardType\":\"" + str_pointCard_Type + "\"," +
                                   "\"cardTypeName\":\"" + str_pointCard_TypeName + "\"," +
                                   "\"cardName\":\"" + str_point_Name + "\"," +
                                   "\"cardPrice\":\"" + str_point_Price + "\"," +
                                   "\"srvCount\":\"" + str_point_SrvCount + "\"," +
                                   "\"enableRule\":\"" + str_point_EnableRule + "\"," +
                                   "\"validTermNumber\":\"" + str_validTermNumber + "\"," +
                                   "\"validTermUnit\":\"" + str_validTermUnit + "\"," +
                                   "\"createDate\":\"" + str_createDate + "\"," +
                                   "\"shopCode\":\"" + str_shopCode + "\"," +
                                   "\"shopName\":\"" + str_shopName + "\"" +
                                   "}";

            return toJsonString;
        }
    }
}
