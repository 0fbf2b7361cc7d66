// 文件功能描述：获取计价项目详情，返回JSON格式的字符串
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Collections.Generic;
using PRINENOR.Modules.Membershop.Core.Business.Basic;
using PRINENOR.Modules.Membershop.Core.Models.Voucher;
using PRINENOR.FX.Core;
using PRINENOR.FX.WebBase;
using PRINENOR.BizComponents.CommonEntities.Enums;
using PRINENOR.Utils;
using System.Data.SqlClient;
using PRINENOR.BizComponents.SystemBasic.Entities.Models;
namespace PRINENOR.Modules.Membershop.datasrc
{
    /// <summary>
    /// Answers with a single JSON object for the charge item matching the itemcode query-string
    /// value, an empty body when nothing matches, or the plain text "error".
    /// </summary>
    public class get_chargeiteminfo_json : System.Web.UI.Page
    {
        protected System.Web.UI.HtmlControls.HtmlForm form1;

        protected void Page_Load(object sender, EventArgs e)
        {
            string itemcode = Request.QueryString["itemcode"].Trim();
            string result = string.Empty;
            //限定返回一个对象
            try
            {
                result = LoadData(itemcode); 
            }
            catch (Exception)
            {
                // Any exception, including a null entity from the lookup, is answered with
                // "error". Response.End stops the request here, so result is never written after
                // it.
                Response.Write("error");
                Response.End();
            }
            Response.Write(result);
            Response.End();
        }

        private string LoadData(string itemCode)
        {
            ChargeItem bll = new ChargeItem();
            ChargeItemInfo entity = null;
            //限定返回一个对象
            entity = bll.GetEntityByItemCode(itemCode);
            // An entity with an empty Item_Code counts as not found and returns an empty body
            // instead of JSON. A null entity throws here and ends up in the catch in Page_Load.
            if (string.IsNullOrEmpty(entity.Item_Code))
            {
                return "";
            }
            // Every field is stored as a string, so numbers and flags also come out quoted in the
            // JSON.
            Dictionary<string, string> objs = new Dictionary<string, string>();
            objs.Add("RID", entity.RID.ToString());
            objs.Add("Item_Type", entity.Item_Type);
            objs.Add("Item_Code", entity.Item_Code);
            objs.Add("Item_Name", entity.Item_Name);
            objs.Add("Input_Code", entity.Input_Code);
            objs.Add("Unit", entity.Unit);
            // F2 fixes two decimals using the current culture, e.g. 12.5 becomes "12.50".
            objs.Add("Price", entity.Price.ToString("F2"));
            objs.Add("Purchase_Price", entity.Purchase_Price.ToString("F2"));
            // Only the date part is kept; the time of day is dropped.
            objs.Add("Create_Date", entity.Create_Date.ToString("yyyy-MM-dd"));
            objs.Add("Operator_Code", entity.Operator_Code);
            objs.Add("Operator_Name", entity.Operator_Name);
            objs.Add("Category_Code", entity.Category_Code);
            objs.Add("Commision_Type", entity.Commision_Type);
            objs.Add("Commision_XS", entity.Commision_XS.ToString("F2"));
            objs.Add("Is_Support_SaleActivity", entity.Is_Support_SaleActivity);
            objs.Add("Is_SysDefine", entity.Is_SysDefine);
            objs.Add("Is_Auto_StockManage", entity.Is_Auto_StockManage);
            objs.Add("Min_Level_Number", entity.Min_Level_Number.ToString());
            objs.Add("Max_Level_Number", entity.Max_Level_Number.ToString());
            objs.Add("Is_Spec_Enabled", entity.Is_Spec_Enabled.ToString());
            objs.Add("Member_Discount", entity.Member_Discount.ToString("F2"));
            objs.Add("Member_Price", entity.Member_Price.ToString("F2"));
            objs.Add("Status", entity.Status);
            objs.Add("Stars", entity.Stars.ToString());
            objs.Add("Order_Count", entity.Order_Count.ToString());
            objs.Add("Comment_Count", entity.Comment_Count.ToString());
            objs.Add("Haoping_Count", entity.Haoping_Count.ToString());
            objs.Add("Chaping_Count", entity.Chaping_Count.ToString());
            objs.Add("Share_Count", entity.Share_Count.ToString());
            objs.Add("Is_Support_Comment", entity.Is_Support_Comment);
            objs.Add("Shop_Code", entity.Shop_Code);

            // Keys are fixed literals and are written without escaping. Member order follows the
            // dictionary's enumeration.
            List<string> jsons = new List<string>();
            foreach (string key in objs.Keys)
            {
                string val = "";
                if (!objs.TryGetValue(key, out val))
                {
                    throw new Exception("没有找到" + key + "的值！");
                }
                string Key = "\"" + key + "\"";
                // JavaScriptStringEncode escapes quotes, backslashes and control characters so
                // each value stays a single JSON string. A null value encodes to an empty string.
                string Val = "\"" + HttpUtility.JavaScriptStringEncode(val) + "\"";

                jsons.Add(Key + ":" + Val);

            }
            // Joins the pairs with commas inside braces, e.g. {"RID":"5","Item_Type":"..."}.
            return "{" + string.Join(",", jsons.ToArray()) + "}";
        }
    }
}
