using System;
using System.Collections.Generic;
using System.Data;
using System.Text;
using System.Web;
using System.Xml;

namespace PRINENOR.Utils
{
    /// <summary>
    /// Excel 导出：把数据表写成 Excel 工作簿（XML 电子表格，每个数据表一个工作表）作为下载返回给浏览器。
    /// </summary>
    public static class ExcelHelper
    {
        /// <summary>
        /// 把数据表导出到当前 HTTP 响应，以 fileName.xls 下载。列标题取列的 Caption。
        /// </summary>
        /// <param name="fileName">下载文件名（不含扩展名）</param>
        /// <param name="tables">要导出的数据表，每个一个工作表</param>
        /// <param name="title">不为空时写在每个工作表的第一行</param>
        public static void ExportToExcel_AspNet(string fileName, List<DataTable> tables, string title)
        {
            HttpResponse response = HttpContext.Current.Response;
            response.Clear();
            response.ContentType = "application/vnd.ms-excel";
            response.ContentEncoding = Encoding.UTF8;
            response.AddHeader("Content-Disposition", "attachment;filename=" + HttpUtility.UrlEncode((string.IsNullOrEmpty(fileName) ? "export" : fileName) + ".xls", Encoding.UTF8));

            const string ss = "urn:schemas-microsoft-com:office:spreadsheet";
            XmlWriterSettings settings = new XmlWriterSettings { Encoding = new UTF8Encoding(false), Indent = false };
            using (XmlWriter w = XmlWriter.Create(response.OutputStream, settings))
            {
                w.WriteStartDocument();
                w.WriteProcessingInstruction("mso-application", "progid=\"Excel.Sheet\"");
                w.WriteStartElement("Workbook", ss);
                w.WriteAttributeString("xmlns", "ss", null, ss);
                int sheetNo = 0;
                foreach (DataTable table in tables)
                {
                    sheetNo++;
                    w.WriteStartElement("Worksheet", ss);
                    w.WriteAttributeString("Name", ss, string.IsNullOrEmpty(table.TableName) ? "Sheet" + sheetNo : table.TableName);
                    w.WriteStartElement("Table", ss);
                    if (!string.IsNullOrEmpty(title))
                    {
                        WriteRow(w, ss, new object[] { title });
                    }
                    List<object> captions = new List<object>();
                    foreach (DataColumn column in table.Columns)
                    {
                        captions.Add(string.IsNullOrEmpty(column.Caption) ? column.ColumnName : column.Caption);
                    }
                    WriteRow(w, ss, captions.ToArray());
                    foreach (DataRow row in table.Rows)
                    {
                        WriteRow(w, ss, row.ItemArray);
                    }
                    w.WriteEndElement();
                    w.WriteEndElement();
                }
                w.WriteEndElement();
                w.WriteEndDocument();
            }
            response.End();
        }

        private static void WriteRow(XmlWriter w, string ss, object[] values)
        {
            w.WriteStartElement("Row", ss);
            foreach (object value in values)
            {
                bool isNumber = value is int || value is long || value is short || value is decimal || value is double || value is float;
                w.WriteStartElement("Cell", ss);
                w.WriteStartElement("Data", ss);
                w.WriteAttributeString("Type", ss, isNumber ? "Number" : "String");
                string text = value == null || value is DBNull ? string.Empty
                    : value is DateTime ? ((DateTime)value).ToString("yyyy-MM-dd HH:mm:ss")
                    : Convert.ToString(value, System.Globalization.CultureInfo.InvariantCulture);
                w.WriteString(text);
                w.WriteEndElement();
                w.WriteEndElement();
            }
            w.WriteEndElement();
        }
    }
}
