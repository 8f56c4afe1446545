#!/bin/sh
# Runs CleanupCode.dll, which lies beside this script, with all the arguments given; its exit code is this script's.
exec dotnet "$(dirname "$0")/CleanupCode.dll" "$@"
