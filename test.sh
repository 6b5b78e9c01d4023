#!/usr/bin/env bash
# Builds everything and runs all tests under Mono (WinForms under Xvfb).
set -uo pipefail
cd "$(dirname "$0")"
dotnet build Canteen.slnx -nologo -v q || exit 1
runner=${NUGET_PACKAGES:-$HOME/.nuget/packages}/xunit.runner.console/2.9.3/tools/net48/xunit.console.exe
export MONO_IOMAP=all
status=0; passed=0; failed=0
for t in Comm Dalbevan Belsavo; do
  out=$(xvfb-run -a mono "$runner" tests/$t.Tests/bin/Debug/net48/$t.Tests.dll -parallel none -noappdomain 2>&1) || status=1
  echo "$out"
  read -r total bad < <(echo "$out" | sed -n 's/.*Total: \([0-9]*\), Errors: \([0-9]*\), Failed: \([0-9]*\).*/\1 \2 \3/p' | awk '{t+=$1; f+=$2+$3} END {print t+0, f+0}')
  passed=$((passed + total - bad)); failed=$((failed + bad))
  [ "$total" -gt 0 ] || status=1
done
echo "$passed passed, $failed failed"
exit $status
