-- 034 - 036 Alipay plugins (/plugins/payment/zhifubao/...): the instant-pay (PC) and WAP plugins' settings tables (their
-- config pages write them), one row each with the merchant account that the gateway stand-in knows
-- (stubs/PayGateway/merchants.txt), and their rows in 029's payment factories and interfaces.
CREATE TABLE IF NOT EXISTS "va_Payment_Interface_Zhifubao_PC" (
  "Payment_Interface_ID" varchar(50), "Partner" varchar(100), "Seller_ID" varchar(100), "Seller_Account_No" varchar(100),
  "MD5Key" varchar(100), "Notify_URL" varchar(500)
);
CREATE TABLE IF NOT EXISTS "va_Payment_Interface_Zhifubao_WAP" (LIKE "va_Payment_Interface_Zhifubao_PC");
INSERT INTO "va_Payment_Interface_Zhifubao_PC" VALUES
  ('zhifubao_PC', '2088000000000001', '2088000000000001', 'pay@prinenor.example', 'prinenormd5key000000000000000001', '');
INSERT INTO "va_Payment_Interface_Zhifubao_WAP" VALUES
  ('zhifubao_WAP', '2088000000000001', '2088000000000001', 'pay@prinenor.example', 'prinenormd5key000000000000000001', '');

INSERT INTO "va_Payment_Factories" ("Factory_Code", "Factory_Name") VALUES ('zhifubao', '支付宝') ON CONFLICT DO NOTHING;
INSERT INTO "va_Payment_Interfaces" ("Interface_ID", "Factory_Code", "Interface_Name", "Interface_ConfigPage_URL",
    "Interface_OrderPay_URL", "Interface_Refund_URL", "Interface_Status", "Interface_Desc") VALUES
  ('zhifubao_PC', 'zhifubao', '支付宝即时到账', '/plugins/payment/zhifubao/pc/config.aspx', '/plugins/payment/zhifubao/pc/order_pay.aspx', '/plugins/payment/zhifubao/pc/order_refund.aspx', '1', '电脑网页上到支付宝收银台付款'),
  ('zhifubao_WAP', 'zhifubao', '支付宝手机网站支付', '/plugins/payment/zhifubao/wap/config.aspx', '/plugins/payment/zhifubao/wap/order_pay.aspx', '', '1', '手机网页上到支付宝付款')
ON CONFLICT DO NOTHING;
