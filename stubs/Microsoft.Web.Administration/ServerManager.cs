// Stand-in for IIS's Microsoft.Web.Administration, which cannot run here. It keeps application
// pools, sites, applications and bindings in an XML file shaped like IIS's applicationHost.config;
// the file is MIVILIN_IIS_CONFIG, or applicationHost.xml beside the program. CommitChanges writes
// it. Only the members that the program calls are here.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;

namespace Microsoft.Web.Administration
{
    public enum ObjectState { Starting, Started, Stopping, Stopped, Unknown }
    public enum StartMode { OnDemand, AlwaysRunning }
    public enum ManagedPipelineMode { Integrated, Classic }

    public class ServerManager : IDisposable
    {
        private readonly string _arquivo;
        private readonly XDocument _documento;

        public ServerManager()
        {
            _arquivo = Environment.GetEnvironmentVariable("MIVILIN_IIS_CONFIG");
            if (string.IsNullOrEmpty(_arquivo))
                _arquivo = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "applicationHost.xml");

            _documento = File.Exists(_arquivo) ? XDocument.Load(_arquivo) : new XDocument(new XElement("configuration"));
            var raiz = _documento.Root;
            ApplicationPools = new ApplicationPoolCollection(Filho(raiz, "applicationPools"));
            Sites = new SiteCollection(Filho(raiz, "sites"));
        }

        public ApplicationPoolCollection ApplicationPools { get; }
        public SiteCollection Sites { get; }

        public void CommitChanges() => _documento.Save(_arquivo);

        /// <summary>
        /// Dispose does nothing in this stub, unlike the real ServerManager, which releases the
        /// configuration resources it holds.
        /// </summary>
        public void Dispose() { }

        internal static XElement Filho(XElement pai, string nome)
        {
            var filho = pai.Element(nome);
            if (filho == null)
                pai.Add(filho = new XElement(nome));
            return filho;
        }
    }

    public abstract class ElementoConfiguracao
    {
        internal ElementoConfiguracao(XElement elemento) => Elemento = elemento;

        internal XElement Elemento { get; }

        /// <summary>
        /// Any attribute name is accepted here, and a null value removes the attribute, whereas the
        /// real configuration element checks names against the IIS schema and throws on an unknown
        /// one.
        /// </summary>
        public void SetAttributeValue(string nome, object valor) => Elemento.SetAttributeValue(nome, valor);

        internal string Atributo(string nome) => (string)Elemento.Attribute(nome);
    }

    public abstract class ColecaoConfiguracao<T> : IEnumerable<T> where T : ElementoConfiguracao
    {
        internal ColecaoConfiguracao(XElement elemento, string nomeItem)
        {
            Elemento = elemento;
            NomeItem = nomeItem;
        }

        internal XElement Elemento { get; }
        internal string NomeItem { get; }
        internal abstract T Criar(XElement item);

        public T this[int indice] => Criar(Elemento.Elements(NomeItem).ElementAt(indice));

        public void Clear() => Elemento.Elements(NomeItem).Remove();

        internal T Procurar(string atributo, string valor)
        {
            var item = Elemento.Elements(NomeItem).FirstOrDefault(e => string.Equals((string)e.Attribute(atributo), valor, StringComparison.OrdinalIgnoreCase));
            return item == null ? null : Criar(item);
        }

        internal T Adicionar(XElement item)
        {
            Elemento.Add(item);
            return Criar(item);
        }

        public IEnumerator<T> GetEnumerator() => Elemento.Elements(NomeItem).Select(Criar).ToList().GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public class ApplicationPoolCollection : ColecaoConfiguracao<ApplicationPool>
    {
        internal ApplicationPoolCollection(XElement elemento) : base(elemento, "add") { }

        internal override ApplicationPool Criar(XElement item) => new ApplicationPool(item);

        public ApplicationPool Add(string nome) => Adicionar(new XElement("add", new XAttribute("name", nome)));
    }

    public class ApplicationPool : ElementoConfiguracao
    {
        internal ApplicationPool(XElement elemento) : base(elemento) { }

        public string Name => Atributo("name");

        /// <summary>
        /// State here is only a stored "state" attribute, Started when it is absent or unparsable,
        /// whereas the real ApplicationPool.State reports the pool's live state from IIS.
        /// </summary>
        public ObjectState State => Enum.TryParse(Atributo("state"), out ObjectState estado) ? estado : ObjectState.Started;

        public string ManagedRuntimeVersion
        {
            get => Atributo("managedRuntimeVersion") ?? "";
            set => SetAttributeValue("managedRuntimeVersion", value);
        }

        public ManagedPipelineMode ManagedPipelineMode
        {
            get => Enum.TryParse(Atributo("managedPipelineMode"), out ManagedPipelineMode modo) ? modo : ManagedPipelineMode.Integrated;
            set => SetAttributeValue("managedPipelineMode", value);
        }

        public StartMode StartMode
        {
            get => Enum.TryParse(Atributo("startMode"), out StartMode modo) ? modo : StartMode.OnDemand;
            set => SetAttributeValue("startMode", value);
        }

        public ApplicationPoolRecycling Recycling => new ApplicationPoolRecycling(ServerManager.Filho(Elemento, "recycling"));
    }

    public class ApplicationPoolRecycling : ElementoConfiguracao
    {
        internal ApplicationPoolRecycling(XElement elemento) : base(elemento) { }

        public ApplicationPoolPeriodicRestart PeriodicRestart => new ApplicationPoolPeriodicRestart(ServerManager.Filho(Elemento, "periodicRestart"));
    }

    public class ApplicationPoolPeriodicRestart : ElementoConfiguracao
    {
        internal ApplicationPoolPeriodicRestart(XElement elemento) : base(elemento) { }

        public TimeSpan Time
        {
            get => TimeSpan.TryParse(Atributo("time"), out var tempo) ? tempo : TimeSpan.FromMinutes(1740);
            set => SetAttributeValue("time", value.ToString());
        }

        public ScheduleCollection Schedule => new ScheduleCollection(ServerManager.Filho(Elemento, "schedule"));
    }

    public class ScheduleCollection : ColecaoConfiguracao<Schedule>
    {
        internal ScheduleCollection(XElement elemento) : base(elemento, "add") { }

        internal override Schedule Criar(XElement item) => new Schedule(item);
    }

    public class Schedule : ElementoConfiguracao
    {
        internal Schedule(XElement elemento) : base(elemento) { }
    }

    public class SiteCollection : ColecaoConfiguracao<Site>
    {
        internal SiteCollection(XElement elemento) : base(elemento, "site") { }

        internal override Site Criar(XElement item) => new Site(item);

        public Site this[string nome] => Procurar("name", nome);

        public Site Add(string nome, string protocolo, string bindingInformation, string caminhoFisico)
        {
            long id = Elemento.Elements(NomeItem).Select(s => (long?)s.Attribute("id") ?? 0).DefaultIfEmpty(0).Max() + 1;
            var site = Adicionar(new XElement("site", new XAttribute("name", nome), new XAttribute("id", id), new XAttribute("serverAutoStart", true)));
            site.Applications.Add("/", caminhoFisico);
            site.Bindings.Add(bindingInformation, protocolo);
            return site;
        }
    }

    public class Site : ElementoConfiguracao
    {
        internal Site(XElement elemento) : base(elemento) { }

        public long Id => (long?)Elemento.Attribute("id") ?? 0;

        public string Name => Atributo("name");

        /// <summary>
        /// As with ApplicationPool.State, this reads a stored attribute that defaults to Started,
        /// not the site's live state as in IIS.
        /// </summary>
        public ObjectState State => Enum.TryParse(Atributo("state"), out ObjectState estado) ? estado : ObjectState.Started;

        public bool ServerAutoStart
        {
            get => (bool?)Elemento.Attribute("serverAutoStart") ?? true;
            set => SetAttributeValue("serverAutoStart", value);
        }

        public ApplicationCollection Applications => new ApplicationCollection(Elemento);

        public BindingCollection Bindings => new BindingCollection(ServerManager.Filho(Elemento, "bindings"));
    }

    public class ApplicationCollection : ColecaoConfiguracao<Application>
    {
        internal ApplicationCollection(XElement elemento) : base(elemento, "application") { }

        internal override Application Criar(XElement item) => new Application(item);

        public Application this[string caminho] => Procurar("path", caminho);

        public Application Add(string caminho, string caminhoFisico)
        {
            var aplicacao = Adicionar(new XElement("application", new XAttribute("path", caminho)));
            aplicacao.VirtualDirectories.Add("/", caminhoFisico);
            return aplicacao;
        }
    }

    public class Application : ElementoConfiguracao
    {
        internal Application(XElement elemento) : base(elemento) { }

        public string ApplicationPoolName
        {
            get => Atributo("applicationPool");
            set => SetAttributeValue("applicationPool", value);
        }

        public VirtualDirectoryCollection VirtualDirectories => new VirtualDirectoryCollection(Elemento);
    }

    public class VirtualDirectoryCollection : ColecaoConfiguracao<VirtualDirectory>
    {
        internal VirtualDirectoryCollection(XElement elemento) : base(elemento, "virtualDirectory") { }

        internal override VirtualDirectory Criar(XElement item) => new VirtualDirectory(item);

        public VirtualDirectory this[string caminho] => Procurar("path", caminho);

        public VirtualDirectory Add(string caminho, string caminhoFisico)
            => Adicionar(new XElement("virtualDirectory", new XAttribute("path", caminho), new XAttribute("physicalPath", caminhoFisico ?? "")));
    }

    public class VirtualDirectory : ElementoConfiguracao
    {
        internal VirtualDirectory(XElement elemento) : base(elemento) { }

        public string PhysicalPath
        {
            get => Atributo("physicalPath");
            set => SetAttributeValue("physicalPath", value);
        }
    }

    public class BindingCollection : ColecaoConfiguracao<Binding>
    {
        internal BindingCollection(XElement elemento) : base(elemento, "binding") { }

        internal override Binding Criar(XElement item) => new Binding(item);

        public Binding Add(string bindingInformation, string protocolo)
            => Adicionar(new XElement("binding", new XAttribute("protocol", protocolo), new XAttribute("bindingInformation", bindingInformation)));
    }

    public class Binding : ElementoConfiguracao
    {
        internal Binding(XElement elemento) : base(elemento) { }

        public string Protocol => Atributo("protocol");

        public string BindingInformation => Atributo("bindingInformation");

        /// <summary>The host name, the part after the second colon of "*:port:host".</summary>
        public string Host => BindingInformation?.Split(':').ElementAtOrDefault(2) ?? "";

        /// <summary>
        /// The hash is only kept as Base64 in the XML file here, whereas with the real class IIS
        /// also registers the certificate for the binding in HTTP.sys when the changes are
        /// committed.
        /// </summary>
        public byte[] CertificateHash
        {
            get => string.IsNullOrEmpty(Atributo("certificateHash")) ? null : Convert.FromBase64String(Atributo("certificateHash"));
            set => SetAttributeValue("certificateHash", value == null ? null : Convert.ToBase64String(value));
        }

        public string CertificateStoreName
        {
            get => Atributo("certificateStoreName");
            set => SetAttributeValue("certificateStoreName", value);
        }
    }
}
