// Stands in for Syncfusion.Xamarin.SfPdfViewer (plus the imported-only Syncfusion.XForms.Buttons and Syncfusion.Licensing namespaces): a viewer that keeps the loaded document.
using System;
using System.Collections.Generic;
using System.IO;
using Xamarin.Forms;

namespace Syncfusion.SfPdfViewer.XForms
{
    public class SfPdfViewer : View
    {
        public ToolbarSettings Toolbar { get; } = new ToolbarSettings();

        // Host hook: the bytes of the last document handed to LoadDocument (null until then).
        public byte[] LoadedDocument { get; private set; }

        public void LoadDocument(Stream stream)
        {
            if (stream == null) throw new ArgumentNullException(nameof(stream));
            using (var copy = new MemoryStream())
            {
                stream.CopyTo(copy);
                LoadedDocument = copy.ToArray();
            }
        }
    }

    public class ToolbarSettings
    {
        readonly Dictionary<string, bool> visibility = new Dictionary<string, bool>(StringComparer.OrdinalIgnoreCase);

        public void SetToolbarItemVisibility(string toolbarItemName, bool isVisible) => visibility[toolbarItemName] = isVisible;

        // Host hook: whether a toolbar item shows (every item shows unless hidden).
        public bool IsToolbarItemVisible(string toolbarItemName) => !visibility.TryGetValue(toolbarItemName, out var v) || v;
    }

    // Only named by an unwired handler of the app.
    public class DocumentSaveInitiatedEventArgs : EventArgs
    {
    }
}

namespace Syncfusion.XForms.Buttons
{
    // The app imports this namespace but uses none of its buttons.
    static class NamespacePlaceholder
    {
    }
}

namespace Syncfusion.Licensing
{
    // The app imports this namespace but registers no licence.
    static class NamespacePlaceholder
    {
    }
}
