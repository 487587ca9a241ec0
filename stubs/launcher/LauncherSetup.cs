// Stand-in for two programs outside this project: the BelnoRex Launcher's own setup
// (NSIS-style, silent with /S) and the launcher it installs (this same file, copied).
// /S [/allusers|/currentuser] [/D=<dir>]: installs into /D, else the existing entry's
// InstallLocation, else LocalApplicationData\Programs\BelnoRex Launcher; writes the uninstall
// entry under HKCU (HKLM with /allusers) and a desktop "BelnoRex Launcher.lnk" (a text file
// holding the target, not a real shell link). Without /S it is the launcher: a small window.
using System;
using System.IO;
using System.Windows.Forms;
using Microsoft.Win32;

static class LauncherSetup
{
    const string Key = @"Software\Microsoft\Windows\CurrentVersion\Uninstall\BelnoRex Launcher";

    [STAThread]
    static void Main(string[] args)
    {
        if (Array.IndexOf(args, "/S") < 0)
        {
            Application.Run(new Form { Text = "BelnoRex Launcher", Width = 360, Height = 200 });
            return;
        }
        RegistryKey root = Array.IndexOf(args, "/allusers") >= 0 ? Registry.LocalMachine : Registry.CurrentUser;
        string line = string.Join(" ", args), dir = null;
        int d = line.IndexOf("/D=");
        if (d >= 0) dir = line.Substring(d + 3);   // /D= vem por último e sem aspas
        else using (RegistryKey old = root.OpenSubKey(Key)) if (old != null) dir = old.GetValue("InstallLocation") as string;
        if (dir == null) dir = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "Programs", "BelnoRex Launcher");

        // falha (pasta impossível, etc.) sai com código diferente de zero
        string exe = Path.Combine(dir, "BelnoRex Launcher.exe");
        Directory.CreateDirectory(dir);
        File.Copy(typeof(LauncherSetup).Assembly.Location, exe, true);
        using (RegistryKey k = root.CreateSubKey(Key))
        {
            k.SetValue("DisplayName", "BelnoRex Launcher");
            k.SetValue("InstallLocation", dir);
        }
        string desktop = Environment.GetFolderPath(Environment.SpecialFolder.DesktopDirectory);
        Directory.CreateDirectory(desktop);
        File.WriteAllText(Path.Combine(desktop, "BelnoRex Launcher.lnk"), exe);
    }
}
