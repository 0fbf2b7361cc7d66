/*
 * Returns one merchant, looked up by the merchantCode query value, as JSON produced by
 * JSONHelper.ToJson. An unknown code gives an empty body, and any exception gives the word error.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using PRINENOR.Modules.Membershop.Core;
using PRINENOR.Utils;
using PRINENOR.BizComponents.SystemBasic.Entities.Models;

namespace PRINENOR.Modules.Membershop.datasrc
{
    public partial class get_merchantinfo_json : Page
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            string merchantCode = Request.QueryString["merchantCode"].Trim();
            string jsonString = string.Empty;
            try
            {
                jsonString = LoadData(merchantCode);
            }
            catch (Exception ex)
            {
                Response.Write("error");
                // Response.End stops the request here, so only error is written.
                Response.End();
            }
            Response.Write(jsonString);
            Response.End();
        }

        private string LoadData(string merchantCode)
        {
            var entity = PRINENOR.BizComponents.SystemBasic.DataInterface.Merchant.GetEntity(merchantCode);
            // A null result and an entity with an empty Merchant_Code both count as not found.
            if (entity == null || string.IsNullOrEmpty(entity.Merchant_Code))
            {
                return "";
            }

            return PRINENOR.Utils.JSONHelper.ToJson(entity);
        }
    }
}
