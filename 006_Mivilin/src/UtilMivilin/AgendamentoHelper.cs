using System;
using System.Linq;
using Evvavex.Util;

namespace Mivilin.UtilMivilin;

/// <summary>
/// Decides whether a scheduled task is due, either because it has gone too long without running or
/// because now falls inside a tolerance window after one of the configured times.
/// </summary>
public static class AgendamentoHelper
{
    /// <summary>
    /// Verifica se deve executar a tarefa agendada, levando em conta atraso máximo e janela de tolerância.
    /// </summary>
    /// <param name="horasConfiguradas">Horas agendadas (formato "HH:mm").</param>
    /// <param name="ultimaExecucao">Data/hora da última execução.</param>
    /// <param name="atrasoMaximoObrigatorioHoras">Horas após as quais a tarefa deve ser executada obrigatoriamente, mesmo que fora da janela.</param>
    /// <param name="janelaToleranciaHoras">Janela de tolerância para agendamento próximo ao horário configurado.</param>
    /// <returns>True se deve executar a tarefa, false caso contrário.</returns>
    public static bool DeveExecutarTarefaAgendada(
        string[] horasConfiguradas,
        DateTime ultimaExecucao,
        int atrasoMaximoObrigatorioHoras,
        int janelaToleranciaHoras)
    {
        if (horasConfiguradas == null || horasConfiguradas.Length == 0)
            return false;

        // Only the first entry is checked for being empty; a blank first time disables the
        // schedule even if later entries are filled.
        if (horasConfiguradas.FirstOrDefault().Equals(""))
            return false;

        DateTime agora = DateTime.Now;

        // Obrigatório: executar se passou do tempo máximo sem rodar
        if (atrasoMaximoObrigatorioHoras > 0)
        {
            // With atrasoMaximoObrigatorioHoras 24 and last run yesterday at 08:00, the task is
            // forced from today 08:00 onward, whatever the configured times.
            DateTime prazoForcado = ultimaExecucao.AddHours(atrasoMaximoObrigatorioHoras);
            if (agora >= prazoForcado)
                return true;
        }

        // Verifica agendamentos dentro da janela
        for (int i = -1; i <= 0; i++) // ontem e hoje
        {
            // Yesterday is checked too, so a 23:00 slot with a 2 hour window still counts at 00:30
            // the next day.
            DateTime diaReferencia = agora.Date.AddDays(i);

            foreach (string horaAgendada in horasConfiguradas)
            {
                // Entries that do not parse as a time are skipped instead of failing the whole
                // check.
                if (!DateTime.TryParse(FormatHelper.Data(diaReferencia, FormatHelper.FormatData.Padrao) + " " + horaAgendada + ":00", out DateTime agendamentoReal))
                    continue;

                DateTime fimJanela = agendamentoReal.AddHours(janelaToleranciaHoras);

                bool dentroDaJanela = agora >= agendamentoReal && agora <= fimJanela;
                // A run at or after the slot already covers it, so the same slot never fires
                // twice.
                bool ultimaExecucaoAntesAgendamento = ultimaExecucao < agendamentoReal;

                if (dentroDaJanela && ultimaExecucaoAntesAgendamento)
                {
                    return true;
                }
            }
        }

        return false;
    }
}
