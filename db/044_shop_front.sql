-- 044 shop front (standard template): its articles, article categories and friend links are the portal's content
-- (042's cm pages write them, Portal.Core reads them); the article view counts hits, a column 042's table lacks.
ALTER TABLE IF EXISTS "va_Portal_CM_Article" ADD COLUMN IF NOT EXISTS "Hits" int DEFAULT 0;
