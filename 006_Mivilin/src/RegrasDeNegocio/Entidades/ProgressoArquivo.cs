/*
 * Tracks a transfer's sent bytes against its total and start time, and derives percentage, average
 * speed and remaining time from them. Helpers turn speeds, durations and sizes into display text.
 * The derived values are recomputed on every read, so they change as BytesEnviados is updated and
 * as the clock moves.
 */
using System;

namespace Mivilin.Entidades
{
    public class ProgressoArquivo
    {
        public ProgressoArquivo(long totalBytes, DateTime inicioTransferencia)
        {
            TotalBytes = totalBytes;
            InicioTransferencia = inicioTransferencia;
        }

        public long TotalBytes { get; set; }

        public long BytesEnviados { get; set; }

        public DateTime InicioTransferencia { get; set; }

        /// <summary>
        /// Computed in double, so a TotalBytes of zero gives NaN or infinity instead of throwing.
        /// </summary>
        public double Progress => (double)BytesEnviados / TotalBytes * 100;

        /// <summary>
        /// Average since the start, not the current rate: 10 MB sent in 5 s reads as 2 MB/s.
        /// </summary>
        public double VelocidadeTransferencia => BytesEnviados / (DateTime.Now - InicioTransferencia).TotalSeconds;

        /// <summary>
        /// Example: 100 MB total, 60 MB sent at 2 MB/s leaves 20 seconds.
        /// </summary>
        public double ETA => VelocidadeTransferencia > 0 ? (TotalBytes - BytesEnviados) / VelocidadeTransferencia : double.PositiveInfinity;

        public string TransferSpeedToString()
        {
            if (VelocidadeTransferencia > 1024 * 1024)
                return $"{VelocidadeTransferencia / (1024 * 1024):0.00} MB/s";
            else if (VelocidadeTransferencia > 1024)
                return $"{VelocidadeTransferencia / 1024:0.00} KB/s";
            else
                return $"{VelocidadeTransferencia:0.00} B/s";
        }

        public string FormatTime(double seconds)
        {
            // Values above 359999 seconds, or non-finite ones, show as dashes; 3725 gives
            // "01:02:05".
            if (double.IsInfinity(seconds) || double.IsNaN(seconds) || seconds > 359999)
                return "--:--:--";

            var timeSpan = TimeSpan.FromSeconds(seconds);
            // Hours come from TotalHours, so durations past a day keep counting instead of
            // wrapping.
            return $"{(int)timeSpan.TotalHours:D2}:{timeSpan.Minutes:D2}:{timeSpan.Seconds:D2}";
        }

        /// <summary>
        /// Thresholds are inclusive: 1024 gives "1.00 KB", 1536 gives "1.50 KB" (with the culture's
        /// decimal separator) and 1023 gives "1023 B".
        /// </summary>
        public string FormatBytes(long bytes)
        {
            const long oneGB = 1024 * 1024 * 1024;
            const long oneMB = 1024 * 1024;
            const long oneKB = 1024;

            if (bytes >= oneGB)
                return $"{bytes / (double)oneGB:0.00} GB";
            else if (bytes >= oneMB)
                return $"{bytes / (double)oneMB:0.00} MB";
            else if (bytes >= oneKB)
                return $"{bytes / (double)oneKB:0.00} KB";
            else
                return $"{bytes} B";
        }
    }
}
