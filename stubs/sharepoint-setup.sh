#!/usr/bin/env bash
# A stand-in for SharePoint setup, not SharePoint itself: lays the hive stand-in stubs/12 in HIVE_DIR
# and writes the registry values that setup leaves (Mono's registry, honouring MONO_REGISTRY_PATH).
# Usage: stubs/sharepoint-setup.sh HIVE_DIR
set -euo pipefail
mkdir -p "${1:?usage: sharepoint-setup.sh HIVE_DIR}"
hive=$(cd "$1" && pwd)
cp -R "$(dirname "$0")/12/." "$hive/"
csharp -e "using (var key = Microsoft.Win32.Registry.LocalMachine.CreateSubKey(@\"SOFTWARE\\Microsoft\\Shared Tools\\Web Server Extensions\\12.0\")) { key.SetValue(\"SharePoint\", \"Installed\"); key.SetValue(\"Location\", @\"$hive/\"); }"
echo "SharePoint stand-in set up: Location=$hive/"
