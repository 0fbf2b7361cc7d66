-- 021/022 ObneVel member centre (desktop /modules/mycenter/, mobile /modules/mycentermobile/).
-- Its pages read 009's member tables and 018's tables (charge books, wallet, point cards, vouchers, gift shop,
-- announcements); this file holds what only the member centre needs to start.

-- The member centre is open (018's SystemConfig holds MyCenter_Enabled true by default; 013's start row has it
-- closed, and the page that switches it, 017's basic/config.memerplat_config.aspx, is not in the build yet).
UPDATE "va_System_Params" SET "ConfigValue" = '1' WHERE "ConfigKey" = 'MYCENTER_ENABLED';

-- A member to sign in with (no page in the build registers members yet): mobile 13800000001, no password stored,
-- so the login takes the mobile number's last six digits (000001). Balance and points 0, with their check codes
-- (MemberAccountGuard: SHA256 of "MemberID|amount|key", upper-case hex).
INSERT INTO "va_Member_BasicInfo" ("MemberID", "Member_Name", "Sex", "BirthDate", "MobileNo", "CardNo", "Level_Code",
    "Account_Balance", "Account_Points", "Create_Date", "Operate_Date", "Shop_Code", "Shop_Name", "Status", "Remark",
    "AccountBalance_Verification_Code", "AccountPoints_Verification_Code", "Got_MemberCard_Date", "Last_Charge_Date",
    "Last_Consume_Date", "Last_Login_Date", "Membership_ExpirationDate")
  SELECT '10000001', '会员一', '男', '1900-01-01', '13800000001', '10000001', '01', 0, 0, now(), now(), '001', '总店', '1', '',
    upper(encode(sha256(convert_to('10000001|0.00|YOUR_MEMBER_ACCOUNT_VERIFICATION_KEY', 'UTF8')), 'hex')),
    upper(encode(sha256(convert_to('10000001|0|YOUR_MEMBER_ACCOUNT_VERIFICATION_KEY', 'UTF8')), 'hex')),
    now(), '1900-01-01', '1900-01-01', '1900-01-01', '9999-12-31'
  WHERE NOT EXISTS (SELECT 1 FROM "va_Member_BasicInfo" WHERE "MemberID" = '10000001');
