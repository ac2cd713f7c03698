/*
 * Keeps a one-line readiness flag file in the machine-wide application data folder. Writers store
 * "xplane aircraft ready=" followed by 0 or 1, and readers return 1 when "ready=1" appears
 * anywhere in the text. Every exception is swallowed, so callers get 0 or a silent no-op.
 */
using System;
using System.IO;
using System.Text;

namespace RalleRel
{
    internal static class ReadyFile
    {
        // Chemin canonique : %ProgramData%\SimGauges\xpready.txt (international)
        public static string GetPath()
        {
            string dir = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "SelvaLin");
            // Does nothing if the folder exists, so every GetPath call also ensures it.
            Directory.CreateDirectory(dir);
            return Path.Combine(dir, "xpready.txt");
        }

        // Retour : 1 si "ready=1" présent, 0 sinon (y compris en cas d'erreur E/S)
        public static int ReadFlag(out string raw)
        {
            raw = null;
            try
            {
                string p = GetPath();
                if (!File.Exists(p)) return 0;
                raw = File.ReadAllText(p, Encoding.UTF8);
                return raw.IndexOf("ready=1", StringComparison.OrdinalIgnoreCase) >= 0 ? 1 : 0;
            }
            catch { return 0; } // non-bloquant, on retombera sur le polling existant
        }

        public static void WriteFlag(int val)
        {
            try
            {
                string p = GetPath();
                string tmp = p + ".tmp";
                // Any nonzero value is written as 1, e.g. 5 gives "ready=1".
                File.WriteAllText(tmp, "xplane aircraft ready=" + (val != 0 ? "1" : "0") + "\n", Encoding.UTF8);
                // Replace swaps the finished temp file in whole, but it throws when the target
                // doesn't exist yet, so Move handles the first write.
                try { File.Replace(tmp, p, null); } catch { File.Move(tmp, p); }
            }
            catch { /* best effort */ }
        }
    }
}
