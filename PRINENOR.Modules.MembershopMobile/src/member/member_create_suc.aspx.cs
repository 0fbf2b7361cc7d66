/*
 * A page with no behaviour of its own: Page_Load is empty, so the request produces only the page
 * markup and whatever BasePage_Admin adds.
 */
using System;
using PRINENOR.FX.Core;
using PRINENOR.Utils;
using PRINENOR.Controls;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using PRINENOR.BizComponents.CommonEntities;
using PRINENOR.BizComponents.CommonEntities.Enums;
using PRINENOR.Modules.Shop.Core;
using PRINENOR.BizComponents.SystemBasic.Entities.Models;
using PRINENOR.Modules.MembershopMobile.WebBase;

namespace PRINENOR.Modules.MembershopMobile.member
{
	public class member_create_suc : BasePage_Admin
	{
		protected HtmlForm Form1;

		
		protected void Page_Load(object sender, System.EventArgs e)
		{

		}//end Page_Load
		

		
	}
}
