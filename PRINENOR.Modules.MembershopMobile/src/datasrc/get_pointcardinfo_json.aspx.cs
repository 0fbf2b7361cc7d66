/*
 * Looks up a point card by the cardid query value and writes its main fields as one flat JSON
 * object built by string concatenation. A card with no name gives an empty body, and any exception
 * during the lookup gives the word "error". Every field, numeric ones included, is written as a
 * JSON string, so the client has to parse numbers and dates itself.
 */
using System;
using System.Globalization;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using PRINENOR.Utils;
using PRINENOR.BizComponents.SystemBasic.DataInterface;
using PRINENOR.BizComponents.SystemBasic.Entities.Models;
using PRINENOR.Modules.Membershop.Core.Business.PointCard;
using PRINENOR.Modules.Membershop.Core.Enums.PointCard;

namespace PRINENOR.Modules.MembershopMobile.datasrc
{
    public partial class get_pointcardinfo_json : Page
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            string cardID = Request.QueryString["cardid"].Trim();

            string jsonStr = string.Empty;
            try
            {
                jsonStr = LoadData(cardID);
            }
            catch (Exception)
            {
                // Ending the response here keeps the later write of jsonStr from running after a
                // failure.
                Response.Write("error");
                Response.End();
            }

            Response.Write(jsonStr);
            Response.End();
        }

        private string LoadData(string cardid)
        {
            PRINENOR.Modules.Membershop.Core.Business.PointCard.PointCard bPointCard = new PRINENOR.Modules.Membershop.Core.Business.PointCard.PointCard();
            PRINENOR.Modules.Membershop.Core.Models.PointCard.PointCardInfo pointCardInfo = null;
            // The false flag is passed to GetEntity as it stands.
            pointCardInfo = bPointCard.GetEntity(cardid, false);
            // An empty PointCard_Name is what marks the card as not found.
            if (string.IsNullOrEmpty(pointCardInfo.PointCard_Name))
            {
                return "";
            }

            string cardID = pointCardInfo.PointCard_ID.ToString();
            string cardType = pointCardInfo.PointCard_Type;
            // Display text for the stored type code, sent next to the raw code in cardType.
            string cardTypeName = PointCardTypeConverter.Convert_Value_ToText(pointCardInfo.PointCard_Type);
            string cardName = pointCardInfo.PointCard_Name;
            // Always two decimals in the current culture, so 12.5 becomes "12.50".
            string cardPrice = pointCardInfo.PointCard_Price.ToString("F2");
            string srvCount = pointCardInfo.PointCard_SrvCount.ToString();
            string enableRule = pointCardInfo.PointCard_Enable_Rule;
            string validTermNumber = pointCardInfo.PointCard_ValidTerm_Number.ToString();
            string validTermUnit = pointCardInfo.PointCard_ValidTerm_Unit;
            string shopCode = pointCardInfo.Shop_Code;
            string shopName = pointCardInfo.Shop_Name;
            // The invariant culture keeps the date as yyyy-MM-dd whatever the server culture is.
            string createDate = pointCardInfo.Create_Date.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture);
             
            // Key order is fixed: cardID, cardType, cardTypeName, cardName, cardPrice, srvCount,
            // enableRule, validTermNumber, validTermUnit, createDate, shopCode, shopName. A card
            // with ID 7 and price 12.5 gives {"cardID":"7",...,"cardPrice":"12.50",...}.
            string json = "{\"cardID\":\"" + cardID + "\",\"cardType\":\"" + cardType + "\",\"cardTypeName\":\"" + cardTypeName + "\",\"cardName\":\"" + cardName
                + "\",\"cardPrice\":\"" + cardPrice + "\",\"srvCount\":\"" + srvCount + "\",\"enableRule\":\"" + enableRule + "\",\"validTermNumber\":\"" + validTermNumber
                + "\",\"validTermUnit\":\"" + validTermUnit + "\",\"createDate\":\"" + createDate + "\",\"shopCode\":\"" + shopCode + "\",\"shopName\":\"" + shopName
                + "\"}";

            return json;
        }
    }
}
