#!/usr/bin/env bash
# Builds the site's web projects, starts PostgreSQL + the SQL Server stand-in (scripts/db-start.sh),
# fastcgi-mono-server4 on the site root and nginx in front of it, and prints the login page's address.
#   SITE_PORT (8080)  FCGI_PORT (9000)  SITE_RUN (<repo>/.run/site)  SMS_PORT (1880, see db-start.sh)   A second run restarts everything.
set -euo pipefail
ROOT="$(cd "$(dirname "${BASH_SOURCE[0]}")/.." && pwd)"
SITE="$ROOT/site"
RUN="${SITE_RUN:-$ROOT/.run/site}"
PORT="${SITE_PORT:-8080}"
FCGI="${FCGI_PORT:-9000}"
mkdir -p "$RUN" "$SITE/bin"

# stop what a previous run started
for p in fastcgi nginx; do
  if [ -f "$RUN/$p.pid" ]; then
    pid="$(cat "$RUN/$p.pid")"; kill "$pid" 2>/dev/null || true; rm -f "$RUN/$p.pid"
    for i in $(seq 1 50); do kill -0 "$pid" 2>/dev/null || break; sleep 0.2; done   # its port is free again
  fi
done

# build; every assembly of the web projects (with what they reference) goes into site/bin
grep -vE '^\s*(#|$)' "$ROOT/scripts/site-projects.txt" | while read -r proj; do
  dotnet build "$ROOT/$proj" -nologo -v q -clp:ErrorsOnly >"$RUN/build.log" 2>&1 || { cat "$RUN/build.log" >&2; exit 1; }
  cp -f "$(dirname "$ROOT/$proj")"/bin/Debug/*.dll "$SITE/bin/"
done

# each part's views are served at the URL its callers use
grep -vE '^\s*(#|$)' "$ROOT/scripts/site-map.txt" | while read -r url src; do
  mkdir -p "$(dirname "$SITE/$url")"
  # a shop template switch (043 basic/sitetemplate_change) leaves a real copy where a folder's link was
  if [ -d "$SITE/$url" ] && [ ! -L "$SITE/$url" ]; then rm -rf "$SITE/$url"; fi
  ln -sfnT "$ROOT/$src" "$SITE/$url"
done
# folders the portal and shop admins write their templates, pictures and include files into
mkdir -p "$SITE/portal/templates" "$SITE/portal/temptemplates" "$SITE/portal/images" "$SITE/shop/include" "$SITE/shop/images" "$SITE/shop/temptemplates"
# the shop's main navigation and product menu that 043's 刷新网站 writes and 044's default.aspx includes: empty until the first refresh
for f in mainnav_items main_product_menu; do [ -e "$SITE/shop/include/$f.aspx" ] || : >"$SITE/shop/include/$f.aspx"; done
# the regions that 023's 刷新地区 writes from va_Areas and the address pages' lists read: empty until the first refresh
mkdir -p "$SITE/scripts/utils"; [ -e "$SITE/scripts/utils/citys.js" ] || : >"$SITE/scripts/utils/citys.js"

# database; the site's connection string names the stand-in's port (TDS_PORT, default 1433)
sed -i -E "s/(Data Source=[^,;]+,)[0-9]+/\1${TDS_PORT:-1433}/" "$SITE/yingsmember.config" "$SITE/web.config"
# payment gateways: the stand-in's port (PAY_PORT, default 7000)
sed -i -E "s#(key=\"(WeixinPay|Alipay)_Gateway\" value=\"http://127.0.0.1:)[0-9]+#\1${PAY_PORT:-7000}#" "$SITE/web.config"
# the SMS gateway stand-in's port (SMS_PORT, default 1880) in the Aliyun SDK stand-in's endpoint
sed -i -E "s#(http://127\.0\.0\.1:)[0-9]+(/aliyun/)#\1${SMS_PORT:-1880}\2#" "$SITE/web.config"
if [ -x "$ROOT/scripts/db-start.sh" ]; then "$ROOT/scripts/db-start.sh"; fi

# mono (fastcgi) and nginx, as root, pid/log/temp files in $RUN
# the USB dongle's native library: its stand-in (stubs/ViKey) finds no dongle
mkdir -p "$RUN/lib"; cc -shared -fPIC -o "$RUN/lib/libViKey.so" "$ROOT/stubs/ViKey/vikey.c"
cd "$SITE"
LD_LIBRARY_PATH="$RUN/lib" MONO_IOMAP=all nohup fastcgi-mono-server4 /applications=/:"$SITE" /socket=tcp:127.0.0.1:"$FCGI" \
  /logfile="$RUN/fastcgi.log" /loglevels=Error >"$RUN/fastcgi.out" 2>&1 &
echo $! >"$RUN/fastcgi.pid"
sed -e "s|@RUN@|$RUN|g" -e "s|@ROOT@|$SITE|g" -e "s|@PORT@|$PORT|g" -e "s|@FCGI@|$FCGI|g" \
  "$ROOT/scripts/nginx.conf" >"$RUN/nginx.conf"
/usr/sbin/nginx -c "$RUN/nginx.conf" -p "$RUN"
for i in $(seq 1 60); do
  [ -f "$RUN/nginx.pid" ] && (exec 3<>"/dev/tcp/127.0.0.1/$FCGI") 2>/dev/null && break
  kill -0 "$(cat "$RUN/fastcgi.pid")" 2>/dev/null || { cat "$RUN/fastcgi.out" >&2; exit 1; }
  sleep 0.5
done
echo "Site: http://127.0.0.1:$PORT/entry/login.aspx  (logs in $RUN)"
