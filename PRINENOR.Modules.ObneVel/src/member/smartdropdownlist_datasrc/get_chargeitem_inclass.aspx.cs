/*
 * Serves data for a smart dropdown list. It reads the optional keywords query value, trims and
 * filters it, then writes back a plain response built from visible InClass records. LoadData
 * always requires IS_Show='1', adds a Class_Name substring match only when keywords are non-empty,
 * and orders by Class_Code. The response is the row count, a pipe, an HTML table of code and name
 * rows wired to the dropdown's mouse handlers, and a closing pipe. When LoadData throws, the page
 * writes "error" instead.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using PRINENOR.Modules.ObneVel.WebBase;
using PRINENOR.Utils;
using PRINENOR.Modules.ObneVel.Core.Business.Goods;
namespace PRINENOR.Modules.ObneVel.member.smartdropdownlist_datasrc
{
    public class get_chargeitem_inclass : BasePage
    {
        protected HtmlForm form1;

        protected void Page_Load(object sender, EventArgs e)
        {
            string keywords = Request.QueryString["keywords"];
            string data = string.Empty;
            // A missing keywords parameter becomes an empty string, so the filter call gets
            // non-null input and LoadData leaves out the name condition.
            keywords = keywords == null ? "" : keywords.Trim();
            keywords = SecurityHelper.FiltrateSqlInjectionCharacters(keywords);
            try
            {
                data = LoadData(keywords);
            }
            catch (Exception)
            {
                Response.Write("error");
                Response.End();
            }

            Response.Write(data);
            Response.End();
        }
        private string LoadData(string keywords)
        {
            InClass dal = new InClass();
            string strWhere = "IS_Show='1'";
            if (!string.IsNullOrEmpty(keywords))
            {
                // With keywords "ab" the condition becomes IS_Show='1' AND Class_Name LIKE '%ab%'.
                strWhere += " AND Class_Name LIKE '%" + keywords + "%'";
            }
            DataTable rst = dal.GetDataList(strWhere, "Class_Code ASC");
            // The count is taken before any markup is built, so an empty result still produces a
            // well-formed response of "0||".
            int totalRecords = rst.Rows.Count;
            string strHtml = "";
            if (rst.Rows.Count > 0)
            {
                strHtml += "<table class='listTable' width='100%' border='0' cellspacing='0' celpadding='3'>";
                strHtml += "<thead>";
                strHtml += "<td width='30'>代码</td>";
                strHtml += "<td>类别名称</td>";
                strHtml += "</thead>";
                for (int i = 0; i < rst.Rows.Count; i++)
                {
                    DataRow row = rst.Rows[i];
                    string code = row["Class_Code"].ToString();
                    string name = row["Class_Name"].ToString();
                    // Rows call client-side handlers by these exact names, so renaming them breaks
                    // hover and selection in the dropdown.
                    strHtml += "<tr onmouseover='ObvaLinSmartDropDownList_DataItem_MouseOverHandler(this);' onmouseout='ObvaLinSmartDropDownList_DataItem_MouseOutHandler(this);' onmousedown='ObvaLinSmartDropDownList_DataItem_MouseDownHandler(this);' >";
                        strHtml += "<td align='center'>";
                            strHtml += code;
                        strHtml += "</td>";
                        strHtml += "<td>";
                            strHtml += name;
                        strHtml += "</td>";
                    strHtml += "</tr>";
                }
                strHtml += "</table>";
            }
            // The client can split on the pipes: three matches give "3|<table>...</table>|".
            strHtml = totalRecords + "|" + strHtml + "|";
            return strHtml;
        }
    }
}
