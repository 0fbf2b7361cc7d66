/*
 * Shows the details of one charge record, and the page also answers data requests for the same
 * record. On a first GET that carries a bizNo, a startup script puts the number into hfBizNo and
 * calls loadBizTransactionInfo. A request with act=getInfo skips normal rendering. It loads the
 * posted bizNo through ChargeMaster.GetEntity, and ConvertToJson writes back the header fields,
 * payments and items as one JSON object, or an "error|" text if the lookup fails. The fields
 * charge and chargeInfo only live for a single request.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using PRINENOR.Modules.Membershop.WebBase;
using PRINENOR.Modules.Membershop.Core.Business.Consume;
using PRINENOR.Utils;
using PRINENOR.Modules.Membershop.Core.Models.Consume;

namespace PRINENOR.Modules.Membershop.consume
{
    public partial class charge_view : BasePage_Edit
    {
        /// <summary>
        /// Used only by the getInfo branch.
        /// </summary>
        ChargeMaster charge = new ChargeMaster();

        /// <summary>
        /// Set only when act is getInfo; stays null on a normal page render.
        /// </summary>
        ChargeMasterInfo chargeInfo;

        protected void Page_Load(object sender, EventArgs e)
        {
            // Any non-empty act makes this request data-only and ends it before the page is
            // rendered.
            string act = Request.QueryString["act"];
            if (!string.IsNullOrEmpty(act))
            {
                switch (act)
                {
                    case "getInfo":
                        // The number comes from the posted form, not the query string, and is
                        // filtered before it reaches the lookup.
                        string bizNo = SecurityHelper.FiltrateSqlInjectionCharacters( Request.Form["bizNo"]);
                        chargeInfo = charge.GetEntity(bizNo, true, true);
                        // A null result and an entity with Charge_ID 0 both count as not found;
                        // the "error|" prefix marks failure text, which plain JSON output never
                        // starts with.
                        if (chargeInfo == null || chargeInfo.Charge_ID == 0)
                        {
                            Response.Write("error|交易不存在！");
                        }
                        else
                        {
                            // ConvertToJson returns an empty string when BizNo is empty, so such a
                            // record gives an empty response body.
                            string msg = ConvertToJson(chargeInfo);
                            Response.Write(msg);
                        }
                        break;
                }
                // Also runs for unknown act values, which get an empty response.
                Response.End();
            }

            if (!Page.IsPostBack)
            {
                string bizNo = Request.QueryString["bizNo"];
                if (!string.IsNullOrEmpty(bizNo))
                {
                    // JavaScriptStringEncode escapes quotes and backslashes so the query value
                    // stays inside the JavaScript string literal.
                    string jsStr = "$(\"#hfBizNo\").val(\"" + HttpUtility.JavaScriptStringEncode(bizNo) + "\");loadBizTransactionInfo();";
                    // A new Guid key per call means this registration never replaces another
                    // startup script of the same type.
                    this.Page.ClientScript.RegisterStartupScript(GetType(), Guid.NewGuid().ToString(), jsStr, true);
                }
            }
        }

        /// <summary>
        /// Builds the JSON by hand in three parts, joined at the end: a flat list of header pairs,
        /// a Payments array and an Items array.
        /// </summary>
        private string ConvertToJson(ChargeMasterInfo chargeInfo)
        {
            if (string.IsNullOrEmpty(chargeInfo.BizNo))
            {
                return "";
            }

            // Every value is stored as a string, so numbers are also written as JSON strings;
            // amounts use F2, so 12.5 becomes "12.50".
            Dictionary<string, string> dict = new Dictionary<string, string>();
            dict.Add("Charge_ID", chargeInfo.Charge_ID.ToString());
            dict.Add("Merchant_Code", chargeInfo.Merchant_Code);
            dict.Add("Merchant_Name", chargeInfo.Merchant_Name);
            dict.Add("BizNo", chargeInfo.BizNo);
            dict.Add("Charge_Biz_Type", chargeInfo.Charge_Biz_Type);
            dict.Add("CardNo", chargeInfo.CardNo);
            dict.Add("Name", chargeInfo.Name);
            dict.Add("MobileNo", chargeInfo.MobileNo);
            dict.Add("MemberID", chargeInfo.MemberID);
            dict.Add("Costs", chargeInfo.Costs.ToString("F2"));
            dict.Add("Charges", chargeInfo.Charges.ToString("F2"));
            dict.Add("Discounts", chargeInfo.Discounts.ToString("F2"));
            dict.Add("Cost_Points", chargeInfo.Cost_Points.ToString());
            dict.Add("Donate_Points", chargeInfo.Donate_Points.ToString());
            dict.Add("Operator_Name", chargeInfo.Operator_Name);
            dict.Add("Operator_Code", chargeInfo.Operator_Code);
            // Minutes precision with no seconds, for example "2015-03-07 14:05".
            dict.Add("Operate_Date", chargeInfo.Operate_Date.ToString("yyyy-MM-dd HH:mm"));
            dict.Add("PayType_Desc", chargeInfo.PayType_Desc);
            dict.Add("Customer_Type", chargeInfo.Customer_Type);
            dict.Add("PointCard_ID", chargeInfo.PointCard_ID);
            dict.Add("PointCard_Name", chargeInfo.PointCard_Name);
            dict.Add("PointCard_ConsumeQuantity", chargeInfo.PointCard_ConsumeQuantity.ToString());
            dict.Add("Remark", chargeInfo.Remark);
            dict.Add("Payonline_OrderNo", chargeInfo.Payonline_OrderNo);

            List<string> arrKV = new List<string>();
            foreach (string key in dict.Keys)
            {
                string value = "";
                if (!dict.TryGetValue(key, out value))
                {
                    throw new Exception("没有找到" + key + "的值！");
                }
                else
                {
                    string keyStr = "\"" + key + "\"";
                    // Each header value is escaped and wrapped in quotes, for example "Name":"Li
                    // \"A\"".
                    string valueStr = "\"" + HttpUtility.JavaScriptStringEncode(value) + "\"";
                    arrKV.Add(keyStr + ":" + valueStr);
                }
            }
            // Holds the comma-joined pairs without braces; the braces are added in the final
            // return.
            string body = string.Join(",", arrKV.ToArray());

            //收银支付方式
            List<ChargePaymentInfo> payments = chargeInfo.Payments;
            List<string> payArr = new List<string>();
            foreach (ChargePaymentInfo payInfo in payments)
            {
                // PayType_Code is written as a bare number, while name and amount are quoted, for
                // example {"PayType_Code":1,"PayType_Name":"Cash", "PayAmount":"20.00"}.
                payArr.Add("{\"PayType_Code\":" + payInfo.PayType_Code + ",\"PayType_Name\":\"" + payInfo.PayType_Name + "\", \"PayAmount\":\"" + payInfo.PayAmount.ToString("F2") + "\"}");
            }

            // An empty payment list gives "Payments" : [].
            string payBody = "\"Payments\" : ["+string.Join(",", payArr.ToArray())+"]";

            //商品
            List<ChargeItemInfo> itemArr = chargeInfo.ChargeItems;
            List<string> tempArr = new List<string>();
            foreach(ChargeItemInfo item in itemArr)
            {
                // The device IDs of each item are gathered so they can be sent as one comma-joined
                // string.
                List<string> deviceIDs = new List<string>();
                foreach (ChargeItemDeviceIDInfo dev in item.DeviceIDs)
                {
                    deviceIDs.Add(dev.DeviceID);
                }
                // With no devices the count stays 0 and the string stays empty.
                int deviceCount = 0;
                string strDeviceIDs = "";
                if (deviceIDs.Count>0)
                {
                    strDeviceIDs = string.Join(",", deviceIDs.ToArray());
                    deviceCount = deviceIDs.Count;
                }
                // Item_Type is written unquoted, and Charges uses plain ToString instead of F2, so
                // its decimal places follow the stored value.
                tempArr.Add("{\"ItemID\":\"" + item.RID + "\",\"Item_Type\":" + item.Item_Type + ",\"Item_Code\":\"" + item.Item_Code + "\",\"Item_Name\":\"" + HttpUtility.JavaScriptStringEncode(item.Item_Name) + "\""
                    + ",\"Unit\":\"" + HttpUtility.JavaScriptStringEncode(item.Unit) + "\""
                    + ",\"Item_SpecCode\":\"" + item.Item_SpecCode + "\",\"Item_Spec\":\"" + HttpUtility.JavaScriptStringEncode(item.Item_Spec) + "\""
                    + ",\"Price\":\"" + item.Price.ToString("F2") + "\", \"Quantity\":\"" + item.Quantity.ToString("F2") + "\""
                    + ",\"Costs\":\"" + item.Costs.ToString("F2") + "\""
                    + ",\"Charges\":\"" + item.Charges.ToString() + "\""
                    + ",\"Discounts\":\"" + item.Discounts.ToString("F2") + "\""
                    + ", \"Salesman_Code\":\"" + item.Waiter_Code + "\",\"Salesman_Name\":\"" + item.Waiter_Name + "\"" 
                    + ", \"DeviceIDCount\":\"" + deviceCount + "\" "
                    + ", \"DeviceIDs\":\"" + HttpUtility.JavaScriptStringEncode(strDeviceIDs) + "\"" 
                    + "}");
            }

            string itemBody = "\"Items\" : ["+string.Join(",", tempArr.ToArray()) +"]";

            // The result has the form {header pairs, "Payments" : [...], "Items" : [...]}.
            return "{" + body + "," + payBody + ", "+itemBody + "}";
        }
    }
}
