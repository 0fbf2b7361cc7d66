-- 030 - 033 WeChat Pay plugins (/plugins/payment/weixin/...): their settings tables (030's config page writes the base
-- table and the three per-mode tables; 031 - 033 read their own), and their rows in 029's payment factories and
-- interfaces. The settings hold the merchant account that the gateway stand-in (stubs/PayGateway/merchants.txt) knows.
CREATE TABLE IF NOT EXISTS "va_Payment_Interface_Weixin" (
  "Factory_Code" varchar(50), "AppID" varchar(100), "AppSecret" varchar(100), "Merchant_ID" varchar(100),
  "APIKey" varchar(100), "Notify_URL" varchar(500), "SSL_Cert_Path" varchar(500), "SSL_Cert_Password" varchar(100)
);
CREATE TABLE IF NOT EXISTS "va_Payment_Interface_Weixin_JSAPI" (
  "Payment_Interface_ID" varchar(50), "AppID" varchar(100), "AppSecret" varchar(100), "Merchant_ID" varchar(100),
  "APIKey" varchar(100), "Notify_URL" varchar(500), "SSL_Cert_Path" varchar(500), "SSL_Cert_Password" varchar(100)
);
CREATE TABLE IF NOT EXISTS "va_Payment_Interface_Weixin_NATIVE" (LIKE "va_Payment_Interface_Weixin_JSAPI");
CREATE TABLE IF NOT EXISTS "va_Payment_Interface_Weixin_MICROPAY" (LIKE "va_Payment_Interface_Weixin_JSAPI");

INSERT INTO "va_Payment_Interface_Weixin" VALUES
  ('weixin', 'wx5f1a2b3c4d5e6f70', '9c1e5d2f7a3b4c6d8e0f1a2b3c4d5e6f', '1900000109', 'PRINENORpaytestkey00000000000001', '', '', '');
INSERT INTO "va_Payment_Interface_Weixin_JSAPI" VALUES
  ('weixin_JSAPI', 'wx5f1a2b3c4d5e6f70', '9c1e5d2f7a3b4c6d8e0f1a2b3c4d5e6f', '1900000109', 'PRINENORpaytestkey00000000000001', '', '', '');
INSERT INTO "va_Payment_Interface_Weixin_NATIVE" VALUES
  ('weixin_NATIVE', 'wx5f1a2b3c4d5e6f70', '9c1e5d2f7a3b4c6d8e0f1a2b3c4d5e6f', '1900000109', 'PRINENORpaytestkey00000000000001', '', '', '');
INSERT INTO "va_Payment_Interface_Weixin_MICROPAY" VALUES
  ('weixin_MICROPAY', 'wx5f1a2b3c4d5e6f70', '9c1e5d2f7a3b4c6d8e0f1a2b3c4d5e6f', '1900000109', 'PRINENORpaytestkey00000000000001', '', '', '');

INSERT INTO "va_Payment_Factories" ("Factory_Code", "Factory_Name") VALUES ('weixin', '微信支付') ON CONFLICT DO NOTHING;
INSERT INTO "va_Payment_Interfaces" ("Interface_ID", "Factory_Code", "Interface_Name", "Interface_ConfigPage_URL",
    "Interface_OrderPay_URL", "Interface_Refund_URL", "Interface_Status", "Interface_Desc") VALUES
  ('weixin_JSAPI', 'weixin', '微信公众号支付', '/plugins/payment/weixin/jsapi/config.aspx', '/plugins/payment/weixin/jsapi/order_pay.aspx', '/plugins/payment/weixin/order_refund.aspx', '1', '微信内打开的网页中支付'),
  ('weixin_NATIVE', 'weixin', '微信扫码支付', '/plugins/payment/weixin/native/config.aspx', '/plugins/payment/weixin/native/order_pay.aspx', '/plugins/payment/weixin/order_refund.aspx', '1', '电脑网页上扫二维码支付'),
  ('weixin_MICROPAY', 'weixin', '微信刷卡支付', '/plugins/payment/weixin/config.aspx', '/plugins/payment/weixin/micropay/order_pay.aspx', '/plugins/payment/weixin/order_refund.aspx', '1', '门店扫顾客的付款码')
ON CONFLICT DO NOTHING;

-- 032 at the counter: the pay type 微信刷卡支付 (PayType 42 on weixin_MICROPAY), offered for a wallet charge (01) and a consume (02)
INSERT INTO "va_Payments" ("PayType_Code", "PayType_Name", "Payment_Interface_ID", "Is_SysDefine", "Is_Show", "Status")
SELECT '42', '微信刷卡支付', 'weixin_MICROPAY', '1', '1', '1' WHERE NOT EXISTS (SELECT 1 FROM "va_Payments" WHERE "PayType_Code" = '42');
INSERT INTO "va_ThePayments" ("PayOccasion_Code", "PayType_Code")
SELECT v.* FROM (VALUES ('01', '42'), ('02', '42')) v
WHERE NOT EXISTS (SELECT 1 FROM "va_ThePayments" t WHERE t."PayOccasion_Code" = v.column1 AND t."PayType_Code" = v.column2);
