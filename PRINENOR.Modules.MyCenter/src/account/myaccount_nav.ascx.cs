/*
 * User control that only holds a sort-order string, descending by RID unless a host page sets
 * OrderBy; its load handler does no work.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;

namespace PRINENOR.Modules.MyCenter.account
{
    public class myaccount_nav : System.Web.UI.UserControl
    {
        private string _OrderBy = "RID DESC";
        public string OrderBy
        {
            get { return _OrderBy; }
            set { _OrderBy = value; }
        }

        protected void Page_Load(object sender, EventArgs e)
        {
        }
    }
}
