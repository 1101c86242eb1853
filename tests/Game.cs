using System;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Text;
using System.Threading;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Test helpers: a fresh start through the example's host, and a look at the game's own state.
public static class Game
{
    // Forgets the saved game and the services' state, then saves these preferences.
    public static void Fresh(params (string key, object value)[] prefs)
    {
        PlayerPrefs.DeleteAll();
        Host.Run("device Android");
        CBManager.instance.boards.Clear();
        CBManager.instance.news.Clear();
        CBManager.instance.error = null;
        // Drops the proxy an earlier Online call installed, so each test starts without one.
        WebRequest.DefaultWebProxy = null;
        // Saved after DeleteAll above, which would otherwise remove them.
        foreach (var (key, value) in prefs)
        {
            if (value is int)
                PlayerPrefs.SetInt(key, (int)value);
            else if (value is float)
                PlayerPrefs.SetFloat(key, (float)value);
            else
                PlayerPrefs.SetString(key, (string)value);
        }
    }

    // Starts the scene as the example does.
    public static void Start(string scene, string pads = "1") { Host.Start(scene, pads); }

    public static string Run(params string[] commands)
    {
        var output = new StringBuilder();
        foreach (string c in commands)
            output.Append(Host.Run(c));
        return output.ToString();
    }

    public static GameObject Find(string name) { return GameObject.Find(name); }
    public static Vector3 Position(string name) { return Find(name).transform.position; }
    public static string Text(string name) { return Find(name).GetComponent<TextMesh>().text; }
    public static string Selected { get { return UICamera.selectedObject ? UICamera.selectedObject.name : null; } }
    public static float Energy(string bot) { return Host.Energy(Find(bot)); }
    public static MainMenu_UiControl Menu { get { return Find("MENU").GetComponent<MainMenu_UiControl>(); } }

    public static void Teleport(string name, float x, float y = 0f)
    {
        Find(name).transform.position = new Vector3(x, y, 0f);
    }

    public static T Field<T>(object o, string name)
    {
        // Finds private fields as well. An unknown name gives a NullReferenceException, since
        // GetField then returns null.
        return (T)o.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).GetValue(o);
    }

    private static TcpListener proxy;

    // A web proxy on this machine that answers every request: the menu's connection check is then online.
    // A stalled one takes the requests and never answers.
    public static void Online(bool stalled = false)
    {
        // Port 0 lets the system pick a free port, which is read back below for the proxy address.
        var listener = proxy = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        // When stalled, connections still queue on the listener, but nothing reads or answers
        // them.
        if (!stalled)
            new Thread(() =>
            {
                // A background thread, so this endless loop does not keep the test process alive.
                while (true)
                    using (TcpClient client = listener.AcceptTcpClient())
                    {
                        NetworkStream s = client.GetStream();
                        // One read of up to 4096 bytes takes the request and ignores it. Every
                        // request gets the same empty 200.
                        s.Read(new byte[4096], 0, 4096);
                        byte[] answer = Encoding.ASCII.GetBytes("HTTP/1.1 200 OK\r\nContent-Length: 0\r\nConnection: close\r\n\r\n");
                        s.Write(answer, 0, answer.Length);
                    }
            }) { IsBackground = true }.Start();
        WebRequest.DefaultWebProxy = new WebProxy("http://127.0.0.1:" + ((IPEndPoint)listener.LocalEndpoint).Port);
    }
}
