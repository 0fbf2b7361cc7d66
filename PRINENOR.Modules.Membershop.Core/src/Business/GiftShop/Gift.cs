/*
 * Business-layer gift catalogue for the self-service exchange platform, built on one data-access
 * Gift object created in the constructor. Most methods forward to that object and rethrow any
 * failure as a new Exception whose message starts with CODE_PATH and the method name. Two methods
 * add rules of their own. Add refuses a second gift with an Item_Code already present. Delete
 * refuses a gift whose Item_Code is still used by any order item. Stock and statistics updates
 * take the caller's SqlTransaction so they can commit together with an order. The entity-list
 * queries run the same table queries as GetDataList and map each row into a GiftInfo.
 */
using System;
using System.Collections.Generic;
using PRINENOR.Modules.Membershop.Core.Models.GiftShop;
using PRINENOR.Modules.Membershop.Core.DataAccess.GiftShop;
using System.Data;
using System.Data.SqlClient;

namespace PRINENOR.Modules.Membershop.Core.Business.GiftShop
{
    /// <summary>
    /// 礼品
    /// </summary>
    public class Gift
    {
        /// <summary>
        /// Message prefix for wrapped exceptions, followed by the class and method name.
        /// </summary>
        private const string CODE_PATH = "Core.Gift.";

        /// <summary>
        /// Single data-access instance shared by every method of this object.
        /// </summary>
        private DataAccess.GiftShop.Gift giftObj;

        /// <summary>
        /// 构造函数
        /// </summary>
        public Gift()
        {
            giftObj = new DataAccess.GiftShop.Gift();
        }
        /// <summary>
        /// 新增一条数据
        /// </summary>
        /// <param name="entity">实体</param>
        /// <param name="args">其他参数</param>
        /// <param name="errorMsg">输出异常提示信息</param>
        /// <returns>操作成功返回true，否则返回false</returns>
        public bool Add(GiftInfo entity, out string errorMsg, params object[] args)
        {
            // errorMsg is set only when a business rule refuses the call; failures of the data
            // layer come out as exceptions instead.
            errorMsg = null;
            try
            {
                // Uniqueness is checked by Item_Code rather than RID. A duplicate returns false
                // with a message, and nothing is inserted.
                if (ExistsByItemCode(entity.Item_Code))
                {
                    errorMsg = "会员自助兑换平台上已经存在该礼品，不能重复添加！";
                    return false;//已经存在
                }
                return giftObj.Insert(entity);
            }
            catch (Exception exp)
            {
                throw new Exception(string.Format("{0}Gift.Add(...):{1}", CODE_PATH, exp.Message));
            }
        }
        /// <summary>
        /// 删除指定的实体
        /// </summary>
        /// <param name="rID">ID</param>
        /// <param name="args">其他参数</param>
        /// <param name="errorMsg">输出异常提示信息</param>
        /// <returns>操作成功返回true，否则返回false</returns>
        public bool Delete(int rID, out string errorMsg, params object[] args)
        {
            // Reset first, so a true result or a thrown exception always leaves errorMsg null.
            errorMsg = null;
            try
            {
                // If no gift has rID, entity is null and the Item_Code access below throws; that
                // failure surfaces as the wrapped Delete exception.
                GiftInfo entity = GetEntity(rID);

                // The filter is built as raw SQL text, so single quotes in the code are doubled to
                // keep it inside the string literal, e.g. O'Neil becomes Item_Code='O''Neil'. A
                // null code becomes an empty string.
                OrderItem orderItemObj = new OrderItem();
                //判断业务中是否在使用此礼品
                int existsCnt = orderItemObj.GetDataListCnt(string.Format("Item_Code='{0}'", (entity.Item_Code ?? string.Empty).Replace("'", "''")));
                if (existsCnt > 0)
                {
                    errorMsg = "该礼品已经存在业务数据，不能从会员自助兑换平台中删除！";
                    return false;
                }
                // Reached only when no order item refers to this gift's code.
                return giftObj.Delete(rID);
            }
            catch (Exception exp)
            {
                throw new Exception(string.Format("{0}Gift.Delete(...):{1}", CODE_PATH, exp.Message));
            }
        }
        /// <summary>
        /// 修改一条数据
        /// </summary>
        /// <param name="entity">实体</param>
        /// <param name="args">其他参数</param>
        /// <param name="errorMsg">输出异常提示信息</param>
        /// <returns>操作成功为true，否则为false</returns>
        public bool Update(GiftInfo entity, out string errorMsg, params object[] args)
        {
            // No duplicate or existence check is made here; the data layer's result is returned as
            // is.
            errorMsg = null;
            try
            {
                return giftObj.Update(entity);
            }
            catch (Exception exp)
            {
                throw new Exception(string.Format("{0}Gift.Update(...):{1}", CODE_PATH, exp.Message));
            }
        }
        /// <summary>
        /// 修改礼品的状态
        /// </summary>
        /// <param name="key">哪一个状态字段需要变更</param>
        /// <param name="value">状态字段的新值</param>
        /// <returns>操作成功为true，否则为false</returns>
        public bool UpdateReleaseStatus(string key, string value)
        {
            try
            {
                // key names which status column is to change and value is its new content; both
                // are passed on without checking.
                return giftObj.UpdateReleaseStatus(key, value);
            }
            catch (Exception exp)
            {
                throw new Exception(string.Format("{0}Gift.UpdateReleaseStatus(...):{1}", CODE_PATH, exp.Message));
            }
        }
        /// <summary>
        /// 更新库存数
        /// </summary>
        /// <param name="itemCode">礼品编码</param>
        /// <param name="quantity">数量</param>
        /// <param name="trans">事务</param>
        /// <returns></returns>
        public bool UpdateStockCount(string itemCode, decimal quantity, SqlTransaction trans)
        {
            try
            {
                // Runs inside the caller's transaction, so the stock change commits or rolls back
                // with the rest of that unit of work.
                return giftObj.UpdateStockCount(itemCode, quantity, trans);
            }
            catch (Exception exp)
            {
                throw new Exception(string.Format("{0}Gift.UpdateStockCount(...):{1}", CODE_PATH, exp.Message));
            }
        }
        /// <summary>
        /// Updates a gift's order statistics, the order count and quantity, for itemCode inside the
        /// caller's transaction.
        /// </summary>
        public bool UpdateStatInfo(string itemCode, int orderTimes, decimal orderQuantity, SqlTransaction trans)
        {
            try
            {
                return giftObj.UpdateStatInfo(itemCode, orderTimes, orderQuantity, trans);
            }
            catch (Exception exp)
            {
                throw new Exception(string.Format("{0}Gift.UpdateStatInfo(...):{1}", CODE_PATH, exp.Message));
            }
        }
        /// <summary>
        /// 指定礼品编码的信息是否存在
        /// </summary>
        /// <param name="itemCode"></param>
        /// <returns></returns>
        public bool ExistsByItemCode(string itemCode)
        {
            try
            {
                // Used by Add before inserting; it can also be called on its own to test a code.
                return giftObj.ExistsByItemCode(itemCode);
            }
            catch (Exception exp)
            {
                throw new Exception(string.Format("{0}Gift.ExistsByItemCode(...):{1}", CODE_PATH, exp.Message));
            }
        }
        /// <summary>
        /// 根据ID获得对应数据实体
        /// </summary>
        /// <param name="rID"></param>
        /// <returns>实体对象，实体为空返回null</returns>
        public GiftInfo GetEntity(int rID)
        {
            try
            {
                // Returns whatever the data layer gives, which per the summary is null when no row
                // matches.
                return giftObj.GetEntity(rID);
            }
            catch (Exception exp)
            {
                throw new Exception(string.Format("{0}Gift.GetEntity(...):{1}", CODE_PATH, exp.Message));
            }
        }
        /// <summary>
        /// 按条件获取所有数据
        /// </summary>
        /// <param name="sqlFilter">SQL语句的where条件语句部分</param>
        /// <param name="orderBy">排序表达式</param>
        /// <returns>操作成功返回满足条件的数据集，否则抛出异常</returns>
        public DataTable GetDataList(string sqlFilter, string orderBy)
        {
            try
            {
                // sqlFilter is passed through as raw WHERE text, so any values in it must already
                // be quoted by the caller.
                return giftObj.GetDataList(sqlFilter, orderBy);
            }
            catch (Exception exp)
            {
                throw new Exception(string.Format("{0}Gift.GetDataList(...):{1}", CODE_PATH, exp.Message));
            }
        }
        /// <summary>
        /// 根据传入参数分页查询数据集（默认条件：sql条件为空）
        /// </summary>
        /// <param name="currPage">传入参数(输入参数)(起始为1)</param>
        /// <param name="pageSize">每页行数(输入参数)</param>
        /// <param name="sqlFilter">SQL语句的where条件语句部分</param>
        /// <param name="orderBy">排序表达式</param>
        /// <returns>操作成功返回查询的数据集，否则抛出异常</returns>
        public DataTable GetDataList(int currPage, int pageSize, string sqlFilter, string orderBy)
        {
            try
            {
                // currPage counts from 1; paging itself is done in the data layer.
                return giftObj.GetDataList(currPage, pageSize, sqlFilter, orderBy);
            }
            catch (Exception exp)
            {
                throw new Exception(string.Format("{0}Gift.GetDataList(...):{1}", CODE_PATH, exp.Message));
            }
        }
        /// <summary>
        /// 按条件获取记录数
        /// </summary>
        /// <param name="sqlFilter">过滤条件</param>
        /// <returns>满足条件的记录数</returns>
        public int GetDataListCnt(string sqlFilter)
        {
            try
            {
                // Delete uses the same kind of count on order items to decide whether a gift is in
                // use.
                return giftObj.GetDataListCnt(sqlFilter);
            }
            catch (Exception exp)
            {
                throw new Exception(string.Format("{0}Gift.GetDataListCnt(...):{1}", CODE_PATH, exp.Message));
            }
        }
        /// <summary>
        /// 根据传入的过滤条件获得实体列表
        /// </summary>
        /// <param name="sqlCondition">SQL 过滤表达式（不包含 Where ）</param>
        /// <param name="orderBy">排序表达式</param>
        /// <returns>返回实体列表</returns>
        public List<GiftInfo> GetList(string sqlCondition, string orderBy)
        {
            try
            {
                // Calls the data layer directly, not this class's GetDataList, so a failure is
                // reported under GetList's name.
                DataTable dtb = giftObj.GetDataList(sqlCondition, orderBy);
                return ConvertDataTableToEntityList(dtb);
            }
            catch (Exception exp)
            {
                throw new Exception(string.Format("{0}Gift.GetList(...):{1}", CODE_PATH, exp.Message));
            }
        }
        /// <summary>
        /// 根据传入参数分页查询数据集，返回实体列表
        /// </summary>
        /// <param name="currPage">传入参数(输入参数)(起始为1)</param>
        /// <param name="pageSize">每页行数(输入参数)</param>
        /// <param name="sqlFilter">SQL语句的where条件语句部分</param>
        /// <param name="orderBy">排序表达式</param>
        /// <returns>返回查询的实体列表</returns>
        public List<GiftInfo> GetList(int currPage, int pageSize, string sqlFilter, string orderBy)
        {
            try
            {
                // Same paged query as GetDataList(int, int, ...), mapped to entities afterwards.
                DataTable dtb = giftObj.GetDataList(currPage, pageSize, sqlFilter, orderBy);
                return ConvertDataTableToEntityList(dtb);
            }
            catch (Exception exp)
            {
                throw new Exception(string.Format("{0}Gift.GetList(...):{1}", CODE_PATH, exp.Message));
            }
        }
        /// <summary>
        /// 将数据集转化为实体集
        /// </summary>
        /// <param name="dtb">数据集</param>
        /// <returns>实体列表</returns>
        private List<GiftInfo> ConvertDataTableToEntityList(DataTable dtb)
        {
            // An empty table gives an empty list, never null.
            List<GiftInfo> list = new List<GiftInfo>();
            // A fresh GiftInfo is created for each row, so no values carry over between rows.
            GiftInfo entity = null;
            for (int i = 0; i < dtb.Rows.Count; i++)
            {
                entity = new GiftInfo();
                DataRow drw = dtb.Rows[i];
                // Each column is copied only when it is not DBNull; a null column leaves that
                // property at the GiftInfo default. Indexing by name requires every listed column
                // to be present in the table, or the DataRow indexer throws.
                if (drw["RID"] != DBNull.Value)
                {
                    entity.RID = Convert.ToInt32(drw["RID"]);
                }
                if (drw["Item_Code"] != DBNull.Value)
                {
                    entity.Item_Code = drw["Item_Code"].ToString();
                }
                if (drw["Cost_Points"] != DBNull.Value)
                {
                    entity.Cost_Points = Convert.ToInt32(drw["Cost_Points"]);
                }
                if (drw["Stock_Count"] != DBNull.Value)
                {
                    // Stock and order totals are read as decimal, so fractional quantities such as
                    // 12.5 are kept.
                    entity.Stock_Count = Convert.ToDecimal(drw["Stock_Count"]);
                }
                if (drw["Is_Released"] != DBNull.Value)
                {
                    // Is_Released is kept as text, as stored, and is not converted to a bool.
                    entity.Is_Released = drw["Is_Released"].ToString();
                }
                if (drw["Add_Date"] != DBNull.Value)
                {
                    entity.Add_Date = Convert.ToDateTime(drw["Add_Date"]);
                }
                if (drw["Total_Order_Times"] != DBNull.Value)
                {
                    entity.Total_Order_Times = Convert.ToInt32(drw["Total_Order_Times"]);
                }
                if (drw["Total_Order_Count"] != DBNull.Value)
                {
                    entity.Total_Order_Count = Convert.ToDecimal(drw["Total_Order_Count"]);
                }
                list.Add(entity);
            }
            return list;
        }
    }
}
