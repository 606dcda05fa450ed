#!/usr/bin/env bash
# Starts the two server stand-ins (web and realtime) on 127.0.0.1 and one client of the game.
# Usage: start/run.sh [player|bot] [clients]   e.g. start/run.sh bot 2  (two bot clients, one table)
# Settings (environment, with these defaults): GAME_SERVER_PORT=5080 PHOTON_SERVER_PORT=5055
#   PREFS_DIR=.prefs/<n> RUN_SECONDS=0 (run until stopped) BOT_GAME=ShanKoeMee BOT_STAKE=100
set -euo pipefail
cd "$(dirname "$0")/.."
mode=${1:-player}; clients=${2:-1}
export GAME_SERVER_PORT=${GAME_SERVER_PORT:-5080} PHOTON_SERVER_PORT=${PHOTON_SERVER_PORT:-5055}
export GAME_SERVER_URL=http://127.0.0.1:$GAME_SERVER_PORT PHOTON_SERVER=127.0.0.1:$PHOTON_SERVER_PORT
export BOT_GAME=${BOT_GAME:-ShanKoeMee} BOT_STAKE=${BOT_STAKE:-100}
out=artifacts
dotnet build start/Start.csproj -v q -o $out/start >/dev/null
dotnet build stubs/GameServer/GameServer.csproj -v q -o $out/gameserver >/dev/null
dotnet build stubs/PhotonServer/PhotonServer.csproj -v q -o $out/photonserver >/dev/null
pids=()
trap 'kill ${pids[@]} 2>/dev/null' EXIT
if ! (exec 3<>/dev/tcp/127.0.0.1/$GAME_SERVER_PORT) 2>/dev/null; then
  dotnet $out/gameserver/GameServer.dll & pids+=($!)
  dotnet $out/photonserver/PhotonServer.dll & pids+=($!)
  sleep 1
fi
for i in $(seq 1 "$clients"); do
  ( export PREFS_DIR=${PREFS_DIR:-.prefs/$mode$i} CONTROLLER_TYPE=$([ "$mode" = bot ] && echo Bot || echo Player)
    export FB_TEST_USER_ID=${FB_TEST_USER_ID:-$mode$i} FB_TEST_USER_NAME=${FB_TEST_USER_NAME:-"${mode^} $i"}
    dotnet $out/start/Start.dll 2>&1 | sed -u "s/^/[$mode$i] /" ) & pids+=($!)
  sleep 2
done
wait "${pids[@]: -$clients}"
