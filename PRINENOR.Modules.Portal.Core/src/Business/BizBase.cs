/*
 * Gives every single-table business class a typed data-access object and forwards queries, paging,
 * counts, order updates and status updates to it. Add, Update and Delete turn a false result from
 * the data layer into a Chinese error message returned through errorInfo. Derived classes override
 * these to add name checks, child checks or file cleanup, and call DeleteFiles to remove a
 * record's files after its row is gone.
 */
using System;
using System.Data;
using PRINENOR.Modules.Portal.Core.DataAccess;

namespace PRINENOR.Modules.Portal.Core.Business
{
    /// <summary>
    /// 门户单表业务的公共部分：查询、分页、计数、排序号、状态，及增删改（失败原因经 errorInfo 返回）
    /// </summary>
    public partial class BizBase<T, D> where T : class, new() where D : TableDAO<T>, new()
    {
        /// <summary>
        /// One data-access instance per business object, created along with it; the derived class
        /// chooses D.
        /// </summary>
        protected D dal = new D();

        protected string CODE_PATH
        {
            // Built from the runtime type, so for Ad it yields Portal.Business.Ad. rather than the
            // base class name.
            get { return "Portal.Business." + GetType().Name + "."; }
        }

        public T GetEntity(int id)
        {
            return dal.GetEntity(id);
        }

        public DataTable GetDataList(string sqlFilter, string orderBy)
        {
            return dal.GetDataList(sqlFilter, orderBy);
        }

        public DataTable GetDataList(int currPage, int pageSize, string sqlFilter, string orderBy)
        {
            return dal.GetDataList(currPage, pageSize, sqlFilter, orderBy);
        }

        public int GetDataListCnt(string sqlFilter)
        {
            return dal.GetDataListCnt(sqlFilter);
        }

        public bool UpdateOrderIndex(int id, int orderIndex)
        {
            return dal.UpdateOrderIndex(id, orderIndex);
        }

        public bool UpdateStatus(int id, string status)
        {
            return dal.UpdateStatus(id, status);
        }

        public bool UpdateStatus(string id, string status)
        {
            // The id must be an integer string; int.Parse throws otherwise.
            return dal.UpdateStatus(int.Parse(id), status);
        }

        /// <summary>
        /// 名称是否已被其他记录使用
        /// </summary>
        protected bool NameExists(string name)
        {
            return dal.ExistsByName(name);
        }

        public virtual bool Add(T info, ref string errorInfo)
        {
            int id;
            // The new id is discarded; callers that need it, such as AddCategory, use the
            // protected overload.
            return Add(info, out id, ref errorInfo);
        }

        protected bool Add(T info, out int id, ref string errorInfo)
        {
            if (!dal.Insert(info, null, out id))
            {
                errorInfo = "添加失败！";
                return false;
            }
            return true;
        }

        public virtual bool Update(T info, ref string errorInfo)
        {
            if (!dal.Update(info))
            {
                errorInfo = "该记录不存在或已经删除！";
                return false;
            }
            return true;
        }

        public virtual bool Delete(int id, ref string errorInfo)
        {
            if (!dal.Delete(id))
            {
                errorInfo = "该记录不存在或已经删除！";
                return false;
            }
            return true;
        }

        /// <summary>
        /// 删除资源目录下的文件（不存在的忽略）
        /// </summary>
        protected static void DeleteFiles(string phyFolder, string fileName, params string[] subFolders)
        {
            // Empty names and http or https addresses (in any letter case) point at nothing local,
            // so nothing is deleted for them.
            if (string.IsNullOrEmpty(fileName) || fileName.ToLower().StartsWith("http://") || fileName.ToLower().StartsWith("https://"))
            {
                return;
            }
            if (subFolders.Length == 0)
            {
                // With no subfolders, the single empty entry makes the loop look in phyFolder
                // itself.
                subFolders = new[] { "" };
            }
            foreach (string sub in subFolders)
            {
                // Only the file-name part of fileName is kept, so with subfolders s and m,
                // img/p.jpg becomes s\p.jpg and m\p.jpg under phyFolder; files that don't exist
                // are skipped.
                string file = System.IO.Path.Combine(sub.Length == 0 ? phyFolder : System.IO.Path.Combine(phyFolder, sub), System.IO.Path.GetFileName(fileName));
                if (System.IO.File.Exists(file))
                {
                    System.IO.File.Delete(file);
                }
            }
        }
    }
}
