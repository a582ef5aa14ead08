#!/usr/bin/env bash
# Starts the program's PostgreSQL server on 127.0.0.1 (port EB_PGPORT, 54329 by default) when it
# is not running yet, and creates the database named by the first argument from schema.sql when
# it is missing; a second argument "fresh" drops it first. As root the server runs as the user
# postgres.
set -euo pipefail
db=${1:-expressbudget}
port=${EB_PGPORT:-54329}
here=$(cd "$(dirname "$0")" && pwd)
bin=$(ls -d /usr/lib/postgresql/*/bin | sort -V | tail -n 1)
if [ "$(id -u)" = 0 ]; then
  data=${EB_PGDATA:-/var/lib/expressbudget/pgdata}
  mkdir -p "$data" && chown postgres "$data"
  as() { runuser -u postgres -- "$@"; }
else
  data=${EB_PGDATA:-$HOME/.local/share/expressbudget/pgdata}
  mkdir -p "$data"
  as() { "$@"; }
fi
[ -f "$data/PG_VERSION" ] || as "$bin/initdb" -D "$data" -U postgres -A trust >/dev/null
as "$bin/pg_ctl" -D "$data" status >/dev/null 2>&1 ||
  as "$bin/pg_ctl" -D "$data" -l "$data/server.log" -w \
    -o "-p $port -c listen_addresses=127.0.0.1 -k /tmp" start >/dev/null
psql() { "$bin/psql" -h 127.0.0.1 -p "$port" -U postgres -v ON_ERROR_STOP=1 -qtA -v db="$db" "$@"; }
[ "${2:-}" != fresh ] || echo 'DROP DATABASE IF EXISTS :"db"' | psql -d postgres
if [ -z "$(echo "SELECT 1 FROM pg_database WHERE datname = :'db'" | psql -d postgres)" ]; then
  echo 'CREATE DATABASE :"db"' | psql -d postgres
  psql -d "$db" -f "$here/schema.sql" >/dev/null
fi
