#!/bin/bash
# Installs what GalriDex needs to build and print here (run as root, safe to run again):
# Mono, CUPS, the stand-in printer backend and the raw queues Etikete (labels) and Liste (lists).
set -e
cd "$(dirname "$0")"
paketi="mono-devel libgdiplus fonts-dejavu-core cups cups-client cups-bsd"
if ! dpkg -s $paketi >/dev/null 2>&1; then
    apt-get update
    DEBIAN_FRONTEND=noninteractive apt-get install -y --no-install-recommends $paketi
fi
install -m 0700 printer/galridex /usr/lib/cups/backend/galridex
lpstat -r | grep -q "is running" || cupsd
for i in $(seq 50); do lpstat -r | grep -q "is running" && break; sleep 0.2; done
for red in Etikete Liste; do
    mkdir -p /tmp/printers/$red
    lpadmin -p $red -E -v galridex:/$red -m raw
    cupsenable $red
    cupsaccept $red
done
