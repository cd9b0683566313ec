// Load-only stand-in for WPF's PresentationFramework, which Mono lacks: the empty types that the
// program's classes name, with the base classes of the real ones. No members, no behaviour.
// Add a type whenever Mono reports one missing (same namespace, same kind).

namespace System.Windows
{
    /// <summary>
    /// Declares WPF element, control, shape and primitive types as empty classes in WPF's
    /// namespaces, each deriving from the same base as its WPF counterpart. A program class
    /// deriving from Window, UserControl or Page therefore keeps its place in the same inheritance
    /// chain. That chain runs UIElement, FrameworkElement, Control, ContentControl and on to the
    /// concrete controls, while Panel, Decorator and Shape branch off FrameworkElement.
    /// </summary>
    public class FrameworkElement : UIElement { }
    public class Window : System.Windows.Controls.ContentControl { }
    public class Application : System.Windows.Threading.DispatcherObject { }
    /// <summary>
    /// The three MessageBox enums have no members, so code can name and cast them but has no named
    /// value to use.
    /// </summary>
    public enum MessageBoxImage { }
    public enum MessageBoxResult { }
    public enum MessageBoxOptions { }
}

namespace System.Windows.Controls
{
    public class Control : System.Windows.FrameworkElement { }
    /// <summary>
    /// Content is the one member in this file, an auto-property that only stores what is assigned,
    /// with no layout or display behind it.
    /// </summary>
    public class ContentControl : Control { public object Content { get; set; } }
    public class Button : System.Windows.Controls.Primitives.ButtonBase { }
    public class CheckBox : System.Windows.Controls.Primitives.ToggleButton { }
    public class Label : ContentControl { }
    public class Frame : ContentControl { }
    public class UserControl : ContentControl { }
    public class Page : System.Windows.FrameworkElement { }
    public class Image : System.Windows.FrameworkElement { }
    public class TextBox : System.Windows.Controls.Primitives.TextBoxBase { }
    public class ItemsControl : Control { }
    public class ComboBox : System.Windows.Controls.Primitives.Selector { }
    public class ListBox : System.Windows.Controls.Primitives.Selector { }
    public class DataGrid : System.Windows.Controls.Primitives.MultiSelector { }
    public class ProgressBar : System.Windows.Controls.Primitives.RangeBase { }
    public abstract class Panel : System.Windows.FrameworkElement { }
    public class Canvas : Panel { }
    public class Grid : Panel { }
    public class StackPanel : Panel { }
    public class Decorator : System.Windows.FrameworkElement { }
    public class Border : Decorator { }
}

namespace System.Windows.Controls.Primitives
{
    /// <summary>
    /// Abstract bases such as ButtonBase, Selector and RangeBase can't be created, so only their
    /// derived controls can be instantiated.
    /// </summary>
    public abstract class ButtonBase : System.Windows.Controls.ContentControl { }
    public class ToggleButton : ButtonBase { }
    public abstract class TextBoxBase : System.Windows.Controls.Control { }
    public abstract class Selector : System.Windows.Controls.ItemsControl { }
    public abstract class MultiSelector : Selector { }
    public abstract class RangeBase : System.Windows.Controls.Control { }
}

namespace System.Windows.Shapes
{
    public abstract class Shape : System.Windows.FrameworkElement { }
    public sealed class Line : Shape { }
    public sealed class Rectangle : Shape { }
    public sealed class Ellipse : Shape { }
}

namespace System.Windows.Data
{
    /// <summary>
    /// Declares the converter contract with WPF's two signatures, so a converter class of the
    /// program can implement it and its Convert and ConvertBack can be called directly in tests.
    /// </summary>
    public interface IValueConverter
    {
        object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture);
        object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture);
    }
}
