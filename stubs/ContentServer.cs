// Stand-in for the game's content server, on 127.0.0.1: GET /APIs/higher_lower/database/<section>.json
// answers that file of its folder, any picture link a blank placeholder picture, anything else 404.
// The game's fixed URLs reach it through HTTP_PROXY=http://127.0.0.1:<port>.
// Start: dotnet run --project stubs -- [port (8765)] [folder (src/Resources/Data)]
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

public class ContentServer
{
    // A blank 1x1 PNG.
    static readonly byte[] picture = Convert.FromBase64String("iVBORw0KGgoAAAANSUhEUgAAAAEAAAABCAYAAAAfFcSJAAAADUlEQVR42mP8/5+hHgAHggJ/PchI7wAAAABJRU5ErkJggg==");
    public string folder;
    public readonly int port;
    readonly TcpListener listener;

    public ContentServer(string folder, int port = 0)
    {
        this.folder = folder;
        listener = new TcpListener(IPAddress.Loopback, port);
        listener.Start();
        this.port = ((IPEndPoint)listener.LocalEndpoint).Port;
        Task.Run(Accept);
    }

    async Task Accept()
    {
        while (true)
        {
            TcpClient client = await listener.AcceptTcpClientAsync();
            _ = Task.Run(() => Serve(client));
        }
    }

    void Serve(TcpClient client)
    {
        using (client)
        using (NetworkStream stream = client.GetStream())
        {
            StreamReader reader = new StreamReader(stream);
            string[] request = (reader.ReadLine() ?? "").Split(' ');
            while (!string.IsNullOrEmpty(reader.ReadLine())) { }
            string path = request.Length > 1 ? new Uri(new Uri("http://content-server.example"), request[1]).AbsolutePath : "";
            string file = Path.Combine(folder, Path.GetFileName(path));
            byte[] body = path.StartsWith("/APIs/higher_lower/database/") && File.Exists(file) ? File.ReadAllBytes(file)
                : path.StartsWith("/images/") ? picture : null;
            byte[] head = Encoding.ASCII.GetBytes((body == null ? "HTTP/1.1 404 Not Found" : "HTTP/1.1 200 OK") +
                "\r\nContent-Length: " + (body?.Length ?? 0) + "\r\nConnection: close\r\n\r\n");
            stream.Write(head);
            stream.Write(body ?? new byte[0]);
        }
    }

    static void Main(string[] args)
    {
        ContentServer server = new ContentServer(args.Length > 1 ? args[1] : "src/Resources/Data", args.Length > 0 ? int.Parse(args[0]) : 8765);
        Console.WriteLine("content server on http://127.0.0.1:" + server.port + "/ serving " + Path.GetFullPath(server.folder));
        Thread.Sleep(Timeout.Infinite);
    }
}
