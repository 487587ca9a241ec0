using System.Collections.Generic;
using System.Globalization;

namespace DorteRa
{
    // ── Textos da interface (um dicionário por idioma) ──
    static class L
    {
        public static readonly string[] Names = { "Português", "English" };

        // começa no idioma do usuário; o resto cai no inglês
        public static int Lang = CultureInfo.CurrentUICulture.TwoLetterISOLanguageName == "pt" ? 0 : 1;

        internal static readonly Dictionary<string, string>[] Tab = {
            new Dictionary<string, string> {
                { "welcome_title", "Bem-vindo ao BelnoRex Launcher" },
                { "welcome_sub", "Este assistente baixa e instala a versão mais recente do BelnoRex Launcher no seu computador." },
                { "next", "Avançar" }, { "cancel", "Cancelar" },
                { "where_title", "Onde instalar?" },
                { "where_sub", "Escolha a pasta e as opções da instalação." },
                { "dest", "PASTA DE DESTINO" }, { "browse", "Procurar…" },
                { "chk_desktop", "Criar atalho na área de trabalho" },
                { "chk_run", "Abrir o BelnoRex Launcher ao terminar" },
                { "back", "Voltar" }, { "install", "Instalar" },
                { "dl_title", "Baixando o BelnoRex Launcher" },
                { "dl_sub", "Isso pode levar alguns minutos, conforme a sua conexão." },
                { "done_title", "Tudo pronto!" },
                { "done_sub", "O BelnoRex Launcher {0} foi instalado com sucesso." },
                { "start_app", "Iniciar o BelnoRex Launcher" },
                { "stage_dl", "Download" }, { "stage_verify", "Verificação" }, { "stage_install", "Instalação" },
                { "step", "Etapa" }, { "of3", "de 3" },
                { "installing", "Instalando…" },
                { "err_title", "A instalação falhou" },
                { "err_hint", "Verifique a conexão e tente de novo." },
                { "close", "Fechar" },
            },
            new Dictionary<string, string> {
                { "welcome_title", "Welcome to BelnoRex Launcher" },
                { "welcome_sub", "This wizard downloads and installs the latest version of BelnoRex Launcher on your computer." },
                { "next", "Next" }, { "cancel", "Cancel" },
                { "where_title", "Where to install?" },
                { "where_sub", "Choose the folder and the installation options." },
                { "dest", "DESTINATION FOLDER" }, { "browse", "Browse…" },
                { "chk_desktop", "Create a desktop shortcut" },
                { "chk_run", "Open BelnoRex Launcher when done" },
                { "back", "Back" }, { "install", "Install" },
                { "dl_title", "Downloading BelnoRex Launcher" },
                { "dl_sub", "This may take a few minutes, depending on your connection." },
                { "done_title", "All set!" },
                { "done_sub", "BelnoRex Launcher {0} was installed successfully." },
                { "start_app", "Start BelnoRex Launcher" },
                { "stage_dl", "Download" }, { "stage_verify", "Check" }, { "stage_install", "Install" },
                { "step", "Step" }, { "of3", "of 3" },
                { "installing", "Installing…" },
                { "err_title", "Installation failed" },
                { "err_hint", "Check your connection and try again." },
                { "close", "Close" },
            },
        };

        public static string T(string key) { return Tab[Lang][key]; }

        public static string F(string key, params object[] args) { return string.Format(T(key), args); }
    }
}
