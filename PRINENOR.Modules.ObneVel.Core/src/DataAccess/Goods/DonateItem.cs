/*
 * Data access for donation line items that sit under a donation master record. Single-row insert,
 * update, delete, existence checks and loading go straight to the items table by its RID key.
 * Listing, paging, counting and summing all run over the master table joined to the items table.
 * Insert joins a caller's SqlTransaction, while the other calls open their own connections from
 * the configured connection string. Every public method catches any failure and rethrows a plain
 * Exception whose message is the method path plus the original message, without the original as
 * inner exception.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using PRINENOR.Modules.ObneVel.Core.Config;
using PRINENOR.Modules.ObneVel.Core.Model.Goods;
using PRINENOR.Utils;

namespace PRINENOR.Modules.ObneVel.Core.DataAccess.Goods
{
  public class DonateItem : DAOBase
  {
    private static string Tb_Prefix = DBConfig.Tb_Prefix;
    private const string CODE_PATH = "DAL.DonateItem.";
    private string SQL_INSERT = string.Concat("INSERT INTO ", DBConfig.Tb_Prefix, "ChargeItem_Donate_Items(MasterID,Item_Type,Item_Category,Item_Code,Item_Name,Unit,Price,Quantity,Amount)VALUES(@MasterID,@Item_Type,@Item_Category,@Item_Code,@Item_Name,@Unit,@Price,@Quantity,@Amount)");
    private string SQL_DELETE = string.Concat("DELETE FROM ", DBConfig.Tb_Prefix, "ChargeItem_Donate_Items WHERE RID=@RID");
    /// <summary>
    /// Item_Type and Item_Category are not in the SET list, so an update keeps their stored values
    /// even though the entity's values are bound as parameters.
    /// </summary>
    private string SQL_UPDATE = string.Concat("UPDATE ", DBConfig.Tb_Prefix, "ChargeItem_Donate_Items SET MasterID=@MasterID,Item_Code=@Item_Code,Item_Name=@Item_Name,Unit=@Unit,Price=@Price,Quantity=@Quantity,Amount=@Amount WHERE RID=@RID");
    private string SQL_GETENTITY = string.Concat("SELECT * FROM ", DBConfig.Tb_Prefix, "ChargeItem_Donate_Items WHERE RID=@RID");
    private string SQL_EXISTS_BY_ID = string.Concat("SELECT * FROM ", DBConfig.Tb_Prefix, "ChargeItem_Donate_Items WHERE RID=@RID");
    private string SQL_EXISTS_BY_NAME = string.Concat("SELECT * FROM ", DBConfig.Tb_Prefix, "ChargeItem_Donate_Items WHERE Item_Name=@Item_Name");
    /// <summary>
    /// The master columns are listed by name and leave out m.RID, so the only RID in the result
    /// comes from i.*, the item key; the paged query relies on this when it names RID as its key
    /// field.
    /// </summary>
    private string SQL_GETLIST = string.Concat("SELECT m.Shop_Code,m.Shop_Name,m.Donate_Type,m.BizNo,m.CardNo,m.MemberID,m.Name,m.MobileNo,m.Customer_Type,m.Operate_Date,m.Operator_Code,m.Operator_Name,m.Remark,m.Bill_Status,m.Bill_Type,m.BCX_BizNo,m.CX_BizNo,m.Stock_Bill_No,m.Donate_BizNo,i.* FROM ", DBConfig.Tb_Prefix, "ChargeItem_Donate_Master m INNER JOIN ", DBConfig.Tb_Prefix, "ChargeItem_Donate_Items i ON m.RID=i.MasterID");
    private string SQL_GETLIST_CNT = string.Concat("SELECT COUNT(*) FROM ", DBConfig.Tb_Prefix, "ChargeItem_Donate_Master m INNER JOIN ", DBConfig.Tb_Prefix, "ChargeItem_Donate_Items i ON m.RID=i.MasterID");
    /// <summary>
    /// SUM over no matching rows yields NULL rather than zero, which GetTotalDonateAmount handles
    /// by keeping its default.
    /// </summary>
    private string SQL_GET_TOTAL_DONATEAMOUNT = string.Concat("SELECT SUM(i.Amount) as TotalDonateAmount FROM ", DBConfig.Tb_Prefix, "ChargeItem_Donate_Master m INNER JOIN ", DBConfig.Tb_Prefix, "ChargeItem_Donate_Items i ON m.RID=i.MasterID");
    /// <summary>
    /// Name of the paging stored procedure, built from the table prefix and called with the six
    /// parameters assembled in the paged GetDataList.
    /// </summary>
    private string PRO_GETLIST = string.Concat(DBConfig.Tb_Prefix, "Pager201301");
    /// <summary>
    /// Holds the parameter set last built by Insert or Update, which each overwrite on every call.
    /// </summary>
    private SqlParameter[] parms;

    public bool Insert(DonateItemInfo entity, SqlTransaction trans)
    {
      try
      {
        this.parms = this.GetParameters(entity);
        // Succeeds only when at least one row was written inside the caller's transaction; commit
        // or rollback is left to the caller.
        return SQLHelper.ExecuteNonQuery(trans, CommandType.Text, this.SQL_INSERT, this.parms) > 0;
      }
      catch (Exception ex)
      {
        throw new Exception("DAL.DonateItem.DonateItem.Insert(...):" + ex.Message);
      }
    }

    public bool Delete(int rID)
    {
      try
      {
        SqlParameter[] keyParms = this.GetKeyParameter(rID);
        // Returns false rather than throwing when no row has that RID.
        return SQLHelper.ExecuteNonQuery(DBConfig.ConnectionString, CommandType.Text, this.SQL_DELETE, keyParms) > 0;
      }
      catch (Exception ex)
      {
        throw new Exception("DAL.DonateItem.DonateItem.Delete(...):" + ex.Message);
      }
    }

    public bool Update(DonateItemInfo entity)
    {
      try
      {
        this.parms = this.GetParameters(entity);
        return SQLHelper.ExecuteNonQuery(DBConfig.ConnectionString, CommandType.Text, this.SQL_UPDATE, this.parms) > 0;
      }
      catch (Exception ex)
      {
        throw new Exception("DAL.DonateItem.DonateItem.Update(...):" + ex.Message);
      }
    }

    public bool ExistsByID(int rID)
    {
      bool exists = false;
      try
      {
        SqlParameter[] keyParms = this.GetKeyParameter(rID);
        SqlDataReader dr = SQLHelper.ExecuteReader(DBConfig.ConnectionString, CommandType.Text, this.SQL_EXISTS_BY_ID, keyParms);
        // Any returned row counts, so the check needs only a single Read and does not look at
        // column values.
        if (dr.Read())
          exists = true;
        dr.Close();
        return exists;
      }
      catch (Exception ex)
      {
        throw new Exception("DAL.DonateItem.DonateItem.ExistsByID(...):" + ex.Message);
      }
    }

    public bool ExistsByName(string item_Name)
    {
      bool exists = false;
      try
      {
        SqlParameter[] nameParms = new SqlParameter[1]
        {
          SQLHelper.MakeInParam("@Item_Name", SqlDbType.VarChar, item_Name)
        };
        SqlDataReader dr = SQLHelper.ExecuteReader(DBConfig.ConnectionString, CommandType.Text, this.SQL_EXISTS_BY_NAME, nameParms);
        if (dr.Read())
          exists = true;
        dr.Close();
        return exists;
      }
      catch (Exception ex)
      {
        throw new Exception("DAL.DonateItem.DonateItem.ExistsByName(...):" + ex.Message);
      }
    }

    public DonateItemInfo GetEntity(int rID)
    {
      // Created before the query, so a RID with no row returns an empty entity with default values
      // instead of null.
      DonateItemInfo donateItemInfo = new DonateItemInfo();
      try
      {
        SqlParameter[] keyParms = this.GetKeyParameter(rID);
        SqlDataReader dr = SQLHelper.ExecuteReader(DBConfig.ConnectionString, CommandType.Text, this.SQL_GETENTITY, keyParms);
        if (dr.Read())
        {
          // A NULL in one of the numeric columns makes Convert throw, which ends up as the wrapped
          // exception below.
          donateItemInfo.RID = Convert.ToInt32(dr["RID"]);
          donateItemInfo.MasterID = Convert.ToInt32(dr["MasterID"]);
          donateItemInfo.Item_Type = dr["Item_Type"].ToString();
          donateItemInfo.Item_Category = dr["Item_Category"].ToString();
          donateItemInfo.Item_Code = dr["Item_Code"].ToString();
          donateItemInfo.Item_Name = dr["Item_Name"].ToString();
          donateItemInfo.Unit = dr["Unit"].ToString();
          donateItemInfo.Price = Convert.ToDecimal(dr["Price"]);
          donateItemInfo.Quantity = Convert.ToDecimal(dr["Quantity"]);
          donateItemInfo.Amount = Convert.ToDecimal(dr["Amount"]);
        }
        dr.Close();
        return donateItemInfo;
      }
      catch (Exception ex)
      {
        throw new Exception("DAL.DonateItem.DonateItem.GetEntity(...):" + ex.Message);
      }
    }

    public DataTable GetDataList(string sqlFilter, string orderBy)
    {
      // A null filter is treated as empty, so the query runs over the whole join without a WHERE
      // clause.
      sqlFilter = sqlFilter == null ? string.Empty : sqlFilter;
      // The keyword check runs on the trimmed, upper-cased text, so " where x=1" is rejected just
      // like "WHERE x=1"; the caller supplies only the condition itself.
      string upper = sqlFilter.ToUpper().Trim();
      if (upper.StartsWith("WHERE"))
        throw new Exception("参数[sqlFilter]的值不能以\"where\"开头！");
      if (upper.StartsWith("AND"))
        throw new Exception("参数[sqlFilter]的值不能以\"and\"开头！");
      string sql = this.SQL_GETLIST;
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
        throw new Exception("DAL.DonateItem.DonateItem.GetDataList(...):" + ex.Message);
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
      // Wrapping the join in parentheses lets the procedure treat it as a derived table, which it
      // receives as the @TableName value.
      string tableName = "(" + this.SQL_GETLIST + ")";
      // Unlike the unpaged overload, the filter and ORDER BY text go to the procedure unchanged,
      // and combining them with the derived table happens there.
      SqlParameter[] pageParms = new SqlParameter[6]
      {
        SQLHelper.MakeInParam("@TableName", SqlDbType.VarChar, tableName),
        SQLHelper.MakeInParam("@SqlFilter", SqlDbType.VarChar, sqlFilter),
        SQLHelper.MakeInParam("@KeyFieldName", SqlDbType.VarChar, "RID"),
        SQLHelper.MakeInParam("@OrderBy", SqlDbType.VarChar, orderBy),
        SQLHelper.MakeInParam("@PageIndex", SqlDbType.Int, currPage),
        SQLHelper.MakeInParam("@PageSize", SqlDbType.Int, pageSize)
      };
      try
      {
        return SQLHelper.ExecuteDataset(this.ConnectionString, CommandType.StoredProcedure, this.PRO_GETLIST, pageParms).Tables[0];
      }
      catch (Exception ex)
      {
        throw new Exception("DAL.DonateItem.DonateItem.GetDataList(...):" + ex.Message);
      }
    }

    public int GetDataListCnt(string sqlFilter)
    {
      try
      {
        sqlFilter = sqlFilter == null ? string.Empty : sqlFilter;
        string upper = sqlFilter.ToUpper().Trim();
        if (upper.StartsWith("WHERE"))
          throw new Exception("参数[sqlFilter]的值不能以\"where\"开头！");
        if (upper.StartsWith("AND"))
          throw new Exception("参数[sqlFilter]的值不能以\"and\"开头！");
        if (!string.IsNullOrEmpty(sqlFilter))
          sqlFilter = "WHERE " + sqlFilter;
        string commandText = this.SQL_GETLIST_CNT + " " + sqlFilter;
        // COUNT(*) returns an int, so the cast on the scalar result matches the type SQL Server
        // sends back.
        return (int) SQLHelper.ExecuteScalar(this.ConnectionString, CommandType.Text, commandText);
      }
      catch (Exception ex)
      {
        throw new Exception("DAL.DonateItem.DonateItem.GetDataListCnt(...):" + ex.Message);
      }
    }

    private SqlParameter[] GetParameters(DonateItemInfo entity)
    {
      // Insert and Update share this one set of ten parameters, and each statement uses only the
      // names that appear in its text.
      return new SqlParameter[10]
      {
        SQLHelper.MakeInParam("@RID", SqlDbType.Int, entity.RID),
        SQLHelper.MakeInParam("@MasterID", SqlDbType.Int, entity.MasterID),
        SQLHelper.MakeInParam("@Item_Type", SqlDbType.VarChar, entity.Item_Type),
        SQLHelper.MakeInParam("@Item_Category", SqlDbType.VarChar, entity.Item_Category),
        SQLHelper.MakeInParam("@Item_Code", SqlDbType.VarChar, entity.Item_Code),
        SQLHelper.MakeInParam("@Item_Name", SqlDbType.VarChar, entity.Item_Name),
        SQLHelper.MakeInParam("@Unit", SqlDbType.VarChar, entity.Unit),
        SQLHelper.MakeInParam("@Price", SqlDbType.Decimal, entity.Price),
        SQLHelper.MakeInParam("@Quantity", SqlDbType.Decimal, entity.Quantity),
        SQLHelper.MakeInParam("@Amount", SqlDbType.Decimal, entity.Amount)
      };
    }

    private SqlParameter[] GetKeyParameter(int rID)
    {
      return new SqlParameter[1]
      {
        SQLHelper.MakeInParam("@RID", SqlDbType.Int, rID)
      };
    }

    public void GetTotalDonateAmount(string sqlFilter, out decimal totalDonateAmount)
    {
      // Set before anything runs, so an out value exists even on paths where no row or no sum is
      // read.
      totalDonateAmount = 0.0M;
      try
      {
        sqlFilter = sqlFilter == null ? string.Empty : sqlFilter;
        string upper = sqlFilter.ToUpper().Trim();
        if (upper.StartsWith("WHERE"))
          throw new Exception("参数[sqlFilter]的值不能以\"where\"开头！");
        if (upper.StartsWith("AND"))
          throw new Exception("参数[sqlFilter]的值不能以\"and\"开头！");
        if (!string.IsNullOrEmpty(sqlFilter))
          sqlFilter = "WHERE " + sqlFilter;
        string commandText = this.SQL_GET_TOTAL_DONATEAMOUNT + " " + sqlFilter;
        SqlDataReader dr = SQLHelper.ExecuteReader(DBConfig.ConnectionString, CommandType.Text, commandText);
        // Only a non-NULL sum replaces the zero default, so a filter matching no items gives a
        // total of 0.
        if (dr.Read() && dr["TotalDonateAmount"] != null && dr["TotalDonateAmount"] != DBNull.Value)
          totalDonateAmount = Convert.ToDecimal(dr["TotalDonateAmount"]);
        dr.Close();
      }
      catch (Exception ex)
      {
        throw new Exception("DAL.DonateItem.DonateItem.GetTotalDonateAmount(...):" + ex.Message);
      }
    }
  }
}
