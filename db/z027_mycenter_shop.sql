-- 027/028 member centre: a member's shop order paid online. The shop (044) offers a payment only when it has a row in
-- va_Shop_Payments (loaded with the shop core's tables, hence this file's name); its pay type names the payment
-- interface that order_pay_trans sends the member to (PayType 30 支付宝即时到账: 035's zhifubao_PC, as its notify
-- records the payment). Transaction type 1: the order is paid through the interface (order_pay_trans, settle_suc).
INSERT INTO "va_Payments" ("PayType_Code", "PayType_Name", "Payment_Interface_ID", "Is_SysDefine", "Is_Show", "Status")
  SELECT '30', '支付宝', 'zhifubao_PC', '1', '1', '1' WHERE NOT EXISTS (SELECT 1 FROM "va_Payments" WHERE "PayType_Code" = '30');
INSERT INTO "va_Shop_Payments" ("PayType_Code", "PayType_Name", "Transaction_Type", "Support_Device_Type", "Shop_Payment_Status", "Order_Index", "Status")
  SELECT '30', '支付宝', '1', '3', '1', 2, '1' WHERE NOT EXISTS (SELECT 1 FROM "va_Shop_Payments" WHERE "PayType_Code" = '30');
