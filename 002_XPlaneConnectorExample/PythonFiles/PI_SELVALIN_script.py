"""The connector app's X-Plane plugin, run by XPPython3 (installed by RalleRel/PythonFilesInstaller.cs).

It tells the app when the user's aircraft is ready, through the flag file RalleRel/ReadyFile.cs reads
(CommonApplicationData/SelvaLin/xpready.txt): 'xplane aircraft ready=1' once the aircraft is loaded,
'xplane aircraft ready=0' when it is unloaded or X-Plane stops.
"""
import os

import xp


def write_flag(ready):
    # CommonApplicationData: %ProgramData% on Windows, /usr/share under Mono elsewhere
    folder = os.path.join(os.environ.get('ProgramData') or '/usr/share', 'SelvaLin')
    os.makedirs(folder, exist_ok=True)
    path = os.path.join(folder, 'xpready.txt')
    # A temp file swapped into place, as the app writes it, so a reader never sees half a line.
    with open(path + '.tmp', 'w', encoding='utf-8') as f:
        f.write('xplane aircraft ready=%d\n' % (1 if ready else 0))
    os.replace(path + '.tmp', path)


class PythonInterface:
    def XPluginStart(self):
        return 'SelvaLin ready flag', 'selvalin.xpready', 'Tells the SelvaLin connector when the aircraft is ready'

    def XPluginStop(self):
        write_flag(False)

    def XPluginEnable(self):
        return 1

    def XPluginDisable(self):
        write_flag(False)

    def XPluginReceiveMessage(self, inFromWho, inMessage, inParam):
        if inParam == 0 and inMessage == xp.MSG_PLANE_LOADED:  # 0: the user's aircraft
            write_flag(True)
        elif inParam == 0 and inMessage == xp.MSG_PLANE_UNLOADED:
            write_flag(False)
