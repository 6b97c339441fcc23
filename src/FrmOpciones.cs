/*
 * Builds and runs an options dialog with three tabs: downloading per-continent radio catalogs,
 * choosing theme and language plus checking for a newer release, and an about page. The
 * constructor loads and normalizes the saved settings from a JSON file under the executable's
 * folder. It then builds every control in code, paints them with the theme colors and sets their
 * texts for the chosen language. Applying writes theme and language back to that file before
 * raising change events for the owner. The catalog and update buttons run asynchronous work that
 * disables their buttons and reports the outcome in a status label.
 */
using System;
using System.Drawing;
using System.IO;
using System.Text.Json;
using System.Threading.Tasks;
using System.Windows.Forms;
using System.Diagnostics;
using System.Net.Http;
using System.Reflection;
using System.Collections.Generic;

namespace MeldaRen
{
    public class FrmOpciones : Form
    {
        /// <summary>
        /// Resolved against the application base directory rather than a user profile folder, so
        /// the settings travel with the program folder; the Data subfolder may not exist yet, which
        /// is why saving creates it first.
        /// </summary>
        private string RutaConfiguracion =>
            Path.Combine(AppContext.BaseDirectory, "Data", "config.json");

        private const string UrlVersion =
            "https://radio-updates.example/JALNERO/Player/version.json";

        /// <summary>
        /// Static so every instance of the dialog reuses one client; the 15 second timeout makes a
        /// stalled request fail with an exception that the update check's catch block turns into
        /// the failed message.
        /// </summary>
        private static readonly HttpClient ClienteHttp =
            new HttpClient
            {
                Timeout = TimeSpan.FromSeconds(15)
            };

        /// <summary>
        /// Created by InitializeComponent and released in Dispose; the controls built later are not
        /// added to it and are owned through the form's Controls collection instead.
        /// </summary>
        private System.ComponentModel.IContainer components;

        private ComboBox cmbTema;
        private ComboBox cmbIdioma;
        private Label lblTema;
        private Label lblIdioma;
        private Label lblAcerca;
        private Button btnAplicar;
        private Button btnCancelar;
        private Button btnBuscarActualizaciones;
        private Label lblEstadoActualizacion;
        private TabControl pestañas;
        private TabPage tabGeneral;
        private TabPage tabAcerca;
        private TabPage tabCatalogos;
        private CheckBox chkAmerica;
        private CheckBox chkEuropa;
        private CheckBox chkAsia;
        private CheckBox chkAfrica;
        private CheckBox chkOceania;
        private CheckBox chkDesconocido;
        private Button btnActualizarSeleccionados;
        private Button btnActualizarTodos;
        private Label lblEstadoCatalogos;

        /// <summary>
        /// Holds the settings as loaded and normalized at construction; after a successful Apply it
        /// is replaced with the saved values, and TraducirOpciones, TextoActualizacion and
        /// AplicarTemaVisual all read their language or theme from it.
        /// </summary>
        private Configuracion _configuracion = new Configuracion();

        /// <summary>
        /// Parallel to idiomas: the language combo shows idiomas[i] and Apply stores codigos[i], so
        /// both arrays must keep the same length and order; it is also the whitelist that
        /// CargarConfiguracion checks the saved code against.
        /// </summary>
        private readonly string[] codigos =
            new string[]
            {
                "es",
                "en",
                "zh",
                "hi",
                "bn",
                "pt",
                "ru",
                "ja",
                "fr",
                "de",
                "tr"
            };

        /// <summary>
        /// Display names shown in the language combo, each written in its own language so a user
        /// can find it whatever language is active.
        /// </summary>
        private readonly string[] idiomas =
            new string[]
            {
                "Español",
                "English",
                "中文",
                "हिन्दी",
                "বাংলা",
                "Português",
                "Русский",
                "日本語",
                "Français",
                "Deutsch",
                "Türkçe"
            };

        /// <summary>
        /// Raised by Apply only when the theme actually changed; the argument is true for dark and
        /// false for light.
        /// </summary>
        public event Action<bool> TemaCambiado;

        /// <summary>
        /// Raised by Apply only when the language changed, after IdiomaManager has already been
        /// switched, carrying the new code such as "en".
        /// </summary>
        public event Action<string> IdiomaCambiado;

        /// <summary>
        /// Order matters: settings are loaded and normalized first, the language is switched before
        /// the IdiomaManager.Texto lookups in ConstruirInterfaz, the controls must exist before
        /// AplicarTemaVisual walks them, and TraducirOpciones runs last so its texts overwrite any
        /// set during construction.
        /// </summary>
        public FrmOpciones()
        {
            // Sets a container and a default size and title that ConstruirInterfaz then overrides.
            InitializeComponent();
            CargarConfiguracion();
            // Receives the normalized code, so an unknown or missing saved language reaches
            // IdiomaManager as "es".
            IdiomaManager.CambiarIdioma(_configuracion.Idioma);
            ConstruirInterfaz();
            AplicarTemaVisual();
            TraducirOpciones();
        }

        /// <summary>
        /// Lays out the whole dialog in code with absolute positions; most captions are left empty
        /// here and filled in by TraducirOpciones, except the about text and the catalog tab's
        /// initial Spanish texts.
        /// </summary>
        private void ConstruirInterfaz()
        {
            Text = "JALNERO Radio Player";
            StartPosition = FormStartPosition.CenterParent;
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            ShowInTaskbar = false;
            ClientSize = new Size(460, 465);
            Font = new Font("Segoe UI", 10F);

            pestañas = new TabControl
            {
                Location = new Point(12, 12),
                Size = new Size(436, 375)
            };

            tabGeneral = new TabPage();
            tabAcerca = new TabPage();
            tabCatalogos = new TabPage();
            // The catalogs tab is added first, so it is the page shown when the dialog opens.
            pestañas.TabPages.Add(tabCatalogos);
            pestañas.TabPages.Add(tabGeneral);
            pestañas.TabPages.Add(tabAcerca);
            // Must run after tabCatalogos is created, because it adds its controls straight into
            // that page.
            ConstruirPestanaCatalogos();

            lblTema = new Label
            {
                AutoSize = true,
                Location = new Point(22, 28)
            };

            cmbTema = new ComboBox
            {
                DropDownStyle = ComboBoxStyle.DropDownList,
                Location = new Point(125, 23),
                Width = 245
            };
            // These two items are temporary: TraducirOpciones clears the list and refills it with
            // its own translations, keeping the same order where index 0 is dark and 1 is light.
            cmbTema.Items.AddRange(new object[]
            {
                IdiomaManager.Texto("oscuro"),
                IdiomaManager.Texto("claro")
            });

            // Any saved theme other than "Claro" selects the dark entry, matching the
            // normalization in CargarConfiguracion.
            cmbTema.SelectedIndex =
                _configuracion.Tema == "Claro" ? 1 : 0;

            lblIdioma = new Label
            {
                AutoSize = true,
                Location = new Point(22, 82)
            };

            cmbIdioma = new ComboBox
            {
                DropDownStyle = ComboBoxStyle.DropDownList,
                Location = new Point(125, 77),
                Width = 245
            };
            cmbIdioma.Items.AddRange(idiomas);

            // Maps the saved code to its row in the combo; for example "fr" is at index 8 in
            // codigos, so the ninth entry is selected, and a code not found gives -1, which falls
            // back to the first row.
            int indice =
                Array.IndexOf(codigos, _configuracion.Idioma);

            cmbIdioma.SelectedIndex =
                indice >= 0 ? indice : 0;

            btnBuscarActualizaciones = new Button
            {
                Location = new Point(22, 135),
                Size = new Size(205, 34),
                FlatStyle = FlatStyle.Flat
            };
            btnBuscarActualizaciones.Click += BtnBuscarActualizaciones_Click;

            lblEstadoActualizacion = new Label
            {
                AutoSize = false,
                Location = new Point(22, 174),
                Size = new Size(370, 38),
                TextAlign = ContentAlignment.MiddleLeft
            };

            tabGeneral.Controls.AddRange(new Control[]
            {
                lblTema,
                cmbTema,
                lblIdioma,
                cmbIdioma,
                btnBuscarActualizaciones,
                lblEstadoActualizacion
            });

            // ToString(3) keeps major.minor.build and drops the revision; the fixed fallback is
            // only used when the assembly reports no version.
            string version =
                Assembly.GetExecutingAssembly()
                    .GetName().Version?.ToString(3)
                    ?? "0.1.0";

            lblAcerca = new Label
            {
                AutoSize = false,
                Location = new Point(20, 20),
                Size = new Size(370, 125),
                Text =
                    "JALNERO Radio Player\n" +
                    "Versión: " + version + "\n" +
                    "Desarrollador: Martín Ejemplo\n" +
                    "Correo: martin@correo.example\n" +
                    "Sitio web: radio-updates.example\n" +
                    "Reproductor portátil de radios por Internet."
            };

            tabAcerca.Controls.Add(lblAcerca);

            btnAplicar = new Button
            {
                Location = new Point(225, 410),
                Size = new Size(105, 38),
                FlatStyle = FlatStyle.Flat
            };

            // Its DialogResult lets the form close as cancelled without a click handler, leaving
            // the settings file and the events untouched.
            btnCancelar = new Button
            {
                Location = new Point(340, 410),
                Size = new Size(105, 38),
                FlatStyle = FlatStyle.Flat,
                DialogResult = DialogResult.Cancel
            };

            // Only Apply has a handler; it sets DialogResult itself only after the save succeeds,
            // so a failed save keeps the dialog open.
            btnAplicar.Click += BtnAplicar_Click;

            Controls.Add(pestañas);
            Controls.Add(btnAplicar);
            Controls.Add(btnCancelar);

            // Enter triggers Apply and Escape triggers Cancel.
            AcceptButton = btnAplicar;
            CancelButton = btnCancelar;
        }

        private void ConstruirPestanaCatalogos()
        {
            // Given a Name because TraducirOpciones has no field for it and finds it again through
            // the page's Controls collection by that name.
            Label titulo = new Label
            {
                Name = "lblTituloCatalogos",
                AutoSize = true,
                Location = new Point(18, 15),
                Text = "Seleccioná los catálogos que querés actualizar:"
            };

            // Two columns at x 18 and 220, three rows 30 pixels apart; every box starts checked.
            chkAmerica = CrearCheck("América", "america", 18, 48);
            chkEuropa = CrearCheck("Europa", "europa", 18, 78);
            chkAsia = CrearCheck("Asia", "asia", 18, 108);
            chkAfrica = CrearCheck("África", "africa", 220, 48);
            chkOceania = CrearCheck("Oceanía", "oceania", 220, 78);
            chkDesconocido = CrearCheck("Sin Catalogar", "sin catalogar", 220, 108);

            btnActualizarSeleccionados = new Button
            {
                Location = new Point(18, 150),
                Size = new Size(190, 34),
                FlatStyle = FlatStyle.Flat,
                Text = "Actualizar seleccionados"
            };
            btnActualizarSeleccionados.Click += BtnActualizarSeleccionados_Click;

            btnActualizarTodos = new Button
            {
                Location = new Point(220, 150),
                Size = new Size(180, 34),
                FlatStyle = FlatStyle.Flat,
                Text = "Actualizar los seis"
            };
            btnActualizarTodos.Click += BtnActualizarTodos_Click;

            lblEstadoCatalogos = new Label
            {
                AutoSize = false,
                Location = new Point(18, 195),
                Size = new Size(390, 115),
                TextAlign = ContentAlignment.TopLeft,
                Text = "Los catálogos se guardan por separado."
            };

            tabCatalogos.Controls.AddRange(new Control[]
            {
                titulo,
                chkAmerica,
                chkEuropa,
                chkAsia,
                chkAfrica,
                chkOceania,
                chkDesconocido,
                btnActualizarSeleccionados,
                btnActualizarTodos,
                lblEstadoCatalogos
            });
        }

        /// <summary>
        /// Factory for the catalog check boxes; they start checked so that pressing "update
        /// selected" without changes updates all six.
        /// </summary>
        private static CheckBox CrearCheck(
            string texto,
            string nombre,
            int x,
            int y)
        {
            return new CheckBox
            {
                Text = texto,
                Name = nombre,
                AutoSize = true,
                Location = new Point(x, y),
                Checked = true
            };
        }

        /// <summary>
        /// Collects the continent keys of the checked boxes in a fixed order and hands them to
        /// ActualizarCatalogosAsync; async void is needed for an event handler, and that method
        /// catches its own exceptions.
        /// </summary>
        private async void BtnActualizarSeleccionados_Click(object sender, EventArgs e)
        {
            List<string> continentes = new List<string>();

            if (chkAmerica.Checked) continentes.Add("america");
            if (chkEuropa.Checked) continentes.Add("europa");
            if (chkAsia.Checked) continentes.Add("asia");
            if (chkAfrica.Checked) continentes.Add("africa");
            if (chkOceania.Checked) continentes.Add("oceania");
            // The unclassified box sends the key "desconocido", the same key used by the
            // update-all handler.
            if (chkDesconocido.Checked) continentes.Add("desconocido");

            // An empty selection is refused with a message and no request is made.
            if (continentes.Count == 0)
            {
                MessageBox.Show(
                    "Seleccioná al menos un catálogo.",
                    "JALNERO Radio Player",
                    MessageBoxButtons.OK,
                    MessageBoxIcon.Information);
                return;
            }

            await ActualizarCatalogosAsync(continentes);
        }

        /// <summary>
        /// Checks every box first so the check boxes match what is being updated, then passes all
        /// six keys directly instead of reading the boxes.
        /// </summary>
        private async void BtnActualizarTodos_Click(object sender, EventArgs e)
        {
            chkAmerica.Checked = true;
            chkEuropa.Checked = true;
            chkAsia.Checked = true;
            chkAfrica.Checked = true;
            chkOceania.Checked = true;
            chkDesconocido.Checked = true;

            await ActualizarCatalogosAsync(new[]
            {
                "america",
                "europa",
                "asia",
                "africa",
                "oceania",
                "desconocido"
            });
        }

        /// <summary>
        /// Both catalog buttons are disabled for the duration so a second click cannot start a
        /// parallel run; the finally block re-enables them whether the update succeeds or throws.
        /// </summary>
        private async Task ActualizarCatalogosAsync(IEnumerable<string> continentes)
        {
            btnActualizarSeleccionados.Enabled = false;
            btnActualizarTodos.Enabled = false;
            lblEstadoCatalogos.Text =
                "Consultando el servidor y comprobando fechas...";

            try
            {
                // A fresh updater and remote source are created on each run, so no state is
                // carried between clicks.
                ActualizadorCatalogo actualizador =
                    new ActualizadorCatalogo(new CatalogoRemoto());

                InformeActualizacion informe =
                    await actualizador.ActualizarAsync(continentes);

                // Builds one status line per non-empty group of the report; for example two
                // updated catalogs and one unchanged give "Actualizados: europa, asia" on one line
                // and "Ya estaban al día: america" on the next.
                List<string> lineas = new List<string>();

                if (informe.Actualizados.Count > 0)
                {
                    lineas.Add(
                        "Actualizados: " +
                        string.Join(", ", informe.Actualizados));
                }

                if (informe.SinCambios.Count > 0)
                {
                    lineas.Add(
                        "Ya estaban al día: " +
                        string.Join(", ", informe.SinCambios));
                }

                if (informe.Errores.Count > 0)
                {
                    // Errors are joined with a bar instead of a comma, since a single error text
                    // may itself contain commas.
                    lineas.Add(
                        "Errores: " +
                        string.Join(" | ", informe.Errores));
                }

                // Reported as its own line so that a connection failure is visible even if some
                // catalogs were still listed above.
                if (informe.SinConexion)
                    lineas.Add(
                        "No se pudo consultar el manifest remoto.");

                // Covers a report where every list is empty and the connection flag is false.
                if (lineas.Count == 0)
                    lineas.Add("No se realizaron cambios.");

                // The await resumes on the UI thread's synchronization context in Windows Forms,
                // so the label can be set directly here.
                lblEstadoCatalogos.Text =
                    string.Join(Environment.NewLine, lineas);
            }
            catch (Exception ex)
            {
                lblEstadoCatalogos.Text =
                    "No se pudieron actualizar los catálogos: " + ex.Message;
            }
            finally
            {
                btnActualizarSeleccionados.Enabled = true;
                btnActualizarTodos.Enabled = true;
            }
        }

        /// <summary>
        /// Starts from defaults, replaces them with the deserialized file when one exists, and then
        /// normalizes both fields, so after it returns Tema is always "Claro" or "Oscuro" and
        /// Idioma is always one of codigos.
        /// </summary>
        private void CargarConfiguracion()
        {
            _configuracion = new Configuracion();

            try
            {
                if (File.Exists(RutaConfiguracion))
                {
                    string json =
                        File.ReadAllText(RutaConfiguracion);

                    // A file containing the JSON literal null deserializes to null, so the default
                    // object is used instead.
                    _configuracion =
                        JsonSerializer.Deserialize<Configuracion>(json)
                        ?? new Configuracion();
                }
            }
            catch (Exception ex)
            {
                // A read or parse failure is shown to the user but does not stop the dialog from
                // opening; defaults are used instead.
                MessageBox.Show(
                    "No se pudo leer la configuración:\n" + ex.Message,
                    "JALNERO Radio Player",
                    MessageBoxButtons.OK,
                    MessageBoxIcon.Warning);

                _configuracion = new Configuracion();
            }

            // Any other theme value, including null or a different capitalization such as "claro",
            // is reset to dark.
            if (_configuracion.Tema != "Claro" &&
                _configuracion.Tema != "Oscuro")
            {
                _configuracion.Tema = "Oscuro";
            }

            // Array.IndexOf returns -1 for a null or unknown code, which resets the language to
            // Spanish.
            if (Array.IndexOf(codigos, _configuracion.Idioma) < 0)
            {
                _configuracion.Idioma = "es";
            }
        }

        /// <summary>
        /// Saves first and only then compares and raises events: a failed write returns early with
        /// _configuracion and the dialog unchanged, and the comparisons must read the old settings
        /// before _configuracion is replaced by the new ones.
        /// </summary>
        private void BtnAplicar_Click(object sender, EventArgs e)
        {
            string temaSeleccionado =
                cmbTema.SelectedIndex == 1 ? "Claro" : "Oscuro";

            int indiceIdioma = cmbIdioma.SelectedIndex;

            // Guards the array access in case no row is selected; the combo is a drop-down list
            // filled with exactly as many rows as codigos has entries.
            if (indiceIdioma < 0 ||
                indiceIdioma >= codigos.Length)
            {
                indiceIdioma = 0;
            }

            string idiomaSeleccionado =
                codigos[indiceIdioma];

            Configuracion nueva =
                new Configuracion
                {
                    Tema = temaSeleccionado,
                    Idioma = idiomaSeleccionado
                };

            try
            {
                // The Data folder may not exist yet on a fresh copy, and WriteAllText does not
                // create missing directories.
                Directory.CreateDirectory(
                    Path.GetDirectoryName(RutaConfiguracion)!);

                string json =
                    JsonSerializer.Serialize(
                        nueva,
                        new JsonSerializerOptions
                        {
                            WriteIndented = true
                        });

                // Overwrites the whole file with the two settings of the new object.
                File.WriteAllText(RutaConfiguracion, json);
            }
            catch (Exception ex)
            {
                MessageBox.Show(
                    "No se pudo guardar la configuración.\n\n" +
                    "Verificá los permisos de la carpeta portable.\n\n" +
                    ex.Message,
                    "JALNERO Radio Player",
                    MessageBoxButtons.OK,
                    MessageBoxIcon.Error);

                return;
            }

            bool oscuroNuevo =
                temaSeleccionado == "Oscuro";

            // Comparison against the settings loaded at construction; for example loading "Oscuro"
            // and choosing the light row gives "Claro", which differs, so TemaCambiado is raised
            // with false.
            bool cambioTema =
                _configuracion.Tema != temaSeleccionado;

            bool cambioIdioma =
                _configuracion.Idioma != idiomaSeleccionado;

            _configuracion = nueva;

            if (cambioTema)
            {
                TemaCambiado?.Invoke(oscuroNuevo);
            }

            if (cambioIdioma)
            {
                // The global language is switched before the event is raised, so handlers already
                // see the new language.
                IdiomaManager.CambiarIdioma(idiomaSeleccionado);
                IdiomaCambiado?.Invoke(idiomaSeleccionado);
            }

            // Setting DialogResult on a modal dialog already ends it; Close also closes the form
            // when it was shown modelessly.
            DialogResult = DialogResult.OK;
            Close();
        }

        /// <summary>
        /// Sets every visible caption from the language in _configuracion; languages without an
        /// entry, including "es", fall to the default arm, which holds Spanish text.
        /// </summary>
        private void TraducirOpciones()
        {
            string idioma =
                _configuracion.Idioma;

            // Each array has seven entries in a fixed order used below: window title, general tab,
            // about tab, theme label, language label, Apply, Cancel; a new language needs all
            // seven in that order.
            string[] textos = idioma switch
            {
                "en" => new[]
                {
                    "Options",
                    "Options",
                    "About",
                    "Theme:",
                    "Language:",
                    "Apply",
                    "Cancel"
                },
                "pt" => new[]
                {
                    "Opções",
                    "Opções",
                    "Sobre",
                    "Tema:",
                    "Idioma:",
                    "Aplicar",
                    "Cancelar"
                },
                "fr" => new[]
                {
                    "Options",
                    "Options",
                    "À propos",
                    "Thème :",
                    "Langue :",
                    "Appliquer",
                    "Annuler"
                },
                "de" => new[]
                {
                    "Optionen",
                    "Optionen",
                    "Über",
                    "Design:",
                    "Sprache:",
                    "Anwenden",
                    "Abbrechen"
                },
                "ru" => new[]
                {
                    "Настройки",
                    "Настройки",
                    "О программе",
                    "Тема:",
                    "Язык:",
                    "Применить",
                    "Отмена"
                },
                "zh" => new[]
                {
                    "选项",
                    "选项",
                    "关于",
                    "主题：",
                    "语言：",
                    "应用",
                    "取消"
                },
                "ja" => new[]
                {
                    "オプション",
                    "オプション",
                    "情報",
                    "テーマ：",
                    "言語：",
                    "適用",
                    "キャンセル"
                },
                "tr" => new[]
                {
                    "Seçenekler",
                    "Seçenekler",
                    "Hakkında",
                    "Tema:",
                    "Dil:",
                    "Uygula",
                    "İptal"
                },
                "hi" => new[]
                {
                    "विकल्प",
                    "विकल्प",
                    "परिचय",
                    "थीम:",
                    "भाषा:",
                    "लागू करें",
                    "रद्द करें"
                },
                "bn" => new[]
                {
                    "বিকল্প",
                    "বিকল্প",
                    "পরিচিতি",
                    "থিম:",
                    "ভাষা:",
                    "প্রয়োগ",
                    "বাতিল"
                },
                _ => new[]
                {
                    "Opciones",
                    "Opciones",
                    "Sobre mí",
                    "Tema:",
                    "Idioma:",
                    "Aplicar",
                    "Cancelar"
                }
            };

            Text =
                textos[0] + " - JALNERO Radio Player";

            tabGeneral.Text = textos[1];
            tabAcerca.Text = textos[2];
            tabCatalogos.Text = idioma switch
            {
                "en" => "Radio downloads",
                "pt" => "Download de rádios",
                "fr" => "Téléchargement des radios",
                "de" => "Radio-Downloads",
                "ru" => "Загрузка радиостанций",
                "zh" => "电台下载",
                "ja" => "ラジオのダウンロード",
                "tr" => "Radyo indirmeleri",
                "hi" => "रेडियो डाउनलोड",
                "bn" => "রেডিও ডাউনলোড",
                _ => "Descarga de radios"
            };

            lblTema.Text = textos[3];
            lblIdioma.Text = textos[4];
            btnAplicar.Text = textos[5];
            btnCancelar.Text = textos[6];

            // Clearing the list drops the current selection, so the selected index is restored
            // from the saved theme right after the two items are added back, dark first and light
            // second.
            cmbTema.Items.Clear();
            cmbTema.Items.Add(
                idioma switch
                {
                    "en" => "Dark",
                    "pt" => "Escuro",
                    "fr" => "Sombre",
                    "de" => "Dunkel",
                    "ru" => "Тёмная",
                    "zh" => "深色",
                    "ja" => "ダーク",
                    "tr" => "Koyu",
                    "hi" => "गहरा",
                    "bn" => "গাঢ়",
                    _ => "Oscuro"
                });
            cmbTema.Items.Add(
                idioma switch
                {
                    "en" => "Light",
                    "pt" => "Claro",
                    "fr" => "Clair",
                    "de" => "Hell",
                    "ru" => "Светлая",
                    "zh" => "浅色",
                    "ja" => "ライト",
                    "tr" => "Açık",
                    "hi" => "हल्का",
                    "bn" => "হালকা",
                    _ => "Claro"
                });

            cmbTema.SelectedIndex =
                _configuracion.Tema == "Claro" ? 1 : 0;

            btnBuscarActualizaciones.Text = idioma switch
            {
                "en" => "Check for updates",
                "pt" => "Buscar atualizações",
                "fr" => "Rechercher des mises à jour",
                "de" => "Nach Updates suchen",
                "ru" => "Проверить обновления",
                "zh" => "检查更新",
                "ja" => "更新を確認",
                "tr" => "Güncellemeleri denetle",
                "hi" => "अपडेट देखें",
                "bn" => "আপডেট খুঁজুন",
                _ => "Buscar actualizaciones"
            };

            // The pattern match simply skips the translation if no label with that name is found
            // on the catalog page.
            if (tabCatalogos.Controls["lblTituloCatalogos"] is Label lblTituloCatalogos)
            {
                lblTituloCatalogos.Text = idioma switch
                {
                    "en" => "Select the catalogs you want to update:",
                    "pt" => "Selecione os catálogos que deseja atualizar:",
                    "fr" => "Sélectionnez les catalogues à mettre à jour :",
                    "de" => "Wählen Sie die zu aktualisierenden Kataloge:",
                    "ru" => "Выберите каталоги для обновления:",
                    "zh" => "选择要更新的目录：",
                    "ja" => "更新するカタログを選択してください：",
                    "tr" => "Güncellemek istediğiniz katalogları seçin:",
                    "hi" => "अपडेट करने के लिए कैटलॉग चुनें:",
                    "bn" => "আপডেট করার ক্যাটালগ নির্বাচন করুন:",
                    _ => "Seleccioná los catálogos que querés actualizar:"
                };
            }

            chkAmerica.Text = idioma switch
            {
                "en" => "America",
                "pt" => "América",
                "fr" => "Amérique",
                "de" => "Amerika",
                "ru" => "Америка",
                "zh" => "美洲",
                "ja" => "アメリカ",
                "tr" => "Amerika",
                "hi" => "अमेरिका",
                "bn" => "আমেরিকা",
                _ => "América"
            };

            chkEuropa.Text = idioma switch
            {
                "en" => "Europe",
                "pt" => "Europa",
                "fr" => "Europe",
                "de" => "Europa",
                "ru" => "Европа",
                "zh" => "欧洲",
                "ja" => "ヨーロッパ",
                "tr" => "Avrupa",
                "hi" => "यूरोप",
                "bn" => "ইউরোপ",
                _ => "Europa"
            };

            chkAsia.Text = idioma switch
            {
                "en" => "Asia",
                "pt" => "Ásia",
                "fr" => "Asie",
                "de" => "Asien",
                "ru" => "Азия",
                "zh" => "亚洲",
                "ja" => "アジア",
                "tr" => "Asya",
                "hi" => "एशिया",
                "bn" => "এশিয়া",
                _ => "Asia"
            };

            chkAfrica.Text = idioma switch
            {
                "en" => "Africa",
                "pt" => "África",
                "fr" => "Afrique",
                "de" => "Afrika",
                "ru" => "Африка",
                "zh" => "非洲",
                "ja" => "アフリカ",
                "tr" => "Afrika",
                "hi" => "अफ्रीका",
                "bn" => "আফ্রিকা",
                _ => "África"
            };

            chkOceania.Text = idioma switch
            {
                "en" => "Oceania",
                "pt" => "Oceania",
                "fr" => "Océanie",
                "de" => "Ozeanien",
                "ru" => "Океания",
                "zh" => "大洋洲",
                "ja" => "オセアニア",
                "tr" => "Okyanusya",
                "hi" => "ओशिनिया",
                "bn" => "ওশেনিয়া",
                _ => "Oceanía"
            };

            chkDesconocido.Text = idioma switch
            {
                "en" => "Unclassified",
                "pt" => "Sem classificação",
                "fr" => "Non classé",
                "de" => "Nicht zugeordnet",
                "ru" => "Без категории",
                "zh" => "未分类",
                "ja" => "未分類",
                "tr" => "Sınıflandırılmamış",
                "hi" => "अवर्गीकृत",
                "bn" => "শ্রেণিবিহীন",
                _ => "Sin catalogar"
            };

            btnActualizarSeleccionados.Text = idioma switch
            {
                "en" => "Update selected",
                "pt" => "Atualizar selecionados",
                "fr" => "Mettre à jour la sélection",
                "de" => "Auswahl aktualisieren",
                "ru" => "Обновить выбранные",
                "zh" => "更新所选项",
                "ja" => "選択項目を更新",
                "tr" => "Seçilenleri güncelle",
                "hi" => "चयनित अपडेट करें",
                "bn" => "নির্বাচিত আপডেট",
                _ => "Actualizar seleccionados"
            };

            btnActualizarTodos.Text = idioma switch
            {
                "en" => "Update all six",
                "pt" => "Atualizar os seis",
                "fr" => "Tout mettre à jour",
                "de" => "Alle sechs aktualisieren",
                "ru" => "Обновить все шесть",
                "zh" => "更新全部六项",
                "ja" => "6項目すべて更新",
                "tr" => "Altısını da güncelle",
                "hi" => "सभी छह अपडेट करें",
                "bn" => "সব ছয়টি আপডেট",
                _ => "Actualizar los seis"
            };

            // Replaces the initial status text set in ConstruirPestanaCatalogos; it only runs at
            // construction, so it does not overwrite the report written after a catalog update.
            lblEstadoCatalogos.Text = idioma switch
            {
                "en" => "Catalogs are stored separately.",
                "pt" => "Os catálogos são armazenados separadamente.",
                "fr" => "Les catalogues sont enregistrés séparément.",
                "de" => "Kataloge werden getrennt gespeichert.",
                "ru" => "Каталоги хранятся отдельно.",
                "zh" => "目录分别保存。",
                "ja" => "カタログは個別に保存されます。",
                "tr" => "Kataloglar ayrı ayrı saklanır.",
                "hi" => "कैटलॉग अलग-अलग सहेजे जाते हैं।",
                "bn" => "ক্যাটালগ আলাদাভাবে সংরক্ষিত হয়।",
                _ => "Los catálogos se guardan por separado."
            };
        }


        /// <summary>
        /// Fetches the published version file, compares it with the running version and offers to
        /// open the download link; every failure, whether network, HTTP status, timeout, parse or
        /// invalid data, ends in the catch block, which shows the failed message, and the button is
        /// re-enabled in finally.
        /// </summary>
        private async void BtnBuscarActualizaciones_Click(object sender, EventArgs e)
        {
            btnBuscarActualizaciones.Enabled = false;
            lblEstadoActualizacion.Text = TextoActualizacion("checking");

            try
            {
                using HttpResponseMessage respuesta =
                    await ClienteHttp.GetAsync(UrlVersion);

                // Turns a non-success HTTP status into an exception so that it is reported like
                // any other failure.
                respuesta.EnsureSuccessStatusCode();

                string json =
                    await respuesta.Content.ReadAsStringAsync();

                // Case-insensitive matching lets lower-case JSON keys such as "version" or
                // "urlDescarga" bind to the properties of VersionRemota.
                VersionRemota? remota =
                    JsonSerializer.Deserialize<VersionRemota>(
                        json,
                        new JsonSerializerOptions
                        {
                            PropertyNameCaseInsensitive = true
                        });

                if (remota == null || string.IsNullOrWhiteSpace(remota.Version))
                {
                    throw new InvalidDataException(
                        "El archivo version.json no contiene una versión válida.");
                }

                // Version.TryParse needs at least major and minor, so a published "2" is rejected
                // while "2.0" is accepted.
                if (!Version.TryParse(remota.Version, out Version? versionRemota))
                {
                    throw new InvalidDataException(
                        "El número de versión publicado no es válido.");
                }

                Version versionActual = ObtenerVersionLocal();

                if (versionRemota.CompareTo(versionActual) <= 0)
                {
                    lblEstadoActualizacion.Text =
                        TextoActualizacion("latest") +
                        " (" + versionActual + ")";

                    MessageBox.Show(
                        TextoActualizacion("latest") +
                        "\n\n" +
                        TextoActualizacion("current") + ": " +
                        versionActual,
                        "JALNERO Radio Player",
                        MessageBoxButtons.OK,
                        MessageBoxIcon.Information);

                    return;
                }

                // Missing or blank notes are replaced by the localized "no notes" text so the
                // message never shows an empty section.
                string notas =
                    string.IsNullOrWhiteSpace(remota.Notas)
                        ? TextoActualizacion("noNotes")
                        : remota.Notas;

                string mensaje =
                    TextoActualizacion("newVersion") + ": " +
                    versionRemota +
                    "\n\n" +
                    TextoActualizacion("current") + ": " +
                    versionActual +
                    "\n\n" +
                    TextoActualizacion("notes") + ":\n" +
                    notas +
                    "\n\n" +
                    TextoActualizacion("openDownload");

                DialogResult resultado =
                    MessageBox.Show(
                        mensaje,
                        "JALNERO Radio Player",
                        MessageBoxButtons.YesNo,
                        MessageBoxIcon.Information);

                if (resultado == DialogResult.Yes)
                {
                    // Only an absolute http or https address is handed to the shell; anything
                    // else, including a missing value, shows the invalid-URL warning instead.
                    if (Uri.TryCreate(
                            remota.UrlDescarga,
                            UriKind.Absolute,
                            out Uri? enlaceDescarga) &&
                        (enlaceDescarga.Scheme == Uri.UriSchemeHttps ||
                         enlaceDescarga.Scheme == Uri.UriSchemeHttp))
                    {
                        // UseShellExecute makes the address open in the default browser rather
                        // than being run as a program name.
                        Process.Start(new ProcessStartInfo(
                            enlaceDescarga.ToString())
                        {
                            UseShellExecute = true
                        });
                    }
                    else
                    {
                        MessageBox.Show(
                            TextoActualizacion("invalidUrl"),
                            "JALNERO Radio Player",
                            MessageBoxButtons.OK,
                            MessageBoxIcon.Warning);
                    }
                }

                // Reached whether the user answered Yes or No, so the label keeps showing the
                // newer version number after the prompt.
                lblEstadoActualizacion.Text =
                    TextoActualizacion("newVersion") + ": " + versionRemota;
            }
            catch (Exception ex)
            {
                lblEstadoActualizacion.Text =
                    TextoActualizacion("failed");

                MessageBox.Show(
                    TextoActualizacion("failed") + "\n\n" + ex.Message,
                    "JALNERO Radio Player",
                    MessageBoxButtons.OK,
                    MessageBoxIcon.Warning);
            }
            finally
            {
                btnBuscarActualizaciones.Enabled = true;
            }
        }

        /// <summary>
        /// Returns a three-part version of the entry assembly for comparison with the published
        /// one, or 0.1.0 when none is available.
        /// </summary>
        private static Version ObtenerVersionLocal()
        {
            Version? version =
                Assembly.GetEntryAssembly()?.GetName().Version;

            if (version == null)
                return new Version(0, 1, 0);

            // Version reports unset parts as -1 and its three-part constructor rejects negative
            // values, so each part is clamped to zero; for example 1.4 with no build becomes
            // 1.4.0.
            return new Version(
                Math.Max(0, version.Major),
                Math.Max(0, version.Minor),
                Math.Max(0, version.Build));
        }

        /// <summary>
        /// Looks up a message by key for the current language; an unknown key returns an empty
        /// string, and an unknown language falls back to the Spanish table in the default arm.
        /// </summary>
        private string TextoActualizacion(string clave)
        {
            return _configuracion.Idioma switch
            {
                "en" => clave switch
                {
                    "checking" => "Checking for updates...",
                    "latest" => "You have the latest version.",
                    "current" => "Installed version",
                    "newVersion" => "New version available",
                    "notes" => "Release notes",
                    "openDownload" => "Open the download page?",
                    "noNotes" => "No release notes provided.",
                    "failed" => "Could not check for updates.",
                    "invalidUrl" => "The download URL is invalid.",
                    _ => ""
                },
                "pt" => clave switch
                {
                    "checking" => "Verificando atualizações...",
                    "latest" => "Você tem a versão mais recente.",
                    "current" => "Versão instalada",
                    "newVersion" => "Nova versão disponível",
                    "notes" => "Notas da versão",
                    "openDownload" => "Abrir o link de download?",
                    "noNotes" => "Não há notas da versão.",
                    "failed" => "Não foi possível verificar atualizações.",
                    "invalidUrl" => "O endereço de download é inválido.",
                    _ => ""
                },
                "fr" => clave switch
                {
                    "checking" => "Recherche de mises à jour...",
                    "latest" => "Vous avez la dernière version.",
                    "current" => "Version installée",
                    "newVersion" => "Nouvelle version disponible",
                    "notes" => "Notes de version",
                    "openDownload" => "Ouvrir le lien de téléchargement ?",
                    "noNotes" => "Aucune note disponible.",
                    "failed" => "Impossible de vérifier les mises à jour.",
                    "invalidUrl" => "L’adresse de téléchargement est invalide.",
                    _ => ""
                },
                "de" => clave switch
                {
                    "checking" => "Suche nach Updates...",
                    "latest" => "Sie haben die neueste Version.",
                    "current" => "Installierte Version",
                    "newVersion" => "Neue Version verfügbar",
                    "notes" => "Versionshinweise",
                    "openDownload" => "Download-Link öffnen?",
                    "noNotes" => "Keine Versionshinweise vorhanden.",
                    "failed" => "Updates konnten nicht geprüft werden.",
                    "invalidUrl" => "Die Download-Adresse ist ungültig.",
                    _ => ""
                },
                "ru" => clave switch
                {
                    "checking" => "Проверка обновлений...",
                    "latest" => "У вас последняя версия.",
                    "current" => "Установленная версия",
                    "newVersion" => "Доступна новая версия",
                    "notes" => "Описание выпуска",
                    "openDownload" => "Открыть ссылку загрузки?",
                    "noNotes" => "Нет описания выпуска.",
                    "failed" => "Не удалось проверить обновления.",
                    "invalidUrl" => "Недействительная ссылка загрузки.",
                    _ => ""
                },
                "zh" => clave switch
                {
                    "checking" => "正在检查更新……",
                    "latest" => "您使用的是最新版本。",
                    "current" => "当前版本",
                    "newVersion" => "有新版本可用",
                    "notes" => "版本说明",
                    "openDownload" => "打开下载链接吗？",
                    "noNotes" => "没有版本说明。",
                    "failed" => "无法检查更新。",
                    "invalidUrl" => "下载链接无效。",
                    _ => ""
                },
                "ja" => clave switch
                {
                    "checking" => "更新を確認しています...",
                    "latest" => "最新バージョンです。",
                    "current" => "現在のバージョン",
                    "newVersion" => "新しいバージョンがあります",
                    "notes" => "更新内容",
                    "openDownload" => "ダウンロードリンクを開きますか？",
                    "noNotes" => "更新内容はありません。",
                    "failed" => "更新を確認できませんでした。",
                    "invalidUrl" => "ダウンロードURLが無効です。",
                    _ => ""
                },
                "tr" => clave switch
                {
                    "checking" => "Güncellemeler denetleniyor...",
                    "latest" => "En son sürümü kullanıyorsunuz.",
                    "current" => "Yüklü sürüm",
                    "newVersion" => "Yeni sürüm mevcut",
                    "notes" => "Sürüm notları",
                    "openDownload" => "İndirme bağlantısı açılsın mı?",
                    "noNotes" => "Sürüm notu yok.",
                    "failed" => "Güncellemeler denetlenemedi.",
                    "invalidUrl" => "İndirme adresi geçersiz.",
                    _ => ""
                },
                "hi" => clave switch
                {
                    "checking" => "अपडेट जाँचे जा रहे हैं...",
                    "latest" => "आपके पास नवीनतम संस्करण है।",
                    "current" => "स्थापित संस्करण",
                    "newVersion" => "नया संस्करण उपलब्ध है",
                    "notes" => "रिलीज़ नोट्स",
                    "openDownload" => "डाउनलोड लिंक खोलें?",
                    "noNotes" => "कोई रिलीज़ नोट नहीं है।",
                    "failed" => "अपडेट जाँचे नहीं जा सके।",
                    "invalidUrl" => "डाउनलोड URL अमान्य है।",
                    _ => ""
                },
                "bn" => clave switch
                {
                    "checking" => "আপডেট খোঁজা হচ্ছে...",
                    "latest" => "আপনার কাছে সর্বশেষ সংস্করণ আছে।",
                    "current" => "ইনস্টল করা সংস্করণ",
                    "newVersion" => "নতুন সংস্করণ উপলব্ধ",
                    "notes" => "রিলিজ নোট",
                    "openDownload" => "ডাউনলোড লিংক খুলবেন?",
                    "noNotes" => "কোনো রিলিজ নোট নেই।",
                    "failed" => "আপডেট পরীক্ষা করা যায়নি।",
                    "invalidUrl" => "ডাউনলোড URL সঠিক নয়।",
                    _ => ""
                },
                _ => clave switch
                {
                    "checking" => "Buscando actualizaciones...",
                    "latest" => "Tenés la última versión disponible.",
                    "current" => "Versión instalada",
                    "newVersion" => "Hay una nueva versión disponible",
                    "notes" => "Novedades",
                    "openDownload" => "¿Querés abrir el enlace de descarga?",
                    "noNotes" => "No se informaron novedades.",
                    "failed" => "No se pudieron buscar actualizaciones.",
                    "invalidUrl" => "La dirección de descarga no es válida.",
                    _ => ""
                }
            };
        }

        /// <summary>
        /// Any theme other than "Claro" paints the form dark, using near-black (25, 25, 25) with
        /// white text, while light uses white with black text; it runs once in the constructor, so
        /// choosing a new theme does not repaint this dialog.
        /// </summary>
        private void AplicarTemaVisual()
        {
            bool oscuro =
                _configuracion.Tema != "Claro";

            Color fondo =
                oscuro
                    ? Color.FromArgb(25, 25, 25)
                    : Color.White;

            Color texto =
                oscuro
                    ? Color.White
                    : Color.Black;

            BackColor = fondo;
            ForeColor = texto;

            // Only direct children are visited here; PintarControl recurses into each of them so
            // nested controls such as tab pages and their contents get the same colors.
            foreach (Control control in Controls)
            {
                PintarControl(
                    control,
                    fondo,
                    texto,
                    oscuro);
            }
        }

        /// <summary>
        /// Applies the two colors to the control and then to every descendant, depth first.
        /// </summary>
        private static void PintarControl(
            Control control,
            Color fondo,
            Color texto,
            bool oscuro)
        {
            control.BackColor = fondo;
            control.ForeColor = texto;

            foreach (Control hijo in control.Controls)
            {
                PintarControl(
                    hijo,
                    fondo,
                    texto,
                    oscuro);
            }
        }

        /// <summary>
        /// Releases the container created in InitializeComponent before the base class disposes the
        /// form and its child controls.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }

            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
            AutoScaleMode = AutoScaleMode.Font;
            ClientSize = new Size(800, 450);
            Text = "Form2";
        }

        /// <summary>
        /// Shape of the published version file, read with case-insensitive property names; all
        /// properties are strings, and Version is parsed separately after the null and blank
        /// checks.
        /// </summary>
        private sealed class VersionRemota
        {
            public string Producto { get; set; }

            /// <summary>
            /// Must parse with Version.TryParse, otherwise the check reports the published number
            /// as invalid.
            /// </summary>
            public string Version { get; set; }

            public string VersionMinima { get; set; }

            /// <summary>
            /// Opened in the browser only when it is an absolute http or https address.
            /// </summary>
            public string UrlDescarga { get; set; }

            /// <summary>
            /// Shown verbatim in the update prompt when not blank.
            /// </summary>
            public string Notas { get; set; }

            public string Publicado { get; set; }
        }
    }
}
