#!/bin/sh
# Stand-in for Active Directory used for development and tests: starts Debian's slapd as
# its own process on $AD_HOST:$AD_PORT with a fresh database in RUN_DIR/ad (suffix is the
# empty DN, schema ad.schema, data seed.ldif loaded with slapadd) and prints the LDAP URL.
# Usage: start.sh RUN_DIR        (stop with stop.sh RUN_DIR)
set -eu
[ $# -eq 1 ] || { echo "usage: $0 RUN_DIR" >&2; exit 2; }
HERE=$(cd "$(dirname "$0")" && pwd)
. "$HERE/settings.env"
mkdir -p "$1"
RUN_DIR=$(cd "$1" && pwd)
AD_DIR=$RUN_DIR/ad
URL=ldap://$AD_HOST:$AD_PORT

# A stand-in left running from this RUN_DIR is stopped; the database is wiped and reseeded.
"$HERE/stop.sh" "$RUN_DIR" >/dev/null 2>&1 || true
rm -rf "$AD_DIR"
mkdir -p "$AD_DIR/data"

cat > "$AD_DIR/slapd.conf" <<CONF
include "$HERE/ad.schema"
pidfile "$AD_DIR/slapd.pid"
argsfile "$AD_DIR/slapd.args"
modulepath /usr/lib/ldap
moduleload back_mdb
moduleload memberof
sizelimit unlimited

database mdb
suffix ""
directory "$AD_DIR/data"
maxsize 104857600
index objectClass eq
index mail,proxyAddresses,sAMAccountName,userPrincipalName,cn eq,sub
index member,memberOf eq

# The admin (an entry of seed.ldif) may write everywhere. As in AD, passwords serve binds
# only: nobody, the admin included, reads userPassword. Everything else is readable, also
# anonymously (Mono's DirectoryEntry.Exists binds anonymously).
access to attrs=userPassword
	by dn.exact="$AD_ADMIN_DN" =wx
	by self =wx
	by anonymous auth
	by * none
access to *
	by dn.exact="$AD_ADMIN_DN" manage
	by * read

# memberOf on users and groups, kept up to date as group members change.
overlay memberof
memberof-group-oc group
memberof-member-ad member
memberof-refint true
CONF

slapadd -f "$AD_DIR/slapd.conf" -l "$HERE/seed.ldif" >"$AD_DIR/seed.log" 2>&1 || {
    cat "$AD_DIR/seed.log" >&2; exit 1; }

if ! slapd -h "$URL/" -f "$AD_DIR/slapd.conf"; then
    echo "slapd did not start on $URL (is port $AD_PORT free?)" >&2
    exit 1
fi

i=0
until ldapsearch -x -H "$URL" -b "" -s base -LLL dn >/dev/null 2>&1; do
    i=$((i + 1))
    if [ $i -ge 50 ]; then
        echo "slapd does not answer on $URL" >&2
        "$HERE/stop.sh" "$RUN_DIR" || true
        exit 1
    fi
    sleep 0.2
done
echo "$URL"
