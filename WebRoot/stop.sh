#!/bin/bash
# Stops what WebRoot/start.sh started: nginx, fastcgi-mono-server4 and the database stand-in.
ROOT="$(cd "$(dirname "$0")/.." && pwd)"
RUN_DIR="${RUN_DIR:-/tmp/wygl-site}"
NGINX="$(command -v nginx || echo /usr/sbin/nginx)"
if [ -f "$RUN_DIR/nginx.pid" ] && kill -0 "$(cat "$RUN_DIR/nginx.pid")" 2>/dev/null; then
    "$NGINX" -c "$RUN_DIR/nginx.conf" -s quit
fi
if [ -f "$RUN_DIR/fastcgi.pid" ]; then
    kill "$(cat "$RUN_DIR/fastcgi.pid")" 2>/dev/null
    rm -f "$RUN_DIR/fastcgi.pid"
fi
[ -x "$ROOT/stubs/SqlServer/start-db.sh" ] && "$ROOT/stubs/SqlServer/start-db.sh" stop
exit 0
