using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.ServiceModel;

namespace Mivilin.WS_Atualizacao
{
    [DebuggerStepThrough]
    [GeneratedCode("System.ServiceModel", "4.0.0.0")]
    [EditorBrowsable(EditorBrowsableState.Advanced)]
    [MessageContract(WrapperName = "CriarBancoDadosNew", WrapperNamespace = "http://tempuri.org/", IsWrapped = true)]
    public class CriarBancoDadosNewRequest
    {
        [MessageHeader(Namespace = "http://tempuri.org/")]
        public Authentication Authentication = null;

        [MessageBodyMember(Order = 0, Namespace = "http://tempuri.org/")]
        public string BancoDados = null;

        [MessageBodyMember(Order = 1, Namespace = "http://tempuri.org/")]
        public string VersaoAplicacao = null;

        public CriarBancoDadosNewRequest() { }

        public CriarBancoDadosNewRequest(Authentication Authentication, string BancoDados, string VersaoAplicacao)
        {
            this.Authentication = Authentication;
            this.BancoDados = BancoDados;
            this.VersaoAplicacao = VersaoAplicacao;
        }
    }

    [DebuggerStepThrough]
    [GeneratedCode("System.ServiceModel", "4.0.0.0")]
    public class WS_AtualizacaoSoapClient : ClientBase<WS_AtualizacaoSoap>, WS_AtualizacaoSoap
    {
        public WS_AtualizacaoSoapClient() { }

        public WS_AtualizacaoSoapClient(string endpointConfigurationName) : base(endpointConfigurationName) { }

        public WS_AtualizacaoSoapClient(string endpointConfigurationName, string remoteAddress) : base(endpointConfigurationName, remoteAddress) { }

        public WS_AtualizacaoSoapClient(string endpointConfigurationName, EndpointAddress remoteAddress) : base(endpointConfigurationName, remoteAddress) { }

        public WS_AtualizacaoSoapClient(System.ServiceModel.Channels.Binding binding, EndpointAddress remoteAddress) : base(binding, remoteAddress) { }

        [EditorBrowsable(EditorBrowsableState.Advanced)]
        AtualizarResponse WS_AtualizacaoSoap.Atualizar(AtualizarRequest request)
        {
            return base.Channel.Atualizar(request);
        }

        public string Atualizar(Authentication Authentication)
        {
            AtualizarRequest inValue = new AtualizarRequest();
            inValue.Authentication = Authentication;
            AtualizarResponse retVal = ((WS_AtualizacaoSoap)(this)).Atualizar(inValue);
            return retVal.AtualizarResult;
        }

        [EditorBrowsable(EditorBrowsableState.Advanced)]
        AtualizarNewResponse WS_AtualizacaoSoap.AtualizarNew(AtualizarNewRequest request)
        {
            return base.Channel.AtualizarNew(request);
        }

        public string AtualizarNew(Authentication Authentication, string VersaoAplicacao)
        {
            AtualizarNewRequest inValue = new AtualizarNewRequest();
            inValue.Authentication = Authentication;
            inValue.VersaoAplicacao = VersaoAplicacao;
            AtualizarNewResponse retVal = ((WS_AtualizacaoSoap)(this)).AtualizarNew(inValue);
            return retVal.AtualizarNewResult;
        }

        [EditorBrowsable(EditorBrowsableState.Advanced)]
        CriarBancoDadosResponse WS_AtualizacaoSoap.CriarBancoDados(CriarBancoDadosRequest request)
        {
            return base.Channel.CriarBancoDados(request);
        }

        public string CriarBancoDados(Authentication Authentication, string BancoDados)
        {
            CriarBancoDadosRequest inValue = new CriarBancoDadosRequest();
            inValue.Authentication = Authentication;
            inValue.BancoDados = BancoDados;
            CriarBancoDadosResponse retVal = ((WS_AtualizacaoSoap)(this)).CriarBancoDados(inValue);
            return retVal.CriarBancoDadosResult;
        }

        [EditorBrowsable(EditorBrowsableState.Advanced)]
        CriarBancoDadosNewResponse WS_AtualizacaoSoap.CriarBancoDadosNew(CriarBancoDadosNewRequest request)
        {
            return base.Channel.CriarBancoDadosNew(request);
        }

        public string CriarBancoDadosNew(Authentication Authentication, string BancoDados, string VersaoAplicacao)
        {
            CriarBancoDadosNewRequest inValue = new CriarBancoDadosNewRequest();
            inValue.Authentication = Authentication;
            inValue.BancoDados = BancoDados;
            inValue.VersaoAplicacao = VersaoAplicacao;
            CriarBancoDadosNewResponse retVal = ((WS_AtualizacaoSoap)(this)).CriarBancoDadosNew(inValue);
            return retVal.CriarBancoDadosNewResult;
        }
    }
}
