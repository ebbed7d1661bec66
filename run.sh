#!/usr/bin/env bash
# Starts the program: the servers stand-in in the background, the Player in the foreground (commands
# on stdin).
set -euo pipefail
cd "$(dirname "$0")"
export SERVERS_PORT="${SERVERS_PORT:-8095}"
export WWW_SERVER="${WWW_SERVER:-http://127.0.0.1:$SERVERS_PORT}"
export UNITY_PERSISTENT_DATA_PATH="${UNITY_PERSISTENT_DATA_PATH:-$HOME/.local/share/unity3d/Game}"
# The crash reporter stand-in goes to the path that src/CrashReporter.cs starts.
reporter="src/StreamingAssets$(grep -o 'streamingAssetsPath + "[^"]*"' src/CrashReporter.cs | cut -d'"' -f2)"
mkdir -p "$(dirname "$reporter")"
install -m 755 stubs/CrashReporter/reporter.sh "$reporter"
dotnet build stubs/Player/Player.csproj -nologo -v q >/dev/null
dotnet build stubs/Servers/Servers.csproj -nologo -v q >/dev/null
dotnet stubs/Servers/bin/Debug/net10.0/Servers.dll --port "$SERVERS_PORT" >"${TMPDIR:-/tmp}/servers.log" 2>&1 &
trap 'kill $!' EXIT
dotnet stubs/Player/bin/Debug/net10.0/Player.dll
