/*
 * Returns one charge record and its payment lines as a hand-built JSON object, looked up by the
 * bizNo query value. Page_Load calls LoadData and writes the result: any exception becomes the
 * single word error, and an unknown bizNo gives an empty body. LoadData first builds the top-level
 * fields as quoted strings. It then fetches the payments by the record's Charge_ID and appends
 * them as a Payments array.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using PRINENOR.Modules.Membershop.Core;
using PRINENOR.Utils;
using PRINENOR.Modules.Membershop.Core.Business.Consume;
using PRINENOR.Modules.Membershop.Core.Models.Consume;

namespace PRINENOR.Modules.Membershop.datasrc
{
    public partial class get_consumechargeinfo_json : Page
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            // Trim removes surrounding whitespace so a padded number from the client still
            // matches.
            string bizNo = Request.QueryString["bizNo"].Trim();
            string jsonString = string.Empty;
            try
            {
                jsonString = LoadData(bizNo);
            }
            catch (Exception ex)
            {
                // Response.End stops the request here, so the empty jsonString below is never
                // written after an error.
                Response.Write("error");
                Response.End();
            }
            Response.Write(jsonString);
            Response.End();
        }

        private string LoadData(string bizNo)
        {
            ChargeMaster charge = new ChargeMaster();
            var entity = charge.GetEntityByBizNo(bizNo);
            
            // An empty BizNo on the returned entity means no match, and the reply is an empty
            // body.
            if (string.IsNullOrEmpty(entity.BizNo))
            {
                return "";
            }

            Dictionary<string, string> dic = new Dictionary<string, string>();
            dic.Add("Charge_ID", entity.Charge_ID.ToString());
            dic.Add("BizNo", entity.BizNo);
            dic.Add("Charge_Biz_Type", entity.Charge_Biz_Type);
            // Charges is written with two decimals, e.g. 8 becomes "8.00".
            dic.Add("Charges", entity.Charges.ToString("F2"));
            dic.Add("Operator_Name", entity.Operator_Name);
            dic.Add("Operator_Code", entity.Operator_Code);
            dic.Add("Operate_Date", entity.Operate_Date.ToString("yyyy-MM-dd HH:mm"));
            dic.Add("PayType_Desc", entity.PayType_Desc);
            dic.Add("Payonline_OrderNo", entity.Payonline_OrderNo);

            List<string> docElePairs = new List<string>();
            foreach (string key in dic.Keys)
            {
                string val = "";
                if (!dic.TryGetValue(key, out val))
                {
                    throw new Exception("没有找到" + key + "的值！");
                }
                string key_ = "\"" + key + "\"";
                string val_ = "\"" + val + "\"";
                docElePairs.Add(key_ + ":" + val_);
            }

            string fieldsJson = string.Join(",", docElePairs.ToArray());

            // Payments are keyed by Charge_ID, so the record must be found before this lookup.
            var payments = charge.GetChargePayments(entity.Charge_ID);


            List<string> payPairs = new List<string>();
            foreach (ChargePaymentInfo pay in payments)
            {
                // PayType_Code is written unquoted as a number, while the name and the amount are
                // quoted strings.
                payPairs.Add("{\"PayType_Code\":" + pay.PayType_Code + ",\"PayType_Name\":\"" + pay.PayType_Name + "\", \"PayAmount\":\"" + pay.PayAmount.ToString("F2") + "\"}");
            }
            // A charge with no payments gives "Payments" : [], which is still a valid array.
            string paymentsJson = "\"Payments\" : [" + string.Join(",", payPairs.ToArray()) + "]";

            // The result has the shape {"Charge_ID":"5",...,"Payments" :
            // [{"PayType_Code":2,"PayType_Name":"...", "PayAmount":"8.00"}]}.
            return "{" + fieldsJson + "," + paymentsJson + "}";
        }
    }
}
