// Stand-in for SQL Server (see Program.cs): one client connection.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Sockets;
using System.Text;

namespace SqlServerStub
{
    public class Sessao
    {
        private readonly TdsCanal _canal;
        private readonly Catalogo _catalogo;
        private string _bancoLogin = "master";
        private Execucao _execucao;
        private long _transacao;

        public Sessao(NetworkStream stream, Catalogo catalogo)
        {
            _canal = new TdsCanal(stream);
            _catalogo = catalogo;
        }

        public void Atender()
        {
            try
            {
                Tuple<byte, byte[]> mensagem;
                while ((mensagem = _canal.Ler()) != null)
                {
                    // A pooled connection asks for a reset: back to its login database.
                    if ((_canal.Status & 0x18) != 0 && _execucao != null)
                        _execucao.Usar(_bancoLogin);

                    switch (mensagem.Item1)
                    {
                        case 0x12: PreLogin(); break;
                        case 0x10: if (!Login(mensagem.Item2)) return; break;
                        case 0x01: Lote(mensagem.Item2); break;
                        case 0x03: Rpc(mensagem.Item2); break;
                        case 0x0E: Transacao(mensagem.Item2); break;
                        case 0x06:
                            var atencao = new TdsResposta();
                            atencao.Done(0x20, 0);
                            _canal.Enviar(0x04, atencao.Bytes());
                            break;
                    }
                }
            }
            finally
            {
                _execucao?.Dispose();
            }
        }

        /// <summary>Version 15.0 and no encryption: the login then comes in clear.</summary>
        private void PreLogin()
        {
            var ms = new MemoryStream();
            // Encryption value 2 (not supported) is sent whatever the client asks, so a client
            // that requires encryption cannot connect here; SQL Server can agree on TLS instead.
            var opcoes = new[] { new byte[] { 0x0F, 0x00, 0x07, 0xD0, 0x00, 0x00 }, new byte[] { 0x02 }, new byte[] { 0x00 }, new byte[0], new byte[] { 0x00 } };
            int offset = opcoes.Length * 5 + 1;
            for (int i = 0; i < opcoes.Length; i++)
            {
                ms.WriteByte((byte)i);
                ms.WriteByte((byte)(offset >> 8));
                ms.WriteByte((byte)offset);
                ms.WriteByte(0);
                ms.WriteByte((byte)opcoes[i].Length);
                offset += opcoes[i].Length;
            }
            ms.WriteByte(0xFF);
            foreach (var o in opcoes)
                ms.Write(o, 0, o.Length);
            _canal.Enviar(0x04, ms.ToArray());
        }

        private bool Login(byte[] p)
        {
            string Campo(int posicao)
            {
                int offset = BitConverter.ToUInt16(p, posicao), tamanho = BitConverter.ToUInt16(p, posicao + 2);
                return Encoding.Unicode.GetString(p, offset, tamanho * 2);
            }

            var usuario = Campo(40);
            var senhaBytes = new byte[BitConverter.ToUInt16(p, 46) * 2];
            Array.Copy(p, BitConverter.ToUInt16(p, 44), senhaBytes, 0, senhaBytes.Length);
            for (int i = 0; i < senhaBytes.Length; i++)
            {
                var b = (byte)(senhaBytes[i] ^ 0xA5);
                senhaBytes[i] = (byte)((b << 4) | (b >> 4));
            }
            var senha = Encoding.Unicode.GetString(senhaBytes);
            var banco = Campo(68);
            if (!string.IsNullOrEmpty(banco))
                _bancoLogin = banco;

            var r = new TdsResposta();
            if (!_catalogo.LoginValido(usuario, senha))
            {
                r.Erro(18456, 14, $"Login failed for user '{usuario}'.");
                r.Done(TdsResposta.DoneError, 0);
                _canal.Enviar(0x04, r.Bytes());
                return false;
            }
            if (!_catalogo.Existe(_bancoLogin))
            {
                r.Erro(4060, 11, $"Cannot open database \"{_bancoLogin}\" requested by the login. The login failed.");
                r.Done(TdsResposta.DoneError, 0);
                _canal.Enviar(0x04, r.Bytes());
                return false;
            }

            _execucao = new Execucao(_catalogo, _bancoLogin);
            r.EnvChange(1, _bancoLogin, "master");
            r.EnvChangeColacao();
            r.EnvChange(2, "us_english", "");
            r.LoginAck();
            // The packet size is always answered as 4096 and the size asked for in LOGIN7 is
            // ignored, where SQL Server normally grants the client's size; TdsCanal also cuts
            // replies at 4096.
            r.EnvChange(4, "4096", "4096");
            r.Done(0, 0);
            _canal.Enviar(0x04, r.Bytes());
            return true;
        }

        private void Lote(byte[] p)
        {
            var leitor = new TdsLeitor(p);
            leitor.PularCabecalhos();
            var sql = Encoding.Unicode.GetString(p, leitor.Pos, p.Length - leitor.Pos);
            var r = new TdsResposta();
            _execucao.Executar(r, sql, new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase), false);
            _canal.Enviar(0x04, r.Bytes());
        }

        /// <summary>sp_executesql: the statement, its declarations, then the values.</summary>
        private void Rpc(byte[] p)
        {
            var leitor = new TdsLeitor(p);
            leitor.PularCabecalhos();
            var tamanhoNome = leitor.UShort();
            var procedimento = tamanhoNome == 0xFFFF ? (leitor.UShort() == 10 ? "sp_executesql" : "?") : leitor.Unicode(tamanhoNome);
            leitor.UShort();

            var valores = new List<KeyValuePair<string, object>>();
            while (!leitor.Fim)
            {
                var nome = leitor.Unicode(leitor.Byte());
                leitor.Byte();
                valores.Add(new KeyValuePair<string, object>(nome, LerParametro(leitor)));
            }

            var r = new TdsResposta();
            // Only sp_executesql is run. Any other procedure, system ones such as sp_prepare
            // included, gets error 2812 here, while SQL Server would run it.
            if (!procedimento.Equals("sp_executesql", StringComparison.OrdinalIgnoreCase) || valores.Count == 0)
            {
                r.Erro(2812, 16, $"Could not find stored procedure '{procedimento}'.");
                r.Done(TdsResposta.DoneError, 0, 0xFE);
            }
            else
            {
                var parametros = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
                for (int i = 2; i < valores.Count; i++)
                    parametros[valores[i].Key] = valores[i].Value;
                bool ok = _execucao.Executar(r, Convert.ToString(valores[0].Value), parametros, true);
                r.ReturnStatus(ok ? 0 : 1);
                r.Done(ok ? (ushort)0 : TdsResposta.DoneError, 0, 0xFE);
            }
            _canal.Enviar(0x04, r.Bytes());
        }

        private static object LerParametro(TdsLeitor l)
        {
            var tipo = l.Byte();
            switch (tipo)
            {
                case 0xE7: case 0xEF: case 0xA7: case 0xAF:
                {
                    var maximo = l.UShort();
                    l.Bytes(5);
                    var unicode = tipo == 0xE7 || tipo == 0xEF;
                    var bytes = LerVariavel(l, maximo);
                    // Non-Unicode strings are decoded as UTF-8 here, not by the code page of their
                    // collation as SQL Server does.
                    return bytes == null ? (object)DBNull.Value : (unicode ? Encoding.Unicode.GetString(bytes) : Encoding.UTF8.GetString(bytes));
                }
                case 0xA5: case 0xAD:
                {
                    return (object)LerVariavel(l, l.UShort()) ?? DBNull.Value;
                }
                case 0x6A: case 0x6C:
                {
                    l.Byte();
                    l.Byte();
                    var escala = l.Byte();
                    var tamanho = l.Byte();
                    if (tamanho == 0)
                        return DBNull.Value;
                    var positivo = l.Byte() == 1;
                    var magnitude = l.Bytes(tamanho - 1);
                    decimal valor = 0;
                    for (int i = magnitude.Length - 1; i >= 0; i--)
                        valor = valor * 256 + magnitude[i];
                    for (int i = 0; i < escala; i++)
                        valor /= 10;
                    return positivo ? valor : -valor;
                }
                case 0x2A:
                {
                    var escala = l.Byte();
                    var tamanho = l.Byte();
                    if (tamanho == 0)
                        return DBNull.Value;
                    var bytes = l.Bytes(tamanho);
                    long unidades = 0;
                    for (int i = tamanho - 4; i >= 0; i--)
                        unidades = unidades * 256 + bytes[i];
                    int dias = bytes[tamanho - 3] | (bytes[tamanho - 2] << 8) | (bytes[tamanho - 1] << 16);
                    return new DateTime(1, 1, 1).AddDays(dias).AddTicks(unidades * (long)Math.Pow(10, 7 - escala));
                }
                default:
                {
                    // Fixed-length "N" types: INTN, BITN, FLTN, MONEYN, DATETIMN, GUIDN.
                    l.Byte();
                    var tamanho = l.Byte();
                    if (tamanho == 0)
                        return DBNull.Value;
                    var bytes = l.Bytes(tamanho);
                    switch (tipo)
                    {
                        case 0x26: return tamanho == 1 ? bytes[0] : tamanho == 2 ? BitConverter.ToInt16(bytes, 0) : tamanho == 4 ? BitConverter.ToInt32(bytes, 0) : BitConverter.ToInt64(bytes, 0);
                        case 0x68: return bytes[0] != 0;
                        case 0x6D: return tamanho == 4 ? BitConverter.ToSingle(bytes, 0) : BitConverter.ToDouble(bytes, 0);
                        case 0x6F:
                            var data = new DateTime(1900, 1, 1).AddDays(BitConverter.ToInt32(bytes, 0));
                            return data.AddMilliseconds(BitConverter.ToUInt32(bytes, 4) / 0.3);
                        case 0x24: return new Guid(bytes);
                        default: return bytes;
                    }
                }
            }
        }

        /// <summary>A variable-length value: PLP chunks for the max types, else a USHORT length; null for NULL.</summary>
        private static byte[] LerVariavel(TdsLeitor l, ushort maximo)
        {
            if (maximo == 0xFFFF)
                return l.Plp();
            var tamanho = l.UShort();
            return tamanho == 0xFFFF ? null : l.Bytes(tamanho);
        }

        /// <summary>Transaction manager requests: begin (5), commit (7), rollback (8).</summary>
        private void Transacao(byte[] p)
        {
            var leitor = new TdsLeitor(p);
            leitor.PularCabecalhos();
            var pedido = leitor.UShort();
            var r = new TdsResposta();
            // Save point and any other request not listed only get a DONE here, and the isolation
            // level and name sent with a begin are not read; SQL Server acts on them.
            switch (pedido)
            {
                case 5:
                    _execucao.Sql("BEGIN");
                    _transacao++;
                    r.EnvChangeTransacao(8, _transacao);
                    break;
                case 7:
                    _execucao.Sql("COMMIT");
                    r.EnvChangeTransacao(9, _transacao);
                    break;
                case 8:
                    _execucao.Sql("ROLLBACK");
                    r.EnvChangeTransacao(10, _transacao);
                    break;
            }
            r.Done(0, 0);
            _canal.Enviar(0x04, r.Bytes());
        }
    }
}
