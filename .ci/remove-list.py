#!/usr/bin/env python3
"""Rewrites the <Compile Remove> list of src/Assembly-CSharp.csproj: builds, puts every file that has an
error on the list, and builds again until the game project compiles. Files named in KEEP_OUT stay out
whatever happens (second copies of a class). Run from the project's root: python3 .ci/remove-list.py"""
import os, re, subprocess, sys

PROJ = 'src/Assembly-CSharp.csproj'
# --check: work on a copy (src/Check.csproj, removed at the end), leaving the real list alone.
CHECK = '--check' in sys.argv
KEEP_OUT = []
ERR = re.compile(r'^(/[^(]+)\(\d+,\d+\): error (CS\d+)')

def write(removed):
    text = open(PROJ).read()
    items = ''.join(f'    <Compile Remove="{p}" />\n' for p in sorted(removed))
    text = re.sub(r'(<!-- Files that don\'t compile yet[^\n]*\n  <ItemGroup>\n)(.*?)(  </ItemGroup>)',
                  lambda m: m.group(1) + items + m.group(3), text, flags=re.S)
    open(PROJ, 'w').write(text)

def build():
    env = dict(os.environ, BUILD_TAG=os.environ.get('BUILD_TAG', 'removelist'))
    r = subprocess.run(['dotnet', 'build', PROJ, '-nologo', '-clp:NoSummary'], capture_output=True, text=True, env=env)
    files = set()
    for line in r.stdout.splitlines():
        m = ERR.match(line.strip())
        if m:
            files.add(os.path.relpath(m.group(1), 'src'))
    return r.returncode, files, r.stdout

def main():
    global PROJ
    if CHECK:
        open('src/Check.csproj', 'w').write(open(PROJ).read())
        PROJ = 'src/Check.csproj'
    removed = set(KEEP_OUT)
    while True:
        write(removed)
        code, files, out = build()
        print(f'removed {len(removed)}, files with errors {len(files)}', flush=True)
        if code == 0:
            break
        if not files - removed:
            print(out[-3000:])
            if CHECK:
                os.remove(PROJ)
            sys.exit(1)
        removed |= files
    total = sum(1 for root, _, fs in os.walk('src') for f in fs if f.endswith('.cs'))
    print(f'compiled {total - len(removed)} of {total} files')
    if CHECK:
        open('/tmp/check-removed.txt', 'w').write('\n'.join(sorted(removed)) + '\n')
        os.remove(PROJ)

if __name__ == '__main__':
    main()
