namespace MeldaRen;

/// <summary>
/// Start-up settings that the .NET templates generate; net48 has no generator, so they are
/// written here.
/// </summary>
internal static class ApplicationConfiguration
{
    public static void Initialize()
    {
        Application.EnableVisualStyles();
        Application.SetCompatibleTextRenderingDefault(false);
    }
}
