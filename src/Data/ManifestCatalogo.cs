using System.Globalization;
using System.Text.Json;
using System.Text.Json.Serialization;

namespace MeldaRen.Data;

/// <summary>
/// Índice del catálogo: qué archivo de radios publica cada continente y desde qué fecha.
/// Formato: { "generatedAt": "…", "archivos": [ { "continente", "archivo", "fecha" } ] }.
/// </summary>
public class ManifestCatalogo
{
    private static readonly JsonSerializerOptions _opciones = new()
    {
        PropertyNameCaseInsensitive = true,
        PropertyNamingPolicy = JsonNamingPolicy.CamelCase,
        WriteIndented = true
    };

    public string? GeneratedAt { get; set; }

    public List<EntradaManifest> Archivos { get; set; } = new();

    /// <summary>GeneratedAt as a date; null when it is missing or cannot be parsed.</summary>
    [JsonIgnore]
    public DateTimeOffset? FechaGeneracion => LeerFecha(GeneratedAt);

    /// <summary>Malformed JSON throws JsonException; a JSON null throws too.</summary>
    public static ManifestCatalogo Leer(string json) =>
        JsonSerializer.Deserialize<ManifestCatalogo>(json, _opciones)
        ?? throw new JsonException("El manifest está vacío.");

    public string ADocumentoJson() => JsonSerializer.Serialize(this, _opciones);

    internal static DateTimeOffset? LeerFecha(string? texto) =>
        DateTimeOffset.TryParse(texto, CultureInfo.InvariantCulture, DateTimeStyles.AssumeUniversal, out var fecha)
            ? fecha
            : null;
}

/// <summary>Un archivo de radios del manifest, por continente.</summary>
public class EntradaManifest
{
    public string? Continente { get; set; }
    public string? Archivo { get; set; }
    public string? Fecha { get; set; }

    /// <summary>Fecha as a date; null when it is missing or cannot be parsed.</summary>
    [JsonIgnore]
    public DateTimeOffset? FechaLista => ManifestCatalogo.LeerFecha(Fecha);

    public EntradaManifest Clonar() => (EntradaManifest)MemberwiseClone();
}
