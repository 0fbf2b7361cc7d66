/*
 * Returns one voucher instance as a flat JSON object whose values are all strings, given voucherno
 * and an optional memberid. The result is "" when the voucher is not found, belongs to another
 * member or has no Customer_Type, and "error" when anything throws. LoadData fetches the instance
 * and its dictionary entry through Voucher, collects formatted fields into a dictionary, then
 * joins them as "key":"value" pairs.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using PRINENOR.Modules.ObneVel.WebBase;
using PRINENOR.Modules.ObneVel.Core.Business.Consume;
using PRINENOR.Modules.ObneVel.Core.Model.Consume;
using PRINENOR.FX.WebBase;
using PRINENOR.Modules.ObneVel.Core.Enums;

using PRINENOR.Modules.ObneVel.Core.Model.Voucher;

namespace PRINENOR.Modules.ObneVel.datasrc
{
    public class get_membervoucherinfo_json : System.Web.UI.Page
    {
        protected HtmlForm form1;

        protected void Page_Load(object sender, EventArgs e)
        {
            // Both parameters must be present, or Trim throws outside the try. An empty memberid
            // skips the ownership check.
            string memberID = Request.QueryString["memberid"].Trim();
            string voucherNo = Request.QueryString["voucherno"].Trim();
            string resultStr = string.Empty;
            try
            {
                // Any exception, such as a missing VoucherDictInfo, becomes the literal "error"
                // response.
                resultStr = LoadData(memberID, voucherNo);
            }
            catch (Exception)
            {
                Response.Write("error");
                Response.End();
            }

            Response.Write(resultStr);
            Response.End();
        }


        private string LoadData(string memberID, string voucherNo)
        {
            PRINENOR.Modules.ObneVel.Core.Business.Voucher.Voucher voucher = new PRINENOR.Modules.ObneVel.Core.Business.Voucher.Voucher();
            PRINENOR.Modules.ObneVel.Core.Model.Voucher.VoucherInstanceInfo voucherInstanceInfo = null;

            voucherInstanceInfo = voucher.GetVoucherInstanceEntity(voucherNo);

            // An instance with an empty VoucherNo is treated as not found.
            if (string.IsNullOrEmpty(voucherInstanceInfo.VoucherNo))
            {
                return "";
            }

            // Example: memberid M1 asking for a voucher held by M2 gets "".
            if (!string.IsNullOrEmpty(memberID) && voucherInstanceInfo.MemberID != memberID)
            {
                return "";
            }

            // Instances without a Customer_Type are not returned.
            if (string.IsNullOrEmpty(voucherInstanceInfo.Customer_Type))
            {
                return "";
            }

            
            // Add throws on a repeated key, so each field name here must stay unique.
            Dictionary<string, string> values = new Dictionary<string, string>();
            values.Add("VoucherNo", voucherInstanceInfo.VoucherNo);
            values.Add("Voucher_Code", voucherInstanceInfo.Voucher_Code);
            values.Add("Voucher_Name", voucherInstanceInfo.VoucherDictInfo.Voucher_Name);
            // Money values use two decimals, e.g. 5 becomes "5.00".
            values.Add("Face_Value", voucherInstanceInfo.VoucherDictInfo.Face_Value.ToString("F2"));
            values.Add("Limit_MaxUseTimes_PerDay", voucherInstanceInfo.VoucherDictInfo.Limit_MaxUseTimes_PerDay.ToString());
            values.Add("Limit_MinConsumeAmount_PerBill", voucherInstanceInfo.VoucherDictInfo.Limit_MinConsumeAmount_PerBill.ToString("F2"));
            // Dates use 24-hour yyyy-MM-dd HH:mm in the invariant culture, independent of the
            // server culture.
            values.Add("Voucher_TakeEffect_Date", voucherInstanceInfo.Voucher_TakeEffect_Date.ToString("yyyy-MM-dd HH:mm", System.Globalization.CultureInfo.InvariantCulture));
            values.Add("Voucher_Expire_Date", voucherInstanceInfo.Voucher_Expire_Date.ToString("yyyy-MM-dd HH:mm", System.Globalization.CultureInfo.InvariantCulture));

            values.Add("BelongTo_Shop_Code", voucherInstanceInfo.BelongTo_Shop_Code);
            values.Add("BelongTo_Shop_Name", voucherInstanceInfo.BelongTo_Shop_Name);


            values.Add("Using_Flag", voucherInstanceInfo.Using_Flag);
            values.Add("Customer_Type", voucherInstanceInfo.Customer_Type);
            values.Add("Used_Date", voucherInstanceInfo.Used_Date.ToString("yyyy-MM-dd HH:mm", System.Globalization.CultureInfo.InvariantCulture));
            values.Add("MemberID", voucherInstanceInfo.MemberID);
            values.Add("Used_Shop_Code", voucherInstanceInfo.Used_Shop_Code);
            values.Add("Used_Shop_Name", voucherInstanceInfo.Used_Shop_Name);
            
            List<string> list = new List<string>();
            foreach (string key in values.Keys)
            {
                string value = "";
                // The keys come from this same dictionary, so TryGetValue finds every one of them.
                if (!values.TryGetValue(key, out value))
                {
                    throw new Exception("没有找到" + key + "的值！");
                }

                string keyForJson = "\"" + key + "\"";
                // Values are quoted as they are, so the output is valid JSON only while no value
                // contains a double quote, backslash or control character.
                string valueForJson = "\"" + value + "\"";

                list.Add(keyForJson + ":" + valueForJson);
            }
            var jsonContent = (from c in list select c).ToArray();

            // The output looks like {"VoucherNo":"…","Voucher_Code":"…",…}, with fields in the
            // dictionary's enumeration order.
            return "{" + string.Join(",", jsonContent) + "}";
        }
    }
}
