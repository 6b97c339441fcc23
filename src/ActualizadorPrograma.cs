/*
 * Reads a JSON version file from the server and compares its "version" with the built-in one. If
 * the server version is newer and the user agrees, it opens the published HTTPS download link with
 * the system handler. Every exception raised during the check is shown in a warning box owned by
 * the given window instead of being passed to the caller.
 */
using System.Diagnostics;
using System.Net.Http;
using System.Text.Json;
using System.Windows.Forms;

namespace MeldaRen;

/// <summary>Comprueba y descarga nuevas versiones del instalador (player_version.json).</summary>
internal static class ActualizadorPrograma
{
    private const string UrlVersiones = "https://descargas.example/player_version.json";
    /// <summary>
    /// Must stay parseable by Version.TryParse; otherwise every check fails with the format error.
    /// </summary>
    private const string VersionActual = "0.1.0";

    public static async Task ComprobarAsync(IWin32Window owner)
    {
        try
        {
            using var http = new HttpClient { Timeout = TimeSpan.FromSeconds(15) };
            http.DefaultRequestHeaders.UserAgent.ParseAdd("JALNERO-Radio-Player");
            var json = await http.GetStringAsync(UrlVersiones);
            using var doc = JsonDocument.Parse(json);
            var version = doc.RootElement.GetProperty("version").GetString() ?? "";
            var url = doc.RootElement.GetProperty("downloadUrl").GetString() ?? "";

            // Version compares component by component: "0.2" against "0.1.0" gives Major 0 equal,
            // Minor 2 greater than 1, so the server version counts as newer.
            if (!Version.TryParse(version, out var enServidor) || !Version.TryParse(VersionActual, out var instalada))
                throw new InvalidOperationException("El servidor publicó una versión con formato inválido.");

            // Only absolute https links are accepted for opening.
            if (!Uri.TryCreate(url, UriKind.Absolute, out var uriDescarga) || uriDescarga.Scheme != Uri.UriSchemeHttps)
                throw new InvalidOperationException("El enlace de descarga no es una URL HTTPS válida.");

            if (enServidor <= instalada)
            {
                MessageBox.Show(owner, $"Ya tenés la versión más reciente ({VersionActual}).",
                    "JALNERO Radio Player", MessageBoxButtons.OK, MessageBoxIcon.Information);
                return;
            }

            var respuesta = MessageBox.Show(owner,
                $"Hay una nueva versión disponible: {version}.\nVersión instalada: {VersionActual}.\n\n¿Querés abrir la descarga?",
                "Actualización disponible", MessageBoxButtons.YesNo, MessageBoxIcon.Information);
            if (respuesta == DialogResult.Yes)
                Process.Start(new ProcessStartInfo(uriDescarga.ToString()) { UseShellExecute = true });
        }
        catch (Exception ex)
        {
            MessageBox.Show(owner,
                "No se pudo comprobar la actualización.\n\nVerificá tu conexión o que el servidor publique " +
                UrlVersiones + ".\n\nDetalle: " + ex.Message,
                "JALNERO Radio Player", MessageBoxButtons.OK, MessageBoxIcon.Warning);
        }
    }
}
