/*
 * Serves keyword lookups for a smart drop-down list of employees. Page_Load reads the keywords
 * query value, runs it through SecurityHelper's filter and hands it to LoadData. LoadData queries
 * the current shop's visible, on-the-job employees and renders them as an HTML table. The reply is
 * plain text of the form count|table|hint. Any exception in LoadData replaces the whole reply with
 * the word error.
 */
using System;
using System.Data;
using System.Web;
using PRINENOR.BizComponents.Member.API;


using PRINENOR.Utils;
using PRINENOR.Modules.Membershop.Core;

using PRINENOR.Modules.Membershop.WebBase;
using PRINENOR.Modules.Membershop.Core.Business.Basic;

namespace PRINENOR.Modules.Membershop.member.smartdropdownlist_datasrc
{
    public class get_extendcolumn_datasource : BasePage
    {
        protected System.Web.UI.HtmlControls.HtmlForm form1;

        protected void Page_Load(object sender, EventArgs e)
        {
            //关键词
            string keywords = Request.QueryString["keywords"];
            string strForRsp = string.Empty;
            // A missing keywords parameter becomes an empty string, so the filter below and the
            // IsNullOrEmpty test in LoadData never receive null.
            keywords = keywords == null ? "" : keywords;
            //过滤SQL注入关键词
            keywords = SecurityHelper.FiltrateSqlInjectionCharacters(keywords);

            try
            {
                strForRsp = LoadData(keywords);
            }
            catch (Exception)
            {
                // Response.End stops the request here, so on failure the client gets only "error"
                // and the two writes after the catch never run.
                Response.Write("error");
                Response.End();
            }
            Response.Write(strForRsp);
            Response.End();
        }

        private string LoadData(string keywords)
        {
            Employee bll = new Employee();
            // The base filter keeps rows of the current shop whose status equals the on-the-job
            // enum written as its integer, that are flagged as shown, and whose code is not 0000.
            string whereSql = "e.Shop_Code='" + this.ShopCode + "' AND e.Status='" + ((int)PRINENOR.BizComponents.SystemBasic.Entities.Enums.EmployeeStatus.OnTheJob).ToString("d") + "' AND e.Is_Show='1' AND e.Employee_Code<>'0000'";
            if (!string.IsNullOrEmpty(keywords))
            {
                // Single quotes are doubled so a name such as O'Neil stays inside the quoted LIKE
                // literal; the keyword is matched anywhere in the name.
                string likeValue = keywords.Replace("'", "''");
                whereSql += " AND [Employee_Name] LIKE '%" + likeValue + "%'";
            }

            DataTable dtData = bll.GetDataList(whereSql, "Employee_Code ASC");
            int count = dtData.Rows.Count;

            string dataList = "";
            // With no rows dataList stays empty, so the reply is just 0||.
            if (dtData.Rows.Count > 0)
            {
                dataList += "<table class='listTable' width='100%' border='0' cellspacing='0' celpadding='3'>";
                dataList += "<thead>";
                dataList += "<td width='50'>编号</td>";
                dataList += "<td>姓名</td>";
                dataList += "</thead>";

                for (int i = 0; i < dtData.Rows.Count; i++)
                {
                    DataRow dr = dtData.Rows[i];

                    string Employee_Code = dr["Employee_Code"].ToString();
                    string Employee_Name = dr["Employee_Name"].ToString();
                    dataList += "<tr onmouseover='ObvaLinSmartDropDownList_DataItem_MouseOverHandler(this);' onmouseout='ObvaLinSmartDropDownList_DataItem_MouseOutHandler(this);' onmousedown='ObvaLinSmartDropDownList_DataItem_MouseDownHandler(this);' >";
                    dataList += "<td>" + Employee_Code + "</td>";
                    dataList += "<td>" + Employee_Name + "</td>";
                    dataList += "</tr>";
                }

                dataList += "</table>";
            }


            //格式：符合条件的结果个数|结果数据（HTML字符串）|提示
            return count + "|" + dataList + "|";

        }
    }
}
