#!/usr/bin/env bash
# Builds a package (.apf) for the AlmServer stand-in's packets folder: a 7z archive of a program's
# files with <Program>.manifest.txt in ManifestManager's format (Pelneto.Core/src/Manifest), hashes
# in SHA-256 lowercase hex, the hash JalroNex checks with (InstallManager.MyHashType).
#   make-apf.sh full <Program> <tech|-> <version> <dir> <outdir>
#   make-apf.sh diff <Program> <tech|-> <version> <dir> <outdir> <fromVersion> <fromDir>
# A full package holds every file of <dir>; a diff package holds only the files that are new or
# changed against <fromDir>, while its manifest lists every file of <version>.
# Prints the path of the package made. Needs 7z (Debian p7zip-full) and sha256sum.
set -euo pipefail
[ $# -ge 6 ] || { sed -n '2,9p' "$0" >&2; exit 2; }
kind=$1 program=$2 tech=$3 version=$4 dir=$(cd "$5" && pwd) outdir=$6
mkdir -p "$outdir"; outdir=$(cd "$outdir" && pwd)
prefix=$program; [ "$tech" = "-" ] || prefix=$program.$tech
case $kind in
  full) name=$prefix.$version.full.apf ;;
  diff) [ $# -ge 8 ] || { echo "diff needs <fromVersion> <fromDir>" >&2; exit 2; }
        fromdir=$(cd "$8" && pwd); name=${prefix}.${version}_$7.diff.apf ;;
  *) echo "first argument: full or diff" >&2; exit 2 ;;
esac

stage=$(mktemp -d); trap 'rm -rf "$stage"' EXIT
manifest=$stage/$program.manifest.txt
printf '[manifest]\r\nversion = 1.0\r\ncreated = %s\r\n\r\n[program]\r\nname = %s\r\nversion = %s\r\n\r\n[files]\r\n' \
  "$(date -u +%Y-%m-%dT%H:%M:%S)" "$program" "$version" > "$manifest"
(cd "$dir" && find . -type f ! -name '*manifest.txt' | sed 's|^\./||' | LC_ALL=C sort) | while IFS= read -r f; do
  hash=$(sha256sum "$dir/$f" | cut -d' ' -f1)
  printf '%s = %s\r\n' "$f" "$hash" >> "$manifest"
  if [ "$kind" = full ] || [ ! -f "$fromdir/$f" ] || [ "$(sha256sum "$fromdir/$f" | cut -d' ' -f1)" != "$hash" ]; then
    mkdir -p "$stage/$(dirname "$f")"; cp -p "$dir/$f" "$stage/$f"
  fi
done
rm -f "$outdir/$name"
(cd "$stage" && 7z a -t7z -bd -y "$outdir/$name" . >/dev/null)
echo "$outdir/$name"
