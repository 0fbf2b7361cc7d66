/*
 * Business rules for member shipping address records, over the data-access MemberShippingAddress
 * class. Customer_Name acts as a system-wide unique key: Add refuses a name that ExistsByName
 * already finds, and Update repeats the check only when the name differs from the oldName the
 * caller passes in. Rule failures come back as false with a message in errorMsg, while other
 * exceptions are rethrown as a plain Exception prefixed with CODE_PATH and the method name.
 * GetList runs the DataTable query and maps each row to a MemberShippingAddressInfo.
 */
using System;
using System.Data;
using System.Collections.Generic;
using PRINENOR.Modules.ObneVel.Core.Model;
using PRINENOR.Modules.ObneVel.Core.DataAccess;

namespace PRINENOR.Modules.ObneVel.Core.Business
{
    public class MemberShippingAddress
    {
        private const string CODE_PATH = "Core.MemberShippingAddress.";
        /// <summary>
        /// Created once in the constructor and used by all the public methods.
        /// </summary>
        private PRINENOR.Modules.ObneVel.Core.DataAccess.MemberShippingAddress memberShippingAddressObj;

        public MemberShippingAddress()
        {
            memberShippingAddressObj = new PRINENOR.Modules.ObneVel.Core.DataAccess.MemberShippingAddress();
        }

        /// <summary>
        /// Returns false with a message naming the duplicate when Customer_Name is already in use;
        /// otherwise returns the insert's result. errorMsg stays null unless the name check fails.
        /// </summary>
        public bool Add(MemberShippingAddressInfo entity, out string errorMsg, params object[] args)
        {
            errorMsg = null;
            try
            {
                if (this.ExistsByName(entity.Customer_Name))
                {
                    errorMsg = "系统中已经存在名称为[" + entity.Customer_Name + "]的会员送货地址簿！";
                    return false;
                }

                return memberShippingAddressObj.Insert(entity);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "MemberShippingAddress.Add(...):" + ex.Message);
            }
        }

        /// <summary>
        /// Deletes by RID with no rule check, so errorMsg is always null on return.
        /// </summary>
        public bool Delete(int rID, out string errorMsg, params object[] args)
        {
            errorMsg = null;
            try
            {
                return memberShippingAddressObj.Delete(rID);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "MemberShippingAddress.Delete(...):" + ex.Message);
            }
        }

        /// <summary>
        /// oldName must be the record's stored name before the edit, because it decides whether the
        /// uniqueness check runs.
        /// </summary>
        public bool Update(MemberShippingAddressInfo entity, string oldName, out string errorMsg, params object[] args)
        {
            errorMsg = null;
            try
            {
                // The check is skipped when the name is unchanged, since ExistsByName would
                // otherwise find the record itself. For example, oldName Home with a new name
                // Office checks Office, while Home to Home goes straight to the update. The !=
                // comparison is ordinal and case-sensitive, so home to Home counts as a rename and
                // runs the check.
                if (entity.Customer_Name != oldName && this.ExistsByName(entity.Customer_Name))
                {
                    errorMsg = "系统中已经存在名称为[" + entity.Customer_Name + "]的会员送货地址簿！";
                    return false;
                }

                return memberShippingAddressObj.Update(entity);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "MemberShippingAddress.Update(...):" + ex.Message);
            }
        }

        /// <summary>
        /// Existence test by RID, with the same error wrapping as the other methods.
        /// </summary>
        public bool ExistsByID(int rID)
        {
            try
            {
                return memberShippingAddressObj.ExistsByID(rID);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "MemberShippingAddress.ExistsByID(...):" + ex.Message);
            }
        }

        public bool ExistsByName(string customer_Name)
        {
            try
            {
                return memberShippingAddressObj.ExistsByName(customer_Name);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "MemberShippingAddress.ExistsByName(...):" + ex.Message);
            }
        }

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

        /// <summary>
        /// sqlFilter and orderBy are raw SQL fragments forwarded unchanged.
        /// </summary>
        public DataTable GetDataList(string sqlFilter, string orderBy)
        {
            try
            {
                return memberShippingAddressObj.GetDataList(sqlFilter, orderBy);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "MemberShippingAddress.GetDataList(...):" + ex.Message);
            }
        }

        /// <summary>
        /// Paged overload; GetDataListCnt with the same filter gives the total row count for the
        /// pager.
        /// </summary>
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

        /// <summary>
        /// Runs the unpaged query and maps every row; no matching rows give an empty list.
        /// </summary>
        public List<MemberShippingAddressInfo> GetList(string sqlCondition, string orderBy)
        {
            try
            {
                DataTable dtb = memberShippingAddressObj.GetDataList(sqlCondition, orderBy);

                return ConvertDataTableToEntityList(dtb);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "MemberShippingAddress.GetList(...):" + ex.Message);
            }
        }

        public List<MemberShippingAddressInfo> GetList(int currPage, int pageSize, string sqlFilter, string orderBy)
        {
            try
            {
                DataTable dtb = memberShippingAddressObj.GetDataList(currPage, pageSize, sqlFilter, orderBy);

                return ConvertDataTableToEntityList(dtb);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "MemberShippingAddress.GetList(...):" + ex.Message);
            }
        }

        /// <summary>
        /// Creates one MemberShippingAddressInfo per row, in table order. Each of the sixteen named
        /// columns must be present, because the DataRow string indexer throws for a missing one. A
        /// DBNull value leaves that property at its default.
        /// </summary>
        private List<MemberShippingAddressInfo> ConvertDataTableToEntityList(DataTable dtb)
        {
            List<MemberShippingAddressInfo> list = new List<MemberShippingAddressInfo>();
            MemberShippingAddressInfo item = null;
            for (int i = 0; i < dtb.Rows.Count; i++)
            {
                item = new MemberShippingAddressInfo();
                DataRow dr = dtb.Rows[i];
                if (dr["RID"] != System.DBNull.Value)
                {
                    item.RID = Convert.ToInt32(dr["RID"]);
                }

                // MemberID is read as text, whatever its column type.
                if (dr["MemberID"] != System.DBNull.Value)
                {
                    item.MemberID = dr["MemberID"].ToString();
                }

                if (dr["Customer_Name"] != System.DBNull.Value)
                {
                    item.Customer_Name = dr["Customer_Name"].ToString();
                }

                if (dr["Customer_Mobile"] != System.DBNull.Value)
                {
                    item.Customer_Mobile = dr["Customer_Mobile"].ToString();
                }

                if (dr["Customer_Phone"] != System.DBNull.Value)
                {
                    item.Customer_Phone = dr["Customer_Phone"].ToString();
                }

                if (dr["Customer_Email"] != System.DBNull.Value)
                {
                    item.Customer_Email = dr["Customer_Email"].ToString();
                }

                // Province, city and district each arrive as a code and name pair copied side by
                // side; nothing here checks that a code matches its name.
                if (dr["Province_Code"] != System.DBNull.Value)
                {
                    item.Province_Code = dr["Province_Code"].ToString();
                }

                if (dr["Province_Name"] != System.DBNull.Value)
                {
                    item.Province_Name = dr["Province_Name"].ToString();
                }

                if (dr["City_Code"] != System.DBNull.Value)
                {
                    item.City_Code = dr["City_Code"].ToString();
                }

                if (dr["City_Name"] != System.DBNull.Value)
                {
                    item.City_Name = dr["City_Name"].ToString();
                }

                if (dr["District_Code"] != System.DBNull.Value)
                {
                    item.District_Code = dr["District_Code"].ToString();
                }

                if (dr["District_Name"] != System.DBNull.Value)
                {
                    item.District_Name = dr["District_Name"].ToString();
                }

                if (dr["Address"] != System.DBNull.Value)
                {
                    item.Address = dr["Address"].ToString();
                }

                if (dr["Address_Name"] != System.DBNull.Value)
                {
                    item.Address_Name = dr["Address_Name"].ToString();
                }

                // Is_Default keeps the column's text rather than becoming a bool.
                if (dr["Is_Default"] != System.DBNull.Value)
                {
                    item.Is_Default = dr["Is_Default"].ToString();
                }

                // Create_Date and RID are the only non-string conversions in this mapping.
                if (dr["Create_Date"] != System.DBNull.Value)
                {
                    item.Create_Date = Convert.ToDateTime(dr["Create_Date"]);
                }

                list.Add(item);
            }

            return list;
        }
    }
}
