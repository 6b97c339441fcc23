#!/usr/bin/env bash
# Stops the stand-in catalogue and update server that iniciar.sh started (stubs/).
base=${MELDAREN_STUB:-/tmp/meldaren-stub}
if [ -f "$base/servidor.pid" ]; then
  kill "$(cat "$base/servidor.pid")" 2>/dev/null || true
  rm -f "$base/servidor.pid"
fi
exit 0
