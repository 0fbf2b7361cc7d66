/*
 * Sits between callers and a data-access object of the same class name, which is held in one field
 * and created in the constructor. Nearly every public method forwards to that object, and on any
 * exception throws a new Exception whose message is a code path prefix followed by the original
 * message. Add first loads the same mobile number's non-canceled appointments for the same item
 * and refuses one that falls on the same calendar day. The list overload of Add runs the single
 * Add once per charge item. Cancel lets a member cancel only while the appointment is still new,
 * and GetList maps table rows to entities column by column.
 */
using System;
using System.Data;
using System.Globalization;
using System.Collections.Generic;

using PRINENOR.BizComponents.CommonEntities;
using PRINENOR.BizComponents.CommonEntities.Enums;
using PRINENOR.BizComponents.SystemBasic.Entities.Models;
using PRINENOR.Modules.Membershop.Core.Enums;
using PRINENOR.Modules.Membershop.Core.Models.Appointment;
using PRINENOR.Modules.Membershop.Core.DataAccess;
using PRINENOR.Modules.Membershop.Core.DataAccess.Appointment;
using PRINENOR.BizComponents.CommonEntities.Enums.BasicData;

namespace PRINENOR.Modules.Membershop.Core.Business.Appointment {
    /// <summary>
    /// 项目服务预约，对象层。
    /// </summary>
    public class ServiceAppointment {

        #region IAppointment 成员
        /// <summary>
        /// The one data-access instance that every query, insert, update, cancel and confirm in
        /// this class goes through; it is assigned only in the constructor.
        /// </summary>
        private PRINENOR.Modules.Membershop.Core.DataAccess.Appointment.ServiceAppointment serviceAppointmentObj;
        /// <summary>
        /// Prefix for rethrown messages: a failure in Add produces
        /// "Core.ServiceAppointment.ServiceAppointment.Add(...):" followed by the inner exception's
        /// message.
        /// </summary>
        private const string CODE_PATH = "Core.ServiceAppointment.";

        /// <summary>
        /// 构造方法。
        /// </summary>
        public ServiceAppointment() {
            // Created per business object, so each new ServiceAppointment gets its own data-access
            // instance.
            this.serviceAppointmentObj = new PRINENOR.Modules.Membershop.Core.DataAccess.Appointment.ServiceAppointment();
        }

        /// <summary>
        /// 添加一个预约信息。
        /// </summary>
        /// <param name="entity">实体对象。</param>
        /// <param name="errorMsg">错误信息。</param>
        /// <param name="args">其它参数。</param>
        /// <returns>true:添加成功；false:添加失败。</returns>
        public bool Add(ServiceAppointmentInfo entity, out string errorMsg, params object[] args) {

            // Stays null on success and also when Insert returns false; it is set only when a
            // same-day duplicate is found.
            errorMsg = null;

            // Only the inner message is kept in the rethrown Exception, so callers see a plain
            // Exception type whatever the data layer threw.
            try {
                // Formatting as yyyy-MM-dd with the invariant culture reduces the value to a
                // calendar day, so 09:00 and 15:00 on one day give equal strings and count as the
                // same booking.
                string appointmentDateStr = entity.Appointment_Date.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture);
                // Values are quote-escaped before concatenation. Canceled rows are excluded by
                // comparing Status with the enum's numeric text from format "d", so a canceled
                // booking never blocks a new one. The RID DESC order does not change the outcome,
                // because any matching row ends the check.
                DataTable dtb = serviceAppointmentObj.GetDataList("MobileNo='" + EscapeSqlValue(entity.MobileNo) + "' AND Item_Code='" + EscapeSqlValue(entity.Item_Code)
                    + "' AND Status<>'" + PRINENOR.Modules.Membershop.Core.Enums.ServiceAppointment.AppointmentStatus.Canceled.ToString("d") + "'", "RID DESC");

                // An empty table, meaning no earlier active booking of this item for this mobile
                // number, skips the loop and goes straight to Insert.
                foreach (System.Data.DataRow row in dtb.Rows) {
                    // A DBNull Appointment_Date makes Convert.ToDateTime throw, and the catch
                    // below rethrows it with the Add prefix.
                    DateTime otherAppointmentDateTime = Convert.ToDateTime(row["Appointment_Date"]);
                    string otherAppointmentDateStr = otherAppointmentDateTime.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture);

                    if (otherAppointmentDateStr == appointmentDateStr) {
                        errorMsg = "已经存在相同的预约信息，不能重复预约！";
                        return false;
                    }
                }

                // The data layer's result is returned as is; a false here comes back with errorMsg
                // still null, unlike the duplicate case.
                return serviceAppointmentObj.Insert(entity);
            } catch (Exception ex) {
                throw new Exception(CODE_PATH + "ServiceAppointment.Add(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 添加一个预约信息。
        /// </summary>
        /// <param name="entity">实体对象。</param>
        /// <param name="itemList">服务项目列表。</param>
        /// <param name="sucCnt">成功的数目。</param>
        /// <param name="failCnt">失败的数目。</param>
        /// <param name="args">其它参数。</param>
        public void Add(ServiceAppointmentInfo entity, List<PRINENOR.BizComponents.SystemBasic.Entities.Models.ChargeItemInfo> itemList
                        , out int sucCnt, out int failCnt, params object[] args) {

            // Both counters start at zero, so an empty itemList returns 0 successes and 0 failures
            // without touching the database.
            sucCnt = 0;
            failCnt = 0;

            try {
                string errMsg = null;

                // A null itemList throws inside the try and reaches the caller wrapped with the
                // Add prefix.
                foreach (PRINENOR.BizComponents.SystemBasic.Entities.Models.ChargeItemInfo itemInfo in itemList) {
                    // The same entity object is reused and its four item fields are overwritten
                    // for each item. After the call it carries the last item's type, category,
                    // code and name, and the shared fields such as mobile number and date apply to
                    // every item.
                    entity.Item_Type = itemInfo.Item_Type;
                    entity.Item_Category = itemInfo.Category_Code;
                    entity.Item_Code = itemInfo.Item_Code;
                    entity.Item_Name = itemInfo.Item_Name;

                    // The per-item message is discarded. A duplicate and a false Insert both count
                    // as one failure: three items with one duplicate give sucCnt 2 and failCnt 1.
                    // An exception from one item stops the loop, and because it is wrapped again,
                    // its message starts with the Add prefix twice.
                    if (!this.Add(entity, out errMsg)) {
                        failCnt += 1;
                    } else {
                        sucCnt += 1;
                    }
                }
            } catch (Exception ex) {
                throw new Exception(CODE_PATH + "ServiceAppointment.Add(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 删除服务预约信息。
        /// </summary>
        /// <param name="rID">预约信息主键。</param>
        /// <param name="errorMsg">错误信息。</param>
        /// <param name="args">其它参数。</param>
        /// <returns>true:删除成功；false:删除失败。</returns>
        public bool Delete(int rID, out string errorMsg, params object[] args) {

            // Always null here; whether anything was deleted is reported only by the return value.
            errorMsg = null;

            try {
                return serviceAppointmentObj.Delete(rID);
            } catch (Exception ex) {
                throw new Exception(CODE_PATH + "ServiceAppointment.Delete(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 修改项目服务预约信息。
        /// </summary>
        /// <param name="entity">实体对象。</param>
        /// <param name="oldName">原预约信息名称。</param>
        /// <param name="errorMsg">错误信息。</param>
        /// <param name="args">其它参数。</param>
        /// <returns>true:修改成功；false:修改失败。</returns>
        public bool Update(ServiceAppointmentInfo entity, string oldName, out string errorMsg, params object[] args) {
            // Only the entity reaches the data layer; the update returns whatever that layer
            // reports.
            errorMsg = null;

            try {
                return serviceAppointmentObj.Update(entity);
            } catch (Exception ex) {
                throw new Exception(CODE_PATH + "ServiceAppointment.Update(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 修改预约日期时间。
        /// </summary>
        /// <param name="rID">预约信息标识ID。</param>
        /// <param name="newAppointmentDate">新的预约日期时间。</param>
        /// <returns>true:修改成功；false:修改失败。</returns>
        public bool UpdateAppointmentDate(int rID, DateTime newAppointmentDate) {

            try {
                // The new date goes straight to the data layer with no same-day duplicate check,
                // unlike Add.
                return serviceAppointmentObj.UpdateAppointmentDate(rID, newAppointmentDate);
            } catch (Exception ex) {
                throw new Exception(CODE_PATH + "ServiceAppointment.UpdateAppointmentDate(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 撤销预约。
        /// </summary>
        public bool Cancel(int RID, string operatorCode, string operatorName, string operatorType, string cxReason, DateTime operateDateTime, out string errorMsg) {

            // Set only when a member tries to cancel an appointment that is no longer in the new
            // state.
            errorMsg = null;

            try {
                // Operator type is compared with the enum's numeric text. Only member operators
                // get the status check, and any other operator type cancels regardless of the
                // current status.
                if (operatorType == OperatorType.Member.ToString("d")) {
                    // The entity is loaded only for the member path. If nothing comes back for
                    // this RID, reading Status throws and the exception is rethrown with the
                    // Cancel prefix.
                    ServiceAppointmentInfo entity = serviceAppointmentObj.GetEntity(RID);

                    // For a member, an appointment in any status other than NewAppointment, for
                    // example one already confirmed, makes Cancel return false with a message and
                    // leaves the record unchanged.
                    if (entity.Status != PRINENOR.Modules.Membershop.Core.Enums.ServiceAppointment.AppointmentStatus.NewAppointment.ToString("d")) {
                        errorMsg = "只有“待确认”的预约申请可以撤销！";
                        return false;
                    }
                }

                // The operator identity, reason and time are passed through unchanged; the data
                // layer decides what is written and what is returned.
                return serviceAppointmentObj.Cancel(RID, operatorCode, operatorName, operatorType, cxReason, operateDateTime);
            } catch (Exception ex) {
                throw new Exception(CODE_PATH + "ServiceAppointment.Cancel(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 确认预约。
        /// </summary>
        public bool Confirm(int RID, string operatorCode, string operatorName) {
            try {
                // No status check is made at this layer before confirming; the outcome is whatever
                // the data layer returns.
                return serviceAppointmentObj.Confirm(RID, operatorCode, operatorName);
            } catch (Exception ex) {
                throw new Exception(CODE_PATH + "ServiceAppointment.Confirm(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 判断预约项目是否已经存在。
        /// </summary>
        /// <param name="appointmentDate">预约日期时间。</param>
        /// <param name="mobileNo">预约人手机号。</param>
        /// <param name="itemCode">项目编号。</param>
        /// <returns>是否存在。</returns>
        public bool Exists(string mobileNo, string itemCode, DateTime appointmentDate) {
            try {
                // Arguments are passed in mobile number, item code, date order. Add does not call
                // this method and runs its own same-day comparison instead.
                return serviceAppointmentObj.Exists(mobileNo, itemCode, appointmentDate);
            } catch (Exception ex) {
                throw new Exception(CODE_PATH + "ServiceAppointment.Exists(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 获取服务预约实体对象。
        /// </summary>
        /// <param name="rID">预约信息标识ID。</param>
        /// <returns>服务预约实体对象。</returns>
        public ServiceAppointmentInfo GetEntity(int rID) {

            try {
                return serviceAppointmentObj.GetEntity(rID);
            } catch (Exception ex) {
                throw new Exception(CODE_PATH + "ServiceAppointment.GetEntity(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 获取服务预约信息DataTable。
        /// </summary>
        /// <param name="sqlFilter">条件语句。</param>
        /// <param name="orderBy">排序语句。</param>
        /// <returns>DataTable。</returns>
        public DataTable GetDataList(string sqlFilter, string orderBy) {
            try {
                // The filter and ordering strings pass through unchanged, so any literal values
                // inside them must already be quoted and escaped by the caller, as Add does with
                // EscapeSqlValue.
                return serviceAppointmentObj.GetDataList(sqlFilter, orderBy);
            } catch (Exception ex) {
                throw new Exception(CODE_PATH + "ServiceAppointment.GetDataList(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 获取服务预约信息DataTable，可以指定当前页，每一页的记录数。
        /// </summary>
        /// <param name="currPage">当前页；如果为-1，表示获取所有记录。</param>
        /// <param name="pageSize">每一页的记录数。</param>
        /// <param name="sqlFilter">条件语句。</param>
        /// <param name="orderBy">排序语句。</param>
        /// <returns>DataTable。</returns>
        public DataTable GetDataList(int currPage, int pageSize, string sqlFilter, string orderBy) {

            try {
                return serviceAppointmentObj.GetDataList(currPage, pageSize, sqlFilter, orderBy);
            } catch (Exception ex) {
                throw new Exception(CODE_PATH + "ServiceAppointment.GetDataList(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 获取满足条件的记录总数。
        /// </summary>
        /// <param name="sqlFilter">条件语句。</param>
        /// <returns>满足条件的记录总数。</returns>
        public int GetDataListCnt(string sqlFilter) {

            try {
                // Taking the same filter as the paged GetDataList lets a caller pair a page of
                // rows with the total count for paging.
                return serviceAppointmentObj.GetDataListCnt(sqlFilter);
            } catch (Exception ex) {
                throw new Exception(CODE_PATH + "ServiceAppointment.GetDataListCnt(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 按会员查询服务预约记录。
        /// </summary>
        /// <param name="sqlFilter">条件语句。</param>
        /// <param name="orderBy">排序语句。</param>
        public DataTable GetAppointmentStatDataList(string sqlFilter, string orderBy) {
            try {
                // Forwards the filter and ordering unchanged; the shape of the returned table is
                // set by the data layer.
                return serviceAppointmentObj.GetAppointmentStatDataList(sqlFilter, orderBy);
            } catch (Exception ex) {
                throw new Exception(CODE_PATH + "ServiceAppointment.GetAppointmentStatDataList(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 根据SqlCondition和OrderBy从数据库中读取记录列表，并转换为List《ServiceAppointmentInfo》格式。
        /// </summary>
        /// <param name="sqlFilter">SqlCondition过滤条件</param>
        /// <param name="orderBy">orderBy排序条件</param>
        /// <returns>List《ServiceAppointmentInfo》格式的记录列表</returns>
        public List<ServiceAppointmentInfo> GetList(string sqlFilter, string orderBy) {

            try {
                // Uses the same unpaged query as GetDataList, then converts each row to an entity.
                DataTable dtb = serviceAppointmentObj.GetDataList(sqlFilter, orderBy);
                return this.ConvertDataTableToEntityList(dtb);
            } catch (Exception ex) {
                throw new Exception(CODE_PATH + "ServiceAppointment.GetList(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 根据SqlCondition和OrderBy从数据库中读取记录列表，并转换为List《ServiceAppointmentInfo》格式。
        /// </summary>
        /// <param name="currPage">当前页数。</param>
        /// <param name="pageSize">每页要显示的数据行数。</param>
        /// <param name="sqlFilter">SqlCondition过滤条件</param>
        /// <param name="orderBy">orderBy排序条件</param>
        /// <returns>List《ServiceAppointmentInfo》格式的记录列表</returns>
        public List<ServiceAppointmentInfo> GetList(int currPage, int pageSize, string sqlFilter, string orderBy) {

            try {
                // The paging arguments go to the data layer, and only the rows it returns for that
                // page are converted.
                DataTable dtb = serviceAppointmentObj.GetDataList(currPage, pageSize, sqlFilter, orderBy);
                return this.ConvertDataTableToEntityList(dtb);
            } catch (Exception ex) {
                throw new Exception(CODE_PATH + "ServiceAppointment.GetList(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 将数据行转换为ServiceAppointmentInfo对象。
        /// </summary>
        /// <param name="dtb">数据表。</param>
        /// <returns>ServiceAppointmentInfo集合。</returns>
        private List<ServiceAppointmentInfo> ConvertDataTableToEntityList(DataTable dtb) {
            // A table with zero rows yields an empty list, not null.
            List<ServiceAppointmentInfo> list = new List<ServiceAppointmentInfo>();
            ServiceAppointmentInfo entity = null;

            // Each row gets a fresh entity, so values from one row never carry over to the next.
            for (int i = 0; i < dtb.Rows.Count; i++) {
                entity = new ServiceAppointmentInfo();
                DataRow row = dtb.Rows[i];

                // Each column is read by name, so the table must contain every column listed here.
                // A missing column makes the DataRow indexer throw, and the calling GetList
                // rethrows that.
                if (row["RID"] != DBNull.Value) {
                    entity.RID = Convert.ToInt32(row["RID"]);
                }

                if (row["Shop_Code"] != DBNull.Value) {
                    entity.Shop_Code = row["Shop_Code"].ToString();
                }

                if (row["Shop_Name"] != DBNull.Value) {
                    entity.Shop_Name = row["Shop_Name"].ToString();
                }

                if (row["CardNo"] != DBNull.Value) {
                    entity.CardNo = row["CardNo"].ToString();
                }

                if (row["MemberID"] != DBNull.Value) {
                    entity.MemberID = row["MemberID"].ToString();
                }

                if (row["Member_Name"] != DBNull.Value) {
                    entity.Member_Name = row["Member_Name"].ToString();
                }

                if (row["Sex"] != DBNull.Value) {
                    entity.Sex = row["Sex"].ToString();
                }

                if (row["MobileNo"] != DBNull.Value) {
                    entity.MobileNo = row["MobileNo"].ToString();
                }

                if (row["Item_Type"] != DBNull.Value) {
                    entity.Item_Type = row["Item_Type"].ToString();
                }

                if (row["Item_Category"] != DBNull.Value) {
                    entity.Item_Category = row["Item_Category"].ToString();
                }

                if (row["Item_Code"] != DBNull.Value) {
                    entity.Item_Code = row["Item_Code"].ToString();
                }

                if (row["Item_Name"] != DBNull.Value) {
                    entity.Item_Name = row["Item_Name"].ToString();
                }

                if (row["Appointment_Date"] != DBNull.Value) {
                    // For a DBNull date the property is left as the new entity sets it; no default
                    // date is assigned here.
                    entity.Appointment_Date = Convert.ToDateTime(row["Appointment_Date"]);
                }

                if (row["PayType_Code"] != DBNull.Value) {
                    entity.PayType_Code = row["PayType_Code"].ToString();
                }

                if (row["PayType_Name"] != DBNull.Value) {
                    entity.PayType_Name = row["PayType_Name"].ToString();
                }

                if (row["PayAmount"] != DBNull.Value) {
                    // Converted with Convert.ToDecimal, so a numeric column of another type such
                    // as double or int is accepted.
                    entity.PayAmount = Convert.ToDecimal(row["PayAmount"]);
                }

                if (row["Order_Date"] != DBNull.Value) {
                    entity.Order_Date = Convert.ToDateTime(row["Order_Date"]);
                }

                if (row["OrderMan_Code"] != DBNull.Value) {
                    entity.OrderMan_Code = row["OrderMan_Code"].ToString();
                }

                if (row["OrderMan_Name"] != DBNull.Value) {
                    entity.OrderMan_Name = row["OrderMan_Name"].ToString();
                }

                if (row["OrderMan_Type"] != DBNull.Value) {
                    entity.OrderMan_Type = row["OrderMan_Type"].ToString();
                }

                if (row["Customer_Remark"] != DBNull.Value) {
                    entity.Customer_Remark = row["Customer_Remark"].ToString();
                }

                if (row["Confirm_Operator_Code"] != DBNull.Value) {
                    entity.Confirm_Operator_Code = row["Confirm_Operator_Code"].ToString();
                }

                if (row["Confirm_Operator_Name"] != DBNull.Value) {
                    entity.Confirm_Operator_Name = row["Confirm_Operator_Name"].ToString();
                }

                if (row["Is_PromiseKeeped"] != DBNull.Value) {
                    // Kept as text rather than converted to a boolean, so the entity holds
                    // whatever the database stores.
                    entity.Is_PromiseKeeped = row["Is_PromiseKeeped"].ToString();
                }

                if (row["Status"] != DBNull.Value) {
                    entity.Status = row["Status"].ToString();
                }

                if (row["Cx_Date"] != DBNull.Value) {
                    // The cancel date is converted only when present; for a row that was never
                    // canceled it is left unset.
                    entity.Cx_Date = Convert.ToDateTime(row["Cx_Date"]);
                }

                if (row["Cx_Operator_Code"] != DBNull.Value) {
                    entity.Cx_Operator_Code = row["Cx_Operator_Code"].ToString();
                }

                if (row["Cx_Operator_Name"] != DBNull.Value) {
                    entity.Cx_Operator_Name = row["Cx_Operator_Name"].ToString();
                }

                if (row["Cx_Operator_Type"] != DBNull.Value) {
                    entity.Cx_Operator_Type = row["Cx_Operator_Type"].ToString();
                }

                if (row["Cx_Reason"] != DBNull.Value) {
                    entity.Cx_Reason = row["Cx_Reason"].ToString();
                }

                // The entity is added even when every column was DBNull, so the list always has
                // one entry per row.
                list.Add(entity);
            }

            return list;
        }

        /// <summary>
        /// 转义条件语句中的字符串值。
        /// </summary>
        /// <param name="value">字符串值。</param>
        /// <returns>转义后的字符串值。</returns>
        private static string EscapeSqlValue(string value) {
            // Each single quote is doubled, so "a'b" becomes "a''b" and stays inside its quoted
            // literal. Null is returned as null, which string concatenation in Add turns into an
            // empty literal such as MobileNo=''.
            return value == null ? null : value.Replace("'", "''");
        }

        #endregion
    }
}
