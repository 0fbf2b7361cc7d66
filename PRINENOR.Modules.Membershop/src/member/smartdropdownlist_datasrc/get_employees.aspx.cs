/*
 * Serves rows for a smart drop-down list of employees. Page_Load takes the optional "keywords"
 * query value and passes it through SecurityHelper.FiltrateSqlInjectionCharacters. LoadData then
 * lists on-the-job, shown employees of the current shop, ordered by code. The response is
 * "count|table html|", or just "error" when LoadData throws. Each table row carries the smart
 * drop-down list's mouse handlers.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using PRINENOR.Modules.Membershop.WebBase;
using PRINENOR.Utils;
using PRINENOR.Modules.Membershop.Core.Business.Basic;
using PRINENOR.BizComponents.SystemBasic.Entities;
using PRINENOR.BizComponents.Member.API;

namespace PRINENOR.Modules.Membershop.member.smartdropdownlist_datasrc
{
    public partial class get_employees : BasePage
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            string keywords = Request.QueryString["keywords"];
            string result = string.Empty;

            // A missing query value arrives as null and becomes "", so the filter call and the
            // IsNullOrEmpty test below see an empty string. Unlike the supplier page, the value is
            // not trimmed.
            keywords = (keywords == null ? "" : keywords);
            keywords = SecurityHelper.FiltrateSqlInjectionCharacters(keywords);

            try
            {
                result = LoadData(keywords);
            }
            catch (System.Exception)
            {
                // Response.End stops the request, so after an exception only "error" is sent and
                // the later write is skipped.
                Response.Write("error");
                Response.End();
            }

            Response.Write(result);
            Response.End();
        }

        private string LoadData(string keywords)
        {
            Employee sysBiz = new Employee();
            // Only employees of this shop with status OnTheJob, Is_Show equal to '1' and a code
            // other than '0000' are listed. Every condition is compared as a quoted string.
            string sqlWhere = "Shop_Code='" + ShopCode + "' AND Status='" + ((int)PRINENOR.BizComponents.SystemBasic.Entities.Enums.EmployeeStatus.OnTheJob).ToString("d") + "' AND Is_Show='1' AND Employee_Code<>'0000'";
            if (!string.IsNullOrEmpty(keywords))
            {
                // Employee_Name is bracketed in the SQL. The keyword matches anywhere in the name
                // or in the input code, and the OR group stays inside the fixed conditions.
                sqlWhere += " AND ([Employee_Name] LIKE '%" + keywords + "%' OR Input_Code LIKE '%" + keywords + "%')";
            }
            DataTable dt = sysBiz.GetDataList(sqlWhere, "Employee_Code ASC");
            // The row count is read before building HTML. Zero rows produce "0||".
            int totalRCD = dt.Rows.Count;
            string data = "";
            if (dt.Rows.Count > 0)
            {
                data += "<table class='listTable' width='100%' border='0' cellspacing='0' celpadding='3'>";
                data += "<thead>";
                data += "<td width='50'>编号</td>";
                data += "<td>姓名</td>";
                data += "</thead>";
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    DataRow dr = dt.Rows[i];
                    string dtlCode = dr["Employee_Code"].ToString();
                    string dtlName = dr["Employee_Name"].ToString();

                    data += "<tr onmouseover='ObvaLinSmartDropDownList_DataItem_MouseOverHandler(this);' onmouseout='ObvaLinSmartDropDownList_DataItem_MouseOutHandler(this);' onmousedown='ObvaLinSmartDropDownList_DataItem_MouseDownHandler(this);' >";
                    data += "<td>";
                    data += dtlCode;
                    data += "</td>";
                    data += "<td>";
                    data += dtlName;
                    data += "</td>";
                    data += "</tr>";
                }
                data += "</table>";
            }
            // The response is always count|html|, e.g. two employees give "2|<table>...</table>|".
            data = totalRCD + "|" + data + "|";

            return data;
        }
    }
}
