// Stand-in for the maker's utility library Ren9ve.Util (also named Jalritor.Util in older files),
// which no registry serves: the business-rule exception and the message box builder, with only
// the members the program calls.
using System;
using System.Windows.Forms;

namespace Ren9ve.Util.Forms.Menssagens
{
    /// <summary>
    /// A business rule was broken; its message is meant for the user.
    /// </summary>
    public class RegraDeNegocioException : Exception
    {
        public bool Erro { get; private set; }

        public RegraDeNegocioException(string message) : base(message) { }

        public RegraDeNegocioException(string message, Exception innerException) : base(message, innerException) { }

        /// <summary>Marks the exception as an error, so it is shown with the error icon.</summary>
        public RegraDeNegocioException asError()
        {
            Erro = true;
            return this;
        }
    }

    /// <summary>
    /// Fluent builder of a message box: choose the kind and buttons, then call notification.
    /// </summary>
    public class Notificator
    {
        private MessageBoxIcon _icone = MessageBoxIcon.Warning;
        private MessageBoxButtons _botoes = MessageBoxButtons.OK;

        public Notificator asInfo()
        {
            _icone = MessageBoxIcon.Information;
            return this;
        }

        public Notificator asError()
        {
            _icone = MessageBoxIcon.Error;
            return this;
        }

        public Notificator asButtonOK()
        {
            _botoes = MessageBoxButtons.OK;
            return this;
        }

        public DialogResult notification(string titulo, string mensagem)
            => MessageBox.Show(mensagem, titulo, _botoes, _icone);

        public DialogResult notification(string mensagem)
            => notification(_icone == MessageBoxIcon.Error ? "Erro" : "Atenção", mensagem);

        public DialogResult notification(RegraDeNegocioException ex)
        {
            if (ex.Erro)
                _icone = MessageBoxIcon.Error;
            return notification(ex.Message);
        }
    }
}
