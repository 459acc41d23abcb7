using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;

namespace Evvavex.Util
{
    public static class ConversorHelper
    {
        #region Método para conversão para String

        /// <summary>
        /// Converte um valor para String ou vazio caso não der certo a conversão ou o valor for nulo
        /// </summary>
        /// <param name="value">Valor para converter numa String</param>
        public static string String(object value)
        {
            // Null and DBNull both become an empty string, so callers never get null back.
            return value == DBNull.Value || value == null ? string.Empty : value.ToString();
        }

        /// <summary>
        /// Converte um valor para Array de Byte
        /// </summary>
        /// <param name="value">Valor para converter num Array de Byte</param>
        public static byte[] StringToByteArray(string value, Encoding encoding)
        {
            // The encoding must be given. Null text makes GetBytes throw ArgumentNullException.
            return encoding.GetBytes(value);
        }

        #endregion
        #region Método para conversão para Decimal

        /// <summary>
        /// Converte um valor para decimal absoluto, ou seja, sempre será convertido para um valor positivo
        /// </summary>
        /// <param name="Valor">Valor  que será convertido</param>
        public static decimal Absoluto(decimal? Valor)
        {
            // A null value counts as 0 before the absolute value is taken.
            return Math.Abs(Decimal(Valor));
        }

        #endregion
        #region Métodos para conversão para Bool

        /// <summary>
        /// Converte um valor para Bool ou false caso de algum erro
        /// Aceito de conversão: 0 = false, 1 = true, "true", "false" ou númerico (0 = false, != 0 = true)
        /// </summary>
        /// <param name="value">Valor para converter em Bool</param>
        public static bool Bool(bool? value)
        {
            return value.HasValue ? value.Value : false;
        }

        /// <summary>
        /// Converte um valor para Bool ou false caso de algum erro
        /// Aceito de conversão: 0 = false, 1 = true, "true", "false" ou númerico (0 = false, != 0 = true)
        /// </summary>
        /// <param name="value">Valor para converter em Bool</param>
        public static bool Bool(string value) => ConvertBool(value);

        /// <summary>
        /// Converte um valor para Bool ou false caso de algum erro
        /// Aceito de conversão: 0 = false, 1 = true, "true", "false" ou númerico (0 = false, != 0 = true)
        /// </summary>
        /// <param name="value">Valor para converter em Bool</param>
        public static bool Bool(object value)
        {
            // DBNull and null become false. Everything else is judged by its text, so a boxed 2 or
            // "2" gives true.
            return value == null || value == DBNull.Value ? false : ConvertBool(value.ToString());
        }

        private static bool ConvertBool(string value)
        {
            // "0" and "1" are checked before the general integer parse, with the same result
            // either way. Empty or whitespace text counts as false.
            if (string.IsNullOrWhiteSpace(value) || value == "0")
                return false;
            else if (value == "1")
                return true;
            else if (int.TryParse(value, out int resultado))
                return resultado != 0;
            else if (bool.TryParse(value, out bool resultadoBool))
                return resultadoBool;

            return false;
        }
        #endregion
        #region Métodos para conversão para Byte

        /// <summary>
        /// Converte um valor para Byte ou 0 caso de algum erro
        /// </summary>
        /// <param name="value">Valor para converter em byte</param>
        public static byte Byte(string value)
        {
            byte resultado = 0;
            // Text outside 0–255, or text that is not an integer, gives 0.
            return (byte)(byte.TryParse(value, out resultado) ? resultado : 0);
        }

        /// <summary>
        /// Converte um valor para Byte ou 0 caso de algum erro
        /// </summary>
        /// <param name="value">Valor para converter em byte</param>
        public static byte Byte(object value)
        {
            // Null and DBNull give 0. Other values go through Convert.ToByte, which throws for
            // text it cannot parse or for values outside 0–255.
            return value == null || value == DBNull.Value ? Convert.ToByte(0) : Convert.ToByte(value);
        }

        /// <summary>
        /// Converte um valor para Byte ou 0 caso de algum erro
        /// </summary>
        /// <param name="value">Valor para converter em byte</param>
        public static byte Byte(decimal value) => decimal.ToByte(value);

        /// <summary>
        /// Converte um valor para Byte ou 0 caso de algum erro
        /// </summary>
        /// <param name="value">Valor para converter em byte</param>
        public static byte Byte(bool value) => Convert.ToByte(value);

        #endregion
        #region Métodos para conversão para decimal
        /// <summary>
        /// Converte um valor para decimal ou 0 caso de algum erro
        /// </summary>
        /// <param name="value">Valor para converter em decimal</param>
        public static decimal Decimal(decimal? value) => value.HasValue ? value.Value : decimal.Zero;

        /// <summary>
        /// Converte um valor para decimal ou 0 caso de algum erro
        /// </summary>
        /// <param name="value">Valor para converter em decimal</param>
        public static decimal Decimal(string value)
        {
            decimal resultado = default(decimal);
            // Parsing follows the current culture, so the decimal and group separators depend on
            // the running thread. Text that does not parse gives 0.
            return decimal.TryParse(value, out resultado) ? resultado : decimal.Zero;
        }

        /// <summary>
        /// Converte um valor para decimal ou 0 caso de algum erro
        /// </summary>
        /// <param name="value">Valor para converter em decimal</param>
        public static decimal Decimal(int value) => Decimal(value.ToString());

        /// <summary>
        /// Converte um valor para decimal ou 0 caso de algum erro
        /// </summary>
        /// <param name="value">Valor para converter em decimal</param>
        public static decimal Decimal(int? value) => Decimal(Int(value));

        /// <summary>
        /// Converte um valor para decimal ou 0 caso de algum erro
        /// </summary>
        /// <param name="value">Valor para converter em decimal</param>
        public static decimal Decimal(object value)
        {
            // Null, DBNull and blank text all give 0. Convert.ToDecimal throws for non-numeric
            // text.
            return value == null || value == DBNull.Value || string.IsNullOrWhiteSpace(value.ToString())
                                ? decimal.Zero : Convert.ToDecimal(value);
        }

        /// <summary>
        /// Converte um valor para decimal ou 0 caso de algum erro (separador decimal é o ponto)
        /// </summary>
        /// <param name="value">Valor para converter em decimal</param>
        public static decimal Decimal_SeparadorPonto(string value)
        {
            // Null gives 0 here, and other text that does not parse gives 0 in Decimal(string).
            if (value == null)
                return decimal.Zero;

            // Turns point-decimal text into comma-decimal text by removing commas and then turning
            // points into commas. For example, "1,234.56" → "1234,56". The parse that follows then
            // depends on a comma-decimal culture.
            value = value.Replace(",", "").Replace(".", ",");

            return Decimal(value);
        }

        /// <summary>
        /// Converte um valor para decimal seguindo as regras da norma ABNT NBR 5891
        /// </summary>
        /// <param name="value">Valor para converter em decimal</param>
        public static decimal DecimalABNT(decimal value)
        {
            // Formats with exactly four decimal places and finds the separator by looking for a
            // comma, so this relies on a culture whose decimal separator is a comma. The four
            // digits after it drive the rounding rules below.
            string retorno = value.ToString("0.0000");
            int posicaoVirgula = retorno.IndexOf(",");
            string valoresDepoisVirgula = retorno.Substring(posicaoVirgula + 1);

            // Rounding to two places by the rules below. Digits after the comma are d1 d2 d3 d4.
            // If d3 d4 is "00", the value is already exact. If d3 < 5, it truncates. If d3 > 5, it
            // rounds up. If d3 == 5, an odd d2 rounds up; otherwise d4 == 0 truncates and anything
            // else rounds up. Examples: 1,2350 → 1,24; 1,2450 → 1,24; 1,2451 → 1,25.
            if (valoresDepoisVirgula.Substring(2, 2).Equals("00"))
                return Decimal(Decimal(retorno).ToString("0.00"));
            else if (Int(valoresDepoisVirgula.Substring(2, 1)) < 5)
                return Decimal(Decimal(retorno.Substring(0, retorno.Length - 2)).ToString("0.00"));
            else if (Int(valoresDepoisVirgula.Substring(2, 1)) > 5)
                return Decimal((Decimal(retorno.Substring(0, retorno.Length - 2)) + (value < 0 ? -0.01M : 0.01M)).ToString("0.00"));
            else if (Bool(Long(valoresDepoisVirgula.Substring(1, 1)) % 2))
                return Decimal((Decimal(retorno.Substring(0, retorno.Length - 2)) + (value < 0 ? -0.01M : 0.01M)).ToString("0.00"));
            else if (Int(valoresDepoisVirgula.Substring(3, 1)) == 0)
                return Decimal(Decimal(retorno.Substring(0, retorno.Length - 2)).ToString("0.00"));

            return Decimal((Decimal(retorno.Substring(0, retorno.Length - 2)) + (value < 0 ? -0.01M : 0.01M)).ToString("0.00"));
        }

        #endregion
        #region Métodos para conversão para Double
        /// <summary>
        /// Converte um valor para double ou 0 caso de algum erro
        /// </summary>
        /// <param name="value">Valor para converter em double</param>
        public static double Double(double? value) => value.HasValue ? value.Value : 0;

        /// <summary>
        /// Converte um valor para double ou 0 caso de algum erro
        /// </summary>
        /// <param name="value">Valor para converter em double</param>
        public static double Double(string value)
        {
            double resultado = 0;
            return double.TryParse(value, out resultado) ? resultado : 0;
        }

        /// <summary>
        /// Converte um valor para double ou 0 caso de algum erro
        /// </summary>
        /// <param name="value">Valor para converter em double</param>
        public static double Double(decimal? value) => value.HasValue ? (double)value.Value : 0;

        /// <summary>
        /// Converte um valor para double ou 0 caso de algum erro
        /// </summary>
        /// <param name="value">Valor para converter em double</param>
        public static double Double(decimal value) => (double)value;

        /// <summary>
        /// Converte um valor para double ou 0 caso de algum erro
        /// </summary>
        /// <param name="value">Valor para converter em double</param>
        public static double Double(int? value) => value.HasValue ? Convert.ToDouble(value) : 0;

        /// <summary>
        /// Converte um valor para double ou 0 caso de algum erro
        /// </summary>
        /// <param name="value">Valor para converter em double</param>
        public static double Double(int value) => Convert.ToDouble(value);

        /// <summary>
        /// Converte um valor para double ou 0 caso de algum erro
        /// </summary>
        /// <param name="value">Valor para converter em double</param>
        public static double Double(object value)
        {
            return value == null || value == DBNull.Value ? 0 : Convert.ToDouble(value);
        }
        #endregion
        #region Métodos para conversão para Int

        /// <summary>
        /// Converte um valor para int ou 0 caso de algum erro
        /// </summary>
        /// <param name="value">Valor para converter em int</param>
        public static int Int(string value) => Int(Decimal(value));

        /// <summary>
        /// Converte um valor para int ou 0 caso de algum erro
        /// </summary>
        /// <param name="value">Valor para converter em int</param>
        public static int Int(decimal value) => decimal.ToInt32(value);

        /// <summary>
        /// Converte um valor para int ou 0 caso de algum erro
        /// </summary>
        /// <param name="value">Valor para converter em int</param>
        public static int Int(bool value) => Convert.ToInt32(value);

        /// <summary>
        /// Converte um valor para int ou 0 caso de algum erro
        /// </summary>
        /// <param name="value">Valor para converter em int</param>
        public static int Int(object value)
        {
            // Null, DBNull and blank text give 0. Convert.ToInt32 rounds a double half to even
            // (2.5 → 2) and throws for non-numeric text.
            return value == null || value == DBNull.Value || string.IsNullOrWhiteSpace(value.ToString())
                                ? 0 : Convert.ToInt32(value);
        }
        #endregion
        #region Métodos para conversão para Unsigned Int

        /// <summary>
        /// Converte um valor para int ou 0 caso de algum erro
        /// </summary>
        /// <param name="value">Valor para converter em int</param>
        public static uint UInt(string value) => UInt(Decimal(value));

        /// <summary>
        /// Converte um valor para int ou 0 caso de algum erro
        /// </summary>
        /// <param name="value">Valor para converter em int</param>
        public static uint UInt(decimal value) => decimal.ToUInt32(value);

        /// <summary>
        /// Converte um valor para int ou 0 caso de algum erro
        /// </summary>
        /// <param name="value">Valor para converter em int</param>
        public static uint UInt(bool value) => Convert.ToUInt32(value);

        /// <summary>
        /// Converte um valor para int ou 0 caso de algum erro
        /// </summary>
        /// <param name="value">Valor para converter em int</param>
        public static uint UInt(object value)
        {
            // Null, DBNull and blank text give 0. Convert.ToUInt32 throws for negative or
            // non-numeric values.
            return value == null || value == DBNull.Value || string.IsNullOrWhiteSpace(value.ToString())
                                ? uint.MinValue : Convert.ToUInt32(value);
        }
        #endregion
        #region IsNumeric
        /// <summary>
        /// Verifica se o valor passado é numérico
        /// </summary>
        /// <param name="Valor">Valor que será verificado</param>
        public static bool IsNumeric(this string Valor)
        {
            double retNum;
            return double.TryParse(Valor, out retNum);
        }
        #endregion
        #region Métodos para conversão para Int64 (Long)

        /// <summary>
        /// Converte um valor para long ou 0 caso de algum erro
        /// </summary>
        /// <param name="value">Valor para converter em long</param>
        public static long Long(long? value) => value.HasValue ? value.Value : 0;

        /// <summary>
        /// Converte um valor para long ou 0 caso de algum erro
        /// </summary>
        /// <param name="value">Valor para converter em long</param>
        public static long Long(string value) => Long(Decimal(value));

        /// <summary>
        /// Converte um valor para long ou 0 caso de algum erro
        /// </summary>
        /// <param name="value">Valor para converter em long</param>
        public static long Long(int value) => Long(value.ToString());

        /// <summary>
        /// Converte um valor para long ou 0 caso de algum erro
        /// </summary>
        /// <param name="value">Valor para converter em long</param>
        public static long Long(int? value) => value.HasValue ? Convert.ToInt64(value.Value) : 0;

        /// <summary>
        /// Converte um valor para long ou 0 caso de algum erro
        /// </summary>
        /// <param name="value">Valor para converter em long</param>
        public static long Long(object value)
        {
            // Null and DBNull give 0. Convert.ToInt64 throws for non-numeric text.
            return value == null || value == DBNull.Value ? 0 : Convert.ToInt64(value);
        }
        #endregion
        #region Métodos para conversão para Int16 (Short)

        /// <summary>
        /// Converte um valor para short ou 0 caso de algum erro
        /// </summary>
        /// <param name="value">Valor para converter em short</param>
        public static short Short(string value)
        {
            short resultado = 0;
            // Text outside the short range, or text that is not an integer, gives 0.
            return (short)(short.TryParse(value, out resultado) ? resultado : 0);
        }

        /// <summary>
        /// Converte um valor para short ou 0 caso de algum erro
        /// </summary>
        /// <param name="value">Valor para converter em short</param>
        public static short Short(object value)
        {
            return value == null || value == DBNull.Value ? (short)0 : Convert.ToInt16(value);
        }

        /// <summary>
        /// Converte um valor para short ou 0 caso de algum erro
        /// </summary>
        /// <param name="value">Valor para converter em short</param>
        public static short Short(int value) => (short)value;

        /// <summary>
        /// Converte um valor para short ou 0 caso de algum erro
        /// </summary>
        /// <param name="value">Valor para converter em short</param>
        public static short Short(decimal value) => decimal.ToInt16(value);

        /// <summary>
        /// Converte um valor para short ou 0 caso de algum erro
        /// </summary>
        /// <param name="value">Valor para converter em short</param>
        public static short Short(bool value) => Convert.ToInt16(value);

        #endregion
        #region Métodos para conversão para Data / Horas
        /// <summary>
        /// Today's date formatted as a short date and parsed back in the same culture, which drops
        /// the time of day.
        /// </summary>
        public static DateTime Date() => Date(DateTime.Now.ToString("d"));

        /// <summary>
        /// Converte um valor para DateTime / Date ou mínimo se não der certo
        /// </summary>
        /// <param name="value">Valor que será convertido</param>
        public static DateTime Date(DateTime? value) => !value.HasValue ? DateTime.MinValue : value.Value;

        /// <summary>
        /// Converte um valor para DateTime / Date ou mínimo se não der certo
        /// </summary>
        /// <param name="value">Valor que será convertido</param>
        public static DateTime Date(object value) => value == null ? DateTime.MinValue : Date(value.ToString());

        /// <summary>
        /// Converte um valor para DateTime / Date ou mínimo se não der certo
        /// </summary>
        /// <param name="value">Valor que será convertido</param>
        public static DateTime Date(string value)
        {
            DateTime resultado;
            // When the parse fails the out value stays default, so the result is DateTime.MinValue
            // instead of an exception.
            DateTime.TryParse(value, out resultado);
            return resultado;
        }

        /// <summary>
        /// Converte um valor para Date
        /// </summary>
        /// <param name="value">Valor que será convertido</param>
        public static DateTime Date(string value, string format)
        {
            // Unlike the other overloads, this one throws FormatException when the text does not
            // match the format exactly.
            return DateTime.ParseExact(value, format, CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Converte um valor para DateTime / Date ou 'null' caso de erro
        /// </summary>
        /// <param name="value">Valor que será convertido</param>
        public static DateTime? DateNull(string value)
        {
            bool valido = DateTime.TryParse(value, out DateTime resultado);

            if (valido)
                return resultado;

            return null;
        }

        /// <summary>
        /// Converte um valor para DateTime / Date ou 'null' caso de erro
        /// </summary>
        /// <param name="value">Valor que será convertido</param>
        public static DateTime? DateNull(object value)
        {
            // DBNull gives null. The value must not be null, because ToString is called on it.
            if (value == DBNull.Value)
                return null;

            return DateNull(value.ToString());
        }

        /// <summary>
        /// Converte um valor para TimeSpan / Hour ou zero caso der erro
        /// </summary>
        /// <param name="value">Valor que será convertido</param>
        public static TimeSpan Hour(TimeSpan? value)
        {
            // A null TimeSpan? turns into empty text, which fails the parse and gives
            // TimeSpan.Zero.
            return Hour(value.ToString());
        }

        /// <summary>
        /// Converte um valor para TimeSpan / Hour ou zero caso der erro
        /// </summary>
        /// <param name="value">Valor que será convertido</param>
        public static TimeSpan Hour(string value)
        {
            TimeSpan resultado;
            // When the parse fails the result is TimeSpan.Zero.
            TimeSpan.TryParse(value, out resultado);
            return resultado;
        }

        /// <summary>
        /// Converte um valor de Hora (formato 00:00) para Minuto
        /// </summary>
        /// <param name="hour">Hora que será convertida em minutos</param>
        public static int HoursToMinutes(string hour)
        {
            if (string.IsNullOrWhiteSpace(hour)) return 0;

            // "hh:mm" gives hh·60 + mm, so "01:30" → 90. Text with no colon is read as hours only
            // ("2" → 120). With more than one colon, only the hours are used.
            string[] horaMinutos = hour.Split(':');
            int resultado = Int(horaMinutos[0]);
            int minutos = horaMinutos.Length == 2 ? Int(horaMinutos[1]) : 0;

            minutos += resultado * 60;

            return minutos;
        }
        #endregion
        #region Métodos para arredondamento dos valores

        /// <summary>
        /// Trunca um número decimal
        /// </summary>
        /// <param name="value">Valor que será truncado</param>
        /// <param name="decimalPlaces">Casas decimais</param>
        public static decimal Truncate(decimal value, int decimalPlaces)
        {
            // Scales by 10^places, drops the fraction toward zero, then scales back. For example,
            // 1,239 with 2 places → 123,9 → 123 → 1,23. Negative values move toward zero: -1,239 →
            // -1,23.
            decimal conversorAuxiliar = (decimal)Math.Pow(10, decimalPlaces);
            return Math.Truncate(value * conversorAuxiliar) / conversorAuxiliar;
        }

        /// <summary>
        /// Trunca um número decimal
        /// </summary>
        /// <param name="value">Valor que será truncado</param>
        /// <param name="decimalPlaces">Casas decimais</param>
        public static double Truncate(double value, int decimalPlaces)
        {
            // Same scaling as the decimal version. Binary doubles may land one unit below the
            // expected digit, such as 0.29 at 2 places.
            double conversorAuxiliar = Math.Pow(10, decimalPlaces);
            return Math.Truncate(value * conversorAuxiliar) / conversorAuxiliar;
        }

        /// <summary>
        ///  Arredonda um número decimal
        /// </summary>
        /// <param name="value">Valor que será arredondado</param>
        /// <param name="decimalPlaces">Casas decimais</param>
        public static decimal Round(string value, int decimalPlaces = 2)
        {
            decimal valor = Decimal(value);
            return Round(valor, decimalPlaces);
        }

        /// <summary>
        ///  Arredonda um valor para a quantidade de casas decimais escolhida
        /// </summary>
        /// <param name="value">Valor que será arredondado</param>
        /// <param name="decimalPlaces">Casas decimais</param>
        public static decimal Round(decimal value, int decimalPlaces = 2)
        {
            // Builds a format such as "0.00" and reparses the formatted text. Format-string
            // rounding sends a half away from zero (2,345 → 2,35). With 0 places the format is
            // "0.", which gives a whole number. The reparse depends on the current culture's
            // separator.
            return Decimal(value.ToString("0." + string.Empty.PadRight(decimalPlaces, '0')));
        }

        /// <summary>
        /// Arredonda um valor para a quantidade de casas decimais escolhida
        /// </summary>
        /// <param name="value">Valor que será arredondado</param>
        /// <param name="decimalPlaces">Casas decimais</param>
        public static double Round(double value, int decimalPlaces = 2)
        {
            // Same text round trip as the decimal version. Text that does not parse gives 0.
            return Double(value.ToString("0." + string.Empty.PadRight(decimalPlaces, '0')));
        }

        #endregion
        #region Método para retorna o valor por extenso

        /// <summary>
        /// Valor por extenso
        /// </summary>
        /// <param name="valor">Valor que será convertido por extenso</param>
        /// <param name="valorMonetario">Sim caso seja um valor monetário</param>
        public static string ValorExtenso(decimal valor, bool valorMonetario = true)
        {
            // Anything above 999.999.999,99 is answered with a message instead of words, since the
            // groups below only go up to millions.
            if (valor > 999999999.99M)
                return "Valor muito alto !";

            // Indexed directly by the number being spoken: 1–20, the tens 30–90 and the hundreds
            // 100–900. Slots in between stay null, which is why the array needs 901 entries.
            string[] extenso = new string[901];
            string moeda = string.Empty;
            decimal resultado;
            string retorno = string.Empty;

            extenso[1] = "UM "; extenso[2] = "DOIS "; extenso[3] = "TRES ";
            extenso[4] = "QUATRO "; extenso[5] = "CINCO "; extenso[6] = "SEIS ";
            extenso[7] = "SETE "; extenso[8] = "OITO "; extenso[9] = "NOVE ";
            extenso[10] = "DEZ "; extenso[11] = "ONZE "; extenso[12] = "DOZE ";
            extenso[13] = "TREZE "; extenso[14] = "QUATORZE "; extenso[15] = "QUINZE ";
            extenso[16] = "DEZESSEIS "; extenso[17] = "DEZESSETE "; extenso[18] = "DEZOITO ";
            extenso[19] = "DEZENOVE "; extenso[20] = "VINTE ";
            extenso[30] = "TRINTA "; extenso[40] = "QUARENTA "; extenso[50] = "CINQUENTA ";
            extenso[60] = "SESSENTA "; extenso[70] = "SETENTA "; extenso[80] = "OITENTA ";
            extenso[90] = "NOVENTA "; extenso[100] = "CEM ";
            extenso[200] = "DUZENTOS "; extenso[300] = "TREZENTOS "; extenso[400] = "QUATROCENTOS ";
            extenso[500] = "QUINHENTOS "; extenso[600] = "SEISCENTOS "; extenso[700] = "SETECENTOS ";
            extenso[800] = "OITOCENTOS "; extenso[900] = "NOVECENTOS ";

            // Millions group, in the range 1–999 once the limit above holds. An exact million
            // amount keeps "DE REAIS" unless a later group sets the currency word to "REAIS".
            resultado = Int(valor / 1000000);
            if (resultado > 0)
            {
                if (valorMonetario)
                    moeda = "DE REAIS ";

                if (resultado > 99)
                {
                    // Exactly 100 falls to the else branch and uses "CEM ". From 101 to 199 the
                    // word is "CENTO E ".
                    if (resultado > 100)
                    {
                        if (Int(resultado / 100) == 1)
                        {
                            if ((resultado - (Int(resultado / 100) * 100)) == 0)
                                retorno += "CEM ";
                            else
                                retorno += "CENTO E ";
                        }
                        else
                        {
                            if ((resultado - (Int(resultado / 100) * 100)) == 0)
                                retorno += extenso[Int(resultado / 100) * 100];
                            else
                                retorno += extenso[Int(resultado / 100) * 100] + "E ";
                        }
                    }
                    else
                        retorno += extenso[Int(resultado / 100) * 100];
                }

                resultado = resultado - (Int(resultado / 100) * 100);
                if (resultado > 9)
                {
                    if (resultado > 10)
                    {
                        // Round tens (20, 30…) and 11–19 have their own word in the table. Other
                        // values write the tens followed by "E " and leave the units to the block
                        // below.
                        if ((resultado - (Int(resultado / 10) * 10)) == 0 || (resultado > 10 && resultado < 20))
                            retorno += extenso[Int(resultado)];
                        else
                            retorno += extenso[Int(resultado / 10) * 10] + "E ";
                    }
                    else
                        retorno += extenso[Int(resultado)];
                }

                // The units digit is only added when the tens block did not already speak the
                // whole teen number.
                if (resultado < 10 || resultado > 19)
                {
                    resultado = resultado - (Int(resultado / 10) * 10);
                    if (resultado > 0)
                        retorno += extenso[Int(resultado)];
                }

                if (Int(valor / 1000000) == 1)
                    retorno += "MILHÃO ";
                else
                    retorno += "MILHÕES ";
            }

            // Thousands group, in the range 0–999. It is the integer thousands minus the millions
            // already spoken. For 1.234.567 this gives 1234 − 1·1000 = 234.
            resultado = Int(valor / 1000) - Int(valor / 1000000) * 1000;
            if (resultado > 0)
            {
                if (valorMonetario)
                    moeda = "REAIS ";

                if (resultado > 99)
                {
                    if (resultado > 100)
                    {
                        if (Int(resultado / 100) == 1)
                        {
                            if ((resultado - (Int(resultado / 100) * 100)) == 0)
                                retorno += "CEM ";
                            else
                                retorno += "CENTO E ";
                        }
                        else
                        {
                            if ((resultado - (Int(resultado / 100) * 100)) == 0)
                                retorno += extenso[Int(resultado / 100) * 100];
                            else
                                retorno += extenso[Int(resultado / 100) * 100] + "E ";
                        }
                    }
                    else
                        retorno += extenso[Int(resultado / 100) * 100];
                }

                resultado = resultado - (Int(resultado / 100) * 100);
                if (resultado > 9)
                {
                    if (resultado > 10)
                    {
                        if ((resultado - (Int(resultado / 10) * 10)) == 0 || (resultado > 10 && resultado < 20))
                            retorno += extenso[Int(resultado)];
                        else
                            retorno += extenso[Int(resultado / 10) * 10] + "E ";
                    }
                    else
                        retorno += extenso[Int(resultado)];
                }

                if (resultado < 10 || resultado > 19)
                {
                    resultado = resultado - (Int(resultado / 10) * 10);
                    if (resultado > 0)
                        retorno += extenso[Int(resultado)];
                }

                retorno += "MIL ";
            }

            // The units group, 0–999. For 1.234.567 this is 1234567 − 1234·1000 = 567.
            resultado = Int(valor) - Int(valor / 1000) * 1000;

            if (resultado > 0)
            {
                // Joins the units to an earlier millions or thousands group with "E ".
                if (retorno.Length > 0)
                    retorno += "E ";

                if (valorMonetario)
                    moeda = "REAIS ";

                if (resultado > 99)
                {
                    if (resultado > 100)
                    {
                        if (Int(resultado / 100) == 1)
                        {
                            if ((resultado - (Int(resultado / 100) * 100)) == 0)
                                retorno += "CEM ";
                            else
                                retorno += "CENTO E ";
                        }
                        else
                        {
                            if ((resultado - (Int(resultado / 100) * 100)) == 0)
                                retorno += extenso[Int(resultado / 100) * 100];
                            else
                                retorno += extenso[Int(resultado / 100) * 100] + "E ";
                        }
                    }
                    else
                        retorno += extenso[Int(resultado / 100) * 100];
                }

                resultado = resultado - (Int(resultado / 100) * 100);
                if (resultado > 9)
                {
                    if (resultado > 10)
                    {
                        if ((resultado - (Int(resultado / 10) * 10)) == 0 || (resultado > 10 && resultado < 20))
                            retorno += extenso[Int(resultado)];
                        else
                            retorno += extenso[Int(resultado / 10) * 10] + "E ";
                    }
                    else
                        retorno += extenso[Int(resultado)];
                }

                if (resultado < 10 || resultado > 19)
                {
                    resultado = resultado - (Int(resultado / 10) * 10);
                    if (resultado > 0)
                        retorno += extenso[Int(resultado)];
                }
            }

            if (valorMonetario)
            {
                // An integer part of 1 uses the singular "REAL ". Any other value uses the currency
                // word chosen by the highest group present. It stays empty when the integer part is 0.
                if (Int(valor) == 1)
                    retorno += "REAL ";
                else
                    retorno += moeda;
            }

            // Cents as a whole number 0–99: the fraction is rounded to two places, then multiplied
            // by 100. For example, 12,50 → 0,50 → 50.
            resultado = Int(Math.Round(Math.Round(valor - Int(valor), 2) * 100));
            // For money the fraction is read as "… CENTAVOS". For a plain number the same digits
            // follow "VÍRGULA" in the else branch.
            if (resultado > 0 & valorMonetario)
            {
                if (retorno.Length > 0)
                    retorno += "E ";

                resultado = resultado - (Int(resultado / 100) * 100);
                if (resultado > 9)
                {
                    if (resultado > 10)
                    {
                        if ((resultado - (Int(resultado / 10) * 10)) == 0 || (resultado > 10 && resultado < 20))
                            retorno += extenso[Int(resultado)];
                        else
                            retorno += extenso[Int(resultado / 10) * 10] + "E ";
                    }
                    else
                        retorno += extenso[Int(resultado)];
                }

                if (resultado < 10 || resultado > 19)
                {
                    resultado = resultado - (Int(resultado / 10) * 10);
                    if (resultado > 0)
                        retorno += extenso[Int(resultado)];
                }

                if (Int(Math.Round(Math.Round(valor - Int(valor), 2) * 100)) == 1)
                    retorno += "CENTAVO ";
                else
                    retorno += "CENTAVOS ";
            }
            else if (resultado > 0)
            {
                if (retorno.Length > 0)
                    retorno += "VÍRGULA ";

                resultado = resultado - (Int(resultado / 100) * 100);
                if (resultado > 9)
                {
                    if (resultado > 10)
                    {
                        if ((resultado - (Int(resultado / 10) * 10)) == 0 || (resultado > 10 && resultado < 20))
                            retorno += extenso[Int(resultado)];
                        else
                            retorno += extenso[Int(resultado / 10) * 10] + "E ";
                    }
                    else
                        retorno += extenso[Int(resultado)];
                }

                if (resultado < 10 || resultado > 19)
                {
                    resultado = resultado - (Int(resultado / 10) * 10);
                    if (resultado > 0)
                        retorno += extenso[Int(resultado)];
                }
            }

            return retorno;
        }

        /// <summary>
        /// Criar string com valor e sua descrição por extenso em português (Brasil)
        /// </summary>
        /// <param name="numero">Número para escrever descrição por extenso</param>
        private static string NumeroPorExtenso(decimal numero)
        {
            try
            {
                if (numero <= 0)
                    return string.Empty;

                string extenso = string.Empty;

                // Values below 1 are turned into their two-digit fraction, such as 0,45 → 45, so
                // that they can be spoken as a whole number.
                if (numero > 0 & numero < 1)
                    numero = numero * 100;

                // Zero-padded to three characters, so 45 becomes "045". Each of hundreds, tens and
                // units then reads one character.
                string valor = numero.ToString("000");

                int centena = Int(valor.Substring(0, 1));
                int dezena = Int(valor.Substring(1, 1));
                int unidade = Int(valor.Substring(2, 1));

                // 100 alone is "CEM". 101–199 start with "CENTO", with the rest joined by " E ".
                if (centena == 1)
                    extenso += (dezena) + (unidade) == 0 ? "CEM" : "CENTO";
                else if (centena == 2)
                    extenso += "DUZENTOS";
                else if (centena == 3)
                    extenso += "TREZENTOS";
                else if (centena == 4)
                    extenso += "QUATROCENTOS";
                else if (centena == 5)
                    extenso += "QUINHENTOS";
                else if (centena == 6)
                    extenso += "SEISCENTOS";
                else if (centena == 7)
                    extenso += "SETECENTOS";
                else if (centena == 8)
                    extenso += "OITOCENTOS";
                else if (centena == 9)
                    extenso += "NOVECENTOS";

                if (dezena == 1)
                {
                    if (unidade == 0)
                        extenso += (centena > 0 ? " E " : string.Empty) + "DEZ";
                    else if (unidade == 1)
                        extenso += (centena > 0 ? " E " : string.Empty) + "ONZE";
                    else if (unidade == 2)
                        extenso += (centena > 0 ? " E " : string.Empty) + "DOZE";
                    else if (unidade == 3)
                        extenso += (centena > 0 ? " E " : string.Empty) + "TREZE";
                    else if (unidade == 4)
                        extenso += (centena > 0 ? " E " : string.Empty) + "QUATORZE";
                    else if (unidade == 5)
                        extenso += (centena > 0 ? " E " : string.Empty) + "QUINZE";
                    else if (unidade == 6)
                        extenso += (centena > 0 ? " E " : string.Empty) + "DEZESSEIS";
                    else if (unidade == 7)
                        extenso += (centena > 0 ? " E " : string.Empty) + "DEZESSETE";
                    else if (unidade == 8)
                        extenso += (centena > 0 ? " E " : string.Empty) + "DEZOITO";
                    else if (unidade == 9)
                        extenso += (centena > 0 ? " E " : string.Empty) + "DEZENOVE";
                }
                else if (dezena == 2)
                    extenso += (centena > 0 ? " E " : string.Empty) + "VINTE";
                else if (dezena == 3)
                    extenso += (centena > 0 ? " E " : string.Empty) + "TRINTA";
                else if (dezena == 4)
                    extenso += (centena > 0 ? " E " : string.Empty) + "QUARENTA";
                else if (dezena == 5)
                    extenso += (centena > 0 ? " E " : string.Empty) + "CINQUENTA";
                else if (dezena == 6)
                    extenso += (centena > 0 ? " E " : string.Empty) + "SESSENTA";
                else if (dezena == 7)
                    extenso += (centena > 0 ? " E " : string.Empty) + "SETENTA";
                else if (dezena == 8)
                    extenso += (centena > 0 ? " E " : string.Empty) + "OITENTA";
                else if (dezena == 9)
                    extenso += (centena > 0 ? " E " : string.Empty) + "NOVENTA";

                // " E " goes before the units only when something was already written. The teens
                // (tens digit 1) are excluded because the block above already spoke them whole.
                if ((valor.Substring(1, 1) != "1") & (unidade != 0) & (extenso != string.Empty))
                    extenso += " E ";

                if (valor.Substring(1, 1) != "1")
                    if (unidade == 1)
                        extenso += "UM";
                    else if (unidade == 2)
                        extenso += "DOIS";
                    else if (unidade == 3)
                        extenso += "TRÊS";
                    else if (unidade == 4)
                        extenso += "QUATRO";
                    else if (unidade == 5)
                        extenso += "CINCO";
                    else if (unidade == 6)
                        extenso += "SEIS";
                    else if (unidade == 7)
                        extenso += "SETE";
                    else if (unidade == 8)
                        extenso += "OITO";
                    else if (unidade == 9)
                        extenso += "NOVE";
                return extenso;
            }
            catch (Exception)
            {
                return string.Empty;
            }
        }
        #endregion
        #region Método que retorna o mês por extenso

        /// <summary>
        /// Retorna o mês por extenso
        /// </summary>
        /// <param name="numeroMes">Número do mês</param>
        /// <param name="abreviado">Nome do mês abreviado</param>
        public static string MesPorExtenso(int numeroMes, bool abreviado = false)
        {
            // Month names always come from pt-BR, whatever the current culture is.
            CultureInfo cultura = new CultureInfo("pt-BR");
            DateTimeFormatInfo formatoData = cultura.DateTimeFormat;

            // numeroMes must be 1–13. A 13th month is empty in the Gregorian calendar, and values
            // outside that range throw ArgumentOutOfRangeException.
            string mes = abreviado ? formatoData.GetAbbreviatedMonthName(numeroMes) : formatoData.GetMonthName(numeroMes);
            // Abbreviated names can end in a dot, which is removed before returning the uppercase
            // text.
            if (abreviado && mes.EndsWith("."))
                mes = mes.TrimEnd('.');

            return mes.ToUpper();
        }
        #endregion
        #region Métodos para converter List para DataTable e vice versa
        /// <summary>
        /// Converte uma List em um DataTable (nome da tabela será o nome da Classe)
        /// </summary>
        /// <param name="data">Lista que será convertido para DataTable</param>
        public static DataTable ListToDataTable<T>(IList<T> data)
        {
            // Columns follow the properties that TypeDescriptor reports for T, not the runtime
            // type of each item.
            PropertyDescriptorCollection properties = TypeDescriptor.GetProperties(typeof(T));

            DataTable table = new DataTable();
            foreach (PropertyDescriptor prop in properties)
                table.Columns.Add(prop.Name, Nullable.GetUnderlyingType(prop.PropertyType) ?? prop.PropertyType);

            foreach (T item in data)
            {
                DataRow row = table.NewRow();
                foreach (PropertyDescriptor prop in properties)
                    row[prop.Name] = prop.GetValue(item) ?? DBNull.Value;

                table.Rows.Add(row);
            }
            // The table is named after the element type, such as "Cliente" for List<Cliente>.
            table.TableName = typeof(T).Name;

            return table;
        }

        /// <summary>
        /// Converte uma lista de ArrayList para uma Lista de qualquer classe
        /// </summary>
        /// <param name="arrayList">Array que será convertido para List</param>
        public static List<T> ArrayListToList<T>(ArrayList arrayList)
        {
            // Cast throws InvalidCastException on the first element that is not a T.
            return arrayList.Cast<T>().ToList();
        }

        /// <summary>
        /// Converte um DataTable em uma List (que retorna uma classe)
        /// </summary>
        /// <param name="dataTable">Tabela que será convertido para Lista</param>
        public static List<T> DataTableToList<T>(DataTable dataTable) where T : new()
        {
            List<T> lista = new List<T>();

            // A null table gives an empty list. An empty table also gives an empty list.
            if (dataTable == null) return lista;

            foreach (DataRow dr in dataTable.Rows)
            {
                T item = new T();
                foreach (DataColumn dc in dataTable.Columns)
                {
                    string nomePropriedade = dc.ColumnName;
                    // The column name must match the property name exactly, since GetProperty is
                    // case-sensitive. Columns with no matching public property are ignored.
                    PropertyInfo property = typeof(T).GetProperty(nomePropriedade);

                    // DBNull cells are skipped, so the property keeps whatever value the
                    // parameterless constructor gave it.
                    if (property != null && dr[dc] != DBNull.Value)
                    {
                        object value = ChangeType(dr[dc], property.PropertyType);
                        property.SetValue(item, value);
                    }
                }
                lista.Add(item);
            }

            return lista;
        }

        private static object ChangeType(object value, Type conversion)
        {
            var t = conversion;

            // Convert.ChangeType cannot target Nullable<>, so the underlying type is used instead.
            // A null value for a nullable target is returned as null.
            if (t.IsGenericType && t.GetGenericTypeDefinition().Equals(typeof(Nullable<>)))
            {
                if (value == null)
                    return null;

                t = Nullable.GetUnderlyingType(t);
            }

            // Throws InvalidCastException or FormatException when the cell cannot be converted to
            // the property type.
            return Convert.ChangeType(value, t);
        }
        #endregion
        #region Conversões de Centimetros, Pixels e Pontos
        /// <summary>
        /// Converte centímetros para pixel's
        /// </summary>
        /// <param name="centimeter">Centímetros que serão convertidos</param>
        public static int CentimetroParaPixel(double centimeter)
        {
            // 96 pixels per inch and 2,54 cm per inch. For example, 1 cm → 37,795… → 38 after
            // Int(object), which rounds half to even.
            double pixel = centimeter * 96.0 / 2.54;
            return Int(pixel);
        }

        /// <summary>
        /// Converte pixels's em centímetros 
        /// </summary>
        /// <param name="pixels">Pixels que serão convertidos</param>
        public static double PixelParaCentimetro(int pixels)
        {
            // Inverse of the above without rounding. For example, 96 px → 2,54 cm.
            double centimeter = pixels * (2.54) / 96.0;
            return centimeter;
        }

        /// <summary>
        /// Converte centímetros para pontos
        /// </summary>
        /// <param name="centimeter">Centímetros que serão convertidos</param>
        public static double CentimetroParaPoint(double centimeter)
        {
            // 72 points per inch. For example, 2,54 cm → 72 pt.
            double point = (centimeter * 72.0 / 2.54);
            return point;
        }

        /// <summary>
        /// Converte pontos para centímetros
        /// </summary>
        /// <param name="points">Pontos que serão convertidos</param>
        public static double PointParaCentimetro(double points)
        {
            double centimeters = points * (2.54) / 72.0;
            return centimeters;
        }

        /// <summary>
        /// Converte pixels para pontos
        /// </summary>
        /// <param name="pixels">Pixels que serão convertidos</param>
        public static double PixelParaPoint(int pixels)
        {
            // Goes through centimetres: px · 72/96, so 96 px → 72 pt.
            double centimeter = PixelParaCentimetro(pixels);
            double point = CentimetroParaPoint(centimeter);
            return point;
        }

        /// <summary>
        /// Converte pontos para pixels
        /// </summary>
        /// <param name="points">Pontos que serão convertidos</param>
        public static int PointParaPixel(double points)
        {
            // Goes through centimetres and rounds to a whole pixel, so 72 pt → 96 px.
            double centimeter = PointParaCentimetro(points);
            int pixel = CentimetroParaPixel(centimeter);
            return pixel;
        }
        #endregion

        #region Conversão de coordenadas geodésicas 

        /// <summary>
        /// Converte coordenadas geodésicas de Graus para decimal
        /// </summary>
        /// <param name="coordenada">Coordenada que será convertida</param>
        public static decimal CoordenadaGeodesicaDecimal(string coordenada)
        {
            if (string.IsNullOrEmpty(coordenada))
                return decimal.Zero;

            // Expects space-separated text: hemisphere letter, degrees, minutes and seconds. For
            // example, "S 23 30 15" gives -(23 + 30/60 + 15/3600) = -23,5041…. Fewer than four
            // parts throws IndexOutOfRangeException.
            string[] coordenadaAux = coordenada.Split(' ');
            decimal polaridade = decimal.One;

            // Only "S" and "W" make the result negative. Any other first part, such as "N", "E" or
            // a lowercase letter, keeps it positive.
            if (coordenadaAux[0] == "S" || coordenadaAux[0] == "W")
                polaridade = decimal.MinusOne;

            decimal coordenadaDecimal = Decimal(coordenadaAux[1]);
            decimal coordenadaMinutos = Decimal(coordenadaAux[2]) / 60;
            decimal coordenadaSegundos = Decimal(coordenadaAux[3]) / 3600;

            return polaridade * (coordenadaDecimal + coordenadaMinutos + coordenadaSegundos);
        }

        #endregion
    }
}
