/*
 * Business rules for the shop dictionary wrap one data-access object created in the constructor.
 * Add rejects a duplicate Shop_Name and assigns the next shop code from a maximum-value lookup on
 * the shops table, overwriting any code already on the entity. Update repeats the name check only
 * when the name changed. Delete, status, image and read calls go straight to the data layer, and
 * the list overloads map rows to ShopInfo locally, field by field. Every public method rewraps
 * failures in an Exception whose message starts with CODE_PATH and the method name.
 */
using System;
using System.Collections.Generic;
using System.Data;

using PRINENOR.BizComponents.SystemBasic.Entities.Models;
using DataAccess = PRINENOR.Modules.Membershop.Core.DataAccess.Basic;
using COMMONENUM = PRINENOR.BizComponents.CommonEntities.Enums;
using PRINENOR.Modules.Membershop.Core.Config;

namespace PRINENOR.Modules.Membershop.Core.Business.Basic
{
    /// <summary>
    /// 实现Shop字典业务逻辑的业务类
    /// </summary>
    public class Shop
    {
        /// <summary>
        /// Prefix at the start of every rewrapped exception message; only the message text of the
        /// original exception is kept.
        /// </summary>
        private const string CODE_PATH = "Core.ShopDict.";
        /// <summary>
        /// Data-access object for shops, assigned once in the constructor and shared by all methods
        /// of this instance.
        /// </summary>
        private DataAccess.Basic.Shop shopDictObj;

        /// <summary>
        /// 类的构造函数
        /// </summary>
        public Shop()
        {
            shopDictObj = new DataAccess.Basic.Shop();
        }


        #region IBasic 成员

        /// <summary>
        /// 向Shop字典表中添加新记录
        /// </summary>
        /// <param name="entity">要添加的实体数据</param>
        /// <param name="errorMsg">表示操作失败的原因：
        /// <para>如果返回结果为false，errorMsg用来描述failed原因；
        /// 如果返回结果为true，errorMsg的值为null。</para></param>
        /// <param name="args">扩展参数</param>
        /// <returns>如果新记录被成功添加到数据表中则返回true，否则返回false</returns>
        public bool Add(ShopInfo entity, out string errorMsg, params object[] args)
        {
            // The out parameter is assigned first, as C# requires, so both return paths leave it
            // set.
            errorMsg = null;
            try
            {
                // Shop names must be unique, and this is the only check made before a new code is
                // generated.
                if (ExistsByName(entity.Shop_Name))
                {
                    errorMsg = "系统中已经存在名称为[" + entity.Shop_Name + "]的门店！";
                    return false;
                }

                // The table name is the configured prefix plus "Shops", and the maximum is taken
                // over Shop_Code.
                int maxCode = DBUtils.GetMaxValue(DBConfig.Tb_Prefix + "Shops", "Shop_Code", true);
                // Padding to three characters turns 7 into "007", and PadLeft never shortens a
                // longer number; any Shop_Code already on the entity is replaced.
                entity.Shop_Code = maxCode.ToString().PadLeft(3, '0');
                // The generated code is written onto the entity itself, so after Add the caller
                // can read it from entity.Shop_Code.
                return shopDictObj.Insert(entity);
            }
            catch (Exception ex)
            {
                // Failures from the name lookup, the code lookup or the insert all surface as one
                // plain Exception.
                throw new Exception(CODE_PATH + "ShopDict.Add(...):" + ex.Message);
            }
        }


        /// <summary>
        /// 向Shop字典表中删除指定Code的Shop记录
        /// </summary>
        /// <param name="shop_Code">要删除的记录ID</param>
        /// <param name="errorMsg">表示操作失败的原因：
        /// <para>如果返回结果为false，errorMsg用来描述failed原因；
        /// 如果返回结果为true，errorMsg的值为null。</para></param>
        /// <param name="args">扩展参数</param>
        /// <returns>如果数据表中的指定记录被成功删除则返回true，否则返回false</returns>
        public bool Delete(string shop_Code, out string errorMsg, params object[] args)
        {
            errorMsg = null;
            try
            {
                // The code goes straight to the data layer, so errorMsg stays null on every path
                // because no rule here can refuse the delete.
                return shopDictObj.Delete(shop_Code);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "ShopDict.Delete(...):" + ex.Message);
            }
        }


        /// <summary>
        /// 更新Shop字典表中的指定记录
        /// </summary>
        /// <param name="entity">要更新的记录</param>
        /// <param name="oldName">记录更新前的Shop字典名称</param>
        /// <param name="errorMsg">表示操作失败的原因：
        /// <para>如果返回结果为false，errorMsg用来描述failed原因；
        ///如果返回结果为true，errorMsg的值为null。</para></param>
        /// <param name="args">扩展参数</param>
        /// <returns>如果数据表中的指定记录被成功更新则返回true，否则返回false</returns>
        public bool Update(ShopInfo entity, string oldName, out string errorMsg, params object[] args)
        {
            errorMsg = null;
            try
            {
                // The name lookup runs only when the name changed, so saving with the old name
                // does not collide with the shop's own row.
                if (entity.Shop_Name != oldName && ExistsByName(entity.Shop_Name))
                {
                    errorMsg = "系统中已经存在名称为[" + entity.Shop_Name + "]的门店！";
                    return false;
                }

                // Shop_Code is neither regenerated nor checked on update; the entity is written as
                // given.
                return shopDictObj.Update(entity);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "ShopDict.Update(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 更新门店数据表中指定记录的记录状态
        /// </summary>
        /// <param name="key">要更新的门店代码</param>
        /// <param name="value">要更新为的门店状态</param>
        /// <returns>如果数据表中的指定记录被成功更新则返回true，否则返回false</returns>
        public bool UpdateStatus(string key, string value)
        {
            try
            {
                // Passed straight to the data layer; status values are not checked in this class.
                return shopDictObj.UpdateStatus(key, value);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "ShopDict.UpdateStatus(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 更新门店数据表中指定Code门店的门店图片信息
        /// </summary>
        /// <param name="key">门店Code</param>
        /// <param name="value">门店图片文件名称</param>
        /// <returns>如果数据表中的指定Code门店的门店图片信息被成功更新返回布尔型</returns>
        public bool UpdateImage(string key, string value)
        {
            try
            {
                // Only the key and value are passed on, and no file is read or written in this
                // class.
                return shopDictObj.UpdateImage(key, value);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "ShopDict.UpdateImage(...):" + ex.Message);
            }
        }


        /// <summary>
        /// 检查Shop字典表中是否已经存在指定ID的记录
        /// </summary>
        /// <param name="shop_Code">要检查的记录ID</param>
        /// <returns>
        /// 如果Shop字典表中已经存在指定ID的记录则返回true，否则返回false
        /// </returns>
        public bool ExistsByID(string shop_Code)
        {
            try
            {
                // Passed through unchanged; Add does not call this, because it generates the code
                // itself.
                return shopDictObj.ExistsByID(shop_Code);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "ShopDict.ExistsByID(...):" + ex.Message);
            }
        }


        /// <summary>
        /// 检查Shop字典表中是否已经存在指定名称的记录
        /// </summary>
        /// <param name="shop_Name">要检查的记录Shop字典名称</param>
        /// <returns>
        /// 如果Shop字典表中已经存在指定名称的记录则返回true，否则返回false
        /// </returns>
        public bool ExistsByName(string shop_Name)
        {
            try
            {
                return shopDictObj.ExistsByName(shop_Name);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "ShopDict.ExistsByName(...):" + ex.Message);
            }
        }


        /// <summary>
        /// 得到Shop字典表中指定门店Code的门店信息
        /// </summary>
        /// <param name="shop_Code">要获取的门店Code</param>
        /// <returns>
        /// Shop字典表中指定Code的门店实体数据
        /// </returns>
        public ShopInfo GetEntity(string shop_Code)
        {
            try
            {
                // Returns the data layer's entity as is; the local row converter is not involved.
                return shopDictObj.GetEntity(shop_Code);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "ShopDict.GetEntity(...):" + ex.Message);
            }
        }


        /// <summary>
        /// 得到Shop字典表中的所有记录
        /// </summary>
        /// <returns>Shop字典表中的所有记录的一个数据表；
        /// <para>如果Shop字典表中没有记录，则该数据表的Rows.Count=0。</para>
        /// </returns>
        public DataTable GetDataList(string sqlFilter, string orderBy)
        {
            try
            {
                // Filter and ordering text go to the data layer unchanged.
                return shopDictObj.GetDataList(sqlFilter, orderBy);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "ShopDict.GetDataList(...):" + ex.Message);
            }
        }


        /// <summary>
        /// 读取Shop字典表的指定页中的数据集
        /// </summary>
        /// <param name="currPage">页码(从1开始计数)</param>
        /// <param name="pageSize">每页显示的记录数量,pageSize不能小于1</param>
        /// <param name="sqlFilter">Sql过滤条件(注意：不能包含"WHERE"保留字！)：
        /// <para>如果 sqlFilter == null 或 sqlFilter == string.Empty, 方法返回所有记录列表</para>
        /// </param>
        /// <param name="orderBy">排序方式，例如："Log_ID DESC"表示按Log_ID字段的递减顺序排序。
        /// 注意：orderBy参数中需带排序方向参数ASC或DESC</param>
        /// <returns>指定页中的数据集(DataTable):
        /// <para> 如果查询成功, 返回包含指定页数据的数据集</para>
        /// <para> 如果查询失败, 返回null</para>
        /// <para> 如果指定的页不存在, 返回pageIndex为1时相同过滤条件的第1页数据</para>
        /// <para> 如果sqlFilter中包含"WHERE"保留字,将会引发异常</para>
        /// </returns>
        public DataTable GetDataList(int currPage, int pageSize, string sqlFilter, string orderBy)
        {
            try
            {
                return shopDictObj.GetDataList(currPage, pageSize, sqlFilter, orderBy);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "ShopDict.GetDataList(...):" + ex.Message);
            }
        }


        /// <summary>
        /// 返回Shop字典表中符合查询条件的数据集的记录条数
        /// </summary>
        /// <param name="sqlFilter">Sql过滤条件(注意：不能包含"WHERE"保留字！)：
        /// <para>如果 sqlFilter == null 或 sqlFilter == string.Empty, 方法返回记录总数</para>
        /// </param>
        /// <returns>如果成功, 则返回表中符合查询条件的数据集的记录条数；否则返回值小于0。
        /// <para>如果sqlFilter中包含"WHERE"保留字,将会引发异常</para></returns>
        public int GetDataListCnt(string sqlFilter)
        {
            try
            {
                return shopDictObj.GetDataListCnt(sqlFilter);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "ShopDict.GetDataListCnt(...):" + ex.Message);
            }
        }


        /// <summary>
        /// 得到Shop字典表中所有记录的列表
        /// </summary>
        /// <param name="sqlCondition">Sql查询条件(注意：不能包含"WHERE"保留字！)</param>
        /// <param name="orderBy">排序方式，例如："SMSLog_ID DESC"表示按SMSLog_ID字段的递减顺序排序。
        /// 注意：orderBy参数中需带排序方向参数ASC或DESC</param>
        /// <returns>系统支持的Shop字典表中的所有记录的列表；
        /// <para>如果数据表中没有记录，则返回的列表的Count=0</para>
        /// <para>如果sqlFilter中包含"WHERE"保留字,将会引发异常</para>
        /// </returns>
        public List<ShopInfo> GetList(string sqlCondition, string orderBy)
        {
            try
            {
                // Rows are mapped by the local converter below.
                DataTable dtb = shopDictObj.GetDataList(sqlCondition, orderBy);
                return ConvertDataTableToEntityList(dtb);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "ShopDict.GetList(...):" + ex.Message);
            }
        }


        /// <summary>
        /// 读取Shop字典表的指定页中的列表
        /// </summary>
        /// <param name="currPage">页码(从1开始计数)</param>
        /// <param name="pageSize">每页显示的记录数量,pageSize不能小于1</param>
        /// <param name="sqlFilter">Sql过滤条件(注意：不能包含"WHERE"保留字！)：
        /// <para>如果 sqlFilter == null 或 sqlFilter == string.Empty, 方法返回所有记录列表</para>
        /// </param>
        /// <param name="orderBy">排序方式，例如："Log_ID DESC"表示按Log_ID字段的递减顺序排序。
        /// 注意：orderBy参数中需带排序方向参数ASC或DESC</param>
        /// <returns>系统支持的Shop字典表中的所有记录的列表中指定页的记录列表；
        /// <para>如果数据表中没有记录，则返回的列表的Count=0</para>
        /// <para>如果sqlFilter中包含"WHERE"保留字,将会引发异常</para></returns>
        public List<ShopInfo> GetList(int currPage, int pageSize, string sqlFilter, string orderBy)
        {
            try
            {
                // The page is fetched by the data layer, and only the mapping happens here.
                DataTable dtb = shopDictObj.GetDataList(currPage, pageSize, sqlFilter, orderBy);
                return ConvertDataTableToEntityList(dtb);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "ShopDict.GetList(...):" + ex.Message);
            }
        }

        #endregion

        /// <summary>
        /// Copies fifteen columns, from Shop_Code through Status, into a new ShopInfo per row in
        /// table order. A DBNull column leaves the matching property at its default, and a column
        /// missing from the table makes the DataRow indexer throw. There is no try block here, so
        /// errors reach the calling GetList and are rewrapped there.
        /// </summary>
        private List<ShopInfo> ConvertDataTableToEntityList(DataTable dtb)
        {
            List<ShopInfo> eiList = new List<ShopInfo>();

            ShopInfo ei = null;
            for (int i = 0; i < dtb.Rows.Count; i++)
            {
                ei = new ShopInfo();
                DataRow dr = dtb.Rows[i];

                if (dr["Shop_Code"] != DBNull.Value)
                {
                    ei.Shop_Code = dr["Shop_Code"].ToString();
                }

                if (dr["Shop_Name"] != DBNull.Value)
                {
                    ei.Shop_Name = dr["Shop_Name"].ToString();
                }

                if (dr["Shop_Phone"] != DBNull.Value)
                {
                    ei.Shop_Phone = dr["Shop_Phone"].ToString();
                }

                // Province, city and district each arrive as a code and name pair, and both values
                // are copied as text.
                if (dr["Province_Code"] != DBNull.Value)
                {
                    ei.Province_Code = dr["Province_Code"].ToString();
                }

                if (dr["Province_Name"] != DBNull.Value)
                {
                    ei.Province_Name = dr["Province_Name"].ToString();
                }

                if (dr["City_Code"] != DBNull.Value)
                {
                    ei.City_Code = dr["City_Code"].ToString();
                }

                if (dr["City_Name"] != DBNull.Value)
                {
                    ei.City_Name = dr["City_Name"].ToString();
                }

                if (dr["District_Code"] != DBNull.Value)
                {
                    ei.District_Code = dr["District_Code"].ToString();
                }

                if (dr["District_Name"] != DBNull.Value)
                {
                    ei.District_Name = dr["District_Name"].ToString();
                }

                // City_InputCode is copied as a separate text field next to the city code and
                // name.
                if (dr["City_InputCode"] != DBNull.Value)
                {
                    ei.City_InputCode = dr["City_InputCode"].ToString();
                }

                if (dr["Shop_Address"] != DBNull.Value)
                {
                    ei.Shop_Address = dr["Shop_Address"].ToString();
                }

                if (dr["Shop_Photo"] != DBNull.Value)
                {
                    ei.Shop_Photo = dr["Shop_Photo"].ToString();
                }

                if (dr["BusinessHours"] != DBNull.Value)
                {
                    ei.BusinessHours = dr["BusinessHours"].ToString();
                }

                if (dr["Verification_Code"] != DBNull.Value)
                {
                    ei.Verification_Code = dr["Verification_Code"].ToString();
                }

                if (dr["Status"] != DBNull.Value)
                {
                    ei.Status = dr["Status"].ToString();
                }

                eiList.Add(ei);
            }

            // An empty table yields an empty list rather than null.
            return eiList;
        }
    }
}
