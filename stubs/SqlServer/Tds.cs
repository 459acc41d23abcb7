// Stand-in for SQL Server (see Program.cs): reading and writing TDS 7.4 packets and tokens.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Sockets;
using System.Text;

namespace SqlServerStub
{
    /// <summary>Reads whole TDS messages (one or more packets) and writes replies in packets.</summary>
    public class TdsCanal
    {
        private const int TamanhoPacote = 4096;
        private readonly Stream _stream;

        public TdsCanal(NetworkStream stream) => _stream = stream;

        /// <summary>Status bits of the message's first packet (0x08/0x10: reset the connection).</summary>
        public byte Status;

        /// <summary>The next message: its packet type and its payload; null when the client left.</summary>
        public Tuple<byte, byte[]> Ler()
        {
            var payload = new MemoryStream();
            byte tipo = 0;
            bool primeiro = true;
            while (true)
            {
                var cabecalho = LerExato(8);
                if (cabecalho == null)
                    return null;
                tipo = cabecalho[0];
                if (primeiro)
                    Status = cabecalho[1];
                primeiro = false;
                int tamanho = (cabecalho[2] << 8) | cabecalho[3];
                var dados = LerExato(tamanho - 8);
                if (dados == null)
                    return null;
                payload.Write(dados, 0, dados.Length);
                if ((cabecalho[1] & 0x01) != 0)
                    return Tuple.Create(tipo, payload.ToArray());
            }
        }

        private byte[] LerExato(int n)
        {
            var buffer = new byte[n];
            int lidos = 0;
            while (lidos < n)
            {
                int r = _stream.Read(buffer, lidos, n - lidos);
                if (r <= 0)
                    return null;
                lidos += r;
            }
            return buffer;
        }

        public void Enviar(byte tipo, byte[] payload)
        {
            int offset = 0;
            byte pacote = 1;
            do
            {
                int n = Math.Min(TamanhoPacote - 8, payload.Length - offset);
                bool ultimo = offset + n >= payload.Length;
                // The SPID field is always 0x33 here, while SQL Server puts the session's own id
                // in every reply header.
                var cabecalho = new byte[] { tipo, (byte)(ultimo ? 1 : 0), (byte)((n + 8) >> 8), (byte)((n + 8) & 0xFF), 0, 0x33, pacote++, 0 };
                _stream.Write(cabecalho, 0, 8);
                _stream.Write(payload, offset, n);
                offset += n;
            } while (offset < payload.Length);
            _stream.Flush();
        }
    }

    /// <summary>Builds the tokens of a tabular reply.</summary>
    public class TdsResposta
    {
        public const ushort DoneMore = 0x01, DoneError = 0x02, DoneCount = 0x10;
        private static readonly byte[] Colacao = { 0x09, 0x04, 0xD0, 0x00, 0x34 };
        private readonly BinaryWriter _w;
        private readonly MemoryStream _ms = new MemoryStream();

        public TdsResposta() => _w = new BinaryWriter(_ms, Encoding.Unicode);

        public byte[] Bytes() => _ms.ToArray();

        private void BVarchar(string texto)
        {
            _w.Write((byte)texto.Length);
            _w.Write(Encoding.Unicode.GetBytes(texto));
        }

        private void Token(byte token, Action<BinaryWriter> conteudo)
        {
            var corpo = new MemoryStream();
            conteudo(new BinaryWriter(corpo, Encoding.Unicode));
            _w.Write(token);
            _w.Write((ushort)corpo.Length);
            _w.Write(corpo.ToArray());
        }

        public void LoginAck()
        {
            Token(0xAD, w =>
            {
                w.Write((byte)1);
                w.Write(new byte[] { 0x74, 0x00, 0x00, 0x04 });
                var nome = "Microsoft SQL Server";
                w.Write((byte)nome.Length);
                w.Write(Encoding.Unicode.GetBytes(nome));
                w.Write(new byte[] { 15, 0, 0x07, 0xD0 });
            });
        }

        public void EnvChange(byte tipo, string novo, string antigo)
        {
            Token(0xE3, w =>
            {
                w.Write(tipo);
                w.Write((byte)novo.Length);
                w.Write(Encoding.Unicode.GetBytes(novo));
                w.Write((byte)antigo.Length);
                w.Write(Encoding.Unicode.GetBytes(antigo));
            });
        }

        public void EnvChangeColacao()
        {
            Token(0xE3, w =>
            {
                w.Write((byte)7);
                w.Write((byte)Colacao.Length);
                w.Write(Colacao);
                w.Write((byte)0);
            });
        }

        /// <summary>Begin (8), commit (9) or rollback (10) of a transaction.</summary>
        public void EnvChangeTransacao(byte tipo, long descritor)
        {
            Token(0xE3, w =>
            {
                w.Write(tipo);
                if (tipo == 8)
                {
                    w.Write((byte)8);
                    w.Write(descritor);
                    w.Write((byte)0);
                }
                else
                {
                    w.Write((byte)0);
                    w.Write((byte)8);
                    w.Write(descritor);
                }
            });
        }

        public void Erro(int numero, byte classe, string mensagem, byte estado = 1)
        {
            Token(0xAA, w =>
            {
                w.Write(numero);
                w.Write(estado);
                w.Write(classe);
                w.Write((ushort)mensagem.Length);
                w.Write(Encoding.Unicode.GetBytes(mensagem));
                // The server name is fixed and the line number is always 1; SQL Server reports its
                // own name and the batch line of the error.
                var servidor = "MIVILIN-STUB";
                w.Write((byte)servidor.Length);
                w.Write(Encoding.Unicode.GetBytes(servidor));
                w.Write((byte)0);
                w.Write(1);
            });
        }

        public void Done(ushort status, long linhas, byte token = 0xFD)
        {
            _w.Write(token);
            _w.Write(status);
            // The current-command field is always 0xC1 (SELECT), whatever statement ran; SQL
            // Server reports the code of the actual command.
            _w.Write((ushort)0xC1);
            _w.Write(linhas);
        }

        public void ReturnStatus(int valor)
        {
            _w.Write((byte)0x79);
            _w.Write(valor);
        }

        /// <summary>A result set: column metadata, then the rows.</summary>
        public void Tabela(IList<Coluna> colunas, IEnumerable<object[]> linhas)
        {
            _w.Write((byte)0x81);
            _w.Write((ushort)colunas.Count);
            foreach (var c in colunas)
            {
                _w.Write(0);
                // Every column is flagged nullable with user type 0, whatever the table declares,
                // while SQL Server reports each column's real nullability and flags.
                _w.Write((ushort)0x0001);
                _w.Write(c.Tipo);
                if (c.Tipo == Coluna.NVarChar)
                {
                    // Text columns always go out as nvarchar(max) with one fixed collation and
                    // values in PLP chunks; SQL Server sends the declared length and the column's
                    // own collation.
                    _w.Write((ushort)0xFFFF);
                    _w.Write(Colacao);
                }
                else
                {
                    _w.Write(c.Tamanho);
                }
                BVarchar(c.Nome);
            }

            foreach (var linha in linhas)
            {
                _w.Write((byte)0xD1);
                for (int i = 0; i < colunas.Count; i++)
                    Valor(colunas[i], linha[i]);
            }
        }

        private void Valor(Coluna c, object valor)
        {
            bool nulo = valor == null || valor is DBNull;
            switch (c.Tipo)
            {
                case Coluna.NVarChar:
                    if (nulo)
                    {
                        _w.Write(ulong.MaxValue);
                        return;
                    }
                    var bytes = Encoding.Unicode.GetBytes(valor is DateTime d ? d.ToString("yyyy-MM-dd HH:mm:ss") : Convert.ToString(valor, System.Globalization.CultureInfo.InvariantCulture));
                    _w.Write((ulong)bytes.Length);
                    if (bytes.Length > 0)
                    {
                        _w.Write(bytes.Length);
                        _w.Write(bytes);
                    }
                    _w.Write(0);
                    return;
            }

            if (nulo)
            {
                _w.Write((byte)0);
                return;
            }
            _w.Write(c.Tamanho);
            switch (c.Tipo)
            {
                case Coluna.IntN:
                    var inteiro = Convert.ToInt64(valor);
                    if (c.Tamanho == 1) _w.Write((byte)inteiro);
                    else if (c.Tamanho == 2) _w.Write((short)inteiro);
                    else if (c.Tamanho == 4) _w.Write((int)inteiro);
                    else _w.Write(inteiro);
                    break;
                case Coluna.BitN:
                    _w.Write((byte)(Convert.ToBoolean(valor) ? 1 : 0));
                    break;
                case Coluna.FltN:
                    _w.Write(Convert.ToDouble(valor));
                    break;
                case Coluna.DateTimeN:
                    var data = valor is DateTime dt ? dt : DateTime.Parse(Convert.ToString(valor), System.Globalization.CultureInfo.InvariantCulture);
                    var dias = (data.Date - new DateTime(1900, 1, 1)).Days;
                    _w.Write(dias);
                    _w.Write((uint)Math.Round(data.TimeOfDay.TotalMilliseconds * 0.3));
                    break;
            }
        }
    }

    public class Coluna
    {
        public const byte IntN = 0x26, BitN = 0x68, FltN = 0x6D, DateTimeN = 0x6F, NVarChar = 0xE7;

        public string Nome;
        public byte Tipo;
        public byte Tamanho;

        /// <summary>The TDS type for a SQLite declared type, or else for a value.</summary>
        public static Coluna Para(string nome, string tipoDeclarado, object exemplo)
        {
            var t = (tipoDeclarado ?? "").ToLowerInvariant();
            if (t.Contains("bit") || t.Contains("bool")) return new Coluna { Nome = nome, Tipo = BitN, Tamanho = 1 };
            // Any date or time declaration becomes datetime with its 1/300 s precision, where SQL
            // Server keeps date, time and datetime2 apart.
            if (t.Contains("date") || t.Contains("time")) return new Coluna { Nome = nome, Tipo = DateTimeN, Tamanho = 8 };
            if (t.Contains("bigint")) return new Coluna { Nome = nome, Tipo = IntN, Tamanho = 8 };
            if (t.Contains("smallint")) return new Coluna { Nome = nome, Tipo = IntN, Tamanho = 2 };
            if (t.Contains("tinyint")) return new Coluna { Nome = nome, Tipo = IntN, Tamanho = 1 };
            if (t.Contains("int")) return new Coluna { Nome = nome, Tipo = IntN, Tamanho = 4 };
            // Decimal, numeric and money columns become float, so SqlClient returns double for
            // them here, where SQL Server would send decimal or money and give decimal.
            if (t.Contains("real") || t.Contains("floa") || t.Contains("doub") || t.Contains("dec") || t.Contains("num") || t.Contains("money"))
                return new Coluna { Nome = nome, Tipo = FltN, Tamanho = 8 };
            if (t.Contains("char") || t.Contains("text")) return new Coluna { Nome = nome, Tipo = NVarChar };

            switch (exemplo)
            {
                case long _: case int _: case short _: case byte _: return new Coluna { Nome = nome, Tipo = IntN, Tamanho = 8 };
                case bool _: return new Coluna { Nome = nome, Tipo = BitN, Tamanho = 1 };
                case double _: case float _: case decimal _: return new Coluna { Nome = nome, Tipo = FltN, Tamanho = 8 };
                case DateTime _: return new Coluna { Nome = nome, Tipo = DateTimeN, Tamanho = 8 };
                default: return new Coluna { Nome = nome, Tipo = NVarChar };
            }
        }
    }

    /// <summary>Reads the little-endian fields of a request payload.</summary>
    public class TdsLeitor
    {
        private readonly byte[] _b;
        public int Pos;

        public TdsLeitor(byte[] b, int pos = 0)
        {
            _b = b;
            Pos = pos;
        }

        public bool Fim => Pos >= _b.Length;
        public byte Byte() => _b[Pos++];
        public ushort UShort() { var v = BitConverter.ToUInt16(_b, Pos); Pos += 2; return v; }
        public int Int() { var v = BitConverter.ToInt32(_b, Pos); Pos += 4; return v; }
        public long Long() { var v = BitConverter.ToInt64(_b, Pos); Pos += 8; return v; }
        public byte[] Bytes(int n) { var v = new byte[n]; Array.Copy(_b, Pos, v, 0, n); Pos += n; return v; }
        public string Unicode(int caracteres) { var v = Encoding.Unicode.GetString(_b, Pos, caracteres * 2); Pos += caracteres * 2; return v; }

        /// <summary>Skips ALL_HEADERS (TDS 7.2+).</summary>
        public void PularCabecalhos() => Pos += BitConverter.ToInt32(_b, Pos);

        /// <summary>A value sent in PLP chunks; null for the PLP null.</summary>
        public byte[] Plp()
        {
            var total = (ulong)Long();
            if (total == ulong.MaxValue)
                return null;
            var ms = new MemoryStream();
            int parte;
            while ((parte = Int()) != 0)
                ms.Write(Bytes(parte), 0, parte);
            return ms.ToArray();
        }
    }
}
