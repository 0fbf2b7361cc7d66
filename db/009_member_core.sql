-- 009 member core (PRINENOR.BizComponents.Member.Core): the tables its data-access classes use.
-- Quoted mixed-case names as the code writes them; the SQL Server stand-in matches names ignoring case.

CREATE TABLE IF NOT EXISTS "va_Member_BasicInfo" (
  "MemberID" varchar(500) PRIMARY KEY,
  "Member_Name" varchar(500),
  "Sex" varchar(500),
  "BirthDate" timestamp,
  "IDCardNo" varchar(500),
  "Photo" varchar(500),
  "MobileNo" varchar(500),
  "WeixinNo" varchar(500),
  "Email" varchar(500),
  "Province_Code" varchar(500),
  "Province_Name" varchar(500),
  "City_Code" varchar(500),
  "City_Name" varchar(500),
  "District_Code" varchar(500),
  "District_Name" varchar(500),
  "Contact_Address" varchar(500),
  "Postal_Code" varchar(500),
  "Level_Code" varchar(500),
  "CardNo" varchar(500),
  "CardType" varchar(500),
  "Password" varchar(500),
  "Account_Balance" numeric(18,2),
  "Account_Points" int,
  "Introducer_ID" varchar(500),
  "Introducer_Name" varchar(500),
  "Create_Date" timestamp,
  "Operate_Date" timestamp,
  "Operator_Code" varchar(500),
  "Operator_Name" varchar(500),
  "Salesman_Code" varchar(500),
  "Salesman_Name" varchar(500),
  "Shop_Code" varchar(500),
  "Shop_Name" varchar(500),
  "Create_Type" varchar(500),
  "Got_MemberCard_Flag" varchar(500),
  "Got_MemberCard_Date" timestamp DEFAULT '1900-01-01',
  "ReleaseCard_Operator_Code" varchar(500),
  "ReleaseCard_Operator_Name" varchar(500),
  "Last_Charge_Date" timestamp,
  "Last_Consume_Date" timestamp,
  "Last_Login_Date" timestamp DEFAULT '1900-01-01',
  "Membership_ExpirationDate" timestamp DEFAULT '9999-12-31',
  "Last_Cosume_ShopID" varchar(500),
  "Remark" varchar(500),
  "Status" varchar(500),
  "AccountBalance_Verification_Code" varchar(500),
  "AccountPoints_Verification_Code" varchar(500),
  "Total_Charge_Amount" numeric(18,2) NOT NULL DEFAULT 0,
  "Total_Consume_Amount" numeric(18,2) NOT NULL DEFAULT 0,
  "Total_Withdraw_Amount" numeric(18,2) NOT NULL DEFAULT 0,
  "Total_PointCardCharge_Amount" numeric(18,2) NOT NULL DEFAULT 0,
  "Total_PointCardConsume_Amount" numeric(18,2) NOT NULL DEFAULT 0,
  "Total_BeDonated_Amount" numeric(18,2) NOT NULL DEFAULT 0,
  "Total_DonatedConsume_Amount" numeric(18,2) NOT NULL DEFAULT 0,
  "Total_Order_Amount" numeric(18,2) NOT NULL DEFAULT 0,
  "Total_Charge_Count" int NOT NULL DEFAULT 0,
  "Total_Consume_Count" int NOT NULL DEFAULT 0,
  "Total_PointCardCharge_Count" int NOT NULL DEFAULT 0,
  "Total_Order_Count" int NOT NULL DEFAULT 0
);

CREATE TABLE IF NOT EXISTS "va_Member_Relationship" (
  "MemberID" varchar(500) PRIMARY KEY,
  "ParentID" varchar(500),
  "Life_Line" varchar(500),
  "Life_Level" int,
  "HasChildren" varchar(500)
);

CREATE TABLE IF NOT EXISTS "va_Member_Account_Book" (
  "RID" serial PRIMARY KEY,
  "MemberID" varchar(500),
  "This_Amount" numeric(18,2),
  "Pre_Amount" numeric(18,2),
  "After_Amount" numeric(18,2),
  "Operate_Date" timestamp,
  "Operator_Code" varchar(500),
  "Operator_Name" varchar(500),
  "Shop_Code" varchar(500),
  "Shop_Name" varchar(500),
  "Remark" varchar(500)
);

CREATE TABLE IF NOT EXISTS "va_Member_Point_Book" (
  "RID" serial PRIMARY KEY,
  "MemberID" varchar(500),
  "This_Quantity" int,
  "Pre_Quantity" int,
  "After_Quantity" int,
  "Operate_Date" timestamp,
  "Operator_Code" varchar(500),
  "Operator_Name" varchar(500),
  "Shop_Code" varchar(500),
  "Shop_Name" varchar(500),
  "Remark" varchar(500)
);

CREATE TABLE IF NOT EXISTS "va_Member_Consume_Transactions" (
  "RID" serial PRIMARY KEY,
  "Consume_Type" varchar(500),
  "Settle_Type" varchar(500),
  "Biz_Type" varchar(500),
  "BizNo" varchar(500),
  "Merchant_BizNo" varchar(500),
  "CardNo" varchar(500),
  "MemberID" varchar(500),
  "Member_Name" varchar(500),
  "Sex" varchar(500),
  "MobileNo" varchar(500),
  "Consume_Date" timestamp,
  "Consume_Amount" numeric(18,2),
  "Pay_Amount" numeric(18,2),
  "Discount_Amount" numeric(18,2),
  "Cost_Points" int,
  "Donate_Points" int,
  "PayType_Desc" varchar(500),
  "Member_PointCardID" int,
  "PointCard_ConsumeQuantity" int,
  "PointCard_ID" varchar(500),
  "PointCard_Name" varchar(500),
  "Operator_Code" varchar(500),
  "Operator_Name" varchar(500),
  "Shop_Code" varchar(500),
  "Shop_Name" varchar(500),
  "Order_No" varchar(500),
  "DataFrom_Type" varchar(500),
  "DataFrom_SystemCode" varchar(500),
  "DataFrom_SystemName" varchar(500),
  "Upload_Date" timestamp
);

CREATE TABLE IF NOT EXISTS "va_Member_Consume_Items" (
  "RID" serial PRIMARY KEY,
  "MasterID" int,
  "Item_Type" varchar(500),
  "Item_Code" varchar(500),
  "Item_Name" varchar(500),
  "Item_SpecCode" varchar(500),
  "Item_Spec" varchar(500),
  "Unit" varchar(500),
  "Price" numeric(18,2),
  "Quantity" numeric(18,2),
  "Costs" numeric(18,2),
  "Charges" numeric(18,2),
  "Discounts" numeric(18,2),
  "Discount_Desc" varchar(500),
  "Waiter_Code" varchar(500),
  "Waiter_Name" varchar(500)
);

CREATE TABLE IF NOT EXISTS "va_Member_Consume_Items_DeviceIDs" (
  "RID" serial PRIMARY KEY,
  "ItemID" int,
  "DeviceID" varchar(500)
);

CREATE TABLE IF NOT EXISTS "va_Member_Consume_Payments" (
  "RID" serial PRIMARY KEY,
  "MasterID" int,
  "PayType_Code" varchar(500),
  "PayType_Name" varchar(500),
  "PayAmount" numeric(18,2),
  "Certificate_No" varchar(500)
);

CREATE TABLE IF NOT EXISTS "va_Member_GotCard_Logs" (
  "RID" serial PRIMARY KEY,
  "MemberID" varchar(500),
  "Name" varchar(500),
  "Sex" varchar(500),
  "MobileNo" varchar(500),
  "CardNo" varchar(500),
  "Got_Date" timestamp,
  "Operator_Code" varchar(500),
  "Operator_Name" varchar(500),
  "Shop_Code" varchar(500),
  "Shop_Name" varchar(500)
);

CREATE TABLE IF NOT EXISTS "va_Member_KeyInfo_Histories" (
  "RID" serial PRIMARY KEY,
  "MemberID" varchar(500),
  "Member_Name" varchar(500),
  "Old_Value" varchar(500),
  "New_Value" varchar(500),
  "Operate_Date" timestamp,
  "Operator_Type" varchar(500),
  "Operator_Code" varchar(500),
  "Operator_Name" varchar(500),
  "Shop_Code" varchar(500),
  "Shop_Name" varchar(500),
  "Info_Type" varchar(500),
  "Remark" varchar(500)
);

CREATE TABLE IF NOT EXISTS "va_Member_LevelChange_Logs" (
  "RID" serial PRIMARY KEY,
  "MemberID" varchar(500),
  "Member_Name" varchar(500),
  "Old_Level_Name" varchar(500),
  "New_Level_Name" varchar(500),
  "Operator_Type" varchar(500),
  "Operator_Code" varchar(500),
  "Operator_Name" varchar(500),
  "Shop_Code" varchar(500),
  "Shop_Name" varchar(500),
  "Opr_Desc" varchar(500),
  "Opr_IP" varchar(500),
  "Change_Date" timestamp
);

CREATE TABLE IF NOT EXISTS "va_Member_Login_Logs" (
  "RID" serial PRIMARY KEY,
  "MemberID" varchar(500),
  "Member_Name" varchar(500),
  "Login_DateTime" timestamp,
  "Login_System" varchar(500),
  "Login_IP" varchar(500)
);

CREATE TABLE IF NOT EXISTS "va_Member_ShippingAddress" (
  "RID" serial PRIMARY KEY,
  "MemberID" varchar(500),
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
  "Address_Name" varchar(500),
  "Is_Default" varchar(500),
  "Create_Date" timestamp
);

CREATE TABLE IF NOT EXISTS "va_Cancelled_Cards" (
  "CardNo" varchar(500) PRIMARY KEY,
  "Operate_Date" timestamp,
  "Operator_Code" varchar(500),
  "Operator_Name" varchar(500),
  "Shop_Code" varchar(500),
  "Shop_Name" varchar(500)
);

-- member IDs are drawn from this identity (Member.GetNewMemberID)
CREATE TABLE IF NOT EXISTS "va_Member_ID_CREATOR" (
  "ID" serial PRIMARY KEY,
  "INSERT_DATE" timestamp
);
