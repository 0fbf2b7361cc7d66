/*
 * An admin page whose load handler is empty, so everything it does comes from BasePage_Admin and
 * its markup.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;

using System.Web.Configuration;
using System.Security.Cryptography;

using PRINENOR.BizComponents.Member.Entities;
using PRINENOR.BizComponents.Member.Entities.Models;
using PRINENOR.BizComponents.Member.API;

using PRINENOR.FX.Log;
using PRINENOR.Utils;

using PRINENOR.Modules.Membershop.Core.Business.Basic;

using PRINENOR.Modules.MembershopMobile.WebBase;

namespace PRINENOR.Modules.MembershopMobile.templates
{
    public partial class grid : BasePage_Admin
    {
        public MemberBasicInfo memberInfo;

        private string memberID;

        protected void Page_Load(object sender, EventArgs e)
        {

        }


    }
}
