// Stand-in for the game's web servers: a loopback responder that answers every request (any host, GET or POST,
// reached through the standard proxy setting) 200 with the body "ok"; it serves no game data, signs nothing and
// listens on 127.0.0.1 only. A tunnel request (CONNECT, for https) is refused with 501, so https requests end with an error.
// Run: dotnet run --project stubs/WebResponder -- 8765   (then http_proxy=http://127.0.0.1:8765 for the game)
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

public sealed class WebResponder : IDisposable
{
    readonly TcpListener m_Listener;

    public static int Main(string[] args)
    {
        using (var responder = new WebResponder(args.Length > 0 ? int.Parse(args[0]) : 8765))
        {
            Console.WriteLine("web responder on " + responder.Url);
            Thread.Sleep(Timeout.Infinite);
        }
        return 0;
    }

    /// <summary>Starts listening on 127.0.0.1 at the port (0: a free one) and answers on background threads.</summary>
    public WebResponder(int port)
    {
        m_Listener = new TcpListener(IPAddress.Loopback, port);
        m_Listener.Start();
        new Thread(Accept) { IsBackground = true }.Start();
    }

    public string Url { get { return "http://127.0.0.1:" + ((IPEndPoint)m_Listener.LocalEndpoint).Port; } }

    void Accept()
    {
        try
        {
            while (true)
            {
                TcpClient client = m_Listener.AcceptTcpClient();
                ThreadPool.QueueUserWorkItem(_ => Answer(client));
            }
        }
        catch (SocketException) { }
        catch (ObjectDisposedException) { }
    }

    static void Answer(TcpClient client)
    {
        using (client)
        using (NetworkStream stream = client.GetStream())
        {
            try
            {
                string head = ReadHead(stream);
                if (head == null) return;
                int length = 0;
                foreach (string line in head.Split("\r\n"))
                    if (line.StartsWith("Content-Length:", StringComparison.OrdinalIgnoreCase)) length = int.Parse(line.Substring(15).Trim());
                var body = new byte[4096];
                for (int read; length > 0 && (read = stream.Read(body, 0, Math.Min(body.Length, length))) > 0;) length -= read;
                bool tunnel = head.StartsWith("CONNECT ");
                string reply = tunnel ? "HTTP/1.1 501 Not Implemented\r\nContent-Length: 0\r\nConnection: close\r\n\r\n"
                                      : "HTTP/1.1 200 OK\r\nContent-Type: text/plain\r\nContent-Length: 2\r\nConnection: close\r\n\r\nok";
                byte[] bytes = Encoding.ASCII.GetBytes(reply);
                stream.Write(bytes, 0, bytes.Length);
            }
            catch (IOException) { }
        }
    }

    /// <summary>The request line and headers, up to the blank line; null when the client closes first.</summary>
    static string ReadHead(Stream stream)
    {
        var head = new StringBuilder();
        int b;
        while ((b = stream.ReadByte()) >= 0)
        {
            head.Append((char)b);
            if (head.Length >= 4 && head[head.Length - 1] == '\n' && head.ToString(head.Length - 4, 4) == "\r\n\r\n") return head.ToString();
        }
        return null;
    }

    public void Dispose() { m_Listener.Stop(); }
}
