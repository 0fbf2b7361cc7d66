-- 015 FX web: the user and privilege tables of Dalrora.UPMS.API (operators, roles, modules, menu privileges),
-- the menus the frame shows for the pages of 015, and one operator who can sign in.

CREATE TABLE IF NOT EXISTS "va_UPMS_Roles" (
  "RoleID" serial PRIMARY KEY, "RoleName" varchar(100), "IsAdministrator" smallint DEFAULT 0, "CanExportData" smallint DEFAULT 0);
-- Password: SecurityHelper.Encrypt(pwd, CryptProvider.MD5); State: UserAccountState (0 正常, 1 停用, 2 冻结)
CREATE TABLE IF NOT EXISTS "va_UPMS_Users" (
  "UserID" varchar(50) PRIMARY KEY, "Password" varchar(64), "EmployeeNo" varchar(50), "State" int DEFAULT 0, "RoleID" int);
CREATE TABLE IF NOT EXISTS "va_UPMS_Modules" (
  "ModuleID" int PRIMARY KEY, "ModuleName" varchar(100), "SortIndex" int DEFAULT 0);
-- ParentID=0: 一级菜单（功能）；其余为其下的菜单项，按 GroupNum 分组
CREATE TABLE IF NOT EXISTS "va_UPMS_Privileges" (
  "PrivilegeID" int PRIMARY KEY, "ParentID" int DEFAULT 0, "ModuleID" int, "PrivilegeName" varchar(100),
  "PrivilegeDesc" varchar(200), "DefaultPageURL" varchar(500), "Icon" varchar(200), "GroupNum" varchar(20),
  "SortIndex" int DEFAULT 0);
CREATE TABLE IF NOT EXISTS "va_UPMS_RolePrivileges" (
  "RoleID" int, "PrivilegeID" int, PRIMARY KEY ("RoleID", "PrivilegeID"));

INSERT INTO "va_UPMS_Roles" ("RoleID", "RoleName", "IsAdministrator", "CanExportData") VALUES
  (1, '系统管理员', 1, 1),
  (2, '操作员', 0, 0)
ON CONFLICT DO NOTHING;
SELECT setval(pg_get_serial_sequence('"va_UPMS_Roles"', 'RoleID'), (SELECT max("RoleID") FROM "va_UPMS_Roles"));

INSERT INTO "va_UPMS_Modules" ("ModuleID", "ModuleName", "SortIndex") VALUES
  (1, '系统管理', 1)
ON CONFLICT DO NOTHING;

INSERT INTO "va_UPMS_Privileges" ("PrivilegeID", "ParentID", "ModuleID", "PrivilegeName", "PrivilegeDesc", "DefaultPageURL", "Icon", "GroupNum", "SortIndex") VALUES
  (100, 0, 1, '系统工具', '系统工具', '', 'icon-setting', '1', 1),
  (101, 100, 1, '数据库备份', '系统工具-数据库备份', '/admin/tools/database_backup_editlist.aspx', '', '1', 1),
  (102, 100, 1, '备份记录', '系统工具-备份记录', '/admin/tools/database_backup_list.aspx', '', '1', 2),
  (103, 100, 1, '备份操作日志', '系统工具-备份操作日志', '/admin/tools/database_backup_oprlogs.aspx', '', '1', 3),
  (104, 100, 1, '备份设置', '系统工具-备份设置', '/admin/tools/database_backup_config.aspx', '', '1', 4),
  (105, 100, 1, '二维码生成', '系统工具-二维码生成', '/admin/tools/qrcode.aspx', '', '2', 1),
  (110, 0, 1, '个人设置', '个人设置', '', 'icon-user', '1', 2),
  (111, 110, 1, '常用菜单', '个人设置-常用菜单', '/userpreferences/favmenu_editlist.aspx', '', '1', 1),
  (112, 110, 1, '顶部菜单', '个人设置-顶部菜单', '/userpreferences/topestmenu_editlist.aspx', '', '1', 2)
ON CONFLICT DO NOTHING;

-- 操作员角色：二维码生成与个人设置
INSERT INTO "va_UPMS_RolePrivileges" ("RoleID", "PrivilegeID") VALUES
  (2, 100), (2, 105), (2, 110), (2, 111), (2, 112)
ON CONFLICT DO NOTHING;

-- 可登录的操作员：admin / 123456，对应员工 0000（db/013_fx_core.sql）
INSERT INTO "va_UPMS_Users" ("UserID", "Password", "EmployeeNo", "State", "RoleID") VALUES
  ('admin', 'E10ADC3949BA59ABBE56E057F20F883E', '0000', 0, 1)
ON CONFLICT DO NOTHING;
