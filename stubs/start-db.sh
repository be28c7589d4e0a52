#!/usr/bin/env bash
# Starts MariaDB on this machine with lower_case_table_names=1 and (re)creates the company database
# of the DI Server stand-in from schema.sql, with a login for it. Settings: see README.md.
set -euo pipefail
cd "$(dirname "$0")"
DB=${DI_DB_NAME:-SBODemo}
DB_USER=${DI_DB_USER:-diserver}
DB_PASSWORD=${DI_DB_PASSWORD:-diserver}

printf '[mysqld]\nlower_case_table_names=1\n' > /etc/mysql/mariadb.conf.d/99-diserver.cnf
if [ "$(mariadb -Nse 'select @@lower_case_table_names' 2>/dev/null)" != 1 ]; then
  service mariadb stop >/dev/null 2>&1 || true
  service mariadb start
fi
mariadb <<SQL
DROP DATABASE IF EXISTS \`$DB\`;
CREATE DATABASE \`$DB\` CHARACTER SET utf8mb4;
CREATE USER IF NOT EXISTS '$DB_USER'@'localhost';
ALTER USER '$DB_USER'@'localhost' IDENTIFIED BY '$DB_PASSWORD';
GRANT ALL ON \`$DB\`.* TO '$DB_USER'@'localhost';
SQL
mariadb "$DB" < schema.sql
echo "company database $DB ready for $DB_USER"
