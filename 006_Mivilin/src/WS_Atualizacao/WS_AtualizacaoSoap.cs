using System.CodeDom.Compiler;
using System.ServiceModel;

namespace Mivilin.WS_Atualizacao
{

    [GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [ServiceContractAttribute(ConfigurationName = "WS_Atualizacao.WS_AtualizacaoSoap")]
    public interface WS_AtualizacaoSoap
    {
        [OperationContractAttribute(Action = "http://tempuri.org/Atualizar", ReplyAction = "*")]
        [XmlSerializerFormatAttribute(SupportFaults = true)]
        AtualizarResponse Atualizar(AtualizarRequest request);

        [OperationContractAttribute(Action = "http://tempuri.org/AtualizarNew", ReplyAction = "*")]
        [XmlSerializerFormatAttribute(SupportFaults = true)]
        AtualizarNewResponse AtualizarNew(AtualizarNewRequest request);

        [OperationContractAttribute(Action = "http://tempuri.org/CriarBancoDados", ReplyAction = "*")]
        [XmlSerializerFormatAttribute(SupportFaults = true)]
        CriarBancoDadosResponse CriarBancoDados(CriarBancoDadosRequest request);

        [OperationContractAttribute(Action = "http://tempuri.org/CriarBancoDadosNew", ReplyAction = "*")]
        [XmlSerializerFormatAttribute(SupportFaults = true)]
        CriarBancoDadosNewResponse CriarBancoDadosNew(CriarBancoDadosNewRequest request);
    }
}
