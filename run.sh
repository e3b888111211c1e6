#!/bin/bash
# Starts the game-server stand-in and the game together. Commands for the game come on standard
# input (see host/Program.cs); the run ends at "quit" or at the end of input, and the server with it.
# Settings: GOLF_SERVER_PORT (default 7777), GOLF_DATA (the game's local data folder), GOLF_TIME_SCALE.
set -e
cd "$(dirname "$0")"
PORT=${GOLF_SERVER_PORT:-7777}
dotnet build host/Host.csproj -v q -nologo -clp:ErrorsOnly
dotnet stubs/GameServer/bin/Debug/net10.0/GameServer.dll "$PORT" > >(sed -u 's/^/[server] /') &
SERVER=$!
trap 'kill $SERVER 2>/dev/null' EXIT
until (exec 3<>/dev/tcp/127.0.0.1/"$PORT") 2>/dev/null; do sleep 0.1; done
dotnet host/bin/Debug/net10.0/Host.dll "$PORT"
