/*
 * Reads and writes rows of the prefixed SMS_TelBookContacts table. Each row is a contact with a
 * name, mobile number, input code, remark, category code and shop code, keyed by the integer RID.
 * Entity methods turn an SMSTelBookContactInfo or an RID into parameter arrays through
 * GetParameters or GetKeyParameter, then run the matching SQL text held in the fields at the
 * bottom through SQLHelper. The list and count methods build SQL from a caller-supplied filter
 * after refusing filters that begin with WHERE or AND, and the paged list hands that filter to a
 * stored procedure. Failures from the database calls are rethrown as a plain Exception whose
 * message starts with CODE_PATH.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using PRINENOR.Utils;
using PRINENOR.Modules.Membershop.Core.Config;
using PRINENOR.Modules.Membershop.Core.Models;
using PRINENOR.Modules.Membershop.Core.Models.SMS;

namespace PRINENOR.Modules.Membershop.Core.DataAccess.SMS
{
    /// <summary>
    /// 手机通讯录(SMSTelBookContact)数据访问对象类 
    /// </summary>
    public class SMSTelBookContact : DAOBase
    {
        #region 构造函数

        /// <summary>
        /// Nothing to set up here: the SQL text fields are built by their own initializers from the
        /// static Tb_Prefix, which is assigned before any instance exists.
        /// </summary>
        public SMSTelBookContact()
        {
        }

        #endregion

        /// <summary>
        /// 日志记录本类中方法操作路径的前缀。
        /// </summary>
        private const string CODE_PATH = "DAL.SMSTelBookContact.";

        /// <summary>
        /// 参数数组
        /// </summary>
        private SqlParameter[] parms;

        //--------------------------------------------------
        #region 公共方法
        /// <summary>
        /// 插入指定的实体对象。
        /// </summary>
        /// <param name="entity">实体对象</param>
        public Boolean Insert(SMSTelBookContactInfo entity)
        {
            // GetParameters supplies all seven values including @RID, but SQL_INSERT names only
            // the six data columns, so the RID set on the entity is not written. Returns true when
            // at least one row was inserted. A database error comes back as
            // 'DAL.SMSTelBookContact.SMSTelBookContact.Insert(...):' followed by the original
            // message.
            try
            {
                //参数
                parms = GetParameters(entity);

                //执行
                int rows = SQLHelper.ExecuteNonQuery(DBConfig.ConnectionString, CommandType.Text, SQL_INSERT, parms);

                //结果
                return rows > 0 ? true : false;
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "SMSTelBookContact.Insert(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 删除指定编号的实体对象。
        /// </summary>
        /// <param name="rID">联系人ID</param>
        public Boolean Delete(Int32 rID)
        {
            // Deletes by RID only and returns false, not an error, when no row has that RID, so
            // zero rows affected is the only sign of a missing contact. The local parms declared
            // here hides the class field, which keeps whatever Insert or Update last stored.
            try
            {
                //参数
                SqlParameter[] parms = GetKeyParameter(rID);
                int rows = SQLHelper.ExecuteNonQuery(DBConfig.ConnectionString, CommandType.Text, SQL_DELETE, parms);

                //结果
                return rows > 0 ? true : false;
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "SMSTelBookContact.Delete(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 更新指定的实体对象。
        /// </summary>
        /// <param name="entity">实体对象</param>
        public Boolean Update(SMSTelBookContactInfo entity)
        {
            // Reuses Insert's seven-parameter array; here @RID is what selects the row, and every
            // data column is overwritten with the entity's current values.
            try
            {
                parms = GetParameters(entity);
                int rows = SQLHelper.ExecuteNonQuery(DBConfig.ConnectionString, CommandType.Text, SQL_UPDATE, parms);

                // True only when a row with entity.RID existed and was updated.
                return rows > 0 ? true : false;
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "SMSTelBookContact.Update(...):" + ex.Message);
            }
        }




        /// <summary>
        /// 判断是否存在联系人ID
        /// </summary>
        /// <param name="rID">联系人ID</param>
        public Boolean ExistsByID(Int32 rID)
        {
            // SQL_EXISTS_BY_ID selects whole rows, but only whether the reader yields a first row
            // matters, so result stays false for an unknown RID.
            bool result = false;
            try
            {
                SqlParameter[] parms = GetKeyParameter(rID);
                SqlDataReader rdr = SQLHelper.ExecuteReader(DBConfig.ConnectionString, CommandType.Text, SQL_EXISTS_BY_ID, parms);
                if (rdr.Read())
                {
                    result = true;
                }
                // Closed after at most one Read, so no further rows are fetched before the result
                // is returned.
                rdr.Close();

                return result;
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "SMSTelBookContact.ExistsByID(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 判断是否存在联系人名称
        /// </summary>
        /// <param name="contact_Name">联系人名称</param>
        public Boolean ExistsByName(string contact_Name)
        {
            // Matches the exact Contact_Name across the whole table with no shop or category
            // condition, so a name used under another shop also counts as existing.
            bool result = false;
            try
            {
                // The name is bound as a VarChar parameter, so quotes inside it need no escaping.
                SqlParameter[] parms = new SqlParameter[] { 
				    SQLHelper.MakeInParam("@Contact_Name", SqlDbType.VarChar, contact_Name)
				};
                SqlDataReader rdr = SQLHelper.ExecuteReader(DBConfig.ConnectionString, CommandType.Text, SQL_EXISTS_BY_NAME, parms);
                if (rdr.Read())
                {
                    result = true;
                }
                rdr.Close();

                return result;
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "SMSTelBookContact.ExistsByName(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 按指定编号返回一个实体对象。
        /// </summary>
        /// <param name="rID">联系人ID</param>
        public SMSTelBookContactInfo GetEntity(Int32 rID)
        {
            // The entity is created before the query, so an RID with no row returns this blank
            // object rather than null; callers have to inspect its fields to tell a miss apart.
            SMSTelBookContactInfo entity = new SMSTelBookContactInfo();
            try
            {
                SqlParameter[] parms = GetKeyParameter(rID);

                SqlDataReader rdr = SQLHelper.ExecuteReader(DBConfig.ConnectionString, CommandType.Text, SQL_GETENTITY, parms);
                // Convert.ToString maps a database NULL to an empty string, so nullable text
                // columns come back as "". Convert.ToInt32 on a NULL RID would throw and be
                // rewrapped below.
                if (rdr.Read())
                {
                    entity.RID = Convert.ToInt32(rdr["RID"]);
                    entity.Contact_Name = Convert.ToString(rdr["Contact_Name"]);
                    entity.MobileNo = Convert.ToString(rdr["MobileNo"]);
                    entity.Input_Code = Convert.ToString(rdr["Input_Code"]);
                    entity.Remark = Convert.ToString(rdr["Remark"]);
                    entity.Category_Code = Convert.ToString(rdr["Category_Code"]);
                    entity.Shop_Code = Convert.ToString(rdr["Shop_Code"]);
                }
                rdr.Close();
                return entity;
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "SMSTelBookContact.GetEntity(...):" + ex.Message);
            }
        }





        /// <summary>
        /// 按查询条件,排序返回数据列表。
        /// </summary>
        /// <param name="sqlFilter">SQL查询的条件</param>
        /// <param name="orderBy">排序方式</param>
        public DataTable GetDataList(string sqlFilter, string orderBy)
        {
            // Null becomes empty so the prefix checks and IsNullOrEmpty work. The upper-cased,
            // trimmed copy is used only for the checks: "  where Status='1'" becomes "WHERE
            // STATUS='1'" and is rejected, while the untouched original text is what gets
            // appended.
            sqlFilter = sqlFilter == null ? String.Empty : sqlFilter;
            string sqlFilterUpper = sqlFilter.ToUpper().Trim();
            if (sqlFilterUpper.StartsWith("WHERE"))
            {
                // These throws happen before the try, so they reach the caller without the
                // CODE_PATH prefix.
                throw new Exception("参数[sqlFilter]的值不能以\"where\"开头！");
            }
            if (sqlFilterUpper.StartsWith("AND"))
            {
                throw new Exception("参数[sqlFilter]的值不能以\"and\"开头！");
            }

            // With sqlFilter "Category_Code='01'" and orderBy "RID DESC" the text becomes SELECT *
            // FROM <prefix>SMS_TelBookContacts WHERE 1=1 AND Category_Code='01' ORDER BY RID DESC.
            // An empty filter leaves out the WHERE clause, and an empty orderBy leaves out ORDER
            // BY.
            string sql = SQL_GETLIST;
            if (!String.IsNullOrEmpty(sqlFilter))
            {
                // Filter and ordering are concatenated as given, so they must already be valid SQL
                // fragments for this table's columns; only the keywords are added here.
                sql += " WHERE 1=1 AND " + sqlFilter;
            }
            if (!String.IsNullOrEmpty(orderBy))
            {
                sql += " ORDER BY " + orderBy;
            }

            try
            {
                DataSet ds = SQLHelper.ExecuteDataset(DBConfig.ConnectionString, CommandType.Text, sql);
                // The statement runs with no parameters, and only the first table of the DataSet
                // is returned.
                return ds.Tables[0];
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "SMSTelBookContact.GetDataList(...):" + ex.Message);
            }
        }





        /// <summary>
        /// 按指定条件返回分页数据列表 (存储过程)。
        /// </summary>
        /// <param name="currPage">当前页索引</param>
        /// <param name="pageSize">每页大小</param>
        /// <param name="sqlFilter">查询的条件</param>
        /// <param name="orderBy">排序方式</param>
        public DataTable GetDataList(int currPage, int pageSize, string sqlFilter, string orderBy)
        {
            // Same null handling and prefix rules as the unpaged overload, but the filter is
            // passed to the paging stored procedure as @SqlFilter instead of being appended here.
            sqlFilter = sqlFilter == null ? String.Empty : sqlFilter;
            string sqlFilterUpper = sqlFilter.ToUpper().Trim();
            if (sqlFilterUpper.StartsWith("WHERE"))
            {
                throw new Exception("参数[sqlFilter]的值不能以\"where\"开头！");
            }
            if (sqlFilterUpper.StartsWith("AND"))
            {
                throw new Exception("参数[sqlFilter]的值不能以\"and\"开头！");
            }

            // The procedure receives the prefixed table name, RID as key column, the raw filter
            // and ordering, and the page index and size as given; page numbering is decided inside
            // PRO_GETLIST.
            SqlParameter[] parms = new SqlParameter[] {
				SQLHelper.MakeInParam("@TableName", SqlDbType.VarChar, Tb_Prefix + "SMS_TelBookContacts"),
				SQLHelper.MakeInParam("@SqlFilter", SqlDbType.VarChar, sqlFilter),
				SQLHelper.MakeInParam("@KeyFieldName",  SqlDbType.VarChar, "RID"),
				SQLHelper.MakeInParam("@OrderBy", SqlDbType.VarChar, orderBy),
				SQLHelper.MakeInParam("@PageIndex", SqlDbType.Int, currPage),
				SQLHelper.MakeInParam("@PageSize", SqlDbType.Int, pageSize)
				};

            try
            {
                // Uses the inherited ConnectionString member rather than the
                // DBConfig.ConnectionString used by the other methods, and runs PRO_GETLIST as
                // CommandType.StoredProcedure.
                DataSet ds = SQLHelper.ExecuteDataset(ConnectionString, CommandType.StoredProcedure, PRO_GETLIST, parms);
                return ds.Tables[0];
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "SMSTelBookContact.GetDataList(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 返回数据记录数(不使用存储过程)。
        /// </summary>
        /// <param name="sqlFilter">查询的条件</param>
        public int GetDataListCnt(string sqlFilter)
        {
            // Unlike in the list methods, the prefix checks sit inside the try, so a rejected
            // filter reaches the caller rewrapped as
            // 'DAL.SMSTelBookContact.SMSTelBookContact.GetDataListCnt(...):' followed by the
            // rejection message.
            try
            {
                sqlFilter = sqlFilter == null ? String.Empty : sqlFilter;
                string sqlFilterUpper = sqlFilter.ToUpper().Trim();
                if (sqlFilterUpper.StartsWith("WHERE"))
                {
                    throw new Exception("参数[sqlFilter]的值不能以\"where\"开头！");
                }
                if (sqlFilterUpper.StartsWith("AND"))
                {
                    throw new Exception("参数[sqlFilter]的值不能以\"and\"开头！");
                }
                if (!String.IsNullOrEmpty(sqlFilter))
                {
                    // Only WHERE is prepended, without "1=1 AND". For example, "Shop_Code='S1'"
                    // yields SELECT COUNT(*) FROM <prefix>SMS_TelBookContacts WHERE
                    // Shop_Code='S1', while an empty filter leaves a trailing space and counts all
                    // rows.
                    sqlFilter = "WHERE " + sqlFilter;
                }

                string sql = SQL_GETLIST_CNT + " " + sqlFilter;

                // SQL Server returns COUNT(*) as an int, so the boxed scalar unboxes directly with
                // this cast.
                return (int)SQLHelper.ExecuteScalar(ConnectionString, CommandType.Text, sql);

            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "SMSTelBookContact.GetDataListCnt(...):" + ex.Message);
            }
        }


        #endregion

        #region 自定义内部方法

        /// <summary>
        /// 获取用户参数数组。
        /// </summary>
        private SqlParameter[] GetParameters(SMSTelBookContactInfo entity)
        {
            // Builds the seven named parameters shared by SQL_INSERT and SQL_UPDATE. The names
            // must match the @ placeholders in both statements, so adding a column means changing
            // this array and both SQL strings together.
            SqlParameter[] parms = new SqlParameter[] {
				SQLHelper.MakeInParam("@RID", SqlDbType.Int, entity.RID),
				SQLHelper.MakeInParam("@Contact_Name", SqlDbType.VarChar, entity.Contact_Name),
				SQLHelper.MakeInParam("@MobileNo", SqlDbType.VarChar, entity.MobileNo),
				SQLHelper.MakeInParam("@Input_Code", SqlDbType.VarChar, entity.Input_Code),
				SQLHelper.MakeInParam("@Remark", SqlDbType.VarChar, entity.Remark),
				SQLHelper.MakeInParam("@Category_Code", SqlDbType.VarChar, entity.Category_Code),
				SQLHelper.MakeInParam("@Shop_Code", SqlDbType.VarChar, entity.Shop_Code)
				};

            return parms;
        }


        /// <summary>
        /// 获取参数数组。
        /// </summary>
        /// <param name="rID">联系人ID</param>
        private SqlParameter[] GetKeyParameter(Int32 rID)
        {
            // The single @RID parameter used by Delete, ExistsByID and GetEntity, whose statements
            // all filter on RID=@RID.
            SqlParameter[] parms = new SqlParameter[] {
				SQLHelper.MakeInParam("@RID", SqlDbType.Int, rID)
				};

            return parms;
        }


        #endregion

        #region 属性

        /// <summary>
        /// Read once when the type is first used. Every SQL string and the procedure name below
        /// therefore carry the prefix DBConfig held at that moment, and later changes to
        /// DBConfig.Tb_Prefix are not seen.
        /// </summary>
        private static string Tb_Prefix = DBConfig.Tb_Prefix;

        /// <summary>
        /// These are instance fields, so each new object rebuilds the same strings from Tb_Prefix.
        /// SQL_INSERT lists six columns and leaves RID out.
        /// </summary>
        private string SQL_INSERT = "INSERT INTO " + Tb_Prefix + "SMS_TelBookContacts(Contact_Name,MobileNo,Input_Code,Remark,Category_Code,Shop_Code)VALUES(@Contact_Name,@MobileNo,@Input_Code,@Remark,@Category_Code,@Shop_Code)";
        private string SQL_DELETE = "DELETE FROM " + Tb_Prefix + "SMS_TelBookContacts WHERE RID=@RID";
        private string SQL_UPDATE = "UPDATE " + Tb_Prefix + "SMS_TelBookContacts SET Contact_Name=@Contact_Name,MobileNo=@MobileNo,Input_Code=@Input_Code,Remark=@Remark,Category_Code=@Category_Code,Shop_Code=@Shop_Code WHERE RID=@RID";
        /// <summary>
        /// SQL_GETENTITY and SQL_EXISTS_BY_ID are the same query; one is read for its columns, the
        /// other only for whether a row exists.
        /// </summary>
        private string SQL_GETENTITY = "SELECT * FROM " + Tb_Prefix + "SMS_TelBookContacts WHERE RID=@RID";
        private string SQL_EXISTS_BY_ID = "SELECT * FROM " + Tb_Prefix + "SMS_TelBookContacts WHERE RID=@RID";
        private string SQL_EXISTS_BY_NAME = "SELECT * FROM " + Tb_Prefix + "SMS_TelBookContacts WHERE Contact_Name=@Contact_Name";
        private string SQL_GETLIST = "SELECT * FROM " + Tb_Prefix + "SMS_TelBookContacts";
        private string SQL_GETLIST_CNT = "SELECT COUNT(*) FROM " + Tb_Prefix + "SMS_TelBookContacts";

        /// <summary>
        /// Name of the paging stored procedure, prefixed like the table name; the procedure body
        /// lives in the database.
        /// </summary>
        private string PRO_GETLIST = Tb_Prefix + "Pager201301";

        #endregion
    }
}
