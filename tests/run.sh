#!/bin/bash
# Builds everything and runs the tests under Mono (and Xvfb where there is no display).
set -e
cd "$(dirname "$0")/.."
dotnet build tests/BatteryBar.Tests.csproj -nologo -v q -clp:ErrorsOnly
runner="$(find "${NUGET_PACKAGES:-$HOME/.nuget/packages}/xunit.runner.console/2.9.3/tools/net48" -name xunit.console.exe | head -1)"
export HOME="$(mktemp -d)"
unset XDG_DATA_HOME
timeout 1200 xvfb-run -a mono "$runner" bin/BatteryBar.Tests.dll -noshadow -noappdomain -parallel none > "$HOME/xunit.txt" 2>&1 || true
cat "$HOME/xunit.txt"
# The summary decides: Mono's WinForms can fail in its finalizers while the process exits,
# after every test has run.
summary="$(grep -Eo 'Total: [0-9]+, Errors: [0-9]+, Failed: [0-9]+' "$HOME/xunit.txt" | tail -1)"
[ -n "$summary" ] || { echo "0 passed, no test summary"; exit 1; }
total="$(echo "$summary" | sed -E 's/Total: ([0-9]+).*/\1/')"
errors="$(echo "$summary" | sed -E 's/.*Errors: ([0-9]+).*/\1/')"
failed="$(echo "$summary" | sed -E 's/.*Failed: ([0-9]+).*/\1/')"
echo "$(( total - failed )) passed, $failed failed"
[ "$failed" = 0 ] && [ "$errors" = 0 ]
