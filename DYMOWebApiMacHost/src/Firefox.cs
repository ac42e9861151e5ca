/*
 * Manages how Firefox on macOS trusts a local root certificate. Setup always turns on the
 * enterprise-roots preference in each profile's user.js, and injects the certificate through an
 * AutoConfig script only when the installed Firefox major version is below 62. Cleanup reverses
 * this in order: it deletes the certificate from each profile with the bundled certutil, removes
 * the AutoConfig files, then strips the preference line. GetProfiles feeds every per-profile step,
 * so a missing Profiles folder turns those steps into no-ops.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography.X509Certificates;
using System.Diagnostics;
using Foundation;

namespace DYMO.WebApi.Mac.Host
{
    /// <summary>
    /// This class provides Firefox helper methods
    /// </summary>
    class Firefox
    {
        // Implementation of Firefox
        #region Implementation

        internal static IEnumerable<String> GetProfiles()
        {
            // Returns the full path of each subdirectory under Firefox's Profiles folder in the
            // user's Personal folder. If that folder does not exist, the list comes back empty.
            List<String> profiles = new List<string>();

            string profilesPath = Path.Combine(
                Environment.GetFolderPath(Environment.SpecialFolder.Personal), "Library", "Application Support", "Firefox", "Profiles");
            if (!Directory.Exists(profilesPath))
            {
                return profiles;
            }

            String[] dirs = Directory.GetDirectories(profilesPath);
            foreach (String dir in dirs)
            {
                profiles.Add(dir);
            }

            return profiles;
        }

        /// <summary>
        /// Writes two files inside the Firefox application bundle. The first is dymo.cfg, a script
        /// that embeds the certificate as base64 and adds it under its simple subject name. The
        /// second is a default-prefs file that points Firefox's general.config.filename at that
        /// script. Any failure, such as no write access to the bundle, is traced and swallowed.
        /// </summary>
        internal static void AddCerficate2(X509Certificate2 rootCert)
        {
            // A missing Firefox.app means there is nothing to configure, so the method returns
            // without touching the disk.
            if (!System.IO.Directory.Exists("/Applications/Firefox.app"))
            {
                return;
            }

            try
            {
                // get subject name and certificate as base64 string
                string subjectName = rootCert.GetNameInfo(X509NameType.SimpleName, false);
                string certAsBase64 = Convert.ToBase64String(rootCert.Export(X509ContentType.Cert), Base64FormattingOptions.None);

                string cfgFilePath = System.IO.Path.Combine("/Applications/Firefox.app", "Contents/Resources/dymo.cfg");
                string jsFilePath = System.IO.Path.Combine("/Applications/Firefox.app", "Contents/Resources/defaults/pref/dymo-prefs.js");
                
                // create DYMO config file to add certificate to database
                string cfgFile =
                    "// Config for DYMO Web Service\r\n" +
                    "var promptService = Components.classes[\"@mozilla.org/embedcomp/prompt-service;1\"].getService(Components.interfaces.nsIPromptService);\r\n" +
                    "try {\r\n" +
                    "    var certdb = Components.classes[\"@mozilla.org/security/x509certdb;1\"].getService(Components.interfaces.nsIX509CertDB);\r\n" +
                    "    var cert = \"" + certAsBase64 + "\";\r\n" +
                    "    certdb.addCertFromBase64(cert, \"TCu,,\", \"" + subjectName + "\");\r\n" +
                    "}\r\n" +
                    "catch (e) {\r\n" +
                    "    promptService.alert(null, \"DYMO Web Service\", e.message);\r\n" +
                    "}";
                // The cfg file must exist before the prefs file that refers to it.
                // general.config.obscure_value 0 makes Firefox read the cfg file as plain text.
                System.IO.File.WriteAllText(cfgFilePath, cfgFile);
                
                // create script that is going to be executed by Firefox
                string jsFile =
                    "// Prefs for DYMO Web Service\r\n" +
                    "pref(\"general.config.filename\", \"dymo.cfg\");\r\n" +
                    "pref(\"general.config.obscure_value\", 0);";
                System.IO.File.WriteAllText(jsFilePath, jsFile);
            }
            catch (Exception ex)
            {
                System.Diagnostics.Trace.TraceError("Failed to add Firefox certificate: " + ex.Message);
            }
        }            
            
        /// <summary>
        /// Runs the bundled certutil with -D against each profile directory. Each profile gets its
        /// own try block, so a failure in one profile does not stop the rest.
        /// </summary>
        internal static void RemoveCerficate(string certName)
        {
            string path = System.IO.Path.Combine(Foundation.NSBundle.MainBundle.ResourcePath, "Firefox");
            string exePath = System.IO.Path.Combine(path, "certutil");
            foreach (string profile in GetProfiles())
            {
                string args = String.Format("-D -n \"{0}\" -t \"TCu,,\" -d \"{1}\"", certName, profile);
                try
                {
                    System.Diagnostics.Process p = new System.Diagnostics.Process();
                    p.StartInfo.FileName = exePath;
                    p.StartInfo.Arguments = args;
                    System.Console.WriteLine("Delete Firefox certificate ({0} {1})", exePath, args);
                    System.Diagnostics.Trace.TraceInformation("Delete Firefox certificate ({0} {1})", exePath, args);
                    p.Start();
                    // Waiting for each process keeps the deletions sequential, one profile at a
                    // time.
                    p.WaitForExit();
                }
                catch (Exception ex)
                {
                    System.Diagnostics.Trace.TraceError("Failed to delete Firefox certificate: " + ex.Message);
                }
            }

            if (!System.IO.Directory.Exists("/Applications/Firefox.app"))
            {
                return;
            }

            string cfgFilePath = System.IO.Path.Combine("/Applications/Firefox.app", "Contents/Resources/dymo.cfg");
            string jsFilePath = System.IO.Path.Combine("/Applications/Firefox.app", "Contents/Resources/defaults/pref/dymo-prefs.js");

            // These deletes sit outside any try block, so an IO error here propagates to the
            // caller after all profiles have been processed.
            System.IO.File.Delete(cfgFilePath);
            System.IO.File.Delete(jsFilePath);
        }

        internal static void EnableEnterpriseRoots()
        {
            // Each profile's user.js path is built here; AddSettingLine creates the file if it is
            // absent.
            IEnumerable<string> usersList = GetProfiles().Select(p => Path.Combine(p, "user.js"));
            foreach (string fileName in usersList)
            {
                AddSettingLine(fileName, "user_pref(\"security.enterprise_roots.enabled\",true/*REQUIRED_BY_DLS*/);");
            }
        }

        internal static void DisableEnterpriseRoots()
        {
            IEnumerable<string> profilesPaths =
                GetProfiles().Select(p => Path.Combine(p, "user.js"));
            foreach (string fileName in profilesPaths)
            {
                RemoveSettingLine(fileName, "user_pref(\"security.enterprise_roots.enabled\",true/*REQUIRED_BY_DLS*/);");
            }
        }

        private static bool AddSettingLine(string fileName, string setting)
        {
            IEnumerable<string> newLines;

            try
            {
                if (File.Exists(fileName))
                {
                    string[] lines = File.ReadAllLines(fileName);
                    int linesLength = lines.Length;

                    for (int i = 0; i < linesLength; ++i)
                    {
                        if (lines[i].Length >= setting.Length &&
                            0 == string.Compare(setting, lines[i].Trim().Replace(" ", "").Replace("\t", ""), true))
                        {
                            return true;
                        }
                    }

                    // Trailing blank lines are dropped before appending so the setting lands right
                    // after the last content line. For example, lines ["a", "", "  "] shrink to a
                    // count of 1, giving ["a", setting].
                    int lastLinePos = linesLength - 1;
                    while (lastLinePos >= 0 && string.IsNullOrWhiteSpace(lines[lastLinePos]))
                    {
                        --lastLinePos;
                        --linesLength;
                    }

                    newLines = lines.Take(linesLength).Concat(new string[] { setting });
                }
                else
                {
                    // With no existing file, the new user.js contains just the setting.
                    newLines = new string[] { setting };
                }

                File.WriteAllLines(fileName, newLines);
                return true;

            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Blanks every matching line using the same whitespace-insensitive, case-insensitive
        /// comparison as AddSettingLine. Returns false without writing if the file is missing or
        /// nothing matched.
        /// </summary>
        private static bool RemoveSettingLine(string fileName, string setting)
        {
            try
            {
                if (!File.Exists(fileName))
                {
                    return false;
                }

                string[] lines = File.ReadAllLines(fileName);
                int linesLength = lines.Length;
                bool found = false;

                for (int i = 0; i < linesLength; ++i)
                {
                    if (lines[i].Length >= setting.Length &&
                        0 == string.Compare(setting, lines[i].Trim().Replace(" ", "").Replace("\t", ""), true))
                    {
                        found = true;
                        // The matching line is emptied rather than removed, so a match in the
                        // middle of the file leaves an empty line behind. Only trailing empty
                        // lines are trimmed below.
                        lines[i] = string.Empty;
                    }
                }

                if (!found)
                {
                    return false;
                }

                int lastLinePos = linesLength - 1;
                while (lastLinePos >= 0 && string.IsNullOrWhiteSpace(lines[lastLinePos]))
                {
                    --lastLinePos;
                    --linesLength;
                }

                File.WriteAllLines(fileName, lines.Take(linesLength));
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }
        #endregion // Implementation

        /// <summary>
        /// The version decides the path. Below 62 the AutoConfig injection is also done, at exactly
        /// 62 only a message is logged, and above 62 enterprise roots alone are relied on.
        /// </summary>
        internal static void Setup(X509Certificate2 rootCert)
        {
            EnableEnterpriseRoots();

            // If Firefox is absent or its plist cannot be parsed, GetVersion returns 0.0. A major
            // version of 0 takes the below-62 branch, where AddCerficate2 returns early when the
            // bundle is missing.
            int versionMajor = GetVersion().Major;
            if (versionMajor < 62)
            {
                // Directly add for Firefox v.62.0.1 this doesn't work anymore
                AddCerficate2(rootCert);
            }
            
            if (62 == versionMajor)
            {
                Console.WriteLine("Firefox v62.x is not supported");
                System.Diagnostics.Trace.TraceInformation("Firefox v62.x is not supported");
            }
        }

        internal static void Cleanup()
        {
            // Both nicknames are attempted because certutil -D looks a certificate up by its exact
            // nickname.
            RemoveCerficate("DYMO Root CA (for localhost)");
            RemoveCerficate("DYMO Root CA (for localhost) - DYMO");

            DisableEnterpriseRoots();
        }

        #region Utility

        /// <summary>
        /// Reads CFBundleShortVersionString from the bundle's Info.plist. Any missing bundle,
        /// missing key or unparsable string yields an empty Version, so callers see major version
        /// 0.
        /// </summary>
        private static Version GetVersion()
        {
            if (!Directory.Exists("/Applications/Firefox.app"))
                return new Version();

            try
            {
                NSDictionary plist = new NSDictionary(Path.Combine("/Applications/Firefox.app", "Contents/Info.plist"));
                return Version.Parse(plist["CFBundleShortVersionString"].ToString());
            }
            catch (Exception)
            {
                return new Version();
            }
        }

        #endregion

    }
}
