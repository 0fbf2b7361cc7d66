/*
 * Business wrapper over the data-access MemberShippingAddress for members' shipping addresses. Add
 * enforces two rules before inserting: a member may hold at most ten addresses, and no two may
 * share both City_Code and Address. A breach returns false with errorMsg set instead of throwing.
 * The other methods forward to one data-access object and wrap exceptions with the CODE_PATH
 * prefix. Row mapping is handed to the data-access converter, both by the list methods and by the
 * public conversion methods.
 */
using System;
using System.Data;
using System.Collections.Generic;
using PRINENOR.BizComponents.Member.Entities;
using PRINENOR.BizComponents.Member.Entities.Models;
using PRINENOR.BizComponents.Member.Core.DataAccess;

namespace PRINENOR.BizComponents.Member.Core.Business
{
    public class MemberShippingAddress
    {
        #region internal variable

        private const string CODE_PATH = "Core.MemberShippingAddress.";/*代码文件路径*/
        private PRINENOR.BizComponents.Member.Core.DataAccess.MemberShippingAddress memberShippingAddressObj;
        #endregion /* internal variable */
        #region constructor
        public MemberShippingAddress()
        {
            memberShippingAddressObj = new PRINENOR.BizComponents.Member.Core.DataAccess.MemberShippingAddress();
        }
        #endregion /* constructor */
        //增加
        public bool Add(MemberShippingAddressInfo entity, out string errorMsg, params object[] args)
        {
            // errorMsg stays null on success and when an exception is thrown; it is set only when
            // one of the two rules rejects the address.
            errorMsg = null;
            try
            {
                //最多只能添加10个收货地址
                DataTable dt = GetDataList("MemberID='" + (entity.MemberID ?? string.Empty).Replace("'", "''") + "'", "RID ASC");
                // Existing addresses are fetched with a filter built from MemberID, with single
                // quotes doubled and a null MemberID treated as an empty string. The call goes
                // through this class's GetDataList, so a query failure is wrapped twice. For a
                // member with no rows, both checks are skipped.
                if (dt != null && dt.Rows.Count > 0)
                {
                    // 每个人限制10个配送地址
                    if (dt.Rows.Count >= 10)
                    {
                        // The count is taken before the new row is added, so a member with 9
                        // addresses can add a tenth, and at 10 every further Add is refused.
                        errorMsg = "每个人最多只能添加10个收货地址！";
                        return false;
                    }
                    string cityID;
                    string address;
                    foreach (DataRow row in dt.Rows)
                    {
                        cityID = row["City_Code"].ToString();
                        address = row["Address"].ToString();
                        // A duplicate is an exact, case-sensitive string match on both City_Code
                        // and Address; the same address text in another city, or with different
                        // spacing, is accepted.
                        if (cityID == entity.City_Code && address == entity.Address)
                        {
                            errorMsg = "该地址已存在！";
                            return false;
                        }
                    }
                }
                // The insert runs without a transaction, after both rules have passed.
                return memberShippingAddressObj.Insert(entity);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "MemberShippingAddress.Add(...):" + ex.Message);
            }
        }
        //删除
        public bool Delete(int rID, out string errorMsg, params object[] args)
        {
            errorMsg = null;
            try
            {
                // Delete and Update forward directly; the ten-address and duplicate rules are
                // applied only in Add.
                return memberShippingAddressObj.Delete(rID);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "MemberShippingAddress.Delete(...):" + ex.Message);
            }
        }
        //更新
        public bool Update(MemberShippingAddressInfo entity, out string errorMsg, params object[] args)
        {
            errorMsg = null;
            try
            {
                return memberShippingAddressObj.Update(entity);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "MemberShippingAddress.Update(...):" + ex.Message);
            }
        }
        //获取指定的记录
        public MemberShippingAddressInfo GetEntity(int rID)
        {
            try
            {
                return memberShippingAddressObj.GetEntity(rID);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "MemberShippingAddress.GetEntity(...):" + ex.Message);
            }
        }

        //按过滤条件得到DataTable
        public DataTable GetDataList(string sqlFilter, string orderBy)
        {
            try
            {
                // The filter and order text pass to the data-access layer unchanged; Add also
                // relies on this method for its checks.
                return memberShippingAddressObj.GetDataList(sqlFilter, orderBy);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "MemberShippingAddress.GetDataList(...):" + ex.Message);
            }
        }

        //按过滤条件及分页得到DataTable
        public DataTable GetDataList(int currPage, int pageSize, string sqlFilter, string orderBy)
        {
            try
            {
                return memberShippingAddressObj.GetDataList(currPage, pageSize, sqlFilter, orderBy);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "MemberShippingAddress.GetDataList(...):" + ex.Message);
            }
        }

        //按过滤条件得到结果集数量
        public int GetDataListCnt(string sqlFilter)
        {
            try
            {
                return memberShippingAddressObj.GetDataListCnt(sqlFilter);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "MemberShippingAddress.GetDataListCnt(...):" + ex.Message);
            }
        }

        //根据过滤条件取实体列表
        public List<MemberShippingAddressInfo> GetList(string sqlCondition, string orderBy)
        {
            try
            {
                DataTable dt = memberShippingAddressObj.GetDataList(sqlCondition, orderBy);
                // Unpaged query result mapped row by row through ConvertDataTableToEntityList.
                return ConvertDataTableToEntityList(dt);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "MemberShippingAddress.GetList(...):" + ex.Message);
            }
        }
        //根据过滤条件及分页去实体列表
        public List<MemberShippingAddressInfo> GetList(int currPage, int pageSize, string sqlFilter, string orderBy)
        {
            try
            {
                DataTable dt = memberShippingAddressObj.GetDataList(currPage, pageSize, sqlFilter, orderBy);
                return ConvertDataTableToEntityList(dt);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "MemberShippingAddress.GetList(...):" + ex.Message);
            }
        }
        /// <summary>
        /// 将DataTable转化为实体列表
        /// </summary>
        /// <param name="dtb"></param>
        /// <returns></returns>
        public List<MemberShippingAddressInfo> ConvertDataTableToEntityList(DataTable dtb)
        {
            // This method is public and has no try block, so a direct caller gets exceptions
            // unwrapped, while GetList wraps them with its prefix.
            List<MemberShippingAddressInfo> list = new List<MemberShippingAddressInfo>();
            MemberShippingAddressInfo entity = null;
            for (int i = 0; i < dtb.Rows.Count; i++)
            {
                entity = new MemberShippingAddressInfo();
                
                DataRow dr = dtb.Rows[i];
                // Each row is mapped by the data-access converter; an empty table gives an empty
                // list.
                entity = memberShippingAddressObj.ConvertDataRowToEntity(dr);

                list.Add(entity);
            }
            return list;
        }
        /// <summary>
        /// 将DataRow转化为实体
        /// </summary>
        /// <param name="row"></param>
        /// <returns></returns>
        public MemberShippingAddressInfo ConvertDataRowToEntity(DataRow row)
        {
            // Passes straight through to the data-access converter without wrapping exceptions.
            return memberShippingAddressObj.ConvertDataRowToEntity(row);
        }
    }
}
