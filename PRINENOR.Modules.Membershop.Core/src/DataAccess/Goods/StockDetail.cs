/*
 * Stores and reads the rows of the ChargeItem_StockDetails table, each holding a count for one
 * spec code under a master stock record, and lists them joined to their stock, item and spec
 * views. Writes turn a StockDetailInfo into a parameter array through GetParameters and run on a
 * caller's SqlTransaction; Delete is the exception and runs on its own connection. Single-row
 * reads copy the first reader row into a new entity through FillEntity. List reads return the
 * first table of a DataSet built from SQL_GETLIST or the plain table, plus filter and order text
 * supplied by the caller. Every method rewraps a failure as a plain Exception whose message starts
 * with the method name and keeps only the original message.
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
    /// 数据访问类:StockDetail
    /// </summary>
    public class StockDetail : DAOBase
    {
        private const string CODE_PATH="DAL.StockDetaiv.";
        /// <summary>
        /// Tb_Prefix is static, so it is read from DBConfig once when the class is first used. It
        /// is therefore already set when the instance SQL strings below concatenate it.
        /// </summary>
        private static string Tb_Prefix=DBConfig.Tb_Prefix;
        #region  WriteSQL

            	#region  insert
            /// <summary>
            /// RID is not in the column list, so the new row's RID never comes from the entity.
            /// </summary>
            private string SQL_INSERT=@"INSERT INTO "+Tb_Prefix+@"ChargeItem_StockDetails(Master_StockID,Stock_Count,Item_SpecCode,Item_Spec)VALUES(@Master_StockID,@Stock_Count,@Item_SpecCode,@Item_Spec)";
                 #endregion

            	#region  delete
            private string SQL_DELETE=@"DELETE FROM "+Tb_Prefix+@"ChargeItem_StockDetails WHERE RID=@RID";
                     #endregion

            	#region  update
            /// <summary>
            /// Every data column of the row matched by RID is overwritten from the entity, so every
            /// field must be filled, not only the changed ones.
            /// </summary>
            private string SQL_UPDATE=@"UPDATE "+Tb_Prefix+@"ChargeItem_StockDetails SET Master_StockID=@Master_StockID,Stock_Count=@Stock_Count,Item_SpecCode=@Item_SpecCode,Item_Spec=@Item_Spec WHERE RID=@RID";
                 #endregion
        #endregion

        #region  ReadSQL

        	#region  getEntity
        private string SQL_GETENTITY=@"SELECT * FROM "+Tb_Prefix+@"ChargeItem_StockDetails WHERE RID=@RID";
        /// <summary>
        /// The pair of master stock and spec code is matched, but the caller reads only the first
        /// row, so if several rows share the pair only one comes back.
        /// </summary>
        private string SQL_GETENTITY_BY_SPECCODE = @"SELECT * FROM "+Tb_Prefix+@"ChargeItem_StockDetails WHERE Master_StockID=@Master_StockID AND Item_SpecCode=@Item_SpecCode";
        #endregion

        #region  exists
        private string SQL_EXISTS_BY_ID =@"SELECT * FROM "+Tb_Prefix+@"ChargeItem_StockDetails WHERE RID=@RID";
        private string SQL_EXISTS_BY_NAME =@"SELECT * FROM "+Tb_Prefix+@"ChargeItem_StockDetails WHERE ";
        #endregion

        #region  getList
                /// <summary>
                /// 备注1：若有其他关联查询，请在此指定视图或自定义函数；
                /// 备注2：此视图或自定义函数的查询结果必须包含以下字段，否则绑定列表时会出错
                /// Item_Code,Stock_Status,Stock_Shop_Code,Master_StockID,
                /// Stock_Count,Item_SpecCode,Item_Spec,Item_Name(SPU/Combine的名称),Category_Code(SPU/Combine的分类编码),
                /// Item_Type(SPU/Combine的编码),Unit(SPU/Combine的单位)，Spec_Price(规格售价)，Stock_Amount(规格库存额：可进行累加)
                /// </summary>
                private string SQL_GETLIST = @"SELECT * FROM(
SELECT 
stock.Item_Code,
stock.Stock_Status,
stock.Shop_Code as Stock_Shop_Code,
stockDetail.Master_StockID,
stockDetail.Stock_Count,
stockDetail.Item_SpecCode,
stockDetail.Item_Spec,
dict.Item_Name,
dict.Category_Code,
dict.Item_Type,
dict.Unit,
specs.Spec_Price,
specs.Spec_Price*stockDetail.Stock_Count as Stock_Amount 
FROM va_ChargeItem_Stock stock 
INNER JOIN va_ChargeItem_StockDetails stockDetail 
ON stock.RID=stockDetail.Master_StockID 
INNER JOIN va_ChargeItems dict 
ON stock.Item_Code=dict.Item_Code
INNER JOIN va_ChargeItem_Specs specs
ON stockDetail.Item_SpecCode=specs.Spec_Code
) AS T ";

                /// <summary>
                /// {0} takes a table expression; GetDataListCnt fills it with SQL_GETLIST in
                /// parentheses and an alias.
                /// </summary>
                private string SQL_GETLIST_CNT=@"SELECT COUNT(*) FROM {0}";
        #endregion

        #region  getTopXList
        /// <summary>
        /// {0} receives topNum. This queries the plain detail table, not the joined views, so
        /// filter and order text must name that table's own columns.
        /// </summary>
        private string SQL_GET_TOPX_LIST=@"SELECT TOP {0} * FROM "+Tb_Prefix+@"ChargeItem_StockDetails";
                #endregion

        #region 分页存储过程名
                /// <summary>
                /// The paging stored procedure name carries the same prefix as the tables.
                /// </summary>
                private string PRO_GETLIST = Tb_Prefix + "Pager201301";
                #endregion

        /*实体相关的处理写在这前面*/
        #endregion

        private SqlParameter[] parms;

        /// <summary>
        /// 添加库存明细
        /// </summary>
        /// <param name="entity"></param>
        /// <returns></returns>
        public bool Insert(StockDetailInfo entity, SqlTransaction trans)
        {
            // The statement runs on the caller's transaction, so the row stays only if the caller
            // commits. The result is true when at least one row is affected.
            try
            {
            parms = GetParameters(entity);
            int rows =SQLHelper.ExecuteNonQuery(trans, CommandType.Text, SQL_INSERT, parms);
                return rows > 0;
                
            }
            catch (Exception ex)
            {
                throw new Exception("DAL.StockDetail.Insert(...):" + ex.Message);
               
            }
        }

            /// <summary>
            /// 删除库存明细
            /// </summary>
            /// <param name="rID"></param>
            /// <returns></returns>
            public bool Delete(int rID)
            {
                // This runs on its own connection from DBConfig, not on a transaction. It
                // therefore takes effect at once and is not rolled back with a caller's Insert or
                // Update. The result is false when no row has that RID.
                try
                {
                   SqlParameter[] keyParms = GetKeyParameter(rID);
                   int rows = SQLHelper.ExecuteNonQuery(DBConfig.ConnectionString, CommandType.Text, SQL_DELETE, keyParms);
                    return rows > 0;

                }
                catch (Exception ex)
                {
                    throw new Exception("DAL.StockDetail.Delete(...):" + ex.Message);

                }
            }

            
            /// <summary>
            /// 更新 
            /// </summary>
            /// <param name="entity"></param>
            /// <returns></returns>
            public bool Update(StockDetailInfo entity, SqlTransaction trans)
            {
                // This follows the same transaction rule as Insert. The result is false when RID
                // matches no row, e.g. an entity whose RID was never loaded.
                try
                {
                    parms = GetParameters(entity);
                    int rows = SQLHelper.ExecuteNonQuery(trans, CommandType.Text, SQL_UPDATE, parms);
                    return rows>0;
                }
                catch (Exception ex)
                {
                    throw new Exception("DAL.StockDetail.Update(...):" + ex.Message);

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
                // The result turns true as soon as the reader yields a row; the selected columns
                // themselves are never read.
                bool exists = false;
                try
                {
                    SqlParameter[] keyParms = GetKeyParameter(rID);
                    using (SqlDataReader dr = SQLHelper.ExecuteReader(DBConfig.ConnectionString, CommandType.Text, SQL_EXISTS_BY_ID, keyParms))
                    {
                        if (dr.Read())
                            exists = true;
                    }
                    return exists;
                }
                catch (Exception ex)
                {
                    throw new Exception("DAL.StockDetail.ExistsByID(...):" + ex.Message);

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
            public StockDetailInfo GetEntity(int rID)
            {
                // The new entity is returned even when no row matches, so the result is never
                // null. Callers must tell a miss apart by the entity's fields.
                StockDetailInfo entity = new StockDetailInfo();
                try
                {
                    SqlParameter[] keyParms = GetKeyParameter(rID);
                    using(SqlDataReader dr=SQLHelper.ExecuteReader(DBConfig.ConnectionString,CommandType.Text,SQL_GETENTITY,keyParms))
                    {
                        if(dr.Read())
                        {
                            FillEntity(entity, dr);
                        }
                    }
                    return entity;
                 }
                catch (Exception ex)
                {
                    throw new Exception("DAL.StockDetail.GetEntity(...):" + ex.Message);


                }

            }
            #endregion

            #region ByMasterAndSpec
            /// <summary>
            /// 根据主库存ID及规格编码获得对象信息
            /// </summary>
            /// <param name="masterStockID"></param>
            /// <param name="itemSpecCode"></param>
            /// <param name="trans"></param>
            /// <returns></returns>
            public StockDetailInfo GetEntity(int masterStockID
                ,string  itemSpecCode,SqlTransaction trans)
            {
                StockDetailInfo entity = new StockDetailInfo();
                try
                {
                    SqlParameter[] keyParms = new SqlParameter[2];
                    // Both parameters must match, since the query filters on master stock ID and
                    // spec code together.
                    keyParms[0] = SQLHelper.MakeInParam("@Master_StockID", SqlDbType.Int, masterStockID);
                    keyParms[1] = SQLHelper.MakeInParam("@Item_SpecCode", SqlDbType.VarChar, itemSpecCode);
                    // The read goes through the caller's transaction, so rows inserted or updated
                    // earlier in that same transaction are visible before commit.
                    using (SqlDataReader dr = SQLHelper.ExecuteReader(trans, CommandType.Text, SQL_GETENTITY_BY_SPECCODE, keyParms))
                    {
                        if (dr.Read())
                        {
                            FillEntity(entity, dr);
                        }
                    }
                    return entity;
                }
                catch (Exception ex)
                {
                    throw new Exception("DAL.StockDetail.GetEntity(...):" + ex.Message);


                }

            }
            #endregion


            /// <summary>
            /// 填充实体
            /// </summary>
            /// <param name="entity"></param>
            /// <param name="dr"></param>
            private void FillEntity(StockDetailInfo entity, SqlDataReader dr)
            {
                // Convert throws on DBNull, so RID, Master_StockID and Stock_Count must be
                // non-null in the row. A NULL Item_SpecCode or Item_Spec becomes an empty string,
                // because that is what DBNull.ToString returns.
                entity.RID=Convert.ToInt32(dr["RID"]);
                entity.Master_StockID=Convert.ToInt32(dr["Master_StockID"]);
                entity.Stock_Count=Convert.ToDecimal(dr["Stock_Count"]);
                entity.Item_SpecCode=dr["Item_SpecCode"].ToString();
                entity.Item_Spec=dr["Item_Spec"].ToString();
                
             
            }


            #endregion

            #region getDataList：用于获取DataTable
            #region 根据sqlFilter及order获取DataList
            /// <summary>
            /// SQL_GETLIST inner-joins the stock, detail, item and spec views, so a detail lacking
            /// any match is absent from every list and count. It computes Stock_Amount as
            /// Spec_Price times Stock_Count: a price of 12.50 and a count of 4 give 50.00. Because
            /// the query ends in "AS T", filters use its output names such as Stock_Shop_Code. The
            /// filter "Stock_Count &gt; 0" with the order "Item_Code" yields SQL_GETLIST + " WHERE
            /// 1=1 AND Stock_Count &gt; 0 ORDER BY Item_Code". A null or empty filter and order add
            /// nothing.
            /// </summary>
            public DataTable GetDataList(string sqlFilter, string orderBy)
            {
                sqlFilter = sqlFilter == null ? string.Empty : sqlFilter;
                string sqlFilterUpper = sqlFilter.ToUpper().Trim();
                // The check runs on the trimmed, upper-cased copy, so " where x" is rejected as
                // well. These throws come before the try and keep their own message without the
                // method prefix.
                if (sqlFilterUpper.StartsWith("WHERE"))
                {
                    throw new Exception("参数[sqlFilter]的值不能以\"where\"开头！");
                }
                else if (sqlFilterUpper.StartsWith("AND"))
                {
                    throw new Exception("参数[sqlFilter]的值不能以\"and\"开头！");
                }

                string sqlGetList = SQL_GETLIST;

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
                // The command is plain text built by concatenation and sends no parameters.
                DataSet ds = SQLHelper.ExecuteDataset(DBConfig.ConnectionString, CommandType.Text, sqlGetList);
                return ds.Tables[0];
                }
                catch (Exception ex)
                {
                    throw new Exception("DAL.StockDetail.GetDataList(...):" + ex.Message);


                }

            }
            #endregion

            #region 根据sqlFilter及order获取DataList(for 页面)
            /// <summary>
            /// The filter rules are the same as in the other overload. Here, though, the filter
            /// reaches the procedure bare, without WHERE, and the list SQL goes as a parenthesized
            /// table expression, with Item_SpecCode as the key field name.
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

                string table = "(" + SQL_GETLIST + ")";
                SqlParameter[] parameters ={
                                               SQLHelper.MakeInParam("@TableName",SqlDbType.VarChar,table),
                                               SQLHelper.MakeInParam("@SqlFilter",SqlDbType.VarChar,sqlFilter),     
                                               SQLHelper.MakeInParam("@KeyFieldName",SqlDbType.VarChar,"Item_SpecCode"),
                                               SQLHelper.MakeInParam("@OrderBy",SqlDbType.VarChar,orderBy),
                                               SQLHelper.MakeInParam("@PageIndex",SqlDbType.Int,currPage),
                                               SQLHelper.MakeInParam("@PageSize",SqlDbType.Int,pageSize)
                };

                try
                {
                     // The inherited ConnectionString member is used here, not
                     // DBConfig.ConnectionString as in the other reads.
                     DataSet ds = SQLHelper.ExecuteDataset(ConnectionString, CommandType.StoredProcedure, PRO_GETLIST, parameters);
                    return ds.Tables[0];
                }
                catch (Exception ex)
                {
                    throw new Exception("DAL.StockDetail.GetDataList(...):" + ex.Message);

                }
            }
            #endregion

            #region sqlFilter-->获取RowCnt
            public int GetDataListCnt(string sqlFilter)
            {
                try
                {
                // The validation throws sit inside the try, so unlike GetDataList they arrive
                // wrapped with the method prefix.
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
                    sqlFilter = "WHERE " + sqlFilter;
                }
                // Reusing SQL_GETLIST and the same filter rules keeps this count equal to the
                // number of rows either GetDataList overload can return for that filter. With
                // "Stock_Status=1" the SQL becomes "SELECT COUNT(*) FROM (SELECT * FROM(...) AS T
                // ) as t WHERE Stock_Status=1".
                string table = "(" + SQL_GETLIST + ") as t";
                //以下代码维持不变
                string sqlGetListCnt = string.Format(SQL_GETLIST_CNT, table) + " " + sqlFilter;
                // COUNT(*) yields an SQL int, so the boxed scalar unboxes straight to int.
                return (int)SQLHelper.ExecuteScalar(ConnectionString, CommandType.Text, sqlGetListCnt);
               
                }
                catch (Exception ex)
                {
                    throw new Exception("DAL.StockDetail.GetDataListCnt(...):" + ex.Message);

                }
            }
            #endregion
          
            #endregion

            #region getTopXDataList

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


                // With topNum 10 and the filter "Stock_Count > 0" the SQL becomes "SELECT TOP 10 *
                // FROM " + prefix + "ChargeItem_StockDetails WHERE 1=1 AND Stock_Count > 0". An
                // order clause is appended after that when given.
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
                    throw new Exception("DAL.StockDetail.GetTopXDataList(...):" + ex.Message);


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
            private SqlParameter[] GetParameters(StockDetailInfo entity)
            {
                // One array serves both Insert and Update. Its names must match the placeholders
                // in SQL_INSERT and SQL_UPDATE, and Stock_Count is sent as Decimal to keep
                // fractional counts.
                SqlParameter[] parms ={
						SQLHelper.MakeInParam("@RID",SqlDbType.Int,entity.RID),
						SQLHelper.MakeInParam("@Master_StockID",SqlDbType.Int,entity.Master_StockID),
						SQLHelper.MakeInParam("@Stock_Count",SqlDbType.Decimal,entity.Stock_Count),
						SQLHelper.MakeInParam("@Item_SpecCode",SqlDbType.VarChar,entity.Item_SpecCode),
						SQLHelper.MakeInParam("@Item_Spec",SqlDbType.VarChar,entity.Item_Spec)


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
		/// Unlike FillEntity, this skips NULL columns and leaves those fields as StockDetailInfo's
		/// constructor set them. All five columns must exist in the row's table or indexing throws.
		/// GetTopXDataList rows qualify because they select * from the detail table, while
		/// SQL_GETLIST selects no RID column.
		/// </summary>
		public StockDetailInfo ConvertDataRowToEntity(DataRow row)
		{
			StockDetailInfo entity = new StockDetailInfo();
            if (row["RID"] != System.DBNull.Value)
            {
                entity.RID = Convert.ToInt32(row["RID"]);
            }
            if (row["Master_StockID"] != System.DBNull.Value)
            {
                entity.Master_StockID = Convert.ToInt32(row["Master_StockID"]);
            }
            if (row["Stock_Count"] != System.DBNull.Value)
            {
                entity.Stock_Count = Convert.ToDecimal(row["Stock_Count"]);
            }
            if (row["Item_SpecCode"] != System.DBNull.Value)
            {
                entity.Item_SpecCode = row["Item_SpecCode"].ToString();
            }
            if (row["Item_Spec"] != System.DBNull.Value)
            {
                entity.Item_Spec = row["Item_Spec"].ToString();
            }

			
			return entity;
		}
		#endregion
				
    }
}
