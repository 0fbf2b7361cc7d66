-- 017 ObneVel admin web: the frame's menus and privileges for the module's pages (served under /modules/member/,
-- the folder its own pages name for their uploads), module 17, privileges 1700-1799.
-- The module's tables are 018's (db/018_obnevel_core.sql).

INSERT INTO "va_UPMS_Modules" ("ModuleID", "ModuleName", "SortIndex") VALUES
  (17, '会员管理', 2)
ON CONFLICT DO NOTHING;

INSERT INTO "va_UPMS_Privileges" ("PrivilegeID", "ParentID", "ModuleID", "PrivilegeName", "PrivilegeDesc", "DefaultPageURL", "Icon", "GroupNum", "SortIndex") VALUES
  (1700, 0, 17, '基础资料', '基础资料', '', 'icon-basic', '1', 1),
  (1701, 1700, 17, '门店', '基础资料-门店', '/modules/member/basic/shop_editlist.aspx', '', '1', 1),
  (1702, 1700, 17, '员工', '基础资料-员工', '/modules/member/basic/employee_editlist.aspx', '', '1', 2),
  (1703, 1700, 17, '计量单位', '基础资料-计量单位', '/modules/member/basic/unit_editlist.aspx', '', '1', 3),
  (1704, 1700, 17, '会员等级', '基础资料-会员等级', '/modules/member/basic/memberlevel_editlist.aspx', '', '1', 4),
  (1705, 1700, 17, '快递公司', '基础资料-快递公司', '/modules/member/basic/expresscompany_editlist.aspx', '', '1', 5),
  (1706, 1700, 17, '业务通知模板', '基础资料-业务通知模板', '/modules/member/basic/system_biztransaction_notify_template_edit.aspx', '', '2', 1),
  (1707, 1700, 17, '系统设置', '基础资料-系统设置', '/modules/member/basic/system_config.aspx', '', '2', 2),
  (1710, 0, 17, '会员', '会员', '', 'icon-member', '1', 2),
  (1711, 1710, 17, '会员登记', '会员-会员登记', '/modules/member/member/member_register.aspx', '', '1', 1),
  (1712, 1710, 17, '会员列表', '会员-会员列表', '/modules/member/member/member_editlist.aspx', '', '1', 2),
  (1713, 1710, 17, '会员导入', '会员-会员导入', '/modules/member/member/member_import.aspx', '', '1', 3),
  (1714, 1710, 17, '会员操作日志', '会员-会员操作日志', '/modules/member/member/member_managelog_editlist.aspx', '', '1', 4),
  (1720, 0, 17, '充值', '充值', '', 'icon-charge', '1', 3),
  (1721, 1720, 17, '会员充值', '充值-会员充值', '/modules/member/charge/member_charge.aspx', '', '1', 1),
  (1722, 1720, 17, '充值单', '充值-充值单', '/modules/member/charge/walletcharge.editlist.aspx', '', '1', 2),
  (1723, 1720, 17, '余额提现', '充值-余额提现', '/modules/member/charge/wallet_withdraw.aspx', '', '2', 1),
  (1724, 1720, 17, '提现单', '充值-提现单', '/modules/member/charge/wallet_withdraw_editlist.aspx', '', '2', 2),
  (1730, 0, 17, '消费', '消费', '', 'icon-consume', '1', 4),
  (1731, 1730, 17, '消费结算', '消费-消费结算', '/modules/member/consume/charge_v2.aspx', '', '1', 1),
  (1732, 1730, 17, '快速消费', '消费-快速消费', '/modules/member/consume/quickcharge.aspx', '', '1', 2),
  (1733, 1730, 17, '消费单', '消费-消费单', '/modules/member/consume/chargebook_editlist.aspx', '', '1', 3),
  (1734, 1730, 17, '消费明细', '消费-消费明细', '/modules/member/consume/charge_item_editlist.aspx', '', '1', 4),
  (1735, 1730, 17, '计次卡消费', '消费-计次卡消费', '/modules/member/consume/pointcard_charge.aspx', '', '2', 1),
  (1736, 1730, 17, '计次卡消费单', '消费-计次卡消费单', '/modules/member/consume/pointcard_chargebook_editlist.aspx', '', '2', 2),
  (1737, 1730, 17, '积分消费', '消费-积分消费', '/modules/member/consume/normalpoint_charge.aspx', '', '2', 3),
  (1738, 1730, 17, '积分消费单', '消费-积分消费单', '/modules/member/consume/normalpoint_chargebook_editlist.aspx', '', '2', 4),
  (1739, 1730, 17, '收费项目组', '消费-收费项目组', '/modules/member/consume/charge_group_editlist.aspx', '', '3', 1),
  (1740, 1730, 17, '日结', '消费-日结', '/modules/member/consume/dayaccountinfo.aspx', '', '3', 2),
  (1741, 1730, 17, '营业日报', '消费-营业日报', '/modules/member/consume/master_dayreport.aspx', '', '3', 3),
  (1750, 0, 17, '计次卡', '计次卡', '', 'icon-pointcard', '1', 5),
  (1751, 1750, 17, '计次卡', '计次卡-计次卡', '/modules/member/pointcard/pointcard_editlist.aspx', '', '1', 1),
  (1752, 1750, 17, '售卡', '计次卡-售卡', '/modules/member/pointcard/pointcard_sale.aspx', '', '1', 2),
  (1753, 1750, 17, '售卡单', '计次卡-售卡单', '/modules/member/pointcard/pointcard_sale_editlist.aspx', '', '1', 3),
  (1760, 0, 17, '代金券', '代金券', '', 'icon-voucher', '1', 6),
  (1761, 1760, 17, '代金券', '代金券-代金券', '/modules/member/voucher/voucher_editlist.aspx', '', '1', 1),
  (1762, 1760, 17, '代金券实例', '代金券-代金券实例', '/modules/member/voucher/voucher_instances.aspx', '', '1', 2),
  (1763, 1760, 17, '门店代金券', '代金券-门店代金券', '/modules/member/voucher/shopvoucher_editlist.aspx', '', '1', 3),
  (1770, 0, 17, '短信', '短信', '', 'icon-sms', '1', 7),
  (1771, 1770, 17, '发送短信', '短信-发送短信', '/modules/member/sms/sms_send.aspx', '', '1', 1),
  (1772, 1770, 17, '自由发送', '短信-自由发送', '/modules/member/sms/sms_send_free.aspx', '', '1', 2),
  (1773, 1770, 17, '生日祝福', '短信-生日祝福', '/modules/member/sms/member_birthday_greet.aspx', '', '1', 3),
  (1774, 1770, 17, '通讯录分类', '短信-通讯录分类', '/modules/member/sms/sms_telbookcontactcategory_editlist.aspx', '', '1', 4),
  (1780, 0, 17, '日志', '日志', '', 'icon-log', '1', 8),
  (1781, 1780, 17, '登录日志', '日志-登录日志', '/modules/member/log/operator_loginlog_list.aspx', '', '1', 1),
  (1790, 0, 17, '个人设置', '个人设置', '', 'icon-user', '1', 9),
  (1791, 1790, 17, '常用菜单', '个人设置-常用菜单', '/modules/member/userpreferences/favmenu_editlist.aspx', '', '1', 2)
ON CONFLICT DO NOTHING;

-- 操作员角色：会员登记、会员列表、会员充值、消费结算、发送短信
INSERT INTO "va_UPMS_RolePrivileges" ("RoleID", "PrivilegeID") VALUES
  (2, 1710), (2, 1711), (2, 1712), (2, 1720), (2, 1721), (2, 1730), (2, 1731), (2, 1770), (2, 1771)
ON CONFLICT DO NOTHING;
