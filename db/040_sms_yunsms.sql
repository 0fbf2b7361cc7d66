-- 040 PRINENOR.Modules.Plugins.SMS.Yunsms: 云短信接口配置、短信模板与短信接口登记；系统使用的短信接口（SMS_INTERFACE_ID）设为云短信
CREATE TABLE IF NOT EXISTS "va_SMS_Interface_Yunsms_Settings" (
  "MainAccount_SID" varchar(100),
  "MainAccount_Token" varchar(200),
  "SMS_Post_URL" varchar(500),
  "Balance_Query_URL" varchar(500),
  "Signature" varchar(200),
  "Signature_Position" varchar(200)
);
CREATE TABLE IF NOT EXISTS "va_SMS_Interface_Yunsms_SMSTemplates" (
  "Template_Key" varchar(100) PRIMARY KEY,
  "Template_Value" text,
  "Template_Desc" varchar(500),
  "Template_ID" varchar(100)
);

-- 网关地址为本机短信网关替身（stubs/SmsGateway，端口由 scripts/db-start.sh 的 SMS_PORT 给出）与其测试账号
INSERT INTO "va_SMS_Interface_Yunsms_Settings" ("MainAccount_SID", "MainAccount_Token", "SMS_Post_URL", "Balance_Query_URL",
  "Signature", "Signature_Position")
  SELECT 'yun0001', 'yunpass0001', 'http://127.0.0.1:' || :'sms_port' || '/yunsms/tx/', 'http://127.0.0.1:' || :'sms_port' || '/yunsms/mm/',
  '示例公司', '1' WHERE NOT EXISTS (SELECT 1 FROM "va_SMS_Interface_Yunsms_Settings");
INSERT INTO "va_SMS_Interface_Yunsms_SMSTemplates" ("Template_Key", "Template_Value", "Template_Desc", "Template_ID") VALUES
  ('MEMBER_CHANGECARD_NOTIFICATION_MSG', '尊敬的${MemberName}，您的会员卡已于${DateTime}在${ShopName}补办，新卡号${NewCardNo}。${CompanyName}', '会员补卡通知短信', ''),
  ('MEMBER_CHANGELEVEL_NOTIFICATION_MSG', '尊敬的${MemberName}，您的会员级别已于${DateTime}由${OldLevelName}变更为${NewLevelName}。${CompanyName}', '会员级别变更通知短信', ''),
  ('MEMBER_LEVELUPGRADE_NOTIFICATION_MSG', '尊敬的${MemberName}，恭喜您于${DateTime}升级为${NewLevelName}。${CompanyName}', '会员升级通知短信', ''),
  ('MEMBER_FREEZE_NOTIFICATION_MSG', '尊敬的${MemberName}，您的会员卡已于${DateTime}在${ShopName}挂失。${CompanyName}', '会员卡挂失通知短信', ''),
  ('MEMBER_UNFREEZE_NOTIFICATION_MSG', '尊敬的${MemberName}，您的会员卡已于${DateTime}在${ShopName}取消挂失。${CompanyName}', '会员卡取消挂失通知短信', ''),
  ('WALLETCHARGE_NOTIFICATION_MSG', '尊敬的${MemberName}，您于${DateTime}在${ShopName}充值${ChargeAmount}元（实付${PayAmount}元，赠送${DonateAmount}元），账户余额${AccountBalance}元。${CompanyName}', '会员充值通知短信', ''),
  ('WALLETWITHDRAW_NOTIFICATION_MSG', '尊敬的${MemberName}，您于${DateTime}在${ShopName}提现${WithdrawAmount}元，账户余额${AccountBalance}元。${CompanyName}', '会员提现通知短信', ''),
  ('CONSUMECHARGE_NOTIFICATION_MSG', '尊敬的${MemberName}，您于${DateTime}在${ShopName}消费${ConsumeAmount}元（${PayTypeName}），获赠积分${DonatePoints}，积分余额${AccountPoints}，账户余额${AccountBalance}元。${CompanyName}', '普通消费通知短信', ''),
  ('CONSUME_POINTCARD_CHARGE_NOTIFICATION_MSG', '尊敬的${MemberName}，您于${DateTime}在${ShopName}使用${PointCardName}${PointCardConsumeQuantity}次，剩余${RemanentQuantity}次。${CompanyName}', '计次卡划次消费通知短信', ''),
  ('CONSUME_POINT_CHARGE_NOTIFICATION_MSG', '尊敬的${MemberName}，您于${DateTime}在${ShopName}消费，获赠积分${DonatePoints}，积分余额${AccountPoints}。${CompanyName}', '普通划次消费通知短信', ''),
  ('CONSUME_SIMPLE_CHARGE_NOTIFICATION_MSG', '尊敬的${MemberName}，您于${DateTime}在${ShopName}消费${ConsumeAmount}元（${PayTypeName}），积分余额${AccountPoints}，账户余额${AccountBalance}元。${CompanyName}', '快速消费/收银通知短信', ''),
  ('DONATE_CHARGEITEM_NOTIFICATION_MSG', '尊敬的${MemberName}，您于${DateTime}在${ShopName}获赠${DonateItemsDesc}。${CompanyName}', '赠送商品/服务项目通知短信', ''),
  ('DONATE_GIFT_NOTIFICATION_MSG', '尊敬的${MemberName}，您于${DateTime}在${ShopName}获赠礼品${DonateItemsDesc}。${CompanyName}', '赠送礼品通知短信', ''),
  ('DONATE_POINT_NOTIFICATION_MSG', '尊敬的${MemberName}，您于${DateTime}在${ShopName}获赠积分${DonatePoints}，积分余额${AccountPoints}。${CompanyName}', '赠送积分通知短信', ''),
  ('DONATE_VOUCHER_NOTIFICATION_MSG', '尊敬的${MemberName}，您于${DateTime}在${ShopName}获赠${VoucherFaceValue}元代金券，有效期至${VoucherExpireDate}。${CompanyName}', '赠送代金券通知短信', ''),
  ('GIFTEXCHANGE_NOTIFICATION_MSG', '尊敬的${MemberName}，您于${DateTime}在${ShopName}用${CostPoints}积分兑换了${ExchangeItemsDesc}，积分余额${AccountPoints}。${CompanyName}', '礼品兑换通知短信', ''),
  ('SERVICEEXPIRE_NOTIFICATION_MSG', '尊敬的${MemberName}，您的${ProductName}服务将于${ExpireDate}到期。${CompanyName}', '售后服务到期通知短信', ''),
  ('MEMBER_REG_VERIFICATIONCODE_MSG', '您的验证码是{VerificationCode}，{MaxMinutes}分钟内有效，请勿泄露。', '会员注册短信验证码短信', '')
ON CONFLICT ("Template_Key") DO NOTHING;
INSERT INTO "va_SMS_Interfaces" ("Interface_ID", "Interface_Name", "Interface_ConfigPage_URL", "Interface_NotifyPage_URL",
  "Interface_SendPage_URL", "Interface_VerificationCodeSendPage_URL", "Interface_Status", "Interface_Desc", "Interface_SendType",
  "Signature", "Signature_Position")
  SELECT 'yunsms', '云短信', '/plugins/sms/yunsms/config.aspx', '/plugins/sms/yunsms/biztransaction_notify.aspx', '/plugins/sms/yunsms/sms_send.aspx', '/plugins/sms/yunsms/vfycode_send.aspx', '1', '云短信网短信平台（文本短信）', '1', '示例公司', '1'
  WHERE NOT EXISTS (SELECT 1 FROM "va_SMS_Interfaces" WHERE "Interface_ID" = 'yunsms');
UPDATE "va_System_Params" SET "ConfigValue" = 'yunsms' WHERE "ConfigKey" = 'SMS_INTERFACE_ID' AND COALESCE("ConfigValue", '') = '';
