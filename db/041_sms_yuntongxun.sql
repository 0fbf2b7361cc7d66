-- 041 PRINENOR.Modules.Plugins.SMS.Yuntongxun: 容联云通讯接口配置、短信模板（模板编号为平台的模板 ID，内容用平台的 {1}、{2}… 参数，
-- 页面按发送的参数顺序 string.Format 记入发送单）与短信接口登记
CREATE TABLE IF NOT EXISTS "va_SMS_Interface_Yuntongxun_Settings" (
  "MainAccount_SID" varchar(100),
  "MainAccount_Token" varchar(200),
  "App_ID" varchar(100),
  "Rest_Address" varchar(200),
  "Rest_Port" varchar(20),
  "Signature" varchar(200),
  "Signature_Position" varchar(200)
);
CREATE TABLE IF NOT EXISTS "va_SMS_Interface_Yuntongxun_SMSTemplates" (
  "Template_Key" varchar(100) PRIMARY KEY,
  "Template_Value" text,
  "Template_Desc" varchar(500),
  "Template_ID" varchar(100)
);

-- REST 地址为本机短信网关替身（stubs/SmsGateway，端口由 scripts/db-start.sh 的 SMS_PORT 给出）与其测试账号
INSERT INTO "va_SMS_Interface_Yuntongxun_Settings" ("MainAccount_SID", "MainAccount_Token", "App_ID", "Rest_Address", "Rest_Port",
  "Signature", "Signature_Position")
  SELECT '8aLocalAccountSid0001', 'LocalAuthToken0001', '8aLocalAppId0001', 'http://127.0.0.1', :'sms_port', '示例公司', '1'
  WHERE NOT EXISTS (SELECT 1 FROM "va_SMS_Interface_Yuntongxun_Settings");
INSERT INTO "va_SMS_Interface_Yuntongxun_SMSTemplates" ("Template_Key", "Template_Value", "Template_Desc", "Template_ID") VALUES
  ('MEMBER_CHANGECARD_NOTIFICATION_MSG', '尊敬的{1}，您的会员卡已于{2}在{4}补办，新卡号{3}。', '会员补卡通知短信', '100001'),
  ('MEMBER_CHANGELEVEL_NOTIFICATION_MSG', '尊敬的{1}，您的会员级别已于{2}在{5}由{3}变更为{4}。', '会员级别变更通知短信', '100002'),
  ('MEMBER_LEVELUPGRADE_NOTIFICATION_MSG', '尊敬的{1}，恭喜您于{2}在{4}升级为{3}。', '会员升级通知短信', '100003'),
  ('MEMBER_FREEZE_NOTIFICATION_MSG', '尊敬的{1}，您的会员卡已于{2}在{3}挂失。', '会员卡挂失通知短信', '100004'),
  ('MEMBER_UNFREEZE_NOTIFICATION_MSG', '尊敬的{1}，您的会员卡已于{2}在{3}取消挂失。', '会员卡取消挂失通知短信', '100005'),
  ('WALLETCHARGE_NOTIFICATION_MSG', '尊敬的{1}，您于{2}在{7}充值{3}元（实付{4}元，赠送{5}元），账户余额{6}元。', '会员充值通知短信', '100006'),
  ('WALLETWITHDRAW_NOTIFICATION_MSG', '尊敬的{1}，您于{2}在{5}提现{3}元，账户余额{4}元。', '会员提现通知短信', '100007'),
  ('CONSUMECHARGE_NOTIFICATION_MSG', '尊敬的{1}，您于{2}在{8}消费{3}元（{4}），获赠积分{5}，账户余额{6}元，积分余额{7}。', '普通消费通知短信', '100008'),
  ('CONSUME_POINTCARD_CHARGE_NOTIFICATION_MSG', '尊敬的{1}，您于{2}在{8}使用{3}{4}次，剩余{5}次，获赠积分{6}，积分余额{7}。', '计次卡划次消费通知短信', '100009'),
  ('CONSUME_POINT_CHARGE_NOTIFICATION_MSG', '尊敬的{1}，您于{2}在{6}消费，获赠积分{3}，账户余额{4}元，积分余额{5}。', '普通划次消费通知短信', '100010'),
  ('CONSUME_SIMPLE_CHARGE_NOTIFICATION_MSG', '尊敬的{1}，您于{2}在{8}消费{3}元（{4}），获赠积分{5}，账户余额{6}元，积分余额{7}。', '快速消费/收银通知短信', '100011'),
  ('DONATE_CHARGEITEM_NOTIFICATION_MSG', '尊敬的{1}，您于{2}在{4}获赠{3}。', '赠送商品/服务项目通知短信', '100012'),
  ('DONATE_GIFT_NOTIFICATION_MSG', '尊敬的{1}，您于{2}在{4}获赠礼品{3}。', '赠送礼品通知短信', '100013'),
  ('DONATE_POINT_NOTIFICATION_MSG', '尊敬的{1}，您于{2}在{5}获赠积分{3}，账户余额{4}元。', '赠送积分通知短信', '100014'),
  ('DONATE_VOUCHER_NOTIFICATION_MSG', '尊敬的{1}，您于{2}在{5}获赠{3}元代金券，有效期至{4}。', '赠送代金券通知短信', '100015'),
  ('GIFTEXCHANGE_NOTIFICATION_MSG', '尊敬的{1}，您于{2}在{6}兑换了{3}，消耗积分{4}，积分余额{5}。', '礼品兑换通知短信', '100016'),
  ('SERVICEEXPIRE_NOTIFICATION_MSG', '尊敬的{1}，您的{2}服务将于{3}到期。', '售后服务到期通知短信', '100017'),
  ('MEMBER_REG_VERIFICATIONCODE_MSG', '您的验证码是{1}，{2}分钟内有效，请勿泄露。', '会员注册短信验证码短信', '100018')
ON CONFLICT ("Template_Key") DO NOTHING;
INSERT INTO "va_SMS_Interfaces" ("Interface_ID", "Interface_Name", "Interface_ConfigPage_URL", "Interface_NotifyPage_URL",
  "Interface_SendPage_URL", "Interface_VerificationCodeSendPage_URL", "Interface_Status", "Interface_Desc", "Interface_SendType",
  "Signature", "Signature_Position")
  SELECT 'yuntongxun', '容联云通讯', '', '/plugins/sms/yuntongxun/biztransaction_notify.aspx', '', '/plugins/sms/yuntongxun/vfycode_send.aspx', '1', '容联云通讯短信平台（模板短信）', '2', '示例公司', '1'
  WHERE NOT EXISTS (SELECT 1 FROM "va_SMS_Interfaces" WHERE "Interface_ID" = 'yuntongxun');
