/*
 * Holds an in-memory copy of the single configuration record from the XML repository.
 * InitializeCacheAsync fills the cache once, SalvarConfiguracaoAsync writes through to the
 * repository and replaces the cache, and ConfiguracaoAtual serves it to readers.
 */
using Mivilin.Entidades;
using Mivilin.Infraestrutura.Repositorio;
using Mivilin.RegrasDeNegocio.Interfaces;
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace Mivilin.RegrasDeNegocio
{
    public class ConfiguracaoManager : IConfiguracaoManager
    {
        private readonly IGenericXmlRepository<Configuracao> _repository;

        private Configuracao? _cachedConfig;

        private readonly SemaphoreSlim _initLock = new(1, 1);

        public ConfiguracaoManager(IGenericXmlRepository<Configuracao> repository)
        {
            _repository = repository;
        }

        public Configuracao ConfiguracaoAtual
        {
            get
            {
                // Before initialization, each read returns a fresh empty Configuracao, so changes
                // made to that instance are not kept.
                if (_cachedConfig == null)
                    return new();
                else
                    return _cachedConfig;
            }
        }

        public async Task InitializeCacheAsync()
        {
            if (_cachedConfig != null) return;

            await _initLock.WaitAsync().ConfigureAwait(false);

            try
            {
                // Rechecked under the lock so that callers who were waiting do not load the
                // repository a second time.
                if (_cachedConfig != null) return;

                var lista = await _repository.BuscarTodosAsync();
                // An empty store yields a default instance, so the cache is not left null after
                // this point.
                _cachedConfig = lista.FirstOrDefault() ?? new Configuracao();
            }
            finally
            {
                _initLock.Release();
            }
        }

        public async Task SalvarConfiguracaoAsync(Configuracao configuracao)
        {
            var lista = await _repository.BuscarTodosAsync();

            // Adds the first record when the store is empty; otherwise updates the stored one.
            // This path does not take the init lock.
            if (!lista.Any())
            {
                await _repository.AdicionarAsync(configuracao!);
            }
            else
            {
                await _repository.AtualizarAsync(configuracao!);
            }

            _cachedConfig = configuracao;
        }
    }
}
