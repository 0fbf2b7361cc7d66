-- 044 shop front (standard template): its articles, article categories and friend links are the portal's content
-- (042's cm pages write them, Portal.Core reads them); the article view counts hits, a column 042's table lacks.
ALTER TABLE IF EXISTS "va_Portal_CM_Article" ADD COLUMN IF NOT EXISTS "Hits" int DEFAULT 0;
-- the appointment's city and shop pages list the shops by city: the seeded shop 001 stands in 北京市 (codes as the settle's region lists)
UPDATE "va_Shops" SET "Province_Code" = '110000', "Province_Name" = '北京市', "City_Code" = '110100', "City_Name" = '北京市'
  WHERE "Shop_Code" = '001' AND COALESCE("City_Code", '') = '';
