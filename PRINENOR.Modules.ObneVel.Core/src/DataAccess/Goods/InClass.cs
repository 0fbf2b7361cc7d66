/*
 * Reads and writes rows of the prefixed ChargeItem_In_Class_Dict table as InClassInfo objects,
 * keyed by Class_Code. The single-row writes and the existence checks build SqlParameter arrays
 * through GetParameters or GetKeyParameter and run fixed parameterised statements. The list and
 * count methods splice a caller's filter text into the SQL, after refusing any filter that begins
 * with WHERE or AND. The instance field parms is shared: Insert and Update write it, and the
 * unpaged GetDataList passes it with its query. Each public method rethrows a failure as a plain
 * Exception whose message starts with the method path.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using PRINENOR.Modules.ObneVel.Core.Config;
using PRINENOR.Modules.ObneVel.Core.Model.Goods;
using PRINENOR.Utils;

namespace PRINENOR.Modules.ObneVel.Core.DataAccess.Goods
{
  public class InClass : DAOBase
  {
    /// <summary>
    /// Only the paged GetDataList reads this static copy. The SQL field initialisers below read
    /// DBConfig.Tb_Prefix directly.
    /// </summary>
    private static string Tb_Prefix = DBConfig.Tb_Prefix;
    private const string CODE_PATH = "DAL.InClass.";
    private string SQL_INSERT = string.Concat("INSERT INTO ", DBConfig.Tb_Prefix, "ChargeItem_In_Class_Dict(Class_Code,Class_Name,Is_SysDefine,Is_Show,Input_Code)VALUES(@Class_Code,@Class_Name,@Is_SysDefine,@Is_Show,@Input_Code)");
    private string SQL_DELETE = string.Concat("DELETE FROM ", DBConfig.Tb_Prefix, "ChargeItem_In_Class_Dict WHERE Class_Code=@Class_Code");
    private string SQL_UPDATE = string.Concat("UPDATE ", DBConfig.Tb_Prefix, "ChargeItem_In_Class_Dict SET Class_Code=@Class_Code,Class_Name=@Class_Name,Is_SysDefine=@Is_SysDefine,Is_Show=@Is_Show,Input_Code=@Input_Code WHERE Class_Code=@Class_Code");
    private string SQL_GETENTITY = string.Concat("SELECT * FROM ", DBConfig.Tb_Prefix, "ChargeItem_In_Class_Dict WHERE Class_Code=@Class_Code");
    /// <summary>
    /// This text is identical to SQL_GETENTITY. Existence is decided by whether the reader yields a
    /// first row, not by a count.
    /// </summary>
    private string SQL_EXISTS_BY_ID = string.Concat("SELECT * FROM ", DBConfig.Tb_Prefix, "ChargeItem_In_Class_Dict WHERE Class_Code=@Class_Code");
    private string SQL_EXISTS_BY_NAME = string.Concat("SELECT * FROM ", DBConfig.Tb_Prefix, "ChargeItem_In_Class_Dict WHERE Class_Name=@Class_Name");
    private string SQL_GETLIST = string.Concat("SELECT * FROM ", DBConfig.Tb_Prefix, "ChargeItem_In_Class_Dict");
    private string SQL_GETLIST_CNT = string.Concat("SELECT COUNT(*) FROM ", DBConfig.Tb_Prefix, "ChargeItem_In_Class_Dict");
    /// <summary>
    /// Name of the stored procedure behind the paged GetDataList, built from the table prefix.
    /// </summary>
    private string PRO_GETLIST = string.Concat(DBConfig.Tb_Prefix, "Pager201301");
    /// <summary>
    /// Instance state. Insert and Update assign it, and the unpaged GetDataList sends its current
    /// contents with the SELECT.
    /// </summary>
    private SqlParameter[] parms;

    public bool Insert(InClassInfo entity)
    {
      try
      {
        this.parms = this.GetParameters(entity);
        // Success means at least one affected row. A statement that affects 0 rows returns false
        // rather than throwing.
        return SQLHelper.ExecuteNonQuery(DBConfig.ConnectionString, CommandType.Text, this.SQL_INSERT, this.parms) > 0;
      }
      catch (Exception ex)
      {
        // Only the caught exception's message is carried over. Its type and stack trace are not
        // attached to the new Exception.
        throw new Exception("DAL.InClass.InClass.Insert(...):" + ex.Message);
      }
    }

    public bool Delete(string class_Code)
    {
      try
      {
        // Deletes by key. The result is false when no row has this Class_Code.
        SqlParameter[] keyParms = this.GetKeyParameter(class_Code);
        return SQLHelper.ExecuteNonQuery(DBConfig.ConnectionString, CommandType.Text, this.SQL_DELETE, keyParms) > 0;
      }
      catch (Exception ex)
      {
        throw new Exception("DAL.InClass.InClass.Delete(...):" + ex.Message);
      }
    }

    public bool Update(InClassInfo entity)
    {
      try
      {
        this.parms = this.GetParameters(entity);
        // The row is chosen by entity.Class_Code, so an unknown code updates nothing and gives
        // false.
        return SQLHelper.ExecuteNonQuery(DBConfig.ConnectionString, CommandType.Text, this.SQL_UPDATE, this.parms) > 0;
      }
      catch (Exception ex)
      {
        throw new Exception("DAL.InClass.InClass.Update(...):" + ex.Message);
      }
    }

    public bool ExistsByID(string class_Code)
    {
      bool exists = false;
      try
      {
        SqlParameter[] keyParms = this.GetKeyParameter(class_Code);
        SqlDataReader dr = SQLHelper.ExecuteReader(DBConfig.ConnectionString, CommandType.Text, this.SQL_EXISTS_BY_ID, keyParms);
        // One row is enough to answer. The reader is closed before the result is returned.
        if (dr.Read())
          exists = true;
        dr.Close();
        return exists;
      }
      catch (Exception ex)
      {
        throw new Exception("DAL.InClass.InClass.ExistsByID(...):" + ex.Message);
      }
    }

    public bool ExistsByName(string class_Name)
    {
      bool exists = false;
      try
      {
        // Any row whose Class_Name matches makes the result true, including when several rows
        // share the name.
        SqlParameter[] nameParms = new SqlParameter[1]
        {
          SQLHelper.MakeInParam("@Class_Name", SqlDbType.VarChar, class_Name)
        };
        SqlDataReader dr = SQLHelper.ExecuteReader(DBConfig.ConnectionString, CommandType.Text, this.SQL_EXISTS_BY_NAME, nameParms);
        if (dr.Read())
          exists = true;
        dr.Close();
        return exists;
      }
      catch (Exception ex)
      {
        throw new Exception("DAL.InClass.InClass.ExistsByName(...):" + ex.Message);
      }
    }

    public InClassInfo GetEntity(string class_Code)
    {
      // The entity is created before the query. When no row matches, the caller gets this unfilled
      // object, never null.
      InClassInfo inClassInfo = new InClassInfo();
      try
      {
        SqlParameter[] keyParms = this.GetKeyParameter(class_Code);
        SqlDataReader dr = SQLHelper.ExecuteReader(DBConfig.ConnectionString, CommandType.Text, this.SQL_GETENTITY, keyParms);
        if (dr.Read())
        {
          // ToString turns a database NULL into an empty string, so every field comes back as
          // text.
          inClassInfo.Class_Code = dr["Class_Code"].ToString();
          inClassInfo.Class_Name = dr["Class_Name"].ToString();
          inClassInfo.Is_SysDefine = dr["Is_SysDefine"].ToString();
          inClassInfo.Is_Show = dr["Is_Show"].ToString();
          inClassInfo.Input_Code = dr["Input_Code"].ToString();
        }
        dr.Close();
        return inClassInfo;
      }
      catch (Exception ex)
      {
        throw new Exception("DAL.InClass.InClass.GetEntity(...):" + ex.Message);
      }
    }

    public DataTable GetDataList(string sqlFilter, string orderBy)
    {
      // A null filter becomes empty, so the checks and the IsNullOrEmpty test below always have a
      // string to work on.
      sqlFilter = sqlFilter == null ? string.Empty : sqlFilter;
      // Trimming and upper-casing make " where x" and "And x" fail the same checks. The test is on
      // leading letters, so a filter that starts with a column name beginning with AND is refused
      // too.
      string upper = sqlFilter.ToUpper().Trim();
      if (upper.StartsWith("WHERE"))
        throw new Exception("参数[sqlFilter]的值不能以\"where\"开头！");
      if (upper.StartsWith("AND"))
        throw new Exception("参数[sqlFilter]的值不能以\"and\"开头！");
      string sql = this.SQL_GETLIST;
      // Example: filter Is_Show='1' with orderBy Class_Code gives SELECT * FROM
      // <prefix>ChargeItem_In_Class_Dict WHERE 1=1 AND Is_Show='1' ORDER BY Class_Code. With both
      // arguments empty, the bare SELECT returns the whole table.
      if (!string.IsNullOrEmpty(sqlFilter))
        sql = sql + " WHERE 1=1 AND " + sqlFilter;
      if (!string.IsNullOrEmpty(orderBy))
        sql = sql + " ORDER BY " + orderBy;
      try
      {
        return SQLHelper.ExecuteDataset(DBConfig.ConnectionString, CommandType.Text, sql, this.parms).Tables[0];
      }
      catch (Exception ex)
      {
        throw new Exception("DAL.InClass.InClass.GetDataList(...):" + ex.Message);
      }
    }

    public DataTable GetDataList(
      int currPage,
      int pageSize,
      string sqlFilter,
      string orderBy)
    {
      sqlFilter = sqlFilter == null ? string.Empty : sqlFilter;
      string upper = sqlFilter.ToUpper().Trim();
      if (upper.StartsWith("WHERE"))
        throw new Exception("参数[sqlFilter]的值不能以\"where\"开头！");
      if (upper.StartsWith("AND"))
        throw new Exception("参数[sqlFilter]的值不能以\"and\"开头！");
      // The procedure receives the filter without a WHERE, the prefixed table name and Class_Code
      // as the key field. currPage and pageSize pass through unchanged.
      SqlParameter[] pageParms = new SqlParameter[6]
      {
        SQLHelper.MakeInParam("@TableName", SqlDbType.VarChar, (InClass.Tb_Prefix + "ChargeItem_In_Class_Dict")),
        SQLHelper.MakeInParam("@SqlFilter", SqlDbType.VarChar, sqlFilter),
        SQLHelper.MakeInParam("@KeyFieldName", SqlDbType.VarChar, "Class_Code"),
        SQLHelper.MakeInParam("@OrderBy", SqlDbType.VarChar, orderBy),
        SQLHelper.MakeInParam("@PageIndex", SqlDbType.Int, currPage),
        SQLHelper.MakeInParam("@PageSize", SqlDbType.Int, pageSize)
      };
      try
      {
        // This uses the inherited ConnectionString, while the single-row methods use
        // DBConfig.ConnectionString.
        return SQLHelper.ExecuteDataset(this.ConnectionString, CommandType.StoredProcedure, this.PRO_GETLIST, pageParms).Tables[0];
      }
      catch (Exception ex)
      {
        throw new Exception("DAL.InClass.InClass.GetDataList(...):" + ex.Message);
      }
    }

    public int GetDataListCnt(string sqlFilter)
    {
      try
      {
        // Here the filter checks sit inside the try, so their exceptions come back wrapped with
        // the method prefix. In both GetDataList overloads they reach the caller unwrapped.
        sqlFilter = sqlFilter == null ? string.Empty : sqlFilter;
        string upper = sqlFilter.ToUpper().Trim();
        if (upper.StartsWith("WHERE"))
          throw new Exception("参数[sqlFilter]的值不能以\"where\"开头！");
        if (upper.StartsWith("AND"))
          throw new Exception("参数[sqlFilter]的值不能以\"and\"开头！");
        if (!string.IsNullOrEmpty(sqlFilter))
          sqlFilter = "WHERE " + sqlFilter;
        string commandText = this.SQL_GETLIST_CNT + " " + sqlFilter;
        // COUNT(*) returns an int, so the boxed scalar unboxes directly with this cast.
        return (int) SQLHelper.ExecuteScalar(this.ConnectionString, CommandType.Text, commandText);
      }
      catch (Exception ex)
      {
        throw new Exception("DAL.InClass.InClass.GetDataListCnt(...):" + ex.Message);
      }
    }

    private SqlParameter[] GetParameters(InClassInfo entity)
    {
      // The names match the placeholders in SQL_INSERT and SQL_UPDATE. All five values, the Is_
      // flags included, are sent as VarChar.
      return new SqlParameter[5]
      {
        SQLHelper.MakeInParam("@Class_Code", SqlDbType.VarChar, entity.Class_Code),
        SQLHelper.MakeInParam("@Class_Name", SqlDbType.VarChar, entity.Class_Name),
        SQLHelper.MakeInParam("@Is_SysDefine", SqlDbType.VarChar, entity.Is_SysDefine),
        SQLHelper.MakeInParam("@Is_Show", SqlDbType.VarChar, entity.Is_Show),
        SQLHelper.MakeInParam("@Input_Code", SqlDbType.VarChar, entity.Input_Code)
      };
    }

    private SqlParameter[] GetKeyParameter(string class_Code)
    {
      return new SqlParameter[1]
      {
        SQLHelper.MakeInParam("@Class_Code", SqlDbType.VarChar, class_Code)
      };
    }
  }
}
