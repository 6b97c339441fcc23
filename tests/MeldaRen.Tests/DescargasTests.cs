using static MeldaRen.Tests.Escritorio;

namespace MeldaRen.Tests;

/// <summary>The download jobs against the stand-in server (stubs/), which must be running.</summary>
public class DescargasTests : IDisposable
{
    /// <summary>
    /// The path is relative to Www; tests overwrite this file or delete it to change what the
    /// download sees.
    /// </summary>
    private const string Manifest = "bdra_ios/manifest.json";

    public DescargasTests() => Sustituto.Restaurar();

    public void Dispose() => Sustituto.Restaurar();

    /// <summary>
    /// The two entries are spliced in raw, so each must already be a JSON object. For example,
    /// ManifestCon("g", "{a}", "{b}") yields {"generatedAt":"g","archivos":[{a},{b}]}.
    /// </summary>
    private static string ManifestCon(string generado, string america, string europa) =>
        $"{{\"generatedAt\":\"{generado}\",\"archivos\":[{america},{europa}]}}";

    /// <summary>
    /// Three continents are requested, but the assertions below expect only america and europa to
    /// appear in the report lists.
    /// </summary>
    private static Task<InformeActualizacion> Actualizar() =>
        new ActualizadorCatalogo(new CatalogoRemoto()).ActualizarAsync(new[] { "america", "europa", "asia" });

    [Fact]
    public void PrimerArranque_SinCatalogoLocal_DescargaYCarga()
    {
        EnHiloUi(() =>
        {
            var reproductor = AbrirReproductor();

            // With Data/ emptied by EnHiloUi, opening the player both downloads the two lists to
            // disk and loads them.
            Assert.Equal("Catálogo global - 5 radios", Etiqueta(reproductor));
            Assert.True(File.Exists(Path.Combine(CarpetaData, "america.dat")));
            Assert.True(File.Exists(Path.Combine(CarpetaData, "europa.dat")));
            Cerrar(reproductor);
        });
    }

    [Fact]
    public void PrimerArranque_SinServidorNiCopiaLocal_AvisaSinConexion()
    {
        // Deleting the served manifest before the first start leaves the player with no server and
        // no local copy. The test then expects exactly one message box and the empty-station
        // label.
        Sustituto.Quitar(Manifest);
        EnHiloUi(() =>
        {
            var mensajes = new List<string>();
            // The using declaration keeps the answering timer alive until the end of the lambda.
            using var temporizador = ResponderMensajes(mensajes);

            var reproductor = AbrirReproductor();

            Assert.Equal("No se pudo cargar el catálogo.\n\nNo hay conexión con el servidor de JALNERO y todavía no existe una copia local del catálogo.",
                Assert.Single(mensajes));
            Assert.Equal("Sin Radio", Etiqueta(reproductor));
            Cerrar(reproductor);
        });
    }

    [Fact]
    public async Task ActualizarAsync_DescargaLoQueFaltaOEsMasNuevoYDejaLoAlDia()
    {
        // This test does not go through EnHiloUi, so it empties Data/ itself.
        LimpiarData();

        var primera = await Actualizar();
        Assert.Equal(new[] { "america", "europa" }, primera.Actualizados);
        // Europa has no date of its own: the manifest's date is stamped on the local entry.
        Assert.Contains("\"fecha\": \"2026-12-01T00:00:00.0000000", File.ReadAllText(Path.Combine(CarpetaData, "manifest.json")));

        // Nothing is downloaded on the second run because the local entries now carry the same
        // dates as the served ones.
        var segunda = await Actualizar();
        Assert.Empty(segunda.Actualizados);
        Assert.Equal(new[] { "america", "europa" }, segunda.SinCambios);

        // Only america's entry gets a newer date and a new list, so only america is downloaded
        // again. Europa, still without a date of its own, stays unchanged.
        Sustituto.Publicar("bdra_ios/america.dat", "[{\"id\":\"n1\",\"nombre\":\"Nueva\",\"url\":\"https://descargas.example/audio/tono-a.wav\"}]");
        Sustituto.Publicar(Manifest, ManifestCon("2026-12-01T00:00:00Z",
            "{\"continente\":\"América\",\"archivo\":\"america.dat\",\"fecha\":\"2026-12-02T00:00:00Z\"}",
            "{\"continente\":\"Europa\",\"archivo\":\"europa.dat\"}"));

        var tercera = await Actualizar();
        Assert.Equal(new[] { "america" }, tercera.Actualizados);
        Assert.Equal(new[] { "europa" }, tercera.SinCambios);
        Assert.Contains("Nueva", File.ReadAllText(Path.Combine(CarpetaData, "america.dat")));
    }

    [Fact]
    public async Task ActualizarAsync_RechazaCarpetasListasSinRadiosYFaltaDeManifest()
    {
        LimpiarData();
        // A first update puts a good local copy in place, so the test can check below that a
        // rejected download keeps it.
        await Actualizar();
        var europaAnterior = File.ReadAllText(Path.Combine(CarpetaData, "europa.dat"));

        // A station with an empty nombre is not a valid station, so the whole europa list is
        // rejected.
        Sustituto.Publicar("bdra_ios/europa.dat", "[{\"id\":\"x\",\"nombre\":\"\",\"url\":\"http://x\"}]");
        // The ../ in america's file name is refused before anything is downloaded for america.
        Sustituto.Publicar(Manifest, ManifestCon("2026-12-05T00:00:00Z",
            "{\"continente\":\"America\",\"archivo\":\"../america.dat\"}",
            "{\"continente\":\"Europa\",\"archivo\":\"europa.dat\"}"));
        var informe = await Actualizar();

        Assert.Empty(informe.Actualizados);
        Assert.Equal(new[]
        {
            "america: Nombre de archivo inválido en el manifest: ../america.dat",
            "europa: La lista descargada no tiene radios válidas."
        }, informe.Errores);
        // The rejected europa list is never written, and the earlier file remains byte for byte.
        Assert.Equal(europaAnterior, File.ReadAllText(Path.Combine(CarpetaData, "europa.dat")));

        Sustituto.Quitar(Manifest);
        var sinManifest = await Actualizar();
        // Without a manifest the report flags no connection and carries a single error that
        // mentions the HTTP 404.
        Assert.True(sinManifest.SinConexion);
        Assert.Contains("404", Assert.Single(sinManifest.Errores));
    }

    [Fact]
    public void ActualizacionEnSegundoPlano_RecargaElCatalogoYConservaLaRadio()
    {
        EnHiloUi(() =>
        {
            // A one-station local catalogue with an old date is loaded first, and the background
            // update then replaces it.
            Escribir("manifest.json", "{\"archivos\":[{\"continente\":\"America\",\"archivo\":\"america.dat\",\"fecha\":\"2020-01-01T00:00:00Z\"}]}");
            Escribir("america.dat", "[" + RadioJson("am-003", "Tono Mi", "https://descargas.example/audio/tono-c.wav") + "]");

            var reproductor = AbrirReproductor();
            Esperar(() => Etiqueta(reproductor) == "Catálogo global - 5 radios", "recarga en segundo plano");

            // After the reload the player's current index must be 2 within the downloaded
            // five-station list.
            Assert.Equal(2, Campo<int>(reproductor, "_indiceRadioActual"));
            Cerrar(reproductor);
        });
    }

    [Fact]
    public void Opciones_ActualizarSeleccionadosYLosSeis_InformanEnLaEtiqueta()
    {
        EnHiloUi(() =>
        {
            var mensajes = new List<string>();
            using var temporizador = ResponderMensajes(mensajes);
            var opciones = new FrmOpciones();
            opciones.Show();
            var estado = Campo<Label>(opciones, "lblEstadoCatalogos");
            // Clearing all six boxes first makes the next click the case with no selection, which
            // shows one message box.
            foreach (var nombre in new[] { "chkAmerica", "chkEuropa", "chkAsia", "chkAfrica", "chkOceania", "chkDesconocido" })
                Campo<CheckBox>(opciones, nombre).Checked = false;
            var seleccionados = Campo<Button>(opciones, "btnActualizarSeleccionados");

            seleccionados.PerformClick();
            Esperar(() => mensajes.Count == 1, "aviso sin selección");
            Assert.Equal("Seleccioná al menos un catálogo.", mensajes[0]);

            Campo<CheckBox>(opciones, "chkAmerica").Checked = true;
            seleccionados.PerformClick();
            // Only america is checked here, and Data/ is empty, so america is downloaded.
            Esperar(() => estado.Text == "Actualizados: america", "informe de seleccionados");

            Campo<Button>(opciones, "btnActualizarTodos").PerformClick();
            // Of all six continents only europa is new now, and america was downloaded by the
            // previous click. The report lines are joined with Environment.NewLine.
            Esperar(() => estado.Text == "Actualizados: europa" + Environment.NewLine + "Ya estaban al día: america", "informe de los seis");
            opciones.Close();
        });
    }

    [Fact]
    public void BuscarActualizaciones_NuevaIgualOInvalida()
    {
        EnHiloUi(() =>
        {
            var mensajes = new List<string>();
            // Every box is answered No, so the download link is never opened.
            using var temporizador = ResponderMensajes(mensajes, DialogResult.No);
            var opciones = new FrmOpciones();
            opciones.Show();
            Campo<TabControl>(opciones, "pestañas").SelectedIndex = 1;
            var buscar = Campo<Button>(opciones, "btnBuscarActualizaciones");
            var estado = Campo<Label>(opciones, "lblEstadoActualizacion");

            buscar.PerformClick();
            Esperar(() => estado.Text == "Hay una nueva versión disponible: 0.2.0", "versión nueva");
            Assert.Contains("Versión de prueba del servidor sustituto.", mensajes[0]);
            Assert.EndsWith("¿Querés abrir el enlace de descarga?", mensajes[0]);

            Sustituto.Publicar("JALNERO/Player/version.json", "{\"version\":\"0.1.0\"}");
            buscar.PerformClick();
            Esperar(() => estado.Text == "Tenés la última versión disponible. (0.1.0)", "misma versión");

            // By now three boxes have appeared, one per click, and the third one carries the
            // invalid-version error.
            Sustituto.Publicar("JALNERO/Player/version.json", "{\"notas\":\"sin versión\"}");
            buscar.PerformClick();
            Esperar(() => estado.Text == "No se pudieron buscar actualizaciones." && mensajes.Count == 3, "versión inválida");
            Assert.EndsWith("El archivo version.json no contiene una versión válida.", mensajes[2]);
            opciones.Close();
        });
    }
}
