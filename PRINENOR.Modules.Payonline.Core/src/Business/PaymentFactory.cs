/*
 * Wraps the data-access PaymentFactory for payment factory records. Every public method forwards
 * to one shared data-access instance and rethrows any failure as a new Exception whose message
 * starts with CODE_PATH and the method name. Add and Update first enforce a unique Factory_Name
 * through ExistsByName. A clash is reported through errorMsg and a false return instead of an
 * exception. The list methods return either the raw DataTable or, through
 * ConvertDataTableToEntityList, one entity per row built by the data layer's own row converter.
 * Filter and order strings go through untouched, without the WHERE and ORDER BY keywords.
 */
using System;
using System.Collections.Generic;

using System.Data;
using System.Data.SqlClient;
using System.Web;

using PRINENOR.Modules.Payonline.Core.Models;
namespace PRINENOR.Modules.Payonline.Core.Business
{
    public class PaymentFactory
    {
        #region -- 变量定义 --
        /// <summary>
        /// Prefix for rethrown messages so the layer and method appear in the text, e.g.
        /// "Core.PaymentFactory.Add(...):" followed by the inner message; only the inner message
        /// text is carried, not the exception itself.
        /// </summary>
        private const string CODE_PATH = "Core.PaymentFactory.";
        /// <summary>
        /// Created once in the constructor and reused by every call on this instance.
        /// </summary>
        private PRINENOR.Modules.Payonline.Core.DataAccess.PaymentFactory paymentFactoryObj;
        #endregion

        #region -- 构造函数PaymentFactory --
        public PaymentFactory()
        {
            this.paymentFactoryObj = new PRINENOR.Modules.Payonline.Core.DataAccess.PaymentFactory();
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
        public bool Add(PaymentFactoryInfo entity, out string errorMsg, params object[] args)
        {
            // errorMsg stays null both on success and when an exception is thrown; only the
            // duplicate-name branch sets it.
            errorMsg = null;
            try
            {
                // A duplicate name returns false before any insert is attempted.
                if (this.ExistsByName(entity.Factory_Name))
                {
                    errorMsg = "系统中已经存在名称为[" + entity.Factory_Name + "]的支付厂家（支付平台）！";
                    return false;
                }

                // Otherwise the return value is whatever the data layer's Insert reports.
                return paymentFactoryObj.Insert(entity);
            }
            catch (Exception ex)
            {
                // Any failure is wrapped here, including one from ExistsByName, which has already
                // added its own prefix. Nested calls therefore give messages like
                // "Core.PaymentFactory.Add(...):Core.PaymentFactory.ExistsByName(...):" followed
                // by the database text.
                throw new Exception(CODE_PATH + "Add(...):" + ex.Message);
            }
        }
        #endregion

        #region -- 删除数据 --
        /// <summary>
        /// 删除记录
        /// </summary>
        /// <param name="factory_Code">主键值</param>
        /// <param name="args">可变参数</param>
        /// <returns>true:成功，false:失败</returns>
        public bool Delete(string factory_Code, out string errorMsg, params object[] args)
        {
            errorMsg = null;
            try
            {
                // The true or false comes straight from the data layer, and errorMsg stays null
                // even on false.
                return paymentFactoryObj.Delete(factory_Code);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "Delete(...):" + ex.Message);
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
        public bool Update(PaymentFactoryInfo entity, string oldName, out string errorMsg, params object[] args)
        {
            errorMsg = null;
            try
            {
                // The name check runs only when the name changed, so a record is never rejected
                // for clashing with itself. Renaming to another record's name returns false. The
                // comparison is ordinal and case-sensitive, so a case-only change still runs the
                // check.
                if (entity.Factory_Name != oldName && this.ExistsByName(entity.Factory_Name))
                {
                    errorMsg = "系统中已经存在名称为[" + entity.Factory_Name + "]的支付厂家（支付平台）！";
                    return false;
                }

                return paymentFactoryObj.Update(entity);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "Update(...):" + ex.Message);
            }
        }
        #endregion
        #endregion

        #region -- 数据访问方法 --
        #region -- 检查key是否为主键值 --
        /// <summary>
        /// 检查key是否为主键值
        /// </summary>
        /// <param name="factory_Code">主键值</param>
        /// <returns>true:是，false:不是</returns>
        public bool ExistsByID(string factory_Code)
        {
            try
            {
                // Checks by Factory_Code, the same key that Delete and GetEntity take.
                return paymentFactoryObj.ExistsByID(factory_Code);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "ExistsByID(...):" + ex.Message);
            }
        }
        #endregion

        #region -- 检查名称是否重复 --
        /// <summary>
        /// 检查key是否为某个不能重复内容（唯一性）
        /// </summary>
        /// <param name="factory_Name">名称</param>
        /// <returns>true:是，false:不是</returns>
        public bool ExistsByName(string factory_Name)
        {
            try
            {
                // Used by Add and Update for the uniqueness rule; its errors reach them already
                // prefixed, and they prefix them again.
                return paymentFactoryObj.ExistsByName(factory_Name);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "ExistsByName(...):" + ex.Message);
            }
        }
        #endregion

        #region -- 获取实体对象-根据ID --
        /// <summary>
        /// 获取实体对象
        /// </summary>
        /// <param name="factory_Code">主键值</param>
        public Models.PaymentFactoryInfo GetEntity(string factory_Code)
        {
            try
            {
                // The entity is passed through exactly as the data layer returns it.
                return paymentFactoryObj.GetEntity(factory_Code);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "GetEntity(...):" + ex.Message);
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
                // Returns every matching row as a raw table, with no entity conversion.
                return paymentFactoryObj.GetDataList(sqlFilter, orderBy);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "GetDataList(...):" + ex.Message);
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
                // currPage and pageSize are forwarded as given; page numbering is decided by the
                // data layer.
                return paymentFactoryObj.GetDataList(currPage, pageSize, sqlFilter, orderBy);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "GetDataList(...):" + ex.Message);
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
                // Takes the same filter as the paged GetDataList, so a pager can pair a total
                // count with one page of rows.
                return paymentFactoryObj.GetDataListCnt(sqlFilter);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "GetDataListCnt(...):" + ex.Message);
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
        public List<PaymentFactoryInfo> GetList(string sqlFilter, string orderBy)
        {
            System.Data.DataTable dtb = null;
            try
            {
                // Loads all matching rows, then converts them; an empty table gives an empty list,
                // not null.
                dtb = paymentFactoryObj.GetDataList(sqlFilter, orderBy);
                return ConvertDataTableToEntityList(dtb);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "GetList(...):" + ex.Message);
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
        public List<PaymentFactoryInfo> GetList(int currPage, int pageSize, string sqlFilter, string orderBy)
        {
            System.Data.DataTable dtb = null;
            try
            {
                // Only the requested page is loaded and converted.
                dtb = paymentFactoryObj.GetDataList(currPage, pageSize, sqlFilter, orderBy);
                return ConvertDataTableToEntityList(dtb);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "GetList(...):" + ex.Message);
            }
        }
        #endregion

        #region -- 获取数据集合TopX -根据筛选和排序 --
        /// <summary>
        /// 获取数据集合TopX
        /// </summary>
        /// <param name="topNum">条数</param>
        /// <param name="sqlFilter">自定义sql的where条件语句，不包括关键字where</param>
        /// <param name="orderBy">自定义sql的order by条件语句，不包括关键字order by</param>
        /// <returns>数据表</returns>
        public System.Data.DataTable GetTopXDataList(int topNum, string sqlFilter, string orderBy)
        {
            try
            {
                // topNum caps the number of rows; filter and order apply as in GetDataList.
                return paymentFactoryObj.GetTopXDataList(topNum, sqlFilter, orderBy);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "GetTopXDataList(...):" + ex.Message);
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
        private List<PaymentFactoryInfo> ConvertDataTableToEntityList(DataTable dtb)
        {
            try
            {
                List<PaymentFactoryInfo> ls = new List<PaymentFactoryInfo>();

                PaymentFactoryInfo entity = null;
                // Rows are converted in table order, so the list keeps the orderBy sequence.
                for (int i = 0; i < dtb.Rows.Count; i++)
                {
                    entity = new PaymentFactoryInfo();
                    DataRow row = dtb.Rows[i];

                    // Column mapping is left to the data layer's converter, the same one exposed
                    // publicly below.
                    entity = paymentFactoryObj.ConvertDataRowToEntity(row);

                    ls.Add(entity);
                }

                return ls;
            }
            catch (Exception ex)
            {
                // A failing row stops the whole conversion, and no partial list is returned.
                throw new Exception(CODE_PATH + "ConvertDataTableToEntityList(...):" + ex.Message);
            }
        }
        #endregion

        #region -- 将DataRow转化为实体对象 --
        /// <summary>
        /// 将DataRow转化为实体对象
        /// </summary>
        /// <param name="row">数据表行</param>
        /// <returns>实体</returns>
        public Models.PaymentFactoryInfo ConvertDataRowToEntity(System.Data.DataRow row)
        {
            try
            {
                // Public access to the same row converter the list methods use, with this class's
                // message prefix.
                return paymentFactoryObj.ConvertDataRowToEntity(row);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "ConvertDataRowToEntity(...):" + ex.Message);
            }
        }

        #endregion

        #endregion
    }

}
