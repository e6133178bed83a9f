#!/usr/bin/env bash
# Starts the STAND-IN SMTP server: installs its package, makes a self-signed certificate for
# localhost and has Mono trust it (cert-sync --user), then runs server.js in the foreground.
#   bash stubs/smtp/start.sh [port] [mail folder]
set -euo pipefail
here="$(cd "$(dirname "$0")" && pwd)"
port="${1:-2525}"
folder="${2:-$here/mail}"
[ -d "$here/node_modules/smtp-server" ] || (cd "$here" && npm ci --silent >&2)
if [ ! -f "$here/localhost-cert.pem" ]; then
  openssl req -x509 -newkey rsa:2048 -nodes -days 3650 -subj "/CN=localhost" \
    -addext "subjectAltName=DNS:localhost" -keyout "$here/localhost-key.pem" -out "$here/localhost-cert.pem" 2>/dev/null
  cert-sync --user "$here/localhost-cert.pem" >/dev/null
fi
exec node "$here/server.js" "$port" "$folder" "$here/localhost-cert.pem" "$here/localhost-key.pem"
