/*
 * Reads and writes rows of the prefixed SMS_Interfaces table in SQL Server, keyed by the string
 * Interface_ID. The fixed T-SQL texts are built in instance field initializers from the static
 * table prefix. Each public method pairs one of them with parameters from GetParameters or
 * GetKeyParameter and runs it through SQLHelper. The filtered list and the count append a
 * caller-supplied condition and sort text to SQL_GETLIST or SQL_GETLIST_CNT. The paged list
 * instead hands that condition to the Pager201301 stored procedure, with Interface_ID as the key
 * field. Every database call sits in a try block whose catch throws a new Exception built from
 * CODE_PATH, the method tag and the original message.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using PRINENOR.Modules.Membershop.Core.Config;
using PRINENOR.Modules.Membershop.Core.Models.SMS;
using PRINENOR.Utils;

namespace PRINENOR.Modules.Membershop.Core.DataAccess.SMS
{
    /// <summary>
    /// @CreateDate:2013/01/29<br/>
    /// @Description:数据访问层类。[增、改、查、删]<br/>
    /// </summary>
    public class SMSInterface: DAOBase
    {
        //异常时的固定路径前缀
        private const string CODE_PATH = "DAL.SMSInterface.";

        /// <summary>
        /// Because this field is static, it is set from DBConfig before any instance exists, so the
        /// instance SQL strings below already see the prefix when they are built.
        /// </summary>
        private static string Tb_Prefix = DBConfig.Tb_Prefix;

        #region 执行T-SQL文本

        //定义当前对象操作的数据表映射的SQL格式化字符串:插入
        private string SQL_INSERT = "INSERT INTO " + SMSInterface.Tb_Prefix + "SMS_Interfaces(" +
                                                                            "Interface_ID," +
                                                                            "Interface_Name," +
                                                                            "Interface_ConfigPage_URL," +
                                                                            "Interface_NotifyPage_URL," +
                                                                            "Interface_SendPage_URL," +
                                                                            "Interface_VerificationCodeSendPage_URL," +
                                                                            "Interface_Status," +
                                                                            "Interface_Desc," +
                                                                            "Interface_SendType," +
                                                                            "Signature," +
                                                                            "Signature_Position" +
                                                                            ")" +
                                                    "VALUES(" +
                                                                            "@Interface_ID," +
                                                                            "@Interface_Name," +
                                                                            "@Interface_ConfigPage_URL," +
                                                                            "@Interface_NotifyPage_URL," +
                                                                            "@Interface_SendPage_URL," +
                                                                            "@Interface_VerificationCodeSendPage_URL," +
                                                                            "@Interface_Status," +
                                                                            "@Interface_Desc," +
                                                                            "@Interface_SendType," +
                                                                            "@Signature," +
                                                                            "@Signature_Position" +
                                                                            ")";

        //定义当前对象操作的数据表映射的SQL格式化字符串:删除
        private string SQL_DELETE = "DELETE FROM " + SMSInterface.Tb_Prefix + "SMS_Interfaces" + " WHERE Interface_ID=@Interface_ID";
        
        //定义当前对象操作的数据表映射的SQL格式化字符串:更新
        private string SQL_UPDATE =   "UPDATE " + SMSInterface.Tb_Prefix + "SMS_Interfaces SET " +        
                                                                            "Interface_Name=@Interface_Name," +
                                                                            "Interface_ConfigPage_URL=@Interface_ConfigPage_URL," +
                                                                            "Interface_NotifyPage_URL=@Interface_NotifyPage_URL," + 
                                                                            "Interface_SendPage_URL=@Interface_SendPage_URL," + 
                                                                            "Interface_VerificationCodeSendPage_URL=@Interface_VerificationCodeSendPage_URL," +
                                                                            "Interface_Status=@Interface_Status," +
                                                                            "Interface_Desc=@Interface_Desc," +
                                                                            "Interface_SendType=@Interface_SendType," +
                                                                            "Signature=@Signature," +
                                                                            "Signature_Position=@Signature_Position" +
                                                                      " WHERE " +
                                                                            "Interface_ID=@Interface_ID";
        
        //定义当前对象操作的数据表映射的SQL格式化字符串:查找一个实体
        private string SQL_GETENTITY =  "SELECT * FROM " + SMSInterface.Tb_Prefix + "SMS_Interfaces WHERE Interface_ID=@Interface_ID";
        
        //定义当前对象操作的数据表映射的SQL格式化字符串:关键字是否已存在(主键[ID]是否已存在)
        private string SQL_EXISTS_BY_ID = "SELECT * FROM " + SMSInterface.Tb_Prefix + "SMS_Interfaces WHERE Interface_ID=@Interface_ID";

        //定义当前对象操作的数据表映射的SQL格式化字符串:关键字是否已存在([Name]是否已存在)
        private string SQL_EXISTS_BY_NAME = "SELECT * FROM " + SMSInterface.Tb_Prefix + "SMS_Interfaces WHERE Interface_Name=@Interface_Name";
        
        //定义当前对象操作的数据表映射的SQL格式化字符串:查找数据列表
        private string SQL_GETLIST = "SELECT * FROM " + SMSInterface.Tb_Prefix + "SMS_Interfaces";
        
        //定义当前对象操作的数据表映射的SQL格式化字符串:查找数据列表的总数
        private string SQL_GETLIST_CNT = "SELECT COUNT(*) FROM " + SMSInterface.Tb_Prefix + "SMS_Interfaces";

        //定义当前对象操作的数据表映射的SQL格式化字符串:调用存储过程[数据分页]
        private string PRO_GETLIST = SMSInterface.Tb_Prefix + "Pager201301";

        #endregion

        #region 其他变量

        /// <summary>
        /// Insert and Update fill this instance field from GetParameters before they execute. The
        /// other methods that pass parameters declare a local array of the same name, which hides
        /// this field.
        /// </summary>
        private SqlParameter[] parms;

        #endregion

        #region 执行数据访问操作的一系列重载方法

        /// <summary>
        /// 添加数据。
        /// </summary>
        /// <param name="entity">需要添加的数据。[实体类的一个实例]</param>
        /// <returns>成功：true/失败：false</returns>
        public bool Insert(SMSInterfaceInfo entity)
        {
            // All eleven columns are bound from the entity, Interface_ID included, so the caller
            // must set the key; the insert text lists it as an ordinary column.
            try
            {
                //创建要执行的参数
                parms = GetParameters(entity);
                //执行SQL语句
                int iRet = SQLHelper.ExecuteNonQuery(DBConfig.ConnectionString, CommandType.Text, SQL_INSERT, parms);

                // The result comes from the affected-row count: one inserted row gives true, and 0
                // gives false.
                return iRet > 0 ? true : false;
            }
            catch (Exception ex)
            {
                // Any exception raised inside the try is replaced by a new Exception whose message
                // is, for example, "DAL.SMSInterface.SMSInterface.Insert(...):" followed directly
                // by the original message. Only that text is carried over.
                throw new Exception(CODE_PATH + "SMSInterface.Insert(...):" + ex.Message);
            }
        }


        /// <summary>
        /// 根据关键码删除数据。
        /// </summary>
        /// <param name="interface_ID">关键码。</param>
        /// <returns>成功：true/失败：false</returns>
        public bool Delete(string interface_ID)
        {
            // Deletes by Interface_ID alone, using the single VarChar parameter built by
            // GetKeyParameter.
            try
            {
                //创建要执行的参数
                SqlParameter[] parms = GetKeyParameter(interface_ID);
                //执行删除操作
                int iRet = SQLHelper.ExecuteNonQuery(DBConfig.ConnectionString, CommandType.Text, SQL_DELETE, parms);

                // Returns false when no row has the given ID, because the DELETE then affects 0
                // rows.
                return iRet > 0 ? true : false;
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "SMSInterface.Delete(...):" + ex.Message);
            }
        }
        

        /// <summary>
        /// 根据ID更新一个对象的所有属性。
        /// </summary>
        /// <param name="entity">需要更新的模型。</param>
        /// <returns>成功：true/失败：false</returns>
        public bool Update(SMSInterfaceInfo entity)
        {
            // Update uses the same full parameter set as Insert. @Interface_ID feeds the WHERE
            // clause, and every other column is overwritten with the entity's current value.
            try
            {
                parms = GetParameters(entity);

                int iRet = SQLHelper.ExecuteNonQuery(DBConfig.ConnectionString, CommandType.Text, SQL_UPDATE, parms);

                // false means that no row matched Interface_ID, so nothing was changed.
                return iRet > 0 ? true : false;
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "SMSInterface.Update(...):" + ex.Message);
            }
        }


        /// <summary>
        /// 检查一个关键码是否已存在。
        /// </summary>
        /// <param name="interface_ID">关键码。</param>
        /// <returns>已存在：true/不存在：false</returns>
        public bool ExistsByID(string interface_ID)
        {
            bool bExists = false;
            try
            {
                //创建要执行的参数
                SqlParameter[] parms = GetKeyParameter(interface_ID);

                // SQL_EXISTS_BY_ID is the same text as SQL_GETENTITY. Any returned row counts as a
                // match, and only the first Read is tried.
                SqlDataReader rd = SQLHelper.ExecuteReader(DBConfig.ConnectionString, CommandType.Text, SQL_EXISTS_BY_ID, parms);

                if (rd.Read())
                {
                    bExists = true;
                }

                // The reader is closed explicitly because it is not wrapped in a using block.
                rd.Close();

                return bExists;
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "SMSInterface.ExistsByID(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 检查一个接口名称是否已存在。
        /// </summary>
        /// <param name="interface_Name">接口名称。</param>
        /// <returns>已存在：true/不存在：false</returns>
        public bool ExistsByName(string interface_Name)
        {
            bool bExists = false;
            try
            {
                //创建要执行的参数
                SqlParameter[] parms = new SqlParameter[]{
                    SQLHelper.MakeInParam("@Interface_Name",SqlDbType.VarChar,interface_Name)
                };

                // The comparison on Interface_Name is done by the database, so case sensitivity
                // follows the column's collation.
                SqlDataReader rd = SQLHelper.ExecuteReader(DBConfig.ConnectionString, CommandType.Text, SQL_EXISTS_BY_NAME, parms);

                if (rd.Read())
                {
                    bExists = true;
                }

                rd.Close();

                return bExists;
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "SMSInterface.ExistsByName(...):" + ex.Message);
            }
        }


        /// <summary>
        /// 根据关键码查找一个实体对象。
        /// </summary>
        /// <param name="interface_ID">主键码</param>
        /// <returns>一个实体类的实例</returns>
        public SMSInterfaceInfo GetEntity(string interface_ID)
        {
            // The entity is created before the query, so an unknown ID returns a fresh
            // SMSInterfaceInfo rather than null. Callers must look at its fields to tell that no
            // row was found.
            SMSInterfaceInfo entity = new SMSInterfaceInfo() ;
            try
            {
                SqlParameter[] parms = GetKeyParameter(interface_ID);
                SqlDataReader rd = SQLHelper.ExecuteReader(DBConfig.ConnectionString, CommandType.Text, SQL_GETENTITY, parms);

                if (rd.Read())
                {
                    // Every column is read with ToString, so a database NULL (DBNull) becomes an
                    // empty string and any non-text column arrives as its text form.
                    entity.Interface_ID = rd["Interface_ID"].ToString();
                    entity.Interface_Name = rd["Interface_Name"].ToString();
                    entity.Interface_ConfigPage_URL = rd["Interface_ConfigPage_URL"].ToString();
                    entity.Interface_NotifyPage_URL = rd["Interface_NotifyPage_URL"].ToString();
                    entity.Interface_SendPage_URL = rd["Interface_SendPage_URL"].ToString();
                    entity.Interface_VerificationCodeSendPage_URL = rd["Interface_VerificationCodeSendPage_URL"].ToString();
                    entity.Interface_Status = rd["Interface_Status"].ToString();
                    entity.Interface_Desc = rd["Interface_Desc"].ToString();
                    entity.Interface_SendType = rd["Interface_SendType"].ToString();
                    entity.Signature = rd["Signature"].ToString();
                    entity.Signature_Position = rd["Signature_Position"].ToString();
                }

                rd.Close();
                return entity;
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "SMSInterface.GetEntity(...):" + ex.Message);
            }
        }


        /// <summary>
        /// 查找列表。
        /// </summary>
        /// <param name="sqlFilter">查询条件。[不含WHERE]</param>
        /// <param name="orderBy">排序字段。[不含ORDER BY]</param>
        /// <returns>DataTable</returns>
        public DataTable GetDataList(string sqlFilter, string orderBy)
        {
            // A null filter is treated the same as no filter.
            sqlFilter = sqlFilter == null ? string.Empty : sqlFilter;
            //过滤危险参数
            string sqlFilterUpper = sqlFilter.ToUpper().Trim();
            // The method adds the WHERE itself, so the filter must be a bare condition. The check
            // runs on a trimmed, upper-case copy, so " where x=1" and "And x=1" are both rejected,
            // as is any filter whose first letters are WHERE or AND.
            if (sqlFilterUpper.StartsWith("WHERE"))
            {
                // This is thrown before the try block, so the message reaches the caller without
                // the CODE_PATH prefix.
                throw new Exception("参数[sqlFilter]的值不能以\"where\"开头！");
            }
            if (sqlFilterUpper.StartsWith("AND"))
            {
                throw new Exception("参数[sqlFilter]的值不能以\"and\"开头！");
            }

            //执行的SQL语句
            string sSQLText = SQL_GETLIST;

            //过滤条件
            if (!string.IsNullOrEmpty(sqlFilter))
            {
                // Example: the filter "Interface_Status='1'" with orderBy "Interface_Name" gives
                // SELECT * FROM <prefix>SMS_Interfaces WHERE 1=1 AND Interface_Status='1' ORDER BY
                // Interface_Name. Both texts are concatenated exactly as given.
                sSQLText += " WHERE 1=1 AND " + sqlFilter;
            }

            //排序条件
            if (!string.IsNullOrEmpty(orderBy))
            {
                // orderBy is appended after any filter, so it must be the column and direction
                // only, without the ORDER BY keywords.
                sSQLText += " ORDER BY " + orderBy;
            }
            try
            {
                DataSet ds = SQLHelper.ExecuteDataset(DBConfig.ConnectionString, CommandType.Text, sSQLText);
                // Only the first result table is returned. When no rows match, it still has the
                // columns but no rows.
                return ds.Tables[0];
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "SMSInterface.GetDataList(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 获取分页列表。
        /// </summary>
        /// <param name="currPage">页索引。</param>
        /// <param name="pageSize">页大小。</param>
        /// <param name="sqlFilter">参数。[不含WHERE]</param>
        /// <param name="orderBy">排序字段。[不含ORDER BY]</param>
        /// <returns></returns>
        public DataTable GetDataList(int currPage, int pageSize, string sqlFilter, string orderBy)
        {
            #region 过滤危险参数

            // The filter gets the same null handling and leading WHERE/AND rejection as the
            // unpaged list, and those messages also escape without the CODE_PATH prefix.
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

            #endregion

            #region 执行SQL存储过程

            // Here the filter is not concatenated into SQL. It goes as a parameter value to the
            // Pager201301 procedure, together with the table name, the key column Interface_ID,
            // the sort text and the page numbers. How they combine, including whether currPage
            // counts from 0 or 1, is decided by the procedure.
            SqlParameter[] parms = new SqlParameter[]{
				SQLHelper.MakeInParam("@TableName",SqlDbType.VarChar,SMSInterface.Tb_Prefix + "SMS_Interfaces"),
                SQLHelper.MakeInParam("@SqlFilter",SqlDbType.VarChar,sqlFilter),
                SQLHelper.MakeInParam("@KeyFieldName",SqlDbType.VarChar,"Interface_ID"),
                SQLHelper.MakeInParam("@OrderBy",SqlDbType.VarChar,orderBy),
                SQLHelper.MakeInParam("@PageIndex",SqlDbType.Int,currPage),
                SQLHelper.MakeInParam("@PageSize",SqlDbType.Int,pageSize)
            };

            try
            {
                // This call uses the inherited ConnectionString member, unlike the non-paged
                // methods, which pass DBConfig.ConnectionString.
                DataSet ds = SQLHelper.ExecuteDataset(ConnectionString, CommandType.StoredProcedure, PRO_GETLIST, parms);
                return ds.Tables[0];
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "SMSInterface.GetDataList(...):" + ex.Message);
            }

            #endregion
        }

        /// <summary>
        /// 查找列表行数。
        /// </summary>
        /// <param name="sqlFilter">查询条件。</param>
        /// <returns>Int</returns>
        public int GetDataListCnt(string sqlFilter)
        {
            // Unlike the two list methods, the filter checks here sit inside the try, so their
            // messages come back wrapped with CODE_PATH and the method tag.
            try
            {

                #region 处理查询参数

                sqlFilter = sqlFilter == null ? string.Empty : sqlFilter;
                //过滤危险参数
                string sqlFilterUpper = sqlFilter.ToUpper().Trim();
                if (sqlFilterUpper.StartsWith("WHERE"))
                {
                    throw new Exception("参数[sqlFilter]的值不能以\"where\"开头！");
                }
                if (sqlFilterUpper.StartsWith("AND"))
                {
                    throw new Exception("参数[sqlFilter]的值不能以\"and\"开头！");
                }

                //过滤条件
                if (!string.IsNullOrEmpty(sqlFilter))
                {
                    // Example: "Interface_Status='1'" gives SELECT COUNT(*) FROM
                    // <prefix>SMS_Interfaces WHERE Interface_Status='1'. An empty filter leaves
                    // only a trailing space and counts all rows. The scalar is cast to int, which
                    // matches the type of SQL Server's COUNT(*). The query uses the inherited
                    // ConnectionString.
                    sqlFilter = "WHERE " + sqlFilter;
                }

                #endregion

                //执行的SQL语句
                string sSQLText = SQL_GETLIST_CNT + " " + sqlFilter;

                //执行计数
                return (int)(SQLHelper.ExecuteScalar(ConnectionString, CommandType.Text, sSQLText));
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "SMSInterface.GetDataListCnt(...):" + ex.Message);
            }
        }


        #endregion


        #region 组合对象字段成数组对象

        /// <summary>
        /// 将对象的字段值组合成所有参数，以便执行T-SQL文本。
        /// </summary>
        /// <param name="entity">一个模型类对象。</param>
        /// <returns>参数数组</returns>
        private SqlParameter[] GetParameters(SMSInterfaceInfo entity)
        {
            // Builds all eleven parameters, typed VarChar, with names matching the placeholders in
            // both SQL_INSERT and SQL_UPDATE, so one array serves both statements.
            SqlParameter[] myParms = new SqlParameter[]{
                SQLHelper.MakeInParam("@Interface_ID",SqlDbType.VarChar,entity.Interface_ID),
                SQLHelper.MakeInParam("@Interface_Name",SqlDbType.VarChar,entity.Interface_Name),
                SQLHelper.MakeInParam("@Interface_ConfigPage_URL",SqlDbType.VarChar,entity.Interface_ConfigPage_URL),
                SQLHelper.MakeInParam("@Interface_NotifyPage_URL",SqlDbType.VarChar,entity.Interface_NotifyPage_URL),
                SQLHelper.MakeInParam("@Interface_SendPage_URL",SqlDbType.VarChar,entity.Interface_SendPage_URL),
                SQLHelper.MakeInParam("@Interface_VerificationCodeSendPage_URL",SqlDbType.VarChar,entity.Interface_VerificationCodeSendPage_URL),
                SQLHelper.MakeInParam("@Interface_Status",SqlDbType.VarChar,entity.Interface_Status),
                SQLHelper.MakeInParam("@Interface_Desc",SqlDbType.VarChar,entity.Interface_Desc),
                SQLHelper.MakeInParam("@Interface_SendType",SqlDbType.VarChar,entity.Interface_SendType),
                SQLHelper.MakeInParam("@Signature",SqlDbType.VarChar,entity.Signature),
                SQLHelper.MakeInParam("@Signature_Position",SqlDbType.VarChar,entity.Signature_Position)
                                          };
           

            return myParms;
        }


        /// <summary>
        /// 根据关键码生成用于执行T-SQL文本的参数数组(用于根据关键码查找、删除)。
        /// </summary>
        /// <returns>参数数组</returns>
        private SqlParameter[] GetKeyParameter(string interface_ID)
        {
            // The single @Interface_ID parameter is shared by Delete, ExistsByID and GetEntity,
            // whose SQL texts all filter on that placeholder.
            SqlParameter[] myParms = new SqlParameter[] {
                SQLHelper.MakeInParam("@Interface_ID",SqlDbType.VarChar,interface_ID)
            };
            return myParms;
        }
        #endregion
    }
}
