#!/bin/bash
# Registers the web host in Mono's registry as its installer would (safe to run twice): the server deploys into
# run/HUI (WebHostLocalPath) and into its sibling H, which is the portal (ZalvoVia); modules are read from the
# server's folder (RENRONIX_DIRECTORY). The CLI host the server's initialization starts (InitializationHelper) is
# registered as its installer would: CLI Host\DECISIONS_CLI_HOST_APP, Decisions.CLI.Host.Actions.Native's commands beside it.
set -e
cd "$(dirname "$0")/.."
mkdir -p run/HUI/Bin RenroNix/bin/Debug/Modules
ln -sfn ../ZalvoVia run/H
# Mono's csharp now and then ends with a fatal error after its work, at its exit (its timer thread aborted while it
# sorted: "Failed to compare two elements"), which stopped start-server.sh before the server started: tried again.
for try in 1 2 3; do csharp -e "
var web = Microsoft.Win32.Registry.LocalMachine.CreateSubKey(\"SOFTWARE\\\\Decisions\\\\Web Host\");
web.SetValue(\"WebHostLocalPath\", \"$PWD/run/HUI\");
var shm = Microsoft.Win32.Registry.LocalMachine.CreateSubKey(\"SOFTWARE\\\\Decisions\\\\Service Host Manager\");
shm.SetValue(\"RENRONIX_DIRECTORY\", \"$PWD/RenroNix/bin/Debug\");
var cli = Microsoft.Win32.Registry.LocalMachine.CreateSubKey(\"SOFTWARE\\\\Decisions\\\\CLI Host\");
cli.SetValue(\"DECISIONS_CLI_HOST_APP\", \"$PWD/Decisions.CLI.Host.Actions.Native/bin/Debug/CLIHost.exe\");
" >/dev/null 2>&1 && break
  [ $try = 3 ] && exit 1
done
