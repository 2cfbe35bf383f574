#!/bin/bash
# Starts the local SMTP receiver (Debian's python3-aiosmtpd, installed when missing) at the host and port of the
# server's mailSettings (RenroNix/App.config: 127.0.0.1:25). Each message received is kept whole, attachments
# included, as a file in the Maildir run/mail/new/. Safe to run twice. Stop it: kill $(cat run/mail.pid)
set -e
cd "$(dirname "$0")/.."
if [ ! -x /usr/bin/aiosmtpd ]; then
  apt-get update -qq
  DEBIAN_FRONTEND=noninteractive apt-get install -y -qq python3-aiosmtpd >/dev/null
fi
mkdir -p run
[ -f run/mail.pid ] && kill -0 "$(cat run/mail.pid)" 2>/dev/null && exit 0
read -r host port < <(sed -n 's:.*<network host="\([^"]*\)" port="\([0-9]*\)".*:\1 \2:p' RenroNix/App.config)
/usr/bin/aiosmtpd -n -l "$host:$port" -c aiosmtpd.handlers.Mailbox "$PWD/run/mail" </dev/null >run/mail.log 2>&1 &
echo $! >run/mail.pid
until (exec 3<>"/dev/tcp/$host/$port") 2>/dev/null; do kill -0 "$(cat run/mail.pid)" || exit 1; sleep 0.2; done
echo "SMTP receiver on $host:$port; messages: run/mail/new/"
