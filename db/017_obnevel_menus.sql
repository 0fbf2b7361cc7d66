-- 017 ObneVel admin web, menu rows of more pages: the gift exchange orders page (sale/gift_exchange_editlist, its cancel with the
-- exchange notice) in the 营销 menu.
INSERT INTO "va_UPMS_Privileges" ("PrivilegeID", "ParentID", "ModuleID", "PrivilegeName", "PrivilegeDesc", "DefaultPageURL", "Icon", "GroupNum", "SortIndex") VALUES
  (1858, 1850, 17, '礼品兑换单', '营销-礼品兑换单', '/modules/member/sale/gift_exchange_editlist.aspx', '', '2', 2)
ON CONFLICT DO NOTHING;

-- customer/debt_editlist (a page: its code-behind is a list page; the consume pages' 挂账 bills) in the 查询 menu
INSERT INTO "va_UPMS_Privileges" ("PrivilegeID", "ParentID", "ModuleID", "PrivilegeName", "PrivilegeDesc", "DefaultPageURL", "Icon", "GroupNum", "SortIndex") VALUES
  (1877, 1860, 17, '挂账单', '查询-挂账单', '/modules/member/customer/debt_editlist.aspx', '', '3', 5)
ON CONFLICT DO NOTHING;

-- goods/chargeitem_donate_editlist (the charge item donation bills) beside 项目赠送
INSERT INTO "va_UPMS_Privileges" ("PrivilegeID", "ParentID", "ModuleID", "PrivilegeName", "PrivilegeDesc", "DefaultPageURL", "Icon", "GroupNum", "SortIndex") VALUES
  (1812, 1800, 17, '项目赠送单', '商品服务-项目赠送单', '/modules/member/goods/chargeitem_donate_editlist.aspx', '', '2', 6)
ON CONFLICT DO NOTHING;
