#!/bin/bash
# Installs what the machine lacks (safe to run twice).
set -e
need=()
command -v mono >/dev/null || need+=(mono-complete)
command -v mono-service >/dev/null || need+=(mono-complete)
# PDFCreator: PdfSharpCore's font resolver reads TrueType files under /usr/share/fonts.
[ -e /usr/share/fonts/truetype/dejavu/DejaVuSans.ttf ] || need+=(fonts-dejavu-core)
if [ ${#need[@]} -gt 0 ]; then
  apt-get update -qq
  DEBIAN_FRONTEND=noninteractive apt-get install -y -qq "${need[@]}" >/dev/null
fi
# The directory ActiveDirectory's step talks to (slapd on 127.0.0.1).
bash "$(dirname "$0")/setup-ldap.sh"
