#!/usr/bin/env bash
# Starts the backend stand-in on https://localhost:${TORLETRA_SERVER_PORT:-5443} (in the
# foreground; add & to run it in the background). Makes and trusts its certificate first.
set -euo pipefail
here="$(cd "$(dirname "$0")" && pwd)"
"$here/make-cert.sh"
dotnet build "$here/TorletraServer.csproj" -nologo -v q >/dev/null
export Kestrel__Certificates__Default__Path="$here/cert/localhost.crt"
export Kestrel__Certificates__Default__KeyPath="$here/cert/localhost.key"
exec dotnet "$here/bin/Debug/net10.0/TorletraServer.dll" --urls "https://localhost:${TORLETRA_SERVER_PORT:-5443}"
