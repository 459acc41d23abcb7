/*
 * Reports to the portal the local backup hours for a serial. They are sent as a JSON object with
 * Serial and HorasBakcupLocal properties, under a basic header built from the customer's portal
 * token. Customer code 1000 returns without any request. A non-empty Erro in the reply, or any
 * exception, is rethrown as a RegraDeNegocioException holding only the message.
 */
using Jalritor.Util.API;
using Jalritor.Util.API.Entidades;
using Jalritor.Util.Forms.Menssagens;
using System;

namespace Mivilin.RegrasDeNegocio.Servicos
{
    class HorasBackupLocal : ServicosApi
    {
        public void Enviar(int CodCliente,
            String Serial,
            String HorasBackupLocal)
        {
            try
            {
                if (CodCliente == 1000)
                    return;

                TokenInterno tokenInterno = new TokenInterno();
                string tokenPortal = tokenInterno.GerarTokenPortal(CodCliente);

                Comunicacao con = new Comunicacao(UrlAppPortal,
                UrlHorasBakcupLocal,
                UrlAppPortal_Alternativa).asAuthenticationHeaderBasic(tokenPortal);

                HorasBackup horas = new HorasBackup();
                horas.Serial = Serial;
                horas.HorasBakcupLocal = HorasBackupLocal;

                String json = Jalritor.Util.SerializacaoHelper.JsonSerialize(horas);

                String retorno = con.PostJsonAsync(json);
                RetornoApi objRetorno = Jalritor.Util.SerializacaoHelper.JsonDeserialize<RetornoApi>(retorno);

                if (!String.IsNullOrEmpty(objRetorno.Erro))
                    throw new RegraDeNegocioException(objRetorno.Erro);
            }
            catch (Exception e)
            {
                throw new RegraDeNegocioException(e.Message);
            }
        }

        /// <summary>
        /// The property name HorasBakcupLocal becomes the JSON key, so renaming it changes the body
        /// that is sent.
        /// </summary>
        internal class HorasBackup
        {
            public String Serial { get; set; }
            public String HorasBakcupLocal { get; set; }
        }
    }
}
