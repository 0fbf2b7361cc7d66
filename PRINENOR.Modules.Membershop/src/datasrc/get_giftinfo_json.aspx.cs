// 文件功能描述：获取礼品详情，返回JSON格式的字符串
using System;
using System.Web.UI;
using System.Collections.Generic;
using PRINENOR.FX.Core;
using PRINENOR.FX.WebBase;
using PRINENOR.BizComponents.CommonEntities.Enums;
using PRINENOR.Utils;
using System.Data.SqlClient;
using PRINENOR.Modules.Membershop.Core.Business.Basic;
using PRINENOR.Modules.Membershop.Core.Business.Voucher;
using PRINENOR.Modules.Membershop.Core.Models.Voucher;
using PRINENOR.BizComponents.SystemBasic.Entities.Models;
namespace PRINENOR.Modules.Membershop.datasrc
{
    /// <summary>
    /// Answers with a single JSON object for the gift matching the itemcode query-string value, an
    /// empty body when nothing matches, or "error" on any exception.
    /// </summary>
    public class get_giftinfo_json : System.Web.UI.Page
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
                // Response.End ends the request here, so the write of result below is never
                // reached after an error.
                Response.Write("error");
                Response.End();
            }
            Response.Write(result);
            Response.End();
        }

        private string LoadData(string itemCode)
        {
            Gift bll = new Gift();

            GiftInfo entity = null;

            //限定返回一个对象
            entity = bll.GetEntityByCode(itemCode);

            // An empty Item_Code counts as not found and yields an empty body. A null entity
            // throws instead and ends as "error".
            if (string.IsNullOrEmpty(entity.Item_Code))
            {
                return "";
            }
            Dictionary<string, string> objs = new Dictionary<string, string>();
            objs.Add("RID", entity.RID.ToString());
            objs.Add("Item_Type", entity.Item_Type);
            objs.Add("Item_Code", entity.Item_Code);
            objs.Add("Item_Name", entity.Item_Name);
            objs.Add("Input_Code", entity.Input_Code);
            objs.Add("Unit", entity.Unit);
            // F2 gives two decimals, e.g. 8 becomes "8.00".
            objs.Add("Purchase_Price", entity.Purchase_Price.ToString("F2"));
            objs.Add("Create_Date", entity.Create_Date.ToString("yyyy-MM-dd"));
            objs.Add("Operator_Code", entity.Operator_Code);
            objs.Add("Operator_Name", entity.Operator_Name);
            objs.Add("Category_Code", entity.Category_Code);
            objs.Add("Item_Image", entity.Item_Image);
            // Cost_Points uses its plain ToString form and is quoted like every other value.
            objs.Add("Cost_Points", entity.Cost_Points.ToString());
            objs.Add("Is_Auto_StockManage", entity.Is_Auto_StockManage);
            objs.Add("Status", entity.Status);
            objs.Add("Shop_Code", entity.Shop_Code);

            List<string> jsons = new List<string>();
            foreach (string key in objs.Keys)
            {
                string val = "";
                if (!objs.TryGetValue(key, out val))
                {
                    throw new Exception("没有找到" + key + "的值！");
                }
                string Key = "\"" + key + "\"";
                // The value goes between quotes as it is. A null value concatenates as empty,
                // giving "".
                string Val = "\"" + val + "\"";

                jsons.Add(Key + ":" + Val);

            }
            // Produces a flat object of quoted string members in dictionary enumeration order.
            return "{" + string.Join(",", jsons.ToArray()) + "}";
        }
    }
}
