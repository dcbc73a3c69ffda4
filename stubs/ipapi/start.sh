#!/usr/bin/env bash
# Starts the stand-in for the IP-location web service that IPinquiry calls: a self-signed
# certificate for the service's host that Mono trusts, the host pointed at 127.0.0.1 in the hosts
# file, and server.py on 127.0.0.1:443 unless it already answers.
set -euo pipefail
here=$(cd "$(dirname "$0")" && pwd)
host=$(grep -o 'https://[^/]*' "$here/../../src/M3U8Detection/IPinquiry.cs" | head -1 | cut -d/ -f3)
state=${IPAPI_STATE:-$HOME/.config/.mono/ipapi}
mkdir -p "$state"
if [ ! -f "$state/cert.pem" ]; then
    openssl req -x509 -newkey rsa:2048 -nodes -days 365 -subj "/CN=$host" -addext "subjectAltName=DNS:$host" \
        -keyout "$state/key.pem" -out "$state/cert.pem" 2>/dev/null
    cert-sync --user "$state/cert.pem" >/dev/null
fi
grep -q "[[:space:]]$host\$" /etc/hosts || echo "127.0.0.1 $host" >> /etc/hosts
answers() { python3 -c "import socket; socket.create_connection(('127.0.0.1', 443), 1)" 2>/dev/null; }
if ! answers; then
    nohup python3 "$here/server.py" "$state/cert.pem" "$state/key.pem" > "$state/server.log" 2>&1 &
    for _ in $(seq 50); do answers && break; sleep 0.1; done
fi
answers
