using System;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Security.Cryptography;
using System.Text.RegularExpressions;
using System.Threading;
using System.Windows.Forms;
using DorteRa;
using Microsoft.Win32;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Abrem a janela: precisam de um display (Xvfb)
public class SetupTests : IDisposable
{
    const string Key = @"Software\Microsoft\Windows\CurrentVersion\Uninstall\BelnoRex Launcher";
    readonly string tmp = Path.Combine(Path.GetTempPath(), "belnorex-test-" + Guid.NewGuid().ToString("N"));
    readonly string lnk = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.DesktopDirectory), "BelnoRex Launcher.lnk");

    public SetupTests() { Directory.CreateDirectory(tmp); L.Lang = 1; }

    public void Dispose()
    {
        Registry.CurrentUser.DeleteSubKeyTree(Key, false);
        Registry.LocalMachine.DeleteSubKeyTree(Key, false);
        File.Delete(lnk);
        File.Delete(Path.Combine(Path.GetTempPath(), "BelnoRexLauncher-2.3.4.zip"));   // o erro de checksum o deixa
        Directory.Delete(tmp, true);
    }

    static T Get<T>(SetupForm f, string field)
    {
        return (T)typeof(SetupForm).GetField(field, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(f);
    }

    static SetupForm Open() { SetupForm f = new SetupForm(); f.Show(); Application.DoEvents(); return f; }

    static void Click(SetupForm f, string screen, string key)
    {
        Get<Panel>(f, screen).Controls.OfType<GradientButton>().First(b => b.Text == L.T(key)).PerformClick();
        Application.DoEvents();
    }

    static void Pump(Func<bool> until)
    {
        for (DateTime end = DateTime.Now.AddSeconds(60); !until() && DateTime.Now < end; Thread.Sleep(20)) Application.DoEvents();
    }

    // o setup stand-in num zip, e um feed file: com o SHA-256 do zip (ou outro)
    string Zip(bool rightSha)
    {
        string zip = Path.Combine(tmp, "launcher.zip"), feed = Path.Combine(tmp, "feed.json");
        using (ZipArchive z = ZipFile.Open(zip, ZipArchiveMode.Create))
            z.CreateEntryFromFile(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "BelnoRex Launcher Setup.exe"), "BelnoRex Launcher Setup.exe");
        string sha = rightSha ? BitConverter.ToString(SHA256.Create().ComputeHash(File.ReadAllBytes(zip))).Replace("-", "") : new string('0', 64);
        File.WriteAllText(feed, "{\"version\": \"2.3.4\", \"url\": \"" + new Uri(zip) + "\", \"sha256\": \"" + sha + "\"}");
        Environment.SetEnvironmentVariable("BELNOREX_FEED", new Uri(feed).ToString());
        return zip;
    }

    SetupForm StartInstall(string dir)
    {
        SetupForm f = Open();
        Click(f, "screenWelcome", "next");
        Get<TextBox>(f, "dirBox").Text = dir;
        Get<CheckBox>(f, "chkDesktop").Checked = false;
        Get<CheckBox>(f, "chkRun").Checked = false;
        Click(f, "screenOptions", "install");
        Pump(() => Get<Panel>(f, "screenDone").Visible || Get<Label>(f, "errLabel").Visible);
        return f;
    }

    [Fact]
    public void LanguageSwitchRebuildsEveryScreenKeepingTheChoices()
    {
        SetupForm f = Open();
        Get<TextBox>(f, "dirBox").Text = "/opt/elsewhere";
        Get<CheckBox>(f, "chkDesktop").Checked = false;
        L.Lang = 0;   // o que o item "Português" do menu faz
        typeof(SetupForm).GetMethod("BuildUi", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(f, null);
        Assert.Contains(Get<Panel>(f, "screenWelcome").Controls.OfType<Label>(), l => l.Text == "Bem-vindo ao BelnoRex Launcher");
        Assert.Contains(Get<Panel>(f, "screenOptions").Controls.OfType<GradientButton>(), b => b.Text == "Instalar");
        Assert.Equal("Português", f.Controls.OfType<Panel>().SelectMany(p => p.Controls.OfType<LangPill>()).Single().Text);
        Assert.Equal("/opt/elsewhere", Get<TextBox>(f, "dirBox").Text);
        Assert.False(Get<CheckBox>(f, "chkDesktop").Checked);
        Assert.True(Get<CheckBox>(f, "chkRun").Checked);
        f.Dispose();
    }

    [Fact]
    public void NextAndBackMoveBetweenScreens()
    {
        SetupForm f = Open();
        Click(f, "screenWelcome", "next");
        Assert.True(Get<Panel>(f, "screenOptions").Visible);
        Assert.False(Get<Panel>(f, "screenWelcome").Visible);
        Click(f, "screenOptions", "back");
        Assert.True(Get<Panel>(f, "screenWelcome").Visible);
        Assert.False(Get<Panel>(f, "screenOptions").Visible);
        f.Dispose();
    }

    [Fact]
    public void EmptiedDestinationMakesInstallDoNothing()
    {
        SetupForm f = Open();
        Click(f, "screenWelcome", "next");
        Get<TextBox>(f, "dirBox").Text = "   ";
        Click(f, "screenOptions", "install");
        Assert.True(Get<Panel>(f, "screenOptions").Visible);
        Assert.False(Get<Panel>(f, "screenProgress").Visible);
        f.Dispose();
    }

    [Fact]
    public void EveryLanguageHasEveryKeyTheFormUses()
    {
        string form = File.ReadAllText(Path.Combine(Path.GetDirectoryName(Here()), "..", "src", "installer", "SetupForm.cs"));
        string[] keys = Regex.Matches(form, "L\\.[TF]\\(\"(\\w+)\"").Cast<Match>().Select(m => m.Groups[1].Value).Distinct().ToArray();
        Assert.Equal(L.Names.Length, L.Tab.Length);
        Assert.Contains("of3", keys);
        foreach (var lang in L.Tab)
            foreach (string k in keys) Assert.True(lang.ContainsKey(k), k);
    }

    static string Here([CallerFilePath] string path = "") { return path; }

    [Fact]
    public void InstallJobRunsEndToEndThroughTheForm()
    {
        Zip(true);
        string dir = Path.Combine(tmp, "My Apps", "BelnoRex Launcher");
        SetupForm f = StartInstall(dir);
        Assert.True(Get<Panel>(f, "screenDone").Visible, Get<Label>(f, "errLabel").Text);
        Assert.Contains("2.3.4", Get<Label>(f, "doneSub").Text);
        Assert.True(File.Exists(Path.Combine(dir, "BelnoRex Launcher.exe")));
        Assert.False(File.Exists(lnk));
        Assert.True(f.Visible);   // caixa "abrir ao terminar" desmarcada: a janela fica
        Existing.Detect();
        Assert.Equal(dir, Existing.Dir);
        f.Dispose();
    }

    [Fact]
    public void ChecksumMismatchEndsOnTheErrorScreen()
    {
        Zip(false);
        SetupForm f = StartInstall(Path.Combine(tmp, "app"));
        Assert.Contains("SHA-256", Get<Label>(f, "errLabel").Text);
        GradientButton close = Get<GradientButton>(f, "btnCancelDl");
        Assert.Equal(L.T("close"), close.Text);
        Assert.True(close.Enabled);
        Assert.False(Directory.Exists(Path.Combine(tmp, "app")));
        f.Dispose();
    }

    [Fact]
    public void CancelledDownloadReturnsNullAndDeletesThePartialFile()
    {
        Zip(true);
        Feed.Load();
        bool stop = false;
        Assert.Null(Installer.Download(delegate { stop = true; }, () => stop));
        Assert.Empty(Directory.GetFiles(Path.GetTempPath(), "BelnoRexLauncher-2.3.4*"));
    }

    [Fact]
    public void ExistingTellsPerUserFromPerMachine()
    {
        foreach (RegistryKey root in new[] { Registry.LocalMachine, Registry.CurrentUser })
        {
            using (RegistryKey k = root.CreateSubKey(Key))
            {
                k.SetValue("DisplayName", "BelnoRex Launcher");
                k.SetValue("InstallLocation", root.Name);
            }
            Existing.Detect();
            Assert.Equal(root.Name, Existing.Dir);
            Assert.Equal(root == Registry.LocalMachine, Existing.PerMachine);
        }
    }

    [Fact]
    public void RunThrowsWhenTheSetupExitsNonZero()
    {
        string zip = Zip(true);
        // /D= sob um arquivo: o setup não consegue criar a pasta
        Exception e = Assert.Throws<Exception>(() => Installer.Run(zip, Path.Combine(zip, "sub"), false));
        Assert.Contains("code", e.Message);
    }
}
