/*
 * Reads member vouchers by joining the voucher dictionary to voucher instances on Voucher_Code,
 * placing dictionary fields such as name and face value next to every instance column. The join is
 * wrapped as a derived table so that filters and sorts written by the caller can name any of those
 * columns directly. It offers a full list, a paged list through the shared paging stored
 * procedure, and a count, all of them read-only.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using PRINENOR.Utils;
using PRINENOR.Modules.Membershop.Core.Config;
using PRINENOR.Modules.Membershop.Core.Models;

namespace PRINENOR.Modules.Membershop.Core.DataAccess
{
	public class MemberVoucher:DAOBase
    {
        //此类的编码路径前缀
        private const string CODE_PATH = "DAL.MemberVoucher.";
		private static string Tb_Prefix = DBConfig.Tb_Prefix;
		
        //用于缓存输入参数的实例
        private SqlParameter[] parms;
       

        /// <summary>
        /// Wrapping the join as T lets the appended WHERE and ORDER BY use bare column names, with
        /// no dict or instance qualifiers.
        /// </summary>
        private string SQL_GETLIST = "SELECT * FROM (SELECT dict.Voucher_Name,dict.Face_Value,dict.Limit_MaxUseTimes_PerDay,dict.Limit_MinConsumeAmount_PerBill,instance.*  FROM "+ Tb_Prefix + "Voucher_Dict dict INNER JOIN " + Tb_Prefix +"Voucher_Instances instance ON dict.Voucher_Code=instance.Voucher_Code) AS T";

        /// <summary>
        /// GetDataListCnt fills {0} with the derived query and writes the result back into this
        /// field.
        /// </summary>
        private string SQL_GETLIST_CNT = "SELECT COUNT(*) FROM {0}";

        //此处的分页存储过程在数据库脚本中提供，请及时同步更新
        private string PRO_GETLIST = Tb_Prefix + "Pager201301";

		//构造函数
		public MemberVoucher()
		{
		}



        /// <summary>
        /// 获取查询数据集GetDataList.
        /// </summary>
        public DataTable GetDataList(string sqlFilter, string orderBy)
        {
            //处理参数
            sqlFilter = (sqlFilter == null) ? string.Empty : sqlFilter;
            string sqlFilterUpper = sqlFilter.ToUpper().Trim();
            if (sqlFilterUpper.StartsWith("WHERE")) { throw new Exception("参数[sqlFilter]的值不能以\"where\"开头！"); }
            if (sqlFilterUpper.StartsWith("AND")) { throw new Exception("参数[sqlFilter]的值不能以\"and\"开头！"); }
            string sqlCommand = SQL_GETLIST;
            if (!string.IsNullOrEmpty(sqlFilter))
            {
                // Filter "Face_Value>10" gives SELECT * FROM (…join…) AS T WHERE 1=1 AND
                // Face_Value>10; an empty filter leaves the join unfiltered.
                sqlCommand += " WHERE 1=1 AND " + sqlFilter;
            }
            if (!string.IsNullOrEmpty(orderBy))
            {
                sqlCommand += " ORDER BY " + orderBy;
            }
            try
            {
                DataSet ds = SQLHelper.ExecuteDataset(DBConfig.ConnectionString, CommandType.Text, sqlCommand);
                return ds.Tables[0];
            }

            catch (Exception ex)
            {
                throw new Exception("DAL.MemberVoucher.MemberVoucher.GetDataList(...):" + ex.Message);
            }
        }

		/// <summary>
        /// 写列表数据
        /// </summary>
		public DataTable GetDataList(int currPage,int pageSize,string sqlFilter, string orderBy) 
		{
			//处理参数
			sqlFilter = (sqlFilter == null) ? string.Empty : sqlFilter;
			string sqlFilterUpper = sqlFilter.ToUpper().Trim();
			if (sqlFilterUpper.StartsWith("WHERE")) { throw new Exception("参数[sqlFilter]的值不能以\"where\"开头！"); }
			if (sqlFilterUpper.StartsWith("AND")) { throw new Exception("参数[sqlFilter]的值不能以\"and\"开头！"); }

            // The parenthesized query is passed where the procedure takes a table name, with
            // VoucherNo as the key column.
            string _sqlQuery = "(" + SQL_GETLIST + ")";	
			//生成输入参数的实例
            SqlParameter[] parms = new SqlParameter[]
         				    	{
            				SQLHelper.MakeInParam("@TableName", SqlDbType.VarChar,_sqlQuery),
            				SQLHelper.MakeInParam("@SqlFilter", SqlDbType.VarChar, sqlFilter),
            				SQLHelper.MakeInParam("@KeyFieldName", SqlDbType.VarChar,  "VoucherNo"),
				            SQLHelper.MakeInParam("@OrderBy", SqlDbType.VarChar, orderBy),
				            SQLHelper.MakeInParam("@PageIndex", SqlDbType.Int, currPage),
				            SQLHelper.MakeInParam("@PageSize", SqlDbType.Int, pageSize)
         							};
			try
			{
				// Uses the ConnectionString member inherited from DAOBase, where the unpaged list
				// uses DBConfig.ConnectionString.
				DataSet ds = SQLHelper.ExecuteDataset(ConnectionString,CommandType.StoredProcedure,PRO_GETLIST, parms);
				return ds.Tables[0];	
			}
			
			catch (Exception ex)
			{
				throw new Exception("DAL.MemberVoucher.MemberVoucher.GetDataList(...):" + ex.Message);
			}
		}

        /// <summary>
        /// 获取查询数据集记录数GetDataListCnt.
        /// </summary>
        public int GetDataListCnt(string sqlFilter)
        {
            try
            {
                //处理参数
                sqlFilter = (sqlFilter == null) ? string.Empty : sqlFilter;
                string sqlFilterUpper = sqlFilter.ToUpper().Trim();
                // The guard sits inside the try, so a rejected filter comes back wrapped with the
                // GetDataListCnt prefix.
                if (sqlFilterUpper.StartsWith("WHERE")) { throw new Exception("参数[sqlFilter]的值不能以\"where\"开头！"); }
                if (sqlFilterUpper.StartsWith("AND")) { throw new Exception("参数[sqlFilter]的值不能以\"and\"开头！"); }
                if (!string.IsNullOrEmpty(sqlFilter))
                {
                    sqlFilter = "WHERE " + sqlFilter;
                }
                // The first call replaces {0} and stores the result; later calls find no
                // placeholder, so string.Format returns the same text. The command becomes SELECT
                // COUNT(*) FROM (SELECT * FROM (…join…) AS T) as t, plus an optional WHERE.
                SQL_GETLIST_CNT = string.Format(SQL_GETLIST_CNT, "(" + SQL_GETLIST + ") as t");
                string commandText = SQL_GETLIST_CNT + " " + sqlFilter;
                // SQL Server returns COUNT(*) as an int, so the scalar casts directly.
                return (int)SQLHelper.ExecuteScalar(ConnectionString, CommandType.Text, commandText);
            }

            catch (Exception ex)
            {
                throw new Exception("DAL.MemberVoucher.MemberVoucher.GetDataListCnt(...):" + ex.Message);
            }
        }
    }
}
