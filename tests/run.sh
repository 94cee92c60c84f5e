#!/usr/bin/env bash
# The job's test: the built program downloads stubs/ and copies each file into a stand-in terminals tree.
set -u
root=$(cd "$(dirname "$0")/.." && pwd)
tmp=$(mktemp -d)
fail() { echo "0 passed, 1 failed: $1"; exit 1; }
python3 -u -m http.server 0 --bind 127.0.0.1 -d "$root/stubs" >"$tmp/server" 2>&1 &
server=$!
trap 'kill $server; rm -rf "$tmp"' EXIT
dotnet build "$root/src" -v q -nologo || fail "build"
port=$(grep -o 'port [0-9]*' "$tmp/server" | cut -d' ' -f2)
terminals=$tmp/MetaQuotes/Terminal
mkdir -p "$terminals/A/MQL4/Experts" "$terminals/B/MQL5/Experts" "$tmp/work"
echo older >"$terminals/A/MQL4/Experts/TrackingMT4.ex4"
echo stale >"$tmp/work/TrackingMT5.mq5"
cd "$tmp/work"
run() { UPDATES_URL=http://127.0.0.1:$port${1-} XDG_CONFIG_HOME=$tmp "$root/src/bin/Debug/net10.0/DownLoadMT" </dev/null >"$tmp/out" 2>&1; }
run /missing && fail "an error status passes"
grep -qx older "$terminals/A/MQL4/Experts/TrackingMT4.ex4" || fail "an error page replaced a copy"
run || fail "exit code $?: $(cat "$tmp/out")"
for file in TrackingMT4.ex4 TrackingMT4.mq4 TrackingMT5.ex5 TrackingMT5.mq5; do
    for copy in "$terminals"/{A/MQL4,B/MQL5}/Experts/$file; do
        cmp -s "$root/stubs/$file" "$copy" || fail "$copy differs from the served file"
        grep -qxF "$copy" "$tmp/out" || fail "$copy is not printed"
    done
done
echo "1 passed, 0 failed"
