#!/usr/bin/env bash
# Starts the stand-in DAM server from stubs/ (data file from the DataFile variable, if set), runs
# the example against it with this script's arguments, and stops the server again.
set -e
cd "$(dirname "$0")/.."
dotnet build ApiClient.slnx --nologo -v q
export DAM_API_URL=${DAM_API_URL:-http://127.0.0.1:5080}
dotnet stubs/DamApi/bin/Debug/net10.0/DamApi.dll --urls "$DAM_API_URL" > /dev/null &
server=$!
trap 'kill $server' EXIT
until curl -s -o /dev/null "$DAM_API_URL"; do kill -0 $server; sleep 0.5; done
dotnet example/bin/Debug/net10.0/Example.dll "$@"
