"""Stand-in for the XPPython3 plugin (outside code): the folder the connector app installs into
X-Plane's Resources/plugins, and the host the X-Plane stand-in (stubs/xplane/xplane.py) loads as a plugin.

Like XPPython3 it runs the Python plugins in Resources/plugins/PythonPlugins: each PI_*.py is loaded and
its PythonInterface started and enabled; X-Plane's messages are passed on to it; at the end it is
disabled and stopped. A plugin that fails is logged and left out.
"""
import importlib.util
import os
import sys
import traceback

here = os.path.dirname(os.path.abspath(__file__))
sys.path.insert(0, here)  # the plugins' 'import xp'
plugins_dir = os.path.join(os.path.dirname(here), 'PythonPlugins')
plugins = []  # (name, PythonInterface instance)
log = print   # the X-Plane stand-in puts its own log here


def call(name, instance, method, *args):
    try:
        return getattr(instance, method)(*args)
    except Exception:
        log('XPPython3 %s.%s failed:\n%s' % (name, method, traceback.format_exc()))


def XPluginStart():
    files = sorted(f for f in os.listdir(plugins_dir) if f.startswith('PI_') and f.endswith('.py')) \
        if os.path.isdir(plugins_dir) else []
    for file in files:
        name = file[:-3]
        try:
            spec = importlib.util.spec_from_file_location(name, os.path.join(plugins_dir, file))
            module = importlib.util.module_from_spec(spec)
            spec.loader.exec_module(module)
            instance = module.PythonInterface()
        except Exception:
            log('XPPython3 %s failed to load:\n%s' % (name, traceback.format_exc()))
            continue
        plugins.append((name, instance))
        log('XPPython3 %s started: %s' % (name, call(name, instance, 'XPluginStart')))
    return 'XPPython3', 'xppython3.standin', 'Runs the Python plugins'


def XPluginEnable():
    for name, instance in plugins:
        log('XPPython3 %s enabled: %s' % (name, call(name, instance, 'XPluginEnable')))
    return 1


def XPluginReceiveMessage(from_who, message, param):
    for name, instance in plugins:
        log('XPPython3 %s message %d param %d' % (name, message, param))
        call(name, instance, 'XPluginReceiveMessage', from_who, message, param)


def XPluginDisable():
    for name, instance in plugins:
        call(name, instance, 'XPluginDisable')
        log('XPPython3 %s disabled' % name)


def XPluginStop():
    for name, instance in plugins:
        call(name, instance, 'XPluginStop')
        log('XPPython3 %s stopped' % name)
    plugins.clear()
