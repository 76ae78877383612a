// Stand-in for SQL Server: a small TDS listener on 127.0.0.1 that answers the site's
// System.Data.SqlClient and runs the SQL in SQLite (Microsoft.Data.Sqlite).
// Usage: SqlServer <port> <sqlite data file> <db/schema.sql>
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.RegularExpressions;
using Microsoft.Data.Sqlite;

namespace SqlServerStandIn;

public static class Program
{
    public static int Main(string[] args)
    {
        if (args.Length < 3)
        {
            Console.Error.WriteLine("usage: SqlServer <port> <data file> <schema.sql>");
            return 2;
        }
        Encoding.RegisterProvider(CodePagesEncodingProvider.Instance);
        int port = int.Parse(args[0]);
        bool isNew = !File.Exists(args[1]);
        var db = new Database(args[1]);
        string[] batches = Regex.Split(File.ReadAllText(args[2]), @"^\s*GO\s*$", RegexOptions.Multiline | RegexOptions.IgnoreCase);
        foreach (string batch in batches)
        {
            if (db.DefineProcedure(batch) || !isNew) continue;
            db.Execute(batch, new List<SqliteParameter>(), _ => { }, (_, _) => { });
        }
        var listener = new TcpListener(IPAddress.Loopback, port);
        listener.Start();
        Console.WriteLine("SQL Server stand-in listening on 127.0.0.1:" + port);
        while (true)
        {
            TcpClient client = listener.AcceptTcpClient();
            new Thread(() => new TdsSession(client, db).Run()) { IsBackground = true }.Start();
        }
    }
}
