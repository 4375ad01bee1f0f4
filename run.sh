#!/usr/bin/env bash
# ./run.sh start: installs what is missing, starts MariaDB with the schema loaded, builds, starts
# fastcgi-mono-server4 behind nginx on 127.0.0.1:8080 and prints the start URL.
# ./run.sh test: the same, then builds and runs the tests under Mono.
set -e
cd "$(dirname "$0")"
site=$(pwd)/src
missing=$(for p in mono-complete mono-fastcgi-server4 nginx-light mariadb-server; do dpkg -s $p >/dev/null 2>&1 || echo $p; done)
if [ -n "$missing" ]; then apt-get update -qq && DEBIAN_FRONTEND=noninteractive apt-get install -y -qq $missing >/dev/null; fi
service mariadb start >/dev/null
mysql -e "CREATE USER IF NOT EXISTS cashiering@localhost IDENTIFIED BY 'cashiering'; GRANT ALL ON *.* TO cashiering@localhost"
cat src/Cashiering.sql stubs/Framework.sql | mysql
dotnet build src/Cashiering.csproj -v q -nologo
pkill -f fastcgi-mono-server4 || true
[ -f /tmp/cashiering-nginx.pid ] && kill "$(cat /tmp/cashiering-nginx.pid)" 2>/dev/null || true
sleep 1
MONO_IOMAP=all nohup fastcgi-mono-server4 /applications=/:$site /socket=tcp:127.0.0.1:9000 >/tmp/cashiering-fastcgi.log 2>&1 &
cat >/tmp/cashiering-nginx.conf <<CONF
pid /tmp/cashiering-nginx.pid;
error_log /tmp/cashiering-nginx.log;
events {}
http {
  access_log off;
  server {
    listen 127.0.0.1:8080;
    location / {
      include /etc/nginx/fastcgi_params;
      fastcgi_param PATH_INFO "";
      fastcgi_param SCRIPT_FILENAME $site\$fastcgi_script_name;
      fastcgi_pass 127.0.0.1:9000;
    }
  }
}
CONF
nginx -c /tmp/cashiering-nginx.conf
for i in $(seq 60); do curl -sf -o /dev/null http://127.0.0.1:8080/Default.aspx && break; sleep 2; done
echo "Start page: http://127.0.0.1:8080/Default.aspx"
if [ "$1" = test ]; then
  dotnet build tests/Cashiering.Tests.csproj -v q -nologo
  packages=$(dotnet nuget locals global-packages --list | sed 's/^global-packages: //')
  mono "$packages/xunit.runner.console/2.9.3/tools/net48/xunit.console.exe" tests/bin/Cashiering.Tests.dll
fi
