-- 023 (Membershop admin web) on 024's tables, loaded after 024_membershop_core.sql (023's own file loads before them).

-- SMS send reasons: sms/sms_send.aspx, sms_send_free.aspx fill their 发送目的 list from va_SMS_SendReasons (no page adds
-- one); the codes and names of the core's SMSSendReason enum and its converter
INSERT INTO "va_SMS_SendReasons" ("Reason_Code", "Reason_Name", "Status")
SELECT v.c, v.n, '1' FROM (VALUES ('1', '活动通知'), ('2', '产品推介'), ('3', '生日祝福'), ('4', '节日祝福'), ('5', '会员关怀'),
  ('7', '业务通知'), ('8', '服务到期通知'), ('9', '其他目的')) AS v(c, n)
WHERE NOT EXISTS (SELECT 1 FROM "va_SMS_SendReasons" r WHERE r."Reason_Code" = v.c);

-- where the pay types are offered, at the pay occasions 023's pages read (charge/member_charge 01, consume/charge_by_simple and
-- charge_by_item 02, pointcard/charge_by_free 03, charge/wallet_withdraw 50; the mobile pages' 0102/0202/0302 are 025's);
-- 98 欠费记账 at a consume records the customer's debt (customer/debt_editlist settles it); 10 代金券 and 1 计次卡 are the
-- payments a consume names by itself (a voucher, a point card), whose names the bills and the pay-type reports show;
-- 5-8 are the cards and offline wallets pointcard/charge_by_month offers by code, named as PayTypeConverter names them;
-- 03 offers cash only, as 025's 0302 does (the card sale, 024's PointCardCharge.AddBatchlly, takes nothing from the wallet)
INSERT INTO "va_Payments" ("PayType_Code", "PayType_Name", "Payment_Interface_ID", "Is_SysDefine", "Is_Show", "Status")
SELECT v.* FROM (VALUES ('98', '欠费记账', '', '1', '1', '1'), ('10', '代金券', '', '1', '1', '1'), ('1', '计次卡', '', '1', '1', '1'),
  ('5', '信用卡', '', '1', '1', '1'), ('6', '借记卡', '', '1', '1', '1'), ('7', '支付宝(线下)', '', '1', '1', '1'), ('8', '微信(线下)', '', '1', '1', '1')) v
WHERE NOT EXISTS (SELECT 1 FROM "va_Payments" p WHERE p."PayType_Code" = v.column1);
INSERT INTO "va_ThePayments" ("PayOccasion_Code", "PayType_Code")
SELECT v.* FROM (VALUES ('01', '3'), ('02', '3'), ('02', '2'), ('02', '98'), ('03', '3'), ('50', '3')) v
WHERE NOT EXISTS (SELECT 1 FROM "va_ThePayments" t WHERE t."PayOccasion_Code" = v.column1 AND t."PayType_Code" = v.column2);
