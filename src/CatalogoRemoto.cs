/*
 * Wraps one HttpClient, with a 30-second timeout and a fixed User-Agent, for fetching catalog
 * data. ActualizadorCatalogo uses DescargarTextoAsync. The two loaders take either an http(s) URL
 * or a local file path, deserialize the JSON case-insensitively, and throw when the result is
 * null.
 */
using System.Net.Http;
using System.IO;
using System.Text.Json;
using MeldaRen.Data;

namespace MeldaRen;

public class CatalogoRemoto
{
    private readonly HttpClient _httpClient;

    public CatalogoRemoto()
    {
        _httpClient = new HttpClient();
        _httpClient.Timeout = TimeSpan.FromSeconds(30);
        _httpClient.DefaultRequestHeaders.UserAgent.ParseAdd("JALNERO-Radio-Player");
    }

    public async Task<string> DescargarTextoAsync(string url, CancellationToken cancelacion = default)
    {
        using var pedido = new HttpRequestMessage(HttpMethod.Get, url);
        // no-cache asks caches along the way to revalidate, so a newly published manifest is not
        // hidden by a cached copy.
        pedido.Headers.CacheControl = new System.Net.Http.Headers.CacheControlHeaderValue { NoCache = true };
        using var respuesta = await _httpClient.SendAsync(pedido, cancelacion);
        // Any non-success status throws HttpRequestException before the body is read.
        respuesta.EnsureSuccessStatusCode();
        return await respuesta.Content.ReadAsStringAsync();
    }

    public async Task<ManifestCatalogo> CargarManifestAsync(string ruta)
    {
        string json;
        // The prefix check ignores case; any other string is read as a file path.
        if (ruta.StartsWith("http://", StringComparison.OrdinalIgnoreCase) ||
            ruta.StartsWith("https://", StringComparison.OrdinalIgnoreCase))
        {
            json = await _httpClient.GetStringAsync(ruta);
        }
        else
        {
            // Task.Run keeps the blocking file read off the calling thread.
            json = await Task.Run(() => File.ReadAllText(ruta));
        }

        var manifest = JsonSerializer.Deserialize<ManifestCatalogo>(json, new JsonSerializerOptions
        {
            PropertyNameCaseInsensitive = true
        });

        // Reached when the JSON is the literal null.
        if (manifest is null) throw new Exception("El manifest.json no pudo ser interpretado.");
        return manifest;
    }

    public async Task<List<Radio>> CargarCatalogoDatAsync(string ruta)
    {
        string json;
        if (ruta.StartsWith("http://", StringComparison.OrdinalIgnoreCase) ||
            ruta.StartsWith("https://", StringComparison.OrdinalIgnoreCase))
        {
            json = await _httpClient.GetStringAsync(ruta);
        }
        else
        {
            json = await Task.Run(() => File.ReadAllText(ruta));
        }

        var lista = JsonSerializer.Deserialize<List<Radio>>(json, new JsonSerializerOptions
        {
            PropertyNameCaseInsensitive = true
        });

        if (lista is null) throw new Exception("El catálogo .dat no pudo ser interpretado.");
        return lista;
    }
}
