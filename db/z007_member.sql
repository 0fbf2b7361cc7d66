-- 007 member admin pages (PRINENOR.BizComponents.Member, /bizcomponents/member/): the rows its jobs need on top of
-- db/009_member_core.sql (member tables), db/018 (va_Member_Level_Dict, level 01) and db/013 (upgrade rules),
-- the shop order columns its member order list reads, and its menus and privileges.
-- Named z007_ so that it loads (C sort order) after the files whose tables it fills: 009, 013, 015, 018 and PRINENOR.Modules.Shop.Core.sql.

-- 会员级别：银卡会员，累计消费满 100 即可升级（规则“相并”：任一条件满足）
INSERT INTO "va_Member_Level_Dict" ("Level_Code", "Level_Name", "Level_Value", "Is_Default", "Status")
  SELECT '02', '银卡会员', 2, '0', '1' WHERE NOT EXISTS (SELECT 1 FROM "va_Member_Level_Dict" WHERE "Level_Code" = '02');
INSERT INTO "va_Member_Level_UpgradeRules" ("Level_Code", "Rule_Min_Charge_Amount", "Rule_Min_Consume_Amount",
  "Rule_Min_PointCardCharge_Amount", "Rules_LogicalRelationship")
  SELECT '02', 10000, 100, 10000, '2' WHERE NOT EXISTS (SELECT 1 FROM "va_Member_Level_UpgradeRules" WHERE "Level_Code" = '02');

-- 两个会员：0070000001 推荐了 0070000002（关系树）；0070000002 累计消费 150，可升级为银卡会员
INSERT INTO "va_Member_BasicInfo" ("MemberID", "Member_Name", "Sex", "BirthDate", "MobileNo", "Email", "Level_Code",
  "CardNo", "CardType", "Password", "Account_Balance", "Account_Points", "Introducer_ID", "Introducer_Name",
  "Create_Date", "Operate_Date", "Operator_Code", "Operator_Name", "Shop_Code", "Shop_Name", "Create_Type",
  "Got_MemberCard_Flag", "Got_MemberCard_Date", "Last_Charge_Date", "Last_Consume_Date", "Last_Login_Date",
  "Membership_ExpirationDate", "Remark", "Status", "Total_Consume_Amount", "Total_Consume_Count")
VALUES
  ('0070000001', '张三', '男', '1980-05-01', '13800070001', 'zhangsan@example.com', '01', 'C0070001', '1', '', 0, 0, '', '',
   now(), now(), '0000', '管理员', '0000', '总店', '1', '1', now(), '1900-01-01', '1900-01-01', '1900-01-01', '9999-12-31', '', '1', 0, 0),
  ('0070000002', '李四', '女', '1990-08-15', '13800070002', 'lisi@example.com', '01', 'C0070002', '1', '', 0, 0, '0070000001', '张三',
   now(), now(), '0000', '管理员', '0000', '总店', '1', '1', now(), '1900-01-01', now(), '1900-01-01', '9999-12-31', '', '1', 150, 3)
ON CONFLICT DO NOTHING;
-- 账户余额、积分的校验码（MemberAccountGuard：SHA256("会员ID|余额F2|校验密钥")、SHA256("会员ID|积分|校验密钥")，大写十六进制）
UPDATE "va_Member_BasicInfo" SET
  "AccountBalance_Verification_Code" = upper(encode(sha256(convert_to("MemberID" || '|' || to_char("Account_Balance", 'FM999999990.00') || '|YOUR_MEMBER_ACCOUNT_VERIFICATION_KEY', 'UTF8')), 'hex')),
  "AccountPoints_Verification_Code" = upper(encode(sha256(convert_to("MemberID" || '|' || "Account_Points" || '|YOUR_MEMBER_ACCOUNT_VERIFICATION_KEY', 'UTF8')), 'hex'))
WHERE "MemberID" IN ('0070000001', '0070000002') AND "AccountBalance_Verification_Code" IS NULL;
INSERT INTO "va_Member_Relationship" ("MemberID", "ParentID", "Life_Line", "Life_Level", "HasChildren") VALUES
  ('0070000001', '', '', 0, '1'),
  ('0070000002', '0070000001', '|0070000001|', 1, '0')
ON CONFLICT DO NOTHING;

-- 会员表的流水号：会员列表按它排序（RID ASC/DESC）、分页
ALTER TABLE "va_Member_BasicInfo" ADD COLUMN IF NOT EXISTS "RID" serial;

-- 会员的商城订单（memberinfo/member_order_list.aspx：按会员、下单日期、订单状态检索，附订单项）
ALTER TABLE "va_Shop_Orders" ADD COLUMN IF NOT EXISTS "MemberID" varchar(50);
ALTER TABLE "va_Shop_Orders" ADD COLUMN IF NOT EXISTS "Create_Date" timestamp;
ALTER TABLE "va_Shop_Orders" ADD COLUMN IF NOT EXISTS "Order_Amount" numeric(18,2);
CREATE TABLE IF NOT EXISTS "va_Shop_Order_Items" (
  "RID" serial PRIMARY KEY,
  "Order_ID" int,
  "Item_Type" varchar(10),
  "Item_Category" varchar(50),
  "Item_Code" varchar(50),
  "Item_Name" varchar(200),
  "Unit" varchar(20),
  "Price" numeric(18,2),
  "Quantity" numeric(18,2),
  "Amount" numeric(18,2),
  "Item_Pic" varchar(500)
);

-- 李四的账户、积分流水，两笔线下消费（带消费项），一张商城订单（带订单项）：会员详情（memberinfo/）各列表的记录
INSERT INTO "va_Member_Account_Book" ("MemberID", "This_Amount", "Pre_Amount", "After_Amount", "Operate_Date", "Operator_Code", "Operator_Name", "Shop_Code", "Shop_Name", "Remark")
  SELECT '0070000002', 200, 0, 200, now() - interval '2 day', '0000', '管理员', '0000', '总店', '会员充值' WHERE NOT EXISTS (SELECT 1 FROM "va_Member_Account_Book" WHERE "MemberID" = '0070000002')
  UNION ALL SELECT '0070000002', -200, 200, 0, now() - interval '1 day', '0000', '管理员', '0000', '总店', '会员消费' WHERE NOT EXISTS (SELECT 1 FROM "va_Member_Account_Book" WHERE "MemberID" = '0070000002');
INSERT INTO "va_Member_Point_Book" ("MemberID", "This_Quantity", "Pre_Quantity", "After_Quantity", "Operate_Date", "Operator_Code", "Operator_Name", "Shop_Code", "Shop_Name", "Remark")
  SELECT '0070000002', 15, 0, 15, now() - interval '1 day', '0000', '管理员', '0000', '总店', '消费送积分' WHERE NOT EXISTS (SELECT 1 FROM "va_Member_Point_Book" WHERE "MemberID" = '0070000002')
  UNION ALL SELECT '0070000002', -15, 15, 0, now(), '0000', '管理员', '0000', '总店', '积分兑换' WHERE NOT EXISTS (SELECT 1 FROM "va_Member_Point_Book" WHERE "MemberID" = '0070000002');
INSERT INTO "va_Member_Consume_Transactions" ("Consume_Type", "Settle_Type", "Biz_Type", "BizNo", "CardNo", "MemberID", "Member_Name", "Sex", "MobileNo",
  "Consume_Date", "Consume_Amount", "Pay_Amount", "Discount_Amount", "Cost_Points", "Donate_Points", "PayType_Desc", "Operator_Code", "Operator_Name", "Shop_Code", "Shop_Name", "DataFrom_Type")
  SELECT '1', '4', '1', b, 'C0070002', '0070000002', '李四', '女', '13800070002', now() - interval '1 day', a, a, 0, 0, 0, '会员卡', '0000', '管理员', '0000', '总店', '1'
  FROM (VALUES ('XF0070000001', 100.00), ('XF0070000002', 50.00)) AS v(b, a)
  WHERE NOT EXISTS (SELECT 1 FROM "va_Member_Consume_Transactions" WHERE "BizNo" = v.b);
INSERT INTO "va_Member_Consume_Items" ("MasterID", "Item_Type", "Item_Code", "Item_Name", "Item_Spec", "Unit", "Price", "Quantity", "Costs", "Charges", "Discounts")
  SELECT t."RID", '1', 'I01', CASE t."BizNo" WHEN 'XF0070000001' THEN '洗车' ELSE '打蜡' END, '', '次', t."Consume_Amount", 1, 0, t."Consume_Amount", 0
  FROM "va_Member_Consume_Transactions" t
  WHERE t."BizNo" IN ('XF0070000001', 'XF0070000002') AND NOT EXISTS (SELECT 1 FROM "va_Member_Consume_Items" i WHERE i."MasterID" = t."RID");
-- 商城订单以商城下单、支付宝支付、发货签收后的样子（已完成），订单项带商品的列；Order_Amount、Item_*、Amount 为 007 的订单列表所读
INSERT INTO "va_Shop_Orders" ("Order_No", "Order_Type", "Order_Status", "Is_Payed", "MemberID", "Member_Name", "Create_Date", "Order_Amount",
  "Order_Charges", "Product_Costs", "PayType_Code", "PayType_Name", "Payment_Interface_ID", "OrderTransaction_Type", "Payed_Date",
  "ShippingWay_ID", "ShippingWay_Name", "ShipTo_Customer_Name", "ShipTo_Customer_Mobile", "ShipTo_Province_Code", "ShipTo_Province_Name",
  "ShipTo_City_Code", "ShipTo_City_Name", "ShipTo_District_Code", "ShipTo_District_Name", "ShipTo_Address", "Is_Shipped", "Shipped_Date", "Is_Need_Invoice")
  SELECT 'DD0070000001', '1', '116', '1', '0070000002', '李四', now() - interval '3 day', 88, 88, 88, '30', '支付宝', 'zhifubao_PC', '2', now() - interval '3 day',
  '1', '快递', '李四', '13800070002', '110000', '北京市', '110100', '北京市', '110101', '东城区', '中山路2号', '1', now() - interval '2 day', '0'
  WHERE NOT EXISTS (SELECT 1 FROM "va_Shop_Orders" WHERE "Order_No" = 'DD0070000001');
INSERT INTO "va_Shop_Order_Items" ("Order_ID", "Product_ID", "Product_Code", "Product_Name", "Unit", "Price", "Quantity", "Costs", "Discounts", "Charges",
  "Item_Type", "Item_Code", "Item_Name", "Amount")
  SELECT o."Order_ID", 0, 'P01', '车载香薰', '个', 88, 1, 88, 0, 88, '1', 'P01', '车载香薰', 88 FROM "va_Shop_Orders" o
  WHERE o."Order_No" = 'DD0070000001' AND NOT EXISTS (SELECT 1 FROM "va_Shop_Order_Items" i WHERE i."Order_ID" = o."Order_ID");
INSERT INTO "va_Shop_Order_PayLogs" ("Order_ID", "PayType_Code", "PayType_Name", "Pay_Amount", "Pay_Date")
  SELECT o."Order_ID", '30', '支付宝', 88, o."Payed_Date" FROM "va_Shop_Orders" o
  WHERE o."Order_No" = 'DD0070000001' AND NOT EXISTS (SELECT 1 FROM "va_Shop_Order_PayLogs" l WHERE l."Order_ID" = o."Order_ID");

-- 菜单与权限：会员管理
INSERT INTO "va_UPMS_Modules" ("ModuleID", "ModuleName", "SortIndex") VALUES
  (7, '会员管理', 7)
ON CONFLICT DO NOTHING;
INSERT INTO "va_UPMS_Privileges" ("PrivilegeID", "ParentID", "ModuleID", "PrivilegeName", "PrivilegeDesc", "DefaultPageURL", "Icon", "GroupNum", "SortIndex") VALUES
  (700, 0, 7, '会员管理', '会员管理', '', 'icon-user', '1', 7),
  (701, 700, 7, '会员列表', '会员管理-会员列表', '/bizcomponents/member/member_editlist.aspx', '', '1', 1),
  (702, 700, 7, '会员升级记录', '会员管理-会员升级记录', '/bizcomponents/member/member_upgradelog_list.aspx', '', '1', 2),
  (703, 700, 7, '新会员登记', '会员管理-新会员登记', '/bizcomponents/member/member_register.aspx', '', '1', 3),
  (704, 700, 7, '会员导入', '会员管理-会员导入', '/bizcomponents/member/member_import.aspx', '', '1', 4),
  (705, 700, 7, '会员领卡记录', '会员管理-会员领卡记录', '/bizcomponents/member/member_gotcardlog_list.aspx', '', '2', 1),
  (706, 700, 7, '会员管理日志', '会员管理-会员管理日志', '/bizcomponents/member/member_managelog_editlist.aspx', '', '2', 2)
ON CONFLICT DO NOTHING;
INSERT INTO "va_UPMS_RolePrivileges" ("RoleID", "PrivilegeID") VALUES
  (2, 700), (2, 701), (2, 702), (2, 703), (2, 705), (2, 706)
ON CONFLICT DO NOTHING;
