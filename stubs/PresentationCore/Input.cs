// Run-time stand-in for WPF's PresentationCore, for mono only: mono ships no WPF, and the browser
// controls (VelvevioWebControl) declare their key, mouse and text events with these WPF input types,
// so their classes cannot load without them. Only the types those declarations name are here; no
// WPF input runs. Programs copy it beside their exe and nothing compiles against it; on .NET
// Framework the real PresentationCore in the GAC is loaded first.
namespace System.Windows.Input
{
    public delegate void KeyEventHandler(object sender, KeyEventArgs e);

    public class KeyEventArgs : EventArgs
    {
    }

    public delegate void MouseButtonEventHandler(object sender, MouseButtonEventArgs e);

    public class MouseButtonEventArgs : EventArgs
    {
    }

    public delegate void TextCompositionEventHandler(object sender, TextCompositionEventArgs e);

    public class TextCompositionEventArgs : EventArgs
    {
    }
}
