// Load-only stand-in for WPF's PresentationCore, which Mono lacks: the empty types that the
// program's classes name, with the base classes of the real ones. No members, no behaviour.
// Add a type whenever Mono reports one missing (same namespace, same kind).

namespace System.Windows
{
    public class UIElement : System.Windows.Media.Visual { }
    public class RoutedEventArgs : EventArgs { }
}

namespace System.Windows.Media
{
    public abstract class Visual : System.Windows.DependencyObject { }
    public abstract class Brush : System.Windows.Media.Animation.Animatable { }
}

namespace System.Windows.Media.Animation
{
    public abstract class Animatable : System.Windows.Freezable { }
}
