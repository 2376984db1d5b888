using System.Threading.Tasks;

namespace PelriNo.ViewModels
{
    public class RegisterViewModel
    {
        // Called by App at start; nothing reads a result, so there is nothing to load.
        public Task GetZiaratIQ()
        {
            // The task is already complete, so awaiting callers continue at once.
            return Task.CompletedTask;
        }
    }
}
