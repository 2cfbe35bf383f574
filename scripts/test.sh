#!/bin/bash
# Installs what the machine lacks, builds everything and runs all tests.
set -e
cd "$(dirname "$0")/.."
bash scripts/setup.sh
bash scripts/start-db.sh
bash scripts/register-webhost.sh
export MONO_IOMAP=all
dotnet build All.sln -nologo -v q
dotnet test All.sln --no-build -nologo -v q
