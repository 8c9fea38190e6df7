#!/usr/bin/env bash
# Starts the game with its stand-ins: the game server stand-in (stubs/GameServer) on 127.0.0.1, then the game
# in the Unity player stand-in (stubs/Player) for the given number of frames; the server stops with the game.
#   ./run-game.sh [FRAMES] [SCENARIO_FILE]
set -euo pipefail
cd "$(dirname "$0")"
frames="${1:-600}"
dotnet build stubs/GameServer/GameServer.csproj -nologo -v:q -clp:ErrorsOnly
dotnet build stubs/Player/Player.csproj -nologo -v:q -clp:ErrorsOnly
server_args=()
if [ $# -ge 2 ]; then server_args=(--scenario "$2"); fi
dotnet stubs/GameServer/bin/Debug/net10.0/GameServer.dll "${server_args[@]}" &
server=$!
trap 'kill $server 2>/dev/null || true' EXIT
sleep 1
dotnet stubs/Player/bin/Debug/net10.0/Player.dll --frames "$frames"
