/*
 * Serves rows for a smart drop-down list of express companies. Page_Load reads the optional
 * "keywords" query value, defaults it to "" and filters it through
 * SecurityHelper.FiltrateSqlInjectionCharacters. LoadData lists companies whose status is
 * DictDataStatus.Enabled, optionally narrowed by name, ordered by company code. The reply is the
 * row count, a pipe, an HTML table, and a closing pipe. Any exception in LoadData is answered with
 * the plain text "error" instead.
 */
using PRINENOR.Modules.Membershop.WebBase;
using System;
using System.Data;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using PRINENOR.Utils;
using PRINENOR.Modules.Membershop.Core.Business.Basic;
using PRINENOR.BizComponents.CommonEntities.Enums;
using PRINENOR.FX.Log;

namespace PRINENOR.Modules.Membershop.member.smartdropdownlist_datasrc
{
    public partial class get_expresscompanies : BasePage
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            string keywords = Request.QueryString["keywords"];
            string retJs = string.Empty;

            // A missing "keywords" parameter becomes "", so an empty value lists every enabled
            // company.
            keywords = keywords == null ? "" : keywords;

            keywords = SecurityHelper.FiltrateSqlInjectionCharacters(keywords);

            try
            {
                retJs = LoadData(keywords);
            }
            catch (Exception)
            {
                // Response.End ends the request, so the write of retJs below only happens when
                // LoadData succeeded.
                this.Response.Write("error");
                this.Response.End();
            }

            this.Response.Write(retJs);
            this.Response.End();
        }

        #region 获取数据集合并构造成Json返回
        /// <summary>
        /// 获取数据集合并构造成Json返回
        /// </summary>
        /// <param name="keywords"></param>
        /// <returns></returns>
        private string LoadData(string keywords)
        {
            ExpressCompanies bll = new ExpressCompanies();
            // Unlike the supplier and employee lists, this filter has no shop condition, so every
            // shop sees the same enabled companies.
            string sqlWhere = "Status='"+((int)DictDataStatus.Enabled).ToString("d")+"'";
            //指定关键字
            if (!string.IsNullOrEmpty(keywords))
            {
                // Only the company name is searched, with the keyword allowed anywhere in it.
                sqlWhere += " AND Company_Name LIKE '%" + keywords + "%'";
            }
            string orderby = "Company_Code ASC";

            DataTable dt;
            dt = bll.GetDataList(sqlWhere, orderby);
            // The count is captured before the HTML is built, so an empty result still reports 0.
            int dataRowCnt = dt.Rows.Count;
            string dataTableHtml = "";
            #region 构造Html
            // The table, header included, is built only when rows exist. With no rows the reply is
            // "0||".
            if (dt.Rows.Count > 0)
            {
                dataTableHtml += "<table class='listTable' width='100%' border='0' cellspacing='0' celpadding='3'>";

                #region 构造thead

                dataTableHtml += "<thead>";
                dataTableHtml += "<td width='60'>公司代码</td>";
                dataTableHtml += "<td>公司名称</td>";
                dataTableHtml += "</thead>";
                #endregion

                #region 构造表数据
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    DataRow dr = dt.Rows[i];

                    string Company_Code = dr["Company_Code"].ToString();
                    string Company_Name = dr["Company_Name"].ToString();

                    #region 构造tr
                    // Every row gets the over, out and down handlers of the smart drop-down list
                    // script. The first cell is the code and the second is the name, matching the
                    // header order.
                    dataTableHtml += "<tr onmouseover='ObvaLinSmartDropDownList_DataItem_MouseOverHandler(this);' onmouseout='ObvaLinSmartDropDownList_DataItem_MouseOutHandler(this);' onmousedown='ObvaLinSmartDropDownList_DataItem_MouseDownHandler(this);' >";
                    dataTableHtml += "<td>";
                    dataTableHtml += Company_Code;
                    dataTableHtml += "</td>";
                    dataTableHtml += "<td>";
                    dataTableHtml += Company_Name;
                    dataTableHtml += "</td>";

                    dataTableHtml += "</tr>";
                    #endregion
                }
                #endregion

                dataTableHtml += "</table>";
            }
            #endregion

            // The output is count|html|, for example "5|<table>...</table>|" for five companies.
            dataTableHtml = dataRowCnt + "|" + dataTableHtml + "|";
            return dataTableHtml;
        }
        #endregion

    }

}
