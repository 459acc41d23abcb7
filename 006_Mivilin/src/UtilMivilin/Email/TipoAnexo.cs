/*
 * Says whether an email attachment is given as a file path or as bytes.
 */
namespace Mivilin.UtilMivilin.Email
{
    public enum TipoAnexo
    {
        CaminhoAnexo,
        Bytes
    }
}
