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

-- pay types (PayType: 2 钱包, 3 现金) and where they are offered: 0102 充值, 0202 消费, 0302 计次/期限卡
INSERT INTO "va_Payments" ("PayType_Code", "PayType_Name", "Payment_Interface_ID", "Is_SysDefine", "Is_Show", "Status")
SELECT v.* FROM (VALUES ('2', '钱包', '', '1', '1', '1'), ('3', '现金', '', '1', '1', '1')) v
WHERE NOT EXISTS (SELECT 1 FROM "va_Payments" p WHERE p."PayType_Code" = v.column1);
INSERT INTO "va_ThePayments" ("PayOccasion_Code", "PayType_Code")
SELECT v.* FROM (VALUES ('0102', '3'), ('0202', '3'), ('0202', '2'), ('0302', '3'), ('0302', '2')) v
WHERE NOT EXISTS (SELECT 1 FROM "va_ThePayments" t WHERE t."PayOccasion_Code" = v.column1 AND t."PayType_Code" = v.column2);
