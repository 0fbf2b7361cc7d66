/*
 * Reads and writes rows of the prefixed Gift_Stocktaking_AdjustedBills table and maps them to
 * StocktakingAdjustedBillInfo objects. Single-row operations build named parameter arrays through
 * GetParameters or GetKeyParameter and pass them with fixed SQL text to SQLHelper. Insert runs on
 * the caller's transaction, while every other call opens its own connection. List and count
 * methods append a caller-supplied filter fragment and ORDER BY text to the base SELECT, or hand
 * the filter to the shared paging stored procedure. Every failure is rethrown as a plain Exception
 * whose message starts with CODE_PATH and the method name.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using PRINENOR.Utils;
using PRINENOR.Modules.Membershop.Core.Config;
using PRINENOR.Modules.Membershop.Core.Models.Gift;

namespace PRINENOR.Modules.Membershop.Core.DataAccess.Gift
{
  public class StocktakingAdjustedBill : DAOBase {
    /// <summary>
    /// RID is not in the column list, so the value the entity carries in RID is never written by an
    /// insert.
    /// </summary>
    private string SQL_INSERT = @"INSERT INTO " + Tb_Prefix + @"Gift_Stocktaking_AdjustedBills(MasterID,Bill_No,Bill_Type)VALUES(@MasterID,@Bill_No,@Bill_Type)";
    private string SQL_DELETE = @"DELETE FROM " + Tb_Prefix + @"Gift_Stocktaking_AdjustedBills WHERE RID=@RID"; 
    /// <summary>
    /// Finds one row by RID and overwrites MasterID, Bill_No and Bill_Type from the entity; RID
    /// itself is only used to find the row.
    /// </summary>
    private string SQL_UPDATE = @"UPDATE " + Tb_Prefix + @"Gift_Stocktaking_AdjustedBills SET MasterID=@MasterID,Bill_No=@Bill_No,Bill_Type=@Bill_Type WHERE RID=@RID"; 
    private string SQL_GETENTITY = @"SELECT * FROM " + Tb_Prefix + @"Gift_Stocktaking_AdjustedBills WHERE RID=@RID";
    private string SQL_EXISTS_BY_ID = @"SELECT * FROM " + Tb_Prefix + @"Gift_Stocktaking_AdjustedBills WHERE RID=@RID";
    private string SQL_EXISTS_BY_NAME = @"SELECT * FROM " + Tb_Prefix + @"Gift_Stocktaking_AdjustedBills WHERE ";
    private string SQL_GETLIST = @"SELECT * FROM " + Tb_Prefix + @"Gift_Stocktaking_AdjustedBills";
    private string SQL_GETLIST_CNT = @"SELECT COUNT(*) FROM " + Tb_Prefix + @"Gift_Stocktaking_AdjustedBills";
    /// <summary>
    /// {0} is filled with the row count by string.Format in GetTopXDataList, so 10 gives SELECT TOP
    /// 10 *.
    /// </summary>
    private string SQL_GET_TOPX_LIST = @"SELECT TOP {0} * FROM " + Tb_Prefix + @"Gift_Stocktaking_AdjustedBills";
    /// <summary>
    /// Name of the paging stored procedure, with the same table prefix; the four-argument
    /// GetDataList calls it.
    /// </summary>
    private string PRO_GETLIST = Tb_Prefix + @"Pager201301";

    private const string CODE_PATH="DAL.StocktakingAdjustedBill.";
    ///<summary>
    /// 参数缓存对象
    ///</summary>
    private SqlParameter[] parms = null;                      /// <summary>
    /// 添加
    /// </summary>
    /// <param name="entity">要实例化为添加数据的实体类</param>
    public bool Insert(StocktakingAdjustedBillInfo entity, SqlTransaction trans)
    {
    try
      {
        parms = GetParameters(entity);
        // Runs on the connection of the caller's transaction, so the row becomes permanent only
        // when the caller commits.
        int rowsAffected = SQLHelper.ExecuteNonQuery(trans, CommandType.Text, SQL_INSERT, parms);
        // True when the row was added; zero affected rows gives false.
        if (rowsAffected>0)
        {
           return true; 
        }
        else
        {
           return false;
        }
      }
      catch(Exception Exp)
      {
        // Only the message text goes into the new exception, for example
        // DAL.StocktakingAdjustedBill.Insert(...): followed by the original message; the original
        // exception object is not attached.
        throw new Exception(CODE_PATH+"Insert(...):"+Exp.Message);
      }
    }	
    /// <summary>
    /// 删除
    /// </summary>
    /// <param name="rID">编号</param>
    public bool Delete(int rID)
    {
    try
      {
         SqlParameter[] parms = GetKeyParameter(rID);       
         // Runs outside any transaction on its own connection; false means no row had this RID.
         int rowsAffected = SQLHelper.ExecuteNonQuery(DBConfig.ConnectionString, CommandType.Text,SQL_DELETE, parms);
         if (rowsAffected>0)
        {
           return true; 
        }
        else
        {
           return false;
        }
      }
      catch(Exception Exp)
      {
        throw new Exception(CODE_PATH+"Delete(...):"+Exp.Message);
      }
    }

    /// <summary>
    /// 根据实体类更新
    /// </summary>
    /// <param name="entity">实体类</param>
    public bool Update(StocktakingAdjustedBillInfo entity)
    {
    try
      {
        parms = GetParameters(entity);
         // False when no row matches entity.RID; nothing is inserted in that case.
         int rowsAffected = SQLHelper.ExecuteNonQuery(DBConfig.ConnectionString, CommandType.Text, SQL_UPDATE, parms);
        if (rowsAffected>0)
        {
           return true; 
        }
        else
        {
           return false;
        }
      }
      catch(Exception Exp)
      {
        throw new Exception(CODE_PATH+"Update(...):"+Exp.Message);
      }
    }

    /// <summary>
    /// 根据主键ID判断是否存在
    /// </summary>
    /// <param name="rID">编号</param>
    public bool ExistsByID(int rID)
    {
      bool exists=false;
      try
      {
        SqlParameter[] parms=GetKeyParameter(rID);       
        SqlDataReader	reader =	SQLHelper.ExecuteReader(DBConfig.ConnectionString, CommandType.Text,SQL_EXISTS_BY_ID, parms);
          // Existence depends only on whether the reader returns at least one row; the row's
          // columns are not read.
          if(reader.Read())
          {
            exists=true;
          }
          reader.Close();
          return exists;
      }
      catch(Exception Exp)
      {
        throw new Exception(CODE_PATH+"ExistsByID(...):"+Exp.Message);
      }
    }
    
    /// <summary>
    /// 根据主键ID获取实体类
    /// </summary>
    /// <param name="rID">编号</param>

    public StocktakingAdjustedBillInfo GetEntity(int rID)
    {
      // The entity is created before the query, so an RID that matches nothing returns this object
      // with its constructor values instead of null.
      StocktakingAdjustedBillInfo entity=new StocktakingAdjustedBillInfo();
      try
      {
        SqlParameter[] parms = GetKeyParameter(rID);
        SqlDataReader dr=SQLHelper.ExecuteReader(DBConfig.ConnectionString, CommandType.Text,SQL_GETENTITY, parms);
        if(dr.Read())
        {
          FillEntity(entity, dr);
        }
          dr.Close();
          return entity;
      }
      catch(Exception Exp)
      {
        throw new Exception(CODE_PATH+"GetEntity(...):"+Exp.Message);
      }
    }
    /// <summary>
    /// Copies the four columns of the current reader row; the caller must already have called Read
    /// and got true.
    /// </summary>
    private void FillEntity(StocktakingAdjustedBillInfo entity, SqlDataReader dr)
    {
        // Convert.ToInt32 throws on a DBNull RID or MasterID, while ToString turns a DBNull
        // Bill_No or Bill_Type into an empty string.
        entity.RID=Convert.ToInt32(dr["RID"]);
        entity.MasterID=Convert.ToInt32(dr["MasterID"]);
        entity.Bill_No=dr["Bill_No"].ToString();
        entity.Bill_Type=dr["Bill_Type"].ToString();
    }
    
    /// <summary>
    /// 根据条件获取数据列表
    /// 参数sqlFilter的值不能以"where"或"and"开头！
    /// 可使用 SqlFilterFormat（依次追加），SqlParameterFormat.AppendSqlFilter 函数
    /// </summary>
    /// <param name="sqlFilter">查询条件</param>
    public DataTable GetDataList(string sqlFilter, string orderBy)
    {
      // A null filter becomes empty, which leaves out the WHERE clause and returns every row.
      sqlFilter = sqlFilter == null ? string.Empty : sqlFilter;

      string sqlFilterUpper = sqlFilter.ToUpper().Trim();
      // The test runs on the trimmed upper-case copy, so " where x=1" is rejected too, and so is a
      // filter whose first column name merely begins with these letters.
      if(sqlFilterUpper.StartsWith("WHERE"))
      {
        // Thrown before the try block, so this message reaches the caller without the CODE_PATH
        // prefix.
        throw new Exception("参数[sqlFilter]的值不能以\"where\"开头！");
      }
      if(sqlFilterUpper.StartsWith("AND"))
      {
        throw new Exception("参数[sqlFilter]的值不能以\"and\"开头！");
      }

      string sql=SQL_GETLIST;
      if (!string.IsNullOrEmpty(sqlFilter))
      {
        // The filter is appended as raw SQL text: for sqlFilter "MasterID=5" and orderBy "RID
        // DESC" the query becomes SELECT * FROM <prefix>Gift_Stocktaking_AdjustedBills WHERE 1=1
        // AND MasterID=5 ORDER BY RID DESC.
        sql=sql + " WHERE 1=1 AND " + sqlFilter;
      }

      if(!string.IsNullOrEmpty(orderBy))
      {
        sql = sql + " ORDER BY " + orderBy;
      }
      try
      {
        DataSet ds=SQLHelper.ExecuteDataset(DBConfig.ConnectionString, CommandType.Text,sql);
        return ds.Tables[0];
      }
      catch(Exception Exp)
      {
        throw new Exception(CODE_PATH+"GetDataList(...):"+Exp.Message);
      }
    }

    public DataTable GetDataList(int currPage, int pageSize, string sqlFilter, string orderBy)
    {
      sqlFilter = sqlFilter == null ? string.Empty : sqlFilter;

      string sqlFilterUpper = sqlFilter.ToUpper().Trim();
      if(sqlFilterUpper.StartsWith("WHERE"))
      {
        throw new Exception("参数[sqlFilter]的值不能以\"where\"开头！");
      }
      if(sqlFilterUpper.StartsWith("AND"))
      {
        throw new Exception("参数[sqlFilter]的值不能以\"and\"开头！");
      }  

      // The procedure gets the filter without a WHERE keyword, with RID named as the key column;
      // currPage and pageSize are passed unchanged.
      SqlParameter[] parms =  new SqlParameter[]
			{		
                SQLHelper.MakeInParam("@TableName", SqlDbType.VarChar,Tb_Prefix + @"Gift_Stocktaking_AdjustedBills"),//表名
                SQLHelper.MakeInParam("@SqlFilter",SqlDbType.VarChar,sqlFilter),
                SQLHelper.MakeInParam("@KeyFieldName", SqlDbType.VarChar,"RID"),//主键字段
                SQLHelper.MakeInParam("@OrderBy", SqlDbType.VarChar,orderBy),//排序字段
                SQLHelper.MakeInParam("@PageIndex", SqlDbType.Int,currPage),
                SQLHelper.MakeInParam("@PageSize", SqlDbType.Int, pageSize)
			};
      try
      {
        // Uses the inherited ConnectionString member, not the DBConfig.ConnectionString that the
        // other methods use.
        DataSet ds=SQLHelper.ExecuteDataset(ConnectionString, CommandType.StoredProcedure,PRO_GETLIST, parms);
        return ds.Tables[0];
      }
      catch(Exception Exp)
      {
        throw new Exception(CODE_PATH+"GetDataList(...):"+Exp.Message);
      }
    }
    
    /// <summary>
    /// 根据条件获取记录数量
    /// 参数sqlFilter的值不能以"where"或"and"开头！
    /// </summary>
    /// <param name="sqlFilter">查询条件</param>
    public int GetDataListCnt(string sqlFilter)
    {
      // Validation runs inside the try, so a rejected filter surfaces as
      // DAL.StocktakingAdjustedBill.GetDataListCnt(...): followed by the validation message.
      try
      {
        sqlFilter = sqlFilter == null ? string.Empty : sqlFilter;

        string sqlFilterUpper = sqlFilter.ToUpper().Trim();
        if(sqlFilterUpper.StartsWith("WHERE"))
        {
          throw new Exception("参数[sqlFilter]的值不能以\"where\"开头！");
        }
        if(sqlFilterUpper.StartsWith("AND"))
        {
          throw new Exception("参数[sqlFilter]的值不能以\"and\"开头！");
        }

        if (!string.IsNullOrEmpty(sqlFilter))
        {
          // Unlike GetDataList, there is no 1=1 term: "MasterID=5" yields SELECT COUNT(*) FROM
          // <prefix>Gift_Stocktaking_AdjustedBills WHERE MasterID=5, and an empty filter counts
          // all rows.
          sqlFilter = "WHERE " + sqlFilter;
        }
        string sql = SQL_GETLIST_CNT + " " + sqlFilter;       
        // COUNT(*) comes back as a boxed int, so a direct unboxing cast is enough.
        return (int)(SQLHelper.ExecuteScalar(ConnectionString, CommandType.Text, sql));
      }
      catch(Exception Exp)
      {
        throw new Exception(CODE_PATH+"GetDataListCnt(...):"+Exp.Message);
      }
    }
    
    /// <summary>
	/// 根据条件获取数据列表的前几条 
	/// 参数sqlFilter的值不能以"where"或"and"开头！
	/// 可使用 SqlFilterFormat（依次追加），SqlParameterFormat.AppendSqlFilter 函数
	/// </summary>
	/// <param name="topNum">获取最前的记录数</param>
	/// <param name="sqlFilter">查询条件</param>
	public DataTable GetTopXDataList(int topNum, string sqlFilter, string orderBy)
	{
	    sqlFilter = sqlFilter == null ? string.Empty : sqlFilter;

      string sqlFilterUpper = sqlFilter.ToUpper().Trim();
      if(sqlFilterUpper.StartsWith("WHERE"))
      {
        throw new Exception("参数[sqlFilter]的值不能以\"where\"开头！");
      }
      if(sqlFilterUpper.StartsWith("AND"))
      {
        throw new Exception("参数[sqlFilter]的值不能以\"and\"开头！");
      }

      // topNum is written into the SQL text, so 10 gives SELECT TOP 10 *; the filter and ORDER BY
      // are then appended as in GetDataList.
      string sql = string.Format(SQL_GET_TOPX_LIST, topNum.ToString());
      if (!string.IsNullOrEmpty(sqlFilter))
      {
        sql=sql + " WHERE 1=1 AND " + sqlFilter;
      }

      if(!string.IsNullOrEmpty(orderBy))
      {
        sql = sql + " ORDER BY " + orderBy;
      }
      try
      {
        DataSet ds=SQLHelper.ExecuteDataset(DBConfig.ConnectionString, CommandType.Text,sql);
        return ds.Tables[0];
      }
      catch(Exception Exp)
      {
        throw new Exception(CODE_PATH+"GetTopXDataList(...):"+Exp.Message);
      }
    }
    
    private SqlParameter[] GetParameters(StocktakingAdjustedBillInfo entity)
    {
      // Parameters are bound by name, so each @ name must match a placeholder in SQL_INSERT or
      // SQL_UPDATE; only the update refers to @RID.
      return new SqlParameter[]
			{
				SQLHelper.MakeInParam("@RID",SqlDbType.Int,entity.RID ),
				SQLHelper.MakeInParam("@MasterID",SqlDbType.Int,entity.MasterID ),
				SQLHelper.MakeInParam("@Bill_No",SqlDbType.VarChar,entity.Bill_No ),
				SQLHelper.MakeInParam("@Bill_Type",SqlDbType.VarChar,entity.Bill_Type )
			};
    }
    private SqlParameter[] GetKeyParameter(int rID)
    {
      return new SqlParameter[]
			{
				SQLHelper.MakeInParam("@RID",SqlDbType.Int,rID)
			};
    }
    /// <summary>
    /// DataRow转换为实体类
    /// </summary>
    /// <param name="row">判断数据行是否存在再传入</param>
    /// <returns></returns>
    public StocktakingAdjustedBillInfo ConvertDataRowToEntity(DataRow row)
    {

      // Unlike FillEntity, each column is copied only when it is not DBNull, and the constructor's
      // value stays otherwise. The row must still contain all four columns, because the DataRow
      // indexer throws ArgumentException for an unknown column name.
      StocktakingAdjustedBillInfo entity=new StocktakingAdjustedBillInfo();
      if (row["RID"] != DBNull.Value)
      {
        entity.RID = Convert.ToInt32(row["RID"]);
      }
      if (row["MasterID"] != DBNull.Value)
      {
        entity.MasterID = Convert.ToInt32(row["MasterID"]);
      }
      if (row["Bill_No"] != DBNull.Value)
      {
        entity.Bill_No = row["Bill_No"].ToString();
      }
      if (row["Bill_Type"] != DBNull.Value)
      {
        entity.Bill_Type = row["Bill_Type"].ToString();
      }
      return entity;
    }
    /// <summary>
    /// Static fields are initialized before any instance is built, so the instance SQL strings
    /// above already see the prefix even though this line comes last.
    /// </summary>
    private static string Tb_Prefix = DBConfig.Tb_Prefix;

  }
 }
