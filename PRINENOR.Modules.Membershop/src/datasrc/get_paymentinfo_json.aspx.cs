/*
 * Returns one payment type as JSON for the paytypeCode query value. An unknown code gives an empty
 * body, and an exception during the lookup gives "error".
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using PRINENOR.Modules.Membershop.Core.Business.Basic;
using PRINENOR.Modules.Membershop.Core.Models.Basic;
using PRINENOR.Utils;

namespace PRINENOR.Modules.Membershop.datasrc
{
    public partial class get_paymentinfo_json : Page
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            string paytypeCode = Request.QueryString["paytypeCode"].Trim();
            string jsonStr = string.Empty;
            try
            {
                jsonStr = LoadData(paytypeCode);

            }
            catch (Exception)
            {
                // Response.End stops the request here, so the later write never follows "error".
                Response.Write("error");
                Response.End();
            }
            Response.Write(jsonStr);
            Response.End();
        }

        private string LoadData(string payType_Code)
        {
            Payment bll = new Payment();
            PaymentInfo model = bll.GetEntity(payType_Code);

            // An entity with an empty PayType_Code is treated as not found and produces an empty
            // response.
            if(string.IsNullOrEmpty(model.PayType_Code))
            {
                return "";
            }
            return JSONHelper.ToJson(model);
        }
    }
}
