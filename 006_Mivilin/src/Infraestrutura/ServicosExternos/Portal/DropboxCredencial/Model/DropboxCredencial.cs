/*
 * Dropbox app credentials and folder settings returned by the portal. The string values are fixed
 * once the object is built, while the two send flags stay writable.
 */
namespace Mivilin.Infraestrutura.ServicosExternos.Portal.DropboxCredencial.Model
{
    public class DropboxCredencial
    {
        /// <summary>
        /// This is the only constructor, so every value must be supplied at creation; the string
        /// properties have private setters and cannot be changed later.
        /// </summary>
        public DropboxCredencial(string dropboxAppKey, string dropboxAppSecret, string dropboxAccessToken, string dropboxRefreshToken, string dropboxFolderVersion, string dropboxFolderBackup, string dropboxFolderBackupFila, bool dropboxEnviarBackupClientes, bool dropboxEnviarVersao)
        {
            DropboxAppKey = dropboxAppKey;
            DropboxAppSecret = dropboxAppSecret;
            DropboxAccessToken = dropboxAccessToken;
            DropboxRefreshToken = dropboxRefreshToken;
            DropboxFolderVersion = dropboxFolderVersion;
            DropboxFolderBackup = dropboxFolderBackup;
            DropboxFolderBackupFila = dropboxFolderBackupFila;
            DropboxEnviarBackupClientes = dropboxEnviarBackupClientes;
            DropboxEnviarVersao = dropboxEnviarVersao;
        }

        public string DropboxAppKey { get; private set; }
        public string DropboxAppSecret { get; private set; }
        public string DropboxAccessToken { get; private set; }
        public string DropboxRefreshToken { get; private set; }
        public string DropboxFolderVersion { get; private set; }
        public string DropboxFolderBackup { get; private set; }
        public string DropboxFolderBackupFila { get; private set; }
        /// <summary>
        /// Unlike the values above, both flags have public setters and can be changed after
        /// construction.
        /// </summary>
        public bool DropboxEnviarBackupClientes { get; set; }
        public bool DropboxEnviarVersao { get; set; }
    }
}
