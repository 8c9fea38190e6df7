#!/usr/bin/env bash
# Starts the game with its stand-ins: the game server stand-in (stubs/GameServer) on 127.0.0.1, then the game
# in the Unity player stand-in (stubs/Player) for the given number of frames; the server stops with the game.
#   ./run-game.sh [FRAMES] [SCENARIO_FILE] [INPUT_FILE]
# With no (or an empty) SCENARIO_FILE the server plays stubs/GameServer/default-scenario.txt; INPUT_FILE is
# what the user does through Unity (format at the top of stubs/Player/Program.cs).
set -euo pipefail
cd "$(dirname "$0")"
frames="${1:-600}"
dotnet build stubs/GameServer/GameServer.csproj -nologo -v:q -clp:ErrorsOnly
dotnet build stubs/Player/Player.csproj -nologo -v:q -clp:ErrorsOnly
scenario="${2:-stubs/GameServer/default-scenario.txt}"
player_args=(--frames "$frames")
if [ -n "${3:-}" ]; then player_args+=(--input "$3"); fi
dotnet stubs/GameServer/bin/Debug/net10.0/GameServer.dll --scenario "$scenario" &
server=$!
trap 'kill $server 2>/dev/null || true' EXIT
sleep 1
dotnet stubs/Player/bin/Debug/net10.0/Player.dll "${player_args[@]}"
