/*
 * Keeps a ledger of member point changes in the Member_Point_Book table, keyed by the integer RID,
 * and adjusts the Account_Points total in Member_BasicInfo. Insert and UpdateMemberPointInfo run
 * on a SqlTransaction the caller owns, so a ledger row and the matching balance change can be
 * committed or rolled back together. The other methods open their own connection from
 * DBConfig.ConnectionString or the inherited ConnectionString. List and count methods splice a
 * caller filter into SQL after rejecting a leading WHERE or AND, and errors are rethrown as plain
 * Exceptions carrying a "DAL.MemberPointBook." prefix and the original message.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using PRINENOR.Utils;
using PRINENOR.Modules.ObneVel.Core.Model;
using PRINENOR.Modules.ObneVel.Core.Config;

namespace PRINENOR.Modules.ObneVel.Core.DataAccess
{
    /// <summary>
    /// 会员积分记录
    /// </summary>
    public class MemberPointBook : DAOBase
    {
        private const string CODE_PATH = "DAL.MemberPointBook.";
        /// <summary>
        /// It is static so that the instance SQL fields, including those declared further down the
        /// class, are built with the prefix when an instance is created.
        /// </summary>
        private static string Tb_Prefix = DBConfig.Tb_Prefix;
        public MemberPointBook()
        {
        }

        //插入语句
        private string SQL_INSERT = @"INSERT INTO " + Tb_Prefix + "Member_Point_Book(MemberID,This_Quantity,Pre_Quantity,After_Quantity,Operate_Date,Operator_Code,Operator_Name,Shop_Code,Shop_Name,Remark)" +
                                    @"VALUES(@MemberID,@This_Quantity,@Pre_Quantity,@After_Quantity,@Operate_Date,@Operator_Code,@Operator_Name,@Shop_Code,@Shop_Name,@Remark)";
        //删除语句
        private string SQL_DELETE = "DELETE FROM " + Tb_Prefix + "Member_Point_Book WHERE RID=@RID";
        //更新语句
        private string SQL_UPDATE = "UPDATE " + Tb_Prefix + "Member_Point_Book SET MemberID=@MemberID,This_Quantity=@This_Quantity,Pre_Quantity=@Pre_Quantity,After_Quantity=@After_Quantity,Operate_Date=@Operate_Date,Operator_Code=@Operator_Code,Operator_Name=@Operator_Name,Shop_Code=@Shop_Code,Shop_Name=@Shop_Name,Remark=@Remark WHERE RID=@RID";

        /// <summary>
        /// This instance field is reused by Insert, Update and UpdateMemberPointInfo, and the
        /// non-paged GetDataList passes it as its parameter list.
        /// </summary>
        private SqlParameter[] parms;

        /// <summary>
        /// 插入
        /// </summary>
        public bool Insert(MemberPointBookInfo entity, SqlTransaction trans)
        {
            try
            {
                parms = GetParameters(entity);
                // The command runs on the caller's transaction and its connection; committing or
                // rolling back is left to the caller.
                int result = SQLHelper.ExecuteNonQuery(trans, CommandType.Text, SQL_INSERT, parms);
                // Returns true only when the INSERT reports an affected row.
                return result > 0 ? true : false;
            }
            catch (System.Exception e)
            {
                throw new Exception("DAL.MemberPointBook.MemberPointBook.Insert(...):" + e.Message);
            }
        }

        /// <summary>
        /// 删除
        /// </summary>
        public bool Delete(int rID)
        {
            try
            {
                // It is named parms1 so the shared parms field is left as it was.
                SqlParameter[] parms1 = GetKeyParameter(rID);

                int result = SQLHelper.ExecuteNonQuery(DBConfig.ConnectionString, CommandType.Text, SQL_DELETE, parms1);
                // Returns false when no ledger row has this RID.
                return result > 0 ? true : false;
            }
            catch (System.Exception e)
            {
                throw new Exception("DAL.MemberPointBook.MemberPointBook.Delete(...):" + e.Message);
            }
        }

        /// <summary>
        /// 更新
        /// </summary>
        public bool Update(MemberPointBookInfo entity)
        {
            try
            {
                parms = GetParameters(entity);
                // Every column except RID is overwritten from the entity, so unset properties are
                // written over the stored values as they stand.
                int result = SQLHelper.ExecuteNonQuery(DBConfig.ConnectionString, CommandType.Text, SQL_UPDATE, parms);
                // Returns false when the entity's RID matches no row.
                return result > 0 ? true : false;
            }
            catch (System.Exception e)
            {
                throw new Exception("DAL.MemberPointBook.MemberPointBook.Update(...):" + e.Message);
            }
        }

        //判断是否存在某主键
        private string SQL_EXISTS_BY_ID = "SELECT * FROM " + Tb_Prefix + "Member_Point_Book WHERE RID=@RID";
        /// <summary>
        /// 判断是否存在某编码
        /// </summary>
        public bool ExistsByID(int rID)
        {
            bool result = false;
            try
            {
                SqlParameter[] parms1 = GetKeyParameter(rID);

                SqlDataReader dataReader = SQLHelper.ExecuteReader(DBConfig.ConnectionString, CommandType.Text, SQL_EXISTS_BY_ID, parms1);
                // Existence is decided by whether a first row comes back; its columns are not
                // read.
                if (dataReader.Read())
                {
                    result = true;
                }
                dataReader.Close();

                return result;
            }
            catch (System.Exception e)
            {
                throw new Exception("DAL.MemberPointBook.MemberPointBook.ExistsByID(...):" + e.Message);
            }
        }

        //判断是否存在某名称语句
        private string SQL_EXISTS_BY_NAME = "SELECT * FROM " + Tb_Prefix + "Member_Point_Book WHERE Operator_Name=@Operator_Name";
        /// <summary>
        /// 判断是否存在某名称
        /// </summary>
        public bool ExistsByName(string operator_Name)
        {
            bool result = false;
            try
            {
                // The check is true when any ledger row was recorded under exactly this
                // Operator_Name.
                SqlParameter[] parms1 =
                {
                    SQLHelper.MakeInParam("@Operator_Name",SqlDbType.VarChar,operator_Name),
                };

                SqlDataReader dataReader = SQLHelper.ExecuteReader(DBConfig.ConnectionString, CommandType.Text, SQL_EXISTS_BY_NAME, parms1);
                if (dataReader.Read())
                {
                    result = true;
                }
                dataReader.Close();

                return result;
            }
            catch (System.Exception e)
            {
                throw new Exception("DAL.MemberPointBook.MemberPointBook.ExistsByName(...):" + e.Message);
            }
        }

        //获取
        private string SQL_GETENTITY = "SELECT * FROM " + Tb_Prefix + "Member_Point_Book WHERE RID=@RID";
        /// <summary>
        /// 获取实体
        /// </summary>
        public MemberPointBookInfo GetEntity(int rID)
        {
            // The entity is created first, so a missing RID returns an empty entity rather than
            // null.
            MemberPointBookInfo entity = new MemberPointBookInfo();
            try
            {
                SqlParameter[] parms1 = GetKeyParameter(rID);

                SqlDataReader dataReader = SQLHelper.ExecuteReader(DBConfig.ConnectionString, CommandType.Text, SQL_GETENTITY, parms1);
                if (dataReader.Read())
                {
                    entity.RID = Convert.ToInt32(dataReader["RID"]);
                    entity.MemberID = dataReader["MemberID"].ToString();
                    entity.This_Quantity = Convert.ToInt32(dataReader["This_Quantity"]);
                    entity.Pre_Quantity = Convert.ToInt32(dataReader["Pre_Quantity"]);
                    entity.After_Quantity = Convert.ToInt32(dataReader["After_Quantity"]);
                    // A DBNull in Operate_Date, or in any of the three quantity columns above,
                    // makes the Convert call throw; that is reported through the catch.
                    entity.Operate_Date = Convert.ToDateTime(dataReader["Operate_Date"]);
                    entity.Operator_Code = dataReader["Operator_Code"].ToString();
                    entity.Operator_Name = dataReader["Operator_Name"].ToString();
                    entity.Shop_Code = dataReader["Shop_Code"].ToString();
                    entity.Shop_Name = dataReader["Shop_Name"].ToString();
                    entity.Remark = dataReader["Remark"].ToString();
                }
                dataReader.Close();

                return entity;
            }
            catch (System.Exception e)
            {
                throw new Exception("DAL.MemberPointBook.MemberPointBook.GetEntity(...):" + e.Message);
            }
        }

        //列表语句
        private string SQL_GETLIST = "SELECT * FROM " + Tb_Prefix + "Member_Point_Book";
        /// <summary>
        /// 获取列表
        /// </summary>
        public DataTable GetDataList(string sqlFilter, string orderBy)
        {
            //判断是否以 where 开头或 and 开头
            sqlFilter = sqlFilter == null ? string.Empty : sqlFilter;
            string sqlFilterUpper = sqlFilter.ToUpper().Trim();
            // The checks run on trimmed upper-case text, so a filter beginning with "where" or "
            // and" in any case is rejected before any SQL is built.
            if (sqlFilterUpper.StartsWith("WHERE"))
            {
                throw new Exception("参数[sqlFilter]的值不能以\"where\"开头！");
            }
            if (sqlFilterUpper.StartsWith("AND"))
            {
                throw new Exception("参数[sqlFilter]的值不能以\"and\"开头！");
            }

            string sqlText = SQL_GETLIST;

            if (!string.IsNullOrEmpty(sqlFilter))
            {
                // Example: "MemberID='M1'" with orderBy "Operate_Date Desc" gives "SELECT * FROM
                // <prefix>Member_Point_Book WHERE 1=1 AND MemberID='M1' ORDER BY Operate_Date
                // Desc".
                sqlText += (" WHERE 1=1 AND " + sqlFilter);
            }
            if (!string.IsNullOrEmpty(orderBy))
            {
                sqlText += " ORDER BY " + orderBy;
            }

            try
            {
                DataSet ds = SQLHelper.ExecuteDataset(DBConfig.ConnectionString, CommandType.Text, sqlText, parms);
                // Only the first table of the DataSet is returned.
                return ds.Tables[0];
            }
            catch (System.Exception e)
            {
                throw new Exception("DAL.MemberPointBook.MemberPointBook.GetDataList(...):" + e.Message);
            }
        }

        //分页存储过程名称
        private string PRO_GETLIST = Tb_Prefix + "Pager201301";
        /// <summary>
        /// 获取分页数据列表
        /// </summary>
        public DataTable GetDataList(int currPage, int pageSize, string sqlFilter, string orderBy)
        {
            //判断是否以 where 开头或 and 开头
            sqlFilter = sqlFilter == null ? string.Empty : sqlFilter;
            string sqlFilterUpper = sqlFilter.ToUpper().Trim();
            if (sqlFilterUpper.StartsWith("WHERE"))
            {
                throw new Exception("参数[sqlFilter]的值不能以\"where\"开头！");
            }
            if (sqlFilterUpper.StartsWith("AND"))
            {
                throw new Exception("参数[sqlFilter]的值不能以\"and\"开头！");
            }

            // The same paging procedure as for member levels is used, here with RID as the key
            // column and the prefixed Member_Point_Book table name.
            SqlParameter[] parms =
            {
                SQLHelper.MakeInParam("@TableName",SqlDbType.VarChar, Tb_Prefix + "Member_Point_Book"),
                SQLHelper.MakeInParam("@SqlFilter",SqlDbType.VarChar, sqlFilter),
                SQLHelper.MakeInParam("@KeyFieldName",SqlDbType.VarChar, "RID"),
                SQLHelper.MakeInParam("@OrderBy",SqlDbType.VarChar, orderBy),
                SQLHelper.MakeInParam("@PageIndex",SqlDbType.Int, currPage),
                SQLHelper.MakeInParam("@PageSize",SqlDbType.Int, pageSize),
            };
            try
            {
                // This call uses the inherited ConnectionString rather than
                // DBConfig.ConnectionString.
                DataSet ds = SQLHelper.ExecuteDataset(ConnectionString, CommandType.StoredProcedure, PRO_GETLIST, parms);
                return ds.Tables[0];
            }
            catch (System.Exception e)
            {
                throw new Exception("DAL.MemberPointBook.MemberPointBook.GetDataList(...):" + e.Message);
            }
        }

        //分页记录总数语句
        private string SQL_GETLIST_CNT = "SELECT COUNT(*) FROM " + Tb_Prefix + "Member_Point_Book";//不含 WHERE 子句
        /// <summary>
        /// 分页记录总数语句
        /// </summary>
        public int GetDataListCnt(string sqlFilter)
        {
            try
            {
                //判断是否以 where 开头或 and 开头
                sqlFilter = sqlFilter == null ? string.Empty : sqlFilter;
                // The checks sit inside the try, so their messages arrive wrapped with the
                // GetDataListCnt prefix.
                string sqlFilterUpper = sqlFilter.ToUpper().Trim();
                if (sqlFilterUpper.StartsWith("WHERE"))
                {
                    throw new Exception("参数[sqlFilter]的值不能以\"where\"开头！");
                }
                if (sqlFilterUpper.StartsWith("AND"))
                {
                    throw new Exception("参数[sqlFilter]的值不能以\"and\"开头！");
                }
                if (!string.IsNullOrEmpty(sqlFilter))
                {
                    sqlFilter = "WHERE " + sqlFilter;
                }

                // Example: "MemberID='M1'" becomes "SELECT COUNT(*) FROM <prefix>Member_Point_Book
                // WHERE MemberID='M1'"; with no filter, only a trailing space is appended.
                string sqlText = SQL_GETLIST_CNT + " " + sqlFilter;
                // SQL Server returns COUNT(*) as an int, which the cast unboxes.
                return (int)SQLHelper.ExecuteScalar(ConnectionString, CommandType.Text, sqlText);
            }
            catch (System.Exception e)
            {
                throw new Exception("DAL.MemberPointBook.MemberPointBook.GetDataListCnt(...):" + e.Message);
            }
        }

        private SqlParameter[] GetParameters(MemberPointBookInfo entity)
        {
            SqlParameter[] parms =
                    {
                        SQLHelper.MakeInParam("@RID",SqlDbType.Int, entity.RID),
                        SQLHelper.MakeInParam("@MemberID",SqlDbType.VarChar, entity.MemberID),
                        SQLHelper.MakeInParam("@This_Quantity",SqlDbType.Int, entity.This_Quantity),
                        SQLHelper.MakeInParam("@Pre_Quantity",SqlDbType.Int, entity.Pre_Quantity),
                        SQLHelper.MakeInParam("@After_Quantity",SqlDbType.Int, entity.After_Quantity),
                        SQLHelper.MakeInParam("@Operate_Date",SqlDbType.DateTime, entity.Operate_Date),
                        SQLHelper.MakeInParam("@Operator_Code",SqlDbType.VarChar, entity.Operator_Code),
                        SQLHelper.MakeInParam("@Operator_Name",SqlDbType.VarChar, entity.Operator_Name),
                        SQLHelper.MakeInParam("@Shop_Code",SqlDbType.VarChar, entity.Shop_Code),
                        SQLHelper.MakeInParam("@Shop_Name",SqlDbType.VarChar, entity.Shop_Name),
                        SQLHelper.MakeInParam("@Remark",SqlDbType.VarChar, entity.Remark),
                    };
            return parms;
        }
        private SqlParameter[] GetKeyParameter(int rID)
        {
            // This single integer @RID parameter is shared by Delete, ExistsByID and GetEntity.
            SqlParameter[] parms =
                    {
                        SQLHelper.MakeInParam("@RID",SqlDbType.Int, rID),
                    };
            return parms;
        }

        //更新会员积分语句
        private string SQL_UPDATE_POINTS = "UPDATE " + Tb_Prefix + "Member_BasicInfo SET Account_Points=Account_Points+{0} WHERE MemberID=@MemberID";
        /// <summary>
        /// 更新会员积分
        /// </summary>
        public bool UpdateMemberPointInfo(string memberID, int points, SqlTransaction trans)
        {
            try
            {
                // Only @MemberID is bound as a parameter; the points amount is formatted into the
                // SQL text below.
                parms = new SqlParameter[]{
                    SQLHelper.MakeInParam("@MemberID",SqlDbType.VarChar,memberID),
                };

                // Example: points 30 gives "SET Account_Points=Account_Points+30", and points -50
                // gives "Account_Points+-50", which SQL reads as subtracting 50; points 0 still
                // matches the row and counts as affected.
                string sqlText = string.Format(SQL_UPDATE_POINTS, points);
                // This runs on the caller's transaction, so it commits or rolls back together with
                // an Insert made under the same trans.
                int result = SQLHelper.ExecuteNonQuery(trans, CommandType.Text, sqlText, parms);
                // Returns false when no Member_BasicInfo row has this MemberID.
                return result > 0 ? true : false;
            }
            catch (System.Exception e)
            {
                // The message prefix here omits the repeated class name used by the other methods.
                throw new Exception("DAL.MemberPointBook.UpdateMemberPointInfo(...):" + e.Message);
            }
        }
    }
}
