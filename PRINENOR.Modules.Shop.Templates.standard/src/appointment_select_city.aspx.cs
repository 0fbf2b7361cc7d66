/*
 * Lets a visitor pick a city for appointments. With act=tocity it stores the chosen province and
 * city in a CURRENT_REGION cookie and reports success through ResponseOk. Any other act value goes
 * to ResponseError. Without act, it loads every enabled shop ordered by City_InputCode so the page
 * markup can list them.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using PRINENOR.FX.WebBase;
using PRINENOR.Modules.Shop.Templates.standard.ClassLibrary;
using BasePage = PRINENOR.Modules.Shop.Templates.standard.ClassLibrary.BasePage;
using PRINENOR.BizComponents.CommonEntities.Enums;
using PRINENOR.BizComponents.SystemBasic.DataInterface;
using PRINENOR.BizComponents.SystemBasic.Entities.Models;

namespace PRINENOR.Modules.Shop.Templates.standard
{
    public class appointment_select_city : BasePage
    {
        /// <summary>
        /// Read by the page markup. It stays unset when an act request returns early.
        /// </summary>
        protected List<ShopInfo> shopList;

        protected void Page_Load(object sender, EventArgs e)
        {
            string act = Request.QueryString["act"];

            if (!String.IsNullOrEmpty(act))
            {
                bool successful = false;
                string errorInfo = null;

                // act is matched case-sensitively here, so only the lower-case tocity is
                // recognised.
                switch (act)
                {
                    case "tocity":
                        string provinceCode = Request["provinceCode"];
                        string provinceName = Request["provinceName"];
                        string cityCode = Request["cityCode"];
                        string cityName = Request["cityName"];

                        // Values are written as they arrive, including null when a parameter is
                        // absent. No expiry is set, so the cookie lasts for the browser session.
                        HttpCookie cookie = new HttpCookie("CURRENT_REGION");
                        cookie["ProvinceCode"] = provinceCode;
                        // Only the names are URL-encoded, so code that reads the cookie must
                        // decode them; the codes are stored raw.
                        cookie["ProvinceName"] = Server.UrlEncode(provinceName);
                        cookie["CityCode"] = cityCode;
                        cookie["CityName"] = Server.UrlEncode(cityName);
                        Response.Cookies.Add(cookie);
                        successful = true;
                        break;
                }

                if (successful == true)
                {
                    this.ResponseOk();
                }
                else
                {
                    if (String.IsNullOrEmpty(errorInfo))
                    {
                        errorInfo = "未知的参数值：act=" + act;
                    }
                    this.ResponseError(errorInfo);
                }

                return;
            }

            this.shopList = PRINENOR.BizComponents.SystemBasic.DataInterface.Shop.GetList("Status='" + (int)DictDataStatus.Enabled + "'", "City_InputCode ASC");
        }
    }
}
