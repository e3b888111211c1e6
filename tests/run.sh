#!/usr/bin/env bash
# Builds the game, the stand-ins and the tests, then runs each test in a process of its own: the engine
# stand-in holds one global scene and player loop per process, as a Unity player does.
set -u
cd "$(dirname "$0")/.."
project=tests/Golf.Tests/Golf.Tests.csproj
dotnet build "$project" -v q -nologo -clp:ErrorsOnly || exit 1
failed=0; passed=0; log=$(mktemp)
for test in $(dotnet test "$project" --no-build --list-tests | sed -n '/The following Tests are available:/,$p' | tail -n +2); do
  if dotnet test "$project" --no-build --filter "FullyQualifiedName=$test" > "$log" 2>&1; then
    passed=$((passed + 1)); grep -q "Skipped:     1" "$log" && echo "skipped $test" || echo "passed  $test"
  else
    failed=$((failed + 1)); echo "FAILED  $test"; grep -E "^\s+(Assert|System\.|Error Message)|\[FAIL\]" "$log" | head -5
  fi
done
echo "tests: $passed passed, $failed failed"
[ "$failed" -eq 0 ]
