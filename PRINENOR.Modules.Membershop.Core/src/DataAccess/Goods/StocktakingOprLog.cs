/*
 * Reads and writes rows of the stocktaking operation log table, whose name is DBConfig.Tb_Prefix
 * followed by ChargeItem_Stocktaking_OprLogs. Insert, Delete and the key lookups send fixed SQL
 * texts through SQLHelper, with parameters built by GetParameters or GetKeyParameter. The list and
 * count methods work differently: they append a caller-supplied filter and order clause to a base
 * SELECT, or pass them to a prefixed paging stored procedure. Rows come back as DataTables or as
 * StocktakingOprLogInfo objects, filled from a reader by FillEntity or from a DataRow by
 * ConvertDataRowToEntity. Every database call rethrows failures as a plain Exception whose message
 * starts with the class and method name.
 */
using System;
using System.Data.SqlClient;
using System.Data;
using PRINENOR.Utils;
using PRINENOR.Modules.Membershop.Core.Config;
using PRINENOR.Modules.Membershop.Core.Models;
using PRINENOR.Modules.Membershop.Core.Models.Goods;

namespace PRINENOR.Modules.Membershop.Core.DataAccess.Goods
{
    /// <summary>
    /// 数据访问类:StocktakingOprLog
    /// </summary>
    public class StocktakingOprLog : DAOBase
    {
        private const string CODE_PATH="DAL.StocktakingOprLog.";
        /// <summary>
        /// Read once, when the type is initialized. The SQL fields below concatenate it each time
        /// an instance is constructed, so DBConfig.Tb_Prefix must already hold its final value
        /// before this class is first used.
        /// </summary>
        private static string Tb_Prefix=DBConfig.Tb_Prefix;
        #region  WriteSQL

            	#region  insert
            private string SQL_INSERT=@"INSERT INTO "+Tb_Prefix+@"ChargeItem_Stocktaking_OprLogs(Stocktaking_BillID,Operator_Code,Operator_Name,Opr_Desc,Opr_IP,Opr_Date)VALUES(@Stocktaking_BillID,@Operator_Code,@Operator_Name,@Opr_Desc,@Opr_IP,@Opr_Date)";
                 #endregion

            	#region  delete
            private string SQL_DELETE=@"DELETE FROM "+Tb_Prefix+@"ChargeItem_Stocktaking_OprLogs WHERE RID=@RID";
                     #endregion

            	#region  update
            /// <summary>
            /// Matches the row by RID and rewrites every other column from the parameters
            /// GetParameters produces for the same entity.
            /// </summary>
            private string SQL_UPDATE=@"UPDATE "+Tb_Prefix+@"ChargeItem_Stocktaking_OprLogs SET Stocktaking_BillID=@Stocktaking_BillID,Operator_Code=@Operator_Code,Operator_Name=@Operator_Name,Opr_Desc=@Opr_Desc,Opr_IP=@Opr_IP,Opr_Date=@Opr_Date WHERE RID=@RID";
                 #endregion
        #endregion

        #region  ReadSQL

        	#region  getEntity
        private string SQL_GETENTITY=@"SELECT * FROM "+Tb_Prefix+@"ChargeItem_Stocktaking_OprLogs WHERE RID=@RID";
                #endregion

        #region  exists
        /// <summary>
        /// Selects whole rows, but ExistsByID only tests whether a first row comes back.
        /// </summary>
        private string SQL_EXISTS_BY_ID =@"SELECT * FROM "+Tb_Prefix+@"ChargeItem_Stocktaking_OprLogs WHERE RID=@RID";
        /// <summary>
        /// Several log rows can carry the same operator name, so a match here means at least one
        /// such row exists, not exactly one.
        /// </summary>
        private string SQL_EXISTS_BY_NAME =@"SELECT * FROM "+Tb_Prefix+@"ChargeItem_Stocktaking_OprLogs WHERE Operator_Name=@Operator_Name";
        #endregion

        #region  getList
                /// <summary>
                /// GetDataList appends its own WHERE and ORDER BY text to this base, so it must
                /// stay free of any clause.
                /// </summary>
                private string SQL_GETLIST=@"SELECT * FROM "+Tb_Prefix+@"ChargeItem_Stocktaking_OprLogs";
                /// <summary>
                /// GetDataListCnt appends a space and then its WHERE clause, so this base must also
                /// end right after the table name.
                /// </summary>
                private string SQL_GETLIST_CNT=@"SELECT COUNT(*) FROM "+Tb_Prefix+@"ChargeItem_Stocktaking_OprLogs";
                #endregion

        #region  getTopXList
        /// <summary>
        /// {0} is filled by string.Format in GetTopXDataList with the row cap, so 10 gives SELECT
        /// TOP 10 * FROM the prefixed table.
        /// </summary>
        private string SQL_GET_TOPX_LIST=@"SELECT TOP {0} * FROM "+Tb_Prefix+@"ChargeItem_Stocktaking_OprLogs";
                #endregion

        #region 分页存储过程名
                /// <summary>
                /// The paging stored procedure's name carries the same table prefix, so it must
                /// exist under that prefixed name in each configured database.
                /// </summary>
                private string PRO_GETLIST = Tb_Prefix + "Pager201301";
                #endregion

        /*实体相关的处理写在这前面*/
        #endregion

        private SqlParameter[] parms;

        /// <summary>
        /// 添加盘点操作日志
        /// </summary>
        /// <param name="entity"></param>
        /// <returns></returns>
        public bool Insert(StocktakingOprLogInfo entity, SqlTransaction trans)
        {
            // Runs on the caller's transaction, so the caller owns the connection, the commit and
            // the rollback; the row is only kept if that transaction commits.
            try
            {
            // The array is stored in the instance field parms, so each Insert call replaces
            // whatever an earlier call left there.
            parms = GetParameters(entity);
            int rows =SQLHelper.ExecuteNonQuery(trans, CommandType.Text, SQL_INSERT, parms);
                // True when the statement reports at least one affected row.
                return rows > 0;
                
            }
            catch (Exception ex)
            {
                // Only the caught exception's message is carried over; its type and stack trace
                // are not attached. Callers therefore receive a plain Exception prefixed with this
                // method's name.
                throw new Exception("DAL.StocktakingOprLog.Insert(...):" + ex.Message);
               
            }
        }

            /// <summary>
            /// 删除盘点操作日志
            /// </summary>
            /// <param name="rID"></param>
            /// <returns></returns>
            public bool Delete(int rID)
            {
                try
                {
                   SqlParameter[] keyParms = GetKeyParameter(rID);
                   // Runs on its own connection from DBConfig.ConnectionString, not inside any
                   // transaction. Returns false when no row has that RID.
                   int rows = SQLHelper.ExecuteNonQuery(DBConfig.ConnectionString, CommandType.Text, SQL_DELETE, keyParms);
                    return rows > 0;

                }
                catch (Exception ex)
                {
                    throw new Exception("DAL.StocktakingOprLog.Delete(...):" + ex.Message);

                }
            }

            #region exists:用于返回是否存在

            /// <summary>
            /// 是否存在此编码的数据
            /// 备注：可根据实际需求获取传入多个参数。
            /// 在继承重写的时候，此方法内部主要据参数值来判断是否存在相应数据。
            /// </summary>
            /// <returns></returns>
            public bool ExistsByID(int rID)
            {
                bool exists = false;
                try
                {
                    SqlParameter[] keyParms = GetKeyParameter(rID);
                    using (SqlDataReader dr = SQLHelper.ExecuteReader(DBConfig.ConnectionString, CommandType.Text, SQL_EXISTS_BY_ID, keyParms))
                    {
                        // A single Read is enough because any returned row means the RID exists.
                        // The using block closes the reader whether or not a row was found.
                        if (dr.Read())
                            exists = true;
                    }
                    return exists;
                }
                catch (Exception ex)
                {
                    throw new Exception("DAL.StocktakingOprLog.ExistsByID(...):" + ex.Message);

                }
            }


            /// <summary>
            /// 是否存在此操作员名称的数据
            /// 备注：可根据实际需求获取传入多个参数。
            /// 在继承重写的时候，此方法内部主要据参数值来判断是否存在相应数据。
            /// </summary>
            /// <returns></returns>
            public bool ExistsByName(string operator_Name)
            {
                bool exists = false;
                try
                {
                    // The name is bound as a VarChar parameter, so it is compared as a value
                    // rather than pasted into the SQL text.
                    SqlParameter[] keyParms ={
						SQLHelper.MakeInParam("@Operator_Name",SqlDbType.VarChar,operator_Name)};
                    using (SqlDataReader dr = SQLHelper.ExecuteReader(DBConfig.ConnectionString, CommandType.Text, SQL_EXISTS_BY_NAME, keyParms))
                    {
                        if (dr.Read())
                            exists = true;
                    }
                    return exists;
                }
                catch (Exception ex)
                {
                    throw new Exception("DAL.StocktakingOprLog.ExistsByName(...):" + ex.Message);

                }
            }

            #endregion

            #region getEntity：用于获取对象

            #region ByID
            /// <summary>
            /// 根据key获得对象信息
            /// </summary>
            /// <param name="rID">根据实际需要来确定参数</param>
            /// <returns></returns>
            public StocktakingOprLogInfo GetEntity(int rID)
            {
                // Created before the query, so a missing RID returns this unfilled entity instead
                // of null. A caller tells a miss from a hit only by checking the key or by calling
                // ExistsByID first.
                StocktakingOprLogInfo entity = new StocktakingOprLogInfo();
                try
                {
                    SqlParameter[] keyParms = GetKeyParameter(rID);
                    using(SqlDataReader dr=SQLHelper.ExecuteReader(DBConfig.ConnectionString,CommandType.Text,SQL_GETENTITY,keyParms))
                    {
                        // Only the first row read is mapped; any further rows are ignored.
                        if(dr.Read())
                        {
                            FillEntity(entity, dr);
                        }
                    }
                    return entity;
                 }
                catch (Exception ex)
                {
                    throw new Exception("DAL.StocktakingOprLog.GetEntity(...):" + ex.Message);


                }

            }
            #endregion


            /// <summary>
            /// 填充实体
            /// </summary>
            /// <param name="entity"></param>
            /// <param name="dr"></param>
            private void FillEntity(StocktakingOprLogInfo entity, SqlDataReader dr)
            {
                // Convert.ToInt32 and Convert.ToDateTime throw InvalidCastException on DBNull, so
                // RID, Stocktaking_BillID and Opr_Date must be non-null in the row. The string
                // columns use ToString, which turns DBNull into an empty string.
                entity.RID=Convert.ToInt32(dr["RID"]);
                entity.Stocktaking_BillID=Convert.ToInt32(dr["Stocktaking_BillID"]);
                entity.Operator_Code=dr["Operator_Code"].ToString();
                entity.Operator_Name=dr["Operator_Name"].ToString();
                entity.Opr_Desc=dr["Opr_Desc"].ToString();
                entity.Opr_IP=dr["Opr_IP"].ToString();
                entity.Opr_Date=Convert.ToDateTime(dr["Opr_Date"]);
                
             
            }


            #endregion

            #region getDataList：用于获取DataTable
            #region 根据sqlFilter及order获取DataList
            public DataTable GetDataList(string sqlFilter, string orderBy)
            {
                // A null filter is treated the same as an empty one, meaning no WHERE clause is
                // added.
                sqlFilter = sqlFilter == null ? string.Empty : sqlFilter;
                // The test runs on a trimmed, upper-cased copy, so " where RID=1" is rejected too.
                // It is a plain prefix check, so any filter whose text starts with the letters
                // WHERE or AND fails it.
                string sqlFilterUpper = sqlFilter.ToUpper().Trim();
                if (sqlFilterUpper.StartsWith("WHERE"))
                {
                    // This throw is outside the try below, so its message reaches the caller
                    // without the method-name prefix.
                    throw new Exception("参数[sqlFilter]的值不能以\"where\"开头！");
                }
                else if (sqlFilterUpper.StartsWith("AND"))
                {
                    throw new Exception("参数[sqlFilter]的值不能以\"and\"开头！");
                }

                string sqlGetList = SQL_GETLIST;

                if (!string.IsNullOrEmpty(sqlFilter))
                {
                    // With filter "Stocktaking_BillID=5" and orderBy "Opr_Date DESC", the final
                    // text is SELECT * FROM <prefix>ChargeItem_Stocktaking_OprLogs WHERE 1=1 AND
                    // Stocktaking_BillID=5 ORDER BY Opr_Date DESC.
                    sqlGetList = sqlGetList + " WHERE 1=1 AND " + sqlFilter;
                }
                if (!string.IsNullOrEmpty(orderBy))
                {
                    // orderBy is appended exactly as given, so it must be valid ORDER BY syntax
                    // for this table's columns.
                    sqlGetList = sqlGetList + " ORDER BY " + orderBy;
                }

                try
                {
                DataSet ds = SQLHelper.ExecuteDataset(DBConfig.ConnectionString, CommandType.Text, sqlGetList);
                // The query yields one result set, which ExecuteDataset places in the first table.
                return ds.Tables[0];
                }
                catch (Exception ex)
                {
                    throw new Exception("DAL.StocktakingOprLog.GetDataList(...):" + ex.Message);


                }

            }
            #endregion

            #region 根据sqlFilter及order获取DataList(for 页面)
            /// <summary>
            /// The paged variant: instead of building SQL here, it hands the raw filter and order
            /// text to the paging stored procedure.
            /// </summary>
            public DataTable GetDataList(int currPage, int pageSize, string sqlFilter, string orderBy)
            {

                sqlFilter = sqlFilter == null ? string.Empty : sqlFilter;
                string sqlFilterUpper = sqlFilter.ToUpper().Trim();
                if (sqlFilterUpper.StartsWith("WHERE"))
                {
                    throw new Exception("参数[sqlFilter]的值不能以\"where\"开头！");
                }
                else if (sqlFilterUpper.StartsWith("AND"))
                {
                    throw new Exception("参数[sqlFilter]的值不能以\"and\"开头！");
                }

                // The filter reaches the procedure without any WHERE prefix, which is why the same
                // leading WHERE/AND check runs first. KeyFieldName names RID as the key column the
                // procedure receives.
                SqlParameter[] parameters ={
                                               SQLHelper.MakeInParam("@TableName",SqlDbType.VarChar,Tb_Prefix+"ChargeItem_Stocktaking_OprLogs"),
                                               SQLHelper.MakeInParam("@SqlFilter",SqlDbType.VarChar,sqlFilter),     
                                               SQLHelper.MakeInParam("@KeyFieldName",SqlDbType.VarChar,"RID"),
                                               SQLHelper.MakeInParam("@OrderBy",SqlDbType.VarChar,orderBy),
                                               SQLHelper.MakeInParam("@PageIndex",SqlDbType.Int,currPage),
                                               SQLHelper.MakeInParam("@PageSize",SqlDbType.Int,pageSize)
                };

                try
                {
                     // Uses ConnectionString rather than DBConfig.ConnectionString, which the text
                     // queries in this class use.
                     DataSet ds = SQLHelper.ExecuteDataset(ConnectionString, CommandType.StoredProcedure, PRO_GETLIST, parameters);
                    return ds.Tables[0];
                }
                catch (Exception ex)
                {
                    throw new Exception("DAL.StocktakingOprLog.GetDataList(...):" + ex.Message);

                }
            }
            #endregion

            #region sqlFilter-->获取RowCnt
            public int GetDataListCnt(string sqlFilter)
            {
                // Here the validation throws inside the try, so unlike GetDataList its message
                // reaches the caller wrapped with the GetDataListCnt prefix.
                try
                {
                sqlFilter = sqlFilter == null ? string.Empty : sqlFilter;
                string sqlFilterUpper = sqlFilter.ToUpper().Trim();
                if (sqlFilterUpper.StartsWith("WHERE"))
                {
                    throw new Exception("参数[sqlFilter]的值不能以\"where\"开头！");
                }
                else if (sqlFilterUpper.StartsWith("AND"))
                {
                    throw new Exception("参数[sqlFilter]的值不能以\"and\"开头！");
                }

                if (!string.IsNullOrEmpty(sqlFilter))
                {
                    // Only WHERE is prepended here. "Stocktaking_BillID=5" yields SELECT COUNT(*)
                    // FROM <prefix>ChargeItem_Stocktaking_OprLogs WHERE Stocktaking_BillID=5, and
                    // an empty filter leaves just a trailing space after the table name.
                    sqlFilter = "WHERE " + sqlFilter;
                }

                //以下代码维持不变
                string sqlGetListCnt = SQL_GETLIST_CNT + " " + sqlFilter;
                // SQL Server returns COUNT(*) as int, which matches the unboxing cast; a result of
                // a different numeric type would make the cast throw.
                return (int)SQLHelper.ExecuteScalar(ConnectionString, CommandType.Text, sqlGetListCnt);
               
                }
                catch (Exception ex)
                {
                    throw new Exception("DAL.StocktakingOprLog.GetDataListCnt(...):" + ex.Message);

                }
            }
            #endregion
          
            #endregion

            #region getTopXDataList

            /// <summary>
            /// Same filter and order handling as GetDataList; the row cap is written into the SQL
            /// text itself rather than sent as a parameter.
            /// </summary>
            public DataTable GetTopXDataList(int topNum,string sqlFilter, string orderBy)
            {
                sqlFilter = sqlFilter == null ? string.Empty : sqlFilter;
                string sqlFilterUpper = sqlFilter.ToUpper().Trim();
                if (sqlFilterUpper.StartsWith("WHERE"))
                {
                    throw new Exception("参数[sqlFilter]的值不能以\"where\"开头！");
                }
                else if (sqlFilterUpper.StartsWith("AND"))
                {
                    throw new Exception("参数[sqlFilter]的值不能以\"and\"开头！");
                }


                // 10 gives SELECT TOP 10 * FROM the table. A cap of 0 returns an empty table, and
                // SQL Server rejects a negative cap, which surfaces as the wrapped exception
                // below.
                string sqlGetList = string.Format(SQL_GET_TOPX_LIST,topNum.ToString());

                if (!string.IsNullOrEmpty(sqlFilter))
                {
                    sqlGetList = sqlGetList + " WHERE 1=1 AND " + sqlFilter;
                }
                if (!string.IsNullOrEmpty(orderBy))
                {
                    sqlGetList = sqlGetList + " ORDER BY " + orderBy;
                }

                try
                {
                   DataSet ds = SQLHelper.ExecuteDataset(DBConfig.ConnectionString, CommandType.Text, sqlGetList);
                    return ds.Tables[0];
                }
                catch (Exception ex)
                {
                    throw new Exception("DAL.StocktakingOprLog.GetTopXDataList(...):" + ex.Message);


                }

            }
            #endregion

            #region GetParameters作为每个公用方法的重要参数

            #region GetParameters,设置参数值

            /// <summary>
            /// 设置参数值
            /// </summary>
            /// <param name="entity"></param>
            /// <returns></returns>
            private SqlParameter[] GetParameters(StocktakingOprLogInfo entity)
            {
                // Builds the seven column parameters, RID included, so one array serves both the
                // insert text and the RID-keyed update text. String columns are sent as VarChar
                // and Opr_Date as DateTime.
                SqlParameter[] parms ={
						SQLHelper.MakeInParam("@RID",SqlDbType.Int,entity.RID),
						SQLHelper.MakeInParam("@Stocktaking_BillID",SqlDbType.Int,entity.Stocktaking_BillID),
						SQLHelper.MakeInParam("@Operator_Code",SqlDbType.VarChar,entity.Operator_Code),
						SQLHelper.MakeInParam("@Operator_Name",SqlDbType.VarChar,entity.Operator_Name),
						SQLHelper.MakeInParam("@Opr_Desc",SqlDbType.VarChar,entity.Opr_Desc),
						SQLHelper.MakeInParam("@Opr_IP",SqlDbType.VarChar,entity.Opr_IP),
						SQLHelper.MakeInParam("@Opr_Date",SqlDbType.DateTime,entity.Opr_Date)


                    };

                return parms;
            }
            #endregion
            #endregion

		#region GetKeyParameter，设置键参数集
		private SqlParameter[] GetKeyParameter(int rID){
                SqlParameter[] parms ={ 
						SQLHelper.MakeInParam("@RID",SqlDbType.Int,rID)

                    };
                

            return parms;
        }
		#endregion
		
		#region GetDataTable-->DataRow
		
		/// <summary>
		/// Maps a row from the DataTables the list methods return. Each column is checked for
		/// DBNull first, so a null leaves that property at the default StocktakingOprLogInfo gives
		/// it, where FillEntity would throw. The row must still contain all seven columns, since
		/// the DataRow indexer throws on an unknown column name.
		/// </summary>
		public StocktakingOprLogInfo ConvertDataRowToEntity(DataRow row)
		{
			StocktakingOprLogInfo entity = new StocktakingOprLogInfo();
            if (row["RID"] != System.DBNull.Value)
            {
                entity.RID = Convert.ToInt32(row["RID"]);
            }
            if (row["Stocktaking_BillID"] != System.DBNull.Value)
            {
                entity.Stocktaking_BillID = Convert.ToInt32(row["Stocktaking_BillID"]);
            }
            if (row["Operator_Code"] != System.DBNull.Value)
            {
                entity.Operator_Code = row["Operator_Code"].ToString();
            }
            if (row["Operator_Name"] != System.DBNull.Value)
            {
                entity.Operator_Name = row["Operator_Name"].ToString();
            }
            if (row["Opr_Desc"] != System.DBNull.Value)
            {
                entity.Opr_Desc = row["Opr_Desc"].ToString();
            }
            if (row["Opr_IP"] != System.DBNull.Value)
            {
                entity.Opr_IP = row["Opr_IP"].ToString();
            }
            if (row["Opr_Date"] != System.DBNull.Value)
            {
                entity.Opr_Date = Convert.ToDateTime(row["Opr_Date"]);
            }

			
			return entity;
		}
		#endregion
				
    }
}
