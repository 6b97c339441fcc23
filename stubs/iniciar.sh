#!/usr/bin/env bash
# Stand-in for the catalogue and update server that the program names (descargas.example and
# radio-updates.example), which can't be had here; it is not that server. Run as root.
# Once: a local CA and a certificate for both names (openssl). Each start: the CA is trusted in
# the system store (and in Mono's, through ca-certificates-mono), both names point at 127.0.0.1
# in /etc/hosts, and a copy of stubs/publicado is served over HTTPS on 127.0.0.1:443.
# The copy lives in $MELDAREN_STUB/www (default /tmp/meldaren-stub/www): tests publish there.
set -eu
aqui=$(cd "$(dirname "$0")" && pwd)
base=${MELDAREN_STUB:-/tmp/meldaren-stub}
mkdir -p "$base"

if [ ! -f "$base/servidor.crt" ]; then
  openssl req -x509 -newkey rsa:2048 -nodes -days 3650 -subj "/CN=MeldaRen stand-in CA $(date +%s%N)" \
    -keyout "$base/ca.key" -out "$base/ca.crt" 2>/dev/null
  openssl req -newkey rsa:2048 -nodes -subj "/CN=descargas.example" \
    -keyout "$base/servidor.key" -out "$base/servidor.csr" 2>/dev/null
  printf 'subjectAltName=DNS:descargas.example,DNS:radio-updates.example\n' > "$base/san.ext"
  openssl x509 -req -in "$base/servidor.csr" -CA "$base/ca.crt" -CAkey "$base/ca.key" \
    -CAcreateserial -days 3650 -extfile "$base/san.ext" -out "$base/servidor.crt" 2>/dev/null
fi

confianza=/usr/local/share/ca-certificates/meldaren-stub.crt
if ! cmp -s "$base/ca.crt" "$confianza"; then
  cp "$base/ca.crt" "$confianza"
  update-ca-certificates >/dev/null 2>&1
fi

grep -q 'descargas\.example' /etc/hosts || echo '127.0.0.1 descargas.example radio-updates.example' >> /etc/hosts

"$aqui/detener.sh"
rm -rf "$base/www"
cp -r "$aqui/publicado" "$base/www"
python3 "$aqui/servidor.py" "$base/www" "$base/servidor.crt" "$base/servidor.key" > "$base/servidor.log" 2>&1 &
echo $! > "$base/servidor.pid"

for _ in $(seq 100); do
  if (exec 3<>/dev/tcp/127.0.0.1/443) 2>/dev/null; then
    echo "stand-in server on https://descargas.example and https://radio-updates.example, serving $base/www"
    exit 0
  fi
  sleep 0.1
done
echo "stand-in server did not start; see $base/servidor.log" >&2
exit 1
