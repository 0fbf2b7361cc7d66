/*
 * Wraps the data-access PaymentInterface for payment interface records, in the same shape as
 * PaymentFactory. Each method forwards to one shared data-access instance and rethrows failures
 * with a prefix naming the method. Add and Update keep Interface_Name unique through ExistsByName
 * and report a clash through errorMsg and a false return. UpdateStatus changes a record's status
 * by key. Unlike PaymentFactory, the list methods map table rows to entities here, column by
 * column, leaving fields unset where the column is DBNull.
 */
using System;
using System.Collections.Generic;

using System.Data;
using System.Data.SqlClient;
using System.Web;

using PRINENOR.Modules.Payonline.Core.Models;
namespace PRINENOR.Modules.Payonline.Core.Business
{
    public class PaymentInterface
    {
        #region -- 变量定义 --
        /// <summary>
        /// Each rethrow adds "PaymentInterface." after this prefix, so messages read like
        /// "Core.PaymentInterface.PaymentInterface.Add(...):" followed by the inner message.
        /// </summary>
        private const string CODE_PATH = "Core.PaymentInterface.";
        /// <summary>
        /// Created once in the constructor; every call on this instance shares it.
        /// </summary>
        private PRINENOR.Modules.Payonline.Core.DataAccess.PaymentInterface paymentInterfaceObj;
        #endregion

        #region -- 构造函数PaymentInterface --
        public PaymentInterface()
        {
            this.paymentInterfaceObj = new PRINENOR.Modules.Payonline.Core.DataAccess.PaymentInterface();
        }
        #endregion

        #region -- 数据添加/更新/删除 --
        #region -- 添加数据 --
        /// <summary>
        /// 添加记录
        /// </summary>
        /// <param name="entity">记录实体</param>
        /// <param name="args">可变参数</param>
        /// <returns>true:成功，false:失败</returns>
        public bool Add(PaymentInterfaceInfo entity, out string errorMsg, params object[] args)
        {
            // errorMsg is set only by the duplicate-name branch; success and exceptions leave it
            // null.
            errorMsg = null;
            try
            {
                // An Interface_Name already in use returns false before the insert is tried.
                if (this.ExistsByName(entity.Interface_Name))
                {
                    errorMsg = "系统中已经存在名称为[" + entity.Interface_Name + "]的支付接口！";
                    return false;
                }

                return paymentInterfaceObj.Insert(entity);
            }
            catch (Exception ex)
            {
                // An error inside ExistsByName arrives already prefixed. The final message then
                // carries both prefixes, e.g.
                // "...Add(...):Core.PaymentInterface.PaymentInterface.ExistsByName(...):" followed
                // by the database text.
                throw new Exception(CODE_PATH + "PaymentInterface.Add(...):" + ex.Message);
            }
        }
        #endregion

        #region -- 删除数据 --
        /// <summary>
        /// 删除记录
        /// </summary>
        /// <param name="interface_ID">主键值</param>
        /// <param name="args">可变参数</param>
        /// <returns>true:成功，false:失败</returns>
        public bool Delete(string interface_ID, out string errorMsg, params object[] args)
        {
            errorMsg = null;
            try
            {
                // The result is the data layer's verdict; errorMsg stays null even when it returns
                // false.
                return paymentInterfaceObj.Delete(interface_ID);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "PaymentInterface.Delete(...):" + ex.Message);
            }
        }
        #endregion

        #region -- 更新数据 --
        /// <summary>
        /// 更新记录
        /// </summary>
        /// <param name="entity">记录实体</param>
        /// <param name="args">可变参数</param>
        /// <returns>true:成功，false:失败</returns>
        public bool Update(PaymentInterfaceInfo entity, string oldName, out string errorMsg, params object[] args)
        {
            errorMsg = null;
            try
            {
                // Comparing with oldName lets a record keep its own name, and only a change to a
                // name already in use is refused. The != comparison is ordinal and case-sensitive,
                // so changing only the letter case still runs the lookup.
                if (entity.Interface_Name != oldName && this.ExistsByName(entity.Interface_Name))
                {
                    errorMsg = "系统中已经存在名称为[" + entity.Interface_Name + "]的支付接口！";
                    return false;
                }
                return paymentInterfaceObj.Update(entity);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "PaymentInterface.Update(...):" + ex.Message);
            }
        }
        #endregion

        #region -- 更新 启/停用 --
        /// <summary>
        /// 更新 启/停用
        /// </summary>
        /// <param name="key">主键值</param>
        /// <param name="value">状态值</param>
        /// <returns>true:成功，false:失败</returns>
        public bool UpdateStatus(string key, string value)
        {
            try
            {
                // key and value pass through as strings; which status values are accepted is
                // decided by the data layer.
                return paymentInterfaceObj.UpdateStatus(key, value);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "PaymentInterface.UpdateStatus(...):" + ex.Message);
            }
        }
        #endregion
        #endregion

        #region -- 数据访问方法 --
        #region -- 检查key是否为主键值 --
        /// <summary>
        /// 检查key是否为主键值
        /// </summary>
        /// <param name="interface_ID">主键值</param>
        /// <returns>true:是，false:不是</returns>
        public bool ExistsByID(string interface_ID)
        {
            try
            {
                // Checks by Interface_ID, the same key that Delete and GetEntity take.
                return paymentInterfaceObj.ExistsByID(interface_ID);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "PaymentInterface.ExistsByID(...):" + ex.Message);
            }
        }
        #endregion

        #region -- 检查名称是否重复 --
        /// <summary>
        /// 检查key是否为某个不能重复内容（唯一性）
        /// </summary>
        /// <param name="interface_Name">名称</param>
        /// <returns>true:是，false:不是</returns>
        public bool ExistsByName(string interface_Name)
        {
            try
            {
                // Shared by Add and Update for the uniqueness rule; its prefixed message is
                // wrapped again by the caller.
                return paymentInterfaceObj.ExistsByName(interface_Name);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "PaymentInterface.ExistsByName(...):" + ex.Message);
            }
        }
        #endregion

        #region -- 获取实体对象-根据ID --
        /// <summary>
        /// 获取实体对象
        /// </summary>
        /// <param name="interface_ID">主键值</param>
        public Models.PaymentInterfaceInfo GetEntity(string interface_ID)
        {
            try
            {
                // Fetches a single record by Interface_ID; the mapping below is not involved.
                return paymentInterfaceObj.GetEntity(interface_ID);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "PaymentInterface.GetEntity(...):" + ex.Message);
            }
        }
        #endregion

        #region -- 获取数据列表-根据筛选和排序 --
        /// <summary>
        /// 获取数据表
        /// </summary>
        /// <param name="sqlFilter">自定义sql的where条件语句，不包括关键字where</param>
        /// <param name="orderBy">自定义sql的order by条件语句，不包括关键字order by</param>
        /// <returns>数据表</returns>
        public System.Data.DataTable GetDataList(string sqlFilter, string orderBy)
        {
            try
            {
                // The raw table skips the entity mapping, so callers see the columns exactly as
                // the query returns them.
                return paymentInterfaceObj.GetDataList(sqlFilter, orderBy);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "PaymentInterface.GetDataList(...):" + ex.Message);
            }
        }
        #endregion

        #region -- 获取数据表-根据条件筛选和排序 --
        /// <summary>
        /// 获取数据表
        /// </summary>
        /// <param name="currPage">当前页码</param>
        /// <param name="pageSize">页面大小</param>
        /// <param name="sqlFilter">自定义sql的where条件语句，不包括关键字where</param>
        /// <param name="orderBy">自定义sql的order by条件语句，不包括关键字order by</param>
        /// <returns>数据表</returns>
        public System.Data.DataTable GetDataList(int currPage, int pageSize, string sqlFilter, string orderBy)
        {
            try
            {
                // currPage and pageSize are forwarded unchanged; page numbering is decided by the
                // data layer.
                return paymentInterfaceObj.GetDataList(currPage, pageSize, sqlFilter, orderBy);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "PaymentInterface.GetDataList(...):" + ex.Message);
            }
        }
        #endregion

        #region -- 获取数据列表-根据筛选和排序-总记录数 --（不加载实体到客户端，节省内存）
        /// <summary>
        /// 获取数据列表-根据筛选和排序-总记录数 --（不加载实体到客户端，节省内存）
        /// </summary>
        /// <returns>数目</returns>
        public int GetDataListCnt(string sqlFilter)
        {
            try
            {
                // Counts under the same filter, so a pager can pair it with the paged GetDataList.
                return paymentInterfaceObj.GetDataListCnt(sqlFilter);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "PaymentInterface.GetDataListCnt(...):" + ex.Message);
            }
        }
        #endregion

        #region -- 根据筛选和排序加载到一个集合对象中 --
        /// <summary>
        /// 根据筛选和排序加载到一个集合对象中
        /// </summary>
        /// <param name="sqlFilter">自定义sql的where条件语句，不包括关键字where</param>
        /// <param name="orderBy">自定义sql的order by条件语句，不包括关键字order by</param>
        /// <returns>List</returns>
        public List<PaymentInterfaceInfo> GetList(string sqlFilter, string orderBy)
        {
            System.Data.DataTable dtb = null;
            try
            {
                // Loads every matching row, then maps them; an empty table gives an empty list,
                // not null.
                dtb = paymentInterfaceObj.GetDataList(sqlFilter, orderBy);
                return ConvertDataTableToEntityList(dtb);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "PaymentInterface.GetList(...):" + ex.Message);
            }
        }
        #endregion

        #region -- 根据筛选和排序加载到一个集合对象中-分页加载 --
        /// <summary>
        /// 根据筛选和排序加载到一个集合对象中-分页加载
        /// </summary>
        /// <param name="currPage">当前页码</param>
        /// <param name="pageSize">页面大小</param>
        /// <param name="sqlFilter">自定义sql的where条件语句，不包括关键字where</param>
        /// <param name="orderBy">自定义sql的order by条件语句，不包括关键字order by</param>
        /// <returns>List</returns>
        public List<PaymentInterfaceInfo> GetList(int currPage, int pageSize, string sqlFilter, string orderBy)
        {
            System.Data.DataTable dtb = null;
            try
            {
                // Only the requested page is loaded and mapped.
                dtb = paymentInterfaceObj.GetDataList(currPage, pageSize, sqlFilter, orderBy);
                return ConvertDataTableToEntityList(dtb);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "PaymentInterface.GetList(...):" + ex.Message);
            }
        }
        #endregion
        #endregion

        #region -- 内部调用方法 --

        #region -- 将DataTable转化为实体列表 --
        /// <summary>
        /// 将DataTable转化为实体列表
        /// </summary>
        /// <param name="dtb">数据表</param>
        /// <returns>List实体</returns>
        private List<PaymentInterfaceInfo> ConvertDataTableToEntityList(DataTable dtb)
        {
            // This method has no try/catch of its own, so a mapping error reaches the calling
            // GetList, which adds its prefix.
            List<PaymentInterfaceInfo> ls = new List<PaymentInterfaceInfo>();

            PaymentInterfaceInfo entity = null;
            for (int i = 0; i < dtb.Rows.Count; i++)
            {
                // A fresh entity per row; any field whose column is DBNull keeps the entity's
                // default value.
                entity = new PaymentInterfaceInfo();
                DataRow row = dtb.Rows[i];

                // Each of the eight columns must exist in the table, or the row indexer throws.
                // All values are stored through ToString, so, for example, Interface_Status
                // arrives as text whatever its column type.
                if (row["Factory_Code"] != System.DBNull.Value)
                    entity.Factory_Code = row["Factory_Code"].ToString();
                if (row["Interface_ID"] != System.DBNull.Value)
                    entity.Interface_ID = row["Interface_ID"].ToString();
                if (row["Interface_Name"] != System.DBNull.Value)
                    entity.Interface_Name = row["Interface_Name"].ToString();
                if (row["Interface_ConfigPage_URL"] != System.DBNull.Value)
                    entity.Interface_ConfigPage_URL = row["Interface_ConfigPage_URL"].ToString();
                if (row["Interface_OrderPay_URL"] != System.DBNull.Value)
                    entity.Interface_OrderPay_URL = row["Interface_OrderPay_URL"].ToString();
                if (row["Interface_Refund_URL"] != System.DBNull.Value)
                    entity.Interface_Refund_URL = row["Interface_Refund_URL"].ToString();
                if (row["Interface_Status"] != System.DBNull.Value)
                    entity.Interface_Status = row["Interface_Status"].ToString();
                if (row["Interface_Desc"] != System.DBNull.Value)
                    entity.Interface_Desc = row["Interface_Desc"].ToString();

                // Rows are added in table order, keeping the orderBy sequence.
                ls.Add(entity);
            }
            // Callers get one entity per row, so the list length equals dtb.Rows.Count.
            return ls;
        }
        #endregion

        #endregion
    }
}
