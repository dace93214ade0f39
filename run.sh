#!/usr/bin/env bash
# Starts the program: the server stand-ins on 127.0.0.1 (game 18080, chat 20100, rooms 9010) in the background,
# then the host with this script's arguments (e.g. --frames 3000); stops the servers when the host ends.
set -e
cd "$(dirname "$0")"
for p in stubs/GameServer stubs/ChatServer stubs/GameRoomServer host; do dotnet build "$p" -v q -nologo -clp:NoSummary; done
logs=$(mktemp -d)
pids=()
trap 'kill "${pids[@]}" 2>/dev/null' EXIT
for s in GameServer:18080 ChatServer:20100 GameRoomServer:9010; do
    name=${s%:*}
    dotnet "stubs/$name/bin/Debug/net10.0/$name.dll" > "$logs/$name.log" 2>&1 & pids+=($!)
    until (exec 3<>"/dev/tcp/127.0.0.1/${s#*:}") 2>/dev/null; do kill -0 "$!" || exit 1; sleep 0.2; done
done
echo "server stand-ins running; their logs: $logs"
dotnet run --no-build --project host -- "$@"
