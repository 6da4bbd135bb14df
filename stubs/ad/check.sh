#!/bin/sh
# Stand-in for Active Directory used for development and tests: quick check of a running
# stand-in (after start.sh): top OUs, a search by mail, a user bind, a refused bad password.
set -eu
HERE=$(cd "$(dirname "$0")" && pwd)
. "$HERE/settings.env"
URL=ldap://$AD_HOST:$AD_PORT
S="ldapsearch -x -LLL -o ldif-wrap=no -H $URL"
echo "top entries:"
$S -D "$AD_ADMIN_DN" -w "$AD_ADMIN_PASSWORD" -b "" -s one dn
$S -D "$AD_ADMIN_DN" -w "$AD_ADMIN_PASSWORD" -b "" -s sub "(mail=alice@contoso.test)" dn | grep -q "Alice Smith" \
    && echo "search by mail: ok" || { echo "search by mail: FAILED"; exit 1; }
ldapwhoami -x -H "$URL" -D "CN=Alice Smith,OU=Sales,OU=Corp" -w AlicePass1 >/dev/null \
    && echo "user bind: ok" || { echo "user bind: FAILED"; exit 1; }
if ldapwhoami -x -H "$URL" -D "CN=Alice Smith,OU=Sales,OU=Corp" -w wrong >/dev/null 2>&1; then
    echo "wrong password: ACCEPTED"; exit 1
fi
echo "wrong password: refused"
