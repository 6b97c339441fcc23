/*
 * Downloads per-continent radio lists named in a remote manifest and keeps a local copy of each,
 * plus a local manifest, in step with the server. ActualizarAsync takes the first manifest URL
 * that yields a non-empty file list. For each requested continent it matches entries by a
 * Normalizar key, compares the remote and local list dates, and downloads only files that are
 * missing or newer. Each download is checked as a radio list before it is written through a .tmp
 * file. The local manifest is rewritten after every successful file, so a later failure keeps
 * earlier updates. Outcomes are collected in an InformeActualizacion instead of being thrown.
 */
using System.Globalization;
using System.IO;
using System.Net.Http;
using System.Text;
using System.Text.Json;
using MeldaRen.Data;

namespace MeldaRen;

/// <summary>Resultado de una comprobación de actualizaciones.</summary>
public class InformeActualizacion
{
    /// <summary>
    /// Actualizados and SinCambios hold normalized continent keys. Errores holds either the
    /// manifest failure message or "key: message" entries for single continents.
    /// </summary>
    public List<string> Actualizados { get; } = new();
    public List<string> SinCambios { get; } = new();
    public List<string> Errores { get; } = new();
    /// <summary>
    /// Set only when no manifest URL could be read; the lists are then empty apart from that error.
    /// </summary>
    public bool SinConexion { get; set; }
}

/// <summary>
/// Comprueba si hay listas de radios más nuevas en el servidor, según su manifest por
/// continente, y descarga sólo las necesarias.
/// </summary>
public class ActualizadorCatalogo
{
    /// <summary>
    /// Tried in order. Each list file is also fetched from the same directory as the manifest that
    /// succeeded.
    /// </summary>
    public static readonly string[] UrlsManifest =
    {
        "https://descargas.example/bdra_ios/manifest.json",
    };

    private static readonly JsonSerializerOptions _opcionesRadios = new() { PropertyNameCaseInsensitive = true };
    private readonly CatalogoRemoto _remoto;

    public ActualizadorCatalogo(CatalogoRemoto remoto) => _remoto = remoto;

    public static string CarpetaData => Path.Combine(AppContext.BaseDirectory, "Data");

    /// <summary>
    /// Uses Data/manifest.json if it exists, else Data/catalogo_publico/manifest.json if that
    /// exists, else the first path. List files are stored beside whichever manifest is chosen.
    /// </summary>
    public static string RutaManifestLocal()
    {
        var directa = Path.Combine(CarpetaData, "manifest.json");
        if (File.Exists(directa)) return directa;
        var legacy = Path.Combine(CarpetaData, "catalogo_publico", "manifest.json");
        return File.Exists(legacy) ? legacy : directa; // se creará en la carpeta nueva
    }

    /// <summary>Normaliza un texto para clave de continente y comparaciones.</summary>
    public static string Normalizar(string? texto)
    {
        if (string.IsNullOrWhiteSpace(texto)) return "";
        // Decomposes accented letters and drops the combining marks; for example "Sudamérica "
        // becomes "sudamerica" after the later trim and lowercase.
        var formD = texto.Normalize(NormalizationForm.FormD);
        var sb = new StringBuilder();
        foreach (var c in formD)
            if (CharUnicodeInfo.GetUnicodeCategory(c) != UnicodeCategory.NonSpacingMark) sb.Append(c);
        return sb.ToString().Normalize(NormalizationForm.FormC).Trim().ToLowerInvariant();
    }

    /// <summary>
    /// Busca actualizaciones de los continentes indicados. Descarga solo los archivos
    /// que son más nuevos que la copia local (o que faltan).
    /// </summary>
    public async Task<InformeActualizacion> ActualizarAsync(IEnumerable<string> continentes)
    {
        var informe = new InformeActualizacion();

        ManifestCatalogo? remoto = null;
        string urlManifestOk = "";
        string? ultimoError = null;
        foreach (var url in UrlsManifest)
        {
            try
            {
                var m = ManifestCatalogo.Leer(await _remoto.DescargarTextoAsync(url));
                // An empty file list counts as a failure, so the next URL is tried.
                if (m.Archivos.Count == 0) throw new Exception("El manifest del servidor no tiene archivos.");
                remoto = m;
                urlManifestOk = url;
                break;
            }
            catch (Exception ex) { ultimoError = ex.Message; }
        }

        if (remoto is null)
        {
            informe.SinConexion = true;
            // ultimoError is null only when UrlsManifest is empty.
            if (ultimoError != null) informe.Errores.Add(ultimoError);
            return informe;
        }

        var rutaManifestLocal = RutaManifestLocal();
        var local = new ManifestCatalogo();
        if (File.Exists(rutaManifestLocal))
        {
            // An unreadable local manifest is treated as empty, which forces a download for every
            // continent that has a remote entry.
            try { local = ManifestCatalogo.Leer(File.ReadAllText(rutaManifestLocal)); }
            catch { local = new ManifestCatalogo(); }
        }
        var carpetaLocal = Path.GetDirectoryName(rutaManifestLocal) ?? CarpetaData;

        foreach (var continente in continentes)
        {
            var clave = Normalizar(continente);
            // Find returns the first match, so duplicate remote entries for one key are ignored.
            var entradaRemota = remoto.Archivos.Find(a => Normalizar(a.Continente) == clave);
            if (entradaRemota is null) continue; // continente aún sin archivo publicado

            // A failure here is recorded for this continent only, and the loop goes on with the
            // next one.
            try
            {
                var entradaLocal = local.Archivos.Find(a => Normalizar(a.Continente) == clave);
                var nombreArchivo = entradaRemota.Archivo;
                // Rejects names that carry a directory part; for example "sub/a.json" has the file
                // name "a.json", which differs, so it throws. Writes therefore stay inside
                // carpetaLocal.
                if (string.IsNullOrWhiteSpace(nombreArchivo) || nombreArchivo != Path.GetFileName(nombreArchivo))
                    throw new Exception("Nombre de archivo inválido en el manifest: " + nombreArchivo);

                var rutaLocalArchivo = Path.Combine(carpetaLocal, nombreArchivo);
                // An entry without its own date takes the manifest generation date.
                var fechaRemota = entradaRemota.FechaLista ?? remoto.FechaGeneracion;
                var fechaLocal = entradaLocal?.FechaLista;

                // Downloads when the file or the local entry is missing. Otherwise it keeps the
                // local copy when there is no remote date, downloads when there is no local date,
                // and otherwise downloads only when the remote date is strictly later.
                bool hayQueDescargar = (!File.Exists(rutaLocalArchivo) || entradaLocal is null) ? true :
                    !fechaRemota.HasValue ? false :
                    (!fechaLocal.HasValue ? true : fechaRemota.Value > fechaLocal.Value);

                if (!hayQueDescargar)
                {
                    informe.SinCambios.Add(clave);
                    continue;
                }

                // Resolving against the manifest URL replaces its last segment with the escaped
                // file name, so a name with spaces is sent percent-encoded.
                var urlArchivo = new Uri(new Uri(urlManifestOk), Uri.EscapeDataString(nombreArchivo)).ToString();
                var contenidoActual = await _remoto.DescargarTextoAsync(urlArchivo);
                // Validation runs before any write, so a bad download never replaces the existing
                // local file.
                ValidarListaDeRadios(contenidoActual);

                Directory.CreateDirectory(carpetaLocal);
                var tmp = rutaLocalArchivo + ".tmp";
                // Writes without a BOM to a temporary file first. Delete does not fail when the
                // target is absent, so Move then puts the new file in place.
                File.WriteAllText(tmp, contenidoActual, new UTF8Encoding(false));
                File.Delete(rutaLocalArchivo); File.Move(tmp, rutaLocalArchivo);

                var nuevaEntrada = entradaRemota.Clonar();
                // Gives an undated entry a round-trip "o" date string, from the generation date or
                // the current UTC time.
                if (nuevaEntrada.FechaLista is null)
                    nuevaEntrada.Fecha = (remoto.FechaGeneracion ?? DateTimeOffset.UtcNow).ToString("o");
                // Removes every local entry for this key, including duplicates, before adding the
                // new one.
                local.Archivos.RemoveAll(a => Normalizar(a.Continente) == clave);
                local.Archivos.Add(nuevaEntrada);

                if (!string.IsNullOrWhiteSpace(remoto.GeneratedAt)) local.GeneratedAt = remoto.GeneratedAt;
                var tmpManifest = rutaManifestLocal + ".tmp";
                // The manifest is saved after each file, so the files already downloaded stay
                // recorded if a later continent fails.
                File.WriteAllText(tmpManifest, local.ADocumentoJson(), new UTF8Encoding(false));
                File.Delete(rutaManifestLocal); File.Move(tmpManifest, rutaManifestLocal);

                informe.Actualizados.Add(clave);
            }
            catch (Exception ex) { informe.Errores.Add(clave + ": " + ex.Message); }
        }

        return informe;
    }

    /// <summary>
    /// Requires a non-empty JSON array with at least one radio that has both Nombre and Url.
    /// Malformed JSON throws from Deserialize, and the caller records it as an error.
    /// </summary>
    private static void ValidarListaDeRadios(string json)
    {
        var lista = JsonSerializer.Deserialize<List<Radio>>(json, _opcionesRadios);
        if (lista is null || lista.Count == 0) throw new Exception("La lista descargada está vacía.");
        var validas = 0;
        foreach (var r in lista)
            if (!string.IsNullOrWhiteSpace(r.Nombre) && !string.IsNullOrWhiteSpace(r.Url)) validas++;
        if (validas == 0) throw new Exception("La lista descargada no tiene radios válidas.");
    }
}
