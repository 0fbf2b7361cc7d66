/*
 * Shows in a repeater the failed rows of a member import. The table comes from the session entry
 * that the import page fills when some rows fail; when there is no such entry, the repeater stays
 * unbound.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using PRINENOR.BizComponents.Member.ClassLibrary;

namespace PRINENOR.BizComponents.Member
{
	/// <summary>
	/// 会员导入失败明细
	/// </summary>
	public class member_importerrors : BasePage
	{
		protected System.Web.UI.HtmlControls.HtmlForm Form1;
		protected System.Web.UI.WebControls.Repeater myRepeater;

		private void Page_Load(object sender, System.EventArgs e)
		{
			if (!this.Page.IsPostBack)
			{
				if (Session["MEMBER_IMPORTERRORS"] != null)
				{
					DataTable dt = (DataTable)Session["MEMBER_IMPORTERRORS"];
							
					myRepeater.DataSource = dt;
					myRepeater.DataBind();
				}
			}
		}
	}
}
