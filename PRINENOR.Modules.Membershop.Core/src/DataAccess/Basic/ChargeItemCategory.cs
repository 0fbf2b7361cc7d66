/*
 * Data access for the ChargeItemCategories table, whose rows carry a parent code, a path, a level,
 * a leaf flag, a display order, a type and a status. Insert, Delete and Update go through stored
 * procedures named with DBConfig.Sp_Prefix and send only some of the columns. Status and order
 * changes, existence checks, single loads, lists, counts and top-N lists use text commands built
 * on Tb_Prefix. Rows become ChargeItemCategoryInfo objects either through FillEntity, which reads
 * a SqlDataReader, or through ConvertDataRowToEntity, which reads a DataRow. Errors caught inside
 * each try block are rethrown with CODE_PATH and the method name at the head of the message.
 */
using System;
using System.Data.SqlClient;
using System.Data;
using PRINENOR.Utils;
using PRINENOR.FX.Core.Config;
using MallBasic = PRINENOR.BizComponents.SystemBasic.Entities.Models;


namespace PRINENOR.Modules.Membershop.Core.DataAccess.Basic
{
    /// <summary>
    /// 费用类型数据访问类
    /// </summary>	
    public class ChargeItemCategory : DAOBase
    {
        #region Declaration

        #region SQL 语句模块

        #region insert key&field  语句

        /// <summary>
        /// 新增记录语句
        /// </summary>
        private string SQL_INSERT = "INSERT INTO " + Tb_Prefix + "ChargeItemCategories(Category_Code,Category_Name,Parent_Code,Category_Path,Category_Level,IsLastNode,Order_Index,Item_Type,Is_SysDefine,Status)VALUES(@Category_Code,@Category_Name,@Parent_Code,@Category_Path,@Category_Level,@IsLastNode,@Order_Index,@Item_Type,@Is_SysDefine,@Status)";

        /// <summary>
        /// 删除记录语句
        /// </summary>
        private string SQL_DELETE = "DELETE FROM " + Tb_Prefix + "ChargeItemCategories WHERE Category_Code=@Category_Code";

        /// <summary>
        /// 修改记录语句
        /// </summary>
        private string SQL_UPDATE = "UPDATE va_ChargeItemCategories SET Category_Code=@Category_Code,Category_Name=@Category_Name,Parent_Code=@Parent_Code,Category_Path=@Category_Path,Category_Level=@Category_Level,IsLastNode=@IsLastNode,Order_Index=@Order_Index,Item_Type=@Item_Type,Is_SysDefine=@Is_SysDefine,Status=@Status WHERE Category_Code=@Category_Code";

        /// <summary>
        /// 修改记录状态语句
        /// </summary>
        private string SQL_UPDATE_STATUS = "UPDATE " + Tb_Prefix + "ChargeItemCategories SET Status=@Status WHERE Category_Code=@Category_Code";

        /// <summary>
        /// 修改记录排序语句
        /// </summary>
        private string SQL_UPDATE_ORDERINDEX = "Update " + Tb_Prefix + "ChargeItemCategories SET Order_Index=@Order_Index WHERE Category_Code=@Category_Code";
        #endregion

        #region select语句

        /// <summary>
        /// 获取指定实体语句
        /// </summary>
        private string SQL_GETENTITY = "SELECT * FROM " + Tb_Prefix + "ChargeItemCategories WHERE Category_Code=@Category_Code";

        /// <summary>
        /// 判断指定记录是否存在语句
        /// </summary>
        private string SQL_EXISTS_BY_ID = "SELECT * FROM " + Tb_Prefix + "ChargeItemCategories WHERE Category_Code=@Category_Code";

        /// <summary>
        /// 判断指定记录是否存在语句
        /// </summary>
        private string SQL_EXISTS_BY_NAME = "SELECT * FROM " + Tb_Prefix + "ChargeItemCategories WHERE Category_Name=@Category_Name";

        /// <summary>
        /// 获取列表语句
        /// </summary>
        private string SQL_GETLIST = "SELECT * FROM " + Tb_Prefix + "ChargeItemCategories";

        /// <summary>
        /// 获取列表总数语句
        /// </summary>
        private string SQL_GETLIST_CNT = "SELECT COUNT(*) FROM " + Tb_Prefix + "ChargeItemCategories";

        /// <summary>
        /// 获取带 TOP 的列表语句格式
        /// </summary>
        private string SQL_GET_TOPX_LIST = "SELECT TOP {0} * FROM " + Tb_Prefix + "ChargeItemCategories";

        #endregion

        #endregion

        #region 存储过程模块

        /// <summary>
        /// 分页存储过程
        /// </summary>
        private string PRO_GETLIST = Tb_Prefix + "Pager201301";
        /// <summary>
        /// 增加存储过程
        /// </summary>
        private string PRO_INSERT = DBConfig.Sp_Prefix + "ChargeItemCategory_Add";

        /// <summary>
        /// 删除存储过程
        /// </summary>
        private string PRO_DELETE = DBConfig.Sp_Prefix + "ChargeItemCategory_DELETE";

        /// <summary>
        /// 修改存储过程名称
        /// </summary>
        private string PRO_UPDATE = DBConfig.Sp_Prefix + "ChargeItemCategory_UPDATE";

        #endregion

        #region 格式定义模块
        /// <summary>
        /// 假设当前功能代码为001，定义如下常量：
        ///     CODE_PATH = "DAL.ChargeItemCategoryDict.";
        ///     在调用Exception 时候: 
        ///     throw new Exception(CODE_PATH + "MethodName(...):" + ex.Message);
        ///     最终结构如下：
        ///     MethodName 为出错方法名称; ex为错误提示
        /// </summary>
        private const string CODE_PATH = "DAL.ChargeItemCategoryDict.";
        #endregion

        /// <summary>
        /// 存储过程变量定义
        /// </summary>
        private SqlParameter[] parms;

        /// <summary>
        /// 表前缀
        /// </summary>
        private static string Tb_Prefix = DBConfig.Tb_Prefix;
        #endregion

        #region Method

        /// <summary>
        /// 新增记录
        /// </summary>
        /// <param name="entity">需要新增的实体</param>
        /// <returns>是(True)，否(False)</returns>
        public bool Insert(MallBasic.ChargeItemCategoryInfo entity)
        {
            // Runs PRO_INSERT with six values. Category_Path, Category_Level, IsLastNode and
            // Order_Index are not sent from here, so whatever they become is up to the procedure.
            try
            {
                parms = new SqlParameter[]{
				SQLHelper.MakeInParam("@Category_Code",		SqlDbType.VarChar, entity.Category_Code),
				SQLHelper.MakeInParam("@Category_Name",		SqlDbType.VarChar, entity.Category_Name),
				SQLHelper.MakeInParam("@Parent_Code",		SqlDbType.VarChar, entity.Parent_Code),
				SQLHelper.MakeInParam("@Item_Type",		SqlDbType.VarChar, entity.Item_Type),
				SQLHelper.MakeInParam("@Is_SysDefine",		SqlDbType.VarChar, entity.Is_SysDefine),
				SQLHelper.MakeInParam("@Status",		SqlDbType.VarChar, entity.Status)};

                // The field parms is replaced before the call, so it now holds this insert's six
                // parameters.
                int iResult = SQLHelper.ExecuteNonQuery(DBConfig.ConnectionString, CommandType.StoredProcedure, PRO_INSERT, parms);
                // True when the procedure reports at least one affected row. A procedure that runs
                // with SET NOCOUNT ON reports -1, which reads as false here.
                return (iResult > 0) ? true : false;
            }
            catch (Exception ex)
            {
                // Only ex.Message survives. The type and stack trace of the original exception are
                // dropped.
                throw new Exception(CODE_PATH + "Insert(...):" + ex.Message);
            }
        }
        /// <summary>
        /// 根据操作Key,删除指定记录
        /// </summary>
        /// <param name="category_Code">记录的Key值</param>
        /// <returns>是(True)，否(False)</returns>
        public bool Delete(string category_Code)
        {
            try
            {
                // This local parms shadows the field of the same name, so the field keeps whatever
                // the last write stored in it.
                SqlParameter[] parms = GetKeyParameter(category_Code);

                // Returns false when PRO_DELETE reports no affected rows.
                int iResult = SQLHelper.ExecuteNonQuery(DBConfig.ConnectionString, CommandType.StoredProcedure, PRO_DELETE, parms);
                return (iResult > 0) ? true : false;

            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "Delete(...):" + ex.Message);
            }
        }
        /// <summary>
        /// 修改指定记录
        /// </summary>
        /// <param name="entity">需要更新的实体</param>
        /// <param name="oldParentCode">修改前的上级编码</param>
        /// <returns>是(True)，否(False)</returns>
        public bool Update(MallBasic.ChargeItemCategoryInfo entity, string oldParentCode)
        {
            try
            {
                // The new Parent_Code and the previous one, oldParentCode, are passed together.
                // Is_SysDefine, path, level, leaf flag and order index are not sent to PRO_UPDATE.
                parms = new SqlParameter[]{
				SQLHelper.MakeInParam("@Category_Code",		SqlDbType.VarChar, entity.Category_Code),
				SQLHelper.MakeInParam("@Category_Name",		SqlDbType.VarChar, entity.Category_Name),
				SQLHelper.MakeInParam("@Parent_Code",		SqlDbType.VarChar, entity.Parent_Code),
				SQLHelper.MakeInParam("@Item_Type",		SqlDbType.VarChar, entity.Item_Type),
				SQLHelper.MakeInParam("@Status",		SqlDbType.VarChar, entity.Status),
                SQLHelper.MakeInParam("@Old_Parent_Code", SqlDbType.VarChar, oldParentCode)
                };
                int iResult = SQLHelper.ExecuteNonQuery(DBConfig.ConnectionString, CommandType.StoredProcedure, PRO_UPDATE, parms);
                // As with Insert, the result depends on the row count the procedure reports.
                return (iResult > 0) ? true : false;
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "Update(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 修改状态
        /// </summary>
        /// <param name="key">记录的Key值</param>
        /// <param name="value">状态值</param>
        /// <returns>是(True)，否(False)</returns>
        public bool UpdateStatus(string key, string value)
        {
            try
            {
                // Writes value into Status for the row whose Category_Code equals key. The result
                // is false when no row has that code.
                parms = new SqlParameter[]{
				SQLHelper.MakeInParam("@Status",SqlDbType.VarChar, value),
				SQLHelper.MakeInParam("@Category_Code", SqlDbType.VarChar, key)};

                int iResult = SQLHelper.ExecuteNonQuery(DBConfig.ConnectionString, CommandType.Text, SQL_UPDATE_STATUS, parms);
                return (iResult > 0) ? true : false;
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "ChargeItemCategoryDict.UpdateStatus(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 修改排序
        /// </summary>
        /// <param name="categoryCode">类型编码</param>
        /// <param name="orderIndex">显示顺序</param>
        /// <returns>成功返回True,失败返回False</returns>
        public bool UpdateOrderIndex(string categoryCode, int orderIndex)
        {
            try
            {
                // Sets only Order_Index. Reordering several categories takes one call per
                // category, and each call is its own command with no shared transaction.
                parms = new SqlParameter[]{
                SQLHelper.MakeInParam("@Order_Index",System.Data.SqlDbType.Int, orderIndex),
                SQLHelper.MakeInParam("@Category_Code",System.Data.SqlDbType.VarChar,categoryCode)
                };

                int iResult = SQLHelper.ExecuteNonQuery(DBConfig.ConnectionString, CommandType.Text, SQL_UPDATE_ORDERINDEX, parms);
                return (iResult > 0) ? true : false;

            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "ProductCategory.UpdateOrderIndex(...):" + ex.Message);
            }
        }


        /// <summary>
        /// (根据Key字段)判断指定记录是否存在
        /// </summary>
        /// <param name="category_Code">记录Key</param>
        /// <returns>存在(返回True),不存在(False)。</returns>
        public bool ExistsByID(string category_Code)
        {
            bool IsExists = false;

            try
            {
                // Matches on Category_Code, using the same key parameter as Delete and GetEntity
                // through GetKeyParameter.
                SqlParameter[] parms = GetKeyParameter(category_Code);

                SqlDataReader reader = SQLHelper.ExecuteReader(DBConfig.ConnectionString, CommandType.Text, SQL_EXISTS_BY_ID, parms);
                // One row is enough to answer. SELECT * returns full rows, but only whether a
                // first row exists is used.
                if (reader.Read())
                {
                    IsExists = true;
                }

                reader.Close();
                return IsExists;

            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "ExistsByID(...):" + ex.Message);
            }
        }

        /// <summary>
        /// (根据 Name Unique 属性)判断指定记录是否存在
        /// </summary>
        /// <param name="category_Name">类型名称</param>
        /// <returns>存在(返回True),不存在(False)。</returns>
        public bool ExistsByName(string category_Name)
        {
            bool IsExists = false;

            try
            {
                // Compares only Category_Name, so a name counts as taken regardless of parent code
                // or status.
                SqlParameter[] parms = {
                    SQLHelper.MakeInParam("@Category_Name", SqlDbType.VarChar, category_Name)
                    };

                SqlDataReader reader = SQLHelper.ExecuteReader(DBConfig.ConnectionString, CommandType.Text, SQL_EXISTS_BY_NAME, parms);
                if (reader.Read())
                {
                    IsExists = true;
                }

                reader.Close();
                return IsExists;

            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "ExistsByName(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 返回指定实体
        /// </summary>
        /// <param name="category_Code">记录的Key值</param>
        /// <returns>具体的实体</returns>
        public MallBasic.ChargeItemCategoryInfo GetEntity(string category_Code)
        {
            // Without a matching row, the newly constructed entity comes back unfilled instead of
            // null.
            MallBasic.ChargeItemCategoryInfo entity = new MallBasic.ChargeItemCategoryInfo();
            try
            {
                SqlParameter[] parms = GetKeyParameter(category_Code);

                SqlDataReader dr = SQLHelper.ExecuteReader(DBConfig.ConnectionString, CommandType.Text, SQL_GETENTITY, parms);
                if (dr.Read())
                {
                    // FillEntity reads the current row, so it may only run after Read has returned
                    // true.
                    FillEntity(entity, dr);
                }
                dr.Close();

                return entity;
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "GetEntity(...):" + ex.Message);
            }
        }




        /// <summary>
        /// 填充实体
        /// </summary>
        /// <param name="entity">需要填充的实体</param>
        /// <param name="dr">SqlDataReader</param>
        private void FillEntity(MallBasic.ChargeItemCategoryInfo entity, SqlDataReader dr)
        {
                    // String columns pass through ToString, which turns NULL into an empty string.
                    entity.Category_Code = dr["Category_Code"].ToString();
                    entity.Category_Name = dr["Category_Name"].ToString();
                    entity.Parent_Code = dr["Parent_Code"].ToString();
                    entity.Category_Path = dr["Category_Path"].ToString();
                            // Convert.ToInt32 throws on a NULL Category_Level or Order_Index, and
                            // the exception reaches GetEntity's catch. ConvertDataRowToEntity, by
                            // contrast, skips NULL columns.
                            entity.Category_Level = Convert.ToInt32(dr["Category_Level"]);
                    entity.IsLastNode = dr["IsLastNode"].ToString();
                            entity.Order_Index = Convert.ToInt32(dr["Order_Index"]);
                    entity.Item_Type = dr["Item_Type"].ToString();
                    entity.Is_SysDefine = dr["Is_SysDefine"].ToString();
                    entity.Status = dr["Status"].ToString();
                }
                  

                /// <summary>
        /// 根据指定条件返回对应列表
        /// </summary>
        /// <param name="sqlFilter">sql过滤条件</param>
        /// <param name="orderBy">排序字符串</param>
        /// <returns>DataTable</returns>
        public DataTable GetDataList(string sqlFilter, string orderBy)
        {
            // For example, sqlFilter "Status='1'" with orderBy "Order_Index" gives SELECT * FROM
            // <prefix>ChargeItemCategories WHERE 1=1 AND Status='1' ORDER BY Order_Index. A null
            // or empty filter lists every row.
            sqlFilter = sqlFilter == null ? string.Empty : sqlFilter;
            // The filter must come without a leading WHERE or AND, because the method supplies
            // them. The upper-cased, trimmed copy makes the check ignore case and leading spaces.
            // These throws happen outside the try, so they carry no CODE_PATH prefix.
            string sqlFilterUpper = sqlFilter.ToUpper().Trim();
            if (sqlFilterUpper.StartsWith("WHERE"))
            {
                throw new Exception("参数[sqlFilter]的值不能以\"where\"开头！");
            }
            if (sqlFilterUpper.StartsWith("AND"))
            {
                throw new Exception("参数[sqlFilter]的值不能以\"and\"开头！");
            }
            string sql = SQL_GETLIST;
            if (!string.IsNullOrEmpty(sqlFilter))
            {
                sql += " WHERE 1=1 AND " + sqlFilter;
            }
            if (!string.IsNullOrEmpty(orderBy))
            {
                sql += " ORDER BY " + orderBy;
            }
            try
            {
                DataSet ds = SQLHelper.ExecuteDataset(DBConfig.ConnectionString, CommandType.Text, sql);
                return ds.Tables[0];
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "GetDataList(...):" + ex.Message);
            }
        }
                /// <summary>
        /// 通过分页存储过程获取分页列表数据
        /// </summary>
        /// <param name="currPage">当前页</param>
        /// <param name="pageSize">每页记录数</param>
        /// <param name="sqlFilter">sql过滤条件</param>
        /// <param name="orderBy">排序字符串</param>
        /// <returns>DataTable</returns>
        public DataTable GetDataList(int currPage, int pageSize, string sqlFilter, string orderBy)
        {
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
            // Paging parameters for PRO_GETLIST. The table name is given in full here rather than
            // built from Tb_Prefix, Category_Code serves as the key field, and the filter goes in
            // without WHERE.
            SqlParameter[] parms =
                {
                  
                    SQLHelper.MakeInParam("@TableName",SqlDbType.VarChar,"va_ChargeItemCategories"),
                    SQLHelper.MakeInParam("@SqlFilter",SqlDbType.VarChar,sqlFilter),
                    SQLHelper.MakeInParam("@KeyFieldName",SqlDbType.VarChar,"Category_Code"),
                    SQLHelper.MakeInParam("@OrderBy",SqlDbType.VarChar,orderBy),
                    SQLHelper.MakeInParam("@PageIndex",SqlDbType.Int,currPage),
                    SQLHelper.MakeInParam("@PageSize",SqlDbType.Int,pageSize)


                };
            try
            {
                // The first result table is the requested page. GetDataListCnt with the same
                // filter gives the matching total.
                DataSet ds = SQLHelper.ExecuteDataset(ConnectionString, CommandType.StoredProcedure, PRO_GETLIST, parms);
                return ds.Tables[0];
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "GetDataList(...):" + ex.Message);
            }
        }


        /// <summary>
        /// 根据指定条件返回数量
        /// </summary>
        /// <param name="sqlFilter">sql过滤条件</param>
        /// <returns>int</returns>
        public int GetDataListCnt(string sqlFilter)
        {
            try
            {
                // Validation runs inside the try here, so its messages reach the caller with the
                // CODE_PATH prefix added.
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
                if (!string.IsNullOrEmpty(sqlFilter))
                {
                    // Only 'WHERE ' is added, without 1=1. For example, "Item_Type='A'" gives
                    // SELECT COUNT(*) FROM <prefix>ChargeItemCategories WHERE Item_Type='A'. An
                    // empty filter counts every row.
                    sqlFilter = "WHERE " + sqlFilter;
                }
                string sql = SQL_GETLIST_CNT + " " + sqlFilter;
                // COUNT(*) is returned as a boxed int, so the direct cast unboxes it.
                return (int)SQLHelper.ExecuteScalar(ConnectionString, CommandType.Text, sql);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "GetDataListCnt(...):" + ex.Message);
            }
        }


        /// <summary>
        /// 根据指定条件返回TopXX对应列表
        /// </summary>
        /// <param name="topNum">topNum</param>
        /// <param name="sqlFilter">sql过滤条件</param>
        /// <param name="orderBy">排序字符串</param>
        /// <returns>DataTable</returns>
        public DataTable GetTopXDataList(int topNum, string sqlFilter, string orderBy)
        {
            // For example, topNum 5, filter "Status='1'" and orderBy "Order_Index" give SELECT TOP
            // 5 * FROM <prefix>ChargeItemCategories WHERE 1=1 AND Status='1' ORDER BY Order_Index.
            // Without orderBy, SQL does not define which rows make up the top.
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
            // Because topNum is an int, only a number enters the TOP clause. A value of 0 returns
            // no rows.
            string sql = string.Format(SQL_GET_TOPX_LIST, topNum.ToString());
            if (!string.IsNullOrEmpty(sqlFilter))
            {
                sql += " WHERE 1=1 AND " + sqlFilter;
            }
            if (!string.IsNullOrEmpty(orderBy))
            {
                sql += " ORDER BY " + orderBy;
            }
            try
            {
                DataSet ds = SQLHelper.ExecuteDataset(DBConfig.ConnectionString, CommandType.Text, sql, parms);
                return ds.Tables[0];
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "GetTopXDataList(...):" + ex.Message);
            }


        }


        /// <summary>
        /// 获取参数数组
        /// </summary>
        /// <param name="entity">实体</param>
        /// <returns>SqlParameter[]</returns>
        private SqlParameter[] GetParameters(MallBasic.ChargeItemCategoryInfo entity)
        {
            // Builds all ten column parameters that match SQL_INSERT and SQL_UPDATE, including the
            // path, level, leaf flag and order index that the stored-procedure calls leave out.
            SqlParameter[] parms = {
				SQLHelper.MakeInParam("@Category_Code",		SqlDbType.VarChar, entity.Category_Code),
				SQLHelper.MakeInParam("@Category_Name",		SqlDbType.VarChar, entity.Category_Name),
				SQLHelper.MakeInParam("@Parent_Code",		SqlDbType.VarChar, entity.Parent_Code),
				SQLHelper.MakeInParam("@Category_Path",		SqlDbType.VarChar, entity.Category_Path),
				SQLHelper.MakeInParam("@Category_Level",		SqlDbType.Int, entity.Category_Level),
				SQLHelper.MakeInParam("@IsLastNode",		SqlDbType.VarChar, entity.IsLastNode),
				SQLHelper.MakeInParam("@Order_Index",		SqlDbType.Int, entity.Order_Index),
				SQLHelper.MakeInParam("@Item_Type",		SqlDbType.VarChar, entity.Item_Type),
				SQLHelper.MakeInParam("@Is_SysDefine",		SqlDbType.VarChar, entity.Is_SysDefine),
				SQLHelper.MakeInParam("@Status",		SqlDbType.VarChar, entity.Status)};

        return parms;
    }

    private SqlParameter[] GetKeyParameter(string category_Code)
        {
            // The single @Category_Code parameter used by Delete, ExistsByID and GetEntity.
            SqlParameter[] parms = {
				SQLHelper.MakeInParam("@Category_Code",		SqlDbType.VarChar, category_Code)};

            return parms;
        }
        #endregion

        #region 辅助方法模块

        /// <summary>
        /// Converts a DataTable row, such as one returned by GetDataList, into an entity. Each
        /// column is copied only when it is not DBNull, so NULL columns keep the model's defaults
        /// instead of throwing as they would in FillEntity. The row must still have all ten
        /// columns, because the DataRow indexer throws for an unknown column name.
        /// </summary>
        public MallBasic.ChargeItemCategoryInfo ConvertDataRowToEntity(DataRow row)
        {
            MallBasic.ChargeItemCategoryInfo entity = new MallBasic.ChargeItemCategoryInfo();

            if (row["Category_Code"] != DBNull.Value)
            {
                entity.Category_Code = row["Category_Code"].ToString();
            }

            if (row["Category_Name"] != DBNull.Value)
            {
                entity.Category_Name = row["Category_Name"].ToString();
            }

            if (row["Parent_Code"] != DBNull.Value)
            {
                entity.Parent_Code = row["Parent_Code"].ToString();
            }

            if (row["Category_Path"] != DBNull.Value)
            {
                entity.Category_Path = row["Category_Path"].ToString();
            }

            if (row["Category_Level"] != DBNull.Value)
            {
                // Convert.ToInt32 accepts any numeric column type or numeric text here.
                // Non-numeric text would throw a FormatException to the caller, since this method
                // has no catch.
                entity.Category_Level = Convert.ToInt32(row["Category_Level"]);
            }

            if (row["IsLastNode"] != DBNull.Value)
            {
                entity.IsLastNode = row["IsLastNode"].ToString();
            }

            if (row["Order_Index"] != DBNull.Value)
            {
                entity.Order_Index = Convert.ToInt32(row["Order_Index"]);
            }

            if (row["Item_Type"] != DBNull.Value)
            {
                entity.Item_Type = row["Item_Type"].ToString();
            }

            if (row["Is_SysDefine"] != DBNull.Value)
            {
                entity.Is_SysDefine = row["Is_SysDefine"].ToString();
            }

            if (row["Status"] != DBNull.Value)
            {
                entity.Status = row["Status"].ToString();
            }

            // A new entity is returned on every call, and the row itself is left unchanged.
            return entity;
        }
        #endregion



    }
}
