/*
 * Lists enabled shops ordered by shop code and decides whether to show this page at all. A single
 * shop redirects straight to its view page. Shops whose city input codes start with more than one
 * distinct letter redirect to shops2.aspx. Otherwise the list binds to rpMain.
 */
using System;
using PRINENOR.BizComponents.CommonEntities.Enums;
using PRINENOR.Modules.Membershop.Core.Business.Basic;
using PRINENOR.Modules.MyCenter.WebBase;

namespace PRINENOR.Modules.MyCenter
{
    public partial class shops : BasePage_Edit
    {
        /// <summary>
        /// The address of the first shop by code, built from city, district and street with no
        /// separators.
        /// </summary>
        public string firstShopAddress;

        protected void Page_Load(object sender, EventArgs e)
        {
            if (!Page.IsPostBack)
            {
                PRINENOR.Modules.Membershop.Core.Business.Basic.Shop shopBll = new PRINENOR.Modules.Membershop.Core.Business.Basic.Shop();

                var shopInfoList = shopBll.GetList("Status='" + ((int) DictDataStatus.Enabled).ToString("d") +
                                                   "'", "Shop_Code ASC");
                if (shopInfoList != null && shopInfoList.Count > 0)
                {
                    firstShopAddress = shopInfoList[0].City_Name + shopInfoList[0].District_Name +
                                       shopInfoList[0].Shop_Address.ToString();

                }

                // Redirect with true ends the request, so nothing below runs when there is a
                // single shop.
                if (shopInfoList.Count == 1)
                {
                    Response.Redirect("shop_view.aspx?shopcode=" + shopInfoList[0].Shop_Code, true);
                }

                System.Collections.Generic.List<string> cityCodeList = new System.Collections.Generic.List<string>();
                string firstLetter;
                // Collects the distinct first letters of the city input codes. For example, BJ and
                // BD give one letter, B, while BJ and SH give B and S; a blank code counts as an
                // empty letter.
                foreach (var item in shopInfoList)
                {
                    firstLetter = string.Empty;
                    if (!string.IsNullOrEmpty(item.City_InputCode.Trim()))
                        firstLetter = item.City_InputCode.Substring(0, 1);

                    if (!cityCodeList.Contains(firstLetter))
                    {
                        cityCodeList.Add(firstLetter);
                    }
                }

                // More than one distinct letter sends the visitor to shops2.aspx.
                if (cityCodeList.Count > 1)
                {
                    Response.Redirect("shops2.aspx",true);
                    return;
                }
                

                rpMain.DataSource = shopInfoList;
                rpMain.DataBind();
            }
        }
    }
}
