/*
 * Entry point for keyword searches. It records the term through HotKeywords, ignoring any failure
 * there, then redirects to product_search.aspx with the filtered keywords.
 */
using System;
using System.Linq;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using PRINENOR.Modules.Shop.Core.Models.Commodity;
using PRINENOR.Modules.Shop.Core.Business.Commodity;
using PRINENOR.Modules.Shop.Core.Business.Operation;
using PRINENOR.Utils;

namespace PRINENOR.Modules.Shop.Templates.standard
{
    public class product_searchtrans : PRINENOR.Modules.Shop.Templates.standard.ClassLibrary.BasePage
    {
        #region page event
        protected void Page_Load(object sender, EventArgs e)
        {
            string keywords = SecurityHelper.FiltrateSqlInjectionCharacters(Request.QueryString["keywords"]);

            //记录热点搜索词
            try
            {
                Core.Business.Operation.HotKeywords hotKeywords = new Core.Business.Operation.HotKeywords();
                hotKeywords.Take(keywords,"1");
            }
            catch { }

            // Server.UrlEncode keeps spaces and '&' from breaking the query, so 'red tea' becomes
            // 'red+tea'; true ends the response.
            Response.Redirect("product_search.aspx?keywords=" + Server.UrlEncode(keywords), true);
        }
        #endregion
    }
}
