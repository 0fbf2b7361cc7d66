using System.Collections.Generic;
using System.Data;
using System.Text;
using System.Web;

namespace PRINENOR.Utils
{
    /// <summary>
    /// 把数据表导出为 Excel 可打开的文件（HTML 表格，application/vnd.ms-excel）给浏览器下载。
    /// </summary>
    public static partial class ExcelHelper
    {
        /// <summary>
        /// 导出到当前响应并结束请求；列标题用列的 Caption。
        /// </summary>
        /// <param name="fileName">文件名（不含扩展名）</param>
        /// <param name="tables">要导出的表（依次排列）</param>
        /// <param name="title">表格上方的标题（可为空）</param>
        public static void ExportToExcel_AspNet(string fileName, List<DataTable> tables, string title)
        {
            StringBuilder html = new StringBuilder();
            html.Append("<html><head><meta http-equiv=\"Content-Type\" content=\"text/html; charset=utf-8\" /></head><body>");
            if (!string.IsNullOrEmpty(title)) html.Append("<h3>").Append(HttpUtility.HtmlEncode(title)).Append("</h3>");
            foreach (DataTable table in tables)
            {
                html.Append("<table border=\"1\"><tr>");
                foreach (DataColumn dc in table.Columns)
                    html.Append("<th>").Append(HttpUtility.HtmlEncode(dc.Caption)).Append("</th>");
                html.Append("</tr>");
                foreach (DataRow dr in table.Rows)
                {
                    html.Append("<tr>");
                    foreach (DataColumn dc in table.Columns)
                        html.Append("<td style=\"vnd.ms-excel.numberformat:@\">").Append(HttpUtility.HtmlEncode(dr[dc].ToString())).Append("</td>");
                    html.Append("</tr>");
                }
                html.Append("</table>");
            }
            html.Append("</body></html>");

            HttpResponse response = HttpContext.Current.Response;
            response.Clear();
            response.ContentType = "application/vnd.ms-excel";
            response.ContentEncoding = Encoding.UTF8;
            response.AppendHeader("Content-Disposition", "attachment;filename=" + HttpUtility.UrlEncode(string.IsNullOrEmpty(fileName) ? "export" : fileName, Encoding.UTF8) + ".xls");
            response.Write(html.ToString());
            response.End();
        }
    }
}
