#!/usr/bin/env bash
# Stand-in for the game's content server: serves the downloadable bundles in bundles/ over HTTP with Python's
# http.server. A bundle is in the Unity stand-in's form, a JSON list of the asset and scene names it holds.
# The port is the first argument, else 8000, the one NetworkResourcesManager's settings name when
# CONTENT_SERVER_URL is not set.
exec python3 -m http.server "${1:-8000}" --bind localhost --directory "$(dirname "$0")/bundles"
