#!/bin/bash
# Starts the web portal (ZalvoVia) on http://127.0.0.1:<port>/ (default 8080) in the stand-in ASP.NET host
# (stubs/AspNetHost), building what changed first. Runs until stopped (Ctrl-C).
set -e
cd "$(dirname "$0")/.."
port="${1:-8080}"
export MONO_IOMAP=all
bash scripts/setup.sh

# PostgreSQL and the server (RenroNix) that the portal talks to: the server's control instance hosts the core's
# services on http://127.0.0.1:<HttpEndpointPort>/<VirtualDirectoryName>/<DefaultInstanceName>/API/ (Settings.xml).
[ -f run/server.lock ] && kill -0 "$(cat run/server.lock)" 2>/dev/null || bash scripts/start-server.sh
# The portal's start asks the server configuration service (ServerConfigurationAddress:ServerConfigurationPort) for its
# configuration, and fails for good when it is not open yet: wait until the server's control instance has opened it.
setting() { sed -n "s:.*<$1>\(.*\)</$1>.*:\1:p" RenroNix/Settings.xml; }
configuration="/dev/tcp/$(setting ServerConfigurationAddress)/$(setting ServerConfigurationPort)"
for i in $(seq 300); do
  (exec 3<>"$configuration") 2>/dev/null && break
  [ $i = 300 ] && { echo "the server did not open it: see RenroNix/bin/Debug/Logs"; exit 1; }
  sleep 1
done

dotnet build stubs/AspNetHost/AspNetHost.csproj -nologo -v q
dotnet build ZalvoVia/ZalvoVia.csproj -nologo -v q

# The portal reads the server's settings (where the server configuration service and the services are) from its
# own folder; ThemeData/ receives the generated theme CSS; the start requires the KnownTypes folder of the server's
# default instance (Global.asax.cs), which the server's web-host deployment fills.
cp RenroNix/Settings.xml ZalvoVia/Settings.xml
instance=$(setting DefaultInstanceName)
mkdir -p ZalvoVia/ThemeData "ZalvoVia/Instances/${instance:-Control}/KnownTypes"

mono stubs/AspNetHost/bin/Debug/AspNetHost.exe ZalvoVia "$port" &
host=$!
trap 'kill $host 2>/dev/null' EXIT INT TERM

# The application starts on its first request, and its start finds the Instances folder relative to that request's
# path ("../Instances/..."), which must lie below the root: the first request is /Home/Index.
until (exec 3<>"/dev/tcp/127.0.0.1/$port" && printf 'GET /Home/Index HTTP/1.0\r\nHost: 127.0.0.1\r\n\r\n' >&3 && cat <&3 >/dev/null) 2>/dev/null; do
  kill -0 $host 2>/dev/null || exit 1
  sleep 1
done
echo "Web portal: http://127.0.0.1:$port/"
wait $host
