using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using Fusion.Utilities;

/// <summary>
/// The cable between two serial ports: a socat pair of pseudo-terminals, A and B.
/// </summary>
sealed class SocatPair : IDisposable
{
    public readonly string A;
    public readonly string B;
    private readonly string m_Folder;
    private readonly Process m_Socat;

    public SocatPair()
    {
        m_Folder = Path.Combine(Path.GetTempPath(), "socat-" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(m_Folder);
        A = Path.Combine(m_Folder, "A");
        B = Path.Combine(m_Folder, "B");
        m_Socat = Process.Start(new ProcessStartInfo("socat", "pty,raw,echo=0,link=" + A + " pty,raw,echo=0,link=" + B) { UseShellExecute = false });
        for (int i = 0; i < 250 && !(File.Exists(A) && File.Exists(B)); i++)
            Thread.Sleep(20);
    }

    public void Dispose()
    {
        m_Socat.Kill();
        m_Socat.WaitForExit();
        Directory.Delete(m_Folder, true);
    }
}

/// <summary>
/// A port that keeps every byte it receives.
/// </summary>
class Recorder : Comms
{
    private readonly List<byte> m_Received = new List<byte>();

    public override void ProcessIncomingData(ref DataBuffer data)
    {
        lock (m_Received)
            m_Received.AddRange(data.GetData());
    }

    /// <summary>
    /// Waits until at least nCount bytes are there (or a few seconds have passed) and gives them.
    /// </summary>
    public byte[] WaitFor(int nCount)
    {
        for (int i = 0; i < 150; i++)
        {
            lock (m_Received)
                if (m_Received.Count >= nCount)
                    break;
            Thread.Sleep(20);
        }
        lock (m_Received)
            return m_Received.ToArray();
    }
}

/// <summary>
/// Runs a window on a thread of its own with a message loop, as Application.Run does.
/// </summary>
sealed class UiThread<TForm> : IDisposable where TForm : Form
{
    public TForm Form;
    private readonly Thread m_Thread;

    public UiThread(Func<TForm> Create)
    {
        ManualResetEvent shown = new ManualResetEvent(false);
        m_Thread = new Thread(() =>
        {
            Form = Create();
            Form.Shown += (s, e) => shown.Set();
            Application.Run(Form);
        });
        m_Thread.SetApartmentState(ApartmentState.STA);
        m_Thread.Start();
        shown.WaitOne(10000);
    }

    public T Do<T>(Func<T> Action)
    {
        return (T)Form.Invoke(Action);
    }

    public void Dispose()
    {
        Form.Invoke(new Action(Form.Close));
        m_Thread.Join();
    }
}

static class Private
{
    /// <summary>
    /// A private field, such as a control of a window.
    /// </summary>
    public static T Field<T>(object Owner, string sName)
    {
        return (T)Owner.GetType().GetField(sName, System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(Owner);
    }
}
