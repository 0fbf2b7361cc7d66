/*
 * Static entry point for reading areas. Each public method creates a new DataAccess.Area, passes
 * its arguments on, and returns the entity, table or count it yields. Two methods build their own
 * filter text before passing it on: provinces are rows at level 1, and children are rows whose
 * parent code matches. The list methods turn a table into AreaInfo objects by handing each row to
 * the data-access converter. Every catch rethrows a plain Exception whose message is CODE_PATH,
 * the method name and the inner message, so only the inner message text is carried up, not the
 * inner exception or its type.
 */
using System;
using System.Data;

using PRINENOR.BizComponents.SystemBasic.DataInterface.DataAccess;

namespace PRINENOR.BizComponents.SystemBasic.DataInterface
{
    public class Area
    {
        #region " 构造器 "

        public Area()
        { }

        #endregion

        #region " 属性与字段 "

        /// <summary>
        /// Messages nest with the data-access prefix, so a database failure in GetEntity reads
        /// "Core.Area.GetEntity(...):DAL.Area.GetEntity(...):" followed by the database message.
        /// </summary>
        private const string CODE_PATH = "Core.Area.";

        #endregion

        #region " 公开方法  "

        /// <summary>
        /// 获取指定国家地区实体
        /// </summary>
        public static PRINENOR.BizComponents.SystemBasic.Entities.Models.AreaInfo GetEntity(string duty_Code)
        {
            // The data-access GetEntity creates the AreaInfo before it queries, so an unknown code
            // returns an object with unset fields rather than null; test a field such as Area_Code
            // to detect a miss.
            try
            {
                DataAccess.Area myDA = new DataAccess.Area();
                return myDA.GetEntity(duty_Code);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "GetEntity(...):" + ex.Message);
            }
        }

        public static System.Data.DataTable GetPrivinceDataList(string orderBy)
        {
            try
            {
                DataAccess.Area myDA = new DataAccess.Area();
                // The data-access layer appends this as "WHERE 1=1 AND Area_Level=1", and adds
                // ORDER BY only when orderBy is non-empty.
                string sqlFilter = "Area_Level=1";
                return myDA.GetDataList(sqlFilter, orderBy);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "GetPrivinceDataList(...):" + ex.Message);
            }
        }

        public static System.Data.DataTable GetChildAreaDataList(string areaCode, string orderBy)
        {
            try
            {
                DataAccess.Area myDA = new DataAccess.Area();
                // A null areaCode becomes empty, and each single quote is doubled so the code
                // stays one SQL string literal; for example O'K becomes Parent_Code='O''K'. An
                // empty code gives Parent_Code='', which matches rows whose parent code is empty.
                string sqlFilter = "Parent_Code='" + (areaCode ?? string.Empty).Replace("'", "''") + "'";
                return myDA.GetDataList(sqlFilter, orderBy);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "GetChildAreaDataList(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 获取符合条件的国家地区表
        /// 根据filter和oderBy构造成Select的SQL,返回一个DataTable
        /// </summary>		
        public static System.Data.DataTable GetDataList(string sqlFilter, string orderBy)
        {
            try
            {
                DataAccess.Area myDA = new DataAccess.Area();
                // sqlFilter is raw WHERE-clause text without a leading WHERE or AND; the
                // data-access layer throws on either prefix, and this catch wraps that error.
                return myDA.GetDataList(sqlFilter, orderBy);
            }
            catch (Exception e)
            {
                throw new Exception(CODE_PATH + "GetDataList(...):" + e.Message);
            }
        }

        public static System.Data.DataTable GetDataList(int currPage, int pageSize, string sqlFilter, string orderBy)
        {
            try
            {
                DataAccess.Area myDA = new DataAccess.Area();
                // currPage counts from 1, and both paging values reach the stored procedure
                // unchanged.
                return myDA.GetDataList(currPage, pageSize, sqlFilter, orderBy);
            }
            catch (Exception e)
            {
                throw new Exception(CODE_PATH + "GetDataList(...):" + e.Message);
            }
        }

        /// <summary>
        /// 获取根据指定Filter得到的国家地区记录总数
        /// </summary>
        public static int GetDataListCnt(string sqlFilter)
        {
            try
            {
                DataAccess.Area myDA = new DataAccess.Area();
                // Pass the same filter text used for the paged call, so that the count covers the
                // same rows being paged.
                return myDA.GetDataListCnt(sqlFilter);
            }
            catch (Exception e)
            {
                throw new Exception(CODE_PATH + "GetDataListCnt(...):" + e.Message);
            }
        }

        /// <summary>
        /// 获取符合条件的国家地区信息
        /// </summary>
        public static System.Collections.Generic.List<PRINENOR.BizComponents.SystemBasic.Entities.Models.AreaInfo> GetList(string sqlFilter, string orderBy)
        {
            try
            {
                DataAccess.Area myDA = new DataAccess.Area();
                System.Data.DataTable dt = myDA.GetDataList(sqlFilter, orderBy);
                // The converter walks the rows one by one, so an empty table gives an empty list
                // rather than null.
                return ConvertDataTableToEntityList(dt);
            }
            catch (Exception e)
            {
                throw new Exception(CODE_PATH + "GetList(...):" + e.Message);
            }
        }

        public static System.Collections.Generic.List<PRINENOR.BizComponents.SystemBasic.Entities.Models.AreaInfo> GetList(int currPage, int pageSize, string sqlFilter, string orderBy)
        {
            try
            {
                DataAccess.Area myDA = new DataAccess.Area();
                System.Data.DataTable dt = myDA.GetDataList(currPage, pageSize, sqlFilter, orderBy);
                return ConvertDataTableToEntityList(dt);
            }
            catch (Exception e)
            {
                throw new Exception(CODE_PATH + "GetList(...):" + e.Message);
            }
        }

        /// <summary>
        /// 转换国家地区数据表为实体集合
        /// </summary>
        /// <param name="dtb">国家地区数据表</param>
        /// <returns>返回转换后的实体集合</returns>      
        private static System.Collections.Generic.List<PRINENOR.BizComponents.SystemBasic.Entities.Models.AreaInfo> ConvertDataTableToEntityList(System.Data.DataTable dtb)
        {
            try
            {

                // Row mapping is delegated to the data-access converter, which skips DBNull
                // columns and leaves those fields at their AreaInfo defaults.
                DataAccess.Area myDA = new DataAccess.Area();

                System.Collections.Generic.List<PRINENOR.BizComponents.SystemBasic.Entities.Models.AreaInfo> entities = new System.Collections.Generic.List<PRINENOR.BizComponents.SystemBasic.Entities.Models.AreaInfo>();

                PRINENOR.BizComponents.SystemBasic.Entities.Models.AreaInfo entity = null;

                for (int i = 0; i <= dtb.Rows.Count - 1; i++)
                {
                    entity = new PRINENOR.BizComponents.SystemBasic.Entities.Models.AreaInfo();//实例化一个新的国家地区对像

                    System.Data.DataRow row = dtb.Rows[i];

                    // Each row yields its own AreaInfo from the converter, so entries in the list
                    // never share an instance.
                    entity = myDA.ConvertDataRowToEntity(row);

                    entities.Add(entity);

                }
                return entities;
            }
            catch (System.Exception e)
            {
                throw new System.Exception(CODE_PATH + "ConvertDataTableToEntityList(...):" + e.Message);
            }

        }

        /// <summary>
        /// 将DataRow实例转换成国家地区的实体实例
        /// </summary>
        /// <param name="row">实体类的实例</param>
        /// <returns>转换后的实体类实例</returns>
        public static PRINENOR.BizComponents.SystemBasic.Entities.Models.AreaInfo ConvertDataRowToEntity(System.Data.DataRow row)
        {
            try
            {
                DataAccess.Area myDA = new DataAccess.Area();
                // For callers that already hold a row from GetDataList. A row lacking one of the
                // expected columns makes the indexer throw, and the error arrives here wrapped
                // with this method's name.
                return myDA.ConvertDataRowToEntity(row);
            }
            catch (Exception e)
            {
                throw new Exception(CODE_PATH + "ConvertDataRowToEntity(...):" + e.Message);
            }
        }
        #endregion       
    }
}
