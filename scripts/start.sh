#!/bin/bash
# Starts PostgreSQL with db/ loaded, the SQL Server stand-in, fastcgi-mono-server4 and nginx; prints the login page's address.
cd "$(dirname "$0")/.."
exec bash scripts/site-start.sh
