#!/usr/bin/env bash
# Starts the stand-in servers of stubs/ on 127.0.0.1, in the background, with sample data:
#   the portal and update web service stand-in (stubs/Portal) on PORTAL_PORT (8085), and
#   an FTP server (Debian's python3-pyftpdlib) on FTP_PORT (2121), user mivilin / mivilin, and
#   the SQL Server stand-in (stubs/SqlServer) on SQLSERVER_PORT (14330), login sa / Mivilin@123,
#   with a sample database ERP.
# Their state lives in STUBS_DADOS (default /tmp/mivilin-stubs): portal/ (copied from
# stubs/Portal/dados the first time), ftp/ and sqlserver/ (one SQLite file per database). A server already listening is left as it is.
set -euo pipefail
top="$(cd "$(dirname "$0")/.." && pwd)"
export STUBS_DADOS="${STUBS_DADOS:-/tmp/mivilin-stubs}"
export PORTAL_PORT="${PORTAL_PORT:-8085}"
FTP_PORT="${FTP_PORT:-2121}"
export SQLSERVER_PORT="${SQLSERVER_PORT:-14330}"

ouvindo() { (exec 3<>"/dev/tcp/127.0.0.1/$1") 2>/dev/null; }
esperar() { for _ in $(seq 1 100); do ouvindo "$1" && return 0; sleep 0.2; done; echo "servidor na porta $1 não iniciou" >&2; return 1; }

mkdir -p "$STUBS_DADOS/ftp"
if [[ ! -d "$STUBS_DADOS/portal" ]]; then
  cp -r "$top/stubs/Portal/dados" "$STUBS_DADOS/portal"
  # A sample version of the ERP (application code 1), of Mivilin itself (code 11) and of the
  # remote password-release server (code 31).
  mkdir -p "$STUBS_DADOS/portal/versoes/1" "$STUBS_DADOS/portal/versoes/11" "$STUBS_DADOS/portal/versoes/31"
  /usr/bin/python3 - "$STUBS_DADOS/portal/versoes" <<'PY'
import sys, zipfile
with zipfile.ZipFile(sys.argv[1] + "/1/[2.1.0]ERP.zip", "w") as z:
    z.writestr("bin/ERP.dll", "ERP 2.1.0")
    z.writestr("Web.config", "<configuration />")
with zipfile.ZipFile(sys.argv[1] + "/31/[1.1.0]ServidorLiberacaoRemota.zip", "w") as z:
    z.writestr("ServidorLiberacaoRemota.exe", "servidor 1.1.0")
    z.writestr("Web.config", "<configuration />")
PY
fi

if [[ ! -d "$STUBS_DADOS/sqlserver" ]]; then
  cp -r "$top/stubs/SqlServer/dados" "$STUBS_DADOS/sqlserver"
  /usr/bin/python3 - "$STUBS_DADOS/sqlserver/ERP.db" <<'PY'
import sys, sqlite3
db = sqlite3.connect(sys.argv[1])
db.executescript("""
CREATE TABLE TAB_ConfiguradorGeral (Cod INTEGER PRIMARY KEY, VersaoAtual NVARCHAR(20), Serial NVARCHAR(50), UsarControleSenhaLiberacao INT);
INSERT INTO TAB_ConfiguradorGeral VALUES (1, '2.0.0', '15-1', 0);
CREATE TABLE TAB_Versao (Cod INTEGER PRIMARY KEY, DataAtualizacao DATETIME, Versao NVARCHAR(20));
CREATE INDEX IX_TAB_Versao_Versao ON TAB_Versao (Versao);
CREATE TABLE TAB_Cidades (Cod INT PRIMARY KEY, CodCidadeIBGE INT, Estado NVARCHAR(2), Descricao NVARCHAR(100));
INSERT INTO TAB_Cidades VALUES (1, 4106902, 'PR', 'Curitiba');
CREATE TABLE TAB_Clientes (Cod INT PRIMARY KEY, Descricao NVARCHAR(100), NomeFantasia NVARCHAR(100), CNPJ NVARCHAR(20), CPF NVARCHAR(20), RG NVARCHAR(20),
  InscricaoEstadual NVARCHAR(20), CodCidades INT, Endereco NVARCHAR(100), EnderecoNumero NVARCHAR(10), EnderecoComplemento NVARCHAR(50), Bairro NVARCHAR(50),
  CEP NVARCHAR(10), Email NVARCHAR(100), OptantePeloSimples BIT, EvraLixEnvioContatos BIT);
CREATE TABLE TAB_ClientesInscricoes (CodClientes INT, Inscricao NVARCHAR(20));
CREATE TABLE TAB_Telefones (Tabela NVARCHAR(50), codCadastro INT, Descricao NVARCHAR(20));
CREATE TABLE TAB_NaturezaOperacaoGraos (CodNaturezaOperacao INT, Venda BIT, ComplementoDePreco BIT, DevolucaoVenda BIT);
CREATE TABLE TAB_Notas (Cod INT PRIMARY KEY, CodEmpresas INT, DataEmissao DATETIME, Valor DECIMAL(18,2), ValorDevolucao DECIMAL(18,2), VendaMercadorias BIT,
  PrestacaoServicos BIT, DevolucaoNotaOrigem BIT, Tipo INT, Situacao NVARCHAR(1), CodNaturezaOperacao INT);
""")
for i in range(1, 36):
    db.execute("INSERT INTO TAB_Clientes VALUES (?, ?, ?, ?, '', '', ?, 1, 'Rua A', ?, '', 'Centro', '80000-000', ?, ?, NULL)",
               (i, f"Cliente {i} Ltda", f"Cliente {i}", f"{i:014d}", "" if i % 2 else f"IE{i}", str(i), f"cliente{i}@exemplo.example", i % 2))
    db.execute("INSERT INTO TAB_ClientesInscricoes VALUES (?, ?)", (i, f"INS{i}"))
    db.execute("INSERT INTO TAB_Telefones VALUES ('TAB_Clientes', ?, ?)", (i, f"41 3000-{i:04d}"))
notas = [(1, 1, "2026-01-10 10:00:00", 100.0, 0.0, 1, 0, 0, 1, "N", 0), (2, 1, "2026-01-20 10:00:00", 50.0, 10.0, 1, 0, 0, 1, "N", 0),
         (3, 2, "2026-02-05 10:00:00", 70.0, 0.0, 0, 1, 0, 1, "N", 0), (4, 1, "2026-02-06 10:00:00", 999.0, 0.0, 1, 0, 0, 1, "C", 0)]
db.executemany("INSERT INTO TAB_Notas VALUES (?,?,?,?,?,?,?,?,?,?,?)", notas)
db.commit()
# The build database of the DevOps job (schema build. in SQL Server).
tfs = sqlite3.connect(sys.argv[1].replace("ERP.db", "TFS_Jalritor.db"))
tfs.executescript("""
CREATE TABLE tbl_definition (DefinitionId INT PRIMARY KEY, DefinitionName NVARCHAR(100), Deleted BIT);
CREATE TABLE tbl_Build (BuildId INT PRIMARY KEY, DefinitionId INT, BuildNumber NVARCHAR(50), FinishTime DATETIME, Status INT);
INSERT INTO tbl_definition VALUES (1, 'ERP_CI', 0);
INSERT INTO tbl_Build VALUES (40, 1, '\\20261201.1', '2026-12-01 10:00:00', 2);
INSERT INTO tbl_Build VALUES (41, 1, '\\20261213.1', '2026-12-13 10:00:00', 2);
INSERT INTO tbl_Build VALUES (42, 1, '\\20261213.2', NULL, 1);
""")
tfs.commit()
db.commit()
PY
fi

if ! ouvindo "$SQLSERVER_PORT"; then
  dotnet build "$top/stubs/SqlServer/SqlServer.csproj" -v q -nologo >/dev/null
  MONO_IOMAP=all nohup mono "$top/stubs/SqlServer/bin/Debug/net48/SqlServerStub.exe" "$STUBS_DADOS/sqlserver" > "$STUBS_DADOS/sqlserver.log" 2>&1 &
  esperar "$SQLSERVER_PORT"
fi

if ! ouvindo "$PORTAL_PORT"; then
  dotnet build "$top/stubs/Portal/Portal.csproj" -v q -nologo >/dev/null
  MONO_IOMAP=all nohup mono "$top/stubs/Portal/bin/Debug/net48/PortalStub.exe" "$STUBS_DADOS/portal" > "$STUBS_DADOS/portal.log" 2>&1 &
  esperar "$PORTAL_PORT"
fi

if ! ouvindo "$FTP_PORT"; then
  nohup /usr/bin/python3 -m pyftpdlib -i 127.0.0.1 -p "$FTP_PORT" -u mivilin -P mivilin -d "$STUBS_DADOS/ftp" -w > "$STUBS_DADOS/ftp.log" 2>&1 &
  esperar "$FTP_PORT"
fi
