#!/usr/bin/env bash
# Starts the project's own PostgreSQL cluster (loopback only) with the schema in db/*.sql,
# and the SQL Server stand-in (stubs/SqlServer) that speaks TDS to System.Data.SqlClient,
# and the SMS gateway stand-in (stubs/SmsGateway; messages go to $RUN_DIR/sms-outbox.txt).
#   RUN_DIR (default /tmp/prinenor-pg)  PG_PORT (5433)  TDS_PORT (1433)  PG_DB (prinenor)  SMS_PORT (1880)
# A second run stops what the first started and starts afresh (the database is loaded anew).
set -euo pipefail
ROOT="$(cd "$(dirname "${BASH_SOURCE[0]}")/.." && pwd)"
RUN_DIR="${RUN_DIR:-/tmp/prinenor-pg}"
PG_PORT="${PG_PORT:-5433}"
TDS_PORT="${TDS_PORT:-1433}"
PG_DB="${PG_DB:-prinenor}"
SMS_PORT="${SMS_PORT:-1880}"
PGBIN="$(ls -d /usr/lib/postgresql/*/bin 2>/dev/null | sort -V | tail -1)"
[ -x "$PGBIN/initdb" ] || { echo "PostgreSQL not found: apt-get install -y postgresql" >&2; exit 1; }

RUN_DIR="$RUN_DIR" "$ROOT/scripts/db-stop.sh" >/dev/null 2>&1 || true

# initdb/postgres refuse to run as root: run them as the postgres user
if [ "$(id -u)" = 0 ]; then AS_PG=(runuser -u postgres --); else AS_PG=(); fi
mkdir -p "$RUN_DIR"
rm -rf "$RUN_DIR/data"
[ "$(id -u)" = 0 ] && chown postgres: "$RUN_DIR"
"${AS_PG[@]}" "$PGBIN/initdb" -D "$RUN_DIR/data" -U postgres --auth=trust -E UTF8 --locale=C.UTF-8 >"$RUN_DIR/initdb.log" 2>&1 \
  || { cat "$RUN_DIR/initdb.log" >&2; exit 1; }
"${AS_PG[@]}" "$PGBIN/pg_ctl" -D "$RUN_DIR/data" -l "$RUN_DIR/postgres.log" -w -t 60 \
  -o "-p $PG_PORT -k $RUN_DIR -c listen_addresses=127.0.0.1 -c fsync=off" start >/dev/null
PSQL=("$PGBIN/psql" -h 127.0.0.1 -p "$PG_PORT" -U postgres -v ON_ERROR_STOP=1 -v sms_port="$SMS_PORT" -q)
"${PSQL[@]}" -d postgres -c "CREATE DATABASE \"$PG_DB\""
for f in $(ls "$ROOT"/db/*.sql 2>/dev/null | LC_ALL=C sort); do
  "${PSQL[@]}" -d "$PG_DB" -f "$f" >/dev/null || { echo "failed loading $f" >&2; exit 1; }
done

# start_standin NAME PROJECT PORT [ARGS...]: builds stubs/PROJECT into $RUN_DIR/NAME-standin when a file of it is newer
# than the build, starts it on 127.0.0.1:PORT (pid and log in $RUN_DIR/NAME-standin.*) and waits for its port
start_standin() {
  local name="$1" proj="$2" port="$3"; shift 3
  local src="$ROOT/stubs/$proj" out="$RUN_DIR/$name-standin" dll="$RUN_DIR/$name-standin/$proj.dll"
  if [ ! -f "$dll" ] || [ -n "$(find "$src" -type f -newer "$dll" -not -path '*/obj/*' -not -path '*/bin/*')" ]; then
    dotnet build "$src/$proj.csproj" -c Release -o "$out" -nologo -v q >"$RUN_DIR/$name-build.log" 2>&1 \
      || { cat "$RUN_DIR/$name-build.log" >&2; exit 1; }
  fi
  nohup dotnet "$dll" --port "$port" "$@" >"$RUN_DIR/$name-standin.log" 2>&1 &
  echo $! >"$RUN_DIR/$name-standin.pid"
  for i in $(seq 1 60); do
    (exec 3<>"/dev/tcp/127.0.0.1/$port") 2>/dev/null && return
    kill -0 "$(cat "$RUN_DIR/$name-standin.pid")" 2>/dev/null || { cat "$RUN_DIR/$name-standin.log" >&2; exit 1; }
    sleep 0.5
  done
}
TDS_PG="${TDS_PG:-Host=127.0.0.1;Port=$PG_PORT;Username=postgres;Database=$PG_DB}" start_standin sqlserver SqlServer "$TDS_PORT"
# payment gateway stand-in (stubs/PayGateway): WeChat Pay and Alipay on 127.0.0.1:$PAY_PORT (default 7000)
PAY_PORT="${PAY_PORT:-7000}"
start_standin paygateway PayGateway "$PAY_PORT"
# the SMS gateway stand-in (the SMS plugins' settings in db/ name 127.0.0.1:$SMS_PORT)
start_standin smsgateway SmsGateway "$SMS_PORT" --outbox "$RUN_DIR/sms-outbox.txt" --accounts "$ROOT/stubs/SmsGateway/accounts.txt"
echo "PostgreSQL $(basename "$(dirname "$PGBIN")") on 127.0.0.1:$PG_PORT, database $PG_DB (data $RUN_DIR/data, log $RUN_DIR/postgres.log)"
echo "SQL Server stand-in (TDS) on 127.0.0.1:$TDS_PORT, pid $(cat "$RUN_DIR/sqlserver-standin.pid") (log $RUN_DIR/sqlserver-standin.log)"
echo "SMS gateway stand-in on 127.0.0.1:$SMS_PORT, outbox $RUN_DIR/sms-outbox.txt (log $RUN_DIR/smsgateway-standin.log)"
echo "Connection string: Data Source=127.0.0.1,$TDS_PORT;Initial Catalog=$PG_DB;User ID=sa;Password=sa;"
echo "Payment gateway stand-in on 127.0.0.1:$PAY_PORT, pid $(cat "$RUN_DIR/paygateway-standin.pid") (log $RUN_DIR/paygateway-standin.log)"
