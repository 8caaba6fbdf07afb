// Stand-in for Silverlight's System.Windows core: dependency properties, layout values, element
// base classes, the application, the dispatcher, the page's window and mouse events. Only the members
// that the dock applications, their XAML and the generated code use. No renderer and no layout
// engine: an element is as large as its Width/Height, else its parent, and its offset comes from
// Canvas.Left/Top inside a Canvas, else from its alignment against its parent.
using System.Collections.Generic;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Threading;
using Silverlight;

namespace System.Windows
{
    public class DependencyProperty
    {
        internal DependencyProperty(object defaultValue) { DefaultValue = defaultValue; }
        internal object DefaultValue { get; }
    }

    public class DependencyObject
    {
        private readonly Dictionary<DependencyProperty, object> values = new Dictionary<DependencyProperty, object>();
        public object GetValue(DependencyProperty property) => values.TryGetValue(property, out var value) ? value : property.DefaultValue;
        /// <summary>
        /// Only stores the value; in Silverlight, SetValue also runs any property-changed callback
        /// registered for the property.
        /// </summary>
        public void SetValue(DependencyProperty property, object value) => values[property] = value;
    }

    public enum HorizontalAlignment { Left, Center, Right, Stretch }
    public enum VerticalAlignment { Top, Center, Bottom, Stretch }

    public struct Point
    {
        public Point(double x, double y) { X = x; Y = y; }
        public double X { get; set; }
        public double Y { get; set; }
    }

    public struct Rect
    {
        public Rect(double x, double y, double width, double height) { X = x; Y = y; Width = width; Height = height; }
        public double X { get; set; }
        public double Y { get; set; }
        public double Width { get; set; }
        public double Height { get; set; }
    }

    public struct Thickness
    {
        public Thickness(double uniformLength) : this(uniformLength, uniformLength, uniformLength, uniformLength) { }
        public Thickness(double left, double top, double right, double bottom) { Left = left; Top = top; Right = right; Bottom = bottom; }
        public double Left { get; set; }
        public double Top { get; set; }
        public double Right { get; set; }
        public double Bottom { get; set; }
    }

    public struct GridLength
    {
        public GridLength(double pixels) { Value = pixels; IsStar = false; }
        internal GridLength(double value, bool star) { Value = value; IsStar = star; }
        public double Value { get; }
        public bool IsStar { get; }
    }

    public class RoutedEventArgs : EventArgs { }
    public class SizeChangedEventArgs : RoutedEventArgs { }
    public class StartupEventArgs : EventArgs { }

    public class ApplicationUnhandledExceptionEventArgs : EventArgs
    {
        public ApplicationUnhandledExceptionEventArgs(Exception ex, bool handled) { ExceptionObject = ex; Handled = handled; }
        public Exception ExceptionObject { get; set; }
        public bool Handled { get; set; }
    }

    public class UIElement : DependencyObject
    {
        internal FrameworkElement Parent { get; set; }
        public double Opacity { get; set; } = 1;
        public Geometry Clip { get; set; }
        public Projection Projection { get; set; }
        public event EventHandler<MouseEventArgs> MouseMove;
        public event EventHandler<MouseEventArgs> MouseEnter;
        public event EventHandler<MouseEventArgs> MouseLeave;

        internal void RaiseMouse(string kind, MouseEventArgs e) =>
            (kind == "move" ? MouseMove : kind == "enter" ? MouseEnter : MouseLeave)?.Invoke(this, e);

        /// <summary>The element's top-left corner in the root visual.</summary>
        internal Point PositionInRoot()
        {
            if (Parent == null) return new Point(0, 0);
            var self = (FrameworkElement)this;
            var origin = Parent.PositionInRoot();
            if (Parent is Canvas)
                return new Point(origin.X + (double)GetValue(Canvas.LeftProperty), origin.Y + (double)GetValue(Canvas.TopProperty));
            return new Point(origin.X + Align((int)self.HorizontalAlignment, Parent.ActualWidth - self.ActualWidth),
                origin.Y + Align((int)self.VerticalAlignment, Parent.ActualHeight - self.ActualHeight));
        }

        // Both alignment enums run start, center, end, stretch; a stretched element of set size is centred.
        private static double Align(int alignment, double room) => alignment == 0 ? 0 : alignment == 2 ? room : room / 2;

        public GeneralTransform TransformToVisual(UIElement visual)
        {
            Point from = PositionInRoot(), to = visual?.PositionInRoot() ?? new Point(0, 0);
            return new GeneralTransform(from.X - to.X, from.Y - to.Y);
        }
    }

    public class FrameworkElement : UIElement
    {
        internal Dictionary<string, object> Names { get; set; }
        public double Width { get; set; } = double.NaN;
        public double Height { get; set; } = double.NaN;
        /// <summary>
        /// Worked out without layout: the set Width, else the parent's ActualWidth, else
        /// PluginHost.AreaWidth. In Silverlight, ActualWidth stays 0 until a layout pass has
        /// measured and arranged the element.
        /// </summary>
        public double ActualWidth => double.IsNaN(Width) ? Parent?.ActualWidth ?? PluginHost.AreaWidth : Width;
        public double ActualHeight => double.IsNaN(Height) ? Parent?.ActualHeight ?? PluginHost.AreaHeight : Height;
        public HorizontalAlignment HorizontalAlignment { get; set; } = HorizontalAlignment.Stretch;
        public VerticalAlignment VerticalAlignment { get; set; } = VerticalAlignment.Stretch;
        public Thickness Margin { get; set; }
        public event EventHandler<SizeChangedEventArgs> SizeChanged;

        public object FindName(string name) => Names != null && Names.TryGetValue(name, out var found) ? found : Parent?.FindName(name);

        internal void RaiseSizeChanged() => SizeChanged?.Invoke(this, new SizeChangedEventArgs());

        internal virtual IEnumerable<FrameworkElement> VisualChildren => Array.Empty<FrameworkElement>();

        /// <summary>This element and all below it, parents first.</summary>
        internal IEnumerable<FrameworkElement> Tree()
        {
            yield return this;
            foreach (var child in VisualChildren)
                foreach (var element in child.Tree())
                    yield return element;
        }
    }

    public class ResourceDictionary : Dictionary<object, object> { }

    public class Application
    {
        public Application() { Current = this; }
        public static Application Current { get; private set; }
        public UIElement RootVisual { get; set; }
        public ResourceDictionary Resources { get; } = new ResourceDictionary();
        public event EventHandler<StartupEventArgs> Startup;
        public event EventHandler Exit;
        public event EventHandler<ApplicationUnhandledExceptionEventArgs> UnhandledException;

        public static void LoadComponent(object component, Uri resourceLocator) => XamlLoader.Load(component, resourceLocator);

        internal void RaiseStartup() => Startup?.Invoke(this, new StartupEventArgs());
        internal void RaiseExit() => Exit?.Invoke(this, EventArgs.Empty);

        /// <summary>Hands an exception to UnhandledException; true when the application marked it handled.</summary>
        internal bool Report(Exception ex)
        {
            var args = new ApplicationUnhandledExceptionEventArgs(ex, false);
            UnhandledException?.Invoke(this, args);
            return args.Handled;
        }
    }

    public class Deployment
    {
        public static Deployment Current { get; } = new Deployment();
        public Dispatcher Dispatcher { get; } = new Dispatcher();
    }

    public static class MessageBox
    {
        /// <summary>
        /// Writes the text to PluginHost.Output and returns nothing, while Silverlight's
        /// MessageBox.Show opens a modal dialog and returns a MessageBoxResult.
        /// </summary>
        public static void Show(string messageBoxText) => PluginHost.Output.WriteLine("MessageBox: " + messageBoxText);
    }
}

namespace System.Windows.Threading
{
    public class Dispatcher
    {
        internal Queue<Action> Queued { get; } = new Queue<Action>();
        /// <summary>
        /// Only adds the action to Queued and returns nothing, while Silverlight's BeginInvoke
        /// schedules it on the UI thread and returns a DispatcherOperation.
        /// </summary>
        public void BeginInvoke(Action a) => Queued.Enqueue(a);
    }
}

namespace System.Windows.Browser
{
    public static class HtmlPage
    {
        public static HtmlWindow Window { get; } = new HtmlWindow();
    }

    public class HtmlWindow
    {
        /// <summary>Prints the script that the page receives; no script engine runs it.</summary>
        public object Eval(string code)
        {
            PluginHost.Output.WriteLine("Eval: " + code);
            return null;
        }
    }
}

namespace System.Windows.Input
{
    public class MouseEventArgs : RoutedEventArgs
    {
        internal MouseEventArgs(Point position) { Position = position; }
        internal Point Position { get; }

        public Point GetPosition(UIElement relativeTo)
        {
            var origin = relativeTo?.PositionInRoot() ?? new Point(0, 0);
            return new Point(Position.X - origin.X, Position.Y - origin.Y);
        }
    }
}
