#!/usr/bin/env bash
# Starts PostgreSQL, which keeps the databases of the SQL Server stand-in, and makes its login:
# the role sa, password DataCenter-1, which the database settings name.
set -euo pipefail
AS_ROOT=""
if [ "$(id -u)" != "0" ]; then AS_ROOT="sudo"; fi
read -r VERSION CLUSTER _ < <(pg_lsclusters -h | head -1)
$AS_ROOT pg_ctlcluster "$VERSION" "$CLUSTER" start 2>/dev/null || true
$AS_ROOT su -s /bin/sh postgres -c "psql -q -c \"DO \\\$\\\$BEGIN IF NOT EXISTS (SELECT FROM pg_roles WHERE rolname = 'sa') THEN CREATE ROLE sa LOGIN SUPERUSER PASSWORD 'DataCenter-1'; END IF; END\\\$\\\$\""
