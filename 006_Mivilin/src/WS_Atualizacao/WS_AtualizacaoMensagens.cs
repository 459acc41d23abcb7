using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.Runtime.Serialization;
using System.ServiceModel;
using System.Xml.Serialization;

namespace Mivilin.WS_Atualizacao
{
    /// <summary>
    /// SOAP header with the credentials the update web service checks. The DataContract
    /// attributes give the same XML where WCF writes headers with the DataContractSerializer
    /// (Mono).
    /// </summary>
    [GeneratedCode("System.Xml", "4.0.0.0")]
    [XmlType(Namespace = "http://tempuri.org/")]
    [DataContract(Namespace = "http://tempuri.org/")]
    public class Authentication
    {
        [XmlElement(Order = 0)]
        [DataMember(Order = 0)]
        public string UserName { get; set; }

        [XmlElement(Order = 1)]
        [DataMember(Order = 1)]
        public string Password { get; set; }
    }

    [DebuggerStepThrough]
    [GeneratedCode("System.ServiceModel", "4.0.0.0")]
    [EditorBrowsable(EditorBrowsableState.Advanced)]
    [MessageContract(WrapperName = "Atualizar", WrapperNamespace = "http://tempuri.org/", IsWrapped = true)]
    public class AtualizarRequest
    {
        [MessageHeader(Namespace = "http://tempuri.org/")]
        public Authentication Authentication = null;

        public AtualizarRequest() { }
    }

    [DebuggerStepThrough]
    [GeneratedCode("System.ServiceModel", "4.0.0.0")]
    [EditorBrowsable(EditorBrowsableState.Advanced)]
    [MessageContract(WrapperName = "AtualizarResponse", WrapperNamespace = "http://tempuri.org/", IsWrapped = true)]
    public class AtualizarResponse
    {
        [MessageBodyMember(Order = 0, Namespace = "http://tempuri.org/")]
        public string AtualizarResult = null;

        public AtualizarResponse() { }
    }

    [DebuggerStepThrough]
    [GeneratedCode("System.ServiceModel", "4.0.0.0")]
    [EditorBrowsable(EditorBrowsableState.Advanced)]
    [MessageContract(WrapperName = "AtualizarNew", WrapperNamespace = "http://tempuri.org/", IsWrapped = true)]
    public class AtualizarNewRequest
    {
        [MessageHeader(Namespace = "http://tempuri.org/")]
        public Authentication Authentication = null;

        [MessageBodyMember(Order = 0, Namespace = "http://tempuri.org/")]
        public string VersaoAplicacao = null;

        public AtualizarNewRequest() { }
    }

    [DebuggerStepThrough]
    [GeneratedCode("System.ServiceModel", "4.0.0.0")]
    [EditorBrowsable(EditorBrowsableState.Advanced)]
    [MessageContract(WrapperName = "AtualizarNewResponse", WrapperNamespace = "http://tempuri.org/", IsWrapped = true)]
    public class AtualizarNewResponse
    {
        [MessageBodyMember(Order = 0, Namespace = "http://tempuri.org/")]
        public string AtualizarNewResult = null;

        public AtualizarNewResponse() { }
    }

    [DebuggerStepThrough]
    [GeneratedCode("System.ServiceModel", "4.0.0.0")]
    [EditorBrowsable(EditorBrowsableState.Advanced)]
    [MessageContract(WrapperName = "CriarBancoDados", WrapperNamespace = "http://tempuri.org/", IsWrapped = true)]
    public class CriarBancoDadosRequest
    {
        [MessageHeader(Namespace = "http://tempuri.org/")]
        public Authentication Authentication = null;

        [MessageBodyMember(Order = 0, Namespace = "http://tempuri.org/")]
        public string BancoDados = null;

        public CriarBancoDadosRequest() { }
    }

    [DebuggerStepThrough]
    [GeneratedCode("System.ServiceModel", "4.0.0.0")]
    [EditorBrowsable(EditorBrowsableState.Advanced)]
    [MessageContract(WrapperName = "CriarBancoDadosResponse", WrapperNamespace = "http://tempuri.org/", IsWrapped = true)]
    public class CriarBancoDadosResponse
    {
        [MessageBodyMember(Order = 0, Namespace = "http://tempuri.org/")]
        public string CriarBancoDadosResult = null;

        public CriarBancoDadosResponse() { }
    }

    [DebuggerStepThrough]
    [GeneratedCode("System.ServiceModel", "4.0.0.0")]
    [EditorBrowsable(EditorBrowsableState.Advanced)]
    [MessageContract(WrapperName = "CriarBancoDadosNewResponse", WrapperNamespace = "http://tempuri.org/", IsWrapped = true)]
    public class CriarBancoDadosNewResponse
    {
        [MessageBodyMember(Order = 0, Namespace = "http://tempuri.org/")]
        public string CriarBancoDadosNewResult = null;

        public CriarBancoDadosNewResponse() { }
    }
}
