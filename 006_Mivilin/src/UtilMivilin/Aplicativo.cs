/*
 * Defines the Aplicativo enum with explicit integer codes, and the MotivoAtualizacao enum whose
 * members carry Description attributes.
 */
namespace Mivilin.UtilMivilin
{
    /// <summary>
    /// Codes are explicit and not contiguous or in declaration order: for example, _1Clic is 15
    /// while _ERP_PDV_Sinc, declared earlier, is 26.
    /// </summary>
    public enum Aplicativo
    {
        _ERP = 1,
        _Mivilin = 11,
        _ERP_NFCe = 13,
        _ERP_PDV_Sinc = 26,
        _1Clic = 15,
        _1Clic_PDV = 17,
        _LMS = 16,
        _ServerPrint = 18,
        _AppPortal = 19,
        _Jalritor_Site = 20,
        _Jalritor_ERP_Importador = 22,
        _Jalritor_ERP_Mobile = 23,
        _Gerenciador_Comunicacao_Web = 24,
        _PortalCliente = 27,
        _1Clic_Chef_Mobile = 28,
        _1Clic_Balanca = 29,
        _1Clic_ChefFit = 30,
        _ServidorLiberacaoRemota = 31
    }

    public enum MotivoAtualizacao
    {
        /// <summary>
        /// The Description attribute text can be read through reflection, separately from the
        /// member name.
        /// </summary>
        [global::System.ComponentModel.Description("Atualização por demanda")]
        AtualizacaoPorDemanda = 0,

        [global::System.ComponentModel.Description("Versão anterior com erro")]
        VersaoAnteriorComErro = 1
    }
}
