/*
 * Returns one wallet charge record, found by the bizNo query value and serialized with
 * JSONHelper.ToJson. Page_Load writes that JSON, an empty body when the record has no BizNo, or
 * the word error when LoadData throws.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using PRINENOR.Modules.Membershop.Core;
using PRINENOR.Utils;
using PRINENOR.Modules.Membershop.Core.Business.Charge;
using PRINENOR.Modules.Membershop.Core.Models.Charge;

namespace PRINENOR.Modules.Membershop.datasrc
{
    public partial class get_walletchargeinfo_json : Page
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            string key = Request.QueryString["bizNo"].Trim();
            string jsonString = string.Empty;
            try
            {
                jsonString = LoadData(key);
            }
            catch (Exception ex)
            {
                Response.Write("error");
                // Response.End stops the request here, so the empty jsonString is not written
                // after error.
                Response.End();
            }
            Response.Write(jsonString);
            Response.End();
        }

        private string LoadData(string key)
        {
            WalletCharge charge = new WalletCharge();
            var entity = charge.GetEntityByBizNo(key);
            // An empty BizNo on the returned entity marks a missing record.
            if (string.IsNullOrEmpty(entity.BizNo))
            {
                return "";
            }
            return PRINENOR.Utils.JSONHelper.ToJson(entity);
        }
    }
}
