/*
 * Business layer for regular customers that forwards each call to a data-access object of the same
 * name and rewraps any exception as a plain Exception whose message names the method. Add inserts
 * or updates depending on whether the shop already has a customer with that mobile number, reusing
 * the stored address when none is given. The list methods get a DataTable from the data layer and
 * map each row to a RegularCustomerInfo through ConvertDataTableToEntityList. The errorMsg outputs
 * are always null, so failures reach callers only as exceptions.
 */
using System;
using System.Data;
using System.Collections.Generic;
using PRINENOR.Modules.Membershop.Core.DataAccess.Customer;
using PRINENOR.Modules.Membershop.Core.Models.Customer;

namespace PRINENOR.Modules.Membershop.Core.Business.Customer
{
    /// <summary>
    /// 普通客户业务类
    /// </summary>
    public class RegularCustomer
    {
        /// <summary>
        /// Prefix for every rethrown message. With the class and method added it gives text such as
        /// "Core.RegularCustomer.RegularCustomer.Add(...):" followed by the inner exception's
        /// message.
        /// </summary>
        private const string CODE_PATH = "Core.RegularCustomer.";

        /// <summary>
        /// Created once in the constructor and shared by every method, so all calls on one business
        /// object go through the same data-access instance.
        /// </summary>
        private PRINENOR.Modules.Membershop.Core.DataAccess.Customer.RegularCustomer regularCustomerObj;

        public RegularCustomer() 
        {
            this.regularCustomerObj = new PRINENOR.Modules.Membershop.Core.DataAccess.Customer.RegularCustomer();
        }

        /// <summary>
        /// 添加普通客户资料（如果输入了从店铺输入了已有的手机，则当新客户修改处理）
        /// </summary>
        /// <param name="entity"></param>
        /// <param name="errorMsg">输出的错误信息</param>
        /// <param name="args">扩展参数</param>
        /// <returns></returns>
        public bool Add(RegularCustomerInfo entity, out string errorMsg, params object[] args) 
        {
            // Never set to anything but null here. The result is the data layer's bool, or an
            // exception is thrown.
            errorMsg = null;
            
            try 
            {
                // Straight single and double quotes in the address are swapped for full-width
                // curly quotes before any lookup or write, so the text 5"A is stored as 5“A. A
                // null address is left as null.
                if (entity.Address != null)
                    entity.Address = entity.Address.Replace("'", "‘").Replace("\"", "“");
                //如果传入了已经存在的手机号，则返回更新
                if (this.ExistsByMobile(entity.Shop_Code, entity.MobileNo))
                {
                    //如果没有传输【新地址】，则用先前的地址
                    if(string.IsNullOrEmpty(entity.Address))
                        entity.Address = this.GetEntityByMobile(entity.Shop_Code,entity.MobileNo).Address;

                    // The shop already has a customer with this mobile number, so no second row is
                    // inserted. The existing record is updated instead, and that call's result
                    // becomes Add's result.
                    return this.UpdateByMobileNo(entity);
                }
                else {
                    // Only a mobile number not yet known for this shop code leads to an insert.
                    return regularCustomerObj.Insert(entity);
                }
            }
            catch (Exception ex)
            {
                // Only the inner message survives. The original exception type and stack trace are
                // replaced by a plain Exception.
                throw new Exception(CODE_PATH + "RegularCustomer.Add(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 删除指定普通客户
        /// </summary>
        /// <param name="rID"></param>
        /// <param name="errorMsg">输出的错误信息</param>
        /// <param name="args">扩展参数</param>
        /// <returns></returns>
        public bool Delete(int rID, out string errorMsg, params object[] args) 
        {
            // Delete, Update and UpdateByMobileNo all return the data layer's bool unchanged.
            // errorMsg stays null, and args is not read.
            errorMsg = null;
            
            try 
            {
                return regularCustomerObj.Delete(rID);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "RegularCustomer.Delete(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 修改普通客户资料
        /// </summary>
        /// <param name="entity"></param>
        /// <param name="oldName"></param>
        /// <param name="errorMsg">输出的错误信息</param>
        /// <param name="args">扩展参数</param>
        /// <returns></returns>
        public bool Update(RegularCustomerInfo entity, string oldName, out string errorMsg, params object[] args)
        {
            // Neither oldName nor args is used. The whole entity is passed to the data layer as it
            // arrives, without the quote replacement that Add applies to Address.
            errorMsg = null;

            try
            {
                return regularCustomerObj.Update(entity);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "RegularCustomer.Update(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 修改普通客户资料（尝试更改客户名，如果客户名为空，则不修改）
        /// </summary>
        /// <param name="entity"></param>
        /// <returns></returns>
        public bool UpdateByMobileNo(RegularCustomerInfo entity)
        {
            try
            {
                // Public, and also the update path taken by Add when the mobile number already
                // exists.
                return regularCustomerObj.UpdateByMobileNo(entity);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "RegularCustomer.UpdateByMobileNo(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 检查指定手机号是否已存在
        /// </summary>
        /// <param name="shopCode"></param>
        /// <param name="mobileNo"></param>
        /// <returns></returns>
        public bool ExistsByMobile(string shopCode, string mobileNo)
        {
            try
            {
                // Add calls this first to choose between update and insert, so its answer decides
                // whether a new row is created.
                return regularCustomerObj.ExistsByMobile(shopCode, mobileNo);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "RegularCustomer.ExistsByMobile(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 获取指定实体
        /// </summary>
        /// <param name="rID"></param>
        /// <returns></returns>
        public RegularCustomerInfo GetEntity(int rID)
        {
            try
            {
                // Returns whatever the data layer returns for rID. No mapping happens at this
                // level.
                return regularCustomerObj.GetEntity(rID);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "RegularCustomer.GetEntity(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 获取指定手机的客户资料
        /// </summary>
        /// <param name="shopCode"></param>
        /// <param name="mobileNo"></param>
        /// <returns></returns>
        public RegularCustomerInfo GetEntityByMobile(string shopCode, string mobileNo)
        {
            try
            {
                return regularCustomerObj.GetEntityByMobile(shopCode,mobileNo);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "RegularCustomer.GetEntity(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 获取普通客户资料列表
        /// </summary>
        /// <param name="sqlFilter">SQL中插入在“Where”后的条件判断语句，进支持单表查询</param>
        /// <param name="orderBy">外部排序字符串SQL，包括关键字"ORDER BY"。 如："order by name desc"。</param>
        /// <returns></returns>
        public DataTable GetDataList(string sqlFilter, string orderBy)
        {
            try
            {
                // sqlFilter and orderBy are used as SQL text. Callers must escape any values they
                // embed, and orderBy must include the ORDER BY keyword itself.
                return regularCustomerObj.GetDataList(sqlFilter, orderBy);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "RegularCustomer.GetDataList(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 获取普通客户资料DataTable列表－返回分页数据
        /// </summary>
        /// <param name="currPage">当前页码</param>
        /// <param name="pageSize">每页行数</param>
        /// <param name="sqlFilter">SQL中插入在“Where”后的条件判断语句，进支持单表查询</param>
        /// <param name="orderBy">外部排序字符串SQL，包括关键字"ORDER BY"。 如："order by name desc"。</param>
        /// <returns></returns>
        public DataTable GetDataList(int currPage, int pageSize, string sqlFilter, string orderBy)
        {
            try
            {
                // Page numbering and the size of each page are handled entirely by the data layer.
                // This method adds only the exception wrapping.
                return regularCustomerObj.GetDataList(currPage, pageSize, sqlFilter, orderBy);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "RegularCustomer.GetDataList(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 获取普通客户资料总条数
        /// </summary>
        /// <param name="sqlFilter">SQL中插入在“Where”后的条件判断语句，进支持单表查询</param>
        /// <returns></returns>
        public int GetDataListCnt(string sqlFilter)
        {
            try
            {
                // Pass the same sqlFilter as to the paged GetDataList so that the count matches
                // the rows being paged through.
                return regularCustomerObj.GetDataListCnt(sqlFilter);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "RegularCustomer.GetDataListCnt(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 获取普通客户资料列表
        /// </summary>
        /// <param name="sqlCondition">查询条件SQL</param>
        /// <param name="orderBy">排序语句，如：Order By XXX Desc</param>
        /// <returns>返回结果集合列表</returns>
        public List<RegularCustomerInfo> GetList(string sqlCondition, string orderBy) 
        {
            try 
            {
                // Same unpaged query as GetDataList, but the rows are mapped to entities before
                // being returned.
                DataTable dtb = regularCustomerObj.GetDataList(sqlCondition, orderBy);

                return ConvertDataTableToEntityList(dtb);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "RegularCustomer.GetList(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 获取普通客户资料列表
        /// </summary>
        /// <param name="currPage">当前页码</param>
        /// <param name="pageSize">每页行数</param>
        /// <param name="sqlFilter">查询条件SQL</param>
        /// <param name="orderBy">排序语句，如：Order By XXX Desc</param>
        /// <returns>返回结果集合列表</returns>
        public List<RegularCustomerInfo> GetList(int currPage, int pageSize, string sqlFilter, string orderBy)
        {
            try
            {
                // Paged form of GetList. Each page's rows go through the same mapping, so both
                // overloads return entities filled the same way.
                DataTable dtb = regularCustomerObj.GetDataList(currPage, pageSize, sqlFilter, orderBy);

                return ConvertDataTableToEntityList(dtb);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "RegularCustomer.GetList(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 将DataTable 实体集合转换成对象集合
        /// </summary>
        /// <param name="dtb">DataTable实体集</param>
        /// <returns>返回对象集合</returns>
        private List<RegularCustomerInfo> ConvertDataTableToEntityList(DataTable dtb)
        {
            // An empty table gives an empty list, never null.
            List<RegularCustomerInfo> lst = new List<RegularCustomerInfo>();

            RegularCustomerInfo entity = null;

            for (int i = 0; i < dtb.Rows.Count; i++)
            {
                // A fresh entity for each row keeps list items from sharing property values.
                entity = new RegularCustomerInfo();

                // Every column read below must exist in the table, or the DataRow indexer throws.
                // The caller's catch then rewraps that error.
                DataRow drow = dtb.Rows[i];
                // A DBNull column leaves the property at its default. For example, a row with a
                // null RID yields an entity with RID 0.
                if (drow["RID"] != DBNull.Value)
                {
                    // Convert.ToInt32 accepts any numeric column type, so a stored decimal 12
                    // becomes 12.
                    entity.RID = Convert.ToInt32(drow["RID"]);
                }
                if (drow["Shop_Code"] != DBNull.Value)
                {
                    entity.Shop_Code = drow["Shop_Code"].ToString();
                }
                if (drow["Shop_Name"] != DBNull.Value)
                {
                    entity.Shop_Name = drow["Shop_Name"].ToString();
                }
                if (drow["MobileNo"] != DBNull.Value)
                {
                    entity.MobileNo = drow["MobileNo"].ToString();
                }
                if (drow["Customer_Name"] != DBNull.Value)
                {
                    entity.Customer_Name = drow["Customer_Name"].ToString();
                }
                if (drow["Address"] != DBNull.Value)
                {
                    // The address comes back as stored, so curly quotes put in by Add are not
                    // turned back into straight quotes.
                    entity.Address = drow["Address"].ToString();
                }
                // Rows are added in the DataTable's order, which keeps any ordering applied by
                // orderBy in the query.
                lst.Add(entity);
            }

            return lst;
        }
    }
}
