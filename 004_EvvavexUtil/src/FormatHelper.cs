using System;

namespace Evvavex.Util
{
    /// <summary>
    /// Dates and times as the text the screens, logs and schedules use.
    /// </summary>
    public static class FormatHelper
    {
        public enum FormatData
        {
            /// <summary>The current culture's short date, so DateTime.Parse reads it back.</summary>
            Padrao
        }

        public enum FormatHoraMinuto
        {
            /// <summary>dd/MM/yyyy HH:mm</summary>
            HoraMinuto,
            /// <summary>dd/MM/yyyy HH:mm:ss</summary>
            FormatDiaHora
        }

        public static string Data(DateTime data, FormatData formato) => data.ToString("d");

        public static string DataHora(DateTime data) => DataHora(data, FormatHoraMinuto.FormatDiaHora);

        public static string DataHora(DateTime data, FormatHoraMinuto formato)
            => data.ToString(formato == FormatHoraMinuto.HoraMinuto ? "dd/MM/yyyy HH:mm" : "dd/MM/yyyy HH:mm:ss");

        public static string DataHora(FormatHoraMinuto formato) => DataHora(DateTime.Now, formato);
    }
}
