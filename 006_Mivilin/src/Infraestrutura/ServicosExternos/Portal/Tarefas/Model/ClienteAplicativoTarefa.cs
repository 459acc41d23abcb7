/*
 * A task assigned to an application serial, which may carry a version to update to and a reason
 * code.
 */
using Mivilin.Infraestrutura.ServicosExternos.Portal.VerificaVersao.Model;
using System;

namespace Mivilin.Infraestrutura.ServicosExternos.Portal.Tarefas.Model
{
    public class ClienteAplicativoTarefa
    {
        public long Cod { get; set; }
        public string Serial { get; set; }
        public string Tarefa { get; set; }
        public DateTime Data { get; set; }
        public VersaoAtualizar VersaoAtualizar { get; set; }
        /// <summary>
        /// Nullable, so a task may carry no update reason.
        /// </summary>
        public int? CodigoMotivoAtualizacao { get; set; }
        public string Mensagem { get; set; } 
    }
}
