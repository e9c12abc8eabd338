#!/bin/bash
# Builds the solution and starts the site on http://127.0.0.1:${WEB_PORT:-8080}/ :
# the SQL Server stand-in with PostgreSQL (stubs/SqlServer), fastcgi-mono-server4 serving WebRoot/src,
# and Debian's nginx in front of it. Installs what a clean Debian machine lacks. Stop with WebRoot/stop.sh.
# Settings (environment): WEB_PORT (8080), FCGI_PORT (9000), RUN_DIR (logs, pids, nginx.conf; default /tmp/wygl-site),
# SKIP_BUILD=1 to start without building.
set -e
ROOT="$(cd "$(dirname "$0")/.." && pwd)"
SITE="$ROOT/WebRoot/src"
WEB_PORT="${WEB_PORT:-8080}"
FCGI_PORT="${FCGI_PORT:-9000}"
RUN_DIR="${RUN_DIR:-/tmp/wygl-site}"
mkdir -p "$RUN_DIR/tmp"

# what a clean machine lacks
missing=""
command -v mono >/dev/null 2>&1 || missing="$missing mono-complete"
command -v fastcgi-mono-server4 >/dev/null 2>&1 || missing="$missing mono-fastcgi-server4"
command -v nginx >/dev/null 2>&1 || [ -x /usr/sbin/nginx ] || missing="$missing nginx"
ls /usr/lib/postgresql/*/bin/initdb >/dev/null 2>&1 || missing="$missing postgresql"
command -v curl >/dev/null 2>&1 || missing="$missing curl"
dpkg -s fonts-arphic-gbsn00lp >/dev/null 2>&1 || missing="$missing fonts-arphic-gbsn00lp"   # Chinese font of the PDF exports
if [ -n "$missing" ]; then
    SUDO=""; [ "$(id -u)" != 0 ] && SUDO="sudo"
    $SUDO apt-get update
    DEBIAN_FRONTEND=noninteractive $SUDO apt-get install -y $missing
fi

if [ "$SKIP_BUILD" != "1" ]; then
    (cd "$ROOT" && dotnet build PropertyManagement.slnx)
fi

# the database stand-in (PostgreSQL + TDS endpoint on 127.0.0.1,14330), loading WebRoot/src/App_Data/*.sql
# (its settings: SQLSERVER_PORT, SQLSERVER_PG_PORT, ... in stubs/SqlServer/start-db.sh; web.config names port 14330)
"$ROOT/stubs/SqlServer/start-db.sh" start

# fastcgi-mono-server4 serving the site
if [ -f "$RUN_DIR/fastcgi.pid" ] && kill -0 "$(cat "$RUN_DIR/fastcgi.pid")" 2>/dev/null; then
    echo "fastcgi-mono-server4 already running (pid $(cat "$RUN_DIR/fastcgi.pid"))"
else
    MONO_IOMAP=all nohup fastcgi-mono-server4 --applications="/:$SITE" --socket="tcp:127.0.0.1:$FCGI_PORT" \
        --logfile="$RUN_DIR/fastcgi.log" --loglevels=Standard > "$RUN_DIR/fastcgi.out" 2>&1 &
    echo $! > "$RUN_DIR/fastcgi.pid"
fi

# nginx in front of it
USER_LINE=""
[ "$(id -u)" = 0 ] && USER_LINE="user root;"
cat > "$RUN_DIR/nginx.conf" <<CONF
$USER_LINE
worker_processes 1;
pid $RUN_DIR/nginx.pid;
error_log $RUN_DIR/nginx-error.log;
events { worker_connections 256; }
http {
    include /etc/nginx/mime.types;
    access_log $RUN_DIR/nginx-access.log;
    client_body_temp_path $RUN_DIR/tmp/body;
    fastcgi_temp_path $RUN_DIR/tmp/fastcgi;
    proxy_temp_path $RUN_DIR/tmp/proxy;
    uwsgi_temp_path $RUN_DIR/tmp/uwsgi;
    scgi_temp_path $RUN_DIR/tmp/scgi;
    client_max_body_size 100m;
    server {
        listen 127.0.0.1:$WEB_PORT;
        root $SITE;
        location = / { rewrite ^ /Login.aspx last; }
        location / {
            fastcgi_pass 127.0.0.1:$FCGI_PORT;
            include /etc/nginx/fastcgi_params;
            fastcgi_split_path_info ^(.+?\.(?:aspx|ashx|asmx|axd))(/.*)\$;
            fastcgi_param SCRIPT_FILENAME \$document_root\$fastcgi_script_name;
            fastcgi_param PATH_INFO \$fastcgi_path_info;
            fastcgi_read_timeout 600;
        }
    }
}
CONF
NGINX="$(command -v nginx || echo /usr/sbin/nginx)"
if [ -f "$RUN_DIR/nginx.pid" ] && kill -0 "$(cat "$RUN_DIR/nginx.pid")" 2>/dev/null; then
    "$NGINX" -c "$RUN_DIR/nginx.conf" -s reload
else
    "$NGINX" -c "$RUN_DIR/nginx.conf"
fi

# wait for the first page (ASP.NET compiles on the first request)
for i in $(seq 1 120); do
    code=$(curl -s -o /dev/null -w '%{http_code}' "http://127.0.0.1:$WEB_PORT/Login.aspx" || true)
    case "$code" in 2*|3*) echo "site up: http://127.0.0.1:$WEB_PORT/"; exit 0;; esac
    sleep 1
done
echo "site did not answer on http://127.0.0.1:$WEB_PORT/ (see $RUN_DIR)" >&2
exit 1
