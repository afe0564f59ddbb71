#!/usr/bin/env bash
# Part of the SQL Server stand-in: starts this machine's PostgreSQL 15 (installing Debian's package where it
# is missing) and gives a fresh empty database, with compat.sql applied, under the name and password that
# src/NetTrmp.json uses.
set -euo pipefail
here=$(cd "$(dirname "$0")" && pwd)
db=nettrmp_audit
password=audit_stand_in

if ! [ -x /usr/lib/postgresql/15/bin/postgres ]; then
    apt-get update -q >/dev/null
    DEBIAN_FRONTEND=noninteractive apt-get install -y -q postgresql-15 >/dev/null
fi
pg_lsclusters -h | grep -q '^15 *main' || pg_createcluster 15 main >/dev/null
pg_ctlcluster 15 main status >/dev/null 2>&1 || pg_ctlcluster 15 main start
for i in $(seq 30); do pg_isready -q -h 127.0.0.1 -p 5432 && break; sleep 1; done

as_postgres() { su postgres -c "$*"; }
as_postgres "psql -q -v ON_ERROR_STOP=1 -c \"alter user postgres password '$password'\""
as_postgres "dropdb --if-exists $db" 2>/dev/null
as_postgres "createdb $db"
as_postgres "psql -q -v ON_ERROR_STOP=1 -d $db" < "$here/compat.sql" >/dev/null
echo "stand-in ready: database $db on 127.0.0.1:5432"
