/*
 * Drives the player through its forms on the UI thread. Start-up goes through Program.Main with
 * the splash, and the tests also cover local catalogue loading, playback controls, the station
 * list and the options dialog. Most tests write a local catalogue dated far ahead, so the
 * background update leaves it alone. The tests reach private fields and methods by reflection, and
 * they answer dialogs from AlAbrirse timers that hand each newly visible form to a handler until
 * the handler returns true.
 */
using System.Reflection;
using LibVLCSharp.Shared;
using static MeldaRen.Tests.Escritorio;

namespace MeldaRen.Tests;

/// <summary>The player's jobs through Program, FrmSplash, Form1, FrmRadios and FrmOpciones.</summary>
public class ReproductorTests
{
    /// <summary>
    /// Joins the given station objects into one JSON array, for example "[a,b]".
    /// </summary>
    private static string Radios(params string[] radios) => "[" + string.Join(",", radios) + "]";

    /// <summary>
    /// Two stations whose urls are local tone files, in a local catalogue dated ahead of any
    /// server's, so that the background update leaves it alone.
    /// </summary>
    private static void DosRadiosLocales()
    {
        // Each station's url is the file URI of a tone written into Data/. Europa's list is empty,
        // so only the two America stations load.
        CatalogoLocal(
            ("America", "america.dat", Radios(
                RadioJson("r1", "Primera", new Uri(Tono("uno")).AbsoluteUri),
                RadioJson("r2", "Segunda", new Uri(Tono("dos")).AbsoluteUri))),
            ("Europa", "europa.dat", "[]"));
    }

    [Fact]
    public void PrimerArranque_ElSplashGuardaElIdiomaYQuedaEnVigor()
    {
        EnHiloUi(() =>
        {
            string? ayudaPlay = null;
            // A single handler deals with everything that opens during Main: the splash, any
            // message box, and finally the player.
            using var temporizador = AlAbrirse(f =>
            {
                if (f is FrmSplash splash)
                {
                    // Index 1 is the entry that the assertions below expect to be saved as "en".
                    Campo<ListBox>(splash, "lstIdiomas").SelectedIndex = 1;
                    Campo<Button>(splash, "btnContinuar").PerformClick();
                    return true;
                }
                if (EsMensaje(f)) { f.DialogResult = DialogResult.OK; return true; }
                // The tooltip is read only once Play is enabled and no message box is open, so
                // start-up prompts have already been answered.
                if (f is Form1 reproductor && Boton(reproductor, "btnPlay").Enabled && !Application.OpenForms.Cast<Form>().Any(EsMensaje))
                {
                    ayudaPlay = Campo<ToolTip>(reproductor, "_ayuda").GetToolTip(Boton(reproductor, "btnPlay"));
                    // Closing the player here is what lets Invoke return so the assertions can
                    // run.
                    Cerrar(reproductor);
                    return true;
                }
                return false;
            });

            // Main is non-public, so it is found and invoked through reflection.
            typeof(Form1).Assembly.GetType("MeldaRen.Program")!
                .GetMethod("Main", BindingFlags.NonPublic | BindingFlags.Static)!.Invoke(null, null);

            Assert.Contains("\"Idioma\": \"en\"", File.ReadAllText(Path.Combine(CarpetaData, "config.json")));
            Assert.Equal("en", IdiomaManager.IdiomaActual);
            Assert.Equal("Play / Pause", ayudaPlay);
        });
    }

    [Fact]
    public void CatalogoLocal_CuentaSinIdsRepetidosYSaltaNombresConCarpeta()
    {
        EnHiloUi(() =>
        {
            // "abc" and "ABC" count as one id. Empty ids do not collapse into each other.
            // "sub/asia.dat" is refused because it names a folder. That leaves A, Sin id and Otra
            // sin id, which makes 3 stations.
            CatalogoLocal(
                ("America", "america.dat", Radios(RadioJson("abc", "A", "http://a"), RadioJson("", "Sin id", "http://b"))),
                ("Europa", "europa.dat", Radios(RadioJson("ABC", "Repetida", "http://c"), RadioJson("", "Otra sin id", "http://d"))),
                ("Asia", "sub/asia.dat", Radios(RadioJson("x", "Escondida", "http://e"))));
            // The file under sub/ really exists, so the refusal comes from the name alone.
            Escribir("sub/asia.dat", Radios(RadioJson("x", "Escondida", "http://e")));

            var reproductor = AbrirReproductor();

            Assert.Equal("Catálogo global - 3 radios", Etiqueta(reproductor));
            Assert.DoesNotContain(Campo<CatalogoRadio>(reproductor, "_catalogo").Radios, r => r.Nombre is "Repetida" or "Escondida");
            Cerrar(reproductor);
        });
    }

    [Fact]
    public void CatalogoLocal_SinNadaCargableDaElErrorConElDetalle()
    {
        EnHiloUi(() =>
        {
            // America's list is overwritten with text that is not JSON, and Europa's name points
            // outside Data/, so neither list loads.
            CatalogoLocal(("America", "america.dat", "[]"), ("Europa", "../europa.dat", ""));
            Escribir("america.dat", "no es json");
            var reproductor = new Form1();

            // The private loader is called on a form that is never shown, so its failure can be
            // read from the Task.
            var tarea = (Task)Llamar(reproductor, "CargarCatalogoAmericaAsync")!;
            Esperar(() => tarea.IsCompleted, "carga local");

            // The faulted Task wraps the failure in an AggregateException, so the message comes
            // from its inner exception.
            var error = tarea.Exception!.InnerException!.Message;
            Assert.StartsWith("No se pudo cargar ningún catálogo local.", error);
            Assert.Contains("America: ", error);
            Assert.Contains("Europa: nombre de archivo inválido.", error);
            Cerrar(reproductor);
        });
    }

    [Fact]
    public void Reproduccion_PlayPausaStopSiguienteAnteriorYVolumen()
    {
        EnHiloUi(() =>
        {
            DosRadiosLocales();
            var reproductor = AbrirReproductor();
            var reproduccion = Campo<MediaPlayer>(reproductor, "_mediaPlayer");
            var play = Boton(reproductor, "btnPlay");

            play.PerformClick();
            Esperar(() => reproduccion.State == VLCState.Playing, "Playing");
            Assert.Equal("Primera", Etiqueta(reproductor));
            Assert.Equal("Ⅱ", play.Text);

            play.PerformClick();
            Esperar(() => reproduccion.State == VLCState.Paused, "Paused");
            Assert.Equal("▶", play.Text);

            Boton(reproductor, "btnSiguiente").PerformClick();
            Esperar(() => reproduccion.State == VLCState.Playing, "Playing la segunda");
            Assert.Equal("Segunda", Etiqueta(reproductor));
            Assert.EndsWith("dos.wav", reproduccion.Media!.Mrl);

            // On the last station Siguiente stays where it is and does not wrap around.
            Boton(reproductor, "btnSiguiente").PerformClick();
            Assert.Equal("Segunda", Etiqueta(reproductor));

            Boton(reproductor, "btnAnterior").PerformClick();
            Esperar(() => reproduccion.State == VLCState.Playing && reproduccion.Media!.Mrl.EndsWith("uno.wav"), "vuelve a la primera");
            Assert.Equal("Primera", Etiqueta(reproductor));

            var volumen = (TrackBar)reproductor.Controls["trkVolumen"];
            volumen.Value = 30;
            // Setting Value raises no Scroll event, so OnScroll is invoked by reflection to run
            // the player's volume handler.
            Llamar(volumen, "OnScroll", EventArgs.Empty);
            Esperar(() => reproduccion.Volume == 30, "volumen 30");

            Boton(reproductor, "btnStop").PerformClick();
            Esperar(() => reproduccion.State == VLCState.Stopped, "Stopped");
            Assert.Equal("Sin Radio", Etiqueta(reproductor));
            Cerrar(reproductor);
        });
    }

    [Fact]
    public void ListaDeRadios_MuestraElCatalogoReproduceLaElegidaYSeTraduce()
    {
        EnHiloUi(() =>
        {
            DosRadiosLocales();
            var reproductor = AbrirReproductor();

            Boton(reproductor, "btnLista").PerformClick();
            var ventana = Campo<FrmRadios>(reproductor, "_ventanaRadios");
            // The list window holds a single control, so the ListView is at index 0.
            var lista = (ListView)ventana.Controls[0];
            Assert.True(ventana.Visible);
            Assert.Equal(new[] { "Primera", "Segunda" }, lista.Items.Cast<ListViewItem>().Select(i => i.Text));
            Assert.Equal(new[] { "NOMBRE", "GÉNERO", "PAÍS" }, lista.Columns.Cast<ColumnHeader>().Select(c => c.Text));

            lista.Items[1].Selected = true;
            // Raising ItemActivate runs FrmRadios' handler, which passes the second row's Radio to
            // the player.
            Llamar(lista, "OnItemActivate", EventArgs.Empty);
            var reproduccion = Campo<MediaPlayer>(reproductor, "_mediaPlayer");
            Esperar(() => reproduccion.State == VLCState.Playing, "Playing");
            Assert.Equal("Segunda", Etiqueta(reproductor));
            Assert.Equal(1, Campo<int>(reproductor, "_indiceRadioActual"));

            IdiomaManager.CambiarIdioma("en");
            // Changing the language does not refresh the headers by itself; ActualizarIdioma has
            // to be called.
            ventana.ActualizarIdioma();
            Assert.Equal(new[] { "NAME", "GENRE", "COUNTRY" }, lista.Columns.Cast<ColumnHeader>().Select(c => c.Text));
            Cerrar(reproductor);
        });
    }

    [Fact]
    public void Opciones_AplicarGuardaTemaEIdiomaYElReproductorLosToma()
    {
        EnHiloUi(() =>
        {
            DosRadiosLocales();
            var reproductor = AbrirReproductor();
            // While the options form is open, the handler picks the second theme and the second
            // language and presses Aplicar.
            using var temporizador = AlAbrirse(f =>
            {
                if (f is not FrmOpciones opciones) return false;
                Campo<ComboBox>(opciones, "cmbTema").SelectedIndex = 1;
                Campo<ComboBox>(opciones, "cmbIdioma").SelectedIndex = 1;
                Campo<Button>(opciones, "btnAplicar").PerformClick();
                return true;
            });

            // The assertions right after this click rely on the click returning only after Aplicar
            // has run.
            Boton(reproductor, "btnOpciones").PerformClick();

            var config = File.ReadAllText(Path.Combine(CarpetaData, "config.json"));
            Assert.Contains("\"Tema\": \"Claro\"", config);
            Assert.Contains("\"Idioma\": \"en\"", config);
            Assert.Equal(Color.White, reproductor.BackColor);
            Assert.Equal(Color.Black, Boton(reproductor, "btnPlay").ForeColor);
            Assert.Equal("Settings", Campo<ToolTip>(reproductor, "_ayuda").GetToolTip(Boton(reproductor, "btnOpciones")));
            Cerrar(reproductor);
        });
    }
}
