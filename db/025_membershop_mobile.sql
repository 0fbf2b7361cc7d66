-- 025 Membershop mobile (/modules/membershop/mobile/): what its pages read that the Membershop core's tables lack,
-- and the rows its jobs need (pay types at their occasions, in/out classes, a supplier, gifts, goods, point cards,
-- appointments). Rows are added only where missing (023 may bring some of the same).

-- PayOccasion's given list "SELECT thePayments.RID, thePayments.PayOccasion_Code, payments.* ... ORDER BY RID"
-- reads the pay occasion row's RID: the pay types table has no RID of its own (nothing reads one); as 023 does
ALTER TABLE "va_Payments" DROP COLUMN IF EXISTS "RID";

-- the Membershop core's in/out classes: whose they are (InOutClassOwner: 1 门店, 2 总部, 9 全部), as the in/out pages filter them
ALTER TABLE "va_Gift_In_Class" ADD COLUMN IF NOT EXISTS "Owner" varchar(20);
ALTER TABLE "va_Gift_Out_Class" ADD COLUMN IF NOT EXISTS "Owner" varchar(20);
ALTER TABLE "va_ChargeItem_In_Class" ADD COLUMN IF NOT EXISTS "Owner" varchar(20);
ALTER TABLE "va_ChargeItem_Out_Class" ADD COLUMN IF NOT EXISTS "Owner" varchar(20);
-- and with whom a bill of the class is made (TradingObjectType: 1 供应商, 2 门店, 4 本店, 9 其它), the value the pages offer with it
ALTER TABLE "va_Gift_In_Class" ADD COLUMN IF NOT EXISTS "TradingObject_Type" varchar(20);
ALTER TABLE "va_Gift_Out_Class" ADD COLUMN IF NOT EXISTS "TradingObject_Type" varchar(20);
ALTER TABLE "va_ChargeItem_In_Class" ADD COLUMN IF NOT EXISTS "TradingObject_Type" varchar(20);
ALTER TABLE "va_ChargeItem_Out_Class" ADD COLUMN IF NOT EXISTS "TradingObject_Type" varchar(20);

INSERT INTO "va_Gift_In_Class" ("Class_Code", "Class_Name", "Is_SysDefine", "Is_Show", "Input_Code", "Owner", "TradingObject_Type")
SELECT v.* FROM (VALUES ('02', '采购入库', '1', '1', 'CGRK', '1', '1'), ('99', '其它入库', '1', '1', 'QTRK', '9', '9')) v
WHERE NOT EXISTS (SELECT 1 FROM "va_Gift_In_Class" c WHERE c."Class_Code" = v.column1);
INSERT INTO "va_Gift_Out_Class" ("Class_Code", "Class_Name", "Is_SysDefine", "Is_Show", "Input_Code", "Owner", "TradingObject_Type")
SELECT v.* FROM (VALUES ('03', '报损出库', '1', '1', 'BSCK', '1', '4'), ('99', '其它出库', '1', '1', 'QTCK', '9', '9')) v
WHERE NOT EXISTS (SELECT 1 FROM "va_Gift_Out_Class" c WHERE c."Class_Code" = v.column1);
INSERT INTO "va_ChargeItem_In_Class" ("Class_Code", "Class_Name", "Is_SysDefine", "Is_Show", "Input_Code", "Owner", "TradingObject_Type")
SELECT v.* FROM (VALUES ('02', '采购入库', '1', '1', 'CGRK', '1', '1'), ('99', '其它入库', '1', '1', 'QTRK', '9', '9')) v
WHERE NOT EXISTS (SELECT 1 FROM "va_ChargeItem_In_Class" c WHERE c."Class_Code" = v.column1);
INSERT INTO "va_ChargeItem_Out_Class" ("Class_Code", "Class_Name", "Is_SysDefine", "Is_Show", "Input_Code", "Owner", "TradingObject_Type")
SELECT v.* FROM (VALUES ('03', '报损出库', '1', '1', 'BSCK', '1', '4'), ('99', '其它出库', '1', '1', 'QTCK', '9', '9')) v
WHERE NOT EXISTS (SELECT 1 FROM "va_ChargeItem_Out_Class" c WHERE c."Class_Code" = v.column1);

-- 024 brings the same classes first (from 018's dictionaries) without owner or trading object: give them the ones above
UPDATE "va_Gift_In_Class" c SET "Owner" = v.column2, "TradingObject_Type" = v.column3 FROM (VALUES ('02', '1', '1'), ('99', '9', '9')) v
WHERE c."Class_Code" = v.column1 AND c."Owner" IS NULL;
UPDATE "va_ChargeItem_In_Class" c SET "Owner" = v.column2, "TradingObject_Type" = v.column3 FROM (VALUES ('02', '1', '1'), ('99', '9', '9')) v
WHERE c."Class_Code" = v.column1 AND c."Owner" IS NULL;
UPDATE "va_Gift_Out_Class" c SET "Owner" = v.column2, "TradingObject_Type" = v.column3 FROM (VALUES ('03', '1', '4'), ('99', '9', '9')) v
WHERE c."Class_Code" = v.column1 AND c."Owner" IS NULL;
UPDATE "va_ChargeItem_Out_Class" c SET "Owner" = v.column2, "TradingObject_Type" = v.column3 FROM (VALUES ('03', '1', '4'), ('99', '9', '9')) v
WHERE c."Class_Code" = v.column1 AND c."Owner" IS NULL;

-- pay types (PayType: 2 钱包, 3 现金) and where they are offered: 0102 充值, 0202 消费, 0302 计次/期限卡 (cash only: the card sale,
-- 024's PointCardCharge.AddBatchlly, takes nothing from the wallet)
INSERT INTO "va_Payments" ("PayType_Code", "PayType_Name", "Payment_Interface_ID", "Is_SysDefine", "Is_Show", "Status")
SELECT v.* FROM (VALUES ('2', '钱包', '', '1', '1', '1'), ('3', '现金', '', '1', '1', '1')) v
WHERE NOT EXISTS (SELECT 1 FROM "va_Payments" p WHERE p."PayType_Code" = v.column1);
INSERT INTO "va_ThePayments" ("PayOccasion_Code", "PayType_Code")
SELECT v.* FROM (VALUES ('0102', '3'), ('0202', '3'), ('0202', '2'), ('0302', '3')) v
WHERE NOT EXISTS (SELECT 1 FROM "va_ThePayments" t WHERE t."PayOccasion_Code" = v.column1 AND t."PayType_Code" = v.column2);

-- a technician to serve (the consume page's waiters are the shop's shown employees other than 0000), a supplier
INSERT INTO "va_Employees" ("Employee_Code", "Employee_Name", "Sex", "BirthDate", "IDCardNo", "MobileNo", "Contact_Address", "Dept_Code",
  "Type_Code", "Duty_Code", "Remark", "Shop_Code", "Status", "Create_Date", "Operator_Code", "Operator_Name", "Is_SysDefine", "Is_Show", "Input_Code")
SELECT '0251', '技师小王', '男', '1990-01-01', '', '13900002501', '', '', '1', '', '', '001', '1', now(), '0000', '系统管理员', '0', '1', 'JSXW'
WHERE NOT EXISTS (SELECT 1 FROM "va_Employees" WHERE "Employee_Code" = '0251');
INSERT INTO "va_Suppliers" ("Supplier_Code", "Supplier_Name", "Input_Code", "Status", "Shop_Code")
SELECT '9281', '日化供应商', 'RHGYS', '1', '001' WHERE NOT EXISTS (SELECT 1 FROM "va_Suppliers" WHERE "Supplier_Code" = '9281');

-- items: a service (ItemType 1) and two goods (2) in their categories; two gifts
INSERT INTO "va_ChargeItemCategories" ("Category_Code", "Category_Name", "Parent_Code", "Category_Path", "Category_Level", "IsLastNode",
  "Order_Index", "Item_Type", "Is_SysDefine", "Status")
SELECT v.* FROM (VALUES ('251', '洗护服务', '', '251', 1, '1', 251, '1', '0', '1'), ('252', '洗护用品', '', '252', 1, '1', 252, '2', '0', '1')) v
WHERE NOT EXISTS (SELECT 1 FROM "va_ChargeItemCategories" c WHERE c."Category_Code" = v.column1);
INSERT INTO "va_ChargeItems" ("Item_Code", "Item_Name", "Item_Type", "Input_Code", "Unit", "Price", "Purchase_Price", "Item_Image", "Create_Date",
  "Operator_Code", "Operator_Name", "Category_Code", "Commision_Type", "Commision_XS", "Is_Support_SaleActivity", "Is_SysDefine", "Is_Auto_StockManage",
  "Min_Level_Number", "Max_Level_Number", "Is_DeviceID_Enabled", "Is_Spec_Enabled", "Remark", "Member_Discount", "Member_Price", "Status", "Item_Desc",
  "Stars", "Order_Count", "Comment_Count", "Haoping_Count", "Chaping_Count", "Share_Count", "Is_Support_Comment", "Is_Support_Appointment",
  "Is_ReleasedToPortal", "Is_ReleasedToShop", "Shop_Code")
SELECT v.column1, v.column2, v.column3, v.column4, v.column5, v.column6, v.column7, '', now(), '0000', '系统管理员', v.column8, '1', 0, '0', '0',
  v.column9, 0, 0, '0', '0', '', 1, v.column6, '1', '', 5, 0, 0, 0, 0, 0, '0', '1', '0', '0', '001'
FROM (VALUES ('9251', '精致洗车', '1', 'JZXC', '次', 30.00, 0.00, '251', '0'),
             ('9252', '洗发水', '2', 'XFS', '瓶', 45.00, 20.00, '252', '1'),
             ('9253', '护发素', '2', 'HFS', '瓶', 38.00, 15.00, '252', '1')) v
WHERE NOT EXISTS (SELECT 1 FROM "va_ChargeItems" i WHERE i."Item_Code" = v.column1);
INSERT INTO "va_Gift_Category_Dict" ("Category_Code", "Category_Name", "Status")
SELECT '251', '生活用品', '1' WHERE NOT EXISTS (SELECT 1 FROM "va_Gift_Category_Dict" WHERE "Category_Code" = '251');
-- the same category in the Membershop's gift categories (the mobile gift stock list's category filter)
INSERT INTO "va_GiftCategories" ("Category_Code", "Category_Name", "Status")
SELECT '251', '生活用品', '1' WHERE NOT EXISTS (SELECT 1 FROM "va_GiftCategories" WHERE "Category_Code" = '251');
INSERT INTO "va_Gifts" ("Item_Code", "Item_Name", "Item_Type", "Input_Code", "Unit", "Purchase_Price", "Create_Date", "Operator_Code", "Operator_Name",
  "Category_Code", "Cost_Points", "Item_Image", "Is_Auto_StockManage", "Remark", "Status", "Item_Desc", "Shop_Code")
SELECT v.column1, v.column2, '2', v.column3, v.column4, v.column5, now(), '0000', '系统管理员', '251', v.column6, '', '1', '', '1', '', '001'
FROM (VALUES ('9261', '保温杯', 'BWB', '个', 35.00, 500), ('9262', '雨伞', 'YS', '把', 20.00, 300)) v
WHERE NOT EXISTS (SELECT 1 FROM "va_Gifts" g WHERE g."Item_Code" = v.column1);

-- point cards: a count card of the service (PointCardType 1) and a term card (2) of three months; codes are numbers, as the
-- program numbers them (its next code is MAX(CAST(code AS INT)) + 1, which a letter in any code breaks for every part)
INSERT INTO "va_PointCards" ("PointCard_Type", "PointCard_Name", "PointCard_Price", "PointCard_SrvCount", "PointCard_ID", "Item_Type", "Item_Code",
  "Item_Name", "Unit", "Price", "Discounted_Price", "Quantity", "PointCard_ValidTerm_Number", "PointCard_ValidTerm_Unit", "Remark", "Create_Date",
  "Operator_Code", "Operator_Name", "Shop_Name", "Shop_Code", "Status", "PointCard_Enable_Rule")
SELECT v.column1, v.column2, v.column3, v.column4, v.column5, '1', '9251', '精致洗车', '次', 30.00, v.column6, v.column4, v.column7, v.column8, '',
  now(), '0000', '系统管理员', '总店', '001', '1', '1'
FROM (VALUES ('1', '洗车十次卡', 250.00, 10, '9271', 25.00, 12, '月'), ('2', '洗车月卡', 200.00, 30, '9272', 20.00, 1, '月')) v
WHERE NOT EXISTS (SELECT 1 FROM "va_PointCards" c WHERE c."PointCard_ID" = v.column5);

-- each card's service, one per use of the card (a point-card consume takes that many times the uses), as the card editor saves them
INSERT INTO "va_PointCard_ChargeItems" ("PointCard_ID", "Item_Type", "Item_Code", "Item_Name", "Unit", "Price", "Discounted_Price", "Quantity")
SELECT v.column1, '1', '9251', '精致洗车', '次', 30.00, v.column2, 1
FROM (VALUES ('9271', 25.00), ('9272', 20.00)) v
WHERE NOT EXISTS (SELECT 1 FROM "va_PointCard_ChargeItems" i WHERE i."PointCard_ID" = v.column1);

-- two service appointments at 总店 (AppointmentStatus: 1 新预约, 2 已确认, 3 已取消), as members book them in the member centre
INSERT INTO "va_Service_Appointments" ("Shop_Code", "Shop_Name", "CardNo", "MemberID", "Member_Name", "Sex", "MobileNo", "Item_Type", "Item_Category",
  "Item_Code", "Item_Name", "Appointment_Date", "PayType_Code", "PayType_Name", "PayAmount", "Order_Date", "OrderMan_Code", "OrderMan_Name",
  "OrderMan_Type", "Customer_Remark", "Confirm_Operator_Code", "Confirm_Operator_Name", "Is_PromiseKeeped", "Status", "Cx_Date", "Cx_Operator_Code",
  "Cx_Operator_Name", "Cx_Operator_Type", "Cx_Reason")
SELECT '001', '总店', '', '', v.column1, '男', v.column2, '1', '251', '9251', '精致洗车', now()::date + v.column3, '', '', 0, now(), '', v.column1,
  '1', '', '', '', '0', v.column4, '1900-01-01', '', '', '', ''
FROM (VALUES ('预约客甲', '13900002511', 1, '1'), ('预约客乙', '13900002512', 2, '2')) v
WHERE NOT EXISTS (SELECT 1 FROM "va_Service_Appointments" a WHERE a."MobileNo" = v.column2);
