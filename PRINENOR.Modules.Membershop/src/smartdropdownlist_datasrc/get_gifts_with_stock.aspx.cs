/*
 * Answers smart drop-down keyword lookups for gifts, together with their stock. Page_Load passes
 * the filtered keywords and the raw range value to LoadData. LoadData builds a shop-scope clause
 * and an item clause separately and asks Gift.GetDataList_With_Stock for at most the top 50 rows.
 * It then renders code, name, unit and stock as table rows. The reply is count|table|hint, where
 * the hint says only the first 50 are shown; an exception turns the reply into "error".
 */
using System;
using System.Data;
using System.Web;
using PRINENOR.BizComponents.Member.API;


using PRINENOR.Utils;
using PRINENOR.Modules.Membershop.Core;

using PRINENOR.Modules.Membershop.WebBase;
using PRINENOR.Modules.Membershop.Core.Business.Basic;

namespace PRINENOR.Modules.Membershop.smartdropdownlist_datasrc
{
    public class get_gifts_with_stock : BasePage
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            //关键词
            string keywords = Request.QueryString["keywords"];
            //数据范围
            string range = Request.QueryString["range"];
            // range is passed on unfiltered; LoadData only ever compares it with "1" and "2".
            string strForRsp = string.Empty;
            keywords = keywords == null ? "" : keywords;
            //过滤SQL注入关键词
            keywords = SecurityHelper.FiltrateSqlInjectionCharacters(keywords);

            try
            {
                strForRsp = LoadData(keywords, range);
            }
            catch (Exception)
            {
                // Response.End terminates the request, so only "error" is sent when LoadData
                // throws.
                Response.Write("error");
                Response.End();
            }
            Response.Write(strForRsp);
            Response.End();
        }

        private string LoadData(string keywords, string range)
        {
            Gift bll = new Gift();
            // The default scope covers gifts of the current shop plus those with shop code 000. It
            // applies when range is missing or is any value other than 1 or 2.
            string shopWhere = " (Shop_Code='" + this.ShopCode + "' OR Shop_Code='000')";
            if (!string.IsNullOrEmpty(range))
            {
                // range=1 narrows the scope to the current shop alone, and range=2 narrows it to
                // code 000 alone.
                if (range == "1")
                {
                    shopWhere = " Shop_Code='" + this.ShopCode + "'";
                }
                else if (range == "2")
                {
                    shopWhere = " Shop_Code='000'";
                }
            }

            // Only enabled gifts of the Product gift type qualify; both enum values are written as
            // integer strings.
            string whereSql = "Status='" + ((int)PRINENOR.BizComponents.CommonEntities.Enums.DictDataStatus.Enabled).ToString("d") + "' AND Item_Type='" + ((int)PRINENOR.BizComponents.SystemBasic.Entities.Enums.Gift.GiftType.Product).ToString("d") + "'";
            if (!string.IsNullOrEmpty(keywords))
            {
                string likeValue = keywords.Replace("'", "''");
                // After quote doubling, the keyword may match the item name, item code or input
                // code.
                whereSql += " AND (Item_Name LIKE '%" + likeValue + "%' OR Item_Code LIKE '%" + likeValue + "%' OR Input_Code LIKE '%" + likeValue + "%')";
            }

            // The same topNum bounds the query and is quoted in the hint text, so changing it
            // keeps both in step.
            int topNum = 50;
            // The shop scope travels in its own argument, separate from the item filter, along
            // with the current ShopCode; rows are ordered by RID.
            DataTable dtData = bll.GetDataList_With_Stock(topNum, shopWhere, this.ShopCode, whereSql, "RID ASC");
            int count = dtData.Rows.Count;

            string dataList = "";
            if (dtData.Rows.Count > 0)
            {
                dataList += "<table class='listTable' width='99%' border='0' cellspacing='0' celpadding='3'>";
                dataList += "<thead>";
                dataList += "<td width='120' style='text-align:center;'>礼品编码</td>";
                dataList += "<td>礼品名称</td>";
                dataList += "<td width='50'>单位</td>";
                dataList += "<td width='50'>库存</td>";
                dataList += "</thead>";

                for (int i = 0; i < dtData.Rows.Count; i++)
                {
                    DataRow dr = dtData.Rows[i];

                    string Item_Code = dr["Item_Code"].ToString();
                    string Item_Name = dr["Item_Name"].ToString();
                    string Unit = dr["Unit"].ToString();

                    decimal Purchase_Price = Convert.ToDecimal(dr["Purchase_Price"]);
                    Purchase_Price.ToString("F2");
                    // The fourth, stock column is filled from the Stock_Count field held in Price.
                    string Price = dr["Stock_Count"].ToString();
                    dataList += "<tr onmouseover='ObvaLinSmartDropDownList_DataItem_MouseOverHandler(this);' onmouseout='ObvaLinSmartDropDownList_DataItem_MouseOutHandler(this);' onmousedown='ObvaLinSmartDropDownList_DataItem_MouseDownHandler(this);' >";
                    dataList += "<td align='center'>" + Item_Code + "</td>";
                    dataList += "<td align='left'>" + Item_Name + "</td>";
                    dataList += "<td align='center'>" + Unit + "</td>"; 
                    dataList += "<td align='center'>" + Price + "</td>";
                    dataList += "</tr>";
                }

                dataList += "</table>";
            }

            //格式：符合条件的结果个数|结果数据（HTML字符串）|提示
            return count + "|" + dataList + "|默认只显示前" + topNum.ToString() + "条数据，请输入关键词检索更多！";

        }
    }
}
