/*
 * Stores and reads rows of two prefixed SQL Server tables: a category dictionary keyed by the
 * string Category_Code, and a contact table keyed by the integer RID. Each table has its own
 * data-access class, and both classes offer nearly the same set of methods. Write methods turn an
 * entity into named SqlParameters, run one text command through SQLHelper and report success as
 * rows affected > 0. Reads copy the columns of a data-reader row into a fresh entity. List methods
 * either splice a caller-written filter and ORDER BY into a SELECT, or hand the same pieces to a
 * paging stored procedure. Every failure is rethrown as a plain Exception whose message is the
 * method path plus the original message.
 */
using System;
using PRINENOR.Utils;
using System.Data;
using System.Data.SqlClient;

namespace PRINENOR.Modules.ObneVel.Core.DataAccess.SMS
{
    /// <summary>
    /// Data access for the category dictionary table. Every statement except Insert matches rows by
    /// Category_Code, so that column acts as the key for delete, update, status change and lookup.
    /// </summary>
    public class SMSTelBookContactCategory : DAOBase
    {
        private const string CODE_PATH = "DAL.SMSTelBookContactCategory.";
        /// <summary>
        /// Set by Insert, Update and UpdateStatus, and read by the two-argument GetDataList. Other
        /// methods declare a local parms that hides this field, so only those four touch it. Until
        /// one of the writers runs on this instance, the field stays null.
        /// </summary>
        private SqlParameter[] parms;
        private static string Tb_Prefix = PRINENOR.Modules.ObneVel.Core.Config.DBConfig.Tb_Prefix;

        /// <summary>
        /// Writes all five columns from the entity, including Category_Code, so the caller supplies
        /// the key. Nothing in Insert checks for an existing code before running the statement.
        /// </summary>
        private string SQL_INSERT = "INSERT INTO " + Tb_Prefix + "SMS_TelBookContactCategory_Dict(Category_Code,Category_Name,Is_SysDefine,Shop_Code,Status)VALUES(@Category_Code,@Category_Name,@Is_SysDefine,@Shop_Code,@Status)";
        private string SQL_DELETE = "DELETE FROM " + Tb_Prefix + "SMS_TelBookContactCategory_Dict WHERE Category_Code=@Category_Code";
        private string SQL_UPDATE = "UPDATE " + Tb_Prefix + "SMS_TelBookContactCategory_Dict SET Category_Code=@Category_Code,Category_Name=@Category_Name,Is_SysDefine=@Is_SysDefine,Shop_Code=@Shop_Code,Status=@Status WHERE Category_Code=@Category_Code";
        private string SQL_UPDATE_STATUS = "UPDATE " + Tb_Prefix + "SMS_TelBookContactCategory_Dict SET Status=@Status WHERE Category_Code=@Category_Code";
        private string SQL_GETENTITY = "SELECT * FROM " + Tb_Prefix + "SMS_TelBookContactCategory_Dict WHERE Category_Code=@Category_Code";
        /// <summary>
        /// Same text as SQL_GETENTITY. ExistsByID only checks whether the reader yields a first
        /// row, so the selected columns are never looked at.
        /// </summary>
        private string SQL_EXISTS_BY_ID = "SELECT * FROM " + Tb_Prefix + "SMS_TelBookContactCategory_Dict WHERE Category_Code=@Category_Code";
        /// <summary>
        /// Category_Name is matched with equality, so ExistsByName reports true as soon as any one
        /// row carries that exact name, however many such rows there are.
        /// </summary>
        private string SQL_EXISTS_BY_NAME = "SELECT * FROM " + Tb_Prefix + "SMS_TelBookContactCategory_Dict WHERE Category_Name=@Category_Name";
        private string SQL_GETLIST = "SELECT * FROM " + Tb_Prefix + "SMS_TelBookContactCategory_Dict";
        private string SQL_GETLIST_CNT = "SELECT COUNT(*) FROM " + Tb_Prefix + "SMS_TelBookContactCategory_Dict";
        /// <summary>
        /// Run with CommandType.StoredProcedure by the paged GetDataList, so this string is a
        /// procedure name, not SQL text.
        /// </summary>
        private string PRO_GETLIST = Tb_Prefix + "Pager201301";

        #region 增、删、改
        /// <summary>
        /// 插入列表项目
        /// </summary>
        /// <param name="entity">待插入的实例</param>
        /// <returns>成功时，返回true;否则,返回false</returns>
        public bool Insert(PRINENOR.Modules.ObneVel.Core.Model.SMS.SMSTelBookContactCategoryInfo entity)
        {
            try
            {
                // Writes the shared parms field rather than a local. After this call, the
                // two-argument GetDataList on the same instance sends these entity parameters
                // along with its query.
                parms = GetParameters(entity);
                int result = PRINENOR.Utils.SQLHelper.ExecuteNonQuery(PRINENOR.Modules.ObneVel.Core.Config.DBConfig.ConnectionString, CommandType.Text, SQL_INSERT, parms);
                // ExecuteNonQuery returns the number of rows affected, and a single-row insert
                // gives 1, so true means the row was written. A database error surfaces as an
                // exception from the catch below, not as false.
                return result > 0;
            }
            catch (Exception ex)
            {
                // Only ex.Message is kept and no inner exception is attached. Callers see the
                // method path plus the message but lose the original exception type and stack
                // trace; every method below follows the same pattern.
                throw new Exception("DAL.SMSTelBookContactCategory.SMSTelBookContactCategory.Insert(...):" + ex.Message);
            }

        }

        /// <summary>
        /// 删除列表项目
        /// </summary>
        /// <param name="category_Code">待删除的实例的关键字</param>
        /// <returns>成功时，返回true;否则,返回false</returns>
        public bool Delete(String category_Code)
        {

            try
            {
                // A local array here hides the parms field, so Delete leaves the shared state
                // untouched. A code with no match affects 0 rows and so returns false rather than
                // throwing.
                SqlParameter[] parms = GetKeyParameter(category_Code);
                int result = PRINENOR.Utils.SQLHelper.ExecuteNonQuery(PRINENOR.Modules.ObneVel.Core.Config.DBConfig.ConnectionString, CommandType.Text, SQL_DELETE, parms);
                return result > 0;
            }
            catch (Exception ex)
            {
                throw new Exception("DAL.SMSTelBookContactCategory.SMSTelBookContactCategory.Delete(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 修改指定的对象实体
        /// </summary>
        /// <param name="entity">待修改的实体</param>
        /// <returns>更新的记录条数,若条数>0,则修改成功;否则，修改失败</returns>
        public bool Update(PRINENOR.Modules.ObneVel.Core.Model.SMS.SMSTelBookContactCategoryInfo entity)
        {
            try
            {
                parms = GetParameters(entity);
                int result = PRINENOR.Utils.SQLHelper.ExecuteNonQuery(PRINENOR.Modules.ObneVel.Core.Config.DBConfig.ConnectionString, CommandType.Text, SQL_UPDATE, parms);
                return result > 0;
            }
            catch (Exception ex)
            {
                throw new Exception("DAL.SMSTelBookContactCategory.SMSTelBookContactCategory.Update(...):" + ex.Message);
            }

        }

        /// <summary>
        /// 更新状态
        /// </summary>
        /// <param name="key">编号</param>
        /// <param name="value">Valid/Invalid</param>
        /// <returns>true or false</returns>
        public bool UpdateStatus(string key, string value)
        {
            try
            {
                // Named parameters bind by name in a text command, so listing @Status before
                // @Category_Code does not matter. The value is passed through as given; this
                // method does not limit it to particular strings.
                parms = new SqlParameter[] { 
                    SQLHelper.MakeInParam("@Status", SqlDbType.VarChar, value),
                    SQLHelper.MakeInParam("@Category_Code", SqlDbType.VarChar, key)
                };

                int result = PRINENOR.Utils.SQLHelper.ExecuteNonQuery(PRINENOR.Modules.ObneVel.Core.Config.DBConfig.ConnectionString, CommandType.Text, SQL_UPDATE_STATUS, parms);
                return result > 0;
            }
            catch (Exception ex)
            {
                throw new Exception("DAL.SMSTelBookContactCategory.SMSTelBookContactCategory.UpdateStatus(...):" + ex.Message);
            }

        }
        #endregion 增、删、改

        #region 检查项目是否存在

        /// <summary>
        /// 检查该指定的编号在列表中是否存在
        /// </summary>
        /// <param name="category_Code">待检查的编号</param>
        /// <returns>存在时，返回true;否则，返回false</returns>
        public bool ExistsByID(String category_Code)
        {
            bool result = false;
            try
            {
                SqlParameter[] parms = GetKeyParameter(category_Code);
                SqlDataReader reader = PRINENOR.Utils.SQLHelper.ExecuteReader(PRINENOR.Modules.ObneVel.Core.Config.DBConfig.ConnectionString, CommandType.Text, SQL_EXISTS_BY_ID, parms);
                // One Read decides the answer: true if at least one row matched the code, false
                // for an empty result. The reader is closed before returning on the normal path.
                if (reader.Read())
                {
                    result = true;
                }
                reader.Close();
                return result;
            }
            catch (Exception ex)
            {
                throw new Exception("DAL.SMSTelBookContactCategory.SMSTelBookContactCategory.ExistsByID(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 检查该指定的名称是否在列表中存在
        /// </summary>
        /// <param name="category_Name">待检查的名称</param>
        /// <returns>存在时，返回true;否则，返回false</returns>
        public bool ExistsByName(String category_Name)
        {
            bool result = false;
            try
            {
                SqlParameter[] parms = new SqlParameter[]{
                    SQLHelper.MakeInParam("@Category_Name",SqlDbType.VarChar,category_Name)
                };
                SqlDataReader reader = PRINENOR.Utils.SQLHelper.ExecuteReader(PRINENOR.Modules.ObneVel.Core.Config.DBConfig.ConnectionString, CommandType.Text, SQL_EXISTS_BY_NAME, parms);
                if (reader.Read())
                {
                    result = true;
                }
                reader.Close();
                return result;
            }
            catch (Exception ex)
            {
                throw new Exception("DAL.SMSTelBookContactCategory.SMSTelBookContactCategory.ExistsByName(...):" + ex.Message);
            }
        }

        #endregion 检查项目是否存在

        #region 取得实例

        /// <summary>
        /// 取得列表项目中的特定实体
        /// </summary>
        /// <param name="category_Code">指定实体的key</param>
        /// <returns>返回指定key的实体，若Key在表中不存在，则返回空实体</returns>
        public PRINENOR.Modules.ObneVel.Core.Model.SMS.SMSTelBookContactCategoryInfo GetEntity(String category_Code)
        {
            // Created before the query, so a missing code returns this default-constructed entity
            // rather than null. Callers tell a hit from a miss by the fields, not by a null check.
            Model.SMS.SMSTelBookContactCategoryInfo entity = new Model.SMS.SMSTelBookContactCategoryInfo();
            try
            {
                SqlParameter[] parms = GetKeyParameter(category_Code);
                SqlDataReader reader = PRINENOR.Utils.SQLHelper.ExecuteReader(PRINENOR.Modules.ObneVel.Core.Config.DBConfig.ConnectionString, CommandType.Text, SQL_GETENTITY, parms);
                if (reader.Read())
                {
                    // ToString on a DBNull column value gives an empty string, so a NULL in any of
                    // these columns reads back as "" rather than null.
                    entity.Category_Code = reader["Category_Code"].ToString();
                    entity.Category_Name = reader["Category_Name"].ToString();
                    entity.Is_SysDefine = reader["Is_SysDefine"].ToString();
                    entity.Shop_Code = reader["Shop_Code"].ToString();
                    entity.Status = reader["Status"].ToString();
                }
                reader.Close();
                return entity;
            }
            catch (Exception ex)
            {
                throw new Exception("DAL.SMSTelBookContactCategory.SMSTelBookContactCategory.GetEntity(...):" + ex.Message);
            }
        }
        #endregion 取得实例

        #region 取得列表

        /// <param name="sqlFilter">Sql过滤条件,不用加where</param>
        /// <param name="orderBy">Order By 子句，不用加Order By</param>
        public DataTable GetDataList(string sqlFilter, string orderBy)
        {
            // A null filter is treated as no filter. This must come before ToUpper, which would
            // throw on null.
            sqlFilter = (sqlFilter == null) ? string.Empty : sqlFilter;
            // Upper-casing and trimming let the prefix tests catch forms like " where x=1" or "And
            // x=1". The tests look only at the first characters, not at whole words, so a filter
            // that begins with a column such as ANDROID_ID=1 is rejected as well.
            string sqlFilterUpper = sqlFilter.ToUpper().Trim();
            if (sqlFilterUpper.StartsWith("WHERE"))
            {
                throw new Exception("参数[sqlFilter]的值不能以\"where\"开头！");
            }
            if (sqlFilterUpper.StartsWith("AND"))
            {
                throw new Exception("参数[sqlFilter]的值不能以\"and\"开头！");
            }
            String sql = SQL_GETLIST;

            // The fixed "1=1 AND" is why a leading WHERE or AND is refused above: either would
            // produce "WHERE 1=1 AND AND ...". Example: sqlFilter "Status='Valid'" with orderBy
            // "Category_Name" yields "SELECT * FROM <prefix>SMS_TelBookContactCategory_Dict WHERE
            // 1=1 AND Status='Valid' ORDER BY Category_Name". An empty filter and an empty orderBy
            // leave plain SQL_GETLIST. Both pieces are inserted as written, so they must be valid
            // SQL fragments.
            if (!string.IsNullOrEmpty(sqlFilter))
                sql += " WHERE 1=1 AND " + sqlFilter;

            if (!string.IsNullOrEmpty(orderBy))
                sql += " ORDER BY " + orderBy;

            try
            {
                // Passes the instance field parms, not a local. It is null if no write ran on this
                // object; otherwise it holds the parameters of the last Insert, Update or
                // UpdateStatus. Only the first table of the returned DataSet is used.
                DataSet ds = PRINENOR.Utils.SQLHelper.ExecuteDataset(PRINENOR.Modules.ObneVel.Core.Config.DBConfig.ConnectionString, CommandType.Text, sql, parms);
                return ds.Tables[0];
            }
            catch (Exception ex)
            {
                throw new Exception("DAL.SMSTelBookContactCategory.SMSTelBookContactCategory.GetDataList(...):" + ex.Message);
            }
        }

        public DataTable GetDataList(int currPage, int pageSize, string sqlFilter, string orderBy)
        {
            sqlFilter = (sqlFilter == null) ? string.Empty : sqlFilter;
            string sqlFilterUpper = sqlFilter.ToUpper().Trim();
            if (sqlFilterUpper.StartsWith("WHERE"))
            {
                throw new Exception("参数[sqlFilter]的值不能以\"where\"开头！");
            }
            if (sqlFilterUpper.StartsWith("AND"))
            {
                throw new Exception("参数[sqlFilter]的值不能以\"and\"开头！");
            }
            // Nothing is spliced into SQL here. The table name, raw filter, key column, order
            // clause, page index and page size go to the stored procedure as named inputs.
            // currPage and pageSize are forwarded unchanged, so whether pages count from 0 or 1 is
            // settled inside the procedure.
            SqlParameter[] parms = new SqlParameter[]{
                SQLHelper.MakeInParam("@TableName",SqlDbType.VarChar,Tb_Prefix+"SMS_TelBookContactCategory_Dict"),
                SQLHelper.MakeInParam("@SqlFilter",SqlDbType.VarChar,sqlFilter),
                SQLHelper.MakeInParam("@KeyFieldName",SqlDbType.VarChar,"Category_Code"),
                SQLHelper.MakeInParam("@OrderBy",SqlDbType.VarChar,orderBy),
                SQLHelper.MakeInParam("@PageIndex",SqlDbType.Int,currPage),
                SQLHelper.MakeInParam("@PageSize",SqlDbType.Int,pageSize)  
            };
            try
            {
                // Uses the unqualified ConnectionString, which is not declared in this class and
                // so comes through DAOBase. The other methods read DBConfig.ConnectionString
                // directly.
                DataSet ds = SQLHelper.ExecuteDataset(ConnectionString, CommandType.StoredProcedure, PRO_GETLIST, parms);
                return ds.Tables[0];
            }
            catch (Exception ex)
            {
                throw new Exception("DAL.SMSTelBookContactCategory.SMSTelBookContactCategory.GetDataList(...):" + ex.Message);
            }
        }


        /// <summary>
        /// 获取数据表总数
        /// </summary>
        /// <param name="sqlFilter">Sql过滤条件,不用加where</param>
        public int GetDataListCnt(string sqlFilter)
        {
            try
            {
                // Here the validation sits inside the try. A rejected WHERE or AND prefix is
                // therefore caught below and rethrown with the method path in front of its
                // message.
                sqlFilter = (sqlFilter == null) ? string.Empty : sqlFilter;
                string sqlFilterUpper = sqlFilter.ToUpper().Trim();
                if (sqlFilterUpper.StartsWith("WHERE"))
                {
                    throw new Exception("参数[sqlFilter]的值不能以\"where\"开头！");
                }
                if (sqlFilterUpper.StartsWith("AND"))
                {
                    throw new Exception("参数[sqlFilter]的值不能以\"and\"开头！");
                }
                // This method adds WHERE without the 1=1 guard. Example: "Status='Valid'" gives
                // "SELECT COUNT(*) FROM <prefix>SMS_TelBookContactCategory_Dict WHERE
                // Status='Valid'". An empty filter leaves only a trailing space, so every row is
                // counted.
                if (!string.IsNullOrEmpty(sqlFilter))
                    sqlFilter = "WHERE " + sqlFilter;

                string sql = SQL_GETLIST_CNT + " " + sqlFilter;
                // No parameters are passed, so the filter must carry its values inline. SQL Server
                // returns COUNT(*) as an int, so the direct (int) cast unboxes the scalar.
                return (int)PRINENOR.Utils.SQLHelper.ExecuteScalar(ConnectionString, CommandType.Text, sql);
            }
            catch (Exception ex)
            {
                throw new Exception("DAL.SMSTelBookContactCategory.SMSTelBookContactCategory.GetDataListCnt(...):" + ex.Message);
            }
        }

        #endregion 取得列表

        #region 参数

        /// <summary>
        /// 生成参数
        /// </summary>
        /// <param name="entity">实体</param>
        /// <returns>参数列表</returns>
        private SqlParameter[] GetParameters(PRINENOR.Modules.ObneVel.Core.Model.SMS.SMSTelBookContactCategoryInfo entity)
        {
            // Builds all five column parameters, shared by Insert and Update, and every value is
            // typed VarChar, including Is_SysDefine and Status. Both statements reference these
            // parameters by name, so adding a column means changing this array and the SQL text
            // together.
            return new SqlParameter[]{
               SQLHelper.MakeInParam("@Category_Code", SqlDbType.VarChar,entity.Category_Code),
				SQLHelper.MakeInParam("@Category_Name", SqlDbType.VarChar,entity.Category_Name),
				SQLHelper.MakeInParam("@Is_SysDefine", SqlDbType.VarChar,entity.Is_SysDefine),
				SQLHelper.MakeInParam("@Shop_Code", SqlDbType.VarChar,entity.Shop_Code),
				SQLHelper.MakeInParam("@Status", SqlDbType.VarChar,entity.Status)
            };
        }

        /// <summary>
        /// 获取键值参数
        /// </summary>
        /// <param name="category_Code">键值</param>
        /// <returns>键值参数列表</returns>
        private SqlParameter[] GetKeyParameter(String category_Code)
        {
            // Single-parameter array for the statements that match only on Category_Code: Delete,
            // ExistsByID and GetEntity.
            return new SqlParameter[]{
                SQLHelper.MakeInParam("@Category_Code", SqlDbType.VarChar,category_Code)
            };
        }
        #endregion 参数

    }

    /// <summary>
    /// Data access for the contact table keyed by the integer RID. It mirrors the category class
    /// method for method, minus UpdateStatus; Delete, ExistsByID and GetEntity take the RID.
    /// </summary>
    public class SMSTelBookContact : DAOBase
    {
        private const string CODE_PATH = "DAL.SMSTelBookContact.";
        /// <summary>
        /// Shared in the same way as in the category class: written by Insert and Update, and read
        /// by the two-argument GetDataList.
        /// </summary>
        private SqlParameter[] parms;
        private static string Tb_Prefix = PRINENOR.Modules.ObneVel.Core.Config.DBConfig.Tb_Prefix;

        /// <summary>
        /// Category_Code is stored as given; Insert does not check that it names an existing row in
        /// the category table.
        /// </summary>
        private string SQL_INSERT = "INSERT INTO " + Tb_Prefix + "SMS_TelBookContacts(Contact_Name,MobileNo,Input_Code,Remark,Category_Code,Shop_Code)VALUES(@Contact_Name,@MobileNo,@Input_Code,@Remark,@Category_Code,@Shop_Code)";
        private string SQL_DELETE = "DELETE FROM " + Tb_Prefix + "SMS_TelBookContacts WHERE RID=@RID";
        /// <summary>
        /// The WHERE clause takes RID from the entity, so Update needs an entity whose RID is
        /// filled in, for example one loaded by GetEntity. All six listed columns are overwritten
        /// from the entity, not just the changed ones.
        /// </summary>
        private string SQL_UPDATE = "UPDATE " + Tb_Prefix + "SMS_TelBookContacts SET Contact_Name=@Contact_Name,MobileNo=@MobileNo,Input_Code=@Input_Code,Remark=@Remark,Category_Code=@Category_Code,Shop_Code=@Shop_Code WHERE RID=@RID";
        private string SQL_GETENTITY = "SELECT * FROM " + Tb_Prefix + "SMS_TelBookContacts WHERE RID=@RID";
        private string SQL_EXISTS_BY_ID = "SELECT * FROM " + Tb_Prefix + "SMS_TelBookContacts WHERE RID=@RID";
        /// <summary>
        /// Contact_Name is matched by equality, so ExistsByName returns true when any contact has
        /// that name, whatever its category or shop.
        /// </summary>
        private string SQL_EXISTS_BY_NAME = "SELECT * FROM " + Tb_Prefix + "SMS_TelBookContacts WHERE Contact_Name=@Contact_Name";
        private string SQL_GETLIST = "SELECT * FROM " + Tb_Prefix + "SMS_TelBookContacts";
        private string SQL_GETLIST_CNT = "SELECT COUNT(*) FROM " + Tb_Prefix + "SMS_TelBookContacts";
        private string PRO_GETLIST = Tb_Prefix + "Pager201301";

        #region 增、删、改
        /// <summary>
        /// 插入列表项目
        /// </summary>
        /// <param name="entity">待插入的实例</param>
        /// <returns>成功时，返回true;否则,返回false</returns>
        public bool Insert(PRINENOR.Modules.ObneVel.Core.Model.SMS.SMSTelBookContactInfo entity)
        {
            try
            {
                // Overwrites the shared parms field, which the two-argument GetDataList later
                // passes along.
                parms = GetParameters(entity);
                int result = PRINENOR.Utils.SQLHelper.ExecuteNonQuery(PRINENOR.Modules.ObneVel.Core.Config.DBConfig.ConnectionString, CommandType.Text, SQL_INSERT, parms);
                return result > 0;
            }
            catch (Exception ex)
            {
                throw new Exception("DAL.SMSTelBookContact.SMSTelBookContact.Insert(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 删除列表项目
        /// </summary>
        /// <param name="rID">待删除的实例的关键字</param>
        /// <returns>成功时，返回true;否则,返回false</returns>
        public bool Delete(int rID)
        {
            try
            {
                // GetKeyParameter types the key as SqlDbType.Int to match the integer RID
                // comparison. A RID that does not exist affects 0 rows and so returns false.
                SqlParameter[] parms = GetKeyParameter(rID);
                int result = PRINENOR.Utils.SQLHelper.ExecuteNonQuery(PRINENOR.Modules.ObneVel.Core.Config.DBConfig.ConnectionString, CommandType.Text, SQL_DELETE, parms);
                return result > 0;
            }
            catch (Exception ex)
            {
                throw new Exception("DAL.SMSTelBookContact.SMSTelBookContact.Delete(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 修改指定的对象实体
        /// </summary>
        /// <param name="entity">待修改的实体</param>
        /// <returns>更新的记录条数,若条数>0,则修改成功;否则，修改失败</returns>
        public bool Update(PRINENOR.Modules.ObneVel.Core.Model.SMS.SMSTelBookContactInfo entity)
        {
            try
            {
                parms = GetParameters(entity);
                int result = PRINENOR.Utils.SQLHelper.ExecuteNonQuery(PRINENOR.Modules.ObneVel.Core.Config.DBConfig.ConnectionString, CommandType.Text, SQL_UPDATE, parms);
                return result > 0;
            }
            catch (Exception ex)
            {
                throw new Exception("DAL.SMSTelBookContact.SMSTelBookContact.Update(...):" + ex.Message);
            }
        }
        #endregion 增、删、改

        #region 检查项目是否存在

        /// <summary>
        /// 检查该指定的RID在列表中是否存在
        /// </summary>
        /// <param name="rID">待检查的RID</param>
        /// <returns>存在时，返回true;否则，返回false</returns>
        public bool ExistsByID(int rID)
        {
            bool result = false;
            try
            {
                SqlParameter[] parms = GetKeyParameter(rID);
                SqlDataReader reader = PRINENOR.Utils.SQLHelper.ExecuteReader(PRINENOR.Modules.ObneVel.Core.Config.DBConfig.ConnectionString, CommandType.Text, SQL_EXISTS_BY_ID, parms);
                // True only when a row with this RID exists; the row is fetched, but none of its
                // columns is used.
                if (reader.Read())
                {
                    result = true;
                }
                reader.Close();
                return result;
            }
            catch (Exception ex)
            {
                throw new Exception("DAL.SMSTelBookContact.SMSTelBookContact.ExistsByID(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 检查该指定的名称是否在列表中存在
        /// </summary>
        /// <param name="contact_Name">待检查的名称</param>
        /// <returns>存在时，返回true;否则，返回false</returns>
        public bool ExistsByName(String contact_Name)
        {
            bool result = false;
            try
            {
                SqlParameter[] parms = new SqlParameter[]{
                    SQLHelper.MakeInParam("@Contact_Name",SqlDbType.VarChar,contact_Name)
                };
                SqlDataReader reader = PRINENOR.Utils.SQLHelper.ExecuteReader(PRINENOR.Modules.ObneVel.Core.Config.DBConfig.ConnectionString, CommandType.Text, SQL_EXISTS_BY_NAME, parms);
                if (reader.Read())
                {
                    result = true;
                }
                reader.Close();
                return result;
            }
            catch (Exception ex)
            {
                throw new Exception("DAL.SMSTelBookContact.SMSTelBookContact.ExistsByName(...):" + ex.Message);
            }
        }

        #endregion 检查项目是否存在

        #region 取得实例

        /// <summary>
        /// 取得列表项目中的特定实体
        /// </summary>
        /// <param name="rID">指定实体的key</param>
        /// <returns>返回指定key的实体，若Key在表中不存在，则返回空实体</returns>
        public PRINENOR.Modules.ObneVel.Core.Model.SMS.SMSTelBookContactInfo GetEntity(int rID)
        {
            // As in the category class, a missing RID returns this fresh entity instead of null,
            // so its fields hold whatever the constructor set.
            Model.SMS.SMSTelBookContactInfo entity = new Model.SMS.SMSTelBookContactInfo();
            try
            {
                SqlParameter[] parms = GetKeyParameter(rID);
                SqlDataReader reader = PRINENOR.Utils.SQLHelper.ExecuteReader(PRINENOR.Modules.ObneVel.Core.Config.DBConfig.ConnectionString, CommandType.Text, SQL_GETENTITY, parms);
                if (reader.Read())
                {
                    // Convert.ToInt32 would throw on DBNull, but the row was matched by RID=@RID,
                    // so RID holds a value here. The string columns go through ToString, which
                    // turns NULL into "".
                    entity.RID = Convert.ToInt32(reader["RID"]);
                    entity.Contact_Name = reader["Contact_Name"].ToString();
                    entity.MobileNo = reader["MobileNo"].ToString();
                    entity.Input_Code = reader["Input_Code"].ToString();
                    entity.Remark = reader["Remark"].ToString();
                    entity.Category_Code = reader["Category_Code"].ToString();
                    entity.Shop_Code = reader["Shop_Code"].ToString();
                }
                reader.Close();
                return entity;
            }
            catch (Exception ex)
            {
                throw new Exception("DAL.SMSTelBookContact.SMSTelBookContact.GetEntity(...):" + ex.Message);
            }
        }
        #endregion 取得实例

        #region 取得列表

        /// <param name="sqlFilter">Sql过滤条件,不用加where</param>
        /// <param name="orderBy">Order By 子句，不用加Order By</param>
        public DataTable GetDataList(string sqlFilter, string orderBy)
        {
            // Same null and prefix handling as in the category class. The trimmed upper-case copy
            // is used only for the checks; the untrimmed filter is what gets appended.
            sqlFilter = (sqlFilter == null) ? string.Empty : sqlFilter;
            string sqlFilterUpper = sqlFilter.ToUpper().Trim();
            if (sqlFilterUpper.StartsWith("WHERE"))
            {
                throw new Exception("参数[sqlFilter]的值不能以\"where\"开头！");
            }
            if (sqlFilterUpper.StartsWith("AND"))
            {
                throw new Exception("参数[sqlFilter]的值不能以\"and\"开头！");
            }
            String sql = SQL_GETLIST;

            if (!string.IsNullOrEmpty(sqlFilter))
                sql += " WHERE 1=1 AND " + sqlFilter;

            if (!string.IsNullOrEmpty(orderBy))
                sql += " ORDER BY " + orderBy;

            try
            {
                // parms here is again the instance field. It holds the seven entity parameters of
                // the last Insert or Update on this object, or null if neither has run.
                DataSet ds = PRINENOR.Utils.SQLHelper.ExecuteDataset(PRINENOR.Modules.ObneVel.Core.Config.DBConfig.ConnectionString, CommandType.Text, sql, parms);
                return ds.Tables[0];
            }
            catch (Exception ex)
            {
                throw new Exception("DAL.SMSTelBookContact.SMSTelBookContact.GetDataList(...):" + ex.Message);
            }
        }

        public DataTable GetDataList(int currPage, int pageSize, string sqlFilter, string orderBy)
        {
            sqlFilter = (sqlFilter == null) ? string.Empty : sqlFilter;
            string sqlFilterUpper = sqlFilter.ToUpper().Trim();
            if (sqlFilterUpper.StartsWith("WHERE"))
            {
                throw new Exception("参数[sqlFilter]的值不能以\"where\"开头！");
            }
            if (sqlFilterUpper.StartsWith("AND"))
            {
                throw new Exception("参数[sqlFilter]的值不能以\"and\"开头！");
            }
            // Same stored-procedure call as in the category class, but with "RID" as the key field
            // name and the contacts table as the target.
            SqlParameter[] parms = new SqlParameter[]{
                SQLHelper.MakeInParam("@TableName",SqlDbType.VarChar,Tb_Prefix+"SMS_TelBookContacts"),
                SQLHelper.MakeInParam("@SqlFilter",SqlDbType.VarChar,sqlFilter),
                SQLHelper.MakeInParam("@KeyFieldName",SqlDbType.VarChar,"RID"),
                SQLHelper.MakeInParam("@OrderBy",SqlDbType.VarChar,orderBy),
                SQLHelper.MakeInParam("@PageIndex",SqlDbType.Int,currPage),
                SQLHelper.MakeInParam("@PageSize",SqlDbType.Int,pageSize)  
            };
            try
            {
                // Again uses the ConnectionString reached through DAOBase rather than
                // DBConfig.ConnectionString.
                DataSet ds = SQLHelper.ExecuteDataset(ConnectionString, CommandType.StoredProcedure, PRO_GETLIST, parms);
                return ds.Tables[0];
            }
            catch (Exception ex)
            {
                throw new Exception("DAL.SMSTelBookContact.SMSTelBookContact.GetDataList(...):" + ex.Message);
            }
        }


        /// <summary>
        /// 获取数据表总数
        /// </summary>
        /// <param name="sqlFilter">Sql过滤条件,不用加where</param>
        public int GetDataListCnt(string sqlFilter)
        {
            try
            {
                sqlFilter = (sqlFilter == null) ? string.Empty : sqlFilter;
                string sqlFilterUpper = sqlFilter.ToUpper().Trim();
                if (sqlFilterUpper.StartsWith("WHERE"))
                {
                    throw new Exception("参数[sqlFilter]的值不能以\"where\"开头！");
                }
                if (sqlFilterUpper.StartsWith("AND"))
                {
                    throw new Exception("参数[sqlFilter]的值不能以\"and\"开头！");
                }
                // The filter is prefixed with WHERE directly. For example, "Category_Code='A'"
                // gives "SELECT COUNT(*) FROM <prefix>SMS_TelBookContacts WHERE
                // Category_Code='A'".
                if (!string.IsNullOrEmpty(sqlFilter))
                    sqlFilter = "WHERE " + sqlFilter;

                string sql = SQL_GETLIST_CNT + " " + sqlFilter;
                // The cast unboxes the int that COUNT(*) returns. A validation exception thrown
                // above is caught and rewrapped in the same way as a database error.
                return (int)PRINENOR.Utils.SQLHelper.ExecuteScalar(ConnectionString, CommandType.Text, sql);
            }
            catch (Exception ex)
            {
                throw new Exception("DAL.SMSTelBookContact.SMSTelBookContact.GetDataListCnt(...):" + ex.Message);
            }
        }

        #endregion 取得列表

        #region 参数

        /// <summary>
        /// 生成参数
        /// </summary>
        /// <param name="entity">实体</param>
        /// <returns>参数列表</returns>
        private SqlParameter[] GetParameters(PRINENOR.Modules.ObneVel.Core.Model.SMS.SMSTelBookContactInfo entity)
        {
            // @RID comes first, typed Int, so that Update can match the row; all other values are
            // VarChar.
            return new SqlParameter[]{
               SQLHelper.MakeInParam("@RID", SqlDbType.Int,entity.RID),
				SQLHelper.MakeInParam("@Contact_Name", SqlDbType.VarChar,entity.Contact_Name),
				SQLHelper.MakeInParam("@MobileNo", SqlDbType.VarChar,entity.MobileNo),
				SQLHelper.MakeInParam("@Input_Code", SqlDbType.VarChar,entity.Input_Code),
				SQLHelper.MakeInParam("@Remark", SqlDbType.VarChar,entity.Remark),
                SQLHelper.MakeInParam("@Category_Code", SqlDbType.VarChar,entity.Category_Code),
				SQLHelper.MakeInParam("@Shop_Code", SqlDbType.VarChar,entity.Shop_Code)
            };
        }

        /// <summary>
        /// 获取键值参数
        /// </summary>
        /// <param name="rID">键值</param>
        /// <returns>键值参数列表</returns>
        private SqlParameter[] GetKeyParameter(int rID)
        {
            // Integer key parameter shared by Delete, ExistsByID and GetEntity, so the RID
            // comparison needs no string conversion.
            return new SqlParameter[]{
                SQLHelper.MakeInParam("@RID", SqlDbType.Int,rID)
            };
        }
        #endregion 参数

    }
}
