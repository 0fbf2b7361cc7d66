#!/bin/bash
# Builds the solution and runs every test project under Mono; ends with one line "N passed, N failed".
cd "$(dirname "$0")/.."
dotnet build PRINENOR.slnx -nologo -v q -clp:ErrorsOnly || exit 1
[ -x scripts/start.sh ] && { bash scripts/start.sh >/tmp/prinenor-start.log 2>&1 || { cat /tmp/prinenor-start.log; echo "start failed"; }; }
runner=$(find ~/.nuget/packages/xunit.runner.console/2.9.3 -path '*net472*' -name xunit.console.exe | head -1)
passed=0; failed=0
export MONO_IOMAP=all
run() { timeout -k 30 900 mono "$runner" "$1" -noshadow 2>&1; }
for proj in $(grep -oE "tests/[^\"]+\.Tests\.csproj" PRINENOR.slnx); do
  name=$(basename "$proj" .csproj)
  dll=$(dirname "$proj")/bin/Debug/$name.dll
  [ -f "$dll" ] || { echo "missing $dll"; failed=$((failed+1)); continue; }
  # a runner with no summary after 15 minutes (one hung in CI) is stopped and run once more
  out=$(run "$dll"); rc=$?
  if { [ $rc -eq 124 ] || [ $rc -eq 137 ]; } && ! echo "$out" | grep -q "Total: "; then echo "$name: no result in 900 s, run again"; out=$(run "$dll"); fi
  echo "$out" | grep -vE "^\s+at |^\s*$" | tail -40
  line=$(echo "$out" | grep -E "Total: [0-9]+, Errors: [0-9]+, Failed: [0-9]+, Skipped: [0-9]+" | tail -1)
  if [ -z "$line" ]; then failed=$((failed+1)); continue; fi
  t=$(echo "$line" | sed -E 's/.*Total: ([0-9]+).*/\1/'); e=$(echo "$line" | sed -E 's/.*Errors: ([0-9]+).*/\1/')
  f=$(echo "$line" | sed -E 's/.*Failed: ([0-9]+).*/\1/'); s=$(echo "$line" | sed -E 's/.*Skipped: ([0-9]+).*/\1/')
  passed=$((passed + t - f - s)); failed=$((failed + f + e))
done
echo "$passed passed, $failed failed"
[ "$failed" -eq 0 ]
