/*
 * Manages the folder that the test server serves, Www, chosen from MELDAREN_STUB or a default
 * under /tmp. Restaurar copies every file under stubs/publicado into Www and overwrites what is
 * there. Publicar and Quitar replace or delete single served files.
 */
namespace MeldaRen.Tests;

/// <summary>
/// The folder that the stand-in server (stubs/iniciar.sh) serves: tests publish their own files
/// there and put the stand-in's own files back afterwards.
/// </summary>
internal static class Sustituto
{
    public static string Www =>
        Path.Combine(Environment.GetEnvironmentVariable("MELDAREN_STUB") is { Length: > 0 } b ? b : "/tmp/meldaren-stub", "www");

    private static string Publicado()
    {
        // Walks up from the test binaries until some parent folder holds stubs/publicado, and
        // throws if none does.
        for (var dir = new DirectoryInfo(AppContext.BaseDirectory); dir != null; dir = dir.Parent)
            if (Directory.Exists(Path.Combine(dir.FullName, "stubs", "publicado")))
                return Path.Combine(dir.FullName, "stubs", "publicado");
        throw new DirectoryNotFoundException("stubs/publicado");
    }

    public static void Restaurar()
    {
        var origen = Publicado();
        foreach (var archivo in Directory.GetFiles(origen, "*", SearchOption.AllDirectories))
        {
            var destino = Path.Combine(Www, archivo.Substring(origen.Length + 1));
            Directory.CreateDirectory(Path.GetDirectoryName(destino)!);
            File.Copy(archivo, destino, true);
        }
    }

    /// <summary>
    /// No folders are created here, so the target folder must already exist.
    /// </summary>
    public static void Publicar(string rutaRelativa, string texto) => File.WriteAllText(Path.Combine(Www, rutaRelativa), texto);

    public static void Quitar(string rutaRelativa) => File.Delete(Path.Combine(Www, rutaRelativa));
}
