#!/usr/bin/env bash
# Installs Debian's mariadb-server when it is missing, starts it, and creates the database anew
# from src/Database/schema.sql, with its user. Names come from DB_NAME, DB_USER and DB_PASSWORD.
set -euo pipefail
cd "$(dirname "$0")/.."
DB_NAME=${DB_NAME:-cloudservices}
DB_USER=${DB_USER:-cloudservices}
DB_PASSWORD=${DB_PASSWORD:-cloudservices}

if ! command -v mariadbd >/dev/null 2>&1; then
    apt-get update -qq
    DEBIAN_FRONTEND=noninteractive apt-get install -y -qq mariadb-server >/dev/null
fi
mariadb-admin ping >/dev/null 2>&1 || service mariadb start

mariadb <<SQL
DROP DATABASE IF EXISTS \`$DB_NAME\`;
CREATE DATABASE \`$DB_NAME\` CHARACTER SET utf8mb4;
CREATE USER IF NOT EXISTS '$DB_USER'@'localhost' IDENTIFIED BY '$DB_PASSWORD';
GRANT ALL PRIVILEGES ON \`$DB_NAME\`.* TO '$DB_USER'@'localhost';
SQL
mariadb "$DB_NAME" < src/Database/schema.sql
