#!/bin/bash
# Builds the server (009_RenroNix) and starts it under mono-service.
# Its log: 009_RenroNix/bin/Debug/Logs/Server.log (host instance), Logs/Decisions.CONTROLINSTANCE.log (control instance).
# Stop it (runs OnStop): kill $(cat run/server.lock)
set -e
cd "$(dirname "$0")/.."
bash scripts/setup.sh
bash scripts/start-db.sh
dotnet build 009_RenroNix/RenroNix.csproj -nologo -v q
bash scripts/register-webhost.sh
bin="$PWD/009_RenroNix/bin/Debug"
mkdir -p run
MONO_IOMAP=all mono-service -l:"$PWD/run/server.lock" -d:"$bin" "$bin/RenroNix.exe" "$@"
echo "server started; log: $bin/Logs/Server.log; stop: kill \$(cat run/server.lock)"
