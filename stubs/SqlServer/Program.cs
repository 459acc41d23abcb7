// Stand-in for SQL Server, which cannot run here. It speaks enough TDS 7.4 for System.Data.SqlClient
// (PRELOGIN without encryption, LOGIN7 with the SQL logins of logins.txt, SQL batches, the RPC
// sp_executesql, transaction requests) and keeps each database as a SQLite file <name>.db in its
// data folder (first argument or SQLSERVER_DADOS), through Mono's Mono.Data.Sqlite over Debian's
// libsqlite3. It listens on 127.0.0.1 at SQLSERVER_PORT (default 14330); a program's entry then
// names the server "127.0.0.1,14330". SQL-Server-only commands act on its own catalog,
// _catalogo.sqlite3 (see Catalogo.cs).
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;

namespace SqlServerStub
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            var dados = Path.GetFullPath(args.Length > 0 ? args[0] : Environment.GetEnvironmentVariable("SQLSERVER_DADOS") ?? "dados");
            var porta = int.TryParse(Environment.GetEnvironmentVariable("SQLSERVER_PORT"), out var p) ? p : 14330;
            var catalogo = new Catalogo(dados);

            var listener = new TcpListener(IPAddress.Loopback, porta);
            listener.Start();
            Console.WriteLine($"SQL Server stand-in em 127.0.0.1,{porta}, dados em {dados}");

            while (true)
            {
                var cliente = listener.AcceptTcpClient();
                new Thread(() =>
                {
                    try
                    {
                        using (cliente)
                            new Sessao(cliente.GetStream(), catalogo).Atender();
                    }
                    catch (Exception ex)
                    {
                        Console.WriteLine(ex);
                    }
                }) { IsBackground = true }.Start();
            }
        }
    }
}
