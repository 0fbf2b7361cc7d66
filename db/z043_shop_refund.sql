-- PRINENOR.Modules.Shop.Core: order refunds (the member centre's 027/028 shop pages, the Membershop mobile's 025 shop pages)
-- and product reviews (027 review, 044 product reviews, 043 review list). Named z so that it loads after
-- PRINENOR.Modules.Shop.Core.sql, whose refund table it extends.
ALTER TABLE "va_Shop_OrderRefund" ADD COLUMN IF NOT EXISTS "Refund_Type" varchar(10);
ALTER TABLE "va_Shop_OrderRefund" ADD COLUMN IF NOT EXISTS "Refund_Quantity" varchar(10);
ALTER TABLE "va_Shop_OrderRefund" ADD COLUMN IF NOT EXISTS "Express_Company_Code" varchar(50);
ALTER TABLE "va_Shop_OrderRefund" ADD COLUMN IF NOT EXISTS "Express_Company_Name" varchar(200);
ALTER TABLE "va_Shop_OrderRefund" ADD COLUMN IF NOT EXISTS "Express_TrackingNo" varchar(100);
ALTER TABLE "va_Shop_OrderRefund" ADD COLUMN IF NOT EXISTS "Is_Shipped" varchar(1) DEFAULT '0';
ALTER TABLE "va_Shop_OrderRefund" ADD COLUMN IF NOT EXISTS "Shipped_Date" timestamp;
CREATE TABLE IF NOT EXISTS "va_Shop_OrderRefund_Items" (
  "RID" serial PRIMARY KEY, "Refund_ID" int, "SKU_ID" varchar(50), "SKU" varchar(100), "SKU_Content" varchar(300),
  "Product_Category" varchar(50), "Product_ID" int, "Product_Code" varchar(50), "Product_Name" varchar(200), "Unit" varchar(20),
  "Price" numeric(18,2), "Quantity" numeric(18,2), "Product_Image" varchar(200));
CREATE TABLE IF NOT EXISTS "va_Shop_OrderRefund_Images" (
  "RID" serial PRIMARY KEY, "Refund_ID" int, "Image_URL" varchar(200), "Is_Cover" varchar(1) DEFAULT '0',
  "Operator_Code" varchar(50), "Operator_Name" varchar(100), "Upload_Date" timestamp);
CREATE TABLE IF NOT EXISTS "va_Shop_ProductReviews" (
  "RID" serial PRIMARY KEY, "Order_ID" int, "Order_Item_ID" int, "Product_ID" int, "MemberID" varchar(50), "Member_Name" varchar(100),
  "Product_Image" varchar(200), "SKU_Content" varchar(300), "Product_Stars" int DEFAULT 5, "Reviewed_Content" varchar(2000),
  "Reviewed_Date" timestamp, "Status" varchar(10), "Checker_Code" varchar(50), "Checker_Name" varchar(100), "Check_Date" timestamp);

-- express companies the member picks from when sending returned goods back (and the operator when shipping an order)
INSERT INTO "va_ExpressCompanies" ("Company_Code", "Company_Name", "Input_Code", "Status")
  SELECT v.code, v.name, v.input, '1' FROM (VALUES ('1001', '顺丰速运', 'sfsy'), ('1002', '圆通速递', 'ytsd')) AS v(code, name, input)
  WHERE NOT EXISTS (SELECT 1 FROM "va_ExpressCompanies" e WHERE e."Company_Code" = v.code);

-- the shop's member (PRINENOR.Modules.Shop.Core.sql) gets its account's check codes, as z007's members do, so that a refund
-- to the member's account passes 009's account guard
UPDATE "va_Member_BasicInfo" SET
  "AccountBalance_Verification_Code" = upper(encode(sha256(convert_to("MemberID" || '|' || to_char("Account_Balance", 'FM999999990.00') || '|YOUR_MEMBER_ACCOUNT_VERIFICATION_KEY', 'UTF8')), 'hex')),
  "AccountPoints_Verification_Code" = upper(encode(sha256(convert_to("MemberID" || '|' || "Account_Points" || '|YOUR_MEMBER_ACCOUNT_VERIFICATION_KEY', 'UTF8')), 'hex'))
WHERE "MemberID" = 'M0000001' AND coalesce("AccountBalance_Verification_Code", '') = '';
