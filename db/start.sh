#!/usr/bin/env bash
# Installs MariaDB where it is missing, starts it and loads schema.sql (safe to run again).
set -e
cd "$(dirname "$0")"
if ! command -v mariadbd >/dev/null; then
  apt-get update
  DEBIAN_FRONTEND=noninteractive apt-get install -y mariadb-server
fi
service mariadb start
mariadb < schema.sql
