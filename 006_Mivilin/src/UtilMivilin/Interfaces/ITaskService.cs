/*
 * Declares a single FireAndForget method that takes a Task and an optional name.
 */
using System.Threading.Tasks;

namespace Mivilin.UtilMivilin.Interfaces
{
    public interface ITaskService
    {
        void FireAndForget(Task task, string nomeTarefa = "");
    }
}
