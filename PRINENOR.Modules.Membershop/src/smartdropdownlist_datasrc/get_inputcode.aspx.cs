/*
 * Converts the keywords query text with CodeChangeHelper.GetPinYinCodeUpper and writes the result
 * as the entire plain response. If the conversion throws, the response is just "error".
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using PRINENOR.BizComponents.Member.Entities;
using PRINENOR.Modules.Membershop.WebBase;
using PRINENOR.Utils;
using PRINENOR.Modules.Membershop.Core.Business.Basic;
using PRINENOR.BizComponents.SystemBasic.Entities;

namespace PRINENOR.Modules.Membershop.smartdropdownlist_datasrc
{
    public partial class get_inputcode : BasePage
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            string keywords = Request.QueryString["keywords"].Trim();

            string result = string.Empty;

            // The text is filtered before conversion, so the code is derived from the filtered
            // string.
            keywords = SecurityHelper.FiltrateSqlInjectionCharacters(keywords);

            try
            {
                result = LoadData(keywords);
            }
            catch (System.Exception)
            {
                // The request ends here after an error, so an empty result is never written after
                // "error".
                Response.Write("error");
                Response.End();
            }

            Response.Write(result);
            Response.End();
        }

        private string LoadData(string keywords)
        {
            // Returns the converted string unchanged. No count or pipe framing is added, unlike
            // the list pages.
            return CodeChangeHelper.GetPinYinCodeUpper(keywords);
        }
    }
}
