-- 043 PRINENOR.Modules.Shop.Admin: the tables of the ad pages (ads and ad zones, with the columns of Shop.Core's
-- CM models), the first ad zone, and the menu rows of the product tag, ad, logo and product image pages (module 43).
CREATE TABLE IF NOT EXISTS "va_Shop_AdZones" (
  "Zone_ID" serial PRIMARY KEY,
  "Zone_Name" varchar(100),
  "Zone_Image" varchar(200),
  "Zone_Width" int DEFAULT 0,
  "Zone_Height" int DEFAULT 0,
  "Zone_Desc" varchar(500),
  "Status" varchar(10) DEFAULT '1'
);
CREATE TABLE IF NOT EXISTS "va_Shop_Ads" (
  "Ad_ID" serial PRIMARY KEY,
  "Zone_ID" int,
  "Ad_Name" varchar(200),
  "Ad_Image" varchar(200),
  "Ad_BgImage" varchar(200),
  "Ad_Link" varchar(500),
  "Ad_BeginTime" timestamp,
  "Ad_EndTime" timestamp,
  "Order_Index" int DEFAULT 0,
  "Hits" int DEFAULT 0,
  "Status" varchar(10) DEFAULT '1'
);
INSERT INTO "va_Shop_AdZones" ("Zone_ID", "Zone_Name", "Zone_Width", "Zone_Height", "Zone_Desc", "Status")
  VALUES (1, '首页主广告', 1200, 400, '商城首页与列表页顶部的轮播广告', '1') ON CONFLICT DO NOTHING;
SELECT setval(pg_get_serial_sequence('"va_Shop_AdZones"', 'Zone_ID'), greatest(1, (SELECT max("Zone_ID") FROM "va_Shop_AdZones")));

INSERT INTO "va_UPMS_Privileges" ("PrivilegeID", "ParentID", "ModuleID", "PrivilegeName", "PrivilegeDesc", "DefaultPageURL", "Icon", "GroupNum", "SortIndex") VALUES
  (4312, 4310, 43, '商品标签', '商城-商品标签', '/shop/admin/commodity/producttag_editlist.aspx', '', '1', 2),
  (4324, 4320, 43, '首页广告', '商城-首页广告', '/shop/admin/cm/ad_editlist.aspx?zoneID=1', '', '1', 4),
  (4354, 4350, 43, '网站Logo', '商城-网站Logo', '/shop/admin/basic/system_logo_change.aspx', '', '1', 4),
  (4355, 4350, 43, '商品图片', '商城-商品图片设置', '/shop/admin/basic/productimage_config.aspx', '', '1', 5)
ON CONFLICT DO NOTHING;
