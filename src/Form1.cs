/*
 * Runs a borderless, single-row internet radio player window that plays through LibVLCSharp. The
 * constructor builds and restyles the controls, reads Data\config.json, applies the saved language
 * and theme, and creates the VLC player; the catalog is not loaded until the window is first
 * shown. Loading reads a manifest.json and the .dat files it lists into the shared _catalogo. The
 * play, previous/next, list window and background refresh code all reach that catalog through
 * _indiceRadioActual. A FrmRadios list window stays docked under the player and reports the chosen
 * station back through RadioSeleccionada.
 */
using System.Globalization;
using System.Text.Json;
using System.Text;
using LibVLCSharp.Shared;
using MeldaRen.Data;

namespace MeldaRen
{
    public partial class Form1 : Form
    {
        /// <summary>
        /// Created in the constructor after the UI is set up; the null-forgiving uses elsewhere
        /// rely on the constructor having finished.
        /// </summary>
        private LibVLC? _libVLC;
        private MediaPlayer? _mediaPlayer;
        /// <summary>
        /// Holds the current stream's Media so ReproducirRadioDelCatalogo can dispose it before
        /// building the next one.
        /// </summary>
        private Media? _media;
        /// <summary>
        /// The same instance is passed to FrmRadios, and its Radios list is cleared and refilled in
        /// place on each reload, so the reference itself never changes.
        /// </summary>
        private CatalogoRadio _catalogo = new CatalogoRadio();
        private readonly ActualizadorCatalogo _actualizador = new ActualizadorCatalogo(new CatalogoRemoto());
        /// <summary>
        /// Passed to the updater on both the first-run and the background refresh paths.
        /// </summary>
        private static readonly string[] ContinentesUsados = { "america", "europa", "asia", "africa", "oceania", "desconocido" };
        /// <summary>
        /// Index into _catalogo.Radios; previous/next keep it within 0..Count-1, and a reload
        /// resets it to 0 unless the current station's Id is found again.
        /// </summary>
        private int _indiceRadioActual = 0;
        private Configuracion _configuracion = new Configuracion();
        /// <summary>
        /// Null until the list is first opened, and set back to null when that window closes, so
        /// the next open builds a fresh one.
        /// </summary>
        private FrmRadios? _ventanaRadios;
        private Label? _titulo;
        private Button? _btnCerrar;
        private ToolTip? _ayuda;

        /// <summary>
        /// The order matters: ConfigurarInterfaz must run before ConfigurarTooltips so the close
        /// button exists and gets its tooltip, and CargarConfiguracion must run before the language
        /// and theme calls that read _configuracion.
        /// </summary>
        public Form1()
        {
            InitializeComponent();
            LocationChanged += Form1_LocationChanged;
            ConfigurarInterfaz();
            CargarConfiguracion();
            IdiomaManager.CambiarIdioma(_configuracion.Idioma);
            ConfigurarTooltips();
            // Runs after ConfigurarInterfaz, so a light theme overrides the black colours that
            // method hard-codes.
            AplicarTema(_configuracion.Tema == "Oscuro");

            // LibVLCSharp needs Core.Initialize to load the native VLC libraries before any LibVLC
            // object is created.
            Core.Initialize();
            _libVLC = new LibVLC();
            _mediaPlayer = new MediaPlayer(_libVLC);

            // The catalog is loaded in the Shown handler, so the window is on screen showing a
            // loading message instead of blocking construction.
            Shown += Form1_Shown;
        }


        /// <summary>
        /// Called at startup and again after each language change; the ToolTip is created only
        /// once, and SetToolTip replaces each earlier text.
        /// </summary>
        private void ConfigurarTooltips()
        {
            _ayuda ??= new ToolTip
            {
                AutoPopDelay = 8000,
                InitialDelay = 500,
                ReshowDelay = 200,
                ShowAlways = true
            };

            // Each array holds seven entries in a fixed order (play, stop, previous, next, list,
            // options, close), which the indexed SetToolTip calls below depend on. Any unlisted
            // language code falls back to the Spanish set.
            string[] textos = IdiomaManager.IdiomaActual switch
            {
                "en" => new[] { "Play / Pause", "Stop", "Previous radio", "Next radio", "Show radio list", "Settings", "Close" },
                "pt" => new[] { "Reproduzir / Pausar", "Parar", "Rádio anterior", "Próxima rádio", "Mostrar lista de rádios", "Configurações", "Fechar" },
                "fr" => new[] { "Lire / Pause", "Arrêter", "Radio précédente", "Radio suivante", "Afficher la liste", "Paramètres", "Fermer" },
                "de" => new[] { "Wiedergabe / Pause", "Stopp", "Vorheriger Sender", "Nächster Sender", "Senderliste anzeigen", "Einstellungen", "Schließen" },
                "it" => new[] { "Riproduci / Pausa", "Ferma", "Radio precedente", "Radio successiva", "Mostra elenco", "Impostazioni", "Chiudi" },
                "ru" => new[] { "Воспроизвести / Пауза", "Стоп", "Предыдущая радиостанция", "Следующая радиостанция", "Список радиостанций", "Настройки", "Закрыть" },
                "zh" => new[] { "播放 / 暂停", "停止", "上一电台", "下一电台", "电台列表", "设置", "关闭" },
                "ja" => new[] { "再生 / 一時停止", "停止", "前のラジオ", "次のラジオ", "ラジオ一覧", "設定", "閉じる" },
                "hi" => new[] { "चलाएँ / रोकें", "बंद करें", "पिछला रेडियो", "अगला रेडियो", "रेडियो सूची", "सेटिंग्स", "बंद करें" },
                "bn" => new[] { "চালান / বিরতি", "বন্ধ করুন", "আগের রেডিও", "পরের রেডিও", "রেডিও তালিকা", "সেটিংস", "বন্ধ করুন" },
                "tr" => new[] { "Oynat / Duraklat", "Durdur", "Önceki radyo", "Sonraki radyo", "Radyo listesi", "Ayarlar", "Kapat" },
                _ => new[] { "Reproducir / pausar", "Detener", "Radio anterior", "Radio siguiente", "Mostrar lista de radios", "Opciones", "Cerrar" }
            };
            _ayuda.SetToolTip(btnPlay, textos[0]);
            _ayuda.SetToolTip(btnStop, textos[1]);
            _ayuda.SetToolTip(btnAnterior, textos[2]);
            _ayuda.SetToolTip(btnSiguiente, textos[3]);
            _ayuda.SetToolTip(btnLista, textos[4]);
            _ayuda.SetToolTip(btnOpciones, textos[5]);
            // Guarded because this method only reaches _btnCerrar if ConfigurarInterfaz has
            // already created it.
            if (_btnCerrar != null)
                _ayuda.SetToolTip(_btnCerrar, textos[6]);
        }

        /// <summary>
        /// Unsubscribing first makes this run only once. Because the method is async void, every
        /// failure has to be caught inside it, which the outer try does.
        /// </summary>
        private async void Form1_Shown(object? sender, EventArgs e)
        {
            Shown -= Form1_Shown;
            bool catalogoLocalCargado = false;

            try
            {
                // Only play, list, previous and next are locked while loading; stop, volume,
                // options and close stay usable.
                CambiarEstadoControles(false);
                lblRadioActual.Text = IdiomaManager.Texto("cargando_catalogo");

                catalogoLocalCargado = await IntentarCargarCatalogoLocalAsync();

                // Only when no usable local catalog exists does startup wait for the updater and
                // then read the local files again. For example, a fresh install with no
                // Data\manifest.json takes this path, while an existing install skips it and
                // refreshes afterwards.
                if (!catalogoLocalCargado)
                {
                    lblRadioActual.Text = IdiomaManager.Texto("descargando_catalogo");

                    InformeActualizacion informeCatalogo = await _actualizador.ActualizarAsync(ContinentesUsados);

                    try
                    {
                        await CargarCatalogoAmericaAsync();
                    }
                    catch (Exception exCatalogo)
                    {
                        // When the updater reports no connection, the user sees the "no local
                        // catalog" text instead of the raw load error.
                        throw new Exception(
                            informeCatalogo.SinConexion
                                ? IdiomaManager.Texto("sin_catalogo_local")
                                : exCatalogo.Message);
                    }
                }

                _indiceRadioActual = 0;
                lblRadioActual.Text = "Catálogo global - " + _catalogo.Radios.Count + " " + IdiomaManager.Texto("radios");
            }
            catch (Exception ex)
            {
                lblRadioActual.Text = IdiomaManager.Texto("sin_radio");
                MessageBox.Show(
                    IdiomaManager.Texto("error_catalogo") + "\n\n" + ex.Message,
                    "JALNERO Radio Player",
                    MessageBoxButtons.OK,
                    MessageBoxIcon.Error);
            }
            finally
            {
                // Runs on both success and failure, so the controls are never left disabled.
                CambiarEstadoControles(true);
            }

            // Only the path that started from local files refreshes here, because the other path
            // has already run the updater before loading.
            if (catalogoLocalCargado)
            {
                await ActualizarCatalogoEnSegundoPlanoAsync();
            }
        }

        /// <summary>
        /// A single switch for the controls that read the catalog, used to lock them during the
        /// initial load.
        /// </summary>
        private void CambiarEstadoControles(bool habilitado)
        {
            btnPlay.Enabled = habilitado;
            btnLista.Enabled = habilitado;
            btnAnterior.Enabled = habilitado;
            btnSiguiente.Enabled = habilitado;
        }

        /// <summary>
        /// Turns any load failure into false, so the caller can treat a missing or broken local
        /// catalog as a cue to download instead of an error.
        /// </summary>
        private async Task<bool> IntentarCargarCatalogoLocalAsync()
        {
            try
            {
                await CargarCatalogoAmericaAsync();
                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Every error is swallowed, because a catalog is already loaded and playable.
        /// CargarCatalogoAmericaAsync replaces the list only after a successful read, so a failed
        /// refresh leaves the old catalog in place.
        /// </summary>
        private async Task ActualizarCatalogoEnSegundoPlanoAsync()
        {
            try
            {
                var informeActualizacion = await _actualizador.ActualizarAsync(ContinentesUsados);

                // Skips the reload when the updater changed nothing, or when the form was closed
                // during the await.
                if (IsDisposed || informeActualizacion.Actualizados.Count == 0)
                    return;

                // Saves the current station's Id before the list is replaced, so the position can
                // be found again by identity and not by index.
                string idActual = _indiceRadioActual >= 0 && _indiceRadioActual < _catalogo.Radios.Count
                    ? _catalogo.Radios[_indiceRadioActual].Id
                    : "";
                await CargarCatalogoAmericaAsync();
                // Example: the current index is 5 with Id "abc", and after the reload "abc" sits
                // at index 12, so the index becomes 12. If "abc" is gone, or nothing was selected,
                // the index falls back to 0.
                int indiceConservado = string.IsNullOrEmpty(idActual)
                    ? -1
                    : _catalogo.Radios.FindIndex(r => r.Id == idActual);
                _indiceRadioActual = indiceConservado >= 0 ? indiceConservado : 0;

                // Closing the list window makes its FormClosed handler drop the reference, so the
                // next click on the list button builds a new window over the reloaded catalog.
                if (_ventanaRadios != null && !_ventanaRadios.IsDisposed)
                    _ventanaRadios.Close();

                // When a station is playing, its name stays on the label instead of being replaced
                // by the catalog count.
                if (!_mediaPlayer!.IsPlaying)
                    lblRadioActual.Text = "Catálogo global - " + _catalogo.Radios.Count + " " + IdiomaManager.Texto("radios");
            }
            catch
            {
                // La aplicación ya está usable con el catálogo local cargado.
            }
        }

        /// <summary>
        /// Builds the localized text for the local-load errors, with Spanish as the default for any
        /// unlisted language. An unknown key is returned unchanged as its own message.
        /// </summary>
        private static string TextoErrorLocal(string clave)
        {
            string idioma = IdiomaManager.IdiomaActual;

            return clave switch
            {
                "manifest_no_encontrado" => idioma switch
                {
                    "en" => "manifest.json was not found in Data or Data\\catalogo_publico.",
                    "pt" => "Não foi encontrado manifest.json em Data nem em Data\\catalogo_publico.",
                    "fr" => "manifest.json est introuvable dans Data ou Data\\catalogo_publico.",
                    "de" => "manifest.json wurde weder in Data noch in Data\\catalogo_publico gefunden.",
                    "ru" => "Файл manifest.json не найден в Data или Data\\catalogo_publico.",
                    "zh" => "在 Data 或 Data\\catalogo_publico 中找不到 manifest.json。",
                    "ja" => "Data または Data\\catalogo_publico に manifest.json が見つかりません。",
                    "hi" => "Data या Data\\catalogo_publico में manifest.json नहीं मिला।",
                    "bn" => "Data বা Data\\catalogo_publico-তে manifest.json পাওয়া যায়নি।",
                    "tr" => "Data veya Data\\catalogo_publico içinde manifest.json bulunamadı。",
                    _ => "No se encontró manifest.json en Data ni en Data\\catalogo_publico."
                },

                "manifest_sin_archivos" => idioma switch
                {
                    "en" => "The manifest contains no catalog files.",
                    "pt" => "O manifest não contém arquivos de catálogo.",
                    "fr" => "Le manifest ne contient aucun fichier de catalogue.",
                    "de" => "Das Manifest enthält keine Katalogdateien.",
                    "ru" => "Манифест не содержит файлов каталога.",
                    "zh" => "清单中没有目录文件。",
                    "ja" => "マニフェストにカタログファイルがありません。",
                    "hi" => "मैनिफ़ेस्ट में कैटलॉग फ़ाइलें नहीं हैं।",
                    "bn" => "ম্যানিফেস্টে কোনো ক্যাটালগ ফাইল নেই।",
                    "tr" => "Manifest dosyasında katalog dosyası yok.",
                    _ => "El manifest no contiene archivos de catálogo."
                },

                "manifest_sin_america" => idioma switch
                {
                    "en" => "The manifest contains no catalog for America.",
                    "pt" => "O manifest não contém um catálogo para a América.",
                    "fr" => "Le manifest ne contient aucun catalogue pour l’Amérique.",
                    "de" => "Das Manifest enthält keinen Katalog für Amerika.",
                    "ru" => "В манифесте нет каталога для Америки.",
                    "zh" => "清单中没有美洲目录。",
                    "ja" => "マニフェストにアメリカ大陸のカタログがありません。",
                    "hi" => "मैनिफ़ेस्ट में अमेरिका का कैटलॉग नहीं है।",
                    "bn" => "ম্যানিফেস্টে আমেরিকার ক্যাটালগ নেই।",
                    "tr" => "Manifest dosyasında Amerika kataloğu yok.",
                    _ => "El manifest no contiene un catálogo para América."
                },

                "dat_no_encontrado" => idioma switch
                {
                    "en" => "America's .dat file was not found.",
                    "pt" => "O arquivo .dat da América não foi encontrado.",
                    "fr" => "Le fichier .dat de l’Amérique est introuvable.",
                    "de" => "Die .dat-Datei für Amerika wurde nicht gefunden.",
                    "ru" => "Файл .dat для Америки не найден.",
                    "zh" => "未找到美洲的 .dat 文件。",
                    "ja" => "アメリカ大陸の .dat ファイルが見つかりません。",
                    "hi" => "अमेरिका की .dat फ़ाइल नहीं मिली।",
                    "bn" => "আমেরিকার .dat ফাইল পাওয়া যায়নি।",
                    "tr" => "Amerika'nın .dat dosyası bulunamadı.",
                    _ => "No se encontró el archivo .dat de América."
                },

                "catalogo_vacio" => idioma switch
                {
                    "en" => "The America catalog is empty.",
                    "pt" => "O catálogo da América está vazio.",
                    "fr" => "Le catalogue de l’Amérique est vide.",
                    "de" => "Der Amerika-Katalog ist leer.",
                    "ru" => "Каталог Америки пуст.",
                    "zh" => "美洲目录为空。",
                    "ja" => "アメリカ大陸のカタログは空です。",
                    "hi" => "अमेरिका का कैटलॉग खाली है।",
                    "bn" => "আমেরিকার ক্যাটালগ খালি।",
                    "tr" => "Amerika kataloğu boş.",
                    _ => "El catálogo de América está vacío."
                },

                _ => clave
            };
        }
        /// <summary>
        /// Despite its name, this loads every file the manifest lists, not only one continent. Each
        /// file that is missing, badly named or unreadable adds a line to errores, and the load
        /// goes on with the rest. It throws only when the manifest is missing or empty, or when no
        /// radio at all was read.
        /// </summary>
        private async Task CargarCatalogoAmericaAsync()
        {
            var remoto = new CatalogoRemoto();

            string carpetaData = Path.Combine(AppContext.BaseDirectory, "Data");
            string rutaManifest = Path.Combine(carpetaData, "manifest.json");

            // Data\manifest.json is preferred. The catalogo_publico subfolder is only a fallback.
            if (!File.Exists(rutaManifest))
            {
                // Second and last location tried; if neither exists, the next check throws.
                rutaManifest = Path.Combine(carpetaData, "catalogo_publico", "manifest.json");
            }

            if (!File.Exists(rutaManifest))
            {
                throw new FileNotFoundException(TextoErrorLocal("manifest_no_encontrado"));
            }

            var manifest = await remoto.CargarManifestAsync(rutaManifest);

            // Guards both a JSON manifest with no file list (null) and one with an empty list.
            if (manifest.Archivos == null || manifest.Archivos.Count == 0)
            {
                throw new Exception(TextoErrorLocal("manifest_sin_archivos"));
            }

            // Catalogue files are resolved relative to whichever manifest was found, which may be
            // Data or Data\catalogo_publico.
            string carpetaManifest = Path.GetDirectoryName(rutaManifest) ?? carpetaData;

            // Results go into a temporary list and reach _catalogo only at the end, so a failed
            // load never leaves the shared catalog half-filled.
            var radiosCargadas = new List<Radio>();
            var errores = new List<string>();
            // Ids are compared ignoring case, so "ABC" in a later file counts as a duplicate of
            // "abc" in an earlier one.
            var idsCargados = new HashSet<string>(StringComparer.OrdinalIgnoreCase);

            foreach (var archivo in manifest.Archivos)
            {
                string nombreArchivo = archivo.Archivo ?? "";

                // This rejects any name that carries a directory part, so an entry like
                // "..\x.dat" or "sub\x.dat" cannot make Path.Combine read outside the manifest's
                // folder.
                if (string.IsNullOrWhiteSpace(nombreArchivo) ||
                    nombreArchivo != Path.GetFileName(nombreArchivo))
                {
                    // A null continent is reported as "Sin catalogar", so every error line still
                    // names its source.
                    errores.Add((archivo.Continente ?? "Sin catalogar") + ": nombre de archivo inválido.");
                    continue;
                }

                string rutaCatalogo = Path.Combine(carpetaManifest, nombreArchivo);

                if (!File.Exists(rutaCatalogo))
                {
                    errores.Add((archivo.Continente ?? "Sin catalogar") + ": falta " + nombreArchivo);
                    continue;
                }

                try
                {
                    // A failure in one file is caught below and recorded, so the other files are
                    // still read.
                    var radios = await remoto.CargarCatalogoDatAsync(rutaCatalogo);

                    foreach (var radio in radios)
                    {
                        if (radio == null)
                            continue;

                        string idRadio = radio.Id ?? "";

                        // A blank Id is always kept, since there is nothing to compare. A
                        // non-blank Id is kept only the first time HashSet.Add sees it: with "a1"
                        // in both the first and second file, only the first file's radio is
                        // loaded.
                        if (string.IsNullOrWhiteSpace(idRadio) || idsCargados.Add(idRadio))
                        {
                            radiosCargadas.Add(radio);
                        }
                    }
                }
                catch (Exception ex)
                {
                    errores.Add((archivo.Continente ?? "Sin catalogar") + ": " + ex.Message);
                }
            }

            // With nothing loaded, every collected per-file reason goes into the exception
            // message, one per line, after the general text.
            if (radiosCargadas.Count == 0)
            {
                string detalle = errores.Count > 0
                    ? "\n\n" + string.Join("\n", errores)
                    : "";

                throw new Exception("No se pudo cargar ningún catálogo local." + detalle);
            }

            // Clears and refills the list in place, so FrmRadios and any other holder of _catalogo
            // see the new radios.
            _catalogo.Radios.Clear();
            _catalogo.Radios.AddRange(radiosCargadas);
        }

        private static string NormalizarTexto(string texto)
        {
            if (string.IsNullOrWhiteSpace(texto))
                return "";

            string descompuesto = texto.Normalize(NormalizationForm.FormD);
            var resultado = new StringBuilder();

            foreach (char letra in descompuesto)
            {
                UnicodeCategory categoria = CharUnicodeInfo.GetUnicodeCategory(letra);

                if (categoria != UnicodeCategory.NonSpacingMark)
                {
                    resultado.Append(letra);
                }
            }

            return resultado.ToString().Normalize(NormalizationForm.FormC).Trim().ToLowerInvariant();
        }

        /// <summary>
        /// A missing file keeps the defaults created with the field. A file that cannot be read or
        /// parsed, or that holds the JSON literal null, also ends in a fresh default Configuracion.
        /// </summary>
        private void CargarConfiguracion()
        {
            string carpetaData = Path.Combine(AppContext.BaseDirectory, "Data");
            string rutaConfig = Path.Combine(carpetaData, "config.json");

            if (!File.Exists(rutaConfig))
            {
                return;
            }

            try
            {
                string json = File.ReadAllText(rutaConfig);
                _configuracion = JsonSerializer.Deserialize<Configuracion>(json) ?? new Configuracion();
            }
            catch
            {
                _configuracion = new Configuracion();
            }
        }
        /// <summary>
        /// Replaces the designer's bordered layout with a borderless window: a title row on top, a
        /// red separator, and the controls moved down to a second row. The rounded Region is
        /// computed from the size at this moment, so later size changes will not reshape it.
        /// </summary>
        private void ConfigurarInterfaz()
        {
            BackColor = Color.Black;
            ForeColor = Color.White;

            Button[] botones = new Button[]
            {
                btnPlay,
                btnStop,
                btnAnterior,
                btnSiguiente,
                btnLista,
                btnOpciones,

            };

            foreach (Button btn in botones)
            {
                btn.FlatStyle = FlatStyle.Flat;
                btn.FlatAppearance.BorderSize = 0;
                btn.BackColor = Color.Black;
                btn.ForeColor = Color.White;
                btn.UseVisualStyleBackColor = false;
            }

            // The options button gets its Click handler here, since the designer does not wire
            // one.
            btnOpciones.Click += btnOpciones_Click;

            var linea = new Panel();
            linea.Height = 1;
            // Leaves an 8-pixel margin on each side of the separator, which sits just under the
            // title row.
            linea.Width = ClientSize.Width - 16;
            linea.Left = 8;
            linea.Top = 27;
            linea.BackColor = Color.Red;
            Controls.Add(linea);
            linea.BringToFront();

            lblRadioActual.BackColor = Color.Black;
            lblRadioActual.ForeColor = Color.White;

            _btnCerrar = new Button();
            _btnCerrar.Text = "×";
            _btnCerrar.ForeColor = Color.White;
            _btnCerrar.BackColor = Color.Transparent;
            _btnCerrar.FlatStyle = FlatStyle.Flat;
            _btnCerrar.FlatAppearance.BorderSize = 0;
            _btnCerrar.UseVisualStyleBackColor = false;
            _btnCerrar.Size = new Size(30, 25);
            // Placed 35 pixels from the right edge, so the 30-pixel-wide button leaves a 5-pixel
            // gap.
            _btnCerrar.Location = new Point(ClientSize.Width - 35, 2);
            _btnCerrar.Font = new Font("Segoe UI", 12F, FontStyle.Regular);

            // With the system border removed, this button and Alt+F4 are the only visible ways to
            // close the window.
            _btnCerrar.Click += (sender, e) => Close();

            Controls.Add(_btnCerrar);
            _btnCerrar.BringToFront();

            trkVolumen.BackColor = Color.Black;

            // Removing the border also removes the native caption bar; WndProc restores dragging
            // in its place.
            FormBorderStyle = FormBorderStyle.None;

            _titulo = new Label();
            _titulo.Text = "JALNERO Radio Player";
            _titulo.ForeColor = Color.White;
            _titulo.BackColor = Color.Transparent;
            _titulo.Font = new Font("Segoe UI", 9F, FontStyle.Bold);
            _titulo.Location = new Point(10, 4);
            _titulo.AutoSize = true;

            Controls.Add(_titulo);
            _titulo.BringToFront();

            // Moves every designer control to y=30, below the title at y=4 and the separator at
            // y=27.
            btnPlay.Top = 30;
            btnStop.Top = 30;
            btnAnterior.Top = 30;
            btnSiguiente.Top = 30;
            lblRadioActual.Top = 30;
            btnLista.Top = 30;
            trkVolumen.Top = 30;
            btnOpciones.Top = 30;

            // The designer's 26-pixel row plus 44 more to fit the title row and the taller second
            // row.
            Height = 26 + 44;

            using (System.Drawing.Drawing2D.GraphicsPath path = new())
            {
                // A diameter of 16 gives each corner a radius of 8. The four arcs go clockwise
                // from the top-left, each sweeping 90 degrees.
                int diametro = 16;

                path.AddArc(0, 0, diametro, diametro, 180, 90);
                path.AddArc(Width - diametro, 0, diametro, diametro, 270, 90);
                path.AddArc(Width - diametro, Height - diametro, diametro, diametro, 0, 90);
                path.AddArc(0, Height - diametro, diametro, diametro, 90, 90);

                path.CloseFigure();
                Region = new Region(path);
            }
        }
        /// <summary>
        /// The modal dialog raises its events while it is open, so the handlers take effect at
        /// once. Disposing it at the end of the using block also drops those subscriptions.
        /// </summary>
        private void btnOpciones_Click(object? sender, EventArgs e)
        {
            using (var frm = new FrmOpciones())
            {
                frm.TemaCambiado += AplicarTema;
                // A language change has to refresh this window's tooltips and any open list
                // window, because both keep the texts they were given.
                frm.IdiomaCambiado += idioma =>
                {
                    IdiomaManager.CambiarIdioma(idioma);
                    ConfigurarTooltips();

                    if (_ventanaRadios != null && !_ventanaRadios.IsDisposed)
                        _ventanaRadios.ActualizarIdioma();
                };
                frm.ShowDialog(this);
            }
        }
        /// <summary>
        /// Sets only colours; the volume bar gets just a background, since it has no text.
        /// </summary>
        private void AplicarTema(bool temaOscuro)
        {
            Color fondo = temaOscuro ? Color.Black : Color.White;
            Color texto = temaOscuro ? Color.White : Color.Black;

            // Ventana
            BackColor = fondo;
            ForeColor = texto;

            // Controles del reproductor: mismo fondo que la ventana
            // y color de letra opuesto para buen contraste.
            Control[] controles =
            {
                btnPlay,
                btnStop,
                btnAnterior,
                btnSiguiente,
                btnLista,
                btnOpciones
            };

            foreach (Control c in controles)
            {
                c.BackColor = fondo;
                c.ForeColor = texto;
            }

            lblRadioActual.BackColor = fondo;
            lblRadioActual.ForeColor = texto;

            trkVolumen.BackColor = fondo;

            if (_titulo != null)
                _titulo.ForeColor = texto;

            if (_btnCerrar != null)
                _btnCerrar.ForeColor = texto;
        }

        /// <summary>
        /// IsPlaying is false after Pause, so the next click does not resume but rebuilds the Media
        /// for the current station through ReproducirRadioDelCatalogo.
        /// </summary>
        private void btnPlay_Click(object? sender, EventArgs e)
        {
            if (_mediaPlayer!.IsPlaying)
            {
                _mediaPlayer!.Pause();
                btnPlay.Text = "▶";
                return;
            }

            ReproducirRadioDelCatalogo();
        }

        /// <summary>
        /// Shared by play, next, previous and list selection; each of them sets _indiceRadioActual
        /// first, and this method plays whatever station that index points to.
        /// </summary>
        private void ReproducirRadioDelCatalogo()
        {
            // With an empty catalog nothing happens, and the labels and button stay as they were.
            if (_catalogo.Radios.Count == 0)
            {
                return;
            }

            Radio radio = _catalogo.Radios[_indiceRadioActual];

            // Frees the previous stream's Media before replacing the reference; on the first call
            // _media is null and nothing is freed.
            _media?.Dispose();
            // FromType.FromLocation treats the radio's Url as a location for VLC to open, not as a
            // local file path.
            _media = new Media(_libVLC!, radio.Url, FromType.FromLocation);
            _mediaPlayer!.Play(_media);

            lblRadioActual.Text = radio.Nombre;
            btnPlay.Text = "Ⅱ";
        }

        private void btnStop_Click(object? sender, EventArgs e)
        {
            _mediaPlayer!.Stop();
            lblRadioActual.Text = IdiomaManager.Texto("sin_radio");
            btnPlay.Text = "▶";
        }

        /// <summary>
        /// The track bar runs from 0 to 100, and the value is passed straight to the VLC volume
        /// percentage.
        /// </summary>
        private void trkVolumen_Scroll(object? sender, EventArgs e)
        {
            _mediaPlayer!.Volume = trkVolumen.Value;
        }

        /// <summary>
        /// No wrap-around: at the last station the click does nothing, and likewise at index 0 for
        /// the previous button.
        /// </summary>
        private void btnSiguiente_Click(object? sender, EventArgs e)
        {
            if (_indiceRadioActual < _catalogo.Radios.Count - 1)
            {
                _indiceRadioActual++;
                ReproducirRadioDelCatalogo();
            }
        }

        private void btnAnterior_Click(object? sender, EventArgs e)
        {
            if (_indiceRadioActual > 0)
            {
                _indiceRadioActual--;
                ReproducirRadioDelCatalogo();
            }
        }

        /// <summary>
        /// Toggles the list window: a visible list is only hidden, so it keeps its state and is
        /// shown again by the next click.
        /// </summary>
        private void btnLista_Click(object? sender, EventArgs e)
        {
            if (_ventanaRadios != null &&
                !_ventanaRadios.IsDisposed &&
                _ventanaRadios.Visible)
            {
                _ventanaRadios.Hide();
                btnLista.Text = "☷ Radios";
                return;
            }

            if (_ventanaRadios == null || _ventanaRadios.IsDisposed)
            {
                // Built once and reused until it is closed; FormClosed clears the field so a later
                // click builds a new one.
                _ventanaRadios = new FrmRadios(_catalogo);

                // Owning it keeps the list above the player and minimizes or closes it together
                // with the player.
                _ventanaRadios.Owner = this;
                _ventanaRadios.FormClosed += VentanaRadios_FormClosed;

                _ventanaRadios.StartPosition = FormStartPosition.Manual;
                // Docks the list directly under the player, at the same left edge and width.
                _ventanaRadios.Location = new Point(Left, Bottom);
                _ventanaRadios.Width = Width;

                _ventanaRadios.RadioSeleccionada += RadioSeleccionada;
            }

            _ventanaRadios.Show();
            // A hidden list is not moved while the player is dragged, so it is re-docked here as
            // soon as it is shown.
            MoverListaConReproductor();
            _ventanaRadios.BringToFront();
            btnLista.Text = "☷ Radios";
        }

        /// <summary>
        /// Dropping the reference is what makes btnLista_Click and MoverListaConReproductor treat
        /// the list as absent.
        /// </summary>
        private void VentanaRadios_FormClosed(object? sender, FormClosedEventArgs e)
        {
            _ventanaRadios = null;
            btnLista.Text = "☷ Radios";
        }
        /// <summary>
        /// Looks up the chosen radio's position in the shared list so previous/next carry on from
        /// it, then plays it.
        /// </summary>
        private void RadioSeleccionada(Radio radio)
        {
            int indice = _catalogo.Radios.IndexOf(radio);
            _indiceRadioActual = indice;
            ReproducirRadioDelCatalogo();
        }
        /// <summary>
        /// Keeps an open list attached under the player while it is dragged.
        /// </summary>
        private void Form1_LocationChanged(object? sender, EventArgs e)
        {
            MoverListaConReproductor();
        }

        /// <summary>
        /// A hidden list is not moved; btnLista_Click repositions it when it is shown again.
        /// </summary>
        private void MoverListaConReproductor()
        {
            if (_ventanaRadios == null ||
                _ventanaRadios.IsDisposed ||
                !_ventanaRadios.Visible)
            {
                return;
            }

            // Width is copied as well, so the list always matches the player's width.
            _ventanaRadios.Location = new Point(Left, Bottom);
            _ventanaRadios.Width = Width;
        }
        protected override void WndProc(ref Message m)
        {
            // WM_NCHITTEST: permite arrastrar la ventana desde cualquier punto
            // del área cliente.
            if (m.Msg == 0x84)
            {
                // Default processing runs first so the system's own hit-test result is known
                // before it is changed; only hits in the client area are altered, so other results
                // keep their meaning.
                base.WndProc(ref m);
                if ((int)m.Result == 1) // HTCLIENT → hacerlo HTCAPTION
                {
                    m.Result = (IntPtr)2; // HTCAPTION: activa el arrastre de ventana nativo
                }
                return;
            }

            base.WndProc(ref m);
        }
    }
}
