#!/bin/bash
# Installs what the machine lacks, builds everything and runs all tests.
set -e
cd "$(dirname "$0")/.."
bash scripts/setup.sh
bash scripts/start-db.sh
bash scripts/start-mail.sh
bash scripts/register-webhost.sh
export MONO_IOMAP=all
export MONO_THREADS_PER_CPU=50 # as scripts/start-server.sh: the tests host the core's HTTP services too
export MONO_DEBUG=dont-free-domains # as scripts/start-server.sh: the tests restart the control instance's domain too
dotnet build All.sln -nologo -v q
dotnet test All.sln --no-build -nologo -v q
