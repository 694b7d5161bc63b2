#!/usr/bin/env bash
# Makes this machine's PostgreSQL server ready for the program and its tests: installs Debian's
# postgresql package if no server binaries are present, starts the server on 127.0.0.1:5432 and
# creates (or refreshes) the role that ZenreVex.Database.ConfigDbServer's defaults name, with
# CREATEDB. Idempotent; runs as root with no stdin (CI=true).
set -euo pipefail

PG_PORT=5432
PG_ROLE=zenrevex
PG_PASSWORD=zenrevex

if ! ls /usr/lib/postgresql/*/bin/pg_ctl >/dev/null 2>&1; then
    export DEBIAN_FRONTEND=noninteractive
    apt-get update </dev/null
    apt-get install -y postgresql </dev/null
fi

PG_VERSION=$(ls /usr/lib/postgresql | sort -V | tail -n 1)

# Debian's package makes a cluster "main" on 5432; make it if the machine has none.
CLUSTERS=$(pg_lsclusters -h | awk '{print $1" "$2}')
if ! grep -qx "$PG_VERSION main" <<<"$CLUSTERS"; then
    pg_createcluster "$PG_VERSION" main --port "$PG_PORT" </dev/null
fi

# Debian's postgresql.conf reads conf.d last, so these settings win.
CONF_DIR=/etc/postgresql/$PG_VERSION/main/conf.d
mkdir -p "$CONF_DIR"
printf "listen_addresses = '127.0.0.1'\nport = %s\n" "$PG_PORT" > "$CONF_DIR/zenrevex.conf"

if ! pg_ctlcluster "$PG_VERSION" main status >/dev/null 2>&1; then
    pg_ctlcluster "$PG_VERSION" main start </dev/null
fi

for _ in $(seq 1 60); do
    pg_isready -h 127.0.0.1 -p "$PG_PORT" -q && break
    sleep 1
done
pg_isready -h 127.0.0.1 -p "$PG_PORT"

# The role name and password are fixed above and contain no quotes.
runuser -u postgres -- psql -p "$PG_PORT" -v ON_ERROR_STOP=1 -q <<SQL
DO \$\$
BEGIN
    IF NOT EXISTS (SELECT 1 FROM pg_roles WHERE rolname = '$PG_ROLE') THEN
        CREATE ROLE $PG_ROLE LOGIN CREATEDB PASSWORD '$PG_PASSWORD';
    ELSE
        ALTER ROLE $PG_ROLE LOGIN CREATEDB PASSWORD '$PG_PASSWORD';
    END IF;
END
\$\$;
SQL
echo "PostgreSQL $PG_VERSION on 127.0.0.1:$PG_PORT, role $PG_ROLE ready"
