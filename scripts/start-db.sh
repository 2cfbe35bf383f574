#!/bin/bash
# Installs PostgreSQL (Debian) when missing and starts a local cluster on 127.0.0.1:5432 with the user,
# password and database that RenroNix/Settings.xml names (safe to run twice).
set -e
DB_USER=${DB_USER:-renronix}
DB_PASSWORD=${DB_PASSWORD:-renronix}
DB_NAME=${DB_NAME:-renronix}
if ! ls /usr/lib/postgresql/*/bin/postgres >/dev/null 2>&1; then
  apt-get update -qq
  DEBIAN_FRONTEND=noninteractive apt-get install -y -qq postgresql >/dev/null
fi
VER=$(ls /usr/lib/postgresql | sort -n | tail -1)
pg_lsclusters -h | grep -q "^$VER main" || pg_createcluster "$VER" main >/dev/null
sed -i "s/^#\?listen_addresses.*/listen_addresses = '127.0.0.1'/" /etc/postgresql/$VER/main/postgresql.conf
su postgres -c "pg_isready -q" || pg_lsclusters -h | grep "^$VER main" | grep -q online || pg_ctlcluster "$VER" main start
for i in $(seq 1 30); do su postgres -c "pg_isready -q" && break; sleep 1; done
psql_() { su postgres -c "psql -v ON_ERROR_STOP=1 -tAq $*"; }
[ "$(psql_ "-c \"SELECT 1 FROM pg_roles WHERE rolname='$DB_USER'\"")" = 1 ] || \
  psql_ "-c \"CREATE ROLE $DB_USER LOGIN CREATEDB PASSWORD '$DB_PASSWORD'\""
[ "$(psql_ "-c \"SELECT 1 FROM pg_database WHERE datname='$DB_NAME'\"")" = 1 ] || \
  psql_ "-c \"CREATE DATABASE $DB_NAME OWNER $DB_USER\""
