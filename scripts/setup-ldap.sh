#!/bin/bash
# Installs Debian's slapd as the directory ActiveDirectory talks to, on 127.0.0.1:389
# (suffix dc=corp,dc=local, admin cn=admin,dc=corp,dc=local / admin), adds the AD-style
# schema of scripts/ldap/adschema.ldif and the OU/user of scripts/ldap/users.ldif, and starts it.
# Safe to run twice.
set -e
dir="$(cd "$(dirname "$0")" && pwd)/ldap"
if ! command -v slapd >/dev/null || ! command -v ldapmodify >/dev/null; then
  debconf-set-selections <<SEL
slapd slapd/no_configuration boolean false
slapd slapd/domain string corp.local
slapd shared/organization string corp
slapd slapd/password1 password admin
slapd slapd/password2 password admin
slapd slapd/purge_database boolean true
slapd slapd/move_old_database boolean true
SEL
  apt-get update -qq
  DEBIAN_FRONTEND=noninteractive apt-get install -y -qq slapd ldap-utils >/dev/null
fi
if ! ldapsearch -x -H ldap://127.0.0.1 -b "" -s base >/dev/null 2>&1; then
  slapd -h "ldap://127.0.0.1:389/ ldapi:///" -u openldap -g openldap
  for i in $(seq 20); do ldapsearch -x -H ldap://127.0.0.1 -b "" -s base >/dev/null 2>&1 && break; sleep 0.5; done
fi
ldapsearch -Q -Y EXTERNAL -H ldapi:/// -b cn=schema,cn=config "(cn=*adschema)" dn | grep -q "^dn: .*adschema" \
  || ldapadd -Q -Y EXTERNAL -H ldapi:/// -f "$dir/adschema.ldif" >/dev/null
user() { ldapsearch -x -H ldap://127.0.0.1 -b "cn=Jane Doe,ou=Users,dc=corp,dc=local" -s base dn >/dev/null 2>&1; }
user || ldapadd -c -x -H ldap://127.0.0.1 -D cn=admin,dc=corp,dc=local -w admin -f "$dir/users.ldif" >/dev/null 2>&1 || user
