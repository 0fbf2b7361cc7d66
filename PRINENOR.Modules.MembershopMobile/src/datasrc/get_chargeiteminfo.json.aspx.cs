/*
 * Returns one charge item, looked up by the itemcode query-string value, as a flat JSON object
 * written straight to the response. Page_Load calls LoadData and writes the string it returns; if
 * LoadData throws, the body is the text error instead. LoadData copies the entity's fields into a
 * string dictionary and builds the JSON from it by hand, so every value, whether number, date or
 * flag, reaches the client as a JSON string.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

using PRINENOR.BizComponents.SystemBasic.Entities.Models;
using PRINENOR.BizComponents.SystemBasic.DataInterface;

namespace PRINENOR.Modules.MembershopMobile.datasrc 
{
    public partial class get_chargeiteminfo_json : Page
    {
        protected void Page_Load(object sender, EventArgs e)
        {            
            // Only surrounding whitespace is trimmed; otherwise the code goes to the lookup
            // exactly as sent.
            string itemCode= Request.QueryString["itemcode"].Trim();           

            string jsonString=string.Empty;
            try
            {
                jsonString = LoadData(itemCode);
            }
            catch(Exception)
            { 
                // Response.End stops the request here, so the write of jsonString below never runs
                // after a failure.
                Response.Write("error");
                Response.End();
            }

            Response.Write(jsonString);
            Response.End();
        }

        


        private string LoadData(string itemCode)
        {
            ChargeItemInfo chargeItem = null;
            chargeItem = ChargeItem.GetEntityByItemCode(itemCode);
            // An entity with an empty Item_Code counts as not found, and the caller then writes an
            // empty body instead of JSON.
            if (string.IsNullOrEmpty(chargeItem.Item_Code))
            {
                return "";
            }
            else
            {
                var dict = new Dictionary<string, string>();
                // Dictionary.Add throws on a repeated key, so each field name may appear only once
                // in this list.
                dict.Add("RID", chargeItem.RID.ToString());
                dict.Add("Item_Type", chargeItem.Item_Type);
                dict.Add("Item_Code", chargeItem.Item_Code);
                dict.Add("Item_Name", chargeItem.Item_Name);
                dict.Add("Input_Code", chargeItem.Input_Code);
                dict.Add("Unit", chargeItem.Unit);
                // Money-like values use F2, so 12.5 is sent as "12.50"; counts use plain ToString,
                // and the date is cut to yyyy-MM-dd.
                dict.Add("Price", chargeItem.Price.ToString("F2"));
                dict.Add("Purchase_Price", chargeItem.Purchase_Price.ToString("F2"));
                dict.Add("Create_Date", chargeItem.Create_Date.ToString("yyyy-MM-dd"));
                dict.Add("Operator_Code", chargeItem.Operator_Code);
                dict.Add("Operator_Name", chargeItem.Operator_Name);

                dict.Add("Category_Code", chargeItem.Category_Code);
                dict.Add("Commision_Type", chargeItem.Commision_Type);
                dict.Add("Commision_XS", chargeItem.Commision_XS.ToString("F2"));
                dict.Add("Is_Support_SaleActivity", chargeItem.Is_Support_SaleActivity);
                dict.Add("Is_SysDefine", chargeItem.Is_SysDefine);
                dict.Add("Is_Auto_StockManage", chargeItem.Is_Auto_StockManage);
                dict.Add("Min_Level_Number", chargeItem.Min_Level_Number.ToString());
                dict.Add("Max_Level_Number", chargeItem.Max_Level_Number.ToString());

                dict.Add("Is_Spec_Enabled", chargeItem.Is_Spec_Enabled.ToString());
                dict.Add("Member_Discount", chargeItem.Member_Discount.ToString("F2"));
                dict.Add("Member_Price", chargeItem.Member_Price.ToString("F2"));
                dict.Add("Status", chargeItem.Status);
                dict.Add("Stars", chargeItem.Stars.ToString());
                dict.Add("Order_Count", chargeItem.Order_Count.ToString());
                dict.Add("Comment_Count", chargeItem.Comment_Count.ToString());
                dict.Add("Haoping_Count", chargeItem.Haoping_Count.ToString());
                dict.Add("Chaping_Count", chargeItem.Chaping_Count.ToString());
                dict.Add("Share_Count", chargeItem.Share_Count.ToString());
                dict.Add("Is_Support_Comment", chargeItem.Is_Support_Comment);
                dict.Add("Shop_Code", chargeItem.Shop_Code);            

                var lines = new List<string>();
                string fieldName;
                string fieldJsonValue;
                foreach (var key in dict.Keys)
                {
                    string fieldValue="";
                    if(!dict.TryGetValue(key, out fieldValue))
                    {
                        throw new Exception("没有找到"+key+"的值！");
                    }

                    fieldName = "\"" + key + "\"";
                    // JavaScriptStringEncode escapes quotes, backslashes and control characters,
                    // so a value such as a"b becomes a\"b and cannot end the JSON string early.
                    fieldJsonValue = "\"" + HttpUtility.JavaScriptStringEncode(fieldValue) + "\"";

                    lines.Add(fieldName + ":" + fieldJsonValue);
                }

                string[] jsonFields = lines.ToArray();
                // The pairs are joined with commas inside braces with no spaces, giving for
                // example {"RID":"7","Item_Type":"..."}.
                string jsonString = "{" + string.Join(",", jsonFields) + "}";
                return jsonString;
            }

        }
        
    }

}
