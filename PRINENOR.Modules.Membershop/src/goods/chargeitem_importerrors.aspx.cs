/*
 * Shows the rows that failed during charge-item import: on first load it binds the DataTable that
 * the import page stored in session under GOODS_DICT_IMPORTERRORS, with its 项目名称 and 导入失败原因
 * columns, to the repeater. When nothing is stored the repeater stays unbound and shows nothing.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using PRINENOR.Modules.Membershop.WebBase;

namespace PRINENOR.Modules.Membershop.goods
{
    /// <summary>
    /// 项目导入错误信息查看页
    /// </summary>
    public partial class chargeitem_importerrors : BasePage
    {
        private void Page_Load(object sender, System.EventArgs e)
        {
            if (!Page.IsPostBack)
            {
                if (Session["GOODS_DICT_IMPORTERRORS"] != null)
                {
                    DataTable dt = (DataTable)Session["GOODS_DICT_IMPORTERRORS"];

                    //进行数据绑定
                    this.rpMain.DataSource = dt;
                    this.rpMain.DataBind();
                }
            }
        }
    }
}
