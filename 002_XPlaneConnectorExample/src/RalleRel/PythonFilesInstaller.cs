/*
 * Finds X-Plane 12 and 11 install roots and copies a Python script and an XPPython3 plugin folder
 * from the application's PythonFiles directory into each of them. InstalPythonFilesModule drives
 * the flow: it asks ExtractInstallationXPlanePaths for roots, which filters the two public path
 * lists and, if nothing survives, calls AutoDetectXPlaneFolder to refill them from text files in
 * local app data or from a fixed set of common paths. The two lists are shared state: a caller may
 * fill them before installing, and auto-detection clears and replaces them. Each root is then
 * handled on its own, with failures printed to the console and folded into one boolean result.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace RalleRel
{
    /// <summary>
    /// Installs PythonFiles module into detected X-Plane 11/12 Resources\plugins\PythonPlugins\
    /// </summary>
    internal class PythonFilesInstaller
    {
        /// <summary>
        /// Candidate X-Plane 11 roots; a caller may add to it before installing, but
        /// AutoDetectXPlaneFolder clears and refills it, discarding anything added earlier.
        /// </summary>
        public List<string> FolderXPlane11Paths { get; private set; } = new List<string>();
        public List<string> FolderXPlane12Paths { get; private set; } = new List<string>();

        /// <summary>
        /// Relative to the application base directory, so the combined source path looks like
        /// base\.\PythonFiles, which Directory.Exists still resolves.
        /// </summary>
        public const string PythonFilesFolder = @".\PythonFiles";

        /// <summary>
        /// Extracts installation X-Plane paths (based on "x-plane_install_12.txt" and "x-plane_install_11.txt").
        /// </summary>
        private List<string> ExtractInstallationXPlanePaths()
        {
            // Roots are collected X-Plane 12 first, then 11, and a folder listed in both lists is
            // added twice.
            var installPaths = new List<string>();

            if (FolderXPlane12Paths != null && FolderXPlane12Paths.Count > 0)
            {
                // A root counts as valid only if it and its Resources subfolder both exist;
                // entries that fail are skipped here but stay in the list.
                var validaties = FolderXPlane12Paths
                    .Where(p => Directory.Exists(p) && Directory.Exists(Path.Combine(p, "Resources")))
                    .ToList();

                if (validaties.Count > 0)
                {
                    installPaths.AddRange(validaties);
                }
            }

            if (FolderXPlane11Paths != null && FolderXPlane11Paths.Count > 0)
            {
                var validaties = FolderXPlane11Paths
                    .Where(p => Directory.Exists(p) && Directory.Exists(Path.Combine(p, "Resources")))
                    .ToList();

                if (validaties.Count > 0)
                {
                    installPaths.AddRange(validaties);
                }
            }
            // Auto-detection runs only when no preset path survived filtering, so one valid preset
            // path suppresses detection entirely.
            if (installPaths.Count == 0)
            {
                // The boolean result is ignored; the lists are read directly, and they may both be
                // empty, which the caller reports as no installation found.
                AutoDetectXPlaneFolder();
                if (FolderXPlane12Paths != null && FolderXPlane12Paths.Count > 0)
                {
                    // No second filter is needed because AutoDetectXPlaneFolder only adds folders
                    // that passed the same Resources check.
                    installPaths.AddRange(this.FolderXPlane12Paths);
                }

                if (FolderXPlane11Paths != null && FolderXPlane11Paths.Count > 0)
                {
                    installPaths.AddRange(this.FolderXPlane11Paths);
                }
            }
            return installPaths;
        }

        /// <summary>
        /// Auto-detects X-Plane 12 and X-Plane 11 folders:
        ///  - First tries reading from files in %LocalAppData%:
        ///      x-plane_install_12.txt (list of X-Plane 12 root paths),
        ///      x-plane_install_11.txt (list of X-Plane 11 root paths).
        ///  - If text files not present or empty, falls back to hard-coded common paths.
        /// </summary>
        public bool AutoDetectXPlaneFolder()
        {
            // Clearing first means detection always replaces, never merges with, earlier contents.
            FolderXPlane12Paths.Clear();
            FolderXPlane11Paths.Clear();

            // 1) Check for X-Plane 12 in %LocalAppData%\x-plane_install_12.txt
            string localAppDataPath = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);
            string xplane12InfoPath = Path.Combine(localAppDataPath, "x-plane_install_12.txt");
            if (File.Exists(xplane12InfoPath))
            {
                // Lines are trimmed and blank ones dropped; an unreadable file makes ReadAllLines
                // throw, and nothing here catches it, so the exception reaches the installer's
                // caller.
                var lines = File.ReadAllLines(xplane12InfoPath)
                                .Select(l => l.Trim())
                                .Where(l => !string.IsNullOrEmpty(l));
                foreach (var folder in lines)
                {
                    if (Directory.Exists(folder) && Directory.Exists(Path.Combine(folder, "Resources")))
                    {
                        // The case-insensitive check keeps one entry per folder even if the file
                        // lists it twice with different casing.
                        if (!FolderXPlane12Paths.Contains(folder, StringComparer.OrdinalIgnoreCase))
                        {
                            FolderXPlane12Paths.Add(folder);
                        }
                    }
                }
            }

            // 2) Check for X-Plane 11 in %LocalAppData%\x-plane_install_11.txt
            string xplane11InfoPath = Path.Combine(localAppDataPath, "x-plane_install_11.txt");
            if (File.Exists(xplane11InfoPath))
            {
                var lines = File.ReadAllLines(xplane11InfoPath)
                                .Select(l => l.Trim())
                                .Where(l => !string.IsNullOrEmpty(l));
                foreach (var folder in lines)
                {
                    if (Directory.Exists(folder) && Directory.Exists(Path.Combine(folder, "Resources")))
                    {
                        if (!FolderXPlane11Paths.Contains(folder, StringComparer.OrdinalIgnoreCase))
                        {
                            FolderXPlane11Paths.Add(folder);
                        }
                    }
                }
            }

            // 3) If files are absent or produced no entries, fallback to common paths:
            if (FolderXPlane12Paths.Count == 0 && FolderXPlane11Paths.Count == 0)
            {
                // The fallback runs only if both text files gave nothing, so a single valid
                // X-Plane 12 entry also stops the search for common X-Plane 11 folders.
                string[] commonPaths12 = new string[]
                {
                    @"C:\Program Files\X-Plane 12",
                    @"C:\Program Files (x86)\X-Plane 12",
                    Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ProgramFilesX86), @"Steam\steamapps\common\X-Plane 12")
                };
                string[] commonPaths11 = new string[]
                {
                    @"C:\Program Files\X-Plane 11",
                    @"C:\Program Files (x86)\X-Plane 11",
                    Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ProgramFilesX86), @"Steam\steamapps\common\X-Plane 11")
                };

                foreach (string folder in commonPaths12)
                {
                    if (Directory.Exists(folder) && Directory.Exists(Path.Combine(folder, "Resources")))
                    {
                        if (!FolderXPlane12Paths.Contains(folder, StringComparer.OrdinalIgnoreCase))
                        {
                            FolderXPlane12Paths.Add(folder);
                        }
                    }
                }
                foreach (string folder in commonPaths11)
                {
                    if (Directory.Exists(folder) && Directory.Exists(Path.Combine(folder, "Resources")))
                    {
                        if (!FolderXPlane11Paths.Contains(folder, StringComparer.OrdinalIgnoreCase))
                        {
                            FolderXPlane11Paths.Add(folder);
                        }
                    }
                }
            }

            // Return true if at least one of the lists is non-empty
            return (FolderXPlane12Paths.Count > 0 || FolderXPlane11Paths.Count > 0);
        }

        /// <summary>
        /// Copies  PythonFiles::PI_SELVALIN_script.py file to X-Plane 12 & 11 Resources\plugins\PythonPlugins folder.
        /// </summary>
        public bool InstalPythonFilesModule()
        {

            // Path lookup runs outside any try block, so a failure reading the detection files
            // ends the whole install with an exception, not a false result.
            var installPaths = ExtractInstallationXPlanePaths();

            if (installPaths == null || installPaths.Count == 0)
            {
                Console.WriteLine("Nie znaleziono żadnej instalacji X-Plane 12 ani 11.");
                return false;
            }

            // The source is resolved against the application base directory, not the current
            // working directory.
            string sourceFolder = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, PythonFilesFolder);
            if (!Directory.Exists(sourceFolder))
            {
                Console.WriteLine("Nie odnaleziono folderu źródłowego PythonFiles: " + sourceFolder);
                return false;
            }

            bool overallSuccess = true;

            foreach (string xplaneFolder in installPaths)
            {
                // --- kopiowanie PI_SELVALIN_script.py  ---
                string xplanePluginsDir = Path.Combine(xplaneFolder, "Resources", "plugins", "PythonPlugins");
                try
                {
                    if (!Directory.Exists(xplanePluginsDir))
                    {
                        // CreateDirectory also creates Resources\plugins if needed, so when this
                        // succeeds the plugins check further down passes.
                        Directory.CreateDirectory(xplanePluginsDir);
                    }
                    // plik PI_SELVALIN_script.py
                    string sourcePIFile = Path.Combine(sourceFolder, "PI_SELVALIN_script.py");
                    string destPIFile = Path.Combine(xplanePluginsDir, "PI_SELVALIN_script.py");
                    if (File.Exists(destPIFile) && File.Exists(sourcePIFile))
                    {
                        // Deleting first means that if the copy below fails, no old script is left
                        // behind in place of the new one. Without a source, the installed one stays.
                        File.Delete(destPIFile);
                    }
                    // A missing source script marks the run as failed, but the XPPython3 step
                    // below still runs for this root.
                    if (File.Exists(sourcePIFile))
                    {
                        File.Copy(sourcePIFile, destPIFile, true);
                    }
                    else
                    {
                        Console.WriteLine($"(X-Plane: {xplaneFolder}) – Brak pliku źródłowego: {sourcePIFile}");
                        overallSuccess = false;
                    }
                }
                catch (Exception ex)
                {
                    Console.WriteLine($"(X-Plane: {xplaneFolder}) – Błąd przy kopiowaniu PI_SELVALIN_script.py: {ex.Message}");
                    overallSuccess = false;
                }

                // --- kopiowanie XPPython3 ---
                string xPluginsDir = Path.Combine(xplaneFolder, "Resources", "plugins");
                // This is reached only if the script step failed before creating the folders, for
                // example when an exception was caught above.
                if (!Directory.Exists(xPluginsDir))
                {
                    Console.WriteLine($"(X-Plane: {xplaneFolder}) – Brak folderu: {xPluginsDir}");
                    overallSuccess = false;
                    continue;
                }

                string sourceXPPython3Dir = Path.Combine(sourceFolder, "XPPython3");
                string destXPPython3Dir = Path.Combine(xPluginsDir, "XPPython3");

                // XPPython3 is copied only when the destination folder is absent; an existing one
                // is left as it is, with no files updated or merged.
                if (Directory.Exists(sourceXPPython3Dir))
                {
                    if (!Directory.Exists(destXPPython3Dir))
                    {
                        try
                        {
                            // If this throws partway, the partly copied folder now exists, so a
                            // later run takes the already-exists branch and skips it.
                            CopyDirectoryRecursive(sourceXPPython3Dir, destXPPython3Dir);
                        }
                        catch (Exception ex)
                        {
                            Console.WriteLine($"(X-Plane: {xplaneFolder}) – Błąd przy kopiowaniu katalogu XPPython3: {ex.Message}");
                            overallSuccess = false;
                        }
                    }
                    else
                    {
                        Console.WriteLine($"(X-Plane: {xplaneFolder}) – Katalog XPPython3 już istnieje, pomijam kopiowanie.");
                    }
                }
                else
                {
                    Console.WriteLine($"(X-Plane: {xplaneFolder}) – Brak w źródle folderu: {sourceXPPython3Dir}");
                    overallSuccess = false;
                }

                // overallSuccess is shared across roots and never reset, so after one root fails,
                // no later root prints its success line even if it succeeds.
                if(overallSuccess)
                {
                    Console.WriteLine($"Instalacja modułu PythonFiles zakończona pomyślnie w: {xplaneFolder}");
                }
            }

            return overallSuccess;
        }

        /// <summary>
        /// Rekurencyjnie kopiuje zawartość sourceDir do destDir, łącznie z podfolderami.
        /// Używane do kopiowania plugin XPPython3.
        /// </summary>
        private void CopyDirectoryRecursive(string sourceDir, string destDir)
        {
            // Creating the destination before copying also gives empty source folders a matching
            // empty folder at the destination.
            Directory.CreateDirectory(destDir);

            // Skopiuj pliki
            foreach (string filePath in Directory.GetFiles(sourceDir))
            {
                string fileName = Path.GetFileName(filePath);
                string destFile = Path.Combine(destDir, fileName);
                // Overwrite is on, so files already in the destination with the same name are
                // replaced.
                File.Copy(filePath, destFile, true);
            }

            // Podkatalogi
            foreach (string subDirPath in Directory.GetDirectories(sourceDir))
            {
                string dirName = Path.GetFileName(subDirPath);
                string destSubDir = Path.Combine(destDir, dirName);
                // Recursion goes one level per subfolder, copying a folder's files before its
                // subfolders.
                CopyDirectoryRecursive(subDirPath, destSubDir);
            }
        }
    }
}
