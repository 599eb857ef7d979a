#!/bin/bash
# Starts this project's own MariaDB on 127.0.0.1:3307 (data in .db/) and loads the schema fresh;
# "bash db.sh start" keeps the database's rows and loads the schema only where it is missing;
# "bash db.sh stop" stops it.
set -e
cd "$(dirname "$0")"
DB="$PWD/.db"
SOCK="$DB/mysqld.sock"

if [ "$1" = stop ]; then
    if [ -f "$DB/mysqld.pid" ]; then
        PID=$(cat "$DB/mysqld.pid")
        kill "$PID" 2>/dev/null || true
        while kill -0 "$PID" 2>/dev/null; do sleep 0.5; done
    fi
    exit 0
fi

if ! command -v mariadbd >/dev/null; then
    apt-get update
    DEBIAN_FRONTEND=noninteractive apt-get install -y mariadb-server
fi

if [ ! -d "$DB/data/mysql" ]; then
    mkdir -p "$DB"
    mariadb-install-db --user=root --datadir="$DB/data" >"$DB/install.log" 2>&1
fi

if ! mariadb-admin --socket="$SOCK" ping >/dev/null 2>&1; then
    mariadbd --no-defaults --user=root --datadir="$DB/data" --socket="$SOCK" --pid-file="$DB/mysqld.pid" \
        --log-error="$DB/error.log" --bind-address=127.0.0.1 --port=3307 --skip-name-resolve \
        --lower-case-table-names=1 --character-set-server=latin1 --collation-server=latin1_swedish_ci </dev/null >/dev/null 2>&1 &
    for i in $(seq 60); do
        mariadb-admin --socket="$SOCK" ping >/dev/null 2>&1 && break
        sleep 0.5
    done
fi

mariadb --socket="$SOCK" -uroot <<'SQL'
CREATE USER IF NOT EXISTS 'root'@'%' IDENTIFIED BY '<password>';
GRANT ALL PRIVILEGES ON *.* TO 'root'@'%' WITH GRANT OPTION;
SQL
if [ "$1" != start ] || ! mariadb --socket="$SOCK" -uroot -e 'USE superdelivery_local' 2>/dev/null; then
    mariadb --socket="$SOCK" -uroot <Fenbenix.MeuDelivery.DataAccess/sql/schema.sql
fi
echo "MariaDB up on 127.0.0.1:3307"
