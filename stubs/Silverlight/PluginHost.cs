// Stand-in for the Silverlight plug-in in its web page, the start of each application: loads the
// application's assembly, creates its Application subclass, raises Startup, and prints what the page
// shows. Then it reads commands, one a line, and delivers each as the plug-in would:
//   size W H            resize the plug-in area (SizeChanged on the elements whose size changed)
//   move X Y            move the pointer (MouseMove on the elements under it)
//   enter NAME [INDEX]  the pointer enters an element, by x:Name or as a child's index in a named panel
//   leave NAME [INDEX]  the pointer leaves it
//   click NAME [INDEX]  click a button
//   check NAME          check a radio button
// After each it runs what the application queued on the dispatcher and prints the page again; at
// the end of input it raises Exit. No renderer: the page is printed, one line an element.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Shapes;

namespace Silverlight
{
    public class PluginHost
    {
        internal static TextWriter Output { get; private set; } = Console.Out;
        internal static double AreaWidth { get; private set; } = 800;
        internal static double AreaHeight { get; private set; } = 600;

        private readonly Application application;
        private readonly string directory;
        private Dictionary<FrameworkElement, (double, double)> sizes = new Dictionary<FrameworkElement, (double, double)>();

        /// <summary>True once an exception was left unhandled: the plug-in has stopped.</summary>
        public bool Stopped { get; private set; }

        private FrameworkElement Root => (FrameworkElement)application.RootVisual;

        private PluginHost(Application application, string directory)
        {
            this.application = application;
            this.directory = directory;
        }

        public static int Main(string[] args)
        {
            var host = Start(Assembly.LoadFrom(Path.GetFullPath(args[0])), Console.Out);
            string line;
            while (!host.Stopped && (line = Console.ReadLine()) != null) host.Run(line);
            host.Guard(host.application.RaiseExit);
            return host.Stopped ? 1 : 0;
        }

        /// <summary>Starts the application in the assembly in an 800 × 600 plug-in area, printing to output.</summary>
        public static PluginHost Start(Assembly assembly, TextWriter output)
        {
            Output = output;
            AreaWidth = 800;
            AreaHeight = 600;
            var entryPoint = assembly.GetTypes().Single(t => t.IsSubclassOf(typeof(Application)));
            var host = new PluginHost((Application)Activator.CreateInstance(entryPoint), Path.GetDirectoryName(assembly.Location));
            host.Deliver(host.application.RaiseStartup);
            return host;
        }

        /// <summary>Delivers one command; see the top of this file.</summary>
        public void Run(string command)
        {
            var words = command.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0 || Stopped) return;
            var target = words.Length > 1 ? Root.FindName(words[1]) : null;
            if (target is Panel panel && words.Length > 2 && int.TryParse(words[2], out var index) && index >= 0 && index < panel.Children.Count)
                target = panel.Children[index];
            switch (words[0])
            {
                case "size" when words.Length == 3:
                    Deliver(() => { AreaWidth = Number(words[1]); AreaHeight = Number(words[2]); });
                    break;
                case "move" when words.Length == 3:
                    var e = new MouseEventArgs(new Point(Number(words[1]), Number(words[2])));
                    var under = Root.Tree().Where(el => Contains(el, e.Position)).Reverse().ToList();
                    Deliver(() => under.ForEach(el => el.RaiseMouse("move", e)));
                    break;
                case "enter" when target is UIElement:
                case "leave" when target is UIElement:
                    var crossed = (UIElement)target;
                    Deliver(() => crossed.RaiseMouse(words[0], new MouseEventArgs(crossed.PositionInRoot())));
                    break;
                case "click" when target is ButtonBase button:
                    Deliver(button.RaiseClick);
                    break;
                case "check" when target is ToggleButton toggle:
                    Deliver(() => toggle.IsChecked = true);
                    break;
                default:
                    Output.WriteLine("? " + command + " (size W H, move X Y, enter|leave|click NAME [INDEX], check NAME)");
                    break;
            }
        }

        private static double Number(string text) => double.Parse(text, CultureInfo.InvariantCulture);

        private static bool Contains(FrameworkElement element, Point point)
        {
            var corner = element.PositionInRoot();
            return point.X >= corner.X && point.X <= corner.X + element.ActualWidth && point.Y >= corner.Y && point.Y <= corner.Y + element.ActualHeight;
        }

        /// <summary>Raises an event, then SizeChanged where sizes changed, then runs the dispatcher's queue, and prints the page.</summary>
        private void Deliver(Action raise)
        {
            Guard(raise);
            var now = Root?.Tree().ToDictionary(e => e, e => (e.ActualWidth, e.ActualHeight)) ?? new Dictionary<FrameworkElement, (double, double)>();
            foreach (var (element, size) in now)
                if (!sizes.TryGetValue(element, out var before) || before != size) Guard(element.RaiseSizeChanged);
            sizes = now;
            var queued = Deployment.Current.Dispatcher.Queued;
            while (queued.Count > 0) Guard(queued.Dequeue());
            if (!Stopped) Print();
        }

        /// <summary>Runs application code; an exception goes to Application.UnhandledException, and if left unhandled the plug-in stops.</summary>
        private void Guard(Action action)
        {
            if (Stopped) return;
            try
            {
                action();
            }
            catch (Exception ex)
            {
                if (application.Report(ex)) return;
                Output.WriteLine("Unhandled exception, the plug-in stops: " + ex);
                Stopped = true;
            }
        }

        private void Print()
        {
            Output.WriteLine($"--- page {N(AreaWidth)} × {N(AreaHeight)}");
            foreach (var element in Root.Tree())
            {
                var depth = 0;
                for (var parent = element.Parent; parent != null; parent = parent.Parent) depth++;
                Output.WriteLine(new string(' ', 2 * depth) + Describe(element));
            }
        }

        private string Describe(FrameworkElement element)
        {
            var line = new StringBuilder(element.GetType().Name);
            var name = Root.Names?.FirstOrDefault(n => n.Value == element).Key;
            if (name != null) line.Append(' ').Append(name);
            var at = element.PositionInRoot();
            line.Append($" {Size(element.Width)} × {Size(element.Height)} at ({N(at.X)}, {N(at.Y)})");
            if (element.Parent is Canvas)
                line.Append($" Canvas.Left {N((double)element.GetValue(Canvas.LeftProperty))} Top {N((double)element.GetValue(Canvas.TopProperty))}");
            else if (element.Parent is Grid)
            {
                line.Append($" Grid.Row {element.GetValue(Grid.RowProperty)} Column {element.GetValue(Grid.ColumnProperty)}");
                if ((int)element.GetValue(Grid.RowSpanProperty) != 1) line.Append(" RowSpan " + element.GetValue(Grid.RowSpanProperty));
                if ((int)element.GetValue(Grid.ColumnSpanProperty) != 1) line.Append(" ColumnSpan " + element.GetValue(Grid.ColumnSpanProperty));
            }
            line.Append($" {element.HorizontalAlignment}/{element.VerticalAlignment}");
            var margin = element.Margin;
            if (!margin.Equals(default(Thickness))) line.Append($" margin {N(margin.Left)},{N(margin.Top)},{N(margin.Right)},{N(margin.Bottom)}");
            if (element is Grid grid)
            {
                if (grid.ColumnDefinitions.Count > 0) line.Append(" columns " + string.Join(" ", grid.ColumnDefinitions.Select(c => Length(c.Width))));
                if (grid.RowDefinitions.Count > 0) line.Append(" rows " + string.Join(" ", grid.RowDefinitions.Select(r => Length(r.Height))));
            }
            if (element is Image image && image.Source is BitmapImage bitmap)
            {
                line.Append(" source " + bitmap.UriSource.OriginalString);
                if (!File.Exists(Path.Combine(directory, bitmap.UriSource.OriginalString))) line.Append(" (MISSING)");
            }
            if (element is ContentControl control && control.Content is string text) line.Append($" \"{text}\"");
            if (element is ToggleButton toggle && toggle.IsChecked == true) line.Append(" checked");
            var background = (element as Panel)?.Background ?? (element as Control)?.Background;
            if (background != null) line.Append(" background " + Brush(background));
            if (element is Shape shape)
            {
                if (shape.Fill != null) line.Append(" fill " + Brush(shape.Fill));
                if (shape.Stroke != null) line.Append($" stroke {Brush(shape.Stroke)} {N(shape.StrokeThickness)}");
            }
            if (element.Opacity != 1) line.Append(" opacity " + N(element.Opacity));
            if (element.Projection is PlaneProjection projection) line.Append(" projection RotationX " + N(projection.RotationX));
            if (element.Clip is RectangleGeometry clip) line.Append($" clip ({N(clip.Rect.X)}, {N(clip.Rect.Y)}, {N(clip.Rect.Width)}, {N(clip.Rect.Height)})");
            return line.ToString();
        }

        private static string Brush(Brush brush) => brush switch
        {
            SolidColorBrush solid => solid.Color.ToString(),
            LinearGradientBrush linear => $"gradient ({N(linear.StartPoint.X)}, {N(linear.StartPoint.Y)})-({N(linear.EndPoint.X)}, {N(linear.EndPoint.Y)})"
                + string.Concat(linear.GradientStops.Select(s => $" {s.Color}@{N(s.Offset)}")),
            _ => brush.GetType().Name,
        };

        private static string Length(GridLength length) => length.IsStar ? "*" : N(length.Value);
        private static string Size(double length) => double.IsNaN(length) ? "auto" : N(length);
        private static string N(double value) => Math.Round(value, 4).ToString(CultureInfo.InvariantCulture);
    }
}
