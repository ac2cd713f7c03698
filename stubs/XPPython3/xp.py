"""Stand-in for XPPython3's 'xp' module (outside code): only what the project's plugin uses."""
MSG_PLANE_LOADED = 102
MSG_PLANE_UNLOADED = 106
