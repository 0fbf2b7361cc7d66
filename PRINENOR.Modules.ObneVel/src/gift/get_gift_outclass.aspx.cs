/*
 * Serves the drop-down lookup of gift stock-out classes as a plain-text reply. Page_Load trims and
 * filters the keywords, and LoadData reads every OutClass row with IS_Show='1' whose name contains
 * them, ordered by class code. The reply is "count|table html|", with an empty last part. If
 * loading fails the reply is "error", and Response.End stops the request before the normal write.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using PRINENOR.Utils;
using PRINENOR.Modules.ObneVel.Core.Business.Gift;
using PRINENOR.Modules.ObneVel.WebBase;

namespace PRINENOR.Modules.ObneVel.gift
{
    /// <summary>
    /// 礼品出库类别查寻结果呈现子Web页面。
    /// </summary>
    public partial class get_gift_outclass : BasePage
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            string keywords = Request.QueryString["keywords"];
            string result = string.Empty;

            // Trimming first means a keyword of only spaces adds no filter.
            keywords = keywords == null ? "" : keywords.Trim();//这一句有作用
            keywords = SecurityHelper.FiltrateSqlInjectionCharacters(keywords);

            try
            {
                result = LoadData(keywords);
            }
            catch (Exception)
            {
                Response.Write("error");
                Response.End();
            }
            Response.Write(result);
            Response.End();
        }

        private string LoadData(string keywords)
        {
            OutClass bll = new OutClass();

            string strWhere = "IS_Show='1'";
            if (!string.IsNullOrEmpty(keywords))
            {
                // Single quotes are doubled before the keyword goes into the LIKE literal, so a
                // name containing ' still matches.
                strWhere += " AND Class_Name LIKE '%" + keywords.Replace("'", "''") + "%'";
            }
            // No row limit applies; every visible stock-out class that matches is returned.
            DataTable dt = bll.GetDataList(strWhere, "Class_Code ASC");

            int count = dt.Rows.Count;
            string jsonMessage = "";

            #region 组成返回数据
            // With no rows the reply is "0||".
            if (dt.Rows.Count > 0)
            {
                jsonMessage += "<table class='listTable' width='100%' border='0' cellspacing='0' celpadding='3'>";
                jsonMessage += "<thead>";
                jsonMessage += "<td width='30'>代码</td>";
                jsonMessage += "<td>类别名称</td>";
                jsonMessage += "</thead>";

                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    DataRow dr = dt.Rows[i];
                    string attr_Class_Code = dr["Class_Code"].ToString();
                    string attr_Class_Name = dr["Class_Name"].ToString();

                    // The mouse handlers hook the client-side drop-down script that highlights and
                    // selects a row.
                    jsonMessage += "<tr onmouseover='ObvaLinSmartDropDownList_DataItem_MouseOverHandler(this);' onmouseout='ObvaLinSmartDropDownList_DataItem_MouseOutHandler(this);' onmousedown='ObvaLinSmartDropDownList_DataItem_MouseDownHandler(this);' >";

                    jsonMessage += "<td align='center'>";
                    jsonMessage += attr_Class_Code;
                    jsonMessage += "</td>";

                    jsonMessage += "<td>";
                    jsonMessage += attr_Class_Name;
                    jsonMessage += "</td>";

                    jsonMessage += "</tr>";
                }
                jsonMessage += "</table>";
            }

            // For example, three matching classes give "3|<table>…</table>|".
            jsonMessage = count + "|" + jsonMessage + "|";
            return jsonMessage;
            #endregion
        }
    }
}
