-- 013 FX core, 014 FX log, and the 011/012 system basic tables that the login and the frame read.
-- Quoted names keep the case the code uses (table = DBConfig.Tb_Prefix "va_" + the name in the code's SQL).

-- 系统参数（BizConfig / BizConfig2）
CREATE TABLE IF NOT EXISTS "va_System_Params" ("ConfigKey" varchar(100) PRIMARY KEY, "ConfigValue" text);
CREATE TABLE IF NOT EXISTS "va_System_Params2" ("ConfigKey" varchar(100) PRIMARY KEY, "ConfigValue" text);

-- 数据库备份
CREATE TABLE IF NOT EXISTS "va_Database_Backups" (
  "RID" serial PRIMARY KEY, "Backup_Database_Name" varchar(200), "Backup_Name" varchar(200), "Backup_Path" varchar(500),
  "Backup_Length" varchar(50), "Backup_Date" timestamp, "Operator_Code" varchar(50), "Operator_Name" varchar(100));
CREATE TABLE IF NOT EXISTS "va_Database_Backup_OprLogs" (
  "RID" serial PRIMARY KEY, "Operator_Code" varchar(50), "Operator_Name" varchar(100), "Opr_Desc" text,
  "Opr_IP" varchar(50), "Opr_Date" timestamp);
CREATE TABLE IF NOT EXISTS "va_Database_Backup_DownloadLogs" (
  "RID" serial PRIMARY KEY, "Backup_ID" int, "Operator_Code" varchar(50), "Operator_Name" varchar(100),
  "Download_IP" varchar(50), "Download_Date" timestamp);

-- 用户偏好：常用菜单、顶部菜单、通用设置
CREATE TABLE IF NOT EXISTS "va_User_Custom_FavMenus" (
  "RID" serial PRIMARY KEY, "UserID" varchar(50), "MenuName" varchar(100), "MenuFullName" varchar(200),
  "DefaultPageURL" varchar(500), "GroupNum" varchar(20), "MenuIcon" varchar(200), "SortIndex" int DEFAULT 0,
  "Employee_Type" varchar(50) DEFAULT '99');
CREATE TABLE IF NOT EXISTS "va_User_Custom_TopestMenus" (
  "RID" serial PRIMARY KEY, "UserID" varchar(50), "MenuName" varchar(100), "MenuFullName" varchar(200),
  "DefaultPageURL" varchar(500), "GroupNum" varchar(20), "MenuIcon" varchar(200), "SortIndex" int DEFAULT 0,
  "Employee_Type" varchar(50) DEFAULT '99');
CREATE TABLE IF NOT EXISTS "va_User_Preferences" (
  "RID" serial PRIMARY KEY, "UserID" varchar(50), "Item_Key" varchar(100), "Item_Value" text);

-- 014 操作员登录日志、操作日志
CREATE TABLE IF NOT EXISTS "va_Operator_Login_Logs" (
  "RID" serial PRIMARY KEY, "Operator_ID" int, "Operator_Code" varchar(50), "Operator_Name" varchar(100),
  "Login_DateTime" timestamp, "Login_IP" varchar(50), "Login_System" varchar(50), "Login_Shop_Code" varchar(50),
  "Login_Shop_Name" varchar(100));
CREATE TABLE IF NOT EXISTS "va_Operator_Act_Logs" (
  "RID" serial PRIMARY KEY, "Login_ID" int, "SystemName" varchar(50), "Act_Summary" varchar(500), "Act_Detail" text,
  "Act_DateTime" timestamp, "Act_IP" varchar(50), "Act_Type" varchar(50), "Operator_Code" varchar(50),
  "Operator_Name" varchar(100));

-- sp_Operator_Login_Logs_Insert: 插入一条登录日志，返回其 RID（OperatorLoginLog.Add 读取 ExecuteScalar）
CREATE OR REPLACE FUNCTION "sp_Operator_Login_Logs_Insert"("Operator_ID" int, "Operator_Code" varchar, "Operator_Name" varchar,
  "Login_DateTime" timestamp, "Login_IP" varchar, "Login_System" varchar, "Login_Shop_Code" varchar, "Login_Shop_Name" varchar)
RETURNS int LANGUAGE sql AS $$
  INSERT INTO "va_Operator_Login_Logs" ("Operator_ID", "Operator_Code", "Operator_Name", "Login_DateTime", "Login_IP",
    "Login_System", "Login_Shop_Code", "Login_Shop_Name")
  VALUES ($1, $2, $3, $4, $5, $6, $7, $8) RETURNING "RID" $$;

-- 011/012 门店、员工
CREATE TABLE IF NOT EXISTS "va_Shops" (
  "Shop_Code" varchar(50) PRIMARY KEY, "Shop_Name" varchar(100), "Shop_Phone" varchar(50), "Province_Code" varchar(20),
  "Province_Name" varchar(50), "City_Code" varchar(20), "City_Name" varchar(50), "City_InputCode" varchar(20),
  "District_Code" varchar(20), "District_Name" varchar(50), "Shop_Address" varchar(200), "Shop_Photo" varchar(200),
  "BusinessHours" varchar(100), "Verification_Code" varchar(50), "Status" varchar(10));
CREATE TABLE IF NOT EXISTS "va_Employees" (
  "Employee_Code" varchar(50) PRIMARY KEY, "Employee_Name" varchar(100), "Sex" varchar(10), "BirthDate" timestamp,
  "IDCardNo" varchar(50), "MobileNo" varchar(50), "Contact_Address" varchar(200), "Dept_Code" varchar(50),
  "Type_Code" varchar(50), "Duty_Code" varchar(50), "Remark" text, "Shop_Code" varchar(50), "Status" varchar(10),
  "Create_Date" timestamp, "Operator_Code" varchar(50), "Operator_Name" varchar(100), "Is_SysDefine" varchar(10),
  "Is_Show" varchar(10), "Input_Code" varchar(50));

-- va_Pager201301: 分页查询。TableName 为表名或 "(子查询)"，SqlFilter 不含 WHERE，OrderBy 不含 ORDER BY（空时按主键倒序），
-- PageIndex 从 1 开始。返回一个结果集：该页的记录。
CREATE OR REPLACE FUNCTION "va_Pager201301"("TableName" tsql, "SqlFilter" tsql, "KeyFieldName" tsql, "OrderBy" tsql,
  "PageIndex" int, "PageSize" int) RETURNS SETOF refcursor LANGUAGE plpgsql AS $$
DECLARE
  page refcursor := 'pager_page';
  sql text := 'SELECT * FROM ' || "TableName" || ' AS "T_Pager"';
BEGIN
  IF coalesce(trim("SqlFilter"), '') <> '' THEN sql := sql || ' WHERE ' || "SqlFilter"; END IF;
  sql := sql || ' ORDER BY ' || CASE WHEN coalesce(trim("OrderBy"), '') <> '' THEN "OrderBy" ELSE "KeyFieldName" || ' DESC' END;
  sql := sql || ' LIMIT ' || greatest("PageSize", 1) || ' OFFSET ' || (greatest("PageIndex", 1) - 1) * greatest("PageSize", 1);
  OPEN page FOR EXECUTE sql;
  RETURN NEXT page;
END $$;

-- 011 系统基础资料：其数据访问类（与 024 的同名类）所用的表，列取自其 SQL、参数与读取的列
CREATE TABLE IF NOT EXISTS "va_Areas" (
  "RID" int GENERATED BY DEFAULT AS IDENTITY PRIMARY KEY,
  "Area_Code" varchar(50), "Parent_Code" varchar(50), "Area_Name" varchar(200), "Short_Name" varchar(200),
  "Longitude" varchar(200), "Latitude" varchar(200), "Area_Level" smallint, "Order_Index" int, "Status" varchar(20));
CREATE TABLE IF NOT EXISTS "va_BizEntity_Extend_Columns" (
  "RID" int GENERATED BY DEFAULT AS IDENTITY PRIMARY KEY,
  "Entity_Table_Name" varchar(200), "Entity_Name" varchar(200), "Col_Name" varchar(200), "Col_Title" varchar(200),
  "Col_Desc" text, "Col_DataType" varchar(50), "Col_MaxCharacters" int, "Col_Value_Options" text, "Col_DefaultValue" varchar(200),
  "Col_CanBeNull" varchar(20), "Col_ShowInList" varchar(20), "Col_Width" varchar(200), "Col_DataTextAlign" varchar(200),
  "Col_DataSourceSQL" text);
CREATE TABLE IF NOT EXISTS "va_ChargeItem_Specs" (
  "RID" int GENERATED BY DEFAULT AS IDENTITY PRIMARY KEY,
  "Spec_Code" varchar(50), "ItemID" int, "Spec_Value" varchar(200), "Spec_Price" numeric(18,2), "Order_Index" int);
CREATE TABLE IF NOT EXISTS "va_ChargeItemCategories" (
  "RID" int GENERATED BY DEFAULT AS IDENTITY PRIMARY KEY,
  "Category_Code" varchar(50), "Category_Name" varchar(200), "Parent_Code" varchar(50), "Category_Path" varchar(200),
  "Category_Level" int, "IsLastNode" varchar(20), "Order_Index" int, "Item_Type" varchar(50), "Is_SysDefine" varchar(20),
  "Status" varchar(20));
CREATE TABLE IF NOT EXISTS "va_ChargeItems" (
  "RID" int GENERATED BY DEFAULT AS IDENTITY PRIMARY KEY,
  "Item_Code" varchar(50), "Item_Name" varchar(200), "Item_Type" varchar(50), "Input_Code" varchar(50), "Unit" varchar(200),
  "Price" numeric(18,2), "Purchase_Price" numeric(18,2), "Item_Image" varchar(500), "Create_Date" timestamp,
  "Operator_Code" varchar(50), "Operator_Name" varchar(200), "Category_Code" varchar(50), "Commision_Type" varchar(50),
  "Commision_XS" numeric(18,2), "Is_Support_SaleActivity" varchar(20), "Is_SysDefine" varchar(20), "Is_Auto_StockManage" varchar(20),
  "Min_Level_Number" numeric(18,2), "Max_Level_Number" numeric(18,2), "Is_DeviceID_Enabled" varchar(20), "Is_Spec_Enabled" varchar(20),
  "Remark" text, "Member_Discount" numeric(18,2), "Member_Price" numeric(18,2), "Status" varchar(20), "Item_Desc" text,
  "Stars" smallint, "Order_Count" int, "Comment_Count" int, "Haoping_Count" int, "Chaping_Count" int, "Share_Count" int,
  "Is_Support_Comment" varchar(20), "Is_Support_Appointment" varchar(20), "Is_ReleasedToPortal" varchar(20),
  "Is_ReleasedToShop" varchar(20), "Shop_Code" varchar(50));
CREATE TABLE IF NOT EXISTS "va_Duties" (
  "RID" int GENERATED BY DEFAULT AS IDENTITY PRIMARY KEY,
  "Duty_Code" varchar(50), "Duty_Name" varchar(200), "Input_Code" varchar(50), "Status" varchar(20), "Shop_Code" varchar(50));
CREATE TABLE IF NOT EXISTS "va_ExpressCompanies" (
  "RID" int GENERATED BY DEFAULT AS IDENTITY PRIMARY KEY,
  "Company_Code" varchar(50), "Company_Name" varchar(200), "Input_Code" varchar(50), "Status" varchar(20));
CREATE TABLE IF NOT EXISTS "va_GiftCategories" (
  "RID" int GENERATED BY DEFAULT AS IDENTITY PRIMARY KEY,
  "Category_Code" varchar(50), "Category_Name" varchar(200), "Status" varchar(20));
CREATE TABLE IF NOT EXISTS "va_Gifts" (
  "RID" int GENERATED BY DEFAULT AS IDENTITY PRIMARY KEY,
  "Item_Code" varchar(50), "Item_Name" varchar(200), "Item_Type" varchar(50), "Input_Code" varchar(50), "Unit" varchar(200),
  "Purchase_Price" numeric(18,2), "Create_Date" timestamp, "Operator_Code" varchar(50), "Operator_Name" varchar(200),
  "Category_Code" varchar(50), "Cost_Points" int, "Item_Image" varchar(500), "Is_Auto_StockManage" varchar(20),
  "Remark" text, "Status" varchar(20), "Item_Desc" text, "Shop_Code" varchar(50));
CREATE TABLE IF NOT EXISTS "va_Member_Level_UpgradeRules" (
  "RID" int GENERATED BY DEFAULT AS IDENTITY PRIMARY KEY,
  "Level_Code" varchar(50), "Rule_Min_Charge_Amount" numeric(18,2), "Rule_Min_Consume_Amount" numeric(18,2),
  "Rule_Min_PointCardCharge_Amount" numeric(18,2), "Rules_LogicalRelationship" varchar(200));
CREATE TABLE IF NOT EXISTS "va_MerchantCategories" (
  "RID" int GENERATED BY DEFAULT AS IDENTITY PRIMARY KEY,
  "Category_Code" varchar(50), "Category_Name" varchar(200), "Parent_Code" varchar(50), "Category_Path" varchar(200),
  "Category_Level" int, "IsLastNode" varchar(20), "Order_Index" int, "Is_SysDefine" varchar(20), "Status" varchar(20));
CREATE TABLE IF NOT EXISTS "va_Merchants" (
  "RID" int GENERATED BY DEFAULT AS IDENTITY PRIMARY KEY,
  "Merchant_Code" varchar(50), "Merchant_Name" varchar(200), "Merchant_Address" varchar(200), "Merchant_Manager" varchar(200),
  "Merchant_Phone" varchar(200), "Input_Code" varchar(50), "Shop_Photo" varchar(500), "BusinessHours" varchar(200),
  "Category_Code" varchar(50), "Merchant_Status" varchar(20), "API_Key" varchar(200), "API_Privs" text, "API_Status" varchar(20),
  "Remark" text);
CREATE TABLE IF NOT EXISTS "va_Payments" (
  "RID" int GENERATED BY DEFAULT AS IDENTITY PRIMARY KEY,
  "PayType_Code" varchar(50), "PayType_Name" varchar(200), "Payment_Interface_ID" varchar(50), "Is_SysDefine" varchar(20),
  "Is_Show" varchar(20), "Status" varchar(20));
CREATE TABLE IF NOT EXISTS "va_PayOccasions" (
  "RID" int GENERATED BY DEFAULT AS IDENTITY PRIMARY KEY,
  "PayOccasion_Code" varchar(50), "PayType_Code" varchar(50));
CREATE TABLE IF NOT EXISTS "va_ProductType_Specs" (
  "RID" int GENERATED BY DEFAULT AS IDENTITY PRIMARY KEY,
  "Spec_ID" int, "ProductType_ID" int, "Spec_Name" varchar(200), "Spec_Values" text, "Order_Index" int);
CREATE TABLE IF NOT EXISTS "va_ProductTypes" (
  "RID" int GENERATED BY DEFAULT AS IDENTITY PRIMARY KEY,
  "Type_ID" int, "Type_Name" varchar(200), "Input_Code" varchar(50), "Order_Index" int, "Status" varchar(20));
CREATE TABLE IF NOT EXISTS "va_ShippingFeeRegions" (
  "RID" int GENERATED BY DEFAULT AS IDENTITY PRIMARY KEY,
  "Template_ID" int, "Region_ID" int, "AddWight" int, "AddPrice" numeric(18,2));
CREATE TABLE IF NOT EXISTS "va_ShippingFeeTemplates" (
  "RID" int GENERATED BY DEFAULT AS IDENTITY PRIMARY KEY,
  "Template_ID" int, "Template_Name" varchar(200), "Weight" int, "Price" numeric(18,2), "AddWeight" int, "AddPrice" numeric(18,2),
  "Order_Index" int);
CREATE TABLE IF NOT EXISTS "va_ShippingWays" (
  "RID" int GENERATED BY DEFAULT AS IDENTITY PRIMARY KEY,
  "Way_ID" int, "Way_Name" varchar(200), "Order_Index" int, "Template_ID" int, "ExpressCompany_Code" varchar(50),
  "Way_Remark" text, "Status" varchar(20));
CREATE TABLE IF NOT EXISTS "va_SMS_Interfaces" (
  "RID" int GENERATED BY DEFAULT AS IDENTITY PRIMARY KEY,
  "Interface_ID" varchar(50), "Interface_Name" varchar(200), "Interface_ConfigPage_URL" varchar(500), "Interface_NotifyPage_URL" varchar(500),
  "Interface_SendPage_URL" varchar(500), "Interface_VerificationCodeSendPage_URL" varchar(500), "Interface_Status" varchar(20),
  "Interface_Desc" text, "Interface_SendType" varchar(50), "Signature" varchar(200), "Signature_Position" varchar(200));
CREATE TABLE IF NOT EXISTS "va_Suppliers" (
  "RID" int GENERATED BY DEFAULT AS IDENTITY PRIMARY KEY,
  "Supplier_Code" varchar(50), "Supplier_Name" varchar(200), "Input_Code" varchar(50), "Status" varchar(20),
  "Shop_Code" varchar(50));
CREATE TABLE IF NOT EXISTS "va_ThePayments" (
  "RID" int GENERATED BY DEFAULT AS IDENTITY PRIMARY KEY,
  "PayType_Code" varchar(50), "PayOccasion_Code" varchar(50));
CREATE TABLE IF NOT EXISTS "va_Units" (
  "RID" int GENERATED BY DEFAULT AS IDENTITY PRIMARY KEY,
  "Unit_Name" varchar(200), "Input_Code" varchar(50));

-- 启动所需数据：已安装标志、公司名称等系统参数（授权类型 2 + 空授权码 = 未授权，不伪造授权；技术服务期限未设置）
INSERT INTO "va_System_Params" ("ConfigKey", "ConfigValue") VALUES
  ('SYSTEM_ISINSTALLED', '1'),
  ('MYCENTER_ENABLED', '0'),
  ('MYCENTER_BANNER', ''),
  ('MYCENTER_BANNER_LINK', ''),
  ('MYCENTER_MOBILE_BANNER', ''),
  ('MYCENTER_MOBILE_BANNER_LINK', ''),
  ('COMPANY_NAME', '示例会员通演示公司'),
  ('COMPANY_SHORT_NAME', '示例公司'),
  ('COMPANY_PHONE', ''),
  ('COMPANY_ADDR_PROVINCE', ''),
  ('COMPANY_ADDR_CITY', ''),
  ('COMPANY_ADDR_DISTRICT', ''),
  ('COMPANY_ADDR_STREET', ''),
  ('COMPANY_EMAIL', ''),
  ('POINT_XS_CONSUME_DONATE', '1'),
  ('POINT_XS_EQUAL_MONEY', '100'),
  ('CHARGEITEM_APPLY_STOCKMANAGE', '0'),
  ('GIFT_APPLY_STOCKMANAGE', '0'),
  ('PRINT_WALLET_CHARGE_BILL', '0'),
  ('PRINT_CONSUME_CHARGE_BILL', '0'),
  ('NOTIFY_MEMBER_WHEN_CHARGED', '0'),
  ('NOTIFY_MEMBER_WHEN_WITHDRAWED', '0'),
  ('NOTIFY_MEMBER_WHEN_CONSUMED', '0'),
  ('CONSUMECHARGE_CX_TIMELIMIT', '24'),
  ('WALLETCHARGE_CX_TIMELIMIT', '24'),
  ('VISIT_LIMIT_BY_IP', '0'),
  ('VISIT_IPLIMIT_MODE', '1'),
  ('VISIT_IPLIMIT_LIST', ''),
  ('ITEM_COUNT_PERBILL', '20'),
  ('BILL_CUSTOM_INFO', ''),
  ('SMS_INTERFACE_ID', ''),
  ('MEMBER_REG_ENABLED', '0'),
  ('MEMBER_CAN_EDITPERSONALINFO', '0'),
  ('MEMBER_WITHDRAW_ENABLED', '0'),
  ('ITEMCODE_CREATETYPE', '1'),
  ('ITEMCODE_DATAFORMAT', ''),
  ('GIFTCODE_CREATETYPE', '1'),
  ('GIFTCODE_DATAFORMAT', ''),
  ('PORTAL_ENABLED', '0'),
  ('SHOP_ENABLED', '0'),
  ('MEMBERCARD_ENABLED', '0'),
  ('SYSTEM_AUTH_TYPE', '2'),
  ('SYSTEM_AUTH_CODE', ''),
  ('SYSTEM_STARTPAGE_TYPE', '1'),
  ('SYSTEM_STARTPAGE_URL', ''),
  ('DEFAULT_PAYTYPE_FOR_MEMBER', ''),
  ('DEFAULT_PAYTYPE_FOR_FREECUSTOMER', ''),
  ('MUST_CREATE_PASSWORD', '0'),
  ('VERIFYPASSWORD_WHEN_WALLETCHARGE', '0'),
  ('VERIFYPASSWORD_WHEN_WITHDRAW', '0'),
  ('VERIFYPASSWORD_WHEN_CONSUME', '0'),
  ('SYSTEM_LOGO_FILE', ''),
  ('MAX_TOPESTWINDOW_COUNT', '10'),
  ('MEMBER_COMMISSION_MAXLEVEL', '1'),
  ('MEMBER_COMMISSION_ENABLED', '0'),
  ('DEVICEID_ENABLED', '0'),
  ('DEVICEID_CHECK', '0'),
  ('TECHNICALSERVICE_DATE_RANGE', ''),
  ('TECHNICALSERVICE_EXPIRING_NOTEMSG', ''),
  ('TECHNICALSERVICE_EXPIRED_NOTEMSG', ''),
  ('TECHNICALSERVICE_EXPIRED_SYSTEMLIMIT', ''),
  ('TECHNICALSERVICE_CONFIG_PWD', ''),
  ('SYSTEM_RUN_MODE', '1'),
  ('SYSTEM_MAINTENANCE_PWD', ''),
  ('DATABASE_BACKUP_FOLDER', '/App_Data/backup'),
  ('SYSTEM_APPLY_MODE', '1'),
  ('CHARGEITEM_INPUT_MODE', '1'),
  ('MEMBER_AGREEMENT_NAME', ''),
  ('QRCODESCAN_ENABLED', '0')
ON CONFLICT ("ConfigKey") DO NOTHING;

INSERT INTO "va_System_Params2" ("ConfigKey", "ConfigValue") VALUES
  ('GIFTSHOP_NOTICE', ''),
  ('MEMBER_AGREEMENT_CONTENT', ''),
  ('MEMBER_WITHDRAW_GUIDE', '')
ON CONFLICT ("ConfigKey") DO NOTHING;

-- 总店与一个可登录的员工（操作员账号见 db/015_fx_web.sql）
INSERT INTO "va_Shops" ("Shop_Code", "Shop_Name", "Shop_Phone", "Shop_Address", "Status")
  VALUES ('001', '总店', '', '', '1') ON CONFLICT DO NOTHING;
INSERT INTO "va_Employees" ("Employee_Code", "Employee_Name", "Sex", "BirthDate", "Type_Code", "Shop_Code", "Status",
  "Create_Date", "Operator_Code", "Operator_Name", "Is_SysDefine", "Is_Show", "Input_Code")
  VALUES ('0000', '系统管理员', '男', '1980-01-01', '99', '001', '1', now(), '0000', '系统管理员', '1', '1', 'XTGLY')
  ON CONFLICT DO NOTHING;
