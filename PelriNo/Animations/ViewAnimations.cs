using System.Threading.Tasks;
using Xamarin.Forms;

namespace PelriNo.Animations
{
    public class ViewAnimations
    {
        // Brings the view in from its TranslationX (the dashboard grids start off-screen).
        public static Task SlideInX(View view)
        {
            // The task completes once the main thread has set TranslationX to 0. No animation
            // runs, so the view jumps straight into place.
            var done = new TaskCompletionSource<bool>();
            Device.BeginInvokeOnMainThread(() =>
            {
                view.TranslationX = 0;
                done.TrySetResult(true);
            });
            return done.Task;
        }
    }
}
