#!/bin/bash
# Starts the game-server stand-in and the game together. Commands for the game come on standard
# input (see host/Program.cs); the run ends at "quit" or at the end of input, and the server with it.
# Settings: GOLF_SERVER_PORT (default 7777), GOLF_DATA (the game's local data folder), GOLF_TIME_SCALE.
set -e
cd "$(dirname "$0")"
PORT=${GOLF_SERVER_PORT:-7777}
dotnet build host/Host.csproj -v q -nologo -clp:ErrorsOnly
coproc SERVER { exec dotnet stubs/GameServer/bin/Debug/net10.0/GameServer.dll "$PORT"; }
SERVER_ID=$SERVER_PID
trap 'kill $SERVER_ID 2>/dev/null' EXIT
exec 3<&"${SERVER[0]}"
read -r line <&3
echo "[server] $line"
sed -u 's/^/[server] /' <&3 &
dotnet host/bin/Debug/net10.0/Host.dll "$PORT"
