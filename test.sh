#!/bin/bash
# Builds and runs the tests; starts MariaDB and creates the user of the shipped settings first
# when it is not running.
set -euo pipefail
cd "$(dirname "$0")"
if ! mysqladmin ping >/dev/null 2>&1; then
    mkdir -p /run/mysqld && chown mysql:mysql /run/mysqld
    (mysqld_safe >/dev/null 2>&1 &)
    for i in $(seq 1 60); do mysqladmin ping >/dev/null 2>&1 && break; sleep 1; done
fi
for host in localhost 127.0.0.1; do
    mysql -e "CREATE USER IF NOT EXISTS 'ipu'@'$host' IDENTIFIED BY 'ipu'; GRANT ALL ON *.* TO 'ipu'@'$host';"
done
export MONO_IOMAP=all
dotnet test tests/xdmgr.Tests
