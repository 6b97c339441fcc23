/*
 * Entry point: runs the splash as a modal dialog, then re-reads Data/config.json so the saved
 * language is applied through IdiomaManager before the main window starts. If the splash closes
 * without OK, the application exits and the main window never opens.
 */
namespace MeldaRen
{
    internal static class Program
    {
        [STAThread]
        private static void Main()
        {
            ApplicationConfiguration.Initialize();

            using (FrmSplash splash = new FrmSplash())
            {
                if (splash.ShowDialog() != DialogResult.OK)
                {
                    return;
                }
            }

            // Re-read from disk because the splash keeps its settings private; any choice made
            // there is already saved.
            Configuracion configuracion = CargarConfiguracion();

            IdiomaManager.CambiarIdioma(configuracion.Idioma);

            Application.Run(new Form1());
        }
        private static Configuracion CargarConfiguracion()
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

                return System.Text.Json.JsonSerializer
                    .Deserialize<Configuracion>(json)
                    ??
                    new Configuracion();
            }
            catch
            {
                return new Configuracion();
            }
        }
    }

    /// <summary>
    /// Empty-string defaults keep every property non-null when a value is never set.
    /// </summary>
    public class Radio
    {
        public string Id { get; set; } = "";
        public string Nombre { get; set; } = "";
        public string Url { get; set; } = "";
        public string Genero { get; set; } = "";
        public string Pais { get; set; } = "";
    }
}
