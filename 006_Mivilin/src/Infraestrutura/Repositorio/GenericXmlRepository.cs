using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using System.Xml;
using System.Xml.Serialization;

namespace Mivilin.Infraestrutura.Repositorio
{
    /// <summary>
    /// Stores all entities of type T as a single XML list in one file. Every read loads the whole
    /// file and every write rewrites it.
    /// </summary>
    public class GenericXmlRepository<T> : IGenericXmlRepository<T> where T : class
    {
        private readonly string _caminhoArquivo;
        private readonly XmlSerializer _serializer;
        private readonly XmlSerializerNamespaces _namespaces;

        // SemaphoreSlim é o equivalente assíncrono do lock() em memória
        private readonly SemaphoreSlim _arquivoMutex = new SemaphoreSlim(1, 1);

        public GenericXmlRepository(string caminhoArquivo, string rootName)
        {
            _caminhoArquivo = caminhoArquivo;

            _serializer = new XmlSerializer(typeof(List<T>), new XmlRootAttribute(rootName));
            _namespaces = new XmlSerializerNamespaces();
            // The empty prefix mapping stops the serializer from adding the default xsi/xsd
            // namespace declarations to the root.
            _namespaces.Add("", "");
        }

        /// <summary>
        /// Entities are matched by a public instance property named exactly "Cod"; null if T has
        /// none.
        /// </summary>
        private PropertyInfo GetCodProperty()
        {
            return typeof(T).GetProperty("Cod", BindingFlags.Public | BindingFlags.Instance);
        }

        public async Task<List<T>> BuscarTodosAsync()
        {
            // A missing file counts as an empty repository.
            if (!File.Exists(_caminhoArquivo))
                return new List<T>();

            try
            {
                // Lê o arquivo para a memória rapidamente (async) para liberar o disco o mais rápido possível
                byte[] fileBytes;
                // FileShare.ReadWrite lets the read open the file even while another handle is
                // open for writing.
                using (var stream = new FileStream(_caminhoArquivo, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
                using (var ms = new MemoryStream())
                {
                    await stream.CopyToAsync(ms).ConfigureAwait(false);
                    fileBytes = ms.ToArray();
                }

                // An empty file yields an empty list rather than a deserialization error.
                if (fileBytes.Length == 0) return new List<T>();

                // O Deserializar do XML é CPU-bound (processamento), movemos pro ThreadPool usando Task.Run
                // A malformed file is an error, not an empty list, so no write replaces its records.
                return await Task.Run(() =>
                {
                    using (var ms = new MemoryStream(fileBytes))
                    {
                        return (List<T>)_serializer.Deserialize(ms);
                    }
                }).ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                Console.WriteLine($"[ERRO CRÍTICO] Não foi possível ler {_caminhoArquivo}: {ex.Message}");
                throw;
            }
        }

        public async Task<List<T>> BuscarAsync(Expression<Func<T, bool>> filtro)
        {
            // Não precisa de Task.Run aqui porque BuscarTodosAsync já trata isso por baixo dos panos
            var todaLista = await BuscarTodosAsync().ConfigureAwait(false);
            // Filtering happens in memory after the full file load; AsQueryable only lets the
            // expression be used here.
            return todaLista.AsQueryable().Where(filtro).ToList();
        }

        public async Task SalvarAsync(List<T> lista)
        {
            // Garante que apenas uma Thread mexa no arquivo por vez
            await _arquivoMutex.WaitAsync().ConfigureAwait(false);
            try
            {
                // FileMode.Create truncates the file before serialization, so a failure mid-write
                // leaves it partial or empty.
                using (var stream = new FileStream(_caminhoArquivo, FileMode.Create, FileAccess.Write, FileShare.None, 4096, true))
                {
                    // A serialização XML (escrita no XmlSerializer) é muito lenta, 
                    // rodamos em background do ThreadPool
                    await Task.Run(() => _serializer.Serialize(stream, lista, _namespaces)).ConfigureAwait(false);
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine($"[ERRO XML] Falha ao salvar o arquivo {_caminhoArquivo}: {ex.Message}");
                throw;
            }
            finally
            {
                _arquivoMutex.Release();
            }
        }

        /// <summary>
        /// For callers that already hold _arquivoMutex; calling SalvarAsync there would deadlock
        /// because the semaphore is not reentrant.
        /// </summary>
        private async Task SalvarSemLockAsync(List<T> lista)
        {
            using (var stream = new FileStream(_caminhoArquivo, FileMode.Create, FileAccess.Write, FileShare.None, 4096, true))
            {
                await Task.Run(() => _serializer.Serialize(stream, lista, _namespaces)).ConfigureAwait(false);
            }
        }

        public async Task AdicionarAsync(T item)
        {
            // Trava o acesso para que um 'AtualizarAsync' não muda o XML enquanto estamos no meio da operação abaixo
            await _arquivoMutex.WaitAsync().ConfigureAwait(false);
            try
            {
                var lista = await BuscarTodosAsync().ConfigureAwait(false);
                lista.Add(item);
                await SalvarSemLockAsync(lista).ConfigureAwait(false);
            }
            finally
            {
                _arquivoMutex.Release();
            }
        }

        /// <summary>
        /// Replaces the first item whose Cod equals the given one; an unknown Cod is ignored and
        /// nothing is saved. Read and save happen under the lock, like an add.
        /// </summary>
        public async Task AtualizarAsync(T item)
        {
            await _arquivoMutex.WaitAsync().ConfigureAwait(false);
            try
            {
                var lista = await BuscarTodosAsync().ConfigureAwait(false);

                var codProp = GetCodProperty();
                if (codProp == null) throw new InvalidOperationException("A Entidade deve ter a propriedade pública 'Cod'.");

                var itemCod = codProp.GetValue(item);
                var index = lista.FindIndex(i =>
                {
                    var iCod = codProp.GetValue(i);
                    // Equals on the boxed values requires the same runtime type; an int Cod never
                    // matches a long.
                    return iCod != null && iCod.Equals(itemCod);
                });

                if (index != -1)
                {
                    lista[index] = item;
                    await SalvarSemLockAsync(lista).ConfigureAwait(false);
                }
            }
            finally
            {
                _arquivoMutex.Release();
            }
        }

        /// <summary>
        /// Removes every item with a matching Cod and rewrites the file only if something was
        /// removed.
        /// </summary>
        public async Task ExcluirAsync(object cod)
        {
            await _arquivoMutex.WaitAsync().ConfigureAwait(false);
            try
            {
                var lista = await BuscarTodosAsync().ConfigureAwait(false);
                var codProp = GetCodProperty();
                if (codProp == null) throw new InvalidOperationException("A Entidade deve ter a propriedade pública 'Cod'.");

                var countRemoved = lista.RemoveAll(i =>
                {
                    var iCod = codProp.GetValue(i);
                    return iCod != null && iCod.Equals(cod);
                });

                if (countRemoved > 0)
                {
                    await SalvarSemLockAsync(lista).ConfigureAwait(false);
                }
            }
            finally
            {
                _arquivoMutex.Release();
            }
        }
    }
}
