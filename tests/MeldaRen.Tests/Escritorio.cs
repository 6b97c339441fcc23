using System.Collections.Concurrent;
using System.Reflection;
using LibVLCSharp.Shared;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace MeldaRen.Tests;

/// <summary>
/// Test helpers: each test runs on the one UI thread, whose messages it pumps; dialogs are answered
/// from a timer while they are open, and Data/ beside the binaries starts empty.
/// </summary>
internal static class Escritorio
{
    public static string CarpetaData => Path.Combine(AppContext.BaseDirectory, "Data");

    private static readonly BlockingCollection<Action> _trabajos = new();

    /// <summary>
    /// One UI thread for the whole run: Mono's WindowsFormsSynchronizationContext posts every
    /// continuation to the thread that first created it.
    /// </summary>
    static Escritorio()
    {
        var hilo = new Thread(() =>
        {
            foreach (var trabajo in _trabajos.GetConsumingEnumerable()) trabajo();
        }) { IsBackground = true };
        hilo.SetApartmentState(ApartmentState.STA);
        hilo.Start();
    }

    /// <summary>Runs the test body on the UI thread with a clean Data folder and Spanish.</summary>
    public static void EnHiloUi(Action cuerpo)
    {
        LimpiarData();
        Exception? fallo = null;
        using var listo = new ManualResetEventSlim();
        _trabajos.Add(() =>
        {
            try { cuerpo(); }
            catch (Exception ex) { fallo = ex; }
            finally { listo.Set(); }
        });
        listo.Wait();
        if (fallo is TargetInvocationException { InnerException: { } interna }) fallo = interna;
        if (fallo != null) throw new Exception(fallo.Message, fallo);
    }

    /// <summary>Empties Data/ beside the binaries and puts the language back to Spanish.</summary>
    public static void LimpiarData()
    {
        if (Directory.Exists(CarpetaData)) Directory.Delete(CarpetaData, true);
        IdiomaManager.CambiarIdioma("es");
    }

    public static void Esperar(Func<bool> condicion, string que, int segundos = 30)
    {
        var fin = DateTime.UtcNow.AddSeconds(segundos);
        while (!condicion())
        {
            if (DateTime.UtcNow > fin) throw new TimeoutException("Esperando: " + que + " (" + string.Join(" / ", Application.OpenForms.Cast<Form>().Select(f => f.GetType().Name + ":" + f.Text)) + ")");
            Application.DoEvents();
            Thread.Sleep(10);
        }
    }

    /// <summary>
    /// While the returned timer lives, every open form is handed to the handler (message boxes
    /// too, even inside a modal loop); the handler returns true once it has dealt with it.
    /// </summary>
    public static System.Windows.Forms.Timer AlAbrirse(Func<Form, bool> manejador)
    {
        var atendidos = new HashSet<Form>();
        var temporizador = new System.Windows.Forms.Timer { Interval = 50 };
        temporizador.Tick += (s, e) =>
        {
            foreach (Form abierto in Application.OpenForms.Cast<Form>().ToList())
                if (abierto.Visible && !atendidos.Contains(abierto) && manejador(abierto))
                    atendidos.Add(abierto);
        };
        temporizador.Start();
        return temporizador;
    }

    public static bool EsMensaje(Form f) => f.GetType().Name == "MessageBoxForm";

    /// <summary>The text of a message box (Mono keeps it in the form's msgbox_text).</summary>
    public static string TextoMensaje(Form f) => Campo<string>(f, "msgbox_text");

    /// <summary>Answers every message box with the given button and records its text.</summary>
    public static System.Windows.Forms.Timer ResponderMensajes(List<string> textos, DialogResult respuesta = DialogResult.OK) =>
        AlAbrirse(f =>
        {
            if (!EsMensaje(f)) return false;
            textos.Add(TextoMensaje(f));
            f.DialogResult = respuesta;
            return true;
        });

    public static T Campo<T>(object objeto, string nombre) =>
        (T)objeto.GetType().GetField(nombre, BindingFlags.NonPublic | BindingFlags.Instance)!.GetValue(objeto)!;

    public static object? Llamar(object objeto, string metodo, params object[] argumentos) =>
        objeto.GetType().GetMethod(metodo, BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static)!
            .Invoke(objeto, argumentos);

    public static Button Boton(Form1 reproductor, string nombre) => (Button)reproductor.Controls[nombre];

    public static string Etiqueta(Form1 reproductor) => reproductor.Controls["lblRadioActual"].Text;

    /// <summary>Shows the player bar and waits until its start-up load has ended.</summary>
    public static Form1 AbrirReproductor()
    {
        var reproductor = new Form1();
        reproductor.Show();
        Esperar(() => Boton(reproductor, "btnPlay").Enabled && !Etiqueta(reproductor).Contains("..."), "carga inicial");
        return reproductor;
    }

    public static void Cerrar(Form1 reproductor)
    {
        Campo<MediaPlayer>(reproductor, "_mediaPlayer").Stop();
        Campo<FrmRadios?>(reproductor, "_ventanaRadios")?.Close();
        reproductor.Close();
    }

    public static void Escribir(string rutaRelativa, string texto)
    {
        var ruta = Path.Combine(CarpetaData, rutaRelativa);
        Directory.CreateDirectory(Path.GetDirectoryName(ruta)!);
        File.WriteAllText(ruta, texto);
    }

    /// <summary>Writes a local catalogue: a manifest dated far ahead and its station lists.</summary>
    public static void CatalogoLocal(params (string continente, string archivo, string radiosJson)[] listas)
    {
        var entradas = listas.Select(l =>
            $"{{\"continente\":\"{l.continente}\",\"archivo\":\"{l.archivo}\",\"fecha\":\"2099-01-01T00:00:00Z\"}}");
        Escribir("manifest.json", "{\"generatedAt\":\"2099-01-01T00:00:00Z\",\"archivos\":[" + string.Join(",", entradas) + "]}");
        foreach (var l in listas)
            if (Path.GetFileName(l.archivo) == l.archivo) Escribir(l.archivo, l.radiosJson);
    }

    public static string RadioJson(string id, string nombre, string url) =>
        $"{{\"id\":\"{id}\",\"nombre\":\"{nombre}\",\"url\":\"{url}\",\"genero\":\"Prueba\",\"pais\":\"AR\"}}";

    /// <summary>A short tone as an 8-bit mono WAV file, for stations that play from disk.</summary>
    public static string Tono(string nombre, int segundos = 30)
    {
        var ruta = Path.Combine(CarpetaData, nombre + ".wav");
        Directory.CreateDirectory(CarpetaData);
        const int frecuencia = 8000;
        int muestras = frecuencia * segundos;
        using var salida = new BinaryWriter(File.Create(ruta));
        salida.Write("RIFF".ToCharArray()); salida.Write(36 + muestras); salida.Write("WAVEfmt ".ToCharArray());
        salida.Write(16); salida.Write((short)1); salida.Write((short)1); salida.Write(frecuencia); salida.Write(frecuencia);
        salida.Write((short)1); salida.Write((short)8); salida.Write("data".ToCharArray()); salida.Write(muestras);
        for (int i = 0; i < muestras; i++) salida.Write((byte)(128 + 60 * Math.Sin(2 * Math.PI * 440 * i / frecuencia)));
        return ruta;
    }
}
