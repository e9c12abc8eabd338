#!/usr/bin/env bash
# Stand-in for SQL Server (not the real product): starts Debian's PostgreSQL 15 in a private
# cluster, (re)creates the database and its role, loads sql/tsql-helpers.sql, starts the TDS stand-in
# (bin/Debug/SqlServer.exe under Mono) in the background, waits until it accepts connections, then
# loads the project's T-SQL schema files (WebRoot/src/App_Data/*.sql, in name order) through it,
# batch by batch at the GO lines, as sqlcmd would load them into SQL Server.
#
#   start-db.sh [start]   start (a running stand-in is restarted; the database is made anew)
#   start-db.sh ensure    start only if the stand-in is not running yet (used by the tests)
#   start-db.sh stop      stop the stand-in and the PostgreSQL cluster
#
# Settings (environment): SQLSERVER_PORT (TDS port, 14330), SQLSERVER_PG_PORT (55432),
# SQLSERVER_DIR (cluster, logs, pid: /tmp/sqlserver-standin), SQLSERVER_DB / SQLSERVER_USER /
# SQLSERVER_PASSWORD (wygl / wygl / wygl), SQLSERVER_SCHEMA_DIR (../../WebRoot/src/App_Data),
# SQLSERVER_KEEP_DATA=1 keeps an existing database instead of making it anew.
# Connection string: Data Source=127.0.0.1,14330;Initial Catalog=wygl;User ID=wygl;Password=wygl
set -euo pipefail

HERE="$(cd "$(dirname "${BASH_SOURCE[0]}")" && pwd)"
ROOT="$(cd "$HERE/../.." && pwd)"
PORT="${SQLSERVER_PORT:-14330}"
PG_PORT="${SQLSERVER_PG_PORT:-55432}"
DIR="${SQLSERVER_DIR:-/tmp/sqlserver-standin}"
DB="${SQLSERVER_DB:-wygl}"
DB_USER="${SQLSERVER_USER:-wygl}"
DB_PASSWORD="${SQLSERVER_PASSWORD:-wygl}"
SCHEMA_DIR="${SQLSERVER_SCHEMA_DIR:-$ROOT/WebRoot/src/App_Data}"
PGBIN=/usr/lib/postgresql/15/bin
EXE="$HERE/bin/Debug/SqlServer.exe"
DATA="$DIR/pgdata"

as_pg() {   # PostgreSQL refuses to run as root: use the postgres account then
  if [ "$(id -u)" = 0 ]; then runuser -u postgres -- "$@"; else "$@"; fi
}

stop_standin() {
  if [ -f "$DIR/sqlserver.pid" ]; then
    local pid; pid="$(cat "$DIR/sqlserver.pid")"
    if kill -0 "$pid" 2>/dev/null && grep -q SqlServer.exe "/proc/$pid/cmdline" 2>/dev/null; then
      kill "$pid"
      for _ in $(seq 1 50); do kill -0 "$pid" 2>/dev/null || break; sleep 0.1; done
    fi
    rm -f "$DIR/sqlserver.pid"
  fi
}

stop_all() {
  stop_standin
  if [ -f "$DATA/postmaster.pid" ]; then as_pg "$PGBIN/pg_ctl" -D "$DATA" -m fast -w stop >/dev/null || true; fi
  echo "SQL Server stand-in stopped"
}

psql_su() { PGOPTIONS="-c client_min_messages=warning" as_pg psql -X -q -v ON_ERROR_STOP=1 -h "$DIR" -p "$PG_PORT" -U postgres "$@"; }

start_all() {
  if [ ! -x "$PGBIN/postgres" ]; then
    if [ "$(id -u)" = 0 ]; then apt-get install -y postgresql-15 >/dev/null; else echo "postgresql-15 is not installed" >&2; exit 1; fi
  fi
  command -v mono >/dev/null || { echo "mono is not installed" >&2; exit 1; }
  stop_standin
  mkdir -p "$DIR"
  if [ "$(id -u)" = 0 ]; then chown postgres "$DIR"; fi
  if [ ! -f "$DATA/PG_VERSION" ]; then
    as_pg "$PGBIN/initdb" -D "$DATA" -U postgres -E UTF8 --locale=C.UTF-8 --auth-local=trust --auth-host=scram-sha-256 >"$DIR/initdb.log"
  fi
  if ! as_pg "$PGBIN/pg_ctl" -D "$DATA" status >/dev/null 2>&1; then
    as_pg "$PGBIN/pg_ctl" -D "$DATA" -w -l "$DIR/postgres.log" \
      -o "-p $PG_PORT -c listen_addresses=127.0.0.1 -k $DIR -c max_connections=300" start >/dev/null 9>&-
  fi

  local exists fresh=""
  exists="$(psql_su -d postgres -tAc "SELECT 1 FROM pg_database WHERE datname = '$DB'")"
  if [ -z "${SQLSERVER_KEEP_DATA:-}" ] || [ -z "$exists" ]; then
    psql_su -d postgres -c "DROP DATABASE IF EXISTS \"$DB\" WITH (FORCE)"
    psql_su -d postgres -c "DO \$\$ BEGIN IF NOT EXISTS (SELECT 1 FROM pg_roles WHERE rolname = '$DB_USER') THEN CREATE ROLE \"$DB_USER\" LOGIN; END IF; END \$\$"
    psql_su -d postgres -c "ALTER ROLE \"$DB_USER\" LOGIN PASSWORD '$DB_PASSWORD'"
    psql_su -d postgres -c "CREATE DATABASE \"$DB\" OWNER \"$DB_USER\" ENCODING 'UTF8' TEMPLATE template0"
    psql_su -d "$DB" -f "$HERE/sql/tsql-helpers.sql"
    fresh=1
  fi

  if [ ! -f "$EXE" ]; then dotnet build "$HERE/SqlServer.csproj" -v q -nologo >/dev/null; fi
  nohup mono "$EXE" --port "$PORT" --pg "Host=127.0.0.1;Port=$PG_PORT;Database=$DB" --names "$SCHEMA_DIR" \
    >"$DIR/sqlserver.log" 2>&1 < /dev/null 9>&- &
  echo $! > "$DIR/sqlserver.pid"
  for _ in $(seq 1 100); do
    if (exec 3<>"/dev/tcp/127.0.0.1/$PORT") 2>/dev/null; then
      if [ -n "$fresh" ] && [ -d "$SCHEMA_DIR" ]; then
        local files=()
        while IFS= read -r f; do files+=("$f"); done < <(find "$SCHEMA_DIR" -maxdepth 1 -name '*.sql' | LC_ALL=C sort)
        if [ ${#files[@]} -gt 0 ]; then
          echo "loading ${#files[@]} schema files from $SCHEMA_DIR"
          mono "$EXE" load "Data Source=127.0.0.1,$PORT;Initial Catalog=$DB;User ID=$DB_USER;Password=$DB_PASSWORD;Pooling=false" "${files[@]}" || exit 1
        fi
      fi
      echo "SQL Server stand-in on 127.0.0.1,$PORT (PostgreSQL on $PG_PORT, database $DB; logs in $DIR)"
      return 0
    fi
    kill -0 "$(cat "$DIR/sqlserver.pid")" 2>/dev/null || break
    sleep 0.2
  done
  echo "the SQL Server stand-in did not start; see $DIR/sqlserver.log" >&2
  cat "$DIR/sqlserver.log" >&2 || true
  exit 1
}

running() { [ -f "$DIR/sqlserver.pid" ] && grep -q SqlServer.exe "/proc/$(cat "$DIR/sqlserver.pid")/cmdline" 2>/dev/null && (exec 3<>"/dev/tcp/127.0.0.1/$PORT") 2>/dev/null; }

mkdir -p "$DIR"
exec 9>"$DIR/.lock"
flock 9   # one start at a time (test projects may run in parallel)
case "${1:-start}" in
  start) start_all ;;
  ensure) running || start_all ;;
  stop) stop_all ;;
  *) echo "usage: $0 [start|ensure|stop]" >&2; exit 2 ;;
esac
