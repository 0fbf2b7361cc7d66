/*
 * Lists enabled shops in two modes chosen by the act query value. With act set, Page_Load answers
 * an AJAX call: loadShops binds the rpMain repeater to the shops whose province matches and writes
 * the rendered HTML, and any other value gets an error reply. Without act, the first request reads
 * all enabled shops to fill the public fields used by the markup, and it redirects straight to the
 * shop page when exactly one shop exists.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using PRINENOR.FX.WebBase;
using PRINENOR.Modules.Shop.Templates.standard.ClassLibrary;
using PRINENOR.BizComponents.SystemBasic.DataInterface;
using PRINENOR.BizComponents.CommonEntities.Enums;

namespace PRINENOR.Modules.Shop.Templates.standard
{
    public partial class shops : ClassLibrary.BasePage
    {
        public string firstShopAddress;

        public string firstShopProvince;

        public int shopCount;

        protected void Page_Load(object sender, EventArgs e)
        {
            string act = Request.QueryString["act"];

            if (!String.IsNullOrEmpty(act))
            {
                bool successful = false;
                string errorInfo = null;

                switch (act)
                {
                    case "loadShops":
                        // A missing province becomes empty, which gives the pattern '%%' and
                        // matches every enabled shop. Single quotes are doubled because the value
                        // sits inside a quoted SQL literal.
                        string provinceName = (Request["province"] ?? String.Empty).Replace("'", "''");
                        System.Data.DataTable dataTable = PRINENOR.BizComponents.SystemBasic.DataInterface.Shop.GetDataList("Status='" + (int)DictDataStatus.Enabled + "' AND Province_Name LIKE '%" + provinceName + "%'", "Shop_Code ASC");
                        this.rpMain.DataSource = dataTable;
                        this.rpMain.DataBind();
                        if (dataTable == null || dataTable.Rows.Count == 0)
                        {
                            Response.Write("<div class='noData'>该地区暂无连锁机构！</div>");
                        }
                        else
                        {
                            Response.Write(new PRINENOR.Utils.Control().RenderControl(rpMain));
                        }
                        // Ending here stops the page from rendering its normal markup after the
                        // fragment, so the reply holds only the list or the no-data message.
                        Response.End();
                        break;
                }

                if (successful == true)
                {
                    this.ResponseOk();
                }
                else
                {
                    // Reached for any act other than loadShops, so the error message names the
                    // unrecognised value, such as act=foo.
                    if (String.IsNullOrEmpty(errorInfo))
                    {
                        errorInfo = "未知的参数值：act=" + act;
                    }
                    this.ResponseError(errorInfo);
                }

                return;
            }

            if (!this.Page.IsPostBack)
            {
                System.Data.DataTable dataTable = PRINENOR.BizComponents.SystemBasic.DataInterface.Shop.GetDataList("Status='" + (int)DictDataStatus.Enabled + "'", "Shop_Code ASC");
                //取第一家门店地址
                if (dataTable != null && dataTable.Rows.Count > 0)
                {
                    // The city, district and street are joined with no separators. They come from
                    // the lowest Shop_Code because of the sort order.
                    this.firstShopAddress = dataTable.Rows[0]["City_Name"].ToString() + dataTable.Rows[0]["District_Name"].ToString() + dataTable.Rows[0]["Shop_Address"].ToString();
                    this.firstShopProvince = dataTable.Rows[0]["Province_Name"].ToString();
                }
                //门店数量
                this.shopCount = dataTable.Rows.Count;
                if (this.shopCount == 1)//只有1家门店时直接转向门店详情页
                {
                    Response.Redirect("shop_view.aspx?shopcode=" + Server.UrlEncode(dataTable.Rows[0]["Shop_Code"].ToString()), true);
                }
            }
        }
    }
}
