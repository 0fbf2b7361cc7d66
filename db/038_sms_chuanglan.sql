-- 038 PRINENOR.Modules.Plugins.SMS.Chuanglan.ClassLibrary: 创蓝短信接口配置与短信模板
CREATE TABLE IF NOT EXISTS "va_SMS_Interface_Chuanglan_Settings" (
  "MainAccount_SID" varchar(100),
  "MainAccount_Token" varchar(200),
  "SMS_Post_URL" varchar(500),
  "SMS_Post_URL_GW" varchar(500),
  "Balance_Query_URL" varchar(500),
  "Signature" varchar(200),
  "Signature_Position" varchar(200),
  "SMS_Additional_Text" varchar(500)
);
CREATE TABLE IF NOT EXISTS "va_SMS_Interface_Chuanglan_SMSTemplates" (
  "Template_Key" varchar(100) PRIMARY KEY,
  "Template_Value" text,
  "Template_Desc" varchar(500),
  "Template_ID" varchar(100)
);

-- 配置只有一行（Setting 读 TOP 1、更新不带条件）：账号与网关地址未设置，由配置页填写
INSERT INTO "va_SMS_Interface_Chuanglan_Settings" ("MainAccount_SID", "MainAccount_Token", "SMS_Post_URL", "SMS_Post_URL_GW",
  "Balance_Query_URL", "Signature", "Signature_Position", "SMS_Additional_Text")
  SELECT '', '', '', '', '', '', '', '' WHERE NOT EXISTS (SELECT 1 FROM "va_SMS_Interface_Chuanglan_Settings");
