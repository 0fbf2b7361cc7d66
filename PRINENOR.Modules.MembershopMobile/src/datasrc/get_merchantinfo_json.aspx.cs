/*
 * Returns one merchant as JSON text, looked up by the merchantCode query value. It writes an empty
 * body when no such merchant exists and the word "error" when the lookup throws.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using PRINENOR.Utils;
using PRINENOR.BizComponents.SystemBasic.DataInterface;
using PRINENOR.BizComponents.SystemBasic.Entities.Models;

namespace PRINENOR.Modules.MembershopMobile.datasrc
{
    public partial class get_merchantinfo_json : Page
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            string merchantCode = Request.QueryString["merchantCode"].Trim();

            string jsonStr = string.Empty;
            try
            {
                jsonStr = LoadData(merchantCode);
            }
            catch (Exception)
            {
                // Response.End stops the request here, so the write of jsonStr below only runs
                // after a successful lookup.
                Response.Write("error");
                Response.End();
            }

            Response.Write(jsonStr);
            Response.End();
        }

        private string LoadData(string merchantCode)
        {             
            var info = Merchant.GetEntity(merchantCode);

            // A null entity and an empty Merchant_Code are both treated as not found and give an
            // empty response.
            if (info == null || string.IsNullOrEmpty(info.Merchant_Code))
            {
                return "";
            }
         
            string json = JSONHelper.ToJson(info);
            return json;  
        }
    }
}
