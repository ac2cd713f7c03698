#!/usr/bin/env bash
# Builds every part and runs the tests under Mono with a virtual display.
set -o pipefail
cd "$(dirname "$0")"
dotnet build Selvalin.slnx -c Release -nologo -v q || exit 1
runner="$HOME/.nuget/packages/xunit.runner.console/2.9.3/tools/net48/xunit.console.exe"
export MONO_IOMAP=all
log=$(mktemp)
# The connector app opens its panels (pseudo-terminals here) only with the modem-line stand-in preloaded.
xvfb-run -a -s "-screen 0 1280x1024x24" env LD_PRELOAD="$PWD/tests/bin/Release/net48/libptymodem.so" mono "$runner" tests/bin/Release/net48/Tests.dll -parallel none -noshadow "$@" 2>&1 | tee "$log"
status=${PIPESTATUS[0]}
summary=$(grep -o 'Total: [0-9]*, Errors: [0-9]*, Failed: [0-9]*' "$log" | tail -1)
total=$(echo "$summary" | sed -E 's/Total: ([0-9]+).*/\1/')
errors=$(echo "$summary" | sed -E 's/.*Errors: ([0-9]+).*/\1/')
failed=$(echo "$summary" | sed -E 's/.*Failed: ([0-9]+)/\1/')
if [ -z "$summary" ]; then echo "0 passed, 1 failed"; exit 1; fi
echo "$((total - failed - errors)) passed, $((failed + errors)) failed"
exit $status
