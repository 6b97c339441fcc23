/*
 * Holds theme and language settings, with defaults "Oscuro" and "es".
 */
namespace MeldaRen;

public class Configuracion
{
    public string Tema { get; set; } = "Oscuro";
    public string Idioma { get; set; } = "es";
}
