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
    /// Excel 导入导出：读取上传的 Excel 文件（.xls / .xlsx）的第一个工作表，把列表导出为 Excel 文件下载。
    /// </summary>
    public static class ExcelHelper
    {
        /// <summary>
        /// 读取 Excel 文件第一个工作表：第一行为列名，其后每行一条数据（全空的行略过）。
        /// </summary>
        public static DataTable LoadExcelFileToDataTable(string filePath)
        {
            DataTable table = new DataTable();
            using (FileStream stream = File.Open(filePath, FileMode.Open, FileAccess.Read, FileShare.Read))
            using (IExcelDataReader reader = ExcelReaderFactory.CreateReader(stream))
            {
                bool header = true;
                while (reader.Read())
                {
                    if (header)
                    {
                        for (int i = 0; i < reader.FieldCount; i++)
                        {
                            object name = reader.GetValue(i);
                            string columnName = name == null ? "Column" + (i + 1) : Convert.ToString(name).Trim();
                            while (table.Columns.Contains(columnName))
                            {
                                columnName += "_";
                            }
                            table.Columns.Add(columnName, typeof(string));
                        }
                        header = false;
                        continue;
                    }
                    DataRow row = table.NewRow();
                    bool empty = true;
                    for (int i = 0; i < table.Columns.Count && i < reader.FieldCount; i++)
                    {
                        object value = reader.GetValue(i);
                        string text = value == null ? string.Empty : (value is DateTime ? ((DateTime)value).ToString("yyyy-MM-dd HH:mm:ss") : Convert.ToString(value));
                        row[i] = text;
                        if (text.Trim().Length > 0) empty = false;
                    }
                    if (!empty) table.Rows.Add(row);
                }
            }
            return table;
        }

        /// <summary>
        /// 把各表各作为一个工作表写成 Excel（SpreadsheetML）文件，作为下载输出到当前响应并结束响应。
        /// title 非空时作为每个工作表的第一行。
        /// </summary>
        public static void ExportToExcel_AspNet(string fileName, List<DataTable> tables, string title = "")
        {
            StringBuilder xml = new StringBuilder();
            xml.Append("<?xml version=\"1.0\" encoding=\"utf-8\"?>\r\n<?mso-application progid=\"Excel.Sheet\"?>\r\n");
            xml.Append("<Workbook xmlns=\"urn:schemas-microsoft-com:office:spreadsheet\" xmlns:ss=\"urn:schemas-microsoft-com:office:spreadsheet\">\r\n");
            int sheetIndex = 0;
            foreach (DataTable table in tables)
            {
                sheetIndex++;
                string sheetName = string.IsNullOrEmpty(table.TableName) ? "Sheet" + sheetIndex : table.TableName;
                xml.Append("<Worksheet ss:Name=\"" + Escape(sheetName.Length > 31 ? sheetName.Substring(0, 31) : sheetName) + "\"><Table>\r\n");
                if (!string.IsNullOrEmpty(title))
                {
                    xml.Append("<Row><Cell><Data ss:Type=\"String\">" + Escape(title) + "</Data></Cell></Row>\r\n");
                }
                xml.Append("<Row>");
                foreach (DataColumn column in table.Columns)
                {
                    xml.Append("<Cell><Data ss:Type=\"String\">" + Escape(column.Caption) + "</Data></Cell>");
                }
                xml.Append("</Row>\r\n");
                foreach (DataRow row in table.Rows)
                {
                    xml.Append("<Row>");
                    foreach (DataColumn column in table.Columns)
                    {
                        object value = row[column];
                        bool number = value is int || value is long || value is decimal || value is double || value is float || value is short;
                        xml.Append("<Cell><Data ss:Type=\"" + (number ? "Number" : "String") + "\">"
                            + Escape(value == DBNull.Value ? string.Empty : Convert.ToString(value, System.Globalization.CultureInfo.InvariantCulture)) + "</Data></Cell>");
                    }
                    xml.Append("</Row>\r\n");
                }
                xml.Append("</Table></Worksheet>\r\n");
            }
            xml.Append("</Workbook>");

            HttpResponse response = HttpContext.Current.Response;
            response.Clear();
            response.ContentType = "application/vnd.ms-excel";
            response.ContentEncoding = Encoding.UTF8;
            string name = string.IsNullOrEmpty(fileName) ? "export" : fileName;
            response.AddHeader("Content-Disposition", "attachment; filename=" + HttpUtility.UrlEncode(name + ".xls", Encoding.UTF8));
            response.Write(xml.ToString());
            response.End();
        }

        private static string Escape(string text)
        {
            return System.Security.SecurityElement.Escape(text ?? string.Empty);
        }
    }
}
