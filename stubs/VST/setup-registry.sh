#!/usr/bin/env bash
# Stand-in for the speech engine's installer: writes the install values that
# 001_VSDictionary/src/VSTools/VSReg.cs reads (HKLM\SOFTWARE\DRAVIRIA_BUSINESS\VoiceSommelier\VSAPI:
# API, VOICE, VoicePath1, OptXML) into mono's file-based registry, so that the install check passes
# here. VoicePath1 points at this folder, in place of the voice data the VST.dll stand-in doesn't have.
# mono keeps the machine registry in $MONO_REGISTRY_PATH, or in /etc/mono/registry when it is unset.
set -euo pipefail
here="$(cd "$(dirname "$0")" && pwd)"
key="${MONO_REGISTRY_PATH:-/etc/mono/registry}/LocalMachine/software/draviria_business/voicesommelier/vsapi"
mkdir -p "$key"
cat > "$key/values.xml" <<XML
<values>
<value name="API" type="int">1</value>
<value name="VOICE" type="string">1</value>
<value name="VoicePath1" type="string">$here</value>
<value name="OptXML" type="string"/>
</values>
XML
