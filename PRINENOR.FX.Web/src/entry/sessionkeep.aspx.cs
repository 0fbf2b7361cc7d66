/*
 * Page with an empty Page_Load that derives from Page directly rather than BasePage, so a request
 * runs only the standard page pipeline.
 */
using System;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using PRINENOR.FX.WebBase;

using Dalrora.UPMS.API;

namespace PRINENOR.FX.Web.entry
{
	/// <summary>
	/// sessionkeep 的摘要说明。
	/// </summary>
	public partial class sessionkeep : System.Web.UI.Page
	{
	
		protected void Page_Load(object sender, System.EventArgs e)
		{
		}
	}
}
