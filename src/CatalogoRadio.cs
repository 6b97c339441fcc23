/*
 * Replaces Radios with the list read from a JSON file. Default options make property matching
 * case-sensitive, and a JSON null gives an empty list.
 */
using System.IO;
using System.Text.Json;

namespace MeldaRen;

public class CatalogoRadio
{
    public List<Radio> Radios { get; set; } = new();

    public void Cargar(string rutaArchivo)
    {
        var json = File.ReadAllText(rutaArchivo);
        Radios = JsonSerializer.Deserialize<List<Radio>>(json) ?? new List<Radio>();
    }
}
