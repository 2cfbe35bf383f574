#!/bin/bash
# Builds the server (RenroNix) and starts it under mono-service.
# Its log: RenroNix/bin/Debug/Logs/Server.log (host instance), Logs/Decisions.CONTROLINSTANCE.log (control instance).
# Stop it (runs OnStop): kill $(cat run/server.lock)
set -e
cd "$(dirname "$0")/.."
bash scripts/setup.sh
bash scripts/start-db.sh
dotnet build RenroNix/RenroNix.csproj -nologo -v q
bash scripts/register-webhost.sh
bin="$PWD/RenroNix/bin/Debug"
mkdir -p run
# mono-service refuses to start (exit 1, no message) while the lock file of a server that ended without its stop is there
[ -f run/server.lock ] && ! kill -0 "$(cat run/server.lock)" 2>/dev/null && rm run/server.lock
# Mono's WCF holds a pool thread per hosted HTTP service (~100 in the control instance); from its default floor the
# pool grows by ~2 threads a second, and a call to the control instance waited that long (~100 s at boot).
# Mono 6.8 frees an unloaded domain's memory while data of the whole process still points into it (for a delegate that a
# generic class's code, e.g. Lucene's codec factory, first made in that domain): after the control instance's restart (its
# domain unloaded, as StructureImport asks during the boot) the next run of that code crashed the process (SIGSEGV).
# dont-free-domains keeps that memory (mono(1): a small leak per unloaded domain).
MONO_DEBUG=dont-free-domains MONO_IOMAP=all MONO_THREADS_PER_CPU=50 mono-service -l:"$PWD/run/server.lock" -d:"$bin" "$bin/RenroNix.exe" "$@"
echo "server started; log: $bin/Logs/Server.log; stop: kill \$(cat run/server.lock)"
