/*
 * Holds the interface strings for eleven languages in memory and serves them by key according to
 * one process-wide current language. CambiarIdioma is the only code that changes that language,
 * and it accepts only codes present in the table, falling back to Spanish. Texto then resolves a
 * key in three steps: the current language's table, the Spanish table, and finally the key itself,
 * so a lookup never throws for a missing key and never returns null. The language codes match
 * those the splash window writes to config.json, and Program applies the saved code once after the
 * splash closes.
 */
namespace MeldaRen
{
    /// <summary>
    /// Static, so the current language is shared by every caller in the process and there is no
    /// instance to pass around. The static initializer builds the whole table before the first
    /// member is used, and nothing shown modifies it afterwards.
    /// </summary>
    public static class IdiomaManager
    {
        /// <summary>
        /// Starts as "es" so Texto returns Spanish even if CambiarIdioma is never called. The
        /// private setter means only CambiarIdioma can assign it, and that method stores only codes
        /// that exist in _textos. As a result this property always names a table that exists.
        /// </summary>
        public static string IdiomaActual { get; private set; } = "es";

        /// <summary>
        /// The outer key is a two-letter language code; the inner key is a text identifier shared
        /// across languages. Both levels use the default ordinal comparer, so lookups are
        /// case-sensitive: "EN" or "Continuar" are not found. The "es" table must stay, because
        /// Texto reads it through the indexer, which throws KeyNotFoundException if it is absent.
        /// To add a language, add an inner table here and, so it can be chosen, a list entry plus
        /// an arm in each of the two switches in FrmSplash. To add a text, add its key to every
        /// table, or the Spanish text shows instead.
        /// </summary>
        private static readonly Dictionary<string, Dictionary<string, string>> _textos =
        new()
        {
            ["es"] = new Dictionary<string, string>
            {
                ["seleccionar_idioma"] = "Seleccionar idioma",
                ["continuar"] = "CONTINUAR",
                ["opciones"] = "Opciones",
                ["reproducir"] = "Reproducir",
                ["detener"] = "Detener",
                ["anterior"] = "Anterior",
                ["siguiente"] = "Siguiente",
                ["lista"] = "Lista",
                ["tema"] = "Tema:",
                ["oscuro"] = "Oscuro",
                ["claro"] = "Claro",
                ["idioma"] = "Idioma:",
                ["aplicar"] = "APLICAR",
                ["cargando_catalogo"] = "Cargando catálogo...",
                ["descargando_catalogo"] = "Descargando catálogo...",
                ["catalogo_america"] = "América",
                ["radios"] = "radios",
                ["sin_radio"] = "Sin Radio",
                ["error_catalogo"] = "No se pudo cargar el catálogo.",
                ["sin_catalogo_local"] =
                "No hay conexión con el servidor de JALNERO y todavía no existe una copia local del catálogo.",
                ["reproduciendo"] = "Reproduciendo",
                ["reproduccion_detendida"] = "Reproducción detenida",
                ["nombre"] = "NOMBRE",
                ["genero"] = "GÉNERO",
                ["pais"] = "PAÍS",
                ["favorito"] = "FAVORITO",
                ["reportar"] = "REPORTAR",
                ["ayuda_favorito"] = "Agregar o quitar de favoritos",
                ["ayuda_reportar"] = "Informar que la radio no funciona",
                ["sin_id"] = "La radio no tiene JALNERO ID.",
                ["confirmar_reporte"] = "¿Querés reportar esta radio porque no funciona?",
                ["titulo_reporte"] = "Reportar radio",
                ["reporte_enviado"] = "Reporte enviado correctamente.",
                ["reporte_rechazado"] = "El servidor rechazó el reporte.",
                ["error_reporte"] = "No se pudo enviar el reporte."
            },

            ["en"] = new Dictionary<string, string>
            {
                ["seleccionar_idioma"] = "Select language",
                ["continuar"] = "CONTINUE",
                ["opciones"] = "Options",
                ["reproducir"] = "Play",
                ["detener"] = "Stop",
                ["anterior"] = "Previous",
                ["siguiente"] = "Next",
                ["lista"] = "List",
                ["tema"] = "Theme:",
                ["oscuro"] = "Dark",
                ["claro"] = "Light",
                ["idioma"] = "Language:",
                ["aplicar"] = "APPLY",
                ["cargando_catalogo"] = "Loading catalog...",
                ["descargando_catalogo"] = "Downloading catalog...",
                ["catalogo_america"] = "America",
                ["radios"] = "stations",
                ["sin_radio"] = "No station",
                ["error_catalogo"] = "Could not load the catalog.",
                ["sin_catalogo_local"] =
                "Could not connect to the JALNERO server and no local catalog copy exists yet.",
                ["reproduciendo"] = "Playing",
                ["reproduccion_detendida"] = "Playback stopped",
                ["nombre"] = "NAME",
                ["genero"] = "GENRE",
                ["pais"] = "COUNTRY",
                ["favorito"] = "FAVORITE",
                ["reportar"] = "REPORT",
                ["ayuda_favorito"] = "Add or remove favorite",
                ["ayuda_reportar"] = "Report a station that is not working",
                ["sin_id"] = "This station has no JALNERO ID.",
                ["confirmar_reporte"] = "Do you want to report this station because it is not working?",
                ["titulo_reporte"] = "Report station",
                ["reporte_enviado"] = "Report sent successfully.",
                ["reporte_rechazado"] = "The server rejected the report.",
                ["error_reporte"] = "Could not send the report."
            },

            ["zh"] = new Dictionary<string, string>
            {
                ["seleccionar_idioma"] = "选择语言",
                ["continuar"] = "继续",
                ["opciones"] = "选项",
                ["reproducir"] = "播放",
                ["detener"] = "停止",
                ["anterior"] = "上一个",
                ["siguiente"] = "下一个",
                ["lista"] = "列表",
                ["tema"] = "主题：",
                ["oscuro"] = "深色",
                ["claro"] = "浅色",
                ["idioma"] = "语言：",
                ["aplicar"] = "应用",
                ["cargando_catalogo"] = "正在加载目录...",
                ["descargando_catalogo"] = "正在下载目录...",
                ["catalogo_america"] = "美洲",
                ["radios"] = "个电台",
                ["sin_radio"] = "没有电台",
                ["error_catalogo"] = "无法加载目录。",
                ["sin_catalogo_local"] =
                "无法连接到 JALNERO 服务器，且没有本地目录副本。",
                ["reproduciendo"] = "正在播放",
                ["reproduccion_detendida"] = "播放已停止",
                ["nombre"] = "名称",
                ["genero"] = "类型",
                ["pais"] = "国家",
                ["favorito"] = "收藏",
                ["reportar"] = "报告",
                ["ayuda_favorito"] = "添加或取消收藏",
                ["ayuda_reportar"] = "报告无法播放的电台",
                ["sin_id"] = "此电台没有 JALNERO ID。",
                ["confirmar_reporte"] = "要报告这个无法播放的电台吗？",
                ["titulo_reporte"] = "报告电台",
                ["reporte_enviado"] = "报告发送成功。",
                ["reporte_rechazado"] = "服务器拒绝了报告。",
                ["error_reporte"] = "无法发送报告。"
            },

            ["hi"] = new Dictionary<string, string>
            {
                ["seleccionar_idioma"] = "भाषा चुनें",
                ["continuar"] = "जारी रखें",
                ["opciones"] = "विकल्प",
                ["reproducir"] = "चलाएँ",
                ["detener"] = "रोकें",
                ["anterior"] = "पिछला",
                ["siguiente"] = "अगला",
                ["lista"] = "सूची",
                ["tema"] = "थीम:",
                ["oscuro"] = "डार्क",
                ["claro"] = "लाइट",
                ["idioma"] = "भाषा:",
                ["aplicar"] = "लागू करें",
                ["cargando_catalogo"] = "कैटलॉग लोड हो रहा है...",
                ["descargando_catalogo"] = "कैटलॉग डाउनलोड हो रहा है...",
                ["catalogo_america"] = "अमेरिका",
                ["radios"] = "रेडियो स्टेशन",
                ["sin_radio"] = "कोई रेडियो स्टेशन नहीं",
                ["error_catalogo"] = "कैटलॉग लोड नहीं हो सका।",
                ["sin_catalogo_local"] =
                "JALNERO सर्वर से कनेक्शन नहीं हो सका और स्थानीय कैटलॉग उपलब्ध नहीं है।",
                ["reproduciendo"] = "चल रहा है",
                ["reproduccion_detendida"] = "प्लेबैक रोक दिया गया",
                ["nombre"] = "नाम",
                ["genero"] = "शैली",
                ["pais"] = "देश",
                ["favorito"] = "पसंदीदा",
                ["reportar"] = "रिपोर्ट",
                ["ayuda_favorito"] = "पसंदीदा में जोड़ें या हटाएँ",
                ["ayuda_reportar"] = "काम न करने वाले स्टेशन की रिपोर्ट करें",
                ["sin_id"] = "इस स्टेशन का JALNERO ID नहीं है।",
                ["confirmar_reporte"] = "क्या आप इस स्टेशन की रिपोर्ट करना चाहते हैं?",
                ["titulo_reporte"] = "स्टेशन की रिपोर्ट",
                ["reporte_enviado"] = "रिपोर्ट सफलतापूर्वक भेजी गई।",
                ["reporte_rechazado"] = "सर्वर ने रिपोर्ट अस्वीकार कर दी।",
                ["error_reporte"] = "रिपोर्ट नहीं भेजी जा सकी।"
            },

            ["bn"] = new Dictionary<string, string>
            {
                ["seleccionar_idioma"] = "ভাষা নির্বাচন করুন",
                ["continuar"] = "চালিয়ে যান",
                ["opciones"] = "বিকল্প",
                ["reproducir"] = "চালান",
                ["detener"] = "থামান",
                ["anterior"] = "পূর্ববর্তী",
                ["siguiente"] = "পরবর্তী",
                ["lista"] = "তালিকা",
                ["tema"] = "থিম:",
                ["oscuro"] = "গাঢ়",
                ["claro"] = "হালকা",
                ["idioma"] = "ভাষা:",
                ["aplicar"] = "প্রয়োগ করুন",
                ["cargando_catalogo"] = "ক্যাটালগ লোড হচ্ছে...",
                ["descargando_catalogo"] = "ক্যাটালগ ডাউনলোড হচ্ছে...",
                ["catalogo_america"] = "আমেরিকা",
                ["radios"] = "টি রেডিও",
                ["sin_radio"] = "কোনো রেডিও নেই",
                ["error_catalogo"] = "ক্যাটালগ লোড করা যায়নি।",
                ["sin_catalogo_local"] =
                "JALNERO সার্ভারে সংযোগ করা যায়নি এবং স্থানীয় ক্যাটালগও নেই।",
                ["reproduciendo"] = "চলছে",
                ["reproduccion_detendida"] = "প্লেব্যাক বন্ধ হয়েছে",
                ["nombre"] = "নাম",
                ["genero"] = "ধরন",
                ["pais"] = "দেশ",
                ["favorito"] = "প্রিয়",
                ["reportar"] = "রিপোর্ট",
                ["ayuda_favorito"] = "প্রিয় হিসেবে যোগ করুন বা সরান",
                ["ayuda_reportar"] = "কাজ না করা রেডিওর রিপোর্ট করুন",
                ["sin_id"] = "এই রেডিওর JALNERO ID নেই।",
                ["confirmar_reporte"] = "এই রেডিওটি কাজ করছে না বলে রিপোর্ট করবেন?",
                ["titulo_reporte"] = "রেডিও রিপোর্ট",
                ["reporte_enviado"] = "রিপোর্ট সফলভাবে পাঠানো হয়েছে।",
                ["reporte_rechazado"] = "সার্ভার রিপোর্ট প্রত্যাখ্যান করেছে।",
                ["error_reporte"] = "রিপোর্ট পাঠানো যায়নি।"
            },

            ["pt"] = new Dictionary<string, string>
            {
                ["seleccionar_idioma"] = "Selecionar idioma",
                ["continuar"] = "CONTINUAR",
                ["opciones"] = "Opções",
                ["reproducir"] = "Reproduzir",
                ["detener"] = "Parar",
                ["anterior"] = "Anterior",
                ["siguiente"] = "Próximo",
                ["lista"] = "Lista",
                ["tema"] = "Tema:",
                ["oscuro"] = "Escuro",
                ["claro"] = "Claro",
                ["idioma"] = "Idioma:",
                ["aplicar"] = "APLICAR",
                ["cargando_catalogo"] = "Carregando catálogo...",
                ["descargando_catalogo"] = "Baixando catálogo...",
                ["catalogo_america"] = "América",
                ["radios"] = "rádios",
                ["sin_radio"] = "Sem rádio",
                ["error_catalogo"] = "Não foi possível carregar o catálogo.",
                ["sin_catalogo_local"] =
                "Não foi possível conectar ao servidor JALNERO e não existe uma cópia local do catálogo.",
                ["reproduciendo"] = "Reproduzindo",
                ["reproduccion_detendida"] = "Reprodução parada",
                ["nombre"] = "NOME",
                ["genero"] = "GÊNERO",
                ["pais"] = "PAÍS",
                ["favorito"] = "FAVORITO",
                ["reportar"] = "REPORTAR",
                ["ayuda_favorito"] = "Adicionar ou remover dos favoritos",
                ["ayuda_reportar"] = "Informar que a rádio não funciona",
                ["sin_id"] = "A rádio não tem JALNERO ID.",
                ["confirmar_reporte"] = "Deseja reportar esta rádio porque não funciona?",
                ["titulo_reporte"] = "Reportar rádio",
                ["reporte_enviado"] = "Relatório enviado com sucesso.",
                ["reporte_rechazado"] = "O servidor rejeitou o relatório.",
                ["error_reporte"] = "Não foi possível enviar o relatório."
            },

            ["ru"] = new Dictionary<string, string>
            {
                ["seleccionar_idioma"] = "Выберите язык",
                ["continuar"] = "ПРОДОЛЖИТЬ",
                ["opciones"] = "Настройки",
                ["reproducir"] = "Воспроизвести",
                ["detener"] = "Стоп",
                ["anterior"] = "Предыдущая",
                ["siguiente"] = "Следующая",
                ["lista"] = "Список",
                ["tema"] = "Тема:",
                ["oscuro"] = "Тёмная",
                ["claro"] = "Светлая",
                ["idioma"] = "Язык:",
                ["aplicar"] = "ПРИМЕНИТЬ",
                ["cargando_catalogo"] = "Загрузка каталога...",
                ["descargando_catalogo"] = "Скачивание каталога...",
                ["catalogo_america"] = "Америка",
                ["radios"] = "радиостанций",
                ["sin_radio"] = "Нет радиостанции",
                ["error_catalogo"] = "Не удалось загрузить каталог.",
                ["sin_catalogo_local"] =
                "Нет соединения с сервером JALNERO и отсутствует локальная копия каталога.",
                ["reproduciendo"] = "Воспроизведение",
                ["reproduccion_detendida"] = "Воспроизведение остановлено",
                ["nombre"] = "НАЗВАНИЕ",
                ["genero"] = "ЖАНР",
                ["pais"] = "СТРАНА",
                ["favorito"] = "ИЗБРАННОЕ",
                ["reportar"] = "ЖАЛОБА",
                ["ayuda_favorito"] = "Добавить или удалить из избранного",
                ["ayuda_reportar"] = "Сообщить о неработающей станции",
                ["sin_id"] = "У станции нет JALNERO ID.",
                ["confirmar_reporte"] = "Сообщить, что эта станция не работает?",
                ["titulo_reporte"] = "Жалоба на станцию",
                ["reporte_enviado"] = "Сообщение успешно отправлено.",
                ["reporte_rechazado"] = "Сервер отклонил сообщение.",
                ["error_reporte"] = "Не удалось отправить сообщение."
            },

            ["ja"] = new Dictionary<string, string>
            {
                ["seleccionar_idioma"] = "言語を選択",
                ["continuar"] = "続行",
                ["opciones"] = "オプション",
                ["reproducir"] = "再生",
                ["detener"] = "停止",
                ["anterior"] = "前へ",
                ["siguiente"] = "次へ",
                ["lista"] = "リスト",
                ["tema"] = "テーマ：",
                ["oscuro"] = "ダーク",
                ["claro"] = "ライト",
                ["idioma"] = "言語：",
                ["aplicar"] = "適用",
                ["cargando_catalogo"] = "カタログを読み込み中...",
                ["descargando_catalogo"] = "カタログをダウンロード中...",
                ["catalogo_america"] = "アメリカ大陸",
                ["radios"] = "局",
                ["sin_radio"] = "ラジオ局なし",
                ["error_catalogo"] = "カタログを読み込めませんでした。",
                ["sin_catalogo_local"] =
                "JALNERO サーバーに接続できず、ローカルカタログもありません。",
                ["reproduciendo"] = "再生中",
                ["reproduccion_detendida"] = "再生を停止しました",
                ["nombre"] = "名前",
                ["genero"] = "ジャンル",
                ["pais"] = "国",
                ["favorito"] = "お気に入り",
                ["reportar"] = "報告",
                ["ayuda_favorito"] = "お気に入りに追加または削除",
                ["ayuda_reportar"] = "再生できないラジオ局を報告",
                ["sin_id"] = "この局には JALNERO ID がありません。",
                ["confirmar_reporte"] = "このラジオ局が再生できないことを報告しますか？",
                ["titulo_reporte"] = "ラジオ局を報告",
                ["reporte_enviado"] = "報告を送信しました。",
                ["reporte_rechazado"] = "サーバーが報告を拒否しました。",
                ["error_reporte"] = "報告を送信できませんでした。"
            },

            ["fr"] = new Dictionary<string, string>
            {
                ["seleccionar_idioma"] = "Sélectionner la langue",
                ["continuar"] = "CONTINUER",
                ["opciones"] = "Options",
                ["reproducir"] = "Lire",
                ["detener"] = "Arrêter",
                ["anterior"] = "Précédent",
                ["siguiente"] = "Suivant",
                ["lista"] = "Liste",
                ["tema"] = "Thème :",
                ["oscuro"] = "Sombre",
                ["claro"] = "Clair",
                ["idioma"] = "Langue :",
                ["aplicar"] = "APPLIQUER",
                ["cargando_catalogo"] = "Chargement du catalogue...",
                ["descargando_catalogo"] = "Téléchargement du catalogue...",
                ["catalogo_america"] = "Amérique",
                ["radios"] = "radios",
                ["sin_radio"] = "Aucune radio",
                ["error_catalogo"] = "Impossible de charger le catalogue.",
                ["sin_catalogo_local"] =
                "Connexion au serveur JALNERO impossible et aucune copie locale du catalogue n'est disponible.",
                ["reproduciendo"] = "Lecture en cours",
                ["reproduccion_detendida"] = "Lecture arrêtée",
                ["nombre"] = "NOM",
                ["genero"] = "GENRE",
                ["pais"] = "PAYS",
                ["favorito"] = "FAVORI",
                ["reportar"] = "SIGNALER",
                ["ayuda_favorito"] = "Ajouter ou retirer des favoris",
                ["ayuda_reportar"] = "Signaler une radio qui ne fonctionne pas",
                ["sin_id"] = "Cette radio n'a pas d'identifiant JALNERO.",
                ["confirmar_reporte"] = "Signaler cette radio parce qu'elle ne fonctionne pas ?",
                ["titulo_reporte"] = "Signaler une radio",
                ["reporte_enviado"] = "Signalement envoyé avec succès.",
                ["reporte_rechazado"] = "Le serveur a refusé le signalement.",
                ["error_reporte"] = "Impossible d'envoyer le signalement."
            },

            ["de"] = new Dictionary<string, string>
            {
                ["seleccionar_idioma"] = "Sprache auswählen",
                ["continuar"] = "WEITER",
                ["opciones"] = "Optionen",
                ["reproducir"] = "Abspielen",
                ["detener"] = "Stoppen",
                ["anterior"] = "Zurück",
                ["siguiente"] = "Weiter",
                ["lista"] = "Liste",
                ["tema"] = "Design:",
                ["oscuro"] = "Dunkel",
                ["claro"] = "Hell",
                ["idioma"] = "Sprache:",
                ["aplicar"] = "ANWENDEN",
                ["cargando_catalogo"] = "Katalog wird geladen...",
                ["descargando_catalogo"] = "Katalog wird heruntergeladen...",
                ["catalogo_america"] = "Amerika",
                ["radios"] = "Sender",
                ["sin_radio"] = "Kein Sender",
                ["error_catalogo"] = "Der Katalog konnte nicht geladen werden.",
                ["sin_catalogo_local"] =
                "Keine Verbindung zum JALNERO-Server und keine lokale Katalogkopie vorhanden.",
                ["reproduciendo"] = "Wiedergabe läuft",
                ["reproduccion_detendida"] = "Wiedergabe gestoppt",
                ["nombre"] = "NAME",
                ["genero"] = "GENRE",
                ["pais"] = "LAND",
                ["favorito"] = "FAVORIT",
                ["reportar"] = "MELDEN",
                ["ayuda_favorito"] = "Zu Favoriten hinzufügen oder entfernen",
                ["ayuda_reportar"] = "Nicht funktionierenden Sender melden",
                ["sin_id"] = "Dieser Sender hat keine JALNERO-ID.",
                ["confirmar_reporte"] = "Möchten Sie diesen nicht funktionierenden Sender melden?",
                ["titulo_reporte"] = "Sender melden",
                ["reporte_enviado"] = "Meldung erfolgreich gesendet.",
                ["reporte_rechazado"] = "Der Server hat die Meldung abgelehnt.",
                ["error_reporte"] = "Die Meldung konnte nicht gesendet werden."
            },

            ["tr"] = new Dictionary<string, string>
            {
                ["seleccionar_idioma"] = "Dil seç",
                ["continuar"] = "DEVAM ET",
                ["opciones"] = "Seçenekler",
                ["reproducir"] = "Oynat",
                ["detener"] = "Durdur",
                ["anterior"] = "Önceki",
                ["siguiente"] = "Sonraki",
                ["lista"] = "Liste",
                ["tema"] = "Tema:",
                ["oscuro"] = "Koyu",
                ["claro"] = "Açık",
                ["idioma"] = "Dil:",
                ["aplicar"] = "UYGULA",
                ["cargando_catalogo"] = "Katalog yükleniyor...",
                ["descargando_catalogo"] = "Katalog indiriliyor...",
                ["catalogo_america"] = "Amerika",
                ["radios"] = "radyo",
                ["sin_radio"] = "Radyo yok",
                ["error_catalogo"] = "Katalog yüklenemedi.",
                ["sin_catalogo_local"] =
                "JALNERO sunucusuna bağlanılamadı ve yerel katalog kopyası yok.",
                ["reproduciendo"] = "Çalıyor",
                ["reproduccion_detendida"] = "Oynatma durduruldu",
                ["nombre"] = "AD",
                ["genero"] = "TÜR",
                ["pais"] = "ÜLKE",
                ["favorito"] = "FAVORİ",
                ["reportar"] = "BİLDİR",
                ["ayuda_favorito"] = "Favorilere ekle veya çıkar",
                ["ayuda_reportar"] = "Çalışmayan radyoyu bildir",
                ["sin_id"] = "Bu radyonun JALNERO ID'si yok.",
                ["confirmar_reporte"] = "Bu radyonun çalışmadığını bildirmek istiyor musunuz?",
                ["titulo_reporte"] = "Radyo bildirimi",
                ["reporte_enviado"] = "Bildirim başarıyla gönderildi.",
                ["reporte_rechazado"] = "Sunucu bildirimi reddetti.",
                ["error_reporte"] = "Bildirim gönderilemedi."
            }
        };

        /// <summary>
        /// Receives whatever code was read from config.json, which may be missing or arbitrary
        /// text. Bad input never throws; it silently selects Spanish, so a typo in the settings
        /// file shows Spanish rather than an error.
        /// </summary>
        public static void CambiarIdioma(string idioma)
        {
            // Example: "fr" is stored as is, while "", null, "  ", "FR" and "it" all become "es".
            // The whitespace test comes first so that a null code never reaches ContainsKey, which
            // throws ArgumentNullException on a null key.
            IdiomaActual =
            !string.IsNullOrWhiteSpace(idioma) &&
            _textos.ContainsKey(idioma)
            ? idioma
            : "es";
        }

        /// <summary>
        /// Resolves a text key for display. Every path returns a non-null string, so callers can
        /// assign the result straight to a control's Text without checking it.
        /// </summary>
        public static string Texto(string clave)
        {
            // Null, empty or whitespace keys return an empty string before any lookup. This also
            // keeps null away from TryGetValue, which throws on a null key.
            if (string.IsNullOrWhiteSpace(clave))
            {
                return "";
            }

            // First step is the current language. Because of how IdiomaActual is set, the outer
            // lookup always succeeds, so in practice this misses only when the key is absent from
            // that language's table. Example: with IdiomaActual "de", "aplicar" returns
            // "ANWENDEN".
            if (_textos.TryGetValue(
            IdiomaActual,
            out var textosIdioma) &&
            textosIdioma.TryGetValue(
            clave,
            out var texto))
            {
                return texto;
            }

            // Second step is Spanish, which covers keys present in the Spanish table but absent
            // from the current one. When IdiomaActual is "es" it repeats the first lookup and
            // finds nothing new.
            if (_textos["es"].TryGetValue(
            clave,
            out var textoEspanol))
            {
                return textoEspanol;
            }

            // Last step returns the key itself, so an unknown key such as "guardar" shows on
            // screen as literal text instead of throwing. That makes a missing entry visible in
            // the interface rather than crashing the caller.
            return clave;
        }
    }
}
