-- 026 PRINENOR.Modules.MobileVerify: 手机验证码
CREATE TABLE IF NOT EXISTS "va_Mobile_VerificationCodes" (
  "RID" serial PRIMARY KEY,
  "Biz_Type" varchar(10),
  "MobileNo" varchar(50),
  "VerificationCode" varchar(20),
  "Create_Date" timestamp,
  "Expire_Date" timestamp
);
