/*
 * Reads and writes rows of the Service_Appointments table, whose name is prefixed by
 * DBConfig.Tb_Prefix, through SQLHelper. It covers insert, full update, delete, a date-only
 * change, status changes, a duplicate check, a single-row load, filtered or paged lists, a row
 * count and grouped counts. Writes on single rows build SqlParameter arrays, either through
 * GetParameters for the whole entity or inline for the narrower statements. List queries splice
 * caller-supplied filter and order text into fixed SELECT strings. Status moves through the text
 * commands: Confirm only turns '1' into '2', Cancel sets '3' whatever the current value is, and
 * Exists only counts rows at '1' or '2'.
 */
namespace PRINENOR.Modules.Membershop.Core.DataAccess.Appointment {
    using System;
    using System.Data;
    using System.Data.SqlClient;
    using PRINENOR.Modules.Membershop.Core.Config;
    using PRINENOR.Modules.Membershop.Core.Models.Appointment;
    using PRINENOR.Utils;

    public class ServiceAppointment : DAOBase {
        /// <summary>
        /// Put in front of every table and procedure name below. Because it is static, it is
        /// assigned when the type is initialized, before any instance SQL string is built from it.
        /// </summary>
        private static string Tb_Prefix = DBConfig.Tb_Prefix;
        private const string CODE_PATH = "DAL.ServiceAppointment.";
        private string SQL_INSERT = ("INSERT INTO " + Tb_Prefix + @"Service_Appointments(Shop_Code,Shop_Name,CardNo,MemberID,Member_Name,Sex,MobileNo,Item_Type,Item_Category,Item_Code,Item_Name,Appointment_Date,PayType_Code,PayType_Name,PayAmount,Order_Date,OrderMan_Code,OrderMan_Name,OrderMan_Type,Customer_Remark,Confirm_Operator_Code,Confirm_Operator_Name,Is_PromiseKeeped,Status,Cx_Date,Cx_Operator_Code,Cx_Operator_Name,Cx_Operator_Type,Cx_Reason)VALUES(@Shop_Code,@Shop_Name,@CardNo,@MemberID,@Member_Name,@Sex,@MobileNo,@Item_Type,@Item_Category,@Item_Code,@Item_Name,@Appointment_Date,@PayType_Code,@PayType_Name,@PayAmount,@Order_Date,@OrderMan_Code,@OrderMan_Name,@OrderMan_Type,@Customer_Remark,@Confirm_Operator_Code,@Confirm_Operator_Name,@Is_PromiseKeeped,@Status,@Cx_Date,@Cx_Operator_Code,@Cx_Operator_Name,@Cx_Operator_Type,@Cx_Reason)");
        private string SQL_DELETE = ("DELETE FROM " + Tb_Prefix + "Service_Appointments WHERE RID=@RID");
        /// <summary>
        /// Overwrites every column from the entity, matched by RID. Any property left at its
        /// default in the entity replaces the stored value, so a partial change needs a fully
        /// loaded entity, for example one from GetEntity.
        /// </summary>
        private string SQL_UPDATE = ("UPDATE " + Tb_Prefix + @"Service_Appointments SET Shop_Code=@Shop_Code,Shop_Name=@Shop_Name,CardNo=@CardNo,MemberID=@MemberID,Member_Name=@Member_Name,Sex=@Sex,MobileNo=@MobileNo,Item_Type=@Item_Type,Item_Category=@Item_Category,Item_Code=@Item_Code,Item_Name=@Item_Name,Appointment_Date=@Appointment_Date,PayType_Code=@PayType_Code,PayType_Name=@PayType_Name,PayAmount=@PayAmount,Order_Date=@Order_Date,OrderMan_Code=@OrderMan_Code,OrderMan_Name=@OrderMan_Name,OrderMan_Type=@OrderMan_Type,Customer_Remark=@Customer_Remark,Confirm_Operator_Code=@Confirm_Operator_Code,Confirm_Operator_Name=@Confirm_Operator_Name,Is_PromiseKeeped=@Is_PromiseKeeped,Status=@Status,Cx_Date=@Cx_Date,Cx_Operator_Code=@Cx_Operator_Code,Cx_Operator_Name=@Cx_Operator_Name,Cx_Operator_Type=@Cx_Operator_Type,Cx_Reason=@Cx_Reason WHERE RID=@RID");
        /// <summary>
        /// Changes only Appointment_Date and leaves status and every other column as they were.
        /// </summary>
        private string SQL_UPDATE_APPOINTMENTDATE = ("UPDATE " + Tb_Prefix + "Service_Appointments SET Appointment_Date=@Appointment_Date WHERE RID=@RID");
        /// <summary>
        /// Sets Status to '3' without checking the current status. A row in any state, including
        /// one already at '3', is cancelled again and its Cx_ columns are overwritten.
        /// </summary>
        private string SQL_CANCEL = ("UPDATE " + Tb_Prefix + "Service_Appointments SET Status='3',Cx_Date=@Cx_Date,Cx_Operator_Code=@Cx_Operator_Code,Cx_Operator_Name=@Cx_Operator_Name,Cx_Operator_Type=@Cx_Operator_Type,Cx_Reason=@Cx_Reason WHERE RID=@RID");
        /// <summary>
        /// The extra Status='1' condition makes confirmation a one-way step from '1' to '2'. A row
        /// already at '2' or '3' matches nothing, and Confirm then returns false.
        /// </summary>
        private string SQL_CONFIRM = ("UPDATE " + Tb_Prefix + "Service_Appointments SET Status='2',Confirm_Operator_Code=@Confirm_Operator_Code,Confirm_Operator_Name=@Confirm_Operator_Name WHERE RID=@RID AND Status='1'");
        private string SQL_GETENTITY = ("SELECT * FROM " + Tb_Prefix + "Service_Appointments WHERE RID=@RID");
        /// <summary>
        /// Appointment_Date is compared for equality, so the time part passed to Exists must match
        /// the stored value exactly. Rows at status '3' are ignored.
        /// </summary>
        private string SQL_EXISTS = ("SELECT * FROM " + Tb_Prefix + "Service_Appointments WHERE MobileNo=@MobileNo AND Item_Code=@Item_Code AND Appointment_Date=@Appointment_Date AND (Status='1' OR Status='2')");
        private string SQL_GETLIST = ("SELECT * FROM " + Tb_Prefix + "Service_Appointments");
        private string SQL_GETLIST_CNT = ("SELECT COUNT(*) FROM " + Tb_Prefix + "Service_Appointments");
        /// <summary>
        /// GetAppointmentStatDataList fills {0} with either nothing or ' AND ' plus the caller's
        /// filter. The 1=1 keeps the WHERE valid when the filter is empty. Appointment_Count is the
        /// number of rows for each item and date pair.
        /// </summary>
        private string SQL_GET_APPOINTMENT_STATINFO = ("SELECT Item_Code,Item_Name,Appointment_Date,Count(*) as Appointment_Count FROM " + Tb_Prefix + @"Service_Appointments Where 1=1 {0} GROUP BY Item_Code,Item_Name,Appointment_Date");
        /// <summary>
        /// Name of the paging stored procedure called by the paged GetDataList overload.
        /// </summary>
        private string PRO_GETLIST = (Tb_Prefix + "Pager201301");

        /// <summary>
        /// Holds the parameter array of the most recent write. Insert, Update,
        /// UpdateAppointmentDate, Cancel and Confirm each replace it before executing.
        /// </summary>
        private SqlParameter[] parms;

        /// <summary>
        /// Returns true when the insert affected at least one row. A database error such as a
        /// constraint violation surfaces as the rethrown Exception, not as false.
        /// </summary>
        public bool Insert(ServiceAppointmentInfo entity) {
            try {
                this.parms = this.GetParameters(entity);
                // ExecuteNonQuery reports the number of affected rows, which is 1 for a single
                // successful VALUES row.
                int rowsAffected = SQLHelper.ExecuteNonQuery(DBConfig.ConnectionString, CommandType.Text, this.SQL_INSERT, this.parms);
                return (rowsAffected > 0);
            }
            catch (Exception exception) {
                // Only the original message is carried over. The original exception's type and
                // stack trace are not attached as an inner exception.
                throw new Exception("DAL.ServiceAppointment.ServiceAppointment.Insert(...):" + exception.Message);
            }
        }

        /// <summary>
        /// Returns false rather than throwing when no row has the given RID, because zero affected
        /// rows is not an error.
        /// </summary>
        public bool Delete(int rID) {
            try {
                SqlParameter[] keyParameter = this.GetKeyParameter(rID);
                int rowsAffected = SQLHelper.ExecuteNonQuery(DBConfig.ConnectionString, CommandType.Text, this.SQL_DELETE, keyParameter);
                return (rowsAffected > 0);
            }
            catch (Exception exception) {
                throw new Exception("DAL.ServiceAppointment.ServiceAppointment.Delete(...):" + exception.Message);
            }
        }

        /// <summary>
        /// Matches on entity.RID and returns false when no row carries that RID.
        /// </summary>
        public bool Update(ServiceAppointmentInfo entity) {
            try {
                this.parms = this.GetParameters(entity);
                int rowsAffected = SQLHelper.ExecuteNonQuery(DBConfig.ConnectionString, CommandType.Text, this.SQL_UPDATE, this.parms);
                return (rowsAffected > 0);
            }
            catch (Exception exception) {
                throw new Exception("DAL.ServiceAppointment.ServiceAppointment.Update(...):" + exception.Message);
            }
        }

        public bool UpdateAppointmentDate(int rID, DateTime newAppointmentDate) {
            try {
                // Builds its two parameters inline rather than through GetParameters, because the
                // statement only references @RID and @Appointment_Date.
                this.parms = new SqlParameter[] { SQLHelper.MakeInParam("@RID", SqlDbType.Int, rID), SQLHelper.MakeInParam("@Appointment_Date", SqlDbType.DateTime, newAppointmentDate) };
                int rowsAffected = SQLHelper.ExecuteNonQuery(DBConfig.ConnectionString, CommandType.Text, this.SQL_UPDATE_APPOINTMENTDATE, this.parms);
                return (rowsAffected > 0);
            }
            catch (Exception exception) {
                throw new Exception("DAL.ServiceAppointment.ServiceAppointment.UpdateAppointmentDate(...):" + exception.Message);
            }
        }

        /// <summary>
        /// Returns false only when no row has that RID. Because SQL_CANCEL has no status condition,
        /// any existing appointment is reported as cancelled.
        /// </summary>
        public bool Cancel(int RID, string operatorCode, string operatorName, string operatorType, string cxReason, DateTime operateDateTime) {
            try {
                // Every cancellation field comes from the caller, including the timestamp in
                // operateDateTime. Status itself is fixed at '3' inside SQL_CANCEL.
                this.parms = new SqlParameter[] { SQLHelper.MakeInParam("@RID", SqlDbType.Int, RID), SQLHelper.MakeInParam("@Cx_Date", SqlDbType.DateTime, operateDateTime), SQLHelper.MakeInParam("@Cx_Operator_Code", SqlDbType.VarChar, operatorCode), SQLHelper.MakeInParam("@Cx_Operator_Name", SqlDbType.VarChar, operatorName), SQLHelper.MakeInParam("@Cx_Operator_Type", SqlDbType.VarChar, operatorType), SQLHelper.MakeInParam("@Cx_Reason", SqlDbType.VarChar, cxReason) };
                int rowsAffected = SQLHelper.ExecuteNonQuery(DBConfig.ConnectionString, CommandType.Text, this.SQL_CANCEL, this.parms);
                return (rowsAffected > 0);
            }
            catch (Exception exception) {
                throw new Exception("DAL.ServiceAppointment.ServiceAppointment.Cancel(...):" + exception.Message);
            }
        }

        /// <summary>
        /// Returns false both for an unknown RID and for a row whose status is not '1', so the
        /// result alone does not tell these two cases apart.
        /// </summary>
        public bool Confirm(int RID, string operatorCode, string operatorName) {
            try {
                this.parms = new SqlParameter[] { SQLHelper.MakeInParam("@RID", SqlDbType.Int, RID), SQLHelper.MakeInParam("@Confirm_Operator_Code", SqlDbType.VarChar, operatorCode), SQLHelper.MakeInParam("@Confirm_Operator_Name", SqlDbType.VarChar, operatorName) };
                int rowsAffected = SQLHelper.ExecuteNonQuery(DBConfig.ConnectionString, CommandType.Text, this.SQL_CONFIRM, this.parms);
                return (rowsAffected > 0);
            }
            catch (Exception exception) {
                throw new Exception("DAL.ServiceAppointment.ServiceAppointment.Confirm(...):" + exception.Message);
            }
        }

        /// <summary>
        /// True when at least one row with the same mobile number, item code and exact appointment
        /// time is at status '1' or '2'. A cancelled booking for the same slot does not count.
        /// </summary>
        public bool Exists(string mobileNo, string itemCode, DateTime appointmentDate) {
            bool exists = false;
            try {
                SqlParameter[] parameterArray = new SqlParameter[] { SQLHelper.MakeInParam("@MobileNo", SqlDbType.VarChar, mobileNo), SQLHelper.MakeInParam("@Item_Code", SqlDbType.VarChar, itemCode), SQLHelper.MakeInParam("@Appointment_Date", SqlDbType.DateTime, appointmentDate) };
                SqlDataReader reader = SQLHelper.ExecuteReader(DBConfig.ConnectionString, CommandType.Text, this.SQL_EXISTS, parameterArray);
                // One row is enough to answer. The query returns whole rows, but only whether a
                // first row exists matters.
                if (reader.Read()) {
                    exists = true;
                }
                reader.Close();
                return exists;
            }
            catch (Exception exception) {
                throw new Exception("DAL.ServiceAppointment.ServiceAppointment.Exists(...):" + exception.Message);
            }
        }

        /// <summary>
        /// When no row has the RID, the freshly constructed ServiceAppointmentInfo comes back
        /// unfilled rather than null. A caller has to check a field such as RID to tell a miss from
        /// a hit.
        /// </summary>
        public ServiceAppointmentInfo GetEntity(int rID) {
            ServiceAppointmentInfo info = new ServiceAppointmentInfo();
            try {
                SqlParameter[] keyParameter = this.GetKeyParameter(rID);
                SqlDataReader reader = SQLHelper.ExecuteReader(DBConfig.ConnectionString, CommandType.Text, this.SQL_GETENTITY, keyParameter);
                if (reader.Read()) {
                    info.RID = Convert.ToInt32(reader["RID"]);
                    // ToString turns a NULL string column into an empty string, so these
                    // properties hold text rather than null after a hit.
                    info.Shop_Code = reader["Shop_Code"].ToString();
                    info.Shop_Name = reader["Shop_Name"].ToString();
                    info.CardNo = reader["CardNo"].ToString();
                    info.MemberID = reader["MemberID"].ToString();
                    info.Member_Name = reader["Member_Name"].ToString();
                    info.Sex = reader["Sex"].ToString();
                    info.MobileNo = reader["MobileNo"].ToString();
                    info.Item_Type = reader["Item_Type"].ToString();
                    info.Item_Category = reader["Item_Category"].ToString();
                    info.Item_Code = reader["Item_Code"].ToString();
                    info.Item_Name = reader["Item_Name"].ToString();
                    // Convert.ToDateTime throws on a NULL column, so Appointment_Date, Order_Date
                    // and Cx_Date need values for the load to succeed. PayAmount has the same need
                    // through Convert.ToDecimal; the resulting exception is rewrapped below.
                    info.Appointment_Date = Convert.ToDateTime(reader["Appointment_Date"]);
                    info.PayType_Code = reader["PayType_Code"].ToString();
                    info.PayType_Name = reader["PayType_Name"].ToString();
                    info.PayAmount = Convert.ToDecimal(reader["PayAmount"]);
                    info.Order_Date = Convert.ToDateTime(reader["Order_Date"]);
                    info.OrderMan_Code = reader["OrderMan_Code"].ToString();
                    info.OrderMan_Name = reader["OrderMan_Name"].ToString();
                    info.OrderMan_Type = reader["OrderMan_Type"].ToString();
                    info.Customer_Remark = reader["Customer_Remark"].ToString();
                    info.Confirm_Operator_Code = reader["Confirm_Operator_Code"].ToString();
                    info.Confirm_Operator_Name = reader["Confirm_Operator_Name"].ToString();
                    info.Is_PromiseKeeped = reader["Is_PromiseKeeped"].ToString();
                    info.Status = reader["Status"].ToString();
                    info.Cx_Date = Convert.ToDateTime(reader["Cx_Date"]);
                    info.Cx_Operator_Code = reader["Cx_Operator_Code"].ToString();
                    info.Cx_Operator_Name = reader["Cx_Operator_Name"].ToString();
                    info.Cx_Operator_Type = reader["Cx_Operator_Type"].ToString();
                    info.Cx_Reason = reader["Cx_Reason"].ToString();
                }
                reader.Close();
                return info;
            }
            catch (Exception exception) {
                throw new Exception("DAL.ServiceAppointment.ServiceAppointment.GetEntity(...):" + exception.Message);
            }
        }

        /// <summary>
        /// Builds SELECT * plus an optional filter and order and returns the first result table.
        /// For example, sqlFilter "Status='1'" with orderBy "Appointment_Date" gives SELECT * FROM
        /// &lt;prefix&gt;Service_Appointments WHERE 1=1 AND Status='1' ORDER BY Appointment_Date.
        /// </summary>
        public DataTable GetDataList(string sqlFilter, string orderBy) {
            sqlFilter = (sqlFilter == null) ? string.Empty : sqlFilter;
            // The filter must not start with WHERE or AND, because the method adds ' WHERE 1=1 AND
            // ' itself. Upper-casing and trimming make the check ignore case and leading spaces.
            // These throws sit outside the try, so their messages carry no method prefix.
            string sqlFilterUpper = sqlFilter.ToUpper().Trim();
            if (sqlFilterUpper.StartsWith("WHERE")) {
                throw new Exception("参数[sqlFilter]的值不能以\"where\"开头！");
            }
            if (sqlFilterUpper.StartsWith("AND")) {
                throw new Exception("参数[sqlFilter]的值不能以\"and\"开头！");
            }
            // With neither filter nor order, every row is returned in no guaranteed order.
            string commandText = this.SQL_GETLIST;
            if (!string.IsNullOrEmpty(sqlFilter)) {
                commandText = commandText + " WHERE 1=1 AND " + sqlFilter;
            }
            if (!string.IsNullOrEmpty(orderBy)) {
                commandText = commandText + " ORDER BY " + orderBy;
            }
            try {
                DataSet ds = SQLHelper.ExecuteDataset(DBConfig.ConnectionString, CommandType.Text, commandText);
                return ds.Tables[0];
            }
            catch (Exception exception) {
                throw new Exception("DAL.ServiceAppointment.ServiceAppointment.GetDataList(...):" + exception.Message);
            }
        }

        /// <summary>
        /// Hands paging to the stored procedure and returns its first result table as the requested
        /// page. It passes the filter without any WHERE prefix, RID as the key field, and the page
        /// index and size unchanged.
        /// </summary>
        public DataTable GetDataList(int currPage, int pageSize, string sqlFilter, string orderBy) {
            sqlFilter = (sqlFilter == null) ? string.Empty : sqlFilter;
            string sqlFilterUpper = sqlFilter.ToUpper().Trim();
            if (sqlFilterUpper.StartsWith("WHERE")) {
                throw new Exception("参数[sqlFilter]的值不能以\"where\"开头！");
            }
            if (sqlFilterUpper.StartsWith("AND")) {
                throw new Exception("参数[sqlFilter]的值不能以\"and\"开头！");
            }
            // The table name passed here includes Tb_Prefix, the same name the text statements
            // use.
            SqlParameter[] parameterArray = new SqlParameter[] { SQLHelper.MakeInParam("@TableName", SqlDbType.VarChar, Tb_Prefix + "Service_Appointments"), SQLHelper.MakeInParam("@SqlFilter", SqlDbType.VarChar, sqlFilter), SQLHelper.MakeInParam("@KeyFieldName", SqlDbType.VarChar, "RID"), SQLHelper.MakeInParam("@OrderBy", SqlDbType.VarChar, orderBy), SQLHelper.MakeInParam("@PageIndex", SqlDbType.Int, currPage), SQLHelper.MakeInParam("@PageSize", SqlDbType.Int, pageSize) };
            try {
                DataSet ds = SQLHelper.ExecuteDataset(ConnectionString, CommandType.StoredProcedure, this.PRO_GETLIST, parameterArray);
                return ds.Tables[0];
            }
            catch (Exception exception) {
                throw new Exception("DAL.ServiceAppointment.ServiceAppointment.GetDataList(...):" + exception.Message);
            }
        }

        /// <summary>
        /// Unlike the list queries, this prepends only 'WHERE ', without 1=1. For example,
        /// "Status='2'" yields SELECT COUNT(*) FROM &lt;prefix&gt;Service_Appointments WHERE
        /// Status='2'. An empty filter leaves only a trailing space and counts every row.
        /// </summary>
        public int GetDataListCnt(string sqlFilter) {
            try {
                sqlFilter = (sqlFilter == null) ? string.Empty : sqlFilter;
                string sqlFilterUpper = sqlFilter.ToUpper().Trim();
                // Here the validation sits inside the try, so these messages reach the caller
                // prefixed with the method name.
                if (sqlFilterUpper.StartsWith("WHERE")) {
                    throw new Exception("参数[sqlFilter]的值不能以\"where\"开头！");
                }
                if (sqlFilterUpper.StartsWith("AND")) {
                    throw new Exception("参数[sqlFilter]的值不能以\"and\"开头！");
                }
                if (!string.IsNullOrEmpty(sqlFilter)) {
                    sqlFilter = "WHERE " + sqlFilter;
                }
                string commandText = this.SQL_GETLIST_CNT + " " + sqlFilter;
                // COUNT(*) comes back as a boxed int, which the cast unboxes. The value is the
                // total number of matching rows, with no paging applied.
                return (int)SQLHelper.ExecuteScalar(ConnectionString, CommandType.Text, commandText);
            }
            catch (Exception exception) {
                throw new Exception("DAL.ServiceAppointment.ServiceAppointment.GetDataListCnt(...):" + exception.Message);
            }
        }

        /// <summary>
        /// Returns one row for each Item_Code, Item_Name and Appointment_Date with its count. For
        /// example, filter "Status&lt;&gt;'3'" with orderBy "Appointment_Date" gives ... Where 1=1
        /// AND Status&lt;&gt;'3' GROUP BY Item_Code,Item_Name,Appointment_Date ORDER BY
        /// Appointment_Date. Because the order follows the GROUP BY, orderBy may only name grouped
        /// columns or Appointment_Count.
        /// </summary>
        public DataTable GetAppointmentStatDataList(string sqlFilter, string orderBy) {
            sqlFilter = (sqlFilter == null) ? string.Empty : sqlFilter;
            string sqlFilterUpper = sqlFilter.ToUpper().Trim();
            if (sqlFilterUpper.StartsWith("WHERE")) {
                throw new Exception("参数[sqlFilter]的值不能以\"where\"开头！");
            }
            if (sqlFilterUpper.StartsWith("AND")) {
                throw new Exception("参数[sqlFilter]的值不能以\"and\"开头！");
            }
            string commandText = this.SQL_GET_APPOINTMENT_STATINFO;
            if (!string.IsNullOrEmpty(sqlFilter)) {
                sqlFilter = " AND " + sqlFilter;
            }
            // The filter is passed as a format argument, so braces inside it are not interpreted.
            // Only the template's own {0} is replaced.
            commandText = string.Format(commandText, sqlFilter);
            if (!string.IsNullOrEmpty(orderBy)) {
                commandText = commandText + " ORDER BY " + orderBy;
            }
            try {
                DataSet ds = SQLHelper.ExecuteDataset(DBConfig.ConnectionString, CommandType.Text, commandText);
                return ds.Tables[0];
            }
            catch (Exception exception) {
                throw new Exception("DAL.ServiceAppointment.ServiceAppointment.GetAppointmentStatDataList(...):" + exception.Message);
            }
        }

        /// <summary>
        /// Maps RID and every table column to named parameters for both SQL_INSERT and SQL_UPDATE.
        /// Adding a column means extending this array and both statements together; otherwise a
        /// statement refers to a parameter that was never supplied.
        /// </summary>
        private SqlParameter[] GetParameters(ServiceAppointmentInfo entity) {
            return new SqlParameter[] { SQLHelper.MakeInParam("@RID", SqlDbType.Int, entity.RID),
                SQLHelper.MakeInParam("@Shop_Code", SqlDbType.VarChar, entity.Shop_Code),
                SQLHelper.MakeInParam("@Shop_Name", SqlDbType.VarChar, entity.Shop_Name),
                SQLHelper.MakeInParam("@CardNo", SqlDbType.VarChar, entity.CardNo), 
                SQLHelper.MakeInParam("@MemberID", SqlDbType.VarChar, entity.MemberID), 
                SQLHelper.MakeInParam("@Member_Name", SqlDbType.VarChar, entity.Member_Name), 
                SQLHelper.MakeInParam("@Sex", SqlDbType.VarChar, entity.Sex),
                SQLHelper.MakeInParam("@MobileNo", SqlDbType.VarChar, entity.MobileNo), 
                SQLHelper.MakeInParam("@Item_Type", SqlDbType.VarChar, entity.Item_Type), 
                SQLHelper.MakeInParam("@Item_Category", SqlDbType.VarChar, entity.Item_Category), 
                SQLHelper.MakeInParam("@Item_Code", SqlDbType.VarChar, entity.Item_Code), 
                SQLHelper.MakeInParam("@Item_Name", SqlDbType.VarChar, entity.Item_Name), 
                SQLHelper.MakeInParam("@Appointment_Date", SqlDbType.DateTime, entity.Appointment_Date), 
                SQLHelper.MakeInParam("@PayType_Code", SqlDbType.VarChar, entity.PayType_Code), 
                SQLHelper.MakeInParam("@PayType_Name", SqlDbType.VarChar, entity.PayType_Name), 
                SQLHelper.MakeInParam("@PayAmount", SqlDbType.Decimal, entity.PayAmount), 
                SQLHelper.MakeInParam("@Order_Date", SqlDbType.DateTime, entity.Order_Date), 
                SQLHelper.MakeInParam("@OrderMan_Code", SqlDbType.VarChar, entity.OrderMan_Code), 
                SQLHelper.MakeInParam("@OrderMan_Name", SqlDbType.VarChar, entity.OrderMan_Name), 
                SQLHelper.MakeInParam("@OrderMan_Type", SqlDbType.VarChar, entity.OrderMan_Type), 
                SQLHelper.MakeInParam("@Customer_Remark", SqlDbType.VarChar, entity.Customer_Remark), 
                SQLHelper.MakeInParam("@Confirm_Operator_Code", SqlDbType.VarChar, entity.Confirm_Operator_Code), 
                SQLHelper.MakeInParam("@Confirm_Operator_Name", SqlDbType.VarChar, entity.Confirm_Operator_Name), 
                SQLHelper.MakeInParam("@Is_PromiseKeeped", SqlDbType.VarChar, entity.Is_PromiseKeeped), 
                SQLHelper.MakeInParam("@Status", SqlDbType.VarChar, entity.Status), 
                SQLHelper.MakeInParam("@Cx_Date", SqlDbType.DateTime, entity.Cx_Date), 
                SQLHelper.MakeInParam("@Cx_Operator_Code", SqlDbType.VarChar, entity.Cx_Operator_Code), 
                SQLHelper.MakeInParam("@Cx_Operator_Name", SqlDbType.VarChar, entity.Cx_Operator_Name), 
                SQLHelper.MakeInParam("@Cx_Operator_Type", SqlDbType.VarChar, entity.Cx_Operator_Type), 
                SQLHelper.MakeInParam("@Cx_Reason", SqlDbType.VarChar, entity.Cx_Reason) };
        }

        private SqlParameter[] GetKeyParameter(int rID) {
            return new SqlParameter[] { SQLHelper.MakeInParam("@RID", SqlDbType.Int, rID) };
        }
    }
}
