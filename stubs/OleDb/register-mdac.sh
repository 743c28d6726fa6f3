#!/usr/bin/env bash
# Stands in for the data-access (MDAC) installer that the Jet/OleDb provider comes with: records
# HKLM\SOFTWARE\Microsoft\DataAccess\FullInstallVer in Mono's registry (LocalMachine lives under
# /etc/mono/registry/LocalMachine, one lower-cased folder per key, its values in values.xml), so
# that the program's start-up check (Globals.CheckMDACVersion) finds the stand-in installed.
set -euo pipefail
key=/etc/mono/registry/LocalMachine/software/microsoft/dataaccess
mkdir -p "$key"
cat > "$key/values.xml" <<'XML'
<values>
<value name="FullInstallVer"
type="string">2.81.1117.0</value>
</values>
XML
