using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.IO.Compression;
using System.Net;
using System.Security.Cryptography;
using System.Web.Script.Serialization;
using Microsoft.Win32;

namespace DorteRa
{
    // ── Feed de atualização: {"version": "...", "url": "...", "sha256": "..."} ──
    static class Feed
    {
        const string FeedUrl = "https://updates.belnorex.com/launcher/feed.json";

        public static string Version, Url, Sha256;

        public static void Load()
        {
            // BELNOREX_FEED troca a origem (http: ou file:)
            string src = Environment.GetEnvironmentVariable("BELNOREX_FEED") ?? FeedUrl;
            using (WebResponse resp = WebRequest.Create(src).GetResponse())
            using (StreamReader rd = new StreamReader(resp.GetResponseStream()))
            {
                Dictionary<string, string> f = new JavaScriptSerializer().Deserialize<Dictionary<string, string>>(rd.ReadToEnd());
                Version = f["version"]; Url = f["url"]; Sha256 = f["sha256"];
            }
        }
    }

    static class Installer
    {
        // baixa o pacote do feed para a pasta temporária; null (e nada no disco) se cancelado
        public static string Download(Action<long, long, double> progress, Func<bool> cancelled)
        {
            string zip = Path.Combine(Path.GetTempPath(), "BelnoRexLauncher-" + Feed.Version + ".zip");
            Stopwatch clock = Stopwatch.StartNew();
            using (WebResponse resp = WebRequest.Create(Feed.Url).GetResponse())
            using (Stream src = resp.GetResponseStream())
            using (FileStream dst = File.Create(zip))
            {
                byte[] buf = new byte[81920];
                long done = 0;
                int n;
                while (!cancelled() && (n = src.Read(buf, 0, buf.Length)) > 0)
                {
                    dst.Write(buf, 0, n);
                    done += n;
                    progress(done, resp.ContentLength, done / Math.Max(clock.Elapsed.TotalSeconds, 0.001));
                }
            }
            if (!cancelled()) return zip;
            try { File.Delete(zip); } catch { }
            return null;
        }

        public static void Verify(string zip)
        {
            string hash;
            using (SHA256 sha = SHA256.Create())
            using (FileStream f = File.OpenRead(zip))
                hash = BitConverter.ToString(sha.ComputeHash(f)).Replace("-", "");
            if (!string.Equals(hash, Feed.Sha256, StringComparison.OrdinalIgnoreCase))
                throw new InvalidDataException("SHA-256 mismatch: expected " + Feed.Sha256 + ", got " + hash + ".");
        }

        // o zip traz o setup do launcher (estilo NSIS): roda em silêncio e espera
        public static void Run(string zip, string dir, bool perMachine)
        {
            string tmp = Path.Combine(Path.GetTempPath(), "BelnoRexSetup-" + Guid.NewGuid().ToString("N"));
            try
            {
                ZipFile.ExtractToDirectory(zip, tmp);
                string exe = Directory.GetFiles(tmp, "*.exe", SearchOption.AllDirectories)[0];
                string args = "/S " + (perMachine ? "/allusers" : "/currentuser") + (dir != null ? " /D=" + dir : "");
                using (Process p = Process.Start(new ProcessStartInfo(exe, args) { UseShellExecute = false }))
                {
                    p.WaitForExit();
                    if (p.ExitCode != 0) throw new Exception("Setup exited with code " + p.ExitCode + ".");
                }
            }
            finally { try { Directory.Delete(tmp, true); } catch { } }
        }
    }

    // ── Instalação existente, pela entrada de desinstalação do Windows ──
    static class Existing
    {
        const string Uninstall = @"Software\Microsoft\Windows\CurrentVersion\Uninstall";

        public static string Dir;
        public static bool PerMachine;

        public static void Detect()
        {
            Dir = null; PerMachine = false;
            foreach (RegistryKey root in new[] { Registry.CurrentUser, Registry.LocalMachine })
                using (RegistryKey list = root.OpenSubKey(Uninstall))
                {
                    if (list == null) continue;
                    foreach (string name in list.GetSubKeyNames())
                        using (RegistryKey k = list.OpenSubKey(name))
                            if (k != null && "BelnoRex Launcher".Equals(k.GetValue("DisplayName")))
                            {
                                Dir = k.GetValue("InstallLocation") as string;
                                PerMachine = root == Registry.LocalMachine;
                                return;
                            }
                }
        }
    }
}
