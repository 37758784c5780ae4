#!/bin/bash
# start.sh [DATA_DIR] [FRAMES] [NAME]: starts the game server stand-in on localhost:8000 (the `local`
# environment that the EnvironmentPrefs setting selects), then the game against it; a new player
# types NAME into the name dialog (Racer when left out). SERVER_OPTIONS go to the server after its
# port (`maintenance`, `optional VERSION`, `force VERSION`, `gift REWARD`: see stubs/Server/Program.cs).
cd "$(dirname "$0")"
# The builds keep the real clock: under faketime (a holiday's date) they stall.
env -u LD_PRELOAD dotnet build stubs/Server/Server.csproj -v q -nologo && env -u LD_PRELOAD dotnet build host/Host.csproj -v q -nologo || exit 1
dotnet run --no-build --project stubs/Server/Server.csproj -- 8000 $SERVER_OPTIONS & SERVER=$!
# The game starts once the server listens.
until (echo > /dev/tcp/127.0.0.1/8000) 2>/dev/null; do sleep 0.2; done
dotnet run --no-build --project host/Host.csproj -- "${1:-/tmp/game-data}" "${2:-600}" "${3:-Racer}"
kill $SERVER
