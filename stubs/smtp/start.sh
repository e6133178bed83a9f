#!/usr/bin/env bash
# Starts the STAND-IN SMTP server: installs its package, makes a self-signed certificate for
# localhost and has Mono trust it (cert-sync --user), then runs server.js in the foreground. The
# certificate is kept per user, not per checkout: Mono's store must not hold two for localhost.
#   bash stubs/smtp/start.sh [port] [mail folder]
set -euo pipefail
here="$(cd "$(dirname "$0")" && pwd)"
port="${1:-2525}"
folder="${2:-$here/mail}"
certs="$HOME/.config/elmetor-smtp-stand-in"
[ -d "$here/node_modules/smtp-server" ] || (cd "$here" && npm ci --silent >&2)
if [ ! -f "$certs/localhost-cert.pem" ]; then
  mkdir -p "$certs"
  openssl req -x509 -newkey rsa:2048 -nodes -days 3650 -subj "/CN=localhost" \
    -addext "subjectAltName=DNS:localhost" -keyout "$certs/localhost-key.pem" -out "$certs/localhost-cert.pem" 2>/dev/null
  cert-sync --user "$certs/localhost-cert.pem" >/dev/null
fi
exec node "$here/server.js" "$port" "$folder" "$certs/localhost-cert.pem" "$certs/localhost-key.pem"
