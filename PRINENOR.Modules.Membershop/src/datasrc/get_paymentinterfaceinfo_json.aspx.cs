/*
 * Returns one payment interface's name and three page URLs as a flat JSON object for the
 * interfaceID query value. LoadData takes the first matching row and builds the JSON by hand. No
 * match gives an empty body, and an exception writes "error" and ends the request before the
 * normal write.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using PRINENOR.Modules.Membershop.Core.Business.Basic;
using PRINENOR.Modules.Membershop.Core.Models.Basic;
using System.Data;
using PRINENOR.Utils;

namespace PRINENOR.Modules.Membershop.datasrc
{
    public partial class get_paymentinterfaceinfo_json : Page
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            string interfaceID = Request.QueryString["interfaceID"].Trim();
            string jsonStr = string.Empty;
            try
            {
                jsonStr = LoadData(interfaceID);

            }
            catch (Exception)
            {
                Response.Write("error");
                Response.End();
            }
            Response.Write(jsonStr);
            Response.End();
        }

        /// <summary>
        /// 加载数据
        /// </summary>
        /// <param name="interfaceID"></param>
        /// <returns></returns>
        private string LoadData(string interfaceID)
        {
            PaymentInterface bll = new PaymentInterface();
            // Single quotes in the ID are doubled before it goes into the condition. If several
            // rows share the ID, only the one with the lowest RID is used.
            DataTable dt = bll.GetDataList("Interface_ID='"+interfaceID.Replace("'", "''")+"'","RID ASC");
            if (dt != null && dt.Rows.Count > 0)
            {
                DataRow dr = dt.Rows[0];
                string interface_Name = dr["Interface_Name"].ToString();
                string interface_ConfigPage_URL = dr["Interface_ConfigPage_URL"].ToString();
                string interface_OrderPay_URL = dr["Interface_OrderPay_URL"].ToString();
                string interface_Refund_URL = dr["Interface_Refund_URL"].ToString();

                Dictionary<string, string> valueContainer = new Dictionary<string, string>();
                // Interface_ID echoes the requested value rather than the stored one.
                valueContainer.Add("Interface_ID", interfaceID);
                valueContainer.Add("Interface_Name", interface_Name);
                valueContainer.Add("Interface_ConfigPage_URL", interface_ConfigPage_URL);
                valueContainer.Add("Interface_OrderPay_URL", interface_OrderPay_URL);
                valueContainer.Add("Interface_Refund_URL", interface_Refund_URL);

                List<String> pairs = new List<string>();
                foreach (string key in valueContainer.Keys)
                {
                    string value = "";
                    if (!valueContainer.TryGetValue(key, out value))
                    {
                        throw new Exception("没有找到" + key + "的值！");
                    }
                    string pairKey = "\"" + key + "\"";
                    // Each value is wrapped in quotes, so all five fields arrive as JSON strings
                    // in insertion order, as in {"Interface_ID":"3","Interface_Name":"..."}.
                    string pairValue = "\"" + value + "\"";
                    pairs.Add(pairKey + ":" + pairValue);
                }
                return "{" + string.Join(",", pairs.ToArray()) + "}";
            }
            return "";
        }
    }
}
