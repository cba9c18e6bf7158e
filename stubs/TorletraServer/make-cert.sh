#!/usr/bin/env bash
# Makes the self-signed localhost certificate of the backend stand-in (once) and trusts it,
# system-wide and in Mono's store. Needs root, openssl, ca-certificates and cert-sync (Mono).
set -euo pipefail
dir="$(cd "$(dirname "$0")" && pwd)/cert"
mkdir -p "$dir"
if [ ! -s "$dir/localhost.crt" ]; then
  openssl req -x509 -newkey rsa:2048 -nodes -days 825 -subj "/CN=localhost" \
    -addext "subjectAltName=DNS:localhost,IP:127.0.0.1" \
    -keyout "$dir/localhost.key" -out "$dir/localhost.crt" 2>/dev/null
fi
if ! cmp -s "$dir/localhost.crt" /usr/local/share/ca-certificates/torletra-localhost.crt; then
  cp "$dir/localhost.crt" /usr/local/share/ca-certificates/torletra-localhost.crt
  update-ca-certificates >/dev/null
  cert-sync --quiet /etc/ssl/certs/ca-certificates.crt
fi
