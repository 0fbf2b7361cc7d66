#!/bin/bash
# Starts what the program needs: PostgreSQL with db/ loaded and the SQL Server stand-in, then the site where it is set up.
cd "$(dirname "$0")/.."
bash scripts/db-start.sh || exit 1
[ -f scripts/site-start.sh ] && bash scripts/site-start.sh
exit 0
