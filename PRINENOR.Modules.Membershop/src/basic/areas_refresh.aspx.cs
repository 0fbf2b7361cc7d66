/*
 * Rebuilds a JavaScript file of area lookup arrays from the enabled rows of the area table when
 * the page is requested with act=refreshAreas. Page_Load dispatches on the query string, and
 * RefreshAreas loads every enabled area once and splits it into three levels by Area_Level. It
 * then emits provinceArray, cityArray indexed in step with provinceArray, and zoneArray indexed by
 * each city's position among all cities, using GetChildAreas to format each child list. The script
 * is written to /scripts/utils/citys.js, and success or the collected message is returned through
 * ResponseOk or ResponseError.
 */
using System;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;

using PRINENOR.FX.Core.Config;
using PRINENOR.Utils;
using PRINENOR.BizComponents.SystemBasic.DataInterface;
using System.Collections.Generic;
using System.Text;


namespace PRINENOR.Modules.Membershop.basic
{
    public partial class areas_refresh : PRINENOR.Modules.Membershop.WebBase.BasePage_Edit
    {


        #region 页面初始加载

        protected void Page_Load(object sender, EventArgs e)
        {
            //功能名称
            string act = Request.QueryString["act"];
            // A request without act gets no response body from this method; only a non-empty act
            // is answered.
            if (!string.IsNullOrEmpty(act))
            {
                bool result = false;
                string msg = null;
                switch (act)
                {
                    //刷新地区脚本文件
                    case "refreshAreas":
                        result = RefreshAreas(out msg);
                        break;
                }
                if (result)
                {
                    base.ResponseOk();
                }
                else
                {
                    // An act other than refreshAreas leaves result false and msg null, so the
                    // reply names the unknown act value instead.
                    if (string.IsNullOrEmpty(msg))
                    {
                        msg = "未知的参数值：act=" + act;
                    }
                    base.ResponseError(msg);
                }
            }
        }

        /// <summary>
        /// Returns false with a message instead of throwing, so Page_Load can report every failure,
        /// including a database or file error, through ResponseError.
        /// </summary>
        private bool RefreshAreas(out string errorInfo)
        {
            errorInfo = string.Empty;

            try
            {
                StringBuilder scriptsBuilder = new StringBuilder();
                DataTable dtbAreas = null;
                DataTable dtbProvinces = null;
                DataTable dtbCities = null;
                DataTable dtbZones = null;

                // All level tables and every parent lookup below come from this single
                // enabled-only load sorted by code, so a disabled area never appears as an entry
                // or as a child.
                dtbAreas = Area.GetDataList("Status='1'", "Area_Code ASC");
                // CopyToDataTable throws on an empty row array, so if any of the three levels has
                // no enabled rows the outer catch turns the whole refresh into a failed result.
                dtbProvinces = dtbAreas.Select("Area_Level=1", "Area_Code ASC").CopyToDataTable();
                dtbCities = dtbAreas.Select("Area_Level=2", "Area_Code ASC").CopyToDataTable();
                dtbZones = dtbAreas.Select("Area_Level=3", "Area_Code ASC").CopyToDataTable();


                //输出省级地区定义
                scriptsBuilder.AppendLine("var provinceArray = new Array();");
                for (int i = 0; i < dtbProvinces.Rows.Count; i++)
                {
                    DataRow rowData = dtbProvinces.Rows[i];
                    string areaCode = rowData["Area_Code"].ToString();
                    string areaName = rowData["Area_Name"].ToString();
                    string areaNameWithCode = areaCode + "|" + areaName;
                    // Each entry is "code|name", and its index i is the position the client uses
                    // to find the matching cityArray entry.
                    scriptsBuilder.AppendLine("provinceArray[" + i.ToString() + "] = \"" + areaNameWithCode +"\";");
                }


                //遍历：省，输出当前省的所有市 到 省级地区数组中
                scriptsBuilder.AppendLine("var cityArray = new Array();");
                for (int i = 0; i < dtbProvinces.Rows.Count; i++)
                {
                    DataRow rowData = dtbProvinces.Rows[i];

                    string areaCode = rowData["Area_Code"].ToString();
                    string areaName = rowData["Area_Name"].ToString();

                    //查询当前省的市
                    DataTable dtbProvinceCities = null;
                    // Children are matched by Parent_Code over all levels, so this finds whatever
                    // rows name the province as their parent.
                    DataRow[] foundRows = dtbAreas.Select("Parent_Code='" + areaCode + "'", "Area_Code ASC");
                    if (foundRows != null && foundRows.Length > 0)
                    {
                        try
                        {
                            dtbProvinceCities = foundRows.CopyToDataTable();
                        }
                        catch (Exception ex)
                        {
                            // Rethrown with the province name so the failure message identifies
                            // which province broke the build.
                            throw new Exception("provinceName:"+ areaName + ",ex:"+ex.Message);
                        }
                    }

                    // The array starts with the province code itself, followed by its children; a
                    // province without children yields just ["code"], because GetChildAreas
                    // returns an empty string.
                    scriptsBuilder.AppendLine("cityArray[" + i.ToString() + "] = [\"" + areaCode + "\"" + GetChildAreas(dtbProvinceCities) + "]");
                }

                //遍历：市，输出当前市的所有区及县到 市级地区数组中 zoneArray[n]
                scriptsBuilder.AppendLine("var zoneArray = new Array();");
                for (int i = 0; i < dtbCities.Rows.Count; i++)
                {
                    DataRow rowData = dtbCities.Rows[i];

                    string areaCode = rowData["Area_Code"].ToString();
                    string areaName = rowData["Area_Name"].ToString();

                    DataTable dtbCityZones = null;
                    DataRow[] foundRows = dtbAreas.Select("Parent_Code='" + areaCode + "'", "Area_Code ASC");
                    if (foundRows != null && foundRows.Length > 0)
                    {
                        try
                        {
                            dtbCityZones = foundRows.CopyToDataTable();
                        }
                        catch (Exception ex)
                        {
                            throw new Exception("cityName:"+areaName+",ex:"+ex.Message);
                        }
                    }

                    // zoneArray[i] matches the i-th row of dtbCities, the global code-sorted city
                    // list, not a position within one province.
                    scriptsBuilder.AppendLine("zoneArray[" + i.ToString() + "] = [\"" + areaCode + "\"" + GetChildAreas(dtbCityZones) + "]");
                }

                // The path is mapped from the site root, so the file is written to the same place
                // whichever folder this page is in; an existing file is replaced by the new
                // content.
                string strScriptFileAbsolutePath = Server.MapPath("/scripts/utils/citys.js");

                FSHelper.WriteFile(strScriptFileAbsolutePath, scriptsBuilder.ToString(), "utf-8");

                return true;
            }
            catch (Exception ex)
            {
                errorInfo = "执行处理时发生异常：" + ex.Message;
                return false;
            }
        }

        /// <summary>
        /// Builds the quoted "code|name" items for a child table as a comma-prefixed tail, e.g. two
        /// children produce ,"C1|N1","C2|N2", ready to append after the parent code element; a null
        /// or empty table gives "".
        /// </summary>
        private string GetChildAreas(DataTable dtbAreas)
        {
            List<string> lstAreaInfo = new List<string>();
            if (dtbAreas != null && dtbAreas.Rows.Count > 0)
            {
                for (int j = 0; j < dtbAreas.Rows.Count; j++)
                {
                    DataRow rowData = dtbAreas.Rows[j];

                    string areaCode = rowData["Area_Code"].ToString();
                    string areaName = rowData["Area_Name"].ToString();

                    string areaNameWithCode = areaCode + "|" + areaName;

                    lstAreaInfo.Add("\"" + areaNameWithCode + "\"");
                }
            }

            string strChildAreas = string.Join(",", lstAreaInfo.ToArray());
            if (string.IsNullOrEmpty(strChildAreas))
            {
                return "";
            }
            return "," + strChildAreas;
        }


        #endregion
    }
}
