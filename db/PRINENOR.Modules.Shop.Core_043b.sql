-- 043 shop admin, the pages brought in last (payment methods, article image / member agreement / micro-shop QR code
-- settings, site templates, product import, tag products, sale image upload): their tables, the settings their pages
-- read, and their menu rows (module 43). Loads after PRINENOR.Modules.Shop.Core.sql (C sort), whose tables it fills.

-- the shop's long-text settings (SystemConfig.BizConfig2): the member agreement that 044's member_agreement.aspx shows
CREATE TABLE IF NOT EXISTS "va_Shop_System_Params2" ("ConfigKey" varchar(100) PRIMARY KEY, "ConfigValue" text);
INSERT INTO "va_Shop_System_Params2" ("ConfigKey", "ConfigValue") VALUES ('MEMBER_AGREEMENT', '') ON CONFLICT DO NOTHING;
-- article image sizes and watermark (basic/articleimage_config.aspx reads every key)
INSERT INTO "va_Shop_System_Params" ("ConfigKey", "ConfigValue") VALUES
  ('ARTICLE_IMAGE_S_SIZE', '100×100'), ('ARTICLE_IMAGE_M_SIZE', '300×300'), ('ARTICLE_IMAGE_L_SIZE', '800×800'),
  ('ARTICLE_IMAGE_WATERMARK_ENABLED', '0'), ('ARTICLE_IMAGE_WATERMARK_TYPE', '1'), ('ARTICLE_IMAGE_WATERMARK_TEXT', ''),
  ('ARTICLE_IMAGE_WATERMARK_TEXTSIZE', '14'), ('ARTICLE_IMAGE_WATERMARK_TEXTCOLOR', '#ffffff'),
  ('ARTICLE_IMAGE_WATERMARK_FONTFAMILY', 'Arial'), ('ARTICLE_IMAGE_WATERMARK_POSITION', '5'), ('ARTICLE_IMAGE_WATERMARK_OPACITY', '80')
ON CONFLICT DO NOTHING;

-- site templates (the folders under /shop/templates); standard is the one in use
CREATE TABLE IF NOT EXISTS "va_Shop_SiteTemplates" (
  "RID" serial PRIMARY KEY, "Template_Code" varchar(100), "Template_Name" varchar(200), "Category_ID" int DEFAULT 1,
  "Template_Image" varchar(300), "Template_Author" varchar(100), "Template_Intro" text, "Add_Date" timestamp);
INSERT INTO "va_Shop_SiteTemplates" ("Template_Code", "Template_Name", "Category_ID", "Template_Image", "Template_Author", "Template_Intro", "Add_Date")
  SELECT 'standard', '标准模板', 1, '', '', '', now() WHERE NOT EXISTS (SELECT 1 FROM "va_Shop_SiteTemplates" WHERE "Template_Code" = 'standard');

-- the products of a tag
CREATE TABLE IF NOT EXISTS "va_Shop_ProductTag_Products" ("Tag_ID" int, "Product_ID" int, PRIMARY KEY ("Tag_ID", "Product_ID"));

-- system pay types bound to the online payment interfaces (030, 035), which the shop's payment methods offer
INSERT INTO "va_Payments" ("PayType_Code", "PayType_Name", "Payment_Interface_ID", "Is_SysDefine", "Is_Show", "Status")
SELECT v.* FROM (VALUES ('30', '支付宝', 'zhifubao_PC', '1', '1', '1'), ('41', '微信扫码支付', 'weixin_NATIVE', '1', '1', '1')) v
WHERE NOT EXISTS (SELECT 1 FROM "va_Payments" p WHERE p."PayType_Code" = v.column1);

INSERT INTO "va_UPMS_Privileges" ("PrivilegeID", "ParentID", "ModuleID", "PrivilegeName", "PrivilegeDesc", "DefaultPageURL", "Icon", "GroupNum", "SortIndex") VALUES
  (43101, 4310, 43, '从Excel导入', '商城-商品从Excel导入', '/shop/admin/commodity/product_import2.aspx', '', '2', 1),
  (43301, 4330, 43, '支付方式', '商城-支付方式', '/shop/admin/sale/payment_editlist.aspx', '', '2', 2),
  (43501, 4350, 43, '文章图片', '商城-文章图片设置', '/shop/admin/basic/articleimage_config.aspx', '', '1', 6),
  (43502, 4350, 43, '会员注册协议', '商城-会员注册协议', '/shop/admin/basic/member_agreement.aspx', '', '1', 7),
  (43503, 4350, 43, '微商城二维码', '商城-微商城二维码', '/shop/admin/basic/microshop_qrcode_config.aspx', '', '1', 8),
  (43504, 4350, 43, '更换模板', '商城-更换模板', '/shop/admin/basic/sitetemplate_change.aspx', '', '2', 1),
  (43505, 4350, 43, '导入模板', '商城-导入模板', '/shop/admin/basic/sitetemplate_import.aspx', '', '2', 2)
ON CONFLICT DO NOTHING;
