-- 018 ObneVel core: tables read and written by its data-access classes (as their SQL names them).
-- The member tables (va_Member_BasicInfo, _Account_Book, _Point_Book, ...) are in 009_member_core.sql.

CREATE TABLE IF NOT EXISTS "va_Member_WalletCharges" (
  "RID" serial PRIMARY KEY,
  "Bill_Status" varchar(500),
  "Bill_Type" varchar(500),
  "MemberID" varchar(500),
  "CardNo" varchar(500),
  "MobileNo" varchar(500),
  "Name" varchar(500),
  "Shop_Code" varchar(500),
  "Charge_Amount" numeric(18,2),
  "Donate_Amount" numeric(18,2),
  "Pay_Amount" numeric(18,2),
  "Charge_Date" timestamp,
  "Operator_Code" varchar(500),
  "Operator_Name" varchar(500),
  "Remark" varchar(500),
  "Settle_Account_Flag" varchar(500),
  "BCX_BizNo" varchar(500),
  "BizNo" varchar(500),
  "Shop_Name" varchar(500),
  "Sex" varchar(500),
  "PayType_Code" varchar(500),
  "PayType_Name" varchar(500),
  "Charge_Type" varchar(500),
  "CX_BizNo" varchar(500),
  "Withdraw_Date" timestamp,
  "Withdraw_Amount" numeric(18,2)
);
CREATE TABLE IF NOT EXISTS "va_Member_WalletWithdraw" (
  "RID" serial PRIMARY KEY,
  "CardNo" varchar(500),
  "MemberID" varchar(500),
  "Name" varchar(500),
  "Sex" varchar(500),
  "MobileNo" varchar(500),
  "BizNo" varchar(500),
  "Withdraw_Date" timestamp,
  "Withdraw_Amount" numeric(18,2),
  "Operator_Code" varchar(500),
  "Operator_Name" varchar(500),
  "Shop_Code" varchar(500),
  "Shop_Name" varchar(500),
  "PayType_Code" varchar(500),
  "PayType_Name" varchar(500),
  "Remark" varchar(500),
  "Settle_Account_Flag" varchar(500),
  "Settle_Account_ID" int
);
CREATE TABLE IF NOT EXISTS "va_ChargeBook_Item" (
  "MasterID" int,
  "Item_Type" varchar(500),
  "Item_Code" varchar(500),
  "Item_Name" varchar(500),
  "Unit" varchar(500),
  "Price" numeric(18,2),
  "Quantity" numeric(18,2),
  "Charges" numeric(18,2),
  "Remark" varchar(500),
  "Waiter_Code" varchar(500),
  "Waiter_Name" varchar(500)
);
CREATE TABLE IF NOT EXISTS "va_ChargeBook_Master" (
  "Book_ID" serial PRIMARY KEY,
  "Bill_Status" varchar(500),
  "Bill_Type" varchar(500),
  "MemberID" varchar(500),
  "CardNo" varchar(500),
  "MobileNo" varchar(500),
  "Name" varchar(500),
  "Customer_Type" varchar(500),
  "Shop_Name" varchar(500),
  "Shop_Code" varchar(500),
  "BizID" int,
  "Charge_Biz_Type" varchar(500),
  "BizNo" varchar(500),
  "Sex" varchar(500),
  "Operate_Date" timestamp,
  "Operator_Code" varchar(500),
  "Operator_Name" varchar(500),
  "PayType_Desc" varchar(500),
  "Charges" numeric(18,2),
  "Donate_Points" int,
  "Gift_Desc" varchar(500),
  "Remark" varchar(500),
  "BCX_BizNo" varchar(500),
  "CX_BizNo" varchar(500),
  "Settle_Account_Flag" varchar(500),
  "Member_PointCardID" int,
  "PointCard_ConsumeQuantity" int,
  "PointCard_ID" varchar(500),
  "PointCard_Name" varchar(500)
);
CREATE TABLE IF NOT EXISTS "va_Charge_Group_Master" (
  "RID" serial PRIMARY KEY,
  "Group_Name" varchar(500),
  "Input_Code" varchar(500),
  "Costs" numeric(18,2),
  "Create_Date" timestamp,
  "Operator_Code" varchar(500),
  "Operator_Name" varchar(500),
  "Remark" varchar(500),
  "Sort_Index" int,
  "Status" varchar(500),
  "Shop_Code" varchar(500)
);
CREATE TABLE IF NOT EXISTS "va_Charge_Items" (
  "RID" serial PRIMARY KEY,
  "Item_Category" varchar(500),
  "Item_Type" varchar(500),
  "Item_Name" varchar(500),
  "Item_Code" varchar(500),
  "Unit" varchar(500),
  "Price" numeric(18,2),
  "Quantity" numeric(18,2),
  "Costs" numeric(18,2),
  "Charges" numeric(18,2),
  "Discounts" numeric(18,2),
  "Discount_Desc" varchar(500),
  "Waiter_Name" varchar(500),
  "Waiter_Code" varchar(500),
  "Settle_Account_Flag" varchar(500),
  "MasterID" int,
  "PayType_Code" varchar(500),
  "PayType_Name" varchar(500),
  "PayAmount" numeric(18,2),
  "Certificate_No" varchar(500)
);
CREATE TABLE IF NOT EXISTS "va_Charge_Master" (
  "BizNo" varchar(500),
  "MemberID" varchar(500),
  "Name" varchar(500),
  "CardNo" varchar(500),
  "MobileNo" varchar(500),
  "Charge_Biz_Type" varchar(500),
  "Operate_Date" timestamp,
  "Charges" numeric(18,2),
  "Donate_Points" int,
  "PayType_Desc" varchar(500),
  "Shop_Name" varchar(500),
  "PointCard_Name" varchar(500),
  "PointCard_ConsumeQuantity" int,
  "Member_PointCardID" int,
  "PointCard_ID" varchar(500),
  "Remark" varchar(500),
  "Customer_Type" varchar(500),
  "Costs" numeric(18,2),
  "Discounts" numeric(18,2),
  "PayAmount" numeric(18,2),
  "SK_Amount" numeric(18,2),
  "ZL_Amount" numeric(18,2),
  "Gift_Desc" varchar(500),
  "Settle_Account_Flag" varchar(500),
  "Operator_Code" varchar(500),
  "Operator_Name" varchar(500),
  "Shop_Code" varchar(500),
  "DebtCustomerName" varchar(500),
  "DebtMobileNo" varchar(500),
  "Cost_Points" int,
  "Bill_Status" varchar(500),
  "Bill_Type" varchar(500),
  "BCX_BizNo" varchar(500),
  "CX_BizNo" varchar(500),
  "DataFrom" varchar(500),
  "Charge_ID" serial PRIMARY KEY,
  "Sex" varchar(500),
  "Order_No" varchar(500)
);
CREATE TABLE IF NOT EXISTS "va_Charge_Payments" (
  "RID" serial PRIMARY KEY,
  "PayType_Name" varchar(500),
  "PayAmount" numeric(18,2),
  "PayType_Code" varchar(500),
  "Certificate_No" varchar(500),
  "MasterID" int,
  "Item_Type" varchar(500),
  "Item_Category" varchar(500),
  "Item_Code" varchar(500),
  "Item_Name" varchar(500),
  "Unit" varchar(500),
  "Price" numeric(18,2),
  "Quantity" numeric(18,2),
  "Costs" numeric(18,2),
  "Charges" numeric(18,2),
  "Discounts" numeric(18,2),
  "Discount_Desc" varchar(500),
  "Settle_Account_Flag" varchar(500)
);
CREATE TABLE IF NOT EXISTS "va_Announcements" (
  "RID" serial PRIMARY KEY,
  "Title" varchar(500),
  "Content" varchar(500),
  "Create_Operator_Code" varchar(500),
  "Create_Operator_Name" varchar(500),
  "Release_Operator_Code" varchar(500),
  "Release_Operator_Name" varchar(500),
  "Release_Shop_Code" varchar(500),
  "Release_Shop_Name" varchar(500),
  "Is_SetTop" varchar(500),
  "Status" varchar(500),
  "Last_Edit_Log" varchar(500),
  "Row_State" varchar(500),
  "Announcement_Type" varchar(500),
  "Create_Date" timestamp,
  "Release_Date" timestamp,
  "Hits" int,
  "Is_Highlight" varchar(500)
);
CREATE TABLE IF NOT EXISTS "va_Announcement_View_Log" (
  "RID" serial PRIMARY KEY,
  "Announcement_ID" int,
  "Operator_Code" varchar(500),
  "Operator_Name" varchar(500),
  "Operator_Shop_Code" varchar(500),
  "Operator_Shop_Name" varchar(500),
  "View_Date" timestamp
);
CREATE TABLE IF NOT EXISTS "va_Charge_DayAccount_Master" (
  "RID" serial PRIMARY KEY,
  "Donate_Amount" numeric(18,2),
  "Discount_Amount" numeric(18,2),
  "Czsk_Amount" numeric(18,2),
  "Cztk_Amount" numeric(18,2),
  "Czsk_Count" int,
  "Cztk_Count" int,
  "Xfsk_Amount" numeric(18,2),
  "Xftk_Amount" numeric(18,2),
  "Xfsk_Count" int,
  "Xftk_Count" int,
  "Jckxssk_Amount" numeric(18,2),
  "Jckxstk_Amount" numeric(18,2),
  "Jckxssk_Count" int,
  "Jckxstk_Count" int,
  "Tx_Amount" numeric(18,2),
  "Tx_Count" int,
  "Operator_Name" varchar(500),
  "SettleAccount_DateTime" timestamp,
  "Cost_Points" numeric(18,2),
  "Charge_Amount" numeric(18,2),
  "Refund_Amount" numeric(18,2),
  "Yj_Cash" numeric(18,2),
  "Yj_MasterCard" numeric(18,2),
  "Yj_DebitCard" numeric(18,2),
  "Yj_Zhifubao" numeric(18,2),
  "Yj_Weixin" numeric(18,2),
  "Yj_PointCard" numeric(18,2),
  "Yj_Voucher" numeric(18,2),
  "Yj_Point" numeric(18,2),
  "SettleAccount_Date" varchar(500),
  "Operator_Code" varchar(500),
  "Shop_Code" varchar(500),
  "Shop_Name" varchar(500),
  "Status" varchar(500),
  "MasterID" int,
  "PayType_Code" varchar(500),
  "PayType_Name" varchar(500),
  "Yj_Amount" numeric(18,2),
  "Biz_Type" varchar(500),
  "Yj_Huiyuanka" numeric(18,2),
  "Remark" varchar(500)
);
CREATE TABLE IF NOT EXISTS "va_Charge_DayAccount_Items" (
  "RID" serial PRIMARY KEY,
  "Yj_Amount" numeric(18,2),
  "PayType_Code" varchar(500),
  "Biz_Type" varchar(500),
  "PayType_Name" varchar(500),
  "MasterID" int,
  "SettleAccount_Date" varchar(500),
  "Shop_Code" varchar(500),
  "Shop_Name" varchar(500),
  "Operator_Code" varchar(500),
  "Operator_Name" varchar(500),
  "Charge_Amount" numeric(18,2),
  "Refund_Amount" numeric(18,2),
  "Discount_Amount" numeric(18,2),
  "Donate_Amount" numeric(18,2),
  "Czsk_Amount" numeric(18,2),
  "Cztk_Amount" numeric(18,2),
  "Xfsk_Amount" numeric(18,2),
  "Xftk_Amount" numeric(18,2),
  "Jckxssk_Amount" numeric(18,2),
  "Jckxstk_Amount" numeric(18,2),
  "Czsk_Count" int,
  "Cztk_Count" int,
  "Xfsk_Count" int,
  "Xftk_Count" int,
  "Jckxssk_Count" int,
  "Jckxstk_Count" int,
  "Yj_Cash" numeric(18,2),
  "Yj_MasterCard" numeric(18,2),
  "Yj_DebitCard" numeric(18,2),
  "Yj_Weixin" numeric(18,2),
  "Yj_Zhifubao" numeric(18,2),
  "Yj_Huiyuanka" numeric(18,2),
  "Yj_PointCard" numeric(18,2),
  "Remark" varchar(500),
  "SettleAccount_DateTime" timestamp,
  "Status" varchar(500)
);
CREATE TABLE IF NOT EXISTS "va_GiftShop_Orders" (
  "RID" serial PRIMARY KEY,
  "Order_No" varchar(500),
  "MemberID" varchar(500),
  "Member_Name" varchar(500),
  "Freight" numeric(18,2),
  "PayType_Code" varchar(500),
  "PayType_Name" varchar(500),
  "Order_TransactionType" varchar(500),
  "Delivery_Code" varchar(500),
  "Delivery_Name" varchar(500),
  "Customer_Name" varchar(500),
  "Customer_Mobile" varchar(500),
  "Customer_Phone" varchar(500),
  "Customer_Email" varchar(500),
  "Province_Code" varchar(500),
  "Province_Name" varchar(500),
  "City_Code" varchar(500),
  "City_Name" varchar(500),
  "District_Code" varchar(500),
  "District_Name" varchar(500),
  "Address" varchar(500),
  "Order_Status" varchar(500),
  "Express_Company_Code" varchar(500),
  "Express_Company_Name" varchar(500),
  "TrackingNo" varchar(500),
  "Create_Date" timestamp,
  "Order_Costs" numeric(18,2)
);
CREATE TABLE IF NOT EXISTS "va_ChargeItem_Discount" (
  "RID" serial PRIMARY KEY,
  "Shop_Code" varchar(500),
  "Item_Code" varchar(500),
  "Level_Code" varchar(500),
  "Member_Discount" numeric(18,2),
  "Member_Price" numeric(18,2),
  "Item_Name" varchar(500),
  "Price" numeric(18,2)
);
CREATE TABLE IF NOT EXISTS "va_ChargeItem_Donate_Master" (
  "RID" serial PRIMARY KEY,
  "Donate_Type" varchar(500),
  "Donate_BizNo" varchar(500),
  "MemberID" varchar(500),
  "CardNo" varchar(500),
  "MobileNo" varchar(500),
  "Name" varchar(500),
  "Customer_Type" varchar(500),
  "Bill_Status" varchar(500),
  "Bill_Type" varchar(500),
  "BCX_BizNo" varchar(500),
  "CX_BizNo" varchar(500),
  "Stock_Bill_No" varchar(500),
  "Remark" varchar(500),
  "Operate_Date" timestamp,
  "Operator_Code" varchar(500),
  "Operator_Name" varchar(500),
  "Shop_Code" varchar(500),
  "Shop_Name" varchar(500),
  "BizNo" varchar(500),
  "Donate_Points" int,
  "VoucherNo" varchar(500),
  "Face_Value" numeric(18,2)
);
CREATE TABLE IF NOT EXISTS "va_Member_PointCards" (
  "RID" serial PRIMARY KEY,
  "PointCardCharge_ID" int,
  "MemberID" varchar(500),
  "PointCard_ID" varchar(500),
  "PointCard_Type" varchar(500),
  "PointCard_Name" varchar(500),
  "PointCard_Price" numeric(18,2),
  "PointCard_SrvCount" int,
  "PointCard_Begin_Date" timestamp,
  "PointCard_End_Date" timestamp,
  "PointCard_Term" varchar(500),
  "PointCard_RemainingCount" int,
  "Member_Shop_Code" varchar(500),
  "Status" varchar(500),
  "Got_Date" timestamp
);
CREATE TABLE IF NOT EXISTS "va_PointCards" (
  "RID" serial PRIMARY KEY,
  "PointCard_Type" varchar(500),
  "PointCard_Name" varchar(500),
  "PointCard_Price" numeric(18,2),
  "PointCard_SrvCount" int,
  "PointCard_ID" varchar(500),
  "Item_Type" varchar(500),
  "Item_Code" varchar(500),
  "Item_Name" varchar(500),
  "Unit" varchar(500),
  "Price" numeric(18,2),
  "Discounted_Price" numeric(18,2),
  "Quantity" numeric(18,2),
  "PointCard_ValidTerm_Number" int,
  "PointCard_ValidTerm_Unit" varchar(500),
  "Remark" varchar(500),
  "Create_Date" timestamp,
  "Operator_Code" varchar(500),
  "Operator_Name" varchar(500),
  "Shop_Name" varchar(500),
  "Shop_Code" varchar(500),
  "Status" varchar(500),
  "PointCard_Enable_Rule" varchar(500)
);
CREATE TABLE IF NOT EXISTS "va_Member_PointCardCharges" (
  "RID" serial PRIMARY KEY,
  "Name" varchar(500),
  "MemberID" varchar(500),
  "CardNo" varchar(500),
  "MobileNo" varchar(500),
  "Pay_Amount" numeric(18,2),
  "PointCard_ID" varchar(500),
  "PointCard_Type" varchar(500),
  "PointCard_Name" varchar(500),
  "PointCard_Price" numeric(18,2),
  "PointCard_SrvCount" int,
  "PointCard_Begin_Date" timestamp,
  "PointCard_End_Date" timestamp,
  "PayType_Code" varchar(500),
  "PayType_Name" varchar(500),
  "Remark" varchar(500),
  "Settle_Account_Flag" varchar(500),
  "Charge_Date" timestamp,
  "Operator_Code" varchar(500),
  "Operator_Name" varchar(500),
  "Shop_Code" varchar(500),
  "Shop_Name" varchar(500),
  "Bill_Status" varchar(500),
  "Bill_Type" varchar(500),
  "BCX_BizNo" varchar(500),
  "CX_BizNo" varchar(500),
  "BizNo" varchar(500),
  "PointCard_Term" varchar(500),
  "Sex" varchar(500)
);
CREATE TABLE IF NOT EXISTS "va_PointCard_ChargeItems" (
  "RID" serial PRIMARY KEY,
  "PointCard_ID" varchar(500),
  "Item_Type" varchar(500),
  "Item_Code" varchar(500),
  "Item_Name" varchar(500),
  "Unit" varchar(500),
  "Price" numeric(18,2),
  "Discounted_Price" numeric(18,2),
  "Quantity" numeric(18,2),
  "PointCard_Type" varchar(500),
  "PointCard_Name" varchar(500),
  "PointCard_Price" numeric(18,2),
  "PointCard_SrvCount" int,
  "PointCard_ValidTerm_Number" int,
  "PointCard_ValidTerm_Unit" varchar(500),
  "Remark" varchar(500),
  "Create_Date" timestamp,
  "Operator_Code" varchar(500),
  "Operator_Name" varchar(500),
  "Shop_Name" varchar(500),
  "Shop_Code" varchar(500),
  "Status" varchar(500)
);
CREATE TABLE IF NOT EXISTS "va_Gift_Exchange_Master" (
  "RID" serial PRIMARY KEY,
  "Shop_Name" varchar(500),
  "CardNo" varchar(500),
  "MemberID" varchar(500),
  "Name" varchar(500),
  "MobileNo" varchar(500),
  "BizNo" varchar(500),
  "Bill_Type" varchar(500),
  "BCX_BizNo" varchar(500),
  "CX_BizNo" varchar(500),
  "Stock_Bill_No" varchar(500),
  "Operate_Date" timestamp,
  "Operator_Code" varchar(500),
  "Operator_Name" varchar(500),
  "Remark" varchar(500),
  "Settle_Account_Flag" varchar(500),
  "Shop_Code" varchar(500),
  "Cost_Points" int,
  "Bill_Status" varchar(500)
);
CREATE TABLE IF NOT EXISTS "va_Point_Donate" (
  "RID" serial PRIMARY KEY,
  "Shop_Name" varchar(500),
  "CardNo" varchar(500),
  "MemberID" varchar(500),
  "Name" varchar(500),
  "MobileNo" varchar(500),
  "Donate_Type" varchar(500),
  "Donate_BizNo" varchar(500),
  "BizNo" varchar(500),
  "Donate_Points" int,
  "Bill_Status" varchar(500),
  "Bill_Type" varchar(500),
  "BCX_BizNo" varchar(500),
  "CX_BizNo" varchar(500),
  "Operate_Date" timestamp,
  "Operator_Code" varchar(500),
  "Operator_Name" varchar(500),
  "Remark" varchar(500),
  "Shop_Code" varchar(500)
);
CREATE TABLE IF NOT EXISTS "va_Voucher_Donate" (
  "RID" serial PRIMARY KEY,
  "Shop_Code" varchar(500),
  "Shop_Name" varchar(500),
  "Donate_BizNo" varchar(500),
  "BizNo" varchar(500),
  "Voucher_Code" varchar(500),
  "Voucher_Name" varchar(500),
  "VoucherNo" varchar(500),
  "MemberID" varchar(500),
  "Name" varchar(500),
  "MobileNo" varchar(500),
  "Customer_Type" varchar(500),
  "CX_BizNo" varchar(500),
  "Operator_Code" varchar(500),
  "Operator_Name" varchar(500),
  "Remark" varchar(500),
  "Donate_Type" varchar(500),
  "Face_Value" numeric(18,2),
  "CardNo" varchar(500),
  "Bill_Status" varchar(500),
  "Bill_Type" varchar(500),
  "BCX_BizNo" varchar(500),
  "Operate_Date" timestamp
);
CREATE TABLE IF NOT EXISTS "va_Charge_VS_Stock" (
  "RID" serial PRIMARY KEY,
  "Charge_BizNo" varchar(50),
  "ChargeItem_Out_Bill_No" varchar(50)
);
CREATE TABLE IF NOT EXISTS "va_Charge_FavItems" (
  "RID" serial PRIMARY KEY,
  "Shop_Code" varchar(50),
  "Item_Code" varchar(50),
  "Sort_Index" int
);
CREATE TABLE IF NOT EXISTS "va_SMS_Notification_Templates" (
  "Template_Key" varchar(100) PRIMARY KEY,
  "Template_Value" varchar(1000),
  "Template_Desc" varchar(500)
);
CREATE TABLE IF NOT EXISTS "va_BizTransaction_SequenceNo" (
  "Shop_Code" varchar(50),
  "Biz_Type" varchar(50),
  "SequenceNo" int
);
CREATE TABLE IF NOT EXISTS "va_Gift_BillSequenceNo" (
  "Shop_Code" varchar(50),
  "Bill_Type" varchar(50),
  "SequenceNo" int
);
CREATE TABLE IF NOT EXISTS "va_ChargeItem_BillSequenceNo" (
  "Shop_Code" varchar(50),
  "Bill_Type" varchar(50),
  "SequenceNo" int
);
CREATE TABLE IF NOT EXISTS "va_Comment_Master" (
  "RID" serial PRIMARY KEY,
  "Comment_Service" varchar(10),
  "Comment_WaitTime" varchar(10),
  "Comment_Score" int
);
CREATE TABLE IF NOT EXISTS "va_Comment_Items" (
  "RID" serial PRIMARY KEY,
  "MasterID" int,
  "Item_Code" varchar(50),
  "Item_Name" varchar(200),
  "Comment_Quality" varchar(10),
  "Comment_Price" varchar(10),
  "Comment_Fenliang" varchar(10)
);
CREATE TABLE IF NOT EXISTS "va_ChargeItem_Category_Dict" (
  "Category_Code" varchar(500),
  "Category_Name" varchar(500),
  "Is_SysDefine" varchar(500),
  "Status" varchar(500)
);
CREATE TABLE IF NOT EXISTS "va_ChargeItem_Dict" (
  "RID" serial PRIMARY KEY,
  "Price" numeric(18,2),
  "Category_Code" varchar(500),
  "Item_Code" varchar(500),
  "Item_Type" varchar(500),
  "Item_Name" varchar(500),
  "Input_Code" varchar(500),
  "Unit" varchar(500),
  "Purchase_Price" numeric(18,2),
  "Create_Date" timestamp,
  "Operator_Code" varchar(500),
  "Operator_Name" varchar(500),
  "Commision_Type" varchar(500),
  "Commision_XS" numeric(18,2),
  "Is_Support_SaleStrategy" varchar(500),
  "Is_SysDefine" varchar(500),
  "Is_Auto_StockManage" varchar(500),
  "Min_Level_Number" numeric(18,2),
  "Max_Level_Number" numeric(18,2),
  "Remark" varchar(4000),
  "Member_Discount" numeric(18,2),
  "Member_Price" numeric(18,2),
  "Status" varchar(500),
  "Item_Desc" varchar(4000),
  "Stars" smallint,
  "Order_Count" int,
  "Comment_Count" int,
  "Haoping_Count" int,
  "Chaping_Count" int,
  "Share_Count" int,
  "Is_Support_Comment" varchar(500),
  "Shop_Code" varchar(500)
);
CREATE TABLE IF NOT EXISTS "va_ChargeItem_Donate_Items" (
  "RID" serial PRIMARY KEY,
  "MasterID" int,
  "Item_Type" varchar(500),
  "Item_Category" varchar(500),
  "Item_Code" varchar(500),
  "Item_Name" varchar(500),
  "Unit" varchar(500),
  "Price" numeric(18,2),
  "Quantity" numeric(18,2),
  "Amount" numeric(18,2)
);
CREATE TABLE IF NOT EXISTS "va_ChargeItem_In_Class_Dict" (
  "Class_Code" varchar(500),
  "Class_Name" varchar(500),
  "Is_SysDefine" varchar(500),
  "Is_Show" varchar(500),
  "Input_Code" varchar(500)
);
CREATE TABLE IF NOT EXISTS "va_ChargeItem_In_Items" (
  "RID" serial PRIMARY KEY,
  "MasterID" int,
  "Item_Type" varchar(500),
  "Item_Category" varchar(500),
  "Item_Code" varchar(500),
  "Item_Name" varchar(500),
  "Input_Code" varchar(500),
  "Unit" varchar(500),
  "Price" numeric(18,2),
  "Quantity" numeric(18,2),
  "Amount" numeric(18,2)
);
CREATE TABLE IF NOT EXISTS "va_ChargeItem_In_Master" (
  "RID" serial PRIMARY KEY,
  "Bill_No" varchar(500),
  "Out_Bill_No" varchar(500),
  "Invoice_No" varchar(500),
  "Storage_Code" varchar(500),
  "Storage_Name" varchar(500),
  "In_Class_Code" varchar(500),
  "In_Class_Name" varchar(500),
  "Supplier_Code" varchar(500),
  "Supplier_Name" varchar(500),
  "Supplier_Type" varchar(500),
  "Register_Code" varchar(500),
  "Register_Name" varchar(500),
  "Register_Date" timestamp,
  "Checker_Code" varchar(500),
  "Checker_Name" varchar(500),
  "Check_Date" timestamp,
  "Bill_Amount" numeric(18,2),
  "Print_Count" int,
  "Last_Print_Date" timestamp,
  "Status" varchar(500),
  "Remark" varchar(4000),
  "Shop_Code" varchar(500),
  "Shop_Name" varchar(500)
);
CREATE TABLE IF NOT EXISTS "va_ChargeItem_Out_Class_Dict" (
  "Class_Code" varchar(500),
  "Class_Name" varchar(500),
  "Is_SysDefine" varchar(500),
  "Is_Show" varchar(500),
  "Input_Code" varchar(500)
);
CREATE TABLE IF NOT EXISTS "va_ChargeItem_Out_Items" (
  "RID" serial PRIMARY KEY,
  "MasterID" int,
  "Item_Type" varchar(500),
  "Item_Category" varchar(500),
  "Item_Code" varchar(500),
  "Item_Name" varchar(500),
  "Input_Code" varchar(500),
  "Unit" varchar(500),
  "Price" numeric(18,2),
  "Quantity" numeric(18,2),
  "Amount" numeric(18,2)
);
CREATE TABLE IF NOT EXISTS "va_ChargeItem_Out_Master" (
  "RID" serial PRIMARY KEY,
  "Bill_No" varchar(500),
  "In_Bill_No" varchar(500),
  "Storage_Code" varchar(500),
  "Storage_Name" varchar(500),
  "Out_Class_Code" varchar(500),
  "Out_Class_Name" varchar(500),
  "Receiver_Code" varchar(500),
  "Receiver_Name" varchar(500),
  "Receiver_Type" varchar(500),
  "Register_Code" varchar(500),
  "Register_Name" varchar(500),
  "Register_Date" timestamp,
  "Checker_Code" varchar(500),
  "Checker_Name" varchar(500),
  "Check_Date" timestamp,
  "Bill_Amount" numeric(18,2),
  "Print_Count" int,
  "Last_Print_Date" timestamp,
  "Status" varchar(500),
  "Remark" varchar(4000),
  "Shop_Code" varchar(500),
  "Shop_Name" varchar(500)
);
CREATE TABLE IF NOT EXISTS "va_ChargeItem_Stock" (
  "RID" serial PRIMARY KEY,
  "Item_Code" varchar(500),
  "Shop_Code" varchar(500),
  "Stock_Count" numeric(18,2),
  "Item_Name" varchar(500)
);
CREATE TABLE IF NOT EXISTS "va_ChargeItem_StockInited_Shops" (
  "Shop_Code" varchar(500)
);
CREATE TABLE IF NOT EXISTS "va_ChargeItem_Stock_Book" (
  "RID" serial PRIMARY KEY,
  "Stock_ID" int,
  "Storage_Code" varchar(500),
  "Storage_Name" varchar(500),
  "Item_Code" varchar(500),
  "Item_Name" varchar(500),
  "Unit" varchar(500),
  "Price" numeric(18,2),
  "This_Quantity" numeric(18,2),
  "Pre_Quantity" numeric(18,2),
  "After_Quantity" numeric(18,2),
  "Amount" numeric(18,2),
  "Direction" varchar(500),
  "Class_Code" varchar(500),
  "Class_Name" varchar(500),
  "Biz_No" varchar(500),
  "Operate_Date" timestamp,
  "Operator_Code" varchar(500),
  "Operator_Name" varchar(500),
  "Shop_Code" varchar(500),
  "Shop_Name" varchar(500),
  "Remark" varchar(4000)
);
CREATE TABLE IF NOT EXISTS "va_ChargeItem_Supplier_Dict" (
  "Supplier_Code" varchar(500),
  "Supplier_Name" varchar(500),
  "Input_Code" varchar(500),
  "Status" varchar(500)
);
CREATE TABLE IF NOT EXISTS "va_Charge_Group_Items" (
  "RID" serial PRIMARY KEY,
  "MasterID" int,
  "Item_Type" varchar(500),
  "Item_Code" varchar(500),
  "Item_Name" varchar(500),
  "Unit" varchar(500),
  "Price" numeric(18,2),
  "Quantity" numeric(18,2)
);
CREATE TABLE IF NOT EXISTS "va_CustomerAddress_Dict" (
  "RID" serial PRIMARY KEY,
  "Shop_Code" varchar(500),
  "Shop_Name" varchar(500),
  "Address" varchar(500),
  "Input_Code" varchar(500)
);
CREATE TABLE IF NOT EXISTS "va_Customer_Debts" (
  "RID" serial PRIMARY KEY,
  "Shop_Code" varchar(500),
  "Shop_Name" varchar(500),
  "Customer_Name" varchar(500),
  "MobileNo" varchar(500),
  "Consume_BizNo" varchar(500),
  "Consume_Date" timestamp,
  "Consume_Operator_Code" varchar(500),
  "Consume_Operator_Name" varchar(500),
  "Consume_Amount" numeric(18,2),
  "Is_Repaied" varchar(500),
  "Repay_Operator_Code" varchar(500),
  "Repay_Operator_Name" varchar(500),
  "Repay_Date" timestamp,
  "Remark" varchar(4000)
);
CREATE TABLE IF NOT EXISTS "va_ExpressCompany_Dict" (
  "Company_Code" varchar(500),
  "Company_Name" varchar(500),
  "Input_Code" varchar(500),
  "Status" varchar(500)
);
CREATE TABLE IF NOT EXISTS "va_GiftShop_Gifts" (
  "RID" serial PRIMARY KEY,
  "Item_Code" varchar(500),
  "Cost_Points" int,
  "Stock_Count" numeric(18,2),
  "Is_Released" varchar(500),
  "Add_Date" timestamp,
  "Total_Order_Times" int,
  "Total_Order_Count" numeric(18,2)
);
CREATE TABLE IF NOT EXISTS "va_GiftShop_Order_Items" (
  "RID" serial PRIMARY KEY,
  "Order_ID" int,
  "Item_Type" varchar(500),
  "Item_Category" varchar(500),
  "Item_Code" varchar(500),
  "Item_Name" varchar(500),
  "Unit" varchar(500),
  "Price" numeric(18,2),
  "Quantity" numeric(18,2),
  "Amount" numeric(18,2),
  "Item_Pic" varchar(500)
);
CREATE TABLE IF NOT EXISTS "va_GiftShop_Order_OprLogs" (
  "RID" serial PRIMARY KEY,
  "Order_ID" int,
  "Operator_Type" varchar(500),
  "Operator_Code" varchar(500),
  "Operator_Name" varchar(500),
  "Opr_Desc" varchar(4000),
  "Opr_IP" varchar(500),
  "Opr_Date" timestamp
);
CREATE TABLE IF NOT EXISTS "va_GiftShop_Order_PayLogs" (
  "RID" serial PRIMARY KEY,
  "Order_ID" int,
  "MemberID" varchar(500),
  "Pay_Amount" numeric(18,2),
  "Remark" varchar(4000),
  "Pay_IP" varchar(500),
  "Pay_Date" timestamp,
  "PayType_Code" varchar(500),
  "PayType_Name" varchar(500),
  "Pay_Item" varchar(500)
);
CREATE TABLE IF NOT EXISTS "va_Gift_Category_Dict" (
  "Category_Code" varchar(500),
  "Category_Name" varchar(500),
  "Status" varchar(500)
);
CREATE TABLE IF NOT EXISTS "va_Gift_Dict" (
  "RID" serial PRIMARY KEY,
  "Item_Type" varchar(500),
  "Item_Code" varchar(500),
  "Item_Name" varchar(500),
  "Input_Code" varchar(500),
  "Unit" varchar(500),
  "Purchase_Price" numeric(18,2),
  "Create_Date" timestamp,
  "Operator_Code" varchar(500),
  "Operator_Name" varchar(500),
  "Category_Code" varchar(500),
  "Cost_Points" int,
  "Item_Pic" varchar(4000),
  "Is_Auto_StockManage" varchar(500),
  "Remark" varchar(4000),
  "Status" varchar(500),
  "Item_Desc" varchar(4000),
  "Shop_Code" varchar(500)
);
CREATE TABLE IF NOT EXISTS "va_Gift_Donate_Items" (
  "RID" serial PRIMARY KEY,
  "MasterID" int,
  "Item_Type" varchar(500),
  "Item_Code" varchar(500),
  "Item_Name" varchar(500),
  "Unit" varchar(500),
  "Price" numeric(18,2),
  "Quantity" numeric(18,2),
  "Amount" numeric(18,2)
);
CREATE TABLE IF NOT EXISTS "va_Gift_Donate_Master" (
  "RID" serial PRIMARY KEY,
  "Shop_Code" varchar(500),
  "Shop_Name" varchar(500),
  "Donate_Type" varchar(500),
  "Donate_BizNo" varchar(500),
  "BizNo" varchar(500),
  "CardNo" varchar(500),
  "MemberID" varchar(500),
  "Name" varchar(500),
  "MobileNo" varchar(500),
  "Customer_Type" varchar(500),
  "Bill_Status" varchar(500),
  "Bill_Type" varchar(500),
  "BCX_BizNo" varchar(500),
  "CX_BizNo" varchar(500),
  "Stock_Bill_No" varchar(500),
  "Operate_Date" timestamp,
  "Operator_Code" varchar(500),
  "Operator_Name" varchar(500),
  "Remark" varchar(4000)
);
CREATE TABLE IF NOT EXISTS "va_Gift_Exchange_Items" (
  "RID" serial PRIMARY KEY,
  "MasterID" int,
  "Item_Type" varchar(500),
  "Item_Code" varchar(500),
  "Item_Name" varchar(500),
  "Unit" varchar(500),
  "Price" numeric(18,2),
  "Quantity" numeric(18,2),
  "Amount" numeric(18,2)
);
CREATE TABLE IF NOT EXISTS "va_Gift_In_Class_Dict" (
  "Class_Code" varchar(500),
  "Class_Name" varchar(500),
  "Is_SysDefine" varchar(500),
  "Is_Show" varchar(500),
  "Input_Code" varchar(500)
);
CREATE TABLE IF NOT EXISTS "va_Gift_In_Items" (
  "RID" serial PRIMARY KEY,
  "MasterID" int,
  "Item_Code" varchar(500),
  "Item_Name" varchar(500),
  "Input_Code" varchar(500),
  "Unit" varchar(500),
  "Price" numeric(18,2),
  "Quantity" numeric(18,2),
  "Amount" numeric(18,2)
);
CREATE TABLE IF NOT EXISTS "va_Gift_In_Master" (
  "RID" serial PRIMARY KEY,
  "Bill_No" varchar(500),
  "Out_Bill_No" varchar(500),
  "Invoice_No" varchar(500),
  "Storage_Code" varchar(500),
  "Storage_Name" varchar(500),
  "In_Class_Code" varchar(500),
  "In_Class_Name" varchar(500),
  "Supplier_Code" varchar(500),
  "Supplier_Name" varchar(500),
  "Supplier_Type" varchar(500),
  "Register_Code" varchar(500),
  "Register_Name" varchar(500),
  "Register_Date" timestamp,
  "Checker_Code" varchar(500),
  "Checker_Name" varchar(500),
  "Check_Date" timestamp,
  "Bill_Amount" numeric(18,2),
  "Print_Count" int,
  "Last_Print_Date" timestamp,
  "Status" varchar(500),
  "Remark" varchar(4000),
  "Shop_Code" varchar(500),
  "Shop_Name" varchar(500)
);
CREATE TABLE IF NOT EXISTS "va_Gift_Out_Class_Dict" (
  "Class_Code" varchar(500),
  "Class_Name" varchar(500),
  "Is_SysDefine" varchar(500),
  "Is_Show" varchar(500),
  "Input_Code" varchar(500)
);
CREATE TABLE IF NOT EXISTS "va_Gift_Out_Items" (
  "RID" serial PRIMARY KEY,
  "MasterID" int,
  "Item_Code" varchar(500),
  "Item_Name" varchar(500),
  "Input_Code" varchar(500),
  "Unit" varchar(500),
  "Price" numeric(18,2),
  "Quantity" numeric(18,2),
  "Amount" numeric(18,2)
);
CREATE TABLE IF NOT EXISTS "va_Gift_Out_Master" (
  "RID" serial PRIMARY KEY,
  "Bill_No" varchar(500),
  "In_Bill_No" varchar(500),
  "Storage_Code" varchar(500),
  "Storage_Name" varchar(500),
  "Out_Class_Code" varchar(500),
  "Out_Class_Name" varchar(500),
  "Receiver_Code" varchar(500),
  "Receiver_Name" varchar(500),
  "Receiver_Type" varchar(500),
  "Register_Code" varchar(500),
  "Register_Name" varchar(500),
  "Register_Date" timestamp,
  "Checker_Code" varchar(500),
  "Checker_Name" varchar(500),
  "Check_Date" timestamp,
  "Bill_Amount" numeric(18,2),
  "Print_Count" int,
  "Last_Print_Date" timestamp,
  "Status" varchar(500),
  "Remark" varchar(4000),
  "Shop_Code" varchar(500),
  "Shop_Name" varchar(500)
);
CREATE TABLE IF NOT EXISTS "va_Gift_Stock" (
  "RID" serial PRIMARY KEY,
  "Shop_Code" varchar(500),
  "Item_Code" varchar(500),
  "Item_Name" varchar(500),
  "Stock_Count" numeric(18,2),
  "Quantity" numeric(18,2)
);
CREATE TABLE IF NOT EXISTS "va_Gift_StockInited_Shops" (
  "Shop_Code" varchar(500)
);
CREATE TABLE IF NOT EXISTS "va_Gift_Stock_Book" (
  "RID" serial PRIMARY KEY,
  "Stock_ID" int,
  "Storage_Code" varchar(500),
  "Storage_Name" varchar(500),
  "Item_Code" varchar(500),
  "Item_Name" varchar(500),
  "Unit" varchar(500),
  "Price" numeric(18,2),
  "This_Quantity" numeric(18,2),
  "Pre_Quantity" numeric(18,2),
  "After_Quantity" numeric(18,2),
  "Amount" numeric(18,2),
  "Direction" varchar(500),
  "Class_Code" varchar(500),
  "Class_Name" varchar(500),
  "Biz_No" varchar(500),
  "Operate_Date" timestamp,
  "Operator_Code" varchar(500),
  "Operator_Name" varchar(500),
  "Shop_Code" varchar(500),
  "Shop_Name" varchar(500),
  "Remark" varchar(4000)
);
CREATE TABLE IF NOT EXISTS "va_Gift_Supplier_Dict" (
  "Supplier_Code" varchar(500),
  "Supplier_Name" varchar(500),
  "Input_Code" varchar(500),
  "Status" varchar(500)
);
CREATE TABLE IF NOT EXISTS "va_Member_ChargeItems" (
  "RID" serial PRIMARY KEY,
  "MemberID" varchar(500),
  "Item_Type" varchar(500),
  "Item_Code" varchar(500),
  "Item_Name" varchar(500),
  "Unit" varchar(500),
  "Quantity" numeric(18,2),
  "Consumed_Quantity" numeric(18,2)
);
CREATE TABLE IF NOT EXISTS "va_Member_Level_Dict" (
  "Level_Code" varchar(500),
  "Level_Name" varchar(500),
  "Level_Value" smallint,
  "Is_Default" varchar(500),
  "Status" varchar(500)
);
CREATE TABLE IF NOT EXISTS "va_Member_Vouchers" (
  "MemberID" varchar(500),
  "VoucherNo" varchar(500),
  "Voucher_Code" varchar(500),
  "Face_Value" numeric(18,2),
  "Operator_Code" varchar(500),
  "Operator_Name" varchar(500),
  "Distribute_Date" timestamp,
  "Distribute_Shop_Code" varchar(500),
  "Distribute_Shop_Name" varchar(500),
  "Using_Flag" varchar(500),
  "Used_Date" timestamp,
  "Used_Shop_Code" varchar(500),
  "Used_Shop_Name" varchar(500),
  "Status" varchar(500)
);
CREATE TABLE IF NOT EXISTS "va_RegularCustomers" (
  "RID" serial PRIMARY KEY,
  "Shop_Code" varchar(500),
  "Shop_Name" varchar(500),
  "MobileNo" varchar(500),
  "Customer_Name" varchar(500),
  "Address" varchar(500)
);
CREATE TABLE IF NOT EXISTS "va_SMS_SendReason_Dict" (
  "Reason_Code" varchar(500),
  "Reason_Name" varchar(500),
  "Status" varchar(500)
);
CREATE TABLE IF NOT EXISTS "va_SMS_Send_Items" (
  "RID" serial PRIMARY KEY,
  "MasterID" int,
  "CardNo" varchar(500),
  "MemberID" varchar(500),
  "Name" varchar(500),
  "MobileNo" varchar(500),
  "Is_Suc" varchar(500)
);
CREATE TABLE IF NOT EXISTS "va_SMS_Send_Master" (
  "RID" serial PRIMARY KEY,
  "Shop_Code" varchar(500),
  "Shop_Name" varchar(500),
  "Send_Reason" varchar(500),
  "Send_Count" int,
  "Planning_Send_Date" timestamp,
  "SMS_Content" varchar(4000),
  "Operator_Code" varchar(500),
  "Operator_Name" varchar(500),
  "Operate_Date" timestamp
);
CREATE TABLE IF NOT EXISTS "va_SMS_Send_Temp" (
  "RID" serial PRIMARY KEY,
  "Session_ID" varchar(500),
  "MemberID" varchar(500),
  "Operator_Code" varchar(500),
  "Create_Date" timestamp
);
CREATE TABLE IF NOT EXISTS "va_SMS_TelBookContactCategory_Dict" (
  "Category_Code" varchar(500),
  "Category_Name" varchar(500),
  "Is_SysDefine" varchar(500),
  "Shop_Code" varchar(500),
  "Status" varchar(500)
);
CREATE TABLE IF NOT EXISTS "va_SMS_TelBookContacts" (
  "RID" serial PRIMARY KEY,
  "Contact_Name" varchar(500),
  "MobileNo" varchar(500),
  "Input_Code" varchar(500),
  "Remark" varchar(4000),
  "Category_Code" varchar(500),
  "Shop_Code" varchar(500)
);
CREATE TABLE IF NOT EXISTS "va_SMS_TemplateCategory_Dict" (
  "Category_Code" varchar(500),
  "Category_Name" varchar(500),
  "Is_SysDefine" varchar(500),
  "Shop_Code" varchar(500),
  "Status" varchar(500)
);
CREATE TABLE IF NOT EXISTS "va_SMS_Templates" (
  "RID" serial PRIMARY KEY,
  "Shop_Code" varchar(500),
  "Shop_Name" varchar(500),
  "Title" varchar(500),
  "Category_Code" varchar(500),
  "Content" varchar(4000),
  "Create_Date" timestamp,
  "Operator_Code" varchar(500),
  "Operator_Name" varchar(500),
  "Status" varchar(500)
);
CREATE TABLE IF NOT EXISTS "va_SS_Discount_Amount_Rules" (
  "RID" serial PRIMARY KEY,
  "Strategy_Code" varchar(500),
  "Charges" numeric(18,2),
  "Discount_Amount" numeric(18,2)
);
CREATE TABLE IF NOT EXISTS "va_SS_Discount_Rate_Rules" (
  "RID" serial PRIMARY KEY,
  "Strategy_Code" varchar(500),
  "Charges" numeric(18,2),
  "Discount_Rate" numeric(18,2)
);
CREATE TABLE IF NOT EXISTS "va_SS_Donate_Amount_Rules" (
  "RID" serial PRIMARY KEY,
  "Strategy_Code" varchar(500),
  "Charges" numeric(18,2),
  "Donate_Amount" numeric(18,2)
);
CREATE TABLE IF NOT EXISTS "va_SS_Donate_Gift_Rules" (
  "RID" serial PRIMARY KEY,
  "Strategy_Code" varchar(500),
  "Charges" numeric(18,2),
  "Item_Code" varchar(500),
  "Item_Name" varchar(500),
  "Unit" varchar(500),
  "Quantity" numeric(18,2),
  "Price" numeric(18,2)
);
CREATE TABLE IF NOT EXISTS "va_SS_Donate_Point_Rules" (
  "RID" serial PRIMARY KEY,
  "Strategy_Code" varchar(500),
  "Charges" numeric(18,2),
  "Donate_Points" int,
  "Rule_Type" varchar(500),
  "Rule_Expression" varchar(4000)
);
CREATE TABLE IF NOT EXISTS "va_SS_Donate_Voucher_Rules" (
  "RID" serial PRIMARY KEY,
  "Strategy_Code" varchar(500),
  "Charges" numeric(18,2),
  "Donate_Amount" numeric(18,2)
);
CREATE TABLE IF NOT EXISTS "va_Sale_Strategies" (
  "Strategy_Code" varchar(500),
  "Strategy_Name" varchar(500),
  "Strategy_Desc" varchar(4000),
  "Biz_Type" varchar(500),
  "Category_Code" varchar(500),
  "Limit_Age_Range" varchar(500),
  "Limit_Sex" varchar(500),
  "Limit_Customer_Type" varchar(500),
  "Limit_Member_Level" varchar(500),
  "Discount_Range_Type" varchar(500),
  "Begin_Date" timestamp,
  "End_Date" timestamp,
  "Status" varchar(500),
  "Is_Donate_Amount" varchar(500),
  "Is_Donate_Gift" varchar(500),
  "Is_Donate_Point" varchar(500),
  "Is_Donate_Voucher" varchar(500),
  "Is_Discount_Amount" varchar(500),
  "Is_Discount_Rate" varchar(500),
  "Create_Date" timestamp,
  "Create_Operator_Code" varchar(500),
  "Create_Operator_Name" varchar(500),
  "Shop_Code" varchar(500)
);
CREATE TABLE IF NOT EXISTS "va_Shop_Dict" (
  "Shop_Code" varchar(500),
  "Shop_Name" varchar(500),
  "Shop_Phone" varchar(500),
  "Shop_Address" varchar(500),
  "Status" varchar(500)
);
CREATE TABLE IF NOT EXISTS "va_Shop_Vouchers" (
  "Voucher_Code" varchar(500),
  "Got_Quantity" int,
  "Distributed_Quantity" int,
  "Used_Quantity" int,
  "Shop_Code" varchar(500)
);
CREATE TABLE IF NOT EXISTS "va_Unit_Dict" (
  "RID" serial PRIMARY KEY,
  "Unit_Name" varchar(500),
  "Input_Code" varchar(500)
);
CREATE TABLE IF NOT EXISTS "va_Voucher_Dict" (
  "Voucher_Code" varchar(500),
  "Voucher_Name" varchar(500),
  "Face_Value" numeric(18,2),
  "Limit_MaxUseTimes_PerDay" int,
  "Limit_MinConsumeAmount_PerBill" numeric(18,2),
  "Create_Date" timestamp,
  "Operator_Code" varchar(500),
  "Operator_Name" varchar(500),
  "Operator_Shop_Code" varchar(500),
  "Operator_Shop_Name" varchar(500),
  "Released_Quantity" int,
  "Distributed_Quantity" int,
  "Used_Quantity" int
);
CREATE TABLE IF NOT EXISTS "va_Voucher_Instances" (
  "VoucherNo" varchar(500),
  "Voucher_Code" varchar(500),
  "MasterID" int,
  "Voucher_TakeEffect_Date" timestamp,
  "Voucher_Expire_Date" timestamp,
  "BelongTo_Shop_Code" varchar(500),
  "BelongTo_Shop_Name" varchar(500),
  "Allocate_Date" timestamp,
  "Allocate_Operator_Code" varchar(500),
  "Allocate_Operator_Name" varchar(500),
  "Distribute_Date" timestamp,
  "Distribute_Operator_Code" varchar(500),
  "Distribute_Operator_Name" varchar(500),
  "Customer_Type" varchar(500),
  "MemberID" varchar(500),
  "Using_Flag" varchar(500),
  "Used_Date" timestamp,
  "Used_Shop_Code" varchar(500),
  "Used_Shop_Name" varchar(500)
);
CREATE TABLE IF NOT EXISTS "va_Voucher_ReleaseLogs" (
  "Voucher_Code" varchar(500),
  "Release_Quantity" int,
  "Voucher_TakeEffect_Date" timestamp,
  "Voucher_Expire_Date" timestamp,
  "Operator_Code" varchar(500),
  "Operator_Name" varchar(500),
  "Operator_Shop_Code" varchar(500),
  "Operator_Shop_Name" varchar(500),
  "Release_Date" timestamp
);
CREATE TABLE IF NOT EXISTS "va_Orders_CheckedOut" (
  "RID" serial PRIMARY KEY,
  "Order_No" varchar(500),
  "Order_Date" timestamp
);

-- va_Get_AllShops_SaleAnalysis_Compare: 各门店经营分析对比（DAL.Query.Stat.GetAllShopsSaleAnalysisCompany），
-- 日期范围 [BeginDate, EndDate)，只计正常单（Bill_Status='1' AND Bill_Type='1'）；OrderBy 为 ORDER BY 列表
CREATE OR REPLACE FUNCTION "va_Get_AllShops_SaleAnalysis_Compare"("BeginDate" timestamp, "EndDate" timestamp, "OrderBy" tsql)
RETURNS SETOF refcursor LANGUAGE plpgsql AS $$
DECLARE r refcursor := 'compare';
BEGIN
  OPEN r FOR EXECUTE 'SELECT * FROM (SELECT s."Shop_Code", s."Shop_Name",
      (SELECT coalesce(sum(m."Costs"), 0) FROM "va_Charge_Master" m WHERE m."Shop_Code" = s."Shop_Code" AND m."Bill_Status" = ''1'' AND m."Bill_Type" = ''1'' AND m."Operate_Date" >= $1 AND m."Operate_Date" < $2) AS "Consume_Costs",
      (SELECT coalesce(sum(m."Discounts"), 0) FROM "va_Charge_Master" m WHERE m."Shop_Code" = s."Shop_Code" AND m."Bill_Status" = ''1'' AND m."Bill_Type" = ''1'' AND m."Operate_Date" >= $1 AND m."Operate_Date" < $2) AS "Consume_Discounts",
      (SELECT coalesce(sum(m."Charges"), 0) FROM "va_Charge_Master" m WHERE m."Shop_Code" = s."Shop_Code" AND m."Bill_Status" = ''1'' AND m."Bill_Type" = ''1'' AND m."Operate_Date" >= $1 AND m."Operate_Date" < $2) AS "Consume_Charges",
      (SELECT coalesce(sum(w."Charge_Amount"), 0) FROM "va_Member_WalletCharges" w WHERE w."Shop_Code" = s."Shop_Code" AND w."Bill_Status" = ''1'' AND w."Bill_Type" = ''1'' AND w."Charge_Date" >= $1 AND w."Charge_Date" < $2) AS "Wallet_Charges",
      (SELECT coalesce(sum(w."Donate_Amount"), 0) FROM "va_Member_WalletCharges" w WHERE w."Shop_Code" = s."Shop_Code" AND w."Bill_Status" = ''1'' AND w."Bill_Type" = ''1'' AND w."Charge_Date" >= $1 AND w."Charge_Date" < $2) AS "Wallet_Donate",
      (SELECT coalesce(sum(d."Withdraw_Amount"), 0) FROM "va_Member_WalletWithdraw" d WHERE d."Shop_Code" = s."Shop_Code" AND d."Withdraw_Date" >= $1 AND d."Withdraw_Date" < $2) AS "Withdraw_Amount",
      (SELECT coalesce(sum(p."Pay_Amount"), 0) FROM "va_Member_PointCardCharges" p WHERE p."Shop_Code" = s."Shop_Code" AND p."Bill_Status" = ''1'' AND p."Bill_Type" = ''1'' AND p."Charge_Date" >= $1 AND p."Charge_Date" < $2) AS "PointCard_Charges",
      (SELECT coalesce(sum(round(c."PointCard_Price" * c."PointCard_RemainingCount" / nullif(c."PointCard_SrvCount", 0), 2)), 0) FROM "va_Member_PointCards" c WHERE c."Member_Shop_Code" = s."Shop_Code" AND c."Status" = ''1'') AS "PointCard_Balance",
      (SELECT count(*)::int FROM "va_Member_BasicInfo" b WHERE b."Shop_Code" = s."Shop_Code" AND b."Create_Date" >= $1 AND b."Create_Date" < $2) AS "Member_Count",
      (SELECT coalesce(sum(b."Account_Balance"), 0) FROM "va_Member_BasicInfo" b WHERE b."Shop_Code" = s."Shop_Code") AS "Member_Account_Balance"
    FROM "va_Shop_Dict" s) AS t ORDER BY ' || coalesce(nullif("OrderBy", ''), '"Shop_Code"')
    USING "BeginDate", "EndDate";
  RETURN NEXT r;
END $$;

-- 启动所需数据：BizConfig.Load 读取的全部参数（va_System_Params 由 013 建立；此处只补缺少的键）
INSERT INTO "va_System_Params" ("ConfigKey", "ConfigValue") VALUES
  ('SYSTEM_ISINSTALLED', '1'), ('MYCENTER_ENABLED', '0'), ('MYCENTER_MOBILE_BANNER', ''), ('MYCENTER_MOBILE_BANNER_LINK', ''),
  ('COMPANY_NAME', ''), ('COMPANY_PHONE', ''), ('COMPANY_ADDRESS', ''),
  ('POINT_XS_CONSUME_DONATE', '1'), ('POINT_XS_EQUAL_MONEY', '100'),
  ('CHARGEITEM_APPLY_STOCKMANAGE', '0'), ('GIFT_APPLY_STOCKMANAGE', '0'),
  ('PRINT_WALLET_CHARGE_BILL', '0'), ('PRINT_CONSUME_CHARGE_BILL', '0'),
  ('NOTIFY_MEMBER_WHEN_CHARGED', '0'), ('NOTIFY_MEMBER_WHEN_WITHDRAWED', '0'), ('NOTIFY_MEMBER_WHEN_CONSUMED', '0'),
  ('ITEM_COUNT_PERBILL', '20'), ('BILL_CUSTOM_INFO', '')
ON CONFLICT ("ConfigKey") DO NOTHING;

-- 总店（门店字典）与默认会员等级
INSERT INTO "va_Shop_Dict" ("Shop_Code", "Shop_Name", "Shop_Phone", "Shop_Address", "Status")
  SELECT '001', '总店', '', '', '1' WHERE NOT EXISTS (SELECT 1 FROM "va_Shop_Dict" WHERE "Shop_Code" = '001');
INSERT INTO "va_Member_Level_Dict" ("Level_Code", "Level_Name", "Level_Value", "Is_Default", "Status")
  SELECT '01', '普通会员', 1, '1', '1' WHERE NOT EXISTS (SELECT 1 FROM "va_Member_Level_Dict" WHERE "Level_Code" = '01');

-- 消费明细的查询（018 DataAccess.Consume.ChargeItem 的列表、计数、合计）：明细连同其单据主表的列；
-- 明细自己的金额与结账标志改名为 ItemCosts、ItemCharges、ItemDiscounts、Item_Settle_Account_Flag（ChargeMaster.GetChargeItems 读这些名字）
CREATE OR REPLACE VIEW "va_Charge_Items_View" AS
SELECT I."RID", I."MasterID", I."Item_Category", I."Item_Type", I."Item_Name", I."Item_Code", I."Unit", I."Price", I."Quantity",
       I."Costs" AS "ItemCosts", I."Charges" AS "ItemCharges", I."Discounts" AS "ItemDiscounts", I."Discount_Desc",
       I."Waiter_Name", I."Waiter_Code", I."Settle_Account_Flag" AS "Item_Settle_Account_Flag", I."Certificate_No",
       M."BizNo", M."MemberID", M."Name", M."CardNo", M."MobileNo", M."Charge_Biz_Type", M."Operate_Date", M."Charges",
       M."Donate_Points", M."PayType_Desc", M."Shop_Name", M."Remark", M."Customer_Type", M."Costs", M."Discounts", M."PayAmount",
       M."Settle_Account_Flag", M."Operator_Code", M."Operator_Name", M."Shop_Code", M."Bill_Status", M."Bill_Type",
       M."BCX_BizNo", M."CX_BizNo", M."Charge_ID"
FROM "va_Charge_Items" I INNER JOIN "va_Charge_Master" M ON I."MasterID" = M."Charge_ID";

-- 业务通知模板（basic/system_biztransaction_notify_template_edit 编辑，notification/biztransaction_notify 套用）：
-- 初值为 biztransaction_notify.aspx.cs 中各通知的内置文本
INSERT INTO "va_SMS_Notification_Templates" ("Template_Key", "Template_Value") VALUES
  ('MEMBER_CHANGECARD_NOTIFICATION_MSG', '尊敬的会员{MemberName}，您好，您于{DateTime}在我店办理了补卡业务，新卡号为：{NewCardNo}，特此通知！--{CompanyName}{ShopName}'),
  ('MEMBER_CHANGELEVEL_NOTIFICATION_MSG', '尊敬的会员{MemberName}，您好，您于{DateTime}由【{OldLevelName}】变更为【{NewLevelName}】，特此通知！--{CompanyName}{ShopName}'),
  ('MEMBER_FREEZE_NOTIFICATION_MSG', '尊敬的会员{MemberName}，您好，您的会员卡于{DateTime}被挂失，特此通知！--{CompanyName}{ShopName}'),
  ('MEMBER_UNFREEZE_NOTIFICATION_MSG', '尊敬的会员{MemberName}，您好，您的会员卡于{DateTime}被取消挂失，特此通知！--{CompanyName}{ShopName}'),
  ('WALLETCHARGE_NOTIFICATION_MSG', '尊敬的会员{MemberName}，您好，您于{DateTime}在我店充值{PayAmount}元，赠送{DonateAmount}元，合计充值{ChargeAmount}元，当前账户余额为：{AccountBalance}，感谢您对本店的支持！--{CompanyName}{ShopName}'),
  ('WALLETWITHDRAW_NOTIFICATION_MSG', '尊敬的会员{MemberName}，您好，您于{DateTime}在我店提现{WithdrawAmount}元，当前账户余额为：{AccountBalance}，特此通知！--{CompanyName}{ShopName}'),
  ('CONSUMECHARGE_NOTIFICATION_MSG', '尊敬的会员{MemberName}，您好，您于{DateTime}在我店消费{ConsumeAmount}元（付款方式：{PayTypeName}），赠送积分{DonatePoints}分，当前账户余额为：{AccountBalance}，当前积分为：{AccountPoints}，感谢您对本店的支持！--{CompanyName}{ShopName}'),
  ('CONSUME_POINTCARD_CHARGE_NOTIFICATION_MSG', '尊敬的会员{MemberName}，您好，您于{DateTime}在我店进行了划次消费（计次卡：{PointCardName}，划次数量：{PointCardConsumeQuantity}），赠送积分{DonatePoints}分，当前积分为：{AccountPoints}，感谢您对本店的支持！--{CompanyName}{ShopName}'),
  ('CONSUME_POINT_CHARGE_NOTIFICATION_MSG', '尊敬的会员{MemberName}，您好，您于{DateTime}在我店进行了划次消费，赠送积分{DonatePoints}分，当前账户余额为：{AccountBalance}，当前积分为：{AccountPoints}，感谢您对本店的支持！--{CompanyName}{ShopName}'),
  ('CONSUME_SIMPLE_CHARGE_NOTIFICATION_MSG', '尊敬的会员{MemberName}，您好，您于{DateTime}在我店消费{ConsumeAmount}元（付款方式：{PayTypeName}），赠送积分{DonatePoints}分，当前积分为：{AccountPoints}，感谢您对本店的支持！--{CompanyName}{ShopName}'),
  ('DONATE_CHARGEITEM_NOTIFICATION_MSG', '尊敬的会员{MemberName}，您好，我店于{DateTime}赠送给您：{DonateItemsDesc}，期待您的再次光临！--{CompanyName}{ShopName}'),
  ('DONATE_GIFT_NOTIFICATION_MSG', '尊敬的会员{MemberName}，您好，我店于{DateTime}赠送给您礼品：{DonateItemsDesc}，期待您的再次光临！--{CompanyName}{ShopName}'),
  ('DONATE_POINT_NOTIFICATION_MSG', '尊敬的会员{MemberName}，您好，我店于{DateTime}赠送给您{DonatePoints}个积分，当前积分为：{AccountPoints}，期待您的再次光临！--{CompanyName}{ShopName}'),
  ('DONATE_VOUCHER_NOTIFICATION_MSG', '尊敬的会员{MemberName}，您好，我店于{DateTime}赠送给您1张面值为{VoucherFaceValue}元的代金券，有效期为：{VoucherExpireDate}，期待您的再次光临！--{CompanyName}{ShopName}'),
  ('GIFTEXCHANGE_NOTIFICATION_MSG', '尊敬的会员{MemberName}，您好，您于{DateTime}在我店进行了礼品兑换，兑换清单：{ExchangeItemsDesc}，共花费{CostPoints}个积分，当前剩余积分为：{AccountPoints}分，期待您的再次光临！--{CompanyName}{ShopName}')
ON CONFLICT DO NOTHING;

-- 消费单的支付明细连同其单据的列（018 DataAccess.Consume.ChargeMaster.GetPaymentDataList；日结按门店、操作员、结账标志取）
CREATE OR REPLACE VIEW "va_Charge_Payments_View" AS
SELECT P."RID", P."MasterID", P."PayType_Code", P."PayType_Name", P."PayAmount", P."Certificate_No",
       M."BizNo", M."MemberID", M."CardNo", M."Charge_Biz_Type", M."Operate_Date", M."Customer_Type", M."Settle_Account_Flag",
       M."Operator_Code", M."Operator_Name", M."Shop_Code", M."Bill_Status", M."Bill_Type", M."Charge_ID"
FROM "va_Charge_Payments" P INNER JOIN "va_Charge_Master" M ON P."MasterID" = M."Charge_ID";

-- 入库、出库类型（Enums.ChargeItemInClass / ChargeItemOutClass / GiftInClass / GiftOutClass 所列的代码与名称）；
-- 自动入出库的类型（初始、撤单入库，销售、兑换、订购出库）不在入出库单的下拉中（Is_Show=0）
INSERT INTO "va_ChargeItem_In_Class_Dict" ("Class_Code", "Class_Name", "Is_SysDefine", "Is_Show", "Input_Code") VALUES
  ('01', '初始入库', '1', '0', 'CSRK'), ('02', '采购入库', '1', '1', 'CGRK'), ('03', '撤单入库', '1', '0', 'CDRK'),
  ('04', '赠送入库', '1', '1', 'ZSRK'), ('05', '盘盈入库', '1', '1', 'PYRK'), ('06', '校正入库', '1', '1', 'JZRK'),
  ('99', '其它入库', '1', '1', 'QTRK');
INSERT INTO "va_ChargeItem_Out_Class_Dict" ("Class_Code", "Class_Name", "Is_SysDefine", "Is_Show", "Input_Code") VALUES
  ('01', '销售出库', '1', '0', 'XSCK'), ('02', '返厂出库', '1', '1', 'FCCK'), ('03', '报损出库', '1', '1', 'BSCK'),
  ('04', '盘亏出库', '1', '1', 'PKCK'), ('05', '赠送出库', '1', '1', 'ZSCK'), ('99', '其它出库', '1', '1', 'QTCK');
INSERT INTO "va_Gift_In_Class_Dict" ("Class_Code", "Class_Name", "Is_SysDefine", "Is_Show", "Input_Code") VALUES
  ('01', '初始入库', '1', '0', 'CSRK'), ('02', '采购入库', '1', '1', 'CGRK'), ('03', '撤单入库', '1', '0', 'CDRK'),
  ('04', '赠送入库', '1', '1', 'ZSRK'), ('05', '盘盈入库', '1', '1', 'PYRK'), ('06', '校正入库', '1', '1', 'JZRK'),
  ('99', '其它入库', '1', '1', 'QTRK');
INSERT INTO "va_Gift_Out_Class_Dict" ("Class_Code", "Class_Name", "Is_SysDefine", "Is_Show", "Input_Code") VALUES
  ('01', '兑换出库', '1', '0', 'DHCK'), ('02', '返厂出库', '1', '1', 'FCCK'), ('03', '报损出库', '1', '1', 'BSCK'),
  ('04', '盘亏出库', '1', '1', 'PKCK'), ('05', '赠送出库', '1', '1', 'ZSCK'), ('09', '订购出库', '1', '0', 'DGCK'),
  ('99', '其它出库', '1', '1', 'QTCK');

-- 会员列表（018 DataAccess.Member.GetMemberDataList）：会员的列连同其级别名称
CREATE OR REPLACE VIEW "va_Member_List_View" AS
SELECT M.*, (SELECT MIN(L."Level_Name") FROM "va_Member_Level_Dict" L WHERE L."Level_Code" = M."Level_Code") AS "Level_Name"
FROM "va_Member_BasicInfo" M;

-- SMS send reasons: 017's sms/sms_send.aspx, sms_send_free.aspx fill their 发送目的 list from va_SMS_SendReason_Dict (no page
-- adds one); the codes of 018's SMSSendReason enum with its converter's names
INSERT INTO "va_SMS_SendReason_Dict" ("Reason_Code", "Reason_Name", "Status")
SELECT v.c, v.n, '1' FROM (VALUES ('1', '活动通知'), ('2', '产品推介'), ('3', '生日祝福'), ('4', '节日祝福'), ('5', '会员关怀'),
  ('7', '业务通知'), ('9', '其他目的')) AS v(c, n)
WHERE NOT EXISTS (SELECT 1 FROM "va_SMS_SendReason_Dict" r WHERE r."Reason_Code" = v.c);

-- express companies: the points-shop order page (giftshop/order_view) lists the enabled rows of va_ExpressCompany_Dict;
-- the same companies as va_ExpressCompanies (z043), once each
INSERT INTO "va_ExpressCompany_Dict" ("Company_Code", "Company_Name", "Input_Code", "Status")
  SELECT v.code, v.name, v.input, '1' FROM (VALUES ('1001', '顺丰速运', 'sfsy'), ('1002', '圆通速递', 'ytsd')) AS v(code, name, input)
  WHERE NOT EXISTS (SELECT 1 FROM "va_ExpressCompany_Dict" e WHERE e."Company_Code" = v.code);
