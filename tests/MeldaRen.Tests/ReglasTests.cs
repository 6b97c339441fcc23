/*
 * Checks that IdiomaManager falls back from an unknown language to Spanish and from an unknown key
 * to the key itself. It also checks that ManifestCatalogo reads keys without regard to case,
 * writes camelCase that it can read back, and rejects broken or null JSON.
 */
using System.Text.Json;
using MeldaRen.Data;

namespace MeldaRen.Tests;

/// <summary>The text tables' fallbacks and the manifest format the catalogue jobs rest on.</summary>
public class ReglasTests
{
    [Fact]
    public void IdiomaManager_CaeAlEspanolYLuegoALaClave()
    {
        try
        {
            // An unknown language code leaves Spanish selected.
            IdiomaManager.CambiarIdioma("xx");
            Assert.Equal("es", IdiomaManager.IdiomaActual);
            IdiomaManager.CambiarIdioma("en");
            Assert.Equal("No station", IdiomaManager.Texto("sin_radio"));
            Assert.Equal("clave_inexistente", IdiomaManager.Texto("clave_inexistente"));
            // A blank key comes back as an empty string rather than as the key itself.
            Assert.Equal("", IdiomaManager.Texto(" "));
            IdiomaManager.CambiarIdioma("");
            Assert.Equal("Sin Radio", IdiomaManager.Texto("sin_radio"));
        }
        finally
        {
            // IdiomaManager's language is static, so it is restored even when an assertion fails.
            IdiomaManager.CambiarIdioma("es");
        }
    }

    [Fact]
    public void Manifest_LeeSinDistinguirMayusculasYVuelveALeerLoQueEscribe()
    {
        // Upper-case keys are accepted because PropertyNameCaseInsensitive is set, and the
        // unparseable fecha makes FechaLista null instead of throwing.
        var manifest = ManifestCatalogo.Leer(
            "{\"GENERATEDAT\":\"2026-05-01T10:00:00Z\",\"Archivos\":[{\"Continente\":\"Europa\",\"ARCHIVO\":\"e.dat\",\"fecha\":\"no es fecha\"}]}");

        Assert.Equal(new DateTimeOffset(2026, 5, 1, 10, 0, 0, TimeSpan.Zero), manifest.FechaGeneracion);
        Assert.Null(manifest.Archivos[0].FechaLista);

        // Clonar copies the fields, so giving the copy a new string leaves the original's Fecha
        // unchanged.
        var copia = manifest.Archivos[0].Clonar();
        copia.Fecha = "2026-06-01T00:00:00Z";
        Assert.Equal("no es fecha", manifest.Archivos[0].Fecha);

        var releido = ManifestCatalogo.Leer(manifest.ADocumentoJson());
        // The camelCase naming policy writes Archivos out as "archivos".
        Assert.Contains("\"archivos\"", manifest.ADocumentoJson());
        Assert.Equal("e.dat", releido.Archivos[0].Archivo);
        Assert.Equal(manifest.FechaGeneracion, releido.FechaGeneracion);
    }

    [Fact]
    public void Manifest_RechazaJsonRotoONulo()
    {
        Assert.ThrowsAny<JsonException>(() => ManifestCatalogo.Leer("{ roto"));
        Assert.ThrowsAny<JsonException>(() => ManifestCatalogo.Leer("null"));
        // An empty object is accepted and leaves the initialised empty list.
        Assert.Empty(ManifestCatalogo.Leer("{}").Archivos);
    }
}
