#!/usr/bin/env bash
# Brings up what the DAL needs on this machine, as root, then runs the command given:
#   Debian's PostgreSQL (installed where missing) running, a fresh database loaded from db/schema.sql,
#   and the SQL Server stand-in (stubs/SqlServerStandIn) listening; the stand-in stops when the command ends.
# Usage: bash scripts/with-db.sh dotnet test tests
set -euo pipefail
cd "$(dirname "$0")/.."

# The newest PostgreSQL server installed, else Debian's
server=$(ls -d /usr/lib/postgresql/*/bin/postgres 2>/dev/null | sort -V | tail -n 1 || true)
if [ -z "$server" ]; then
	apt-get update
	DEBIAN_FRONTEND=noninteractive apt-get install -y postgresql
	server=$(ls -d /usr/lib/postgresql/*/bin/postgres | sort -V | tail -n 1)
fi
ver=$(basename "$(dirname "$(dirname "$server")")")
pg_lsclusters -h | grep -q "^$ver main " || pg_createcluster "$ver" main
pg_ctlcluster "$ver" main status >/dev/null 2>&1 || pg_ctlcluster "$ver" main start
until pg_isready -q; do sleep 1; done

# The database and role that the stand-in's setting PgConString names
runuser -u postgres -- psql -q -v ON_ERROR_STOP=1 <<'SQL'
DROP DATABASE IF EXISTS calendar WITH (FORCE);
DO $$ BEGIN
	IF NOT EXISTS (SELECT FROM pg_roles WHERE rolname = 'calendar') THEN
		CREATE ROLE calendar LOGIN PASSWORD 'calendar';
	END IF;
END $$;
CREATE DATABASE calendar OWNER calendar;
SQL
PGPASSWORD=calendar psql -q -h localhost -U calendar -d calendar -v ON_ERROR_STOP=1 -f db/schema.sql

dotnet build stubs/SqlServerStandIn -c Release -nologo -v quiet -clp:NoSummary
log=$(mktemp)
dotnet stubs/SqlServerStandIn/bin/Release/net10.0/SqlServerStandIn.dll >"$log" 2>&1 &
standin=$!
trap 'kill $standin 2>/dev/null; rm -f "$log"' EXIT
until grep -q listening "$log"; do
	kill -0 $standin 2>/dev/null || { cat "$log"; exit 1; }
	sleep 0.5
done

"$@"
