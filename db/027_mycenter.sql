-- 027/028 PRINENOR.Modules.MyCenter(Mobile): 会员中心（桌面、移动）
-- The member centre and member self-registration are switched on (013 ships both switches off).
UPDATE "va_System_Params" SET "ConfigValue" = '1' WHERE "ConfigKey" IN ('MYCENTER_ENABLED', 'MEMBER_REG_ENABLED');
