#!/bin/bash
# Installs what is missing (Debian's mono, Xvfb, libgdiplus), builds easySafe and its tests,
# and runs the tests under Xvfb with HOME in a fresh folder (Mono keeps the registry there).
set -e
cd "$(dirname "$0")/.."
apt-get update -qq
DEBIAN_FRONTEND=noninteractive apt-get install -y -qq mono-devel xvfb xauth libgdiplus > /dev/null
dotnet build tests/easySafe.Tests -c Release -nologo -v q
packages=$(dotnet nuget locals global-packages --list | sed 's/^global-packages: //')
log=$(mktemp)
set +e
HOME=$(mktemp -d) xvfb-run -a -s "-screen 0 240x320x24" \
  mono "$packages/xunit.runner.console/2.9.3/tools/net48/xunit.console.exe" \
  tests/easySafe.Tests/bin/Release/net48/easySafe.Tests.dll -noshadow | tee "$log"
status=${PIPESTATUS[0]}
sed -n 's/.*Total: \([0-9]*\), Errors: \([0-9]*\), Failed: \([0-9]*\), Skipped: \([0-9]*\).*/\1 \2 \3 \4/p' "$log" |
  while read total errors failed skipped; do
    echo "$((total - failed - skipped)) passed, $((failed + errors)) failed, $skipped skipped"
  done
exit $status
