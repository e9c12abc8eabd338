#!/bin/bash
# Page check: with the site started (WebRoot/start.sh), signs in through Login.aspx (curl, cookie jar),
# GETs every .aspx / .ashx under WebRoot/src and classifies each answer:
#   OK           the page was built by ASP.NET and answered (2xx/3xx, or a handler's own answer); a page that
#                refuses the user for want of a menu right (BelleRia.Base.Authorization) is OK too, counted apart
#   DB           the database's error (the SQL Server stand-in's SqlException text, also when the page shows it
#                as its message), e.g. a stored procedure not written yet
#   PARSE        a parser or compile error of the page (markup, directive, control attributes)
#   MISSING      a missing control (e.g. a ControlToValidate that names nothing) or a missing type
#                (Inherits/Class/Register that names no type, unknown server tag)
#   OTHER        any other error (a code fault, a NullReferenceException on missing data, ...), with its first line
# Prints one line per URL that is not OK, then a summary; exits 1 if any page is PARSE or MISSING, else 0.
#
#   bash scripts/check-pages.sh [-j JOBS] [-o OUTDIR] [-v] [BASE_URL]
#     BASE_URL   default http://127.0.0.1:${WEB_PORT:-8080}
#     -j JOBS    parallel requests (default 4)
#     -o OUTDIR  keep every answer there (default: a temporary folder, removed at the end)
#     -v         also list the OK pages
#   Settings: CHECK_USER / CHECK_PASSWORD (admin / Admin@123), CHECK_TIMEOUT seconds per request (300).
set -u
ROOT="$(cd "$(dirname "$0")/.." && pwd)"
SITE="$ROOT/WebRoot/src"
JOBS=4; OUT=""; VERBOSE=0
while getopts "j:o:v" opt; do
    case "$opt" in
        j) JOBS="$OPTARG";; o) OUT="$OPTARG";; v) VERBOSE=1;;
        *) echo "usage: $0 [-j JOBS] [-o OUTDIR] [-v] [BASE_URL]" >&2; exit 2;;
    esac
done
shift $((OPTIND - 1))
BASE="${1:-http://127.0.0.1:${WEB_PORT:-8080}}"; BASE="${BASE%/}"
USER_NAME="${CHECK_USER:-admin}"; PASSWORD="${CHECK_PASSWORD:-Admin@123}"
export CHECK_TIMEOUT="${CHECK_TIMEOUT:-300}"
KEEP=1
if [ -z "$OUT" ]; then OUT="$(mktemp -d)"; KEEP=0; fi
mkdir -p "$OUT/body"
JAR="$OUT/cookies.txt"

sign_in() {   # a new session in $JAR, signed in as $USER_NAME
    rm -f "$JAR"
    local page vs vsg ev
    page="$(curl -s -c "$JAR" -b "$JAR" "$BASE/Login.aspx")" || return 1
    vs="$(printf '%s' "$page" | grep -o 'id="__VIEWSTATE" value="[^"]*"' | sed 's/.*value="//; s/"$//')"
    vsg="$(printf '%s' "$page" | grep -o 'id="__VIEWSTATEGENERATOR" value="[^"]*"' | sed 's/.*value="//; s/"$//')"
    ev="$(printf '%s' "$page" | grep -o 'id="__EVENTVALIDATION" value="[^"]*"' | sed 's/.*value="//; s/"$//')"
    curl -s -c "$JAR" -b "$JAR" -o "$OUT/login.html" \
        --data-urlencode "__VIEWSTATE=$vs" --data-urlencode "__VIEWSTATEGENERATOR=$vsg" \
        --data-urlencode "__EVENTVALIDATION=$ev" --data-urlencode "txtAccount=$USER_NAME" \
        --data-urlencode "txtPassword=$PASSWORD" --data-urlencode "btnLogin=Login" "$BASE/Login.aspx"
    grep -q "ASP.NET_SessionId" "$JAR"
}

# classify one URL path: prints "CLASS<TAB>path<TAB>detail"
classify() {
    local path="$1" jar="$2" out="$3"
    local f="$out/body/$(printf '%s' "$path" | tr '/' '_')"
    local res code redir
    res="$(curl -s -b "$jar" -o "$f" -m "$CHECK_TIMEOUT" -w '%{http_code} %{redirect_url}' "$BASE/$path")" || res="000 "
    code="${res%% *}"; redir="${res#* }"
    local text first
    text="$(tr -d '\r\000' < "$f" 2>/dev/null | sed -e ':a;N;$!ba' -e 's#<style[^>]*>.*</style>##' | sed 's/<[^>]*>/ /g; s/&#39;/'"'"'/g; s/&quot;/"/g' | tr -s ' \t' ' ')"
    # the first line of the error page that names the exception
    first="$(printf '%s\n' "$text" | grep -m1 -oE '(System|Mono|Npgsql)[A-Za-z.]*(Exception|Error)[^<]{0,200}' | head -1)"
    if [ "$code" = "000" ]; then
        printf 'OTHER\t%s\t%s\n' "$path" "no answer (timeout or connection refused)"; return
    fi
    if [ "${code:0:1}" = 3 ] && printf '%s' "$redir" | grep -qi 'Login\.aspx'; then
        printf 'SIGNIN\t%s\t%s\n' "$path" "$redir"; return
    fi
    if printf '%s' "$text" | grep -qiE 'Parser Error|Parse Error|HttpParseException|Compilation Error|HttpCompileException|CompilationException|error CS[0-9]{4}'; then
        if printf '%s' "$text" | grep -qiE 'Unknown server tag|Could not load type|Cannot find type|error CS0246|error CS0234|TypeLoadException|does not extend|is not a valid type|Unknown tag prefix|Unable to find control'; then
            printf 'MISSING\t%s\t%s\n' "$path" "$(printf '%s\n' "$text" | grep -m1 -oiE '(Unknown server tag|Could not load type|Cannot find type|error CS0246|error CS0234|TypeLoadException|does not extend|is not a valid type|Unknown tag prefix|Unable to find control)[^<]{0,200}')"
        else
            local why
            why="$(printf '%s\n' "$text" | grep -m1 -oE 'CS[0-9]{4}:[^<]{0,220}' | head -1)"
            [ -n "$why" ] || why="$(printf '%s\n' "$text" | grep -m1 -oE 'Details: [^<]{0,220}' | head -1)"
            printf 'PARSE\t%s\t%s\n' "$path" "$why"
        fi
        return
    fi
    # a control id that names nothing; a type or assembly that cannot be had (Mono answers an unknown
    # server tag by looking through every assembly and failing on one it cannot load)
    local missre='(Unable to find control id|Could not load type|TypeLoadException|Unknown server tag|Could not load the file|Could not load file or assembly)[^<]{0,200}'
    if printf '%s' "$text" | grep -qiE "$missre"; then
        printf 'MISSING\t%s\t%s\n' "$path" "$(printf '%s\n' "$text" | grep -m1 -oiE "$missre" | head -1)"
        return
    fi
    # the stand-in's SqlException text (also when the page shows it as its message)
    local dbre='SqlException[^<]{0,200}|Could not find stored procedure [^<]{0,120}|(relation|column|function|procedure) "[^"]*" does not exist[^<]{0,80}|syntax error at or near [^<]{0,80}'
    if printf '%s' "$text" | grep -qE "$dbre"; then
        printf 'DB\t%s\t%s\n' "$path" "$(printf '%s\n' "$text" | grep -m1 -oE "$dbre" | head -1)"
        return
    fi
    if [ "${code:0:1}" = 5 ] || printf '%s' "$text" | grep -qE "Server Error in '/' Application"; then
        # where it was thrown (file:line, when the site runs with MONO_ENV_OPTIONS=--debug)
        local at
        at="$(printf '%s\n' "$text" | grep -m1 -oE ' in /[^ ]+\.cs:[0-9]+' | head -1 | sed -E 's#^ in .*/([0-9]{3}_[^/]+/)#\1#; s#^ in #at #')"
        printf 'OTHER\t%s\t%s\n' "$path" "HTTP $code ${first:-}${at:+ at $at}"
        return
    fi
    if printf '%s' "$text" | grep -q '您没有访问该页面的权限'; then
        printf 'OK\t%s\tHTTP %s, refused: the user has no right to the menu (BelleRia.Base.Authorization)\n' "$path" "$code"
        return
    fi
    printf 'OK\t%s\tHTTP %s\n' "$path" "$code"
}
export -f classify
export BASE

sign_in || { echo "could not sign in at $BASE/Login.aspx" >&2; exit 2; }

(cd "$SITE" && find . \( -path ./bin -o -path ./obj \) -prune -o -type f \( -name '*.aspx' -o -name '*.ashx' \) -print \
    | sed 's#^\./##' | sort) > "$OUT/urls.txt"

xargs -a "$OUT/urls.txt" -d '\n' -P "$JOBS" -I{} bash -c 'classify "$1" "$2" "$3"' _ {} "$JAR" "$OUT" > "$OUT/results.tsv"

# a page that ended the session sends the rest to Login.aspx: check those again, each with a new sign-in
if grep -q '^SIGNIN' "$OUT/results.tsv"; then
    grep '^SIGNIN' "$OUT/results.tsv" | cut -f2 > "$OUT/again.txt"
    grep -v '^SIGNIN' "$OUT/results.tsv" > "$OUT/results2.tsv"
    while IFS= read -r p; do
        sign_in
        r="$(classify "$p" "$JAR" "$OUT")"
        case "$r" in SIGNIN*) r="OTHER	$p	sends a signed-in user to Login.aspx";; esac
        printf '%s\n' "$r" >> "$OUT/results2.tsv"
    done < "$OUT/again.txt"
    mv "$OUT/results2.tsv" "$OUT/results.tsv"
fi

sort -k1,1 -k2,2 "$OUT/results.tsv" -o "$OUT/results.tsv"
if [ "$VERBOSE" = 1 ]; then cat "$OUT/results.tsv"; else grep -v '^OK' "$OUT/results.tsv"; fi
echo "---- summary ($(wc -l < "$OUT/urls.txt") URLs, $BASE)"
for c in OK DB PARSE MISSING OTHER; do
    printf '%-8s %d\n' "$c" "$(grep -c "^$c	" "$OUT/results.tsv")"
done
printf '(OK refused for want of a menu right: %d)\n' "$(grep -c '^OK	.*refused:' "$OUT/results.tsv")"
bad=$(grep -cE '^(PARSE|MISSING)	' "$OUT/results.tsv")
[ "$KEEP" = 0 ] && rm -rf "$OUT" || echo "answers kept in $OUT"
[ "$bad" -eq 0 ]
