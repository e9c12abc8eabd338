#!/usr/bin/env bash
# Installs what a clean machine lacks, builds every part and runs every test project under Mono.
set -u
cd "$(dirname "$0")/.."
export MONO_IOMAP=all

need=""
for p in mono-complete mono-fastcgi-server4 nginx postgresql fonts-arphic-gbsn00lp; do
  dpkg -s "$p" >/dev/null 2>&1 || need="$need $p"
done
if [ -n "$need" ]; then
  apt-get update -q && DEBIAN_FRONTEND=noninteractive apt-get install -y -q $need || exit 1
fi

dotnet build PropertyManagement.slnx -nologo -v q || exit 1

passed=0; failed=0; rc=0
for proj in $(find tests -name '*.csproj' | sort); do
  out=$(dotnet test "$proj" -nologo 2>&1); r=$?
  # Mono's test host now and then dies in native code (the tests it was running then count as failed), or loads a
  # test assembly's dependency wrongly so that each test fails with "Method has zero rva": run that project again (twice at most)
  for again in 1 2; do
    if [ $r -ne 0 ] && { echo "$out" | grep -q "Test Run Aborted" ||
        { z=$(echo "$out" | grep -c "Method has zero rva"); [ "$z" -gt 0 ] && [ "$(echo "$out" | grep -c "Error Message:")" = "$z" ]; }; }; then
      echo "$proj: test host aborted or misloaded, running it again"
      out=$(dotnet test "$proj" -nologo 2>&1); r=$?
    fi
  done
  echo "$out" | grep -E "error|Failed |Passed!|Failed!|Total tests" 
  p=$(echo "$out" | grep -oE "Passed: +[0-9]+" | grep -oE "[0-9]+" | awk '{s+=$1} END{print s+0}')
  f=$(echo "$out" | grep -oE "Failed: +[0-9]+" | grep -oE "[0-9]+" | awk '{s+=$1} END{print s+0}')
  passed=$((passed + p)); failed=$((failed + f))
  [ $r -eq 0 ] || { rc=1; echo "$out" | tail -30; }
done
echo "Total: $passed passed, $failed failed"
exit $rc
