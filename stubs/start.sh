#!/usr/bin/env bash
# Starts Mivilin the way the README says: builds it, starts the stand-ins of stubs/ on this
# machine, points the program at them and runs it under Mono, on Xvfb when there is no display.
set -euo pipefail
top="$(cd "$(dirname "$0")/.." && pwd)"
cd "$top"

dotnet build Mivilin.sln -v q -nologo >/dev/null
source stubs/servers.sh

export MONO_IOMAP=all
# The program is written for Brazilian Portuguese Windows: dates such as dd/MM/yyyy follow the culture.
export LANG=pt_BR.UTF-8
export MIVILIN_PORTAL_URL="${MIVILIN_PORTAL_URL:-http://127.0.0.1:$PORTAL_PORT/Portal}"
export MIVILIN_DROPBOX_URL="${MIVILIN_DROPBOX_URL:-http://127.0.0.1:$PORTAL_PORT/dropbox}"
# Key (Base64) of the TripleDES encryption of an installation's conn.xml; this sample key is for
# trying the program here, a real install sets its own.
export EVVAVEX_CHAVE_TRIPLEDES="${EVVAVEX_CHAVE_TRIPLEDES:-AQIDBAUGBwgJCgsMDQ4PEA==}"
# The service manager's command sc (stubs/sc) for the remote password-release server.
export PATH="$top/stubs/sc:$PATH"

cd 006_Mivilin/bin/Debug/net48
if [[ -n "${DISPLAY:-}" ]]; then
  exec mono Mivilin.exe
else
  exec xvfb-run -a -s "-screen 0 1920x1080x24" mono Mivilin.exe
fi
