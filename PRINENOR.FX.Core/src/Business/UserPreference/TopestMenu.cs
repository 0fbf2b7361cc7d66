/*
 * Manages a user's custom top menu entries by forwarding most calls to one data-access object,
 * adding two rules of its own. Add refuses a menu whose full name already exists for the same user
 * and reports that through errorMsg. Otherwise it gives the new entry a sort index computed from
 * that user's existing rows before inserting it. Delete can first remove the entry's icon file
 * from disk, but only when the icon resolves to a path inside the configured top menu icon folder.
 * Every public method rethrows failures as a plain System.Exception prefixed with CODE_PATH plus
 * the class and method name, and GetList turns DataTable rows into entities with its own column
 * mapping.
 */
using System;
using System.Collections.Generic;
using System.Data;
using PRINENOR.FX.Core.DataAccess;
using PRINENOR.FX.Core.Model;
using PRINENOR.FX.Core.Config;
using PRINENOR.FX.Core.Model.UserPreference;

namespace PRINENOR.FX.Core.Business.UserPreference
{
    /// <summary>
    /// 顶部菜单业务访问层类。
    /// </summary>
    public class TopestMenu
    {
        /// <summary>
        /// 程序代码文件路径（供捕获错误使用）。
        /// </summary>
        private const string CODE_PATH = "Core.TopestMenu.";

        #region 字段...

        /// <summary>
        /// Created in the constructor and shared by every method; Add and Delete also read through
        /// it, via ExistsByName and GetEntity, before they write.
        /// </summary>
        private PRINENOR.FX.Core.DataAccess.UserPreference.TopestMenu topestMenuObj;

        #endregion

        #region 构造函数...

        public TopestMenu()
        {
            topestMenuObj = new PRINENOR.FX.Core.DataAccess.UserPreference.TopestMenu();
        }

        #endregion

        #region 添加、删除、修改...

        /// <summary>
        /// 添加一个顶部菜单信息。
        /// </summary>
        /// <param name="entity">顶部菜单信息实体。</param>
        /// <param name="errorMsg">添加失败时的错误原因（成功时为null）。</param>
        /// <param name="args">特殊参数（当前未定义）。</param>
        /// <returns>如果添加成功，则为true，否则为false。</returns>
        public bool Add(
            TopestMenuInfo entity, out string errorMsg, params object[] args)
        {
            errorMsg = null;

            try
            {
                // The duplicate check is scoped to the pair of user ID and full menu name, so two
                // users may each hold a menu with the same name while one user cannot hold it
                // twice.
                if (this.ExistsByName(entity.UserID, entity.MenuFullName))
                {
                    // A duplicate is a normal false result with a message, not an exception; a
                    // full name "Reports" gives "[Reports]已存在！" and nothing is inserted.
                    errorMsg = "[" + entity.MenuFullName + "]已存在！";
                    return false;
                }

                // The value comes from DBUtils.GetMaxValue over the SortIndex column of the table
                // named by the "va_" prefix plus "User_Custom_TopestMenus", limited to this user's
                // rows, and it replaces any SortIndex the caller set. A null UserID becomes an
                // empty string and single quotes are doubled to stay inside the SQL literal, so
                // "o'brien" becomes UserID='o''brien'.
                entity.SortIndex = DBUtils.GetMaxValue(DBConfig.Tb_Prefix + "User_Custom_TopestMenus", "SortIndex", "UserID='" + (entity.UserID ?? string.Empty).Replace("'", "''") + "'", true);
                
                return topestMenuObj.Insert(entity);
            }
            catch (Exception e)
            {
                // CODE_PATH already ends in "TopestMenu.", so messages from this class read
                // "Core.TopestMenu.TopestMenu.Add(...):" followed by the original text.
                throw new Exception(CODE_PATH + "TopestMenu.Add(...):" + e.Message);
            }
        }

        /// <summary>
        /// 根据数据记录编号删除对应的顶部菜单信息（一个即可）。
        /// </summary>
        /// <param name="rID">数据记录编号（如果＝0则返回false）。</param>
        /// <param name="deleteImage">是否删除对应的图片文件（true：是，false:否）。</param>
        /// <param name="errorMsg">删除失败时的错误原因（成功时为null）。</param>
        /// <param name="args">特殊参数（当前未定义）。</param>
        /// <returns>如果删除成功，则为true，否则为false。</returns>
        public bool Delete(int rID, bool deleteImage, out string errorMsg, params object[] args)
        {
            // Set before the try so the out parameter is assigned on every return; this method
            // never reports a reason through it.
            errorMsg = null;

            try
            {
                if (deleteImage)
                {
                    // Loads the record first because only its stored MenuIcon path says which file
                    // to remove; this goes through the wrapping GetEntity, so a lookup failure
                    // carries two prefixes.
                    TopestMenuInfo entity = this.GetEntity(rID);
                    // Skips the file step when no record is found, the icon path is empty, or the
                    // lower-cased path contains "/admin/images/menu/topestmenu-icon/"; icons under
                    // that folder are left on disk even though the record itself is still deleted
                    // below.
                    if (entity != null && entity.RID != 0 && !string.IsNullOrEmpty(entity.MenuIcon) && entity.MenuIcon.ToLower().IndexOf("/admin/images/menu/topestmenu-icon/") == -1)
                    {
                        // MapPath turns the stored site path into a physical one and GetFullPath
                        // resolves any ".." segments, so the folder test below compares the real
                        // target; this step needs a live HttpContext.
                        string fileName = System.IO.Path.GetFullPath(System.Web.HttpContext.Current.Server.MapPath(entity.MenuIcon));
                        // The root is normalised the same way, stripped of trailing separators and
                        // given exactly one, so the prefix test only matches whole folder names:
                        // with a root of D:\site\resources\member\topestmenuicons\, a file in
                        // ...\topestmenuicons2\ does not match.
                        string iconRootFolder = System.IO.Path.GetFullPath(ResourceConfig.GetTopestMenuIconPhyRootFolder()).TrimEnd(System.IO.Path.DirectorySeparatorChar, System.IO.Path.AltDirectorySeparatorChar) + System.IO.Path.DirectorySeparatorChar;
                        // The comparison ignores case, as Windows paths do; a file that no longer
                        // exists is skipped without error, so its record can still be deleted.
                        if (fileName.StartsWith(iconRootFolder, StringComparison.OrdinalIgnoreCase) && System.IO.File.Exists(fileName))
                        {
                            System.IO.File.Delete(fileName);
                        }
                    }
                }

                // The row is deleted whether or not a file was removed; because the file goes
                // first, a failure here leaves the record without its icon, while a failure
                // deleting the file stops before the row is touched.
                return topestMenuObj.Delete(rID);
            }
            catch (Exception e)
            {
                throw new Exception(CODE_PATH + "TopestMenu.Delete(...):" + e.Message);
            }
        }

        /// <summary>
        /// 更新一个顶部菜单信息。
        /// </summary>
        /// <param name="entity">实体。</param>
        /// <returns>如果更新成功，则为true，否则为false。</returns>
        public bool Update(TopestMenuInfo entity)
        {
            try
            {
                // Forwards the entity as given; which columns are written is decided by the
                // data-access Update.
                return topestMenuObj.Update(entity);
            }
            catch (Exception e)
            {
                throw new Exception(CODE_PATH + "TopestMenu.Update(...):" + e.Message);
            }
        }

        #region 自定义方法... 08-06-24

        /// <summary>
        /// 更新顶部菜单排序号。
        /// </summary>
        /// <param name="key">主键。</param>
        /// <param name="sortIndex">顶部菜单排序号。</param>
        /// <param name="groupNum">顶部菜单分组号。</param>
        /// <returns>如果更新成功，则为true，否则为 false。</returns>
        public bool UpdateSortIndexAndGroupNum(int key, int sortIndex, string groupNum)
        {
            try
            {
                // Writes only the position fields for the row identified by key; groupNum is a
                // string and is passed on as given.
                return topestMenuObj.UpdateSortIndexAndGroupNum(key, sortIndex, groupNum);
            }
            catch (Exception e)
            {
                throw new Exception(CODE_PATH + "TopestMenu.UpdateSortIndexAndGroupNum(...):" + e.Message);
            }
        }

        #endregion

        #endregion

        #region 存在判断...

        /// <summary>
        /// 根据数据记录编号判断对应的顶部菜单信息是否存在。
        /// </summary>
        /// <param name="rID">数据记录编号（如果＝0则返回false）。</param>
        /// <returns>如果存在则为true，否则为false。</returns>
        public bool ExistsByID(int rID)
        {
            try
            {
                // The result for rID 0 and for missing rows comes straight from the data-access
                // check.
                return topestMenuObj.ExistsByID(rID);
            }
            catch (Exception e)
            {
                throw new Exception(CODE_PATH + "TopestMenu.ExistsByID(...):" + e.Message);
            }
        }

        /// <summary>
        /// 根据顶部菜单名称判断对应的顶部菜单信息是否存在。
        /// </summary>
        /// <param name="userID">用户编号（为null或长度为0则返回false）。</param>
        /// <param name="menuFulName">顶部菜单全名（为null或长度为0则返回false）。</param>
        /// <returns>如果存在则为true，否则为false。</returns>
        public bool ExistsByName(string userID, string menuFulName)
        {
            try
            {
                // Add calls this with the entity's UserID and MenuFullName before inserting, and a
                // true result there stops the insert.
                return topestMenuObj.ExistsByName(userID, menuFulName);
            }
            catch (Exception e)
            {
                throw new Exception(CODE_PATH + "TopestMenu.ExistsByName(...):" + e.Message);
            }
        }

        #endregion

        #region 实体操作...

        /// <summary>
        /// 根据数据记录编号获取对应的顶部菜单信息的实体。
        /// </summary>
        /// <param name="rID">数据记录编号（如果＝0则会引发参数错误异常）。</param>
        /// <returns>返回实体。如果出错则会抛出 System.Exception 异常。</returns>
        public TopestMenuInfo GetEntity(int rID)
        {
            try
            {
                return topestMenuObj.GetEntity(rID);
            }
            catch (Exception e)
            {
                throw new Exception(CODE_PATH + "TopestMenu.GetEntity(...):" + e.Message);
            }
        }

        #endregion

        #region 列表操作...

        /// <summary>
        /// 获取顶部菜单信息列表。
        /// </summary>
        /// <param name="sqlFilter">SQL过滤语句（如果为null或长度为0则不使用此过滤条件）。</param>
        /// <param name="orderBy">排序语句（如果为null或长度为0则默认按RID倒序排序）。</param>
        /// <returns>返回顶部菜单信息列表（包括记录集）。如果出错则会抛出 System.Exception 异常。</returns>
        public DataTable GetDataList(string sqlFilter, string orderBy)
        {
            try
            {
                return topestMenuObj.GetDataList(sqlFilter, orderBy);
            }
            catch (Exception e)
            {
                throw new Exception(CODE_PATH + "TopestMenu.GetDataList(...):" + e.Message);
            }
        }

        /// <summary>
        /// 获取顶部菜单信息分页列表。
        /// </summary>
        /// <param name="currPage">当前页码。</param>
        /// <param name="pageSize">页面尺寸。</param>
        /// <param name="sqlFilter">SQL过滤语句（如果为null或长度为0则不使用此过滤条件）。</param>
        /// <param name="orderBy">排序语句（如果为null或长度为0则默认按RID倒序排序）。</param>
        /// <returns>返回顶部菜单信息列表（包括记录集）。如果出错则会抛出 System.Exception 异常。</returns>
        public DataTable GetDataList(int currPage, int pageSize, string sqlFilter, string orderBy)
        {
            try
            {
                return topestMenuObj.GetDataList(currPage, pageSize, sqlFilter, orderBy);
            }
            catch (Exception e)
            {
                throw new Exception(CODE_PATH + "TopestMenu.GetDataList(...):" + e.Message);
            }
        }

        /// <summary>
        /// 获取顶部菜单信息记录条数。
        /// </summary>
        /// <param name="sqlFilter">SQL过滤语句（如果为null或长度为0则不使用此过滤条件）。</param>
        /// <returns>返回顶部菜单信息记录条数。如果出错则会抛出 System.Exception 异常。</returns>
        public int GetDataListCnt(string sqlFilter)
        {
            try
            {
                return topestMenuObj.GetDataListCnt(sqlFilter);
            }
            catch (Exception e)
            {
                throw new Exception(CODE_PATH + "TopestMenu.GetDataListCnt(...):" + e.Message);
            }
        }

        /// <summary>
        /// 获取顶部菜单信息列表。
        /// </summary>
        /// <param name="sqlCondition">SQL条件语句（如果为null或长度为0则不使用此过滤条件）。</param>
        /// <param name="orderBy">排序语句（如果为null或长度为0则默认按RID倒序排序）。</param>
        /// <returns>返回列表。如果出错则会抛出 System.Exception 异常。</returns>
        public List<TopestMenuInfo> GetList(string sqlCondition, string orderBy)
        {
            try
            {
                DataTable dtb = topestMenuObj.GetDataList(sqlCondition, orderBy);
                // Builds entities with the local column mapping below, not with a data-access
                // converter.
                return ConvertDataTableToEntityList(dtb);
            }
            catch (Exception e)
            {
                throw new Exception(CODE_PATH + "TopestMenu.GetList(...):" + e.Message);
            }
        }

        /// <summary>
        /// 获取顶部菜单信息分页列表。
        /// </summary>
        /// <param name="currPage">当前页码。</param>
        /// <param name="pageSize">页面尺寸。</param>
        /// <param name="sqlFilter">SQL过滤语句（如果为null或长度为0则不使用此过滤条件）。</param>
        /// <param name="orderBy">排序语句（如果为null或长度为0则默认按RID倒序排序）。</param>
        /// <returns>返回列表。如果出错则会抛出 System.Exception 异常。</returns>
        public List<TopestMenuInfo> GetList(int currPage, int pageSize, string sqlFilter, string orderBy)
        {
            try
            {
                DataTable dtb = topestMenuObj.GetDataList(currPage, pageSize, sqlFilter, orderBy);
                return ConvertDataTableToEntityList(dtb);
            }
            catch (Exception e)
            {
                throw new Exception(CODE_PATH + "TopestMenu.GetList(...):" + e.Message);
            }
        }

        /// <summary>
        /// 转换DataTable为实体List。
        /// </summary>
        /// <param name="dtb">实体数据DataTable。</param>
        /// <returns>转换之后的List。</returns>
        private List<TopestMenuInfo> ConvertDataTableToEntityList(DataTable dtb)
        {
            // A table with no rows gives an empty list; a null table throws here and is rewrapped
            // by the calling GetList.
            List<TopestMenuInfo> lst = new List<TopestMenuInfo>();
            TopestMenuInfo info = null;
            for (int i = 0; i < dtb.Rows.Count; i++)
            {
                info = new TopestMenuInfo();
                DataRow row = dtb.Rows[i];
                // Each column is copied only when it is not DBNull, so a null column leaves that
                // property at the new object's default; all seven named columns must exist in the
                // table or the row indexer throws.
                if (row["RID"] != DBNull.Value) { info.RID = Convert.ToInt32(row["RID"]); }
                if (row["UserID"] != DBNull.Value) { info.UserID = row["UserID"].ToString(); }
                if (row["MenuName"] != DBNull.Value) { info.MenuName = row["MenuName"].ToString(); }
                if (row["DefaultPageURL"] != DBNull.Value) { info.DefaultPageURL = row["DefaultPageURL"].ToString(); }
                // Convert.ToInt32 accepts any numeric column type, so a wider integer column still
                // maps as long as each value fits in an int.
                if (row["SortIndex"] != DBNull.Value) { info.SortIndex = Convert.ToInt32(row["SortIndex"]); }
                if (row["GroupNum"] != DBNull.Value) { info.GroupNum = row["GroupNum"].ToString(); }
                if (row["MenuIcon"] != DBNull.Value) { info.MenuIcon = row["MenuIcon"].ToString(); }

                // Rows are appended in table order, so the list keeps the order given by the
                // orderBy text.
                lst.Add(info);
            }

            return lst;
        }

        #endregion
    }
}
