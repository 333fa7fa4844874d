#!/usr/bin/env bash
# The printer host: CUPS with a cups-pdf queue named PDF as the default printer.
# PrintDocument output lands as a PDF in /var/spool/cups-pdf/$USER (pdftotext reads it back).
set -euo pipefail
sed -i 's|^#\?Out .*|Out /var/spool/cups-pdf/${USER}|' /etc/cups/cups-pdf.conf
pgrep -x cupsd >/dev/null || /usr/sbin/cupsd
for i in $(seq 1 30); do lpstat -r 2>/dev/null | grep -q "is running" && break; sleep 1; done
lpstat -p PDF >/dev/null 2>&1 || lpadmin -p PDF -v cups-pdf:/ -E -m lsb/usr/cups-pdf/CUPS-PDF_opt.ppd
lpadmin -d PDF
