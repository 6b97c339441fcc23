/*
 * Builds a borderless list window without a taskbar button from the catalogue given at
 * construction, with one ListView row per Radio in the catalogue's order. Each row's Tag holds the
 * Radio itself. Activating a row raises RadioSeleccionada with that Tag. Column titles are created
 * empty and filled by ActualizarIdioma, which the constructor calls last and callers call again
 * after changing language.
 */
namespace MeldaRen
{
    /// <summary>
    /// Station list shown under the player bar. It lists the catalogue that Form1 hands in, and
    /// activating a row (double click or Enter) raises RadioSeleccionada with that same Radio
    /// object, because Form1 finds it in its list by reference.
    /// </summary>
    public class FrmRadios : Form
    {
        private readonly CatalogoRadio _catalogo;
        /// <summary>
        /// These start as null! and are assigned in CrearControles, so nothing may touch them
        /// before that call.
        /// </summary>
        private ListView lstRadios = null!;
        private ColumnHeader colNombre = null!;
        private ColumnHeader colGenero = null!;
        private ColumnHeader colPais = null!;

        public event Action<Radio>? RadioSeleccionada;

        public FrmRadios(CatalogoRadio catalogo)
        {
            _catalogo = catalogo;
            ConfigurarVentana();
            // CrearControles must run before ActualizarIdioma, because ActualizarIdioma writes to
            // the column headers that CrearControles creates.
            CrearControles();
            ActualizarIdioma();
        }

        private void ConfigurarVentana()
        {
            Text = "JALNERO Radio Player";
            FormBorderStyle = FormBorderStyle.None;
            ShowInTaskbar = false;
            ClientSize = new Size(684, 260);
            BackColor = Color.Black;
        }

        private void CrearControles()
        {
            lstRadios = new ListView
            {
                Dock = DockStyle.Fill,
                View = View.Details,
                FullRowSelect = true,
                MultiSelect = false,
                HideSelection = false,
                BackColor = Color.FromArgb(25, 25, 25),
                ForeColor = Color.White,
                BorderStyle = BorderStyle.None
            };

            // The widths add up to 660 pixels (300 + 180 + 180), which fits inside the 684-pixel
            // client width.
            colNombre = lstRadios.Columns.Add("", 300);
            colGenero = lstRadios.Columns.Add("", 180);
            colPais = lstRadios.Columns.Add("", 180);

            foreach (Radio radio in _catalogo.Radios)
            {
                var fila = new ListViewItem(new[] { radio.Nombre, radio.Genero, radio.Pais })
                {
                    // The handler returns this reference unchanged, which is what lets a
                    // subscriber match it by reference.
                    Tag = radio
                };
                lstRadios.Items.Add(fila);
            }

            lstRadios.ItemActivate += LstRadios_ItemActivate;
            Controls.Add(lstRadios);
        }

        private void LstRadios_ItemActivate(object? sender, EventArgs e)
        {
            // Activation with nothing selected raises nothing. Because MultiSelect is false, index
            // 0 is the only possible selection.
            if (lstRadios.SelectedItems.Count == 0)
            {
                return;
            }

            // A row whose Tag is not a Radio is ignored silently.
            if (lstRadios.SelectedItems[0].Tag is Radio radio)
            {
                RadioSeleccionada?.Invoke(radio);
            }
        }

        /// <summary>Re-reads the column titles in the current language.</summary>
        public void ActualizarIdioma()
        {
            colNombre.Text = IdiomaManager.Texto("nombre");
            colGenero.Text = IdiomaManager.Texto("genero");
            colPais.Text = IdiomaManager.Texto("pais");
        }
    }
}
