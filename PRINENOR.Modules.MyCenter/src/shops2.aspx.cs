/*
 * Serves a shop list page in two modes chosen by the act query value. With act=loadShops it reads
 * all normal-status shops and keeps those whose city name contains the requested city. It binds
 * them to rpMain and writes either the rendered repeater or a no-data message as the whole
 * response. Any other non-empty act gets an error reply naming the value. Without act it loads the
 * normal-status shops ordered by City_InputCode and exposes the first shop's city and full address
 * to the markup.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;

using VBasicSystemBasicEntities = PRINENOR.BizComponents.SystemBasic.Entities.Models;
using VAGCommonCoreEnums = PRINENOR.BizComponents.CommonEntities.Enums;
using VAGMembershopBasic = PRINENOR.Modules.Membershop.Core.Business.Basic;

namespace PRINENOR.Modules.MyCenter
{
    public class shops2 : PRINENOR.Modules.MyCenter.WebBase.BasePage_Edit
    {
        VAGMembershopBasic.Shop shop = new VAGMembershopBasic.Shop();
        public string firstShopAddress;
        public string firstShopCity;
        public int shopCount = 0;
        protected List<VBasicSystemBasicEntities.ShopInfo> shopList;
        protected HtmlForm Form1;
        protected Repeater rpMain;

        #region 页面初始化事件
        protected void Page_Load(object sender, EventArgs e)
        {
            string act = Request.QueryString["act"];
            if (!string.IsNullOrEmpty(act))
            {
                #region 加载连锁区域

                bool isReady = false;
                string errorInfo = null;
                // The loadShops case ends the response itself, so the checks after the switch run
                // only for unknown act values.
                switch (act)
                {
                    case "loadShops":
                        {
                            string city = Utils.SecurityHelper.FiltrateSqlInjectionCharacters(Request["city"]);
                            // The status enum is written as its underlying number through the d
                            // format.
                            DataTable allShops = this.shop.GetDataList("Status='" + VAGCommonCoreEnums.DictDataStatus.Normal.ToString("d") + "'", "Shop_Code ASC");
                            DataTable dataTable = FilterByCity(allShops, city);
                            rpMain.DataSource = dataTable;
                            rpMain.DataBind();
                            if (dataTable == null || dataTable.Rows.Count == 0)
                            {
                                Response.Write("<div class='noData'>该地区暂无连锁机构！</div>");
                            }
                            else
                            {
                                // Writes only the repeater's rendered HTML, so the caller receives
                                // a fragment rather than a full page.
                                Response.Write(new Utils.Control().RenderControl(this.rpMain));
                            }
                            Response.End();
                        }
                        break;
                }
                if (isReady)
                {
                    ResponseOk();
                }
                else
                {
                    if (string.IsNullOrEmpty(errorInfo))
                    {
                        errorInfo = "未知的参数值：act=" + act;
                    }
                    ResponseError(errorInfo);
                }
                #endregion
                // Stops here so the full-page data below is not loaded for act requests.
                return;
            }

            //初始化信息
            this.shopList = this.shop.GetList("Status='" + VAGCommonCoreEnums.DictDataStatus.Normal.ToString("d") + "'", "City_InputCode ASC");
            if (this.shopList != null && this.shopList.Count > 0)
            {
                // The address is city, district and street joined with no separator.
                this.firstShopAddress = shopList[0].City_Name + shopList[0].District_Name + shopList[0].Shop_Address.ToString();
                this.firstShopCity = shopList[0].City_Name;
            }

        }
        #endregion

        /// <summary>
        /// Returns a new table of matching rows: Clone copies the columns but no rows, and
        /// ImportRow adds each kept row. Rows with a null City_Name are always dropped. An empty
        /// city keeps every other row; otherwise the match is a case-insensitive substring test, so
        /// city bc keeps a row whose City_Name is ABC City.
        /// </summary>
        private static DataTable FilterByCity(DataTable source, string city)
        {
            if (source == null)
            {
                return null;
            }
            DataTable result = source.Clone();
            foreach (DataRow row in source.Rows)
            {
                if (row.IsNull("City_Name"))
                {
                    continue;
                }
                string cityName = row["City_Name"].ToString();
                if (string.IsNullOrEmpty(city) || cityName.IndexOf(city, StringComparison.OrdinalIgnoreCase) >= 0)
                {
                    result.ImportRow(row);
                }
            }
            return result;
        }
    }
}
