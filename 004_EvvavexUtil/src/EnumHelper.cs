using System;

namespace Evvavex.Util
{
    /// <summary>
    /// Conversions between an enum value and its numeric id.
    /// </summary>
    public static class EnumHelper
    {
        public static T RetornaEnum<T>(int id) where T : struct, Enum => (T)Enum.ToObject(typeof(T), id);

        public static long RetornaIdDoEnumerado(Enum valor) => Convert.ToInt64(valor);
    }
}
