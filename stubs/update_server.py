#!/usr/bin/env python3
# Stand-in for the BelnoRex update server. Packs the launcher's setup stand-in (stubs/launcher,
# built first with `dotnet build stubs/launcher`) into a zip, writes the feed JSON with that zip's
# real SHA-256 and its http://127.0.0.1 URL, and serves both on loopback.
# With a command after it, runs that command with BELNOREX_FEED pointing at the feed, then stops.
import functools, hashlib, http.server, json, os, subprocess, sys, tempfile, threading, zipfile

here = os.path.dirname(os.path.abspath(__file__))
setup = os.path.join(here, "launcher", "bin", "Debug", "net48", "BelnoRex Launcher Setup.exe")
with tempfile.TemporaryDirectory(prefix="belnorex-feed-") as root:
    zip_path = os.path.join(root, "launcher.zip")
    with zipfile.ZipFile(zip_path, "w") as z:
        z.write(setup, os.path.basename(setup))
    handler = functools.partial(http.server.SimpleHTTPRequestHandler, directory=root)
    server = http.server.ThreadingHTTPServer(("127.0.0.1", 0), handler)
    base = "http://127.0.0.1:%d/" % server.server_port
    with open(zip_path, "rb") as f:
        sha = hashlib.sha256(f.read()).hexdigest()
    with open(os.path.join(root, "feed.json"), "w") as f:
        json.dump({"version": "1.0.0", "url": base + "launcher.zip", "sha256": sha}, f)
    print("feed:", base + "feed.json", flush=True)
    if len(sys.argv) == 1:
        server.serve_forever()
    threading.Thread(target=server.serve_forever, daemon=True).start()
    code = subprocess.call(sys.argv[1:], env=dict(os.environ, BELNOREX_FEED=base + "feed.json"))
sys.exit(code)
