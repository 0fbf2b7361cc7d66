-- PRINENOR.Modules.Shop.Core (shared part, no number): the shop's tables (orders, cart, products, categories, brands,
-- product types with attributes/specs, promotions, flash sales, hot keywords, shop payments, nav menu items, shop
-- settings) with the columns of Shop.Core's models, and the rows the shop's jobs need to start.
CREATE TABLE IF NOT EXISTS "va_Shop_OrderOprLogs" (
  "RID" serial PRIMARY KEY,
  "Order_ID" int,
  "Operator_Type" varchar(10),
  "Operator_Code" varchar(50),
  "Operator_Name" varchar(100),
  "Opr_Date" timestamp,
  "Opr_Desc" varchar(500)
);
CREATE TABLE IF NOT EXISTS "va_Shop_OrderRefundOprLogs" (
  "RID" serial PRIMARY KEY,
  "Refund_ID" int,
  "Operator_Type" varchar(10),
  "Operator_Code" varchar(50),
  "Operator_Name" varchar(100),
  "Opr_Date" timestamp,
  "Opr_Desc" varchar(500),
  "Opr_IP" varchar(50)
);

CREATE TABLE IF NOT EXISTS "va_Shop_Orders" (
  "Order_ID" serial PRIMARY KEY, "Order_No" varchar(50), "Order_Type" varchar(10), "MemberID" varchar(50), "Member_Name" varchar(100),
  "Order_Charges" numeric(18,2) DEFAULT 0, "Product_Costs" numeric(18,2) DEFAULT 0, "Shipping_Costs" numeric(18,2) DEFAULT 0,
  "Payment_Costs" numeric(18,2) DEFAULT 0, "Other_Costs" numeric(18,2) DEFAULT 0, "Coupon_Discounts" numeric(18,2) DEFAULT 0,
  "Activity_Discounts" numeric(18,2) DEFAULT 0, "PayType_Code" varchar(50), "PayType_Name" varchar(100), "Payment_Interface_ID" varchar(50),
  "OrderTransaction_Type" varchar(10), "Is_Payed" varchar(1) DEFAULT '0', "Payed_Date" timestamp, "PaymentPlat_Trade_No" varchar(100),
  "ShippingWay_ID" varchar(20), "ShippingWay_Name" varchar(100), "Weight" numeric(18,2) DEFAULT 0, "ShippingChargeTemplate_ID" int DEFAULT 0,
  "ShipTo_Customer_Name" varchar(100), "ShipTo_Customer_Mobile" varchar(50), "ShipTo_Customer_Phone" varchar(50), "ShipTo_Customer_Email" varchar(100),
  "ShipTo_Province_Code" varchar(20), "ShipTo_Province_Name" varchar(50), "ShipTo_City_Code" varchar(20), "ShipTo_City_Name" varchar(50),
  "ShipTo_District_Code" varchar(20), "ShipTo_District_Name" varchar(50), "ShipTo_Address" varchar(300),
  "Express_Company_Code" varchar(50), "Express_Company_Name" varchar(100), "Express_TrackingNo" varchar(100), "Is_Shipped" varchar(1) DEFAULT '0',
  "Shipped_Date" timestamp, "Activity_ID" int DEFAULT 0, "Activity_Name" varchar(200), "Coupon_No" varchar(50), "Coupon_Face_Value" numeric(18,2) DEFAULT 0,
  "Is_Need_Invoice" varchar(1), "Invoice_Info" varchar(200), "Customer_Msg" varchar(500), "Print_Count" int DEFAULT 0,
  "Order_Status" varchar(10), "Close_Reason" varchar(500), "Is_Reviewed" varchar(1) DEFAULT '0', "Is_Refund_Post" varchar(1) DEFAULT '0',
  "Refund_Post_Date" timestamp, "Refund_No" varchar(50), "Refund_Type" varchar(10), "Is_Refund_Approved" varchar(1),
  "Is_Refunded" varchar(1) DEFAULT '0', "Refund_Date" timestamp, "Refund_Amount" numeric(18,2) DEFAULT 0, "Create_Date" timestamp);
CREATE TABLE IF NOT EXISTS "va_Shop_Order_Items" (
  "RID" serial PRIMARY KEY, "Order_ID" int, "SKU_ID" varchar(50), "SKU" varchar(100), "SKU_Content" varchar(300), "Product_Category" varchar(50),
  "Product_ID" int, "Product_Code" varchar(50), "Product_Name" varchar(200), "Unit" varchar(20), "Price" numeric(18,2), "Quantity" numeric(18,2),
  "Costs" numeric(18,2), "Discounts" numeric(18,2), "Charges" numeric(18,2), "Discount_Desc" varchar(200), "Weight" numeric(18,2),
  "Product_Image" varchar(200), "Activity_ID" int DEFAULT 0, "Activity_Type" varchar(10),
  -- the columns 007's member order list reads (db/z007_member.sql)
  "Item_Type" varchar(10), "Item_Category" varchar(50), "Item_Code" varchar(50), "Item_Name" varchar(200), "Amount" numeric(18,2),
  "Item_Pic" varchar(500));
CREATE TABLE IF NOT EXISTS "va_Shop_Order_PayLogs" (
  "RID" serial PRIMARY KEY, "Order_ID" int, "PayType_Code" varchar(50), "PayType_Name" varchar(100), "Pay_Amount" numeric(18,2),
  "Pay_Date" timestamp, "PaymentPlat_Trade_No" varchar(100));
CREATE TABLE IF NOT EXISTS "va_Shop_OrderRefund" (
  "RID" serial PRIMARY KEY, "Refund_No" varchar(50), "Order_ID" int, "Order_No" varchar(50), "MemberID" varchar(50), "Refund_Status" varchar(10),
  "Refund_Path" varchar(10), "Refund_Reason" varchar(500), "Expect_Refund_Amount" numeric(18,2) DEFAULT 0,
  "Actual_Refund_Amount" numeric(18,2) DEFAULT 0, "Create_Date" timestamp);
CREATE TABLE IF NOT EXISTS "va_Shop_ShoppingCarts" (
  "RID" serial PRIMARY KEY, "MemberID" varchar(50), "Cart_Type" varchar(10), "Create_Date" timestamp);
CREATE TABLE IF NOT EXISTS "va_Shop_ShoppingCartItems" (
  "RID" serial PRIMARY KEY, "Cart_ID" int, "SKU_ID" varchar(50), "SKU" varchar(100), "SKU_Content" varchar(300), "Product_Category" varchar(50),
  "Product_ID" int, "Product_Code" varchar(50), "Product_Name" varchar(200), "Unit" varchar(20), "Price" numeric(18,2), "Quantity" numeric(18,2),
  "Costs" numeric(18,2), "Discounts" numeric(18,2), "Charges" numeric(18,2), "Discount_Desc" varchar(200), "Weight" numeric(18,2),
  "Product_Image" varchar(200), "Activity_ID" int DEFAULT 0, "Activity_Type" varchar(10), "Add_Date" timestamp);
CREATE TABLE IF NOT EXISTS "va_Shop_Products" (
  "Product_ID" serial PRIMARY KEY, "ProductType_ID" int DEFAULT 0, "ProductCategory_ID" int DEFAULT 0, "Brand_ID" int DEFAULT 0,
  "Product_Code" varchar(50), "GoodsNo" varchar(50), "Product_Name" varchar(200), "Input_Code" varchar(50), "Unit" varchar(20),
  "Price" numeric(18,2) DEFAULT 0, "Market_Price" numeric(18,2) DEFAULT 0, "Order_Index" int DEFAULT 0, "Promotion_Image" varchar(200),
  "Product_ShortDesc" varchar(500), "Product_Desc" text, "SaleSupport_Desc" text, "Parameters_Desc" text, "PackingList_Desc" text,
  "Stars" int DEFAULT 0, "Min_Order_Count" int DEFAULT 1, "Stock_Count" int DEFAULT 0, "Weight" numeric(18,2) DEFAULT 0,
  "Is_New" varchar(1) DEFAULT '0', "Is_Commend" varchar(1) DEFAULT '0', "Is_Hot" varchar(1) DEFAULT '0', "Is_Has_SKU" varchar(1) DEFAULT '0',
  "Hit_Count" int DEFAULT 0, "Take_Count" int DEFAULT 0, "Order_Count" int DEFAULT 0, "Is_Support_Comment" varchar(1) DEFAULT '1',
  "Comment_Count" int DEFAULT 0, "Haoping_Count" int DEFAULT 0, "Zhongping_Count" int DEFAULT 0, "Chaping_Count" int DEFAULT 0,
  "Share_Count" int DEFAULT 0, "Product_Image1" varchar(200), "SEO_Title" varchar(200), "SEO_Keywords" varchar(200),
  "SEO_Description" varchar(500), "Create_Date" timestamp, "Operator_Code" varchar(50), "Operator_Name" varchar(100),
  "Attributes" varchar(500), "Status" varchar(10));
CREATE TABLE IF NOT EXISTS "va_Shop_Product_SKUs" (
  "SKU_ID" varchar(50) PRIMARY KEY, "Product_ID" int, "SKU" varchar(100), "SKU_Content" varchar(300), "Stock" numeric(18,2) DEFAULT 0,
  "Sale_Price" numeric(18,2) DEFAULT 0, "Weight" numeric(18,2) DEFAULT 0);
CREATE TABLE IF NOT EXISTS "va_Shop_Product_Images" (
  "Image_ID" serial PRIMARY KEY, "Product_ID" int, "Product_Image" varchar(200), "Is_Cover" varchar(1) DEFAULT '0', "Upload_Date" timestamp,
  "Operator_Code" varchar(50), "Operator_Name" varchar(100));
CREATE TABLE IF NOT EXISTS "va_Shop_ProductCategories" (
  "Category_ID" serial PRIMARY KEY, "Parent_ID" int DEFAULT 0, "Category_Name" varchar(100), "Category_Path" varchar(200),
  "Category_Level" int DEFAULT 1, "IsLastNode" int DEFAULT 1, "ProductType_ID" int DEFAULT 0, "Order_Index" int DEFAULT 0, "Status" varchar(10));
CREATE TABLE IF NOT EXISTS "va_Shop_Brands" (
  "Brand_ID" serial PRIMARY KEY, "Brand_Name" varchar(100), "Input_Code" varchar(50), "Brand_Logo" varchar(200), "Company_URL" varchar(200),
  "Brand_Desc" text, "SEO_Title" varchar(200), "SEO_Keywords" varchar(200), "SEO_Description" varchar(500), "Order_Index" int DEFAULT 0,
  "Status" varchar(10));
CREATE TABLE IF NOT EXISTS "va_Shop_ProductTypes" (
  "Type_ID" serial PRIMARY KEY, "Type_Name" varchar(100), "Status" varchar(10));
CREATE TABLE IF NOT EXISTS "va_Shop_ProductType_Brands" ("Type_ID" int, "Brand_ID" int);
CREATE TABLE IF NOT EXISTS "va_Shop_ProductType_Attributes" (
  "Attribute_ID" serial PRIMARY KEY, "ProductType_ID" int, "Attribute_Name" varchar(100), "UsageMode" varchar(10), "Value_Type" varchar(10),
  "Order_Index" int DEFAULT 0);
CREATE TABLE IF NOT EXISTS "va_Shop_ProductType_AttributeValues" (
  "Value_ID" serial PRIMARY KEY, "Attribute_ID" int, "Value_Text" varchar(200), "Order_Index" int DEFAULT 0);
CREATE TABLE IF NOT EXISTS "va_Shop_ProductTags" ("Tag_ID" serial PRIMARY KEY, "Tag_Name" varchar(100));
CREATE TABLE IF NOT EXISTS "va_Shop_HotKeywords" (
  "RID" serial PRIMARY KEY, "Keywords_Content" varchar(100), "Keywords_Type" varchar(10), "Keywords_SearchCnt" int DEFAULT 0,
  "Keywords_Link" varchar(300), "Link_OpenType" varchar(10), "Order_Index" int DEFAULT 0);
CREATE TABLE IF NOT EXISTS "va_Shop_Activities" (
  "Activity_ID" serial PRIMARY KEY, "Activity_Type" varchar(10), "Activity_Name" varchar(200), "Activity_Begin_Date" timestamp,
  "Activity_End_Date" timestamp, "Activity_Desc" text, "Activity_Status" varchar(10), "Limit_Min_Order_Amount" numeric(18,2) DEFAULT 0,
  "Remark" varchar(500), "Create_Date" timestamp, "Create_Operator_Code" varchar(50), "Create_Operator_Name" varchar(100));
CREATE TABLE IF NOT EXISTS "va_Shop_Activity_MEDZRules" (
  "RID" serial PRIMARY KEY, "Activity_ID" int, "Order_Amount" numeric(18,2), "Discount_Rate" numeric(18,2));
CREATE TABLE IF NOT EXISTS "va_Shop_Activity_PFDZRules" (
  "RID" serial PRIMARY KEY, "Activity_ID" int, "Buy_Quantity" int, "Discount_Rate" numeric(18,2));
CREATE TABLE IF NOT EXISTS "va_Shop_Flashsale_Activities" (
  "Activity_ID" serial PRIMARY KEY, "Product_ID" int, "Activity_Name" varchar(200), "Price" numeric(18,2), "Total_Quantity" int DEFAULT 0,
  "Limit_Quantity" int DEFAULT 0, "Ordered_Quantity" int DEFAULT 0, "Last_Ordered_Date" timestamp, "Activity_Begin_Date" timestamp,
  "Activity_End_Date" timestamp, "Activity_Desc" text, "Activity_Status" varchar(10), "Remark" varchar(500), "Create_Date" timestamp,
  "Create_Operator_Code" varchar(50), "Create_Operator_Name" varchar(100));
CREATE TABLE IF NOT EXISTS "va_Shop_Payments" (
  "RID" serial PRIMARY KEY, "PayType_Code" varchar(50), "PayType_Name" varchar(100), "Transaction_Type" varchar(10),
  "Support_Device_Type" varchar(10), "Shop_Payment_Status" varchar(10), "Order_Index" int DEFAULT 0, "Status" varchar(10));
CREATE TABLE IF NOT EXISTS "va_Shop_NavMenuItems" (
  "RID" serial PRIMARY KEY, "Site_Type" varchar(20), "Item_Name" varchar(100), "Item_Link" varchar(300), "Item_Type" varchar(10), "Open_Type" varchar(10),
  "Order_Index" int DEFAULT 0, "Status" varchar(10));
CREATE TABLE IF NOT EXISTS "va_Shop_System_Params" ("ConfigKey" varchar(100) PRIMARY KEY, "ConfigValue" text);

-- rows the shop needs to start: the shop is switched on, its settings, a payment that needs no online payment
-- (cash on delivery, guaranteed: the order waits for confirmation), a shipping way with its fee template,
-- categories, a brand, a product type with a spec, two products (one with specs), a nav menu item, a member.
UPDATE "va_System_Params" SET "ConfigValue" = '1' WHERE "ConfigKey" = 'SHOP_ENABLED';
INSERT INTO "va_Shop_System_Params" ("ConfigKey", "ConfigValue") VALUES
  ('CURRENT_TEMPLATE', 'standard'), ('SHOP_NAME', '商城'), ('SYSTEM_LOGO_FILE', ''), ('MICROSHOP_QRCODE_IMAGE', ''),
  ('PRODUCT_IMAGE_S_SIZE', '100×100'), ('PRODUCT_IMAGE_M_SIZE', '300×300'), ('PRODUCT_IMAGE_L_SIZE', '800×800'),
  ('PRODUCT_IMAGE_WATERMARK_ENABLED', '0'), ('PRODUCT_IMAGE_WATERMARK_TYPE', '1'), ('PRODUCT_IMAGE_WATERMARK_TEXT', ''),
  ('PRODUCT_IMAGE_WATERMARK_SRCIMAGE', ''), ('PRODUCT_IMAGE_WATERMARK_TEXTSIZE', '14'), ('PRODUCT_IMAGE_WATERMARK_TEXTCOLOR', '#ffffff'),
  ('PRODUCT_IMAGE_WATERMARK_FONTFAMILY', 'Arial'), ('PRODUCT_IMAGE_WATERMARK_POSITION', '5'), ('PRODUCT_IMAGE_WATERMARK_OPACITY', '80'),
  ('ARTICLE_IMAGE_WATERMARK_SRCIMAGE', ''), ('SHOP_PHONE', ''), ('SHOP_SEO_TITLE', ''), ('SHOP_SEO_KEYWORDS', ''), ('SHOP_SEO_DESCRIPTION', ''),
  ('SHOP_ICP_NO', ''), ('SHOP_COPYRIGHT', ''), ('SHOP_STATSCRIPTS', ''), ('SHOP_CUSTOM_INFO', ''), ('CUSTOMER_SERVICE_HOTLINE', ''),
  ('CUSTOMER_SERVICE_WORKINGHOURS', ''), ('SYSTEM_AUTH_CODE', '')
ON CONFLICT DO NOTHING;
INSERT INTO "va_Payments" ("PayType_Code", "PayType_Name", "Payment_Interface_ID", "Is_SysDefine", "Is_Show", "Status")
  SELECT '99', '货到付款', '', '1', '1', '1' WHERE NOT EXISTS (SELECT 1 FROM "va_Payments" WHERE "PayType_Code" = '99');
INSERT INTO "va_Shop_Payments" ("PayType_Code", "PayType_Name", "Transaction_Type", "Support_Device_Type", "Shop_Payment_Status", "Order_Index", "Status")
  SELECT '99', '货到付款', '1', '3', '1', 1, '1' WHERE NOT EXISTS (SELECT 1 FROM "va_Shop_Payments" WHERE "PayType_Code" = '99');
INSERT INTO "va_ShippingFeeTemplates" ("Template_ID", "Template_Name", "Weight", "Price", "AddWeight", "AddPrice", "Order_Index")
  SELECT 1, '默认运费模板', 1000, 10.00, 1000, 5.00, 1 WHERE NOT EXISTS (SELECT 1 FROM "va_ShippingFeeTemplates" WHERE "Template_ID" = 1);
INSERT INTO "va_ShippingWays" ("Way_ID", "Way_Name", "Order_Index", "Template_ID", "ExpressCompany_Code", "Way_Remark", "Status")
  SELECT 1, '快递', 1, 1, '', '', '1' WHERE NOT EXISTS (SELECT 1 FROM "va_ShippingWays" WHERE "Way_ID" = 1);
INSERT INTO "va_Shop_ProductTypes" ("Type_ID", "Type_Name", "Status") VALUES (1, '服装', '1') ON CONFLICT DO NOTHING;
INSERT INTO "va_Shop_ProductType_Attributes" ("Attribute_ID", "ProductType_ID", "Attribute_Name", "UsageMode", "Value_Type", "Order_Index")
  VALUES (1, 1, '尺码', '2', '1', 0) ON CONFLICT DO NOTHING;
INSERT INTO "va_Shop_ProductType_AttributeValues" ("Value_ID", "Attribute_ID", "Value_Text", "Order_Index")
  VALUES (1, 1, 'M', 0), (2, 1, 'L', 1) ON CONFLICT DO NOTHING;
INSERT INTO "va_Shop_Brands" ("Brand_ID", "Brand_Name", "Input_Code", "Order_Index", "Status") VALUES (1, '自有品牌', 'ZYPP', 0, '1') ON CONFLICT DO NOTHING;
INSERT INTO "va_Shop_ProductType_Brands" ("Type_ID", "Brand_ID") SELECT 1, 1 WHERE NOT EXISTS (SELECT 1 FROM "va_Shop_ProductType_Brands");
INSERT INTO "va_Shop_ProductCategories" ("Category_ID", "Parent_ID", "Category_Name", "Category_Path", "Category_Level", "IsLastNode", "ProductType_ID", "Order_Index", "Status")
  VALUES (1, 0, '服装', '|1|', 1, 0, 1, 0, '1'), (2, 1, 'T恤', '|1|2|', 2, 1, 1, 0, '1') ON CONFLICT DO NOTHING;
INSERT INTO "va_Shop_Products" ("Product_ID", "ProductType_ID", "ProductCategory_ID", "Brand_ID", "Product_Code", "GoodsNo", "Product_Name", "Input_Code",
  "Unit", "Price", "Market_Price", "Stock_Count", "Weight", "Is_Has_SKU", "Product_Image1", "Product_ShortDesc", "Product_Desc", "Create_Date", "Attributes", "Status")
  VALUES (1, 1, 2, 1, 'P0001', 'G0001', '纯棉T恤', 'CMTX', '件', 59.00, 99.00, 100, 200, '1', '', '纯棉，舒适', '纯棉T恤', now(), '', '2'),
         (2, 1, 2, 1, 'P0002', 'G0002', '帆布袋', 'FBD', '个', 25.00, 35.00, 50, 300, '0', '', '结实耐用', '帆布袋', now(), '', '2')
  ON CONFLICT DO NOTHING;
INSERT INTO "va_Shop_Product_SKUs" ("SKU_ID", "Product_ID", "SKU", "SKU_Content", "Stock", "Sale_Price", "Weight")
  VALUES ('1_1', 1, '1', '尺码:M', 40, 59.00, 200), ('1_2', 1, '2', '尺码:L', 60, 65.00, 220) ON CONFLICT DO NOTHING;
SELECT setval(pg_get_serial_sequence('"va_Shop_ProductTypes"', 'Type_ID'), greatest(1, (SELECT max("Type_ID") FROM "va_Shop_ProductTypes")));
SELECT setval(pg_get_serial_sequence('"va_Shop_ProductType_Attributes"', 'Attribute_ID'), greatest(1, (SELECT max("Attribute_ID") FROM "va_Shop_ProductType_Attributes")));
SELECT setval(pg_get_serial_sequence('"va_Shop_ProductType_AttributeValues"', 'Value_ID'), greatest(1, (SELECT max("Value_ID") FROM "va_Shop_ProductType_AttributeValues")));
SELECT setval(pg_get_serial_sequence('"va_Shop_Brands"', 'Brand_ID'), greatest(1, (SELECT max("Brand_ID") FROM "va_Shop_Brands")));
SELECT setval(pg_get_serial_sequence('"va_Shop_ProductCategories"', 'Category_ID'), greatest(1, (SELECT max("Category_ID") FROM "va_Shop_ProductCategories")));
SELECT setval(pg_get_serial_sequence('"va_Shop_Products"', 'Product_ID'), greatest(1, (SELECT max("Product_ID") FROM "va_Shop_Products")));
INSERT INTO "va_Shop_NavMenuItems" ("Item_Name", "Item_Link", "Item_Type", "Open_Type", "Order_Index", "Status")
  SELECT v.* FROM (VALUES ('首页', '/shop/default.aspx', '1', '0', 0, '1'), ('门店', '/shop/shops.aspx', '1', '0', 1, '1'),
    ('购物车', '/shop/shoppingcart.aspx', '1', '0', 2, '1'), ('限时抢购', '/shop/flashsale.aspx', '1', '0', 3, '1'),
    ('预约', '/shop/appointment_select_city.aspx', '1', '0', 4, '1'), ('资讯', '/shop/article_list.aspx', '1', '0', 5, '1'),
    ('帮助中心', '/shop/help.aspx?parentID=0', '1', '0', 6, '1')) v WHERE NOT EXISTS (SELECT 1 FROM "va_Shop_NavMenuItems");
-- a member to shop with: mobile 13800000000 (card 20000001: an empty card would be found as the introducer of every member added without one), password 123456 (MD5, upper-case hex as SecurityHelper writes it)
INSERT INTO "va_Member_BasicInfo" ("MemberID", "Member_Name", "MobileNo", "Password", "Level_Code", "CardNo", "Shop_Code", "Shop_Name",
  "BirthDate", "Create_Date", "Got_MemberCard_Date", "Last_Charge_Date", "Last_Consume_Date", "Last_Login_Date", "Membership_ExpirationDate",
  "Operate_Date", "Account_Balance", "Account_Points", "Status")
  VALUES ('M0000001', '商城会员', '13800000000', upper(md5('123456')), '01', '20000001', '001', '总店',
  '1900-01-01', now(), '1900-01-01', '1900-01-01', '1900-01-01', '1900-01-01', '2099-12-31', now(), 0, 0, '1') ON CONFLICT DO NOTHING;

-- 商城后台（043，/shop/admin）的菜单与权限
INSERT INTO "va_UPMS_Modules" ("ModuleID", "ModuleName", "SortIndex") VALUES (43, '商城', 43) ON CONFLICT DO NOTHING;
INSERT INTO "va_UPMS_Privileges" ("PrivilegeID", "ParentID", "ModuleID", "PrivilegeName", "PrivilegeDesc", "DefaultPageURL", "Icon", "GroupNum", "SortIndex") VALUES
  (4300, 0, 43, '商城首页', '商城-首页', '/shop/admin/welcome_v2.aspx', 'icon-home', '1', 1),
  (4301, 4300, 43, '首页数据', '商城-首页数据', '/shop/admin/welcome_v2.aspx', '', '1', 1),
  (4310, 0, 43, '商品', '商城-商品', '', 'icon-list', '1', 2),
  (4311, 4310, 43, '商品类型', '商城-商品类型', '/shop/admin/commodity/producttype_editlist.aspx', '', '1', 1),
  (4320, 0, 43, '营销', '商城-营销', '', 'icon-list', '1', 3),
  (4321, 4320, 43, '促销活动', '商城-促销活动', '/shop/admin/operation/promotion_activity_editlist.aspx', '', '1', 1),
  (4322, 4320, 43, '限时抢购', '商城-限时抢购', '/shop/admin/operation/flashsale_activity_editlist.aspx', '', '1', 2),
  (4330, 0, 43, '订单', '商城-订单', '', 'icon-list', '1', 4),
  (4331, 4330, 43, '订单管理', '商城-订单管理', '/shop/admin/sale/order_editlist.aspx', '', '1', 1),
  (4332, 4330, 43, '配送方式', '商城-配送方式', '/shop/admin/sale/shippingway_editlist.aspx', '', '2', 1),
  (4340, 0, 43, '统计', '商城-统计', '', 'icon-list', '1', 5),
  (4341, 4340, 43, '订单数（按日）', '商城-订单数统计（按日）', '/shop/admin/query/ordercount_stat_byday.aspx', '', '1', 1),
  (4342, 4340, 43, '订单数（按月）', '商城-订单数统计（按月）', '/shop/admin/query/ordercount_stat_bymonth.aspx', '', '1', 2),
  (4343, 4340, 43, '订单金额（按日）', '商城-订单金额统计（按日）', '/shop/admin/query/ordercharges_stat_byday.aspx', '', '1', 3),
  (4344, 4340, 43, '订单金额（按月）', '商城-订单金额统计（按月）', '/shop/admin/query/ordercharges_stat_bymonth.aspx', '', '1', 4),
  (4345, 4340, 43, '商品销售排行', '商城-商品销售排行', '/shop/admin/query/product_salerank_list.aspx', '', '2', 1),
  (4346, 4340, 43, '品牌销售排行', '商城-品牌销售排行', '/shop/admin/query/brand_salerank_list.aspx', '', '2', 2),
  (4347, 4340, 43, '会员消费排行', '商城-会员消费排行', '/shop/admin/query/member_consumerank_list.aspx', '', '2', 3),
  (4350, 0, 43, '设置', '商城-设置', '', 'icon-setting', '1', 6),
  (4351, 4350, 43, '商城设置', '商城-商城设置', '/shop/admin/basic/system_config.aspx', '', '1', 1),
  (4352, 4350, 43, '刷新网站', '商城-刷新网站', '/shop/admin/sysmanage/refresh_site.aspx', '', '1', 2),
  (4353, 4350, 43, '导航菜单', '商城-导航菜单', '/shop/admin/cm/navmenuitem_editlist.aspx', '', '1', 3),
  (4323, 4320, 43, '热门搜索词', '商城-热门搜索词', '/shop/admin/operation/hotkeywords_editlist.aspx', '', '1', 3)
ON CONFLICT DO NOTHING;

-- 023 的营业日报（consume/master_dayreport_getstatdata）按退单申请的提交、完成日期统计退单
ALTER TABLE "va_Shop_OrderRefund" ADD COLUMN IF NOT EXISTS "Refund_Post_Date" timestamp;
ALTER TABLE "va_Shop_OrderRefund" ADD COLUMN IF NOT EXISTS "Refund_Finish_Date" timestamp;
-- 044 product_promotional.aspx lists the products marked promotional; 044 flashsale_settle carries the brand into the cart item
ALTER TABLE "va_Shop_Products" ADD COLUMN IF NOT EXISTS "Is_Promotional" varchar(1) DEFAULT '0';
ALTER TABLE "va_Shop_ShoppingCartItems" ADD COLUMN IF NOT EXISTS "Brand_ID" int DEFAULT 0;
