-- 027/028 PRINENOR.Modules.MyCenter(Mobile): 会员中心（桌面、移动）
-- The member centre, member self-registration, members editing their own data and their withdrawal requests are switched on (013 ships them off).
UPDATE "va_System_Params" SET "ConfigValue" = '1' WHERE "ConfigKey" IN ('MYCENTER_ENABLED', 'MEMBER_REG_ENABLED', 'MEMBER_CAN_EDITPERSONALINFO', 'MEMBER_WITHDRAW_ENABLED');
-- The member centre's shop list reads each shop's city input code (its first letter groups the shops); the seeded shop has none.
UPDATE "va_Shops" SET "City_InputCode" = '' WHERE "City_InputCode" IS NULL;
