/*
 * Exports data tables to the browser as an XML spreadsheet, and imports the first sheet of an .xls
 * or .xlsx file as an all-text DataTable. The export builds the whole workbook in memory, with one
 * worksheet per table and a caption header row. It then replaces the current response with the
 * workbook and ends the response. The import reads rows with ExcelDataReader and treats the first
 * row as column names.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using ExcelDataReader;
using System.Security;
using System.Text;
using System.Web;

namespace PRINENOR.Utils
{
    /// <summary>
    /// Excel 导入导出。
    /// </summary>
    public static class ExcelHelper
    {
        /// <summary>
        /// 把若干数据表导出为 Excel 文件（XML 电子表格，每个表一个工作表，列标题取列的 Caption），
        /// 作为附件写到当前响应并结束响应。
        /// </summary>
        /// <param name="fileName">文件名（不含扩展名），空时取当前时间</param>
        /// <param name="tables">要导出的数据表</param>
        /// <param name="sheetName">工作表名，空时取各表的表名</param>
        public static void ExportToExcel_AspNet(string fileName, List<DataTable> tables, string sheetName = "")
        {
            if (string.IsNullOrEmpty(fileName))
            {
                fileName = DateTime.Now.ToString("yyyyMMddHHmmss");
            }
            StringBuilder sb = new StringBuilder();
            sb.Append("<?xml version=\"1.0\" encoding=\"utf-8\"?>\r\n<?mso-application progid=\"Excel.Sheet\"?>\r\n");
            sb.Append("<Workbook xmlns=\"urn:schemas-microsoft-com:office:spreadsheet\" xmlns:ss=\"urn:schemas-microsoft-com:office:spreadsheet\">\r\n");
            int sheetNo = 0;
            foreach (DataTable table in tables)
            {
                sheetNo++;
                // With sheetName "Data" and three tables, the sheets are Data1, Data2 and Data3;
                // with one table the sheet is just Data. With no sheetName, each sheet takes its
                // table name, or Sheet when that name is empty.
                string name = !string.IsNullOrEmpty(sheetName) ? sheetName : (string.IsNullOrEmpty(table.TableName) ? "Sheet" : table.TableName);
                if (tables.Count > 1 && !string.IsNullOrEmpty(sheetName))
                {
                    name = name + sheetNo;
                }
                sb.Append("<Worksheet ss:Name=\"" + SecurityElement.Escape(name) + "\"><Table>\r\n<Row>");
                foreach (DataColumn column in table.Columns)
                {
                    sb.Append("<Cell><Data ss:Type=\"String\">" + SecurityElement.Escape(string.IsNullOrEmpty(column.Caption) ? column.ColumnName : column.Caption) + "</Data></Cell>");
                }
                sb.Append("</Row>\r\n");
                foreach (DataRow row in table.Rows)
                {
                    sb.Append("<Row>");
                    foreach (DataColumn column in table.Columns)
                    {
                        object value = row[column];
                        // Only these numeric types get the Number cell type; everything else,
                        // including bool, is written as String.
                        bool isNumber = value is int || value is long || value is short || value is decimal || value is double || value is float;
                        // DBNull becomes an empty cell, and dates use a fixed text form. Other
                        // values use the invariant culture, so a decimal such as 3.5 is written
                        // with a dot whatever the server culture is.
                        string text = value == DBNull.Value ? string.Empty
                            : (value is DateTime ? ((DateTime)value).ToString("yyyy-MM-dd HH:mm:ss") : Convert.ToString(value, System.Globalization.CultureInfo.InvariantCulture));
                        sb.Append("<Cell><Data ss:Type=\"" + (isNumber ? "Number" : "String") + "\">" + SecurityElement.Escape(text) + "</Data></Cell>");
                    }
                    sb.Append("</Row>\r\n");
                }
                sb.Append("</Table></Worksheet>\r\n");
            }
            sb.Append("</Workbook>");

            HttpResponse response = HttpContext.Current.Response;
            response.Clear();
            response.ContentType = "application/vnd.ms-excel";
            response.ContentEncoding = Encoding.UTF8;
            // The file name is URL-encoded so that non-ASCII names survive in the header, and .xls
            // is always appended.
            response.AppendHeader("Content-Disposition", "attachment;filename=" + HttpUtility.UrlEncode(fileName, Encoding.UTF8) + ".xls");
            response.Write(sb.ToString());
            response.End();
        }

        /// <summary>
        /// 读取 Excel 文件（.xls / .xlsx）第一个工作表的数据：首行为列名，其余各行的单元格都取为文本。
        /// </summary>
        public static DataTable LoadExcelFileToDataTable(string filePhyPath)
        {
            using (FileStream stream = File.Open(filePhyPath, FileMode.Open, FileAccess.Read))
            using (IExcelDataReader reader = ExcelReaderFactory.CreateReader(stream))
            {
                // Only the first result set is read, so the table takes the first worksheet's name
                // and later sheets are ignored.
                DataTable dt = new DataTable(reader.Name);
                bool isHeader = true;
                while (reader.Read())
                {
                    if (isHeader)
                    {
                        for (int i = 0; i < reader.FieldCount; i++)
                        {
                            dt.Columns.Add(Convert.ToString(reader.GetValue(i)));
                        }
                        isHeader = false;
                        continue;
                    }
                    DataRow row = dt.NewRow();
                    // Bounding by both counts drops any cells beyond the header width. Cells
                    // missing from a shorter row stay DBNull.
                    for (int i = 0; i < reader.FieldCount && i < dt.Columns.Count; i++)
                    {
                        object value = reader.GetValue(i);
                        // Null cells become empty strings. Every value is stored as text, with
                        // dates in the same format the export uses.
                        row[i] = value == null ? string.Empty
                            : (value is DateTime ? ((DateTime)value).ToString("yyyy-MM-dd HH:mm:ss") : Convert.ToString(value, System.Globalization.CultureInfo.InvariantCulture));
                    }
                    dt.Rows.Add(row);
                }
                return dt;
            }
        }
    }
}
