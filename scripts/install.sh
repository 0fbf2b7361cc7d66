#!/bin/bash
# Installs what the build, the tests and the site need, where it is missing (Debian packages).
set -e
need=()
command -v mono >/dev/null || need+=(mono-devel)
command -v cc >/dev/null || need+=(gcc)
command -v fastcgi-mono-server4 >/dev/null || need+=(mono-fastcgi-server4)
command -v nginx >/dev/null || [ -x /usr/sbin/nginx ] || need+=(nginx-light)
ls /usr/lib/postgresql/*/bin/initdb >/dev/null 2>&1 || need+=(postgresql)
ls /usr/lib/mono/4.5/I18N.CJK.dll >/dev/null 2>&1 || need+=(libmono-i18n-cjk4.0-cil)
if [ ${#need[@]} -gt 0 ]; then
  echo "installing: ${need[*]}"
  apt-get update -qq
  DEBIAN_FRONTEND=noninteractive apt-get install -y -qq "${need[@]}" >/dev/null
fi
