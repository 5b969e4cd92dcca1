#!/bin/bash
# Builds the whole solution and runs all tests, installing and starting what they need.
set -e
cd "$(dirname "$0")"
# The serial tests join two pseudo-terminals with socat.
command -v socat >/dev/null || (apt-get update && apt-get install -y socat)
dotnet build TalreVel.sln
# Database layer: a private MariaDB server on 127.0.0.1 (its own data folder and a free port) with
# src/TalreVel/DB/brilato.sql loaded and a user for the tests, named in the settings file that
# TALREVEL_DB_SETTINGS points to; stopped when this script ends.
export PATH="$PATH:/usr/sbin"
command -v mariadbd >/dev/null || command -v mysqld >/dev/null ||
    (apt-get update && DEBIAN_FRONTEND=noninteractive apt-get install -y mariadb-server)
DB_DIR=$(mktemp -d)
DB_PORT=33061
while (exec 3<>/dev/tcp/127.0.0.1/$DB_PORT) 2>/dev/null; do DB_PORT=$((DB_PORT + 1)); done
DB_CLIENT="mariadb --no-defaults --socket=$DB_DIR/sock -uroot"
mariadb-install-db --no-defaults --datadir="$DB_DIR/data" --auth-root-authentication-method=normal \
    --skip-test-db >"$DB_DIR/install.log"
"$(command -v mariadbd || command -v mysqld)" --no-defaults --datadir="$DB_DIR/data" --socket="$DB_DIR/sock" \
    --port=$DB_PORT --bind-address=127.0.0.1 --user=root --log-error="$DB_DIR/error.log" &
DB_PID=$!
trap 'kill $DB_PID; wait $DB_PID 2>/dev/null || true; rm -rf "$DB_DIR"' EXIT
for i in $(seq 60); do $DB_CLIENT -e 'SELECT 1' >/dev/null 2>&1 && break; sleep 1; done
DB_PASSWORD=$(head -c 12 /dev/urandom | od -An -tx1 | tr -d ' \n')
$DB_CLIENT < src/TalreVel/DB/brilato.sql
$DB_CLIENT -e "CREATE USER 'talrevel'@'127.0.0.1' IDENTIFIED BY '$DB_PASSWORD';
    GRANT ALL ON brilato.* TO 'talrevel'@'127.0.0.1';"
cat > "$DB_DIR/MySQLDBSettings.txt" <<EOF
<?xml version="1.0" encoding="utf-8"?>
<DBTunesSimple>
  <m_useDb>true</m_useDb>
  <m_ipaddress>127.0.0.1</m_ipaddress>
  <m_ipport>$DB_PORT</m_ipport>
  <m_username>talrevel</m_username>
  <m_password>$DB_PASSWORD</m_password>
</DBTunesSimple>
EOF
export TALREVEL_DB_SETTINGS="$DB_DIR/MySQLDBSettings.txt"
dotnet test tests/TalreVel.Tests --no-build
