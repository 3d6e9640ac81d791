// Stand-in for Awesome.Iiko.ViewSession (not served by NuGet): shows the plug-in's WPF windows one at a time
// on a UI thread of its own. WPF does not run under Mono: there Initialize starts no UI thread and nothing is shown.
using System;
using System.Threading;
using System.Windows;
using System.Windows.Threading;

namespace Awesome.Iiko.ViewSession
{
    public interface IViewSession
    {
        /// <summary>Shows the window that the factory creates, closing the one shown before.</summary>
        /// <remarks>TWindow is a Window; generic, so that no WPF type stands in the signature where WPF is missing.</remarks>
        void ShowView<TWindow>(Func<TWindow> createWindow);
    }

    public class ViewSession : IViewSession
    {
        public static void Initialize() => UiThread.Start();

        public static void Shutdown() => UiThread.Stop();

        public void ShowView<TWindow>(Func<TWindow> createWindow) => UiThread.Invoke(() =>
        {
            UiThread.CloseShown?.Invoke();
            var window = (Window)(object)createWindow();
            UiThread.CloseShown = window.Close;
            window.Closed += (sender, args) => UiThread.CloseShown = null;
            window.Show();
        });
    }

    /// <summary>The UI thread; it keeps no WPF type in its fields, so the start and stop run where WPF is missing.</summary>
    internal static class UiThread
    {
        private static Action<Action> _invoke;
        private static Action _shutdown;

        internal static Action CloseShown { get; set; }

        internal static void Start()
        {
            using (var ready = new ManualResetEventSlim())
            {
                var thread = new Thread(() =>
                {
                    try
                    {
                        RunDispatcher(ready);
                    }
                    catch (Exception)
                    {
                        // WPF is missing here: no UI thread.
                        ready.Set();
                    }
                }) { IsBackground = true };
                thread.SetApartmentState(ApartmentState.STA);
                thread.Start();
                ready.Wait();
            }
        }

        private static void RunDispatcher(ManualResetEventSlim ready)
        {
            var dispatcher = Dispatcher.CurrentDispatcher;
            _invoke = action => dispatcher.Invoke(action);
            _shutdown = dispatcher.InvokeShutdown;
            ready.Set();
            Dispatcher.Run();
        }

        internal static void Invoke(Action action) => _invoke?.Invoke(action);

        internal static void Stop()
        {
            _shutdown?.Invoke();
            _shutdown = null;
            _invoke = null;
        }
    }
}
