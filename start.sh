#!/usr/bin/env bash
# Starts the backend stand-in, then the host stand-in (an in-memory Outlook) with the add-in
# loaded and pointed at the stand-in, as the installer and the activation wizard leave it.
# Commands are read from standard input (type help); quit ends both.
set -euo pipefail
cd "$(dirname "$0")"
port="${TORLETRA_SERVER_PORT:-5443}"
stubs/TorletraServer/start.sh < /dev/null > /tmp/torletra-server.log 2>&1 &
server=$!
trap 'kill "$server" 2>/dev/null || true' EXIT
dotnet build stubs/OutlookHost/OutlookHost.csproj -nologo -v q < /dev/null > /dev/null
for _ in $(seq 1 120); do
  (exec 3<>"/dev/tcp/127.0.0.1/$port") 2>/dev/null && break
  kill -0 "$server" 2>/dev/null || { cat /tmp/torletra-server.log; exit 1; }
  sleep 1
done
run=(mono stubs/OutlookHost/bin/Debug/net48/OutlookHost.exe --server "localhost:$port" "$@")
if [ -z "${DISPLAY:-}" ]; then run=(xvfb-run -a "${run[@]}"); fi
"${run[@]}" 2> >(grep -v 'PresentationFramework\|^File name' >&2)
