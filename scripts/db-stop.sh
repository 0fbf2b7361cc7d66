#!/usr/bin/env bash
# Stops what scripts/db-start.sh started: the SQL Server, payment and SMS gateway stand-ins and the PostgreSQL cluster.
RUN_DIR="${RUN_DIR:-/tmp/prinenor-pg}"
PGBIN="$(ls -d /usr/lib/postgresql/*/bin 2>/dev/null | sort -V | tail -1)"
for standin in sqlserver-standin paygateway-standin smsgateway-standin; do
  if [ -f "$RUN_DIR/$standin.pid" ]; then
    pid="$(cat "$RUN_DIR/$standin.pid")"
    kill "$pid" 2>/dev/null && while kill -0 "$pid" 2>/dev/null; do sleep 0.1; done
    rm -f "$RUN_DIR/$standin.pid"
  fi
done
if [ -f "$RUN_DIR/data/postmaster.pid" ]; then
  if [ "$(id -u)" = 0 ]; then AS_PG=(runuser -u postgres --); else AS_PG=(); fi
  "${AS_PG[@]}" "$PGBIN/pg_ctl" -D "$RUN_DIR/data" -m fast -w stop
fi
echo "stopped"
