// 文件功能描述：获取电子兑换券详情，返回JSON格式的字符串
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Collections.Generic;
using PRINENOR.Modules.Membershop.Core.Business.Voucher;
using PRINENOR.Modules.Membershop.Core.Models.Voucher;
using PRINENOR.FX.Core;
using PRINENOR.FX.WebBase;
using PRINENOR.BizComponents.CommonEntities.Enums;
using PRINENOR.Utils;
using System.Data.SqlClient;
namespace PRINENOR.Modules.Membershop.datasrc
{
    /// <summary>
    /// Writes one voucher's details as a flat JSON object. It writes an empty string when no
    /// voucher matches the number, or 'error' when loading fails.
    /// </summary>
    public class get_voucherinfo_json : System.Web.UI.Page
    {
        protected System.Web.UI.HtmlControls.HtmlForm form1;

        protected void Page_Load(object sender, EventArgs e)
        {
            // voucherno is the only parameter; the details come back whenever a voucher with that
            // number exists.
            string voucherno = Request.QueryString["voucherno"].Trim();

            string result = string.Empty;
            //限定返回一个对象
            try
            {
                result = LoadData(voucherno);

            }
            catch (Exception)
            {
                // Response.End ends the request after 'error', so the write below is not reached
                // in that case.
                Response.Write("error");
                Response.End();
            }   

            Response.Write(result);
            Response.End();

        }

        private string LoadData(string voucherNo)
        {
            Voucher bll = new Voucher();

            VoucherInstanceInfo entity = null;

            //限定返回一个对象
            entity = bll.GetVoucherInstanceEntity(voucherNo);

            // The code treats a voucher as missing when the returned entity has an empty
            // VoucherNo, and the caller then gets an empty response.
            if (string.IsNullOrEmpty(entity.VoucherNo))
            {
                return "";
            }

            // Keys are added once each, because Dictionary.Add throws on a repeat and Page_Load
            // would then answer 'error'.
            Dictionary<string, string> objs = new Dictionary<string, string>();
            objs.Add("VoucherNo", entity.VoucherNo);
            objs.Add("Voucher_Code", entity.Voucher_Code);
            objs.Add("Voucher_Name", entity.VoucherDictInfo.Voucher_Name);
            // Money values get two decimals, so 8.5 becomes '8.50'. The dates below use the
            // invariant 'yyyy-MM-dd HH:mm' pattern.
            objs.Add("Face_Value", entity.VoucherDictInfo.Face_Value.ToString("F2"));
            objs.Add("Limit_MaxUseTimes_PerDay", entity.VoucherDictInfo.Limit_MaxUseTimes_PerDay.ToString());
            objs.Add("Limit_MinConsumeAmount_PerBill", entity.VoucherDictInfo.Limit_MinConsumeAmount_PerBill.ToString("F2"));
            objs.Add("Voucher_TakeEffect_Date", entity.Voucher_TakeEffect_Date.ToString("yyyy-MM-dd HH:mm", System.Globalization.CultureInfo.InvariantCulture));
            objs.Add("Voucher_Expire_Date", entity.Voucher_Expire_Date.ToString("yyyy-MM-dd HH:mm", System.Globalization.CultureInfo.InvariantCulture));
            objs.Add("BelongTo_Shop_Code", entity.BelongTo_Shop_Code);
            objs.Add("BelongTo_Shop_Name", entity.BelongTo_Shop_Name);
            objs.Add("Using_Flag", entity.Using_Flag);
            objs.Add("Customer_Type", entity.Customer_Type);
            objs.Add("Used_Date", entity.Used_Date.ToString("yyyy-MM-dd HH:mm", System.Globalization.CultureInfo.InvariantCulture));
            objs.Add("MemberID", entity.MemberID);
            objs.Add("Used_Shop_Code", entity.Used_Shop_Code);
            objs.Add("Used_Shop_Name", entity.Used_Shop_Name);

            List<string> jsons = new List<string>();
            foreach (string key in objs.Keys)
            {
                string val = "";
                if (!objs.TryGetValue(key, out val))
                {
                    throw new Exception("没有找到" + key + "的值！");
                }
                string Key = "\"" + key + "\"";
                // Values are quoted as they are, so every field, numeric or not, reaches the
                // client as a JSON string.
                string Val = "\"" + val + "\"";

                jsons.Add(Key + ":" + Val);

            }
            // All pairs are joined into one object, such as
            // {"VoucherNo":"...","Voucher_Code":"...",...}.
            return "{" + string.Join(",", jsons.ToArray()) + "}";
        }
    }
}
