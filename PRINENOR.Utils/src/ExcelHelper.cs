using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Text;
using System.Web;
using ExcelDataReader;

namespace PRINENOR.Utils
{
    /// <summary>
    /// Excel 导入导出（written from the pages' calls: export lists to the browser, read an uploaded
    /// .xls/.xlsx into a table whose columns are the sheet's first row).
    /// </summary>
    public static class ExcelHelper
    {
        /// <summary>
        /// 把数据表写给浏览器下载（Excel 打开的 HTML 表格，每张表一段，列名为表头）。
        /// title 不为空时写在表格上方。
        /// </summary>
        public static void ExportToExcel_AspNet(string fileName, List<DataTable> tables, string title = "")
        {
            StringBuilder sb = new StringBuilder();
            sb.Append("<html><head><meta http-equiv=\"Content-Type\" content=\"text/html; charset=utf-8\"/></head><body>");
            if (!string.IsNullOrEmpty(title))
            {
                sb.Append("<h3>").Append(HttpUtility.HtmlEncode(title)).Append("</h3>");
            }
            foreach (DataTable table in tables)
            {
                sb.Append("<table border=\"1\"><tr>");
                foreach (DataColumn col in table.Columns)
                {
                    sb.Append("<th>").Append(HttpUtility.HtmlEncode(col.ColumnName)).Append("</th>");
                }
                sb.Append("</tr>");
                foreach (DataRow row in table.Rows)
                {
                    sb.Append("<tr>");
                    foreach (DataColumn col in table.Columns)
                    {
                        sb.Append("<td style=\"mso-number-format:'\\@'\">").Append(HttpUtility.HtmlEncode(Convert.ToString(row[col]))).Append("</td>");
                    }
                    sb.Append("</tr>");
                }
                sb.Append("</table><br/>");
            }
            sb.Append("</body></html>");

            HttpResponse response = HttpContext.Current.Response;
            response.Clear();
            response.ContentType = "application/vnd.ms-excel";
            response.ContentEncoding = Encoding.UTF8;
            string name = string.IsNullOrEmpty(fileName) ? "export" : fileName;
            response.AddHeader("Content-Disposition", "attachment;filename=" + HttpUtility.UrlEncode(name, Encoding.UTF8) + ".xls");
            response.Write(sb.ToString());
            response.End();
        }

        /// <summary>
        /// 读取 Excel 文件第一张工作表；第一行为列名，其后每行一条记录（空行略过）。
        /// </summary>
        public static DataTable LoadExcelFileToDataTable(string filePath)
        {
            DataTable table = new DataTable(Path.GetFileNameWithoutExtension(filePath));
            using (FileStream stream = File.Open(filePath, FileMode.Open, FileAccess.Read))
            using (IExcelDataReader reader = ExcelReaderFactory.CreateReader(stream))
            {
                bool header = true;
                while (reader.Read())
                {
                    if (header)
                    {
                        for (int i = 0; i < reader.FieldCount; i++)
                        {
                            string name = Convert.ToString(reader.GetValue(i));
                            if (string.IsNullOrEmpty(name) || table.Columns.Contains(name)) name = "Column" + (i + 1);
                            table.Columns.Add(name.Trim(), typeof(string));
                        }
                        header = false;
                        continue;
                    }
                    DataRow row = table.NewRow();
                    bool empty = true;
                    for (int i = 0; i < table.Columns.Count && i < reader.FieldCount; i++)
                    {
                        object value = reader.GetValue(i);
                        string text = value is DateTime ? ((DateTime)value).ToString("yyyy-MM-dd HH:mm:ss") : Convert.ToString(value);
                        row[i] = text;
                        if (!string.IsNullOrEmpty(text)) empty = false;
                    }
                    if (!empty) table.Rows.Add(row);
                }
            }
            return table;
        }
    }
}
