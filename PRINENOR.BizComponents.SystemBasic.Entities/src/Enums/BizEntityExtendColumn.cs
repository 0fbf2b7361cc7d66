/*
 * Defines the string codes for an extended column's data type and maps each one to a display
 * label. GetDataList calls Convert_Value_ToText for each code, so the table it returns holds codes
 * "1" to "5" in order, each beside its label, ready to bind to a choice list.
 */
using System;
using System.Data;

namespace PRINENOR.BizComponents.SystemBasic.Entities.Enums
{
	/// <summary>
	/// 实体扩展列
	/// </summary>
	public class BizEntityExtendColumn
    {
        #region
        public BizEntityExtendColumn()
        {
        }

        /// <summary>
        /// 列类型
        /// </summary>
        public class ColDataType
        {

            /// <summary>
            /// 文本	
            /// </summary>
            public const string Text = "1";

            /// <summary>
            /// 整数	
            /// </summary>
            public const string Integer = "2";

            /// <summary>
            /// 金额	
            /// </summary>
            public const string Decimal = "3";

            /// <summary>
            /// 日期	
            /// </summary>
            public const string DateTime = "4";

            /// <summary>
            /// 选项	
            /// </summary>
            public const string Options = "5";



            /// <summary>
            /// 获取数据列表
            /// </summary>
            /// <returns></returns>
            public static DataTable GetDataList()
            {
                // Callers read rows by the DataTypeValue and DataTypeText names, so both columns
                // are plain strings that match the const codes.
                DataTable myDataTable = new DataTable();
                myDataTable.Columns.Add("DataTypeValue", typeof(string));
                myDataTable.Columns.Add("DataTypeText", typeof(string));

                DataRow dr = myDataTable.NewRow();
                dr["DataTypeValue"] = Text;
                dr["DataTypeText"] = Convert_Value_ToText(Text);
                myDataTable.Rows.Add(dr);


                // Each entry needs a fresh NewRow, because a DataRow that is already in the table
                // cannot be added again and reusing the old one would throw.
                dr = myDataTable.NewRow();
                dr["DataTypeValue"] = Integer;
                dr["DataTypeText"] = Convert_Value_ToText(Integer);
                myDataTable.Rows.Add(dr);

                dr = myDataTable.NewRow();
                dr["DataTypeValue"] = Decimal;
                dr["DataTypeText"] = Convert_Value_ToText(Decimal);
                myDataTable.Rows.Add(dr);

                dr = myDataTable.NewRow();
                // Inside ColDataType, DateTime here means the string constant "4", not
                // System.DateTime, and Decimal shadows System.Decimal in the same way.
                dr["DataTypeValue"] = DateTime;
                dr["DataTypeText"] = Convert_Value_ToText(DateTime);
                myDataTable.Rows.Add(dr);
                
                dr = myDataTable.NewRow();
                dr["DataTypeValue"] = Options;
                dr["DataTypeText"] = Convert_Value_ToText(Options);
                myDataTable.Rows.Add(dr);

                return myDataTable;
            }

            public static string Convert_Value_ToText(string value)
            {
                // The codes must stay const so they can serve as case labels. A null value reaches
                // default, where ToString throws NullReferenceException, and any other unknown
                // code, such as "9", is returned unchanged.
                switch (value)
                {
                    case Text:
                        return "文本";

                    case Integer:
                        return "整数";

                    case Decimal:
                        return "金额";

                    case DateTime:
                        return "日期";

                    case Options:
                        return "选项";

                    default:
                        return value.ToString();
                }
            }

        }
        #endregion
    }

}
