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

-- 034 face-to-face pay (open API): no page edits its settings; the app's keys (Base64 DER: the app's private key,
-- Alipay's public key) match the stand-in's (stubs/PayGateway/merchants.txt).
CREATE TABLE IF NOT EXISTS "va_Payment_Interface_Zhifubao_F2FTM" (
  "Payment_Interface_ID" varchar(50), "AppID" varchar(100), "Partner" varchar(100), "Seller_ID" varchar(100),
  "Seller_Account_No" varchar(100), "Merchant_Private_Key" text, "Alipay_Public_Key" text
);
INSERT INTO "va_Payment_Interface_Zhifubao_F2FTM" VALUES ('zhifubao_F2FTM', '2021000000000001', '2088000000000001', '2088000000000001',
  'pay@prinenor.example',
  'MIIEowIBAAKCAQEA2cU8NxdB5/9Z75CAXJvEQ9W0d0w+UXKUjOA2QomZle/vqck2JfR11jtjU/Y0iNu47jlZ9P1hqdoLpLFd3kBEfhMp8ygEwHMCaRGyeEqx0j7oFFN27bs5Wk/iX5Zjp5ZPSIXc92Shz9rysLjnGgOW+pJElQvV5cCoYYzrQRo17FLz4OklU7GgV2x4/T8DG/xoIaNXl022rRAd3kPfoVCchdtoQs2436iKTnGPA9Nhqh9jS1g8Z5OVg+ICj5EbzWrOju/JN2nEiYmHHqyfFtd6RMHrxsB51XnTB7RWn0DOOjJ1PSRCnDfssV9GssU0M75IZ0ZU/j8lYXiPVm8PJ1p/9QIDAQABAoIBAAyIBkdIShVa0xbPSqepmgFqTIR56XMf5A74Pv8UsncXk8PCLaDBAL/ncneMKSk/9ZQVzkikBQj0YGulfjiSG67ilO0mXiGh7J9Vsp6r87AcyReUVvlmpu38v1LPUWQ9KMpMU7MTwiD3ITSMq1XKo5c/L/2grPoX3Eiixo3cP4KeBy8XuYyu5E6XszGiOtRxHjkIKq8NPYdrfkl4KujbibzTVJrIgh9UDufhR2zd2FKImsI4ccXfaho1Ze/uyQYUtQKuj8Wqlr0NLNSO7d5Tp3TS0qvqbbbtFXtk/y09btMSL+ozKgmk0B009Qkxcz7+KnANB4EUq6ppSBCh+fprupkCgYEA+MclQi+D+9Jxcrfad4yDduMmhPUDAdNJMS+YOuK6nEVKtYsCu3x9yeDbmQkNoeLTaJD7SqPBCzdRGR7ST3wFFJtrCTpc6gLqz2CpJM5um6CRz6/pW6aFmMK0BrHSz9cDdbTcqhzJ3O7IZBza8aWDHCClnrY0zUwThQ6h0bxKXS0CgYEA4BemarU6qOHGWHhx+KbyOCdUkjL4ceh9LHXBJ0NMfsskR0DFabRGE0PpISjc6wK3KYcMJfYtmwpl5hMjTOVDPHHo8mjJ05v94R4Q46tUQ+fl8u/AHTEoKeCjnVBX4HOCJ5LLx570TDUrXEmvPZ78rOFvV1LwyWgyhUWCBOV9uukCgYByHH61ni/vGXdaRITcI0LGDKlFgVEwzCadfhRYplkshwgev7WwJAlayV5REvsCz5VjOGVbtkM9DtGPMTkMpnl6G1P8dp3Z5R6pos/TBzFrBzr6xdjHZlmPWXfUPkrRdPGsUxqImQ3q3khiy22OO/oos7zkUPVlWcj2VmDZYIHHvQKBgDfE6v+ndp/NAIXIA+Uz9xgOgbeYw8flajGEZLuWvhTYDYFGF1tFKCNnRT+hYcmC9X56Q4W3DIaHQfDOVnyumdsTJjwd5Ayrx7UcvGtMmj4EGnApRpB9SVeStmVSN2x+kqeymtBlOLs2iEIBfIFDbfLAb+s1kwMs0VXlhIQfcPjxAoGBANeir5M1hHreDAm7pUA9O6HmRWH2oG3A1rE1gjE+w3719SHXaQc6wNvpM/TxChQt+V5KGjssfVsNwBQGsQ8TfXRpr1Gkm/d2H4upz/+WdKX5b0W9Ro+8htX9eosZiMbBfXeDn89m4hxNcwJRHPpEgvZJpm6v57I66v+gUIR0b7Gf',
  'MIIBIjANBgkqhkiG9w0BAQEFAAOCAQ8AMIIBCgKCAQEA0zJ3rSBEOEU3xoHblrPqbWWYB2mgAVYwHwaQvItD4cTaz6v3INABuFp/dSUkYOwCMAoeYA5oKIjXhwDpR7Whans92dAF3zg6I6TT/HfvFIH+1suMhzhQjKcPnJPcaRfShr7lwYAQtZdr7RY3oSwI5auDiEI0J8gATcLuEAYO6e6+3Mu371q3gq9dmCouX0LUpRNbujAEkCYGEb8VSrYMbu6dEjSZj2D8j/eAIROPk7M0JL000dwM3IRzjKL6m1LMKLqJNL2YtGl5Vgk/t9IN0WIlSkZLltCm145rDpIhKl5C7InQ8eyjvC2VlQxLvYipV1yuzYz7EPQvjBGFgZl2MQIDAQAB');
INSERT INTO "va_Payment_Interfaces" ("Interface_ID", "Factory_Code", "Interface_Name", "Interface_ConfigPage_URL",
    "Interface_OrderPay_URL", "Interface_Refund_URL", "Interface_Status", "Interface_Desc") VALUES
  ('zhifubao_F2FTM', 'zhifubao', '支付宝当面付', '', '/plugins/payment/zhifubao/f2ftm/order_pay.aspx', '/plugins/payment/zhifubao/f2ftm/order_refund.aspx', '1', '门店扫顾客的支付宝付款码')
ON CONFLICT DO NOTHING;

-- 034 at the counter: the pay type 支付宝当面付 (PayType 32 on zhifubao_F2FTM), offered for a wallet charge (01) and a consume (02),
-- so 023's pages open its order_pay page and the undo pages its refund page
INSERT INTO "va_Payments" ("PayType_Code", "PayType_Name", "Payment_Interface_ID", "Is_SysDefine", "Is_Show", "Status")
SELECT '32', '支付宝当面付', 'zhifubao_F2FTM', '1', '1', '1' WHERE NOT EXISTS (SELECT 1 FROM "va_Payments" WHERE "PayType_Code" = '32');
INSERT INTO "va_ThePayments" ("PayOccasion_Code", "PayType_Code")
SELECT v.* FROM (VALUES ('01', '32'), ('02', '32')) v
WHERE NOT EXISTS (SELECT 1 FROM "va_ThePayments" t WHERE t."PayOccasion_Code" = v.column1 AND t."PayType_Code" = v.column2);
