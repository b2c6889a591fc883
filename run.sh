#!/usr/bin/env bash
# ./run.sh start: builds the service, starts the SQL Server stand-in of stubs/ (127.0.0.1:1433, database in data/),
# fastcgi-mono-server4 serving src/ (127.0.0.1:9000) and nginx in front of it: http://127.0.0.1:8080/WS_BOOKING.asmx
# ./run.sh test: the same on a fresh database holding the tests' data, then the tests; stops what it started.
set -eu
cd "$(dirname "$0")"
dotnet build src/WS_BOOKING.csproj -nologo -v q
dotnet build stubs/SqlServerStandIn.csproj -nologo -v q
mkdir -p data
db=data/db
sql=db/schema.sql
if [ "${1:-}" = test ]; then
    db=$(mktemp -d)
    sql="$sql tests/data.sql"
fi
pids=()
trap 'kill "${pids[@]}" 2>/dev/null; wait' EXIT
dotnet stubs/bin/SqlServerStandIn.dll 1433 "$db" $sql & pids+=($!)
fastcgi-mono-server4 /applications=/:src/ /socket=tcp:127.0.0.1:9000 & pids+=($!)
nginx -p "$PWD/" -c nginx.conf & pids+=($!)
url=http://127.0.0.1:8080/WS_BOOKING.asmx
for i in $(seq 60); do
    curl -sf "$url?wsdl" >/dev/null && break
    sleep 1
done
if [ "${1:-}" = test ]; then
    dotnet test tests
else
    echo "Serving $url"
    wait
fi
