/*
 * Shows a borderless, rounded startup window that either lets the user pick an interface language
 * or, when a settings file already exists, shows only the logo and closes itself after 1.2
 * seconds. The constructor loads Data/config.json into _configuracion first, so the list can
 * preselect the saved language, then builds the window and controls, and only then picks the mode.
 * Choosing a language maps the list index to a two-letter code, writes the settings object back as
 * indented JSON and closes with DialogResult.OK. Both modes end with OK, and the caller reads the
 * settings file again afterwards.
 */
using System.Drawing.Drawing2D;
using System.Text.Json;
using System.Drawing.Text;
using System.Drawing;

namespace MeldaRen
{
    public class FrmSplash : Form
    {
        private PictureBox picLogo;
        private Label lblIdioma;
        private ListBox lstIdiomas;
        private Button btnContinuar;

        /// <summary>
        /// Settings read once at construction; the click handler changes only Idioma on this object
        /// before saving it.
        /// </summary>
        private Configuracion _configuracion;

        public FrmSplash()
        {
            // Must run before CrearControles, which reads _configuracion.Idioma to preselect the
            // list entry.
            _configuracion = CargarConfiguracion();
            ConfigurarVentana();
            CrearControles();
            // The test is on the file existing, not on it parsing: a file that exists but is
            // unreadable still takes the auto-close path, and nothing is written back.
            if (File.Exists(Path.Combine(AppContext.BaseDirectory, "Data", "config.json")))
            {
                MostrarSplashExistente();
            }
        }

        private void ConfigurarVentana()
        {
            Text = "JALNERO Radio Player";
            StartPosition = FormStartPosition.CenterScreen;
            FormBorderStyle = FormBorderStyle.None;
            ClientSize = new Size(420, 500);
            BackColor = Color.Black;
            ShowInTaskbar = false;
            Paint += FrmSplash_Paint;
            // Has to come after ClientSize is set, because the region is built from Width and
            // Height at this moment (420 by 500, since there is no border) and is not rebuilt if
            // the size changes later.
            FormarEsquinasRedondeadas();
        }

        private void CrearControles()
        {
            picLogo = new PictureBox();
            string rutaLogo = Path.Combine(
                AppContext.BaseDirectory,
                "Data",
                "YIMlogo.png");

            if (File.Exists(rutaLogo))
            {
                // Copying into a new Bitmap lets the using block dispose the image loaded from
                // disk, which would otherwise keep the file locked while it is shown; a missing
                // file just leaves the picture box empty.
                using (var imagenOriginal = Image.FromFile(rutaLogo))
                {
                    picLogo.Image = new Bitmap(imagenOriginal);
                }
            }

            // 45 + 330 = 375 leaves a 45-pixel margin on each side of the 420-wide window, and
            // Zoom scales the logo to fit while keeping its aspect ratio.
            picLogo.Size = new Size(330, 290);
            picLogo.Location = new Point(45, 20);
            picLogo.SizeMode = PictureBoxSizeMode.Zoom;
            picLogo.BackColor = Color.Transparent;
            Controls.Add(picLogo);

            lblIdioma = new Label
            {
                Text = "Seleccionar idioma",
                ForeColor = Color.White,
                BackColor = Color.Black,
                Font = new Font("Segoe UI", 11f, FontStyle.Bold),
                AutoSize = true,
                Location = new Point(135, 325)
            };
            Controls.Add(lblIdioma);

            lstIdiomas = new ListBox
            {
                Font = new Font("Segoe UI", 10f),
                BackColor = Color.FromArgb(25, 25, 25),
                ForeColor = Color.White,
                BorderStyle = BorderStyle.FixedSingle,
                Size = new Size(220, 70),
                Location = new Point(100, 355)
            };

            // Item order is the index contract with ObtenerCodigoIdioma and ObtenerIndiceIdioma,
            // so inserting or reordering entries here requires changing both switches to match.
            lstIdiomas.Items.Add("🇪🇸 Español");
            lstIdiomas.Items.Add("🇬🇧 English");
            lstIdiomas.Items.Add("🇨🇳 中文");
            lstIdiomas.Items.Add("🇮🇳 हिन्दी");
            lstIdiomas.Items.Add("🇧🇩 বাংলা");
            lstIdiomas.Items.Add("🇵🇹 Português");
            lstIdiomas.Items.Add("🇷🇺 Русский");
            lstIdiomas.Items.Add("🇯🇵 日本語");
            lstIdiomas.Items.Add("🇫🇷 Français");
            lstIdiomas.Items.Add("🇩🇪 Deutsch");
            lstIdiomas.Items.Add("🇹🇷 Türkçe");

            // An unknown or missing saved code maps to 0, so Spanish is preselected.
            lstIdiomas.SelectedIndex = ObtenerIndiceIdioma(_configuracion.Idioma);

            Controls.Add(lstIdiomas);

            btnContinuar = new Button
            {
                Text = "CONTINUAR",
                Font = new Font("Segoe UI", 9f, FontStyle.Bold),
                ForeColor = Color.White,
                BackColor = Color.FromArgb(0, 90, 200),
                FlatStyle = FlatStyle.Flat,
                Size = new Size(150, 38),
                Location = new Point(135, 440)
            };

            btnContinuar.FlatAppearance.BorderSize = 0;
            btnContinuar.Click += BtnContinuar_Click;

            Controls.Add(btnContinuar);
        }

        /// <summary>
        /// The language controls stay created but hidden. The Windows Forms timer ticks on the UI
        /// thread once the modal loop started by ShowDialog is running, so closing from the tick
        /// happens on the form's own thread.
        /// </summary>
        private void MostrarSplashExistente()
        {
            lblIdioma.Visible = false;
            lstIdiomas.Visible = false;
            btnContinuar.Visible = false;

            System.Windows.Forms.Timer temporizador =
                new System.Windows.Forms.Timer();

            temporizador.Interval = 1200;

            temporizador.Tick += (sender, e) =>
            {
                // Stopped and disposed before closing so the handler runs only once.
                temporizador.Stop();
                temporizador.Dispose();

                DialogResult = DialogResult.OK;
                Close();
            };

            temporizador.Start();
        }

        private void BtnContinuar_Click(
            object? sender,
            EventArgs e)
        {
            // With nothing selected the click is ignored and the window stays open.
            if (lstIdiomas.SelectedIndex < 0)
            {
                return;
            }

            _configuracion.Idioma =
                ObtenerCodigoIdioma(lstIdiomas.SelectedIndex);

            // Saved before closing so the file is already on disk when Program reloads it after
            // ShowDialog returns.
            GuardarConfiguracion();

            DialogResult = DialogResult.OK;
            Close();
        }

        /// <summary>
        /// A missing file, a read error, invalid JSON, or the JSON literal null (which deserializes
        /// to null) each yield a fresh Configuracion, so the constructor never receives null.
        /// </summary>
        private Configuracion CargarConfiguracion()
        {
            string ruta = Path.Combine(
                AppContext.BaseDirectory,
                "Data",
                "config.json");

            if (!File.Exists(ruta))
            {
                return new Configuracion();
            }

            try
            {
                string json = File.ReadAllText(ruta);

                return JsonSerializer.Deserialize<Configuracion>(json)
                    ?? new Configuracion();
            }
            catch
            {
                return new Configuracion();
            }
        }

        private void GuardarConfiguracion()
        {
            string carpeta = Path.Combine(
                AppContext.BaseDirectory,
                "Data");

            // Creates Data if needed and has no effect when it already exists.
            Directory.CreateDirectory(carpeta);

            string ruta = Path.Combine(
                carpeta,
                "config.json");

            string json = JsonSerializer.Serialize(
                _configuracion,
                new JsonSerializerOptions
                {
                    WriteIndented = true
                });

            // Overwrites any existing file.
            File.WriteAllText(ruta, json);
        }

        /// <summary>
        /// Example: index 3 gives "hi". Any index outside 0 to 10 falls back to "es".
        /// </summary>
        private string ObtenerCodigoIdioma(int indice)
        {
            return indice switch
            {
                0 => "es",
                1 => "en",
                2 => "zh",
                3 => "hi",
                4 => "bn",
                5 => "pt",
                6 => "ru",
                7 => "ja",
                8 => "fr",
                9 => "de",
                10 => "tr",
                _ => "es"
            };
        }

        /// <summary>
        /// Inverse of ObtenerCodigoIdioma, so "de" gives 9. Matching is exact and case-sensitive,
        /// and the discard arm also catches null, giving 0.
        /// </summary>
        private int ObtenerIndiceIdioma(string idioma)
        {
            return idioma switch
            {
                "es" => 0,
                "en" => 1,
                "zh" => 2,
                "hi" => 3,
                "bn" => 4,
                "pt" => 5,
                "ru" => 6,
                "ja" => 7,
                "fr" => 8,
                "de" => 9,
                "tr" => 10,
                _ => 0
            };
        }

        private void FrmSplash_Paint(
            object? sender,
            PaintEventArgs e)
        {
            // grosor insets each arc by the pen width so the outline, which is drawn centered on
            // the path, stays inside the rounded Region instead of being clipped. With a 420-pixel
            // client width the right-hand arcs start at x = 420 - 18 - 2 = 400 and end at 418.
            int grosor = 2;
            int radio = 18;

            using (Pen pen = new Pen(Color.Red, grosor))
            using (GraphicsPath path = new GraphicsPath())
            {
                // Each arc sits in an 18-pixel bounding square, so the corners curve with a
                // 9-pixel radius. The arcs run clockwise from the top-left corner, and AddArc
                // joins each arc to the previous one with a straight line, which forms the top,
                // right and bottom edges.
                path.AddArc(
                    grosor,
                    grosor,
                    radio,
                    radio,
                    180,
                    90);

                path.AddArc(
                    ClientSize.Width - radio - grosor,
                    grosor,
                    radio,
                    radio,
                    270,
                    90);

                path.AddArc(
                    ClientSize.Width - radio - grosor,
                    ClientSize.Height - radio - grosor,
                    radio,
                    radio,
                    0,
                    90);

                path.AddArc(
                    grosor,
                    ClientSize.Height - radio - grosor,
                    radio,
                    radio,
                    90,
                    90);

                // Closing the figure adds the left edge from the bottom-left arc back to the
                // starting point.
                path.CloseFigure();

                e.Graphics.SmoothingMode =
                    SmoothingMode.AntiAlias;

                e.Graphics.DrawPath(pen, path);
            }
        }
        
        private void FormarEsquinasRedondeadas()
        {
            // Same corner geometry as the painted outline but with no inset, so this path is the
            // window's visible shape and the red border lies just inside it.
            int radio = 18;

            using (GraphicsPath trayectoria = new GraphicsPath())
            {
                trayectoria.AddArc(
                    0, 0,
                    radio, radio,
                    180, 90);

                trayectoria.AddArc(
                    Width - radio, 0,
                    radio, radio,
                    270, 90);

                trayectoria.AddArc(
                    Width - radio,
                    Height - radio,
                    radio,
                    radio,
                    0,
                    90);

                trayectoria.AddArc(
                    0,
                    Height - radio,
                    radio,
                    radio,
                    90,
                    90);

                trayectoria.CloseFigure();

                // Pixels outside the path are neither drawn nor receive mouse input.
                Region = new Region(trayectoria);
            }
        }
    }
}
