// Stand-in for Microsoft.Web.WebView2 (WinForms control and Core types): no browser engine; a blank panel that names its Source.
using Microsoft.Web.WebView2.Core;

namespace Microsoft.Web.WebView2.Core
{
    public class CoreWebView2EnvironmentOptions
    {
        public string AdditionalBrowserArguments { get; set; }
    }

    public class CoreWebView2Environment
    {
        private CoreWebView2Environment() { }

        public static Task<CoreWebView2Environment> CreateAsync(string browserExecutableFolder = null, string userDataFolder = null, CoreWebView2EnvironmentOptions options = null)
            => Task.FromResult(new CoreWebView2Environment());

        public static string GetAvailableBrowserVersionString(string browserExecutableFolder = null) => "0.0.0.0 stand-in";
    }

    public class CoreWebView2NavigationCompletedEventArgs : EventArgs
    {
        internal CoreWebView2NavigationCompletedEventArgs(bool isSuccess) => IsSuccess = isSuccess;

        public bool IsSuccess { get; }
    }

    public class WebView2RuntimeNotFoundException : Exception
    {
    }
}

namespace Microsoft.Web.WebView2.WinForms
{
    public class WebView2 : Control
    {
        private Uri source;

        public event EventHandler<CoreWebView2NavigationCompletedEventArgs> NavigationCompleted;

        /// <summary>Setting it "navigates": the panel repaints and NavigationCompleted follows on the caller's message loop.</summary>
        public Uri Source
        {
            get => source;
            set
            {
                source = value;
                Invalidate();
                var context = SynchronizationContext.Current;
                if (context != null)
                    context.Post(_ => RaiseNavigationCompleted(), null);
                else
                    RaiseNavigationCompleted();
            }
        }

        private void RaiseNavigationCompleted() => NavigationCompleted?.Invoke(this, new CoreWebView2NavigationCompletedEventArgs(true));

        /// <summary>As the real control, the started browser shows about:blank until it is sent elsewhere.</summary>
        public Task EnsureCoreWebView2Async(CoreWebView2Environment environment = null)
        {
            source ??= new Uri("about:blank");
            return Task.CompletedTask;
        }

        /// <summary>No page runs scripts here, so every script yields JSON null.</summary>
        public Task<string> ExecuteScriptAsync(string javaScript) => Task.FromResult("null");

        protected override void OnPaint(PaintEventArgs e)
        {
            e.Graphics.Clear(Color.White);
            TextRenderer.DrawText(e.Graphics, source?.ToString() ?? "", Font, ClientRectangle, Color.Gray, TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter | TextFormatFlags.WordBreak);
        }
    }
}
