/*
 * Answers keyword lookups for a smart dropdown with express company rows. The keywords are
 * filtered through SecurityHelper.FiltrateSqlInjectionCharacters, and the text from LoadData is
 * the entire response, or "error" if it throws. LoadData queries enabled companies whose name
 * contains the keywords and returns "count|table HTML|", which is the same shape as the supplier
 * and employee lookups.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using PRINENOR.Modules.ObneVel.WebBase;
using System.Data;
using PRINENOR.Modules.ObneVel.Core;

namespace PRINENOR.Modules.ObneVel.member.smartdropdownlist_datasrc
{
    public partial class get_expresscompanies : BasePage
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            #region 接收参数
            //接收参数：关键词
            string _Keywords = Request.QueryString["keywords"];
            string responseText = string.Empty;//设置要返回的字符串
            // A missing parameter becomes empty, which lists every enabled company; the keywords
            // are not trimmed.
            _Keywords = _Keywords == null ? "" : _Keywords;



            #endregion

            #region 验证参数
            //防SQL注入
            _Keywords = PRINENOR.Utils.SecurityHelper.FiltrateSqlInjectionCharacters(_Keywords);
            #endregion

            #region 操作
            //获取数据列表            
            try
            {
                responseText = LoadData(_Keywords);
            }
            catch (Exception)
            {
                Response.Write("error");
                // Response.End ends the request, so the empty responseText is never written after
                // an error.
                Response.End();
            }
            #endregion

            #region 生成输出字符串
            //输出字符串            
            Response.Write(responseText);
            Response.End();
            #endregion
        }

        //加载数据
        private string LoadData(string keywords)
        {
            string _Options;
            Core.Business.Basic.ExpressCompanyDict _ExpressCompanyDictObj = new Core.Business.Basic.ExpressCompanyDict();
            // DictDataStatus.Enabled is formatted with "d", so the status is compared as its
            // numeric code.
            string _Term = "Status='" + Core.Enums.DictDataStatus.Enabled.ToString("d") + "'";
            if (!string.IsNullOrEmpty(keywords))
            {
                // Besides the earlier filtering, single quotes are doubled before the keyword is
                // placed in the LIKE pattern; only the company name is searched.
                _Term += " AND Company_Name LIKE '%" + keywords.Replace("'", "''") + "%'";
            }
            DataTable _Dt = _ExpressCompanyDictObj.GetDataList(_Term, "Company_Code ASC");
            // Captured for the reply prefix; it is 0 when nothing matches.
            int _DtCount = _Dt.Rows.Count;
            _Options = "";
            if (_Dt.Rows.Count > 0)
            {
                _Options += "<table class='listTable' width='100%' border='0' cellspacing='0' celpadding='3'>";
                _Options += "<thead>";
                _Options += "<td width='60'>公司代码</td>";
                _Options += "<td>公司名称</td>";
                _Options += "</thead>";
                for (int i = 0; i < _Dt.Rows.Count; i++)
                {
                    DataRow _Dr = _Dt.Rows[i];

                    string _CompanyCode = _Dr["Company_Code"].ToString();
                    string _CompanyName = _Dr["Company_Name"].ToString();
                    // Each row carries the dropdown script's mouse handlers, with the company code
                    // in the first cell and the name in the second.
                    _Options += "<tr onmouseover='ObvaLinSmartDropDownList_DataItem_MouseOverHandler(this);' onmouseout='ObvaLinSmartDropDownList_DataItem_MouseOutHandler(this);' onmousedown='ObvaLinSmartDropDownList_DataItem_MouseDownHandler(this);' >";
                    _Options += "<td>";
                    _Options += _CompanyCode;
                    _Options += "</td>";
                    _Options += "<td>";
                    _Options += _CompanyName;
                    _Options += "</td>";
                    _Options += "</tr>";
                }
                _Options += "</table>";
            }
            // For example, four companies give "4|<table>…</table>|", and no match gives "0||".
            _Options = _DtCount + "|" + _Options + "|";
            return _Options;
        }

    }




}
