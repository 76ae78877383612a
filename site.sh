#!/usr/bin/env bash
# The site's one entry point.
#   ./site.sh start   build, then serve http://127.0.0.1:8080/ until Ctrl-C (data kept in App_Data/shop.db)
#   ./site.sh test    build, serve on a fresh database, run the tests, stop everything
set -u
ROOT="$(cd "$(dirname "$0")" && pwd)"
HTTP_PORT="${HTTP_PORT:-8080}"
FASTCGI_PORT="${FASTCGI_PORT:-9000}"
SQL_PORT=14330  # the port of the connection string in web.config
RUN="$ROOT/App_Data/run"
PIDS=()

build() {  # the library, both stand-ins and the tests
  dotnet build "$ROOT/ChangeHope.slnx" -nologo -v q
}

stop_all() {
  for pid in "${PIDS[@]}"; do kill "$pid" 2>/dev/null; done
  wait 2>/dev/null
}

wait_port() {
  for _ in $(seq 1 100); do
    (exec 3<>"/dev/tcp/127.0.0.1/$1") 2>/dev/null && return 0
    sleep 0.2
  done
  echo "nothing answers on port $1" >&2
  return 1
}

serve() {  # $1: the stand-in's data file
  mkdir -p "$RUN"
  dotnet "$ROOT/stubs/SqlServer/bin/Debug/net10.0/SqlServer.dll" "$SQL_PORT" "$1" "$ROOT/db/schema.sql" >"$RUN/sqlserver.log" 2>&1 &
  PIDS+=($!)
  wait_port "$SQL_PORT" || return 1
  (  # Mono's OleDb finalizer ends the server after an Excel import is tried: start it again
    trap 'kill $! 2>/dev/null; exit' TERM
    while :; do
      fastcgi-mono-server4 /applications=/:"$ROOT"/ /socket=tcp:127.0.0.1:"$FASTCGI_PORT" >>"$RUN/fastcgi.log" 2>&1 &
      wait $!
    done
  ) &
  PIDS+=($!)
  sed -e "s#@ROOT@#$ROOT#g; s#@RUN@#$RUN#g; s#@HTTP_PORT@#$HTTP_PORT#g; s#@FASTCGI_PORT@#$FASTCGI_PORT#g" \
    "$ROOT/nginx.conf" >"$RUN/nginx.conf"
  nginx -c "$RUN/nginx.conf" -p "$RUN" &
  PIDS+=($!)
  wait_port "$FASTCGI_PORT" && wait_port "$HTTP_PORT"
}

trap stop_all EXIT
trap 'exit 130' INT TERM
case "${1:-}" in
  start)
    build || exit 1
    serve "$ROOT/App_Data/shop.db" || exit 1
    echo "The site is at http://127.0.0.1:$HTTP_PORT/ (sign in at /stubs/SignIn.aspx); Ctrl-C stops it."
    wait
    ;;
  test)
    build || exit 1
    db="$(mktemp -d)/test.db"
    serve "$db" || exit 1
    SITE_URL="http://127.0.0.1:$HTTP_PORT/" SITE_DB="$db" SITE_ROOT="$ROOT" \
      dotnet test "$ROOT/tests/Tests.csproj" --no-build -nologo --logger "console;verbosity=normal"
    ;;
  *)
    echo "usage: $0 start|test" >&2
    exit 2
    ;;
esac
