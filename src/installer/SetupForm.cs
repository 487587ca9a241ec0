/*
 * Runs a borderless installer window with four screens: welcome, options, progress and done. Each
 * screen is a full-size panel under a custom title bar, and the window switches between them by
 * toggling visibility. The install button starts a background thread. That thread loads the feed,
 * downloads a zip and marshals progress back to the UI thread, then verifies the zip, runs the
 * installer, adjusts the desktop shortcut, and either shows the done screen or starts the app.
 * Choosing a language rebuilds every control, and the typed folder and checkbox states are carried
 * over through fields. LangPill and DarkMenuColors draw the language selector and its dark
 * dropdown.
 */
using System;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;

namespace DorteRa
{
    class SetupForm : Form
    {
        // ── Paleta ─────────────────────────────────────────
        static readonly Color Bg    = ColorTranslator.FromHtml("#0C0817");   // fundo
        static readonly Color Bar   = ColorTranslator.FromHtml("#150E26");   // barra/cartão
        /// <summary>
        /// These colours are internal because LangPill and DarkMenuColors read them as well as this
        /// form.
        /// </summary>
        internal static readonly Color Field = ColorTranslator.FromHtml("#1D1333");   // entradas
        internal static readonly Color Ink   = ColorTranslator.FromHtml("#F4ECFF");   // texto
        internal static readonly Color Muted = ColorTranslator.FromHtml("#A28ECB");   // texto secundário
        static readonly Color Cyan  = ColorTranslator.FromHtml("#00E5FF");   // acento

        /// <summary>
        /// Both images are loaded once in the constructor and reused each time BuildUi recreates
        /// the screens.
        /// </summary>
        Image imgMark, imgText;

        // telas
        Panel screenWelcome, screenOptions, screenProgress, screenDone;

        // elementos vivos
        TextBox dirBox;
        /// <summary>
        /// These checkboxes are recreated on every rebuild, so their states are copied into
        /// optDesktop and optRun before the old controls are cleared.
        /// </summary>
        CheckBox chkDesktop, chkRun;
        Label progTitle, progNums, progStage, doneSub, errLabel;
        ProgressPanel progBar;
        GradientButton btnCancelDl;

        /// <summary>
        /// Both flags are volatile because the UI thread writes them and the worker reads
        /// cancelRequested through the cancel delegate. Only StartInstall assigns installing, and
        /// it sets it to true, so the language menu stays closed once an install has begun.
        /// </summary>
        volatile bool cancelRequested, installing;
        /// <summary>
        /// Starts as DefaultDir(). StartInstall replaces it with the trimmed text box value, and
        /// after installation it becomes the detected folder so that LaunchApp finds the
        /// executable.
        /// </summary>
        string installDir;
        bool optDesktop = true, optRun = true;

        /// <summary>
        /// Existing.Detect must run before DefaultDir, which reads Existing.Dir. The images must
        /// load before BuildUi, because the screens place them.
        /// </summary>
        public SetupForm()
        {
            FormBorderStyle = FormBorderStyle.None;
            Size = new Size(520, 470);
            StartPosition = FormStartPosition.CenterScreen;
            BackColor = Bg; ForeColor = Ink;
            Font = new Font("Segoe UI", 9.5f);
            DoubleBuffered = true;
            Text = "BelnoRex Setup";
            // If the icon cannot be extracted, the failure is ignored and the form keeps its
            // default icon.
            try { Icon = Icon.ExtractAssociatedIcon(Application.ExecutablePath); } catch { }
            imgMark = LoadRes("mark.png");
            imgText = LoadRes("text.png");
            Existing.Detect();
            installDir = DefaultDir();
            Rounded.Apply(this);
            BuildUi();
        }

        /// <summary>
        /// With no existing install this gives LocalApplicationData\Programs plus the app folder
        /// name. InstallWorker calls it again to tell whether the user kept the standard location.
        /// </summary>
        static string DefaultDir()
        {
            // preserva a pasta da instalação existente (autoatualização e
            // reinstalação não duplicam o app); senão, padrão do instalador.
            return Existing.Dir ?? Path.Combine(
                Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData),
                "Programs", "BelnoRex Launcher");
        }

        /// <summary>
        /// The name must match a manifest resource name exactly, or no stream is returned and the
        /// image cannot be loaded during construction.
        /// </summary>
        static Image LoadRes(string name)
        {
            return Image.FromStream(Assembly.GetExecutingAssembly().GetManifestResourceStream(name));
        }

        // ─────────────────────────────────────────────────
        // Construção de telas
        // ─────────────────────────────────────────────────
        void BuildUi()
        {
            // On the first call dirBox is still null, so the default folder from the constructor
            // is kept. On later calls, whatever the user typed survives the rebuild.
            if (dirBox != null) installDir = dirBox.Text;
            if (chkDesktop != null) { optDesktop = chkDesktop.Checked; optRun = chkRun.Checked; }
            // Clearing removes the old title bar and screens, so all text is re-created in the
            // current language.
            Controls.Clear();

            BuildTitleBar();
            screenWelcome = BuildWelcome();
            screenOptions = BuildOptions();
            screenProgress = BuildProgress();
            screenDone = BuildDone();
            // Every rebuild, including one triggered by a language change, returns to the welcome
            // screen.
            Show(screenWelcome);
        }

        /// <summary>
        /// All screens share the same bounds, so the chosen one is shown and brought to the front
        /// while the others are hidden. The null checks allow a call before every screen exists.
        /// </summary>
        void Show(Panel p)
        {
            Panel[] all = { screenWelcome, screenOptions, screenProgress, screenDone };
            foreach (Panel q in all) if (q != null) q.Visible = false;
            p.Visible = true;
            p.BringToFront();
        }

        void BuildTitleBar()
        {
            Panel bar = new Panel { Dock = DockStyle.Top, Height = 40, BackColor = Bar };

            PictureBox mark = new PictureBox {
                Image = imgMark, SizeMode = PictureBoxSizeMode.Zoom,
                Bounds = new Rectangle(14, 11, 20, 18), BackColor = Color.Transparent };
            Label wordmark = new Label {
                Text = "BelnoRex Setup", ForeColor = Muted,
                Font = new Font("Segoe UI Semibold", 9f),
                AutoSize = true, Location = new Point(42, 11),
                BackColor = Color.Transparent };

            // idioma
            ContextMenuStrip langMenu = new ContextMenuStrip();
            // Custom colours keep the dropdown dark instead of using the system menu colours.
            langMenu.Renderer = new ToolStripProfessionalRenderer(new DarkMenuColors());
            langMenu.BackColor = Field; langMenu.ForeColor = Ink;
            langMenu.ShowImageMargin = false; langMenu.ShowCheckMargin = false;
            langMenu.Font = new Font("Segoe UI", 9.25f);
            langMenu.Padding = new Padding(4, 6, 4, 6);
            for (int i = 0; i < L.Names.Length; i++)
            {
                // The copy gives each click delegate its own index, because a for-loop variable is
                // shared across iterations and would otherwise be captured at its final value.
                int idx = i;
                var mi = new ToolStripMenuItem(L.Names[i]) {
                    ForeColor = (idx == L.Lang) ? Cyan : Ink,
                    Font = new Font("Segoe UI", 9.25f, idx == L.Lang ? FontStyle.Bold : FontStyle.Regular),
                    Padding = new Padding(10, 5, 18, 5) };
                // The language is switched by rebuilding the whole UI, not by relabelling existing
                // controls.
                mi.Click += delegate { L.Lang = idx; BuildUi(); };
                langMenu.Items.Add(mi);
            }
            LangPill lang = new LangPill(L.Names[L.Lang]);
            // The pill's right edge sits 92 px from the form's right edge, which leaves room for
            // the minimize glyph at Width - 76 and the close glyph at Width - 40.
            lang.Location = new Point(Width - 92 - lang.Width, 7);
            // The menu's right edge lines up with the pill's right edge, 6 px below it. For
            // example, a 100 px pill and a 140 px menu give x = -40.
            lang.Click += delegate { if (!installing) langMenu.Show(lang, new Point(lang.Width - langMenu.PreferredSize.Width, lang.Height + 6)); };

            // The flag is set before closing so that a running download's cancel check sees it.
            // The worker is a background thread, so it does not keep the process alive.
            Label close = FlatGlyph("✕", delegate { cancelRequested = true; Close(); });
            close.Location = new Point(Width - 40, 8);
            Label min = FlatGlyph("─", delegate { WindowState = FormWindowState.Minimized; });
            min.Location = new Point(Width - 76, 8);

            bar.Controls.Add(mark); bar.Controls.Add(wordmark);
            bar.Controls.Add(lang); bar.Controls.Add(close); bar.Controls.Add(min);
            // Only the bar and the wordmark start a window drag. The other title-bar controls keep
            // their own clicks.
            bar.MouseDown += DragWindow;
            wordmark.MouseDown += DragWindow;
            Controls.Add(bar);
        }

        /// <summary>
        /// Makes a borderless text button that brightens from Muted to Ink while the pointer is
        /// over it.
        /// </summary>
        Label FlatGlyph(string glyph, Action onClick)
        {
            var l = new Label {
                Text = glyph, ForeColor = Muted, BackColor = Color.Transparent,
                Size = new Size(28, 24), TextAlign = ContentAlignment.MiddleCenter,
                Cursor = Cursors.Hand, Font = new Font("Segoe UI", 9f) };
            l.Click += delegate { onClick(); };
            l.MouseEnter += delegate { l.ForeColor = Ink; };
            l.MouseLeave += delegate { l.ForeColor = Muted; };
            return l;
        }

        /// <summary>
        /// Only the left button drags. The form handle is passed to Native.DragWindow.
        /// </summary>
        void DragWindow(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left) Native.DragWindow(Handle);
        }

        /// <summary>
        /// Each screen fills the form below the 40 px title bar and starts hidden until Show picks
        /// it.
        /// </summary>
        Panel NewScreen()
        {
            Panel p = new Panel { Location = new Point(0, 40),
                Size = new Size(Width, Height - 40), BackColor = Bg, Visible = false };
            Controls.Add(p);
            return p;
        }

        /// <summary>
        /// The title is centred within 34 px margins on each side.
        /// </summary>
        Label Title(Panel p, string text, int y)
        {
            Label l = new Label { Text = text, ForeColor = Ink,
                Font = new Font("Segoe UI", 15f, FontStyle.Bold), AutoSize = false,
                Size = new Size(p.Width - 68, 32), Location = new Point(34, y),
                TextAlign = ContentAlignment.MiddleCenter, BackColor = Color.Transparent };
            p.Controls.Add(l); return l;
        }

        /// <summary>
        /// Subtitles use a narrower 54 px margin and the secondary text colour.
        /// </summary>
        Label Sub(Panel p, string text, int y, int height)
        {
            Label l = new Label { Text = text, ForeColor = Muted, AutoSize = false,
                Size = new Size(p.Width - 108, height), Location = new Point(54, y),
                TextAlign = ContentAlignment.TopCenter, BackColor = Color.Transparent };
            p.Controls.Add(l); return l;
        }

        Panel BuildWelcome()
        {
            Panel p = NewScreen();

            PictureBox mark = new PictureBox { Image = imgMark, SizeMode = PictureBoxSizeMode.Zoom,
                Size = new Size(76, 64), BackColor = Color.Transparent };
            // Centres horizontally. In a 520 px wide panel, (520 - 76) / 2 puts the mark at x =
            // 222.
            mark.Location = new Point((p.Width - 76) / 2, 46);
            p.Controls.Add(mark);

            PictureBox text = new PictureBox { Image = imgText, SizeMode = PictureBoxSizeMode.Zoom,
                Size = new Size(130, 26), BackColor = Color.Transparent };
            text.Location = new Point((p.Width - 130) / 2, 120);
            p.Controls.Add(text);

            Title(p, L.T("welcome_title"), 168);
            Sub(p, L.T("welcome_sub"), 206, 52);

            GradientButton next = new GradientButton(L.T("next"), false);
            // Cancel spans x 34 to 140 and Next spans 150 to 486, which leaves the same 34 px
            // margin on both sides of a 520 px form.
            next.Bounds = new Rectangle(150, p.Height - 82, 336, 42);
            next.Click += delegate { Show(screenOptions); };
            GhostButton cancel = new GhostButton(L.T("cancel"));
            cancel.Bounds = new Rectangle(34, p.Height - 82, 106, 42);
            // Nothing is running yet, so closing needs no cancel flag.
            cancel.Click += delegate { Close(); };
            p.Controls.Add(next); p.Controls.Add(cancel);
            return p;
        }

        Panel BuildOptions()
        {
            Panel p = NewScreen();

            Label head = Title(p, L.T("where_title"), 34);
            head.TextAlign = ContentAlignment.MiddleLeft;
            Label sub = Sub(p, L.T("where_sub"), 72, 24);
            // The options heading and subtitle are switched from centred to left-aligned so they
            // line up with the field below.
            sub.TextAlign = ContentAlignment.TopLeft; sub.Location = new Point(34, 72);

            Label lbl = new Label { Text = L.T("dest"), ForeColor = Muted,
                Font = new Font("Segoe UI Semibold", 7.5f), AutoSize = true,
                Location = new Point(34, 116), BackColor = Color.Transparent };
            p.Controls.Add(lbl);

            dirBox = new TextBox { Text = installDir, BackColor = Field, ForeColor = Ink,
                BorderStyle = BorderStyle.FixedSingle,
                Bounds = new Rectangle(34, 138, 330, 30), Font = new Font("Segoe UI", 9.5f) };
            p.Controls.Add(dirBox);

            GhostButton browse = new GhostButton(L.T("browse"));
            browse.Bounds = new Rectangle(374, 135, 112, 32);
            // The fixed app folder name is appended to the chosen folder, so picking D:\Games
            // gives D:\Games plus that folder name, not D:\Games itself.
            browse.Click += delegate {
                using (FolderBrowserDialog fb = new FolderBrowserDialog())
                {
                    fb.SelectedPath = dirBox.Text;
                    if (fb.ShowDialog(this) == DialogResult.OK)
                        dirBox.Text = Path.Combine(fb.SelectedPath, "BelnoRex Launcher");
                }
            };
            p.Controls.Add(browse);

            // The initial states come from the carried-over fields, so a language switch does not
            // reset the user's choices.
            chkDesktop = Check(p, L.T("chk_desktop"), 196, optDesktop);
            chkRun = Check(p, L.T("chk_run"), 228, optRun);

            GhostButton back = new GhostButton(L.T("back"));
            back.Bounds = new Rectangle(34, p.Height - 82, 106, 42);
            back.Click += delegate { Show(screenWelcome); };
            GradientButton install = new GradientButton(L.T("install"), false);
            install.Bounds = new Rectangle(150, p.Height - 82, 336, 42);
            install.Click += delegate { StartInstall(); };
            p.Controls.Add(back); p.Controls.Add(install);
            return p;
        }

        CheckBox Check(Panel p, string text, int y, bool state)
        {
            CheckBox c = new CheckBox { Text = text, Checked = state, ForeColor = Ink,
                BackColor = Color.Transparent, AutoSize = true,
                Location = new Point(34, y), Font = new Font("Segoe UI", 9.5f) };
            p.Controls.Add(c); return c;
        }

        /// <summary>
        /// The labels, bar and button kept in fields here are the ones InstallWorker updates
        /// through Ui.
        /// </summary>
        Panel BuildProgress()
        {
            Panel p = NewScreen();

            PictureBox mark = new PictureBox { Image = imgMark, SizeMode = PictureBoxSizeMode.Zoom,
                Size = new Size(58, 48), BackColor = Color.Transparent };
            mark.Location = new Point((p.Width - 58) / 2, 40);
            p.Controls.Add(mark);

            progTitle = Title(p, L.T("dl_title"), 98);
            Sub(p, L.T("dl_sub"), 136, 40);

            progBar = new ProgressPanel();
            progBar.Bounds = new Rectangle(54, 196, p.Width - 108, 10);
            p.Controls.Add(progBar);

            progNums = new Label { ForeColor = Muted, BackColor = Color.Transparent,
                AutoSize = false, Bounds = new Rectangle(54, 214, p.Width - 108, 20),
                TextAlign = ContentAlignment.MiddleCenter, Font = new Font("Segoe UI", 8.75f) };
            p.Controls.Add(progNums);

            progStage = new Label { ForeColor = Cyan, BackColor = Color.Transparent,
                AutoSize = false, Bounds = new Rectangle(54, 246, p.Width - 108, 20),
                TextAlign = ContentAlignment.MiddleCenter, Font = new Font("Segoe UI Semibold", 8.75f) };
            p.Controls.Add(progStage);

            // Stays hidden until the worker's catch block fills it with the error message.
            errLabel = new Label { ForeColor = ColorTranslator.FromHtml("#FF6B6B"), BackColor = Color.Transparent,
                AutoSize = false, Bounds = new Rectangle(34, 276, p.Width - 68, 56),
                TextAlign = ContentAlignment.TopCenter, Font = new Font("Segoe UI", 8.75f), Visible = false };
            p.Controls.Add(errLabel);

            btnCancelDl = new GradientButton(L.T("cancel"), false);
            btnCancelDl.Ghost = true;
            btnCancelDl.Bounds = new Rectangle(34, p.Height - 82, p.Width - 68, 42);
            // Cancelling during the download raises the flag polled by the downloader and closes
            // the window.
            btnCancelDl.Click += delegate { cancelRequested = true; Close(); };
            p.Controls.Add(btnCancelDl);
            return p;
        }

        Panel BuildDone()
        {
            Panel p = NewScreen();

            RingCheck ring = new RingCheck();
            ring.Bounds = new Rectangle((p.Width - 64) / 2, 52, 64, 64);
            p.Controls.Add(ring);

            Title(p, L.T("done_title"), 132);
            // Left empty here. The worker fills it with the installed version just before showing
            // this screen.
            doneSub = Sub(p, "", 170, 40);

            GradientButton start = new GradientButton(L.T("start_app"), true);
            start.Bounds = new Rectangle(34, p.Height - 82, p.Width - 68, 42);
            // Launches the app and then closes the installer.
            start.Click += delegate { LaunchApp(); Close(); };
            p.Controls.Add(start);
            return p;
        }

        // ─────────────────────────────────────────────────
        // Instalação
        // ─────────────────────────────────────────────────
        void StartInstall()
        {
            // If the trimmed path is empty, nothing happens and the options screen stays up.
            installDir = dirBox.Text.Trim();
            if (installDir.Length == 0) return;
            installing = true;
            Show(screenProgress);
            SetStage(1);
            // A background thread keeps the window responsive. Every control change from the
            // worker goes through Ui.
            new Thread(InstallWorker) { IsBackground = true }.Start();
        }

        /// <summary>
        /// The current step, n counted from 1, is wrapped in brackets. For n = 2 the labels read A
        /// → [B] → C after the step counter.
        /// </summary>
        void SetStage(int n)
        {
            string[] labels = { L.T("stage_dl"), L.T("stage_verify"), L.T("stage_install") };
            string chips = "";
            for (int i = 0; i < labels.Length; i++)
            {
                if (i > 0) chips += " → ";
                chips += (i == n - 1) ? "[" + labels[i] + "]" : labels[i];
            }
            progStage.Text = L.T("step") + " " + n + " " + L.T("of3") + "  ·  " + chips;
        }

        /// <summary>
        /// Invoke blocks the worker until the UI thread has run the delegate. The call is skipped
        /// when the form has no handle, and any exception, such as one from a window closed
        /// mid-install, is swallowed so the update is simply lost.
        /// </summary>
        void Ui(Action a) { try { if (IsHandleCreated) Invoke(a); } catch { } }

        void InstallWorker()
        {
            try
            {
                Feed.Load();

                string zip = Installer.Download(delegate(long done, long total, double speed)
                {
                    Ui(delegate {
                        // The product is computed as a long before dividing, to avoid overflow.
                        // For example, 52428800 of 104857600 bytes gives 50. An unknown total of 0
                        // shows 0.
                        int pct = total > 0 ? (int)(done * 100 / total) : 0;
                        progBar.Value = pct;
                        progNums.Text = string.Format(CultureInfo.InvariantCulture,
                            "{0} %   ·   {1} / {2} MB   ·   {3:0.0} MB/s",
                            pct, done / 1048576L, total / 1048576L, speed / 1048576.0);
                    });
                }, delegate { return cancelRequested; });
                // A null result ends the worker without changing screens.
                if (zip == null) return;

                // Fills the bar once the download has finished, before verification begins.
                Ui(delegate { SetStage(2); progBar.Value = 100; });
                Installer.Verify(zip);

                Ui(delegate {
                    SetStage(3);
                    progTitle.Text = L.T("installing");
                    progNums.Text = "";
                    // Cancelling is disabled while files are being installed. The catch block
                    // re-enables it.
                    btnCancelDl.Enabled = false;
                });

                // Trailing backslashes are trimmed and case is ignored, so "C:\X\" matches "c:\x".
                // If the folder is unchanged, customDir is null and Installer.Run picks the
                // location itself.
                string chosen = installDir.TrimEnd('\\');
                string standard = DefaultDir().TrimEnd('\\');
                // instalação própria vai para o que o instalador mandar;
                // caso de instalação existente (auto), o instalador preserva a pasta.
                string customDir = string.Equals(chosen, standard, StringComparison.OrdinalIgnoreCase) ? null : installDir;
                Installer.Run(zip, customDir, Existing.PerMachine);
                // Detecting again points installDir at where the install actually landed, which
                // LaunchApp depends on.
                Existing.Detect();
                if (Existing.Dir != null) installDir = Existing.Dir;

                bool wantDesktop = true;
                // The checkbox is read on the UI thread. Ui blocks, so the value is set before the
                // next line runs. If Ui skips the call, the value stays true and the shortcut is
                // kept.
                Ui(delegate { wantDesktop = chkDesktop.Checked; });
                if (!wantDesktop)
                {
                    try
                    {
                        string lnk = Path.Combine(
                            Environment.GetFolderPath(Environment.SpecialFolder.DesktopDirectory),
                            "BelnoRex Launcher.lnk");
                        // Removes the desktop shortcut the user opted out of. Any failure is
                        // ignored.
                        if (File.Exists(lnk)) File.Delete(lnk);
                    }
                    catch { }
                }

                // Deleting the downloaded zip is best effort. A failure does not stop the install
                // from finishing.
                try { File.Delete(zip); } catch { }

                Ui(delegate {
                    doneSub.Text = L.F("done_sub", Feed.Version);
                    Show(screenDone);
                    // The run option is read on the UI thread. When it is checked, the done screen
                    // is replaced at once by launching the app and closing.
                    if (chkRun.Checked) { LaunchApp(); Close(); }
                });
            }
            catch (Exception ex)
            {
                // The button is re-enabled and relabelled so the user can leave. Its click still
                // sets the cancel flag and closes the window.
                Ui(delegate {
                    progTitle.Text = L.T("err_title");
                    errLabel.Text = ex.Message + "  " + L.T("err_hint");
                    errLabel.Visible = true;
                    btnCancelDl.Enabled = true;
                    btnCancelDl.SetText(L.T("close"));
                });
            }
        }

        /// <summary>
        /// Does nothing if the executable is not in installDir. Start failures are ignored too.
        /// </summary>
        void LaunchApp()
        {
            try
            {
                string exe = Path.Combine(installDir, "BelnoRex Launcher.exe");
                if (File.Exists(exe)) Process.Start(exe);
            }
            catch { }
        }
    }

    // ─────────────────────────────────────────────────────
    // Pílula de idioma (controle self-drawn)
    // ─────────────────────────────────────────────────────
    class LangPill : Control
    {
        /// <summary>
        /// Switches the pill between its idle and hover colours. The mouse handlers repaint on
        /// every change.
        /// </summary>
        bool hover;
        public LangPill(string label)
        {
            Text = label;
            SetStyle(ControlStyles.UserPaint | ControlStyles.AllPaintingInWmPaint |
                     ControlStyles.OptimizedDoubleBuffer | ControlStyles.SupportsTransparentBackColor, true);
            BackColor = Color.Transparent;
            Cursor = Cursors.Hand; Font = new Font("Segoe UI Semibold", 8.75f);
            int tw = TextRenderer.MeasureText(label, Font).Width;
            // The 52 extra pixels hold the globe (x 11 to 23), the gap before the text at x = 28,
            // and the chevron near the right edge.
            Size = new Size(tw + 52, 26);   // espaço para o globo e a seta
            MouseEnter += delegate { hover = true; Invalidate(); };
            MouseLeave += delegate { hover = false; Invalidate(); };
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            Graphics g = e.Graphics;
            g.SmoothingMode = SmoothingMode.AntiAlias;
            // One pixel is taken off the width and height so the 1 px outline is drawn inside the
            // control.
            Rectangle r = new Rectangle(0, 0, Width - 1, Height - 1);
            // Hover raises the alpha of both the fill and the border, from 22 to 40 and from 90 to
            // 170.
            Color fill = hover ? Color.FromArgb(40, 124, 77, 255) : Color.FromArgb(22, 124, 77, 255);
            Color border = hover ? Color.FromArgb(170, 124, 77, 255) : Color.FromArgb(90, 124, 77, 255);
            Color content = hover ? SetupForm.Ink : SetupForm.Muted;
            using (GraphicsPath path = Rounded.Path(r, Height / 2))
            using (SolidBrush b = new SolidBrush(fill))
            using (Pen pen = new Pen(border))
            {
                g.FillPath(b, path); g.DrawPath(pen, path);
            }
            // globo (glifo de idioma)
            Rectangle gl = new Rectangle(11, 7, 12, 12);
            using (Pen gp = new Pen(content, 1.3f))
            {
                g.DrawEllipse(gp, gl);
                // The inset ellipse, 3 px in from each side, draws the meridian, and the line
                // through the vertical centre draws the equator.
                g.DrawEllipse(gp, gl.X + 3, gl.Y, gl.Width - 6, gl.Height);
                g.DrawLine(gp, gl.X, gl.Y + gl.Height / 2, gl.Right, gl.Y + gl.Height / 2);
            }
            // texto do idioma atual
            Rectangle tr = new Rectangle(28, 0, Width - 46, Height - 1);
            TextRenderer.DrawText(g, Text, Font, tr, content, TextFormatFlags.VerticalCenter);
            // chevron ∨
            int cx = Width - 17, cy = Height / 2 - 1;
            using (Pen cp = new Pen(content, 1.6f))
            {
                cp.StartCap = LineCap.Round; cp.EndCap = LineCap.Round;
                g.DrawLines(cp, new Point[] {
                    new Point(cx - 4, cy - 1), new Point(cx, cy + 3), new Point(cx + 4, cy - 1) });
            }
        }
    }

    /// <summary>
    /// Overrides the professional colour table so the dropdown background, border and hover
    /// highlight match the palette. The image margin is painted the same colour as the panel so
    /// that it blends in.
    /// </summary>
    class DarkMenuColors : ProfessionalColorTable
    {
        static readonly Color Panel = SetupForm.Field;
        static readonly Color Hover = Color.FromArgb(70, 124, 77, 255);
        static readonly Color Border = Color.FromArgb(110, 124, 77, 255);
        public override Color MenuBorder { get { return Border; } }
        public override Color MenuItemBorder { get { return Color.Transparent; } }
        public override Color MenuItemSelected { get { return Hover; } }
        public override Color MenuItemSelectedGradientBegin { get { return Hover; } }
        public override Color MenuItemSelectedGradientEnd { get { return Hover; } }
        public override Color ImageMarginGradientBegin { get { return Panel; } }
        public override Color ImageMarginGradientMiddle { get { return Panel; } }
        public override Color ImageMarginGradientEnd { get { return Panel; } }
        public override Color ToolStripDropDownBackground { get { return Panel; } }
    }
}
