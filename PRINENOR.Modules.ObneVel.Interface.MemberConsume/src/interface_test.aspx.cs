/*
 * Checks the interfacekey query-string value with InterfaceUtils.InterfacePasswordCheck and
 * replies in plain text: "ok" when the check passes, the check's own message when it fails, or the
 * exception text if the check throws.
 */
using System; 
using System.Web; 
using System.Web.Security; 
using System.Web.UI; 
using System.Web.UI.WebControls; 
using System.Web.UI.WebControls.WebParts; 
using System.Web.UI.HtmlControls; 
using PRINENOR.Modules.ObneVel.Interface.MemberConsume.ClassLibrary;

namespace PRINENOR.Modules.ObneVel.Interface.MemberConsume
{
    /// <summary>
    /// JS接口应用测试
    /// </summary>
    public partial class interface_test : PRINENOR.FX.WebBase.BasePage
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            // Lets browser scripts from any origin read this reply, so the check can be called
            // from other sites' pages.
            Response.AddHeader("Access-Control-Allow-Origin", "*");

            #region 接口密码验证

            //接口密码
            string interfacekey = Request.QueryString["interfacekey"];
            string message = null;
            bool ok = false;
            try
            {
                ok = InterfaceUtils.InterfacePasswordCheck(interfacekey, out message);
            }
            catch (Exception ex)
            {
                Response.Write(ex.Message);
                // Ends the request here, so a thrown check never reaches the ok branch below.
                Response.End();
            }
            #endregion
            if (ok)
            {
                Response.Write("ok");
                Response.End();
            }
            else
            {
                Response.Write(message);
                Response.End();
            }
        }
    }
}
