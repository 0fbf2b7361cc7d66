-- 037 PRINENOR.Modules.Plugins.SMS.Aliyun: 阿里云短信接口配置、短信模板（模板编号为阿里云的模板 CODE，内容用页面发送的 ${参数名}）与短信接口登记
CREATE TABLE IF NOT EXISTS "va_SMS_Interface_Aliyun_Settings" (
  "AccessKeyId" varchar(200),
  "AccessKeySecret" varchar(200),
  "Signature" varchar(200)
);
CREATE TABLE IF NOT EXISTS "va_SMS_Interface_Aliyun_SMSTemplates" (
  "Template_Key" varchar(100) PRIMARY KEY,
  "Template_Value" text,
  "Template_Desc" varchar(500),
  "Template_ID" varchar(100)
);

-- 配置只有一行（Setting 读 TOP 1、更新不带条件）：本机短信网关替身（stubs/SmsGateway）的测试账号
INSERT INTO "va_SMS_Interface_Aliyun_Settings" ("AccessKeyId", "AccessKeySecret", "Signature")
  SELECT 'LTAILocalKey0001', 'LocalSecret0001', '示例公司' WHERE NOT EXISTS (SELECT 1 FROM "va_SMS_Interface_Aliyun_Settings");
INSERT INTO "va_SMS_Interface_Aliyun_SMSTemplates" ("Template_Key", "Template_Value", "Template_Desc", "Template_ID") VALUES
  ('MEMBER_CHANGECARD_NOTIFICATION_MSG', '尊敬的${MemberName}，您的会员卡已于${DateTime}补办，新卡号${NewCardNo}。', '会员补卡通知短信', 'SMS_154950901'),
  ('MEMBER_CHANGELEVEL_NOTIFICATION_MSG', '尊敬的${MemberName}，您的会员级别已于${DateTime}由${OldLevelName}变更为${NewLevelName}。', '会员级别变更通知短信', 'SMS_154950902'),
  ('MEMBER_LEVELUPGRADE_NOTIFICATION_MSG', '尊敬的${MemberName}，恭喜您于${DateTime}升级为${NewLevelName}。', '会员升级通知短信', 'SMS_154950903'),
  ('MEMBER_FREEZE_NOTIFICATION_MSG', '尊敬的${MemberName}，您的会员卡已于${DateTime}挂失。', '会员卡挂失通知短信', 'SMS_154950904'),
  ('MEMBER_UNFREEZE_NOTIFICATION_MSG', '尊敬的${MemberName}，您的会员卡已于${DateTime}取消挂失。', '会员卡取消挂失通知短信', 'SMS_154950905'),
  ('WALLETCHARGE_NOTIFICATION_MSG', '尊敬的${MemberName}，您于${DateTime}充值${ChargeAmount}元（实付${PayAmount}元，赠送${DonateAmount}元），账户余额${AccountBalance}元。', '会员充值通知短信', 'SMS_154950906'),
  ('WALLETWITHDRAW_NOTIFICATION_MSG', '尊敬的${MemberName}，您于${DateTime}提现${WithdrawAmount}元，账户余额${AccountBalance}元。', '会员提现通知短信', 'SMS_154950907'),
  ('CONSUMECHARGE_NOTIFICATION_MSG', '尊敬的${MemberName}，您于${DateTime}消费${ConsumeAmount}元（${PayTypeName}），获赠积分${DonatePoints}，账户余额${AccountBalance}元，积分余额${AccountPoints}。', '普通消费通知短信', 'SMS_154950908'),
  ('CONSUME_POINTCARD_CHARGE_NOTIFICATION_MSG', '尊敬的${MemberName}，您于${DateTime}使用${PointCardName}${PointCardConsumeQuantity}次，剩余${RemanentQuantity}次，获赠积分${DonatePoints}，积分余额${AccountPoints}。', '计次卡划次消费通知短信', 'SMS_154950909'),
  ('CONSUME_POINT_CHARGE_NOTIFICATION_MSG', '尊敬的${MemberName}，您于${DateTime}消费，获赠积分${DonatePoints}，账户余额${AccountBalance}元，积分余额${AccountPoints}。', '普通划次消费通知短信', 'SMS_154950910'),
  ('CONSUME_SIMPLE_CHARGE_NOTIFICATION_MSG', '尊敬的${MemberName}，您于${DateTime}消费${ConsumeAmount}元（${PayTypeName}），获赠积分${DonatePoints}，账户余额${AccountBalance}元，积分余额${AccountPoints}。', '快速消费/收银通知短信', 'SMS_154950911'),
  ('DONATE_CHARGEITEM_NOTIFICATION_MSG', '尊敬的${MemberName}，您于${DateTime}获赠${DonateItemsDesc}。', '赠送商品/服务项目通知短信', 'SMS_154950912'),
  ('DONATE_GIFT_NOTIFICATION_MSG', '尊敬的${MemberName}，您于${DateTime}获赠礼品${DonateItemsDesc}。', '赠送礼品通知短信', 'SMS_154950913'),
  ('DONATE_POINT_NOTIFICATION_MSG', '尊敬的${MemberName}，您于${DateTime}获赠积分${DonatePoints}，积分余额${AccountPoints}。', '赠送积分通知短信', 'SMS_154950914'),
  ('DONATE_VOUCHER_NOTIFICATION_MSG', '尊敬的${MemberName}，您于${DateTime}获赠${VoucherFaceValue}元代金券，有效期至${VoucherExpireDate}。', '赠送代金券通知短信', 'SMS_154950915'),
  ('GIFTEXCHANGE_NOTIFICATION_MSG', '尊敬的${MemberName}，您于${DateTime}兑换了${ExchangeItemsDesc}，消耗积分${CostPoints}，积分余额${AccountPoints}。', '礼品兑换通知短信', 'SMS_154950916'),
  ('SERVICEEXPIRE_NOTIFICATION_MSG', '尊敬的${MemberName}，您的${ProductName}服务将于${ExpireDate}到期。', '售后服务到期通知短信', 'SMS_154950917'),
  ('MEMBER_REG_VERIFICATIONCODE_MSG', '您的验证码是${VerificationCode}，15分钟内有效，请勿泄露。', '会员注册短信验证码短信', 'SMS_154950918')
ON CONFLICT ("Template_Key") DO NOTHING;
INSERT INTO "va_SMS_Interfaces" ("Interface_ID", "Interface_Name", "Interface_ConfigPage_URL", "Interface_NotifyPage_URL",
  "Interface_SendPage_URL", "Interface_VerificationCodeSendPage_URL", "Interface_Status", "Interface_Desc", "Interface_SendType",
  "Signature", "Signature_Position")
  SELECT 'aliyun', '阿里云短信', '/plugins/sms/aliyun/config.aspx', '/plugins/sms/aliyun/biztransaction_notify.aspx', '/plugins/sms/aliyun/sms_send.aspx', '/plugins/sms/aliyun/vfycode_send.aspx', '1', '阿里云通信短信服务（模板短信）', '2', '示例公司', '1'
  WHERE NOT EXISTS (SELECT 1 FROM "va_SMS_Interfaces" WHERE "Interface_ID" = 'aliyun');
