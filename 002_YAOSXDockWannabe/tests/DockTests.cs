/*
 * Checks the dock built as a Grid of buttons. Each test starts a fresh host and drives it through
 * Run. It then reads back the Dock grid's buttons, its one background rectangle and its track
 * sizes. At the bottom the buttons fill ten columns over a tilted gradient shelf; on a side they
 * fill ten rows over a flat gray bar. Each hovered size must be matched by its track.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Shapes;
using Silverlight;
using Xunit;

namespace YAOSXDockWannabe.Tests
{
    /// <summary>Each test starts 002's dock in the stand-in plug-in host and drives it by the host's commands.</summary>
    public class DockTests
    {
        /// <summary>
        /// Collects everything the host prints; tests search it for "MessageBox:", "MISSING" and
        /// "Eval: ".
        /// </summary>
        private readonly StringWriter output = new StringWriter();
        private readonly PluginHost host;
        private readonly MainPage page;

        public DockTests()
        {
            host = PluginHost.Start(typeof(App).Assembly, output);
            page = (MainPage)Application.Current.RootVisual;
        }

        private Grid Dock => (Grid)page.FindName("Dock");
        /// <summary>
        /// OfType separates the buttons from the background rectangle; Single on the next line
        /// throws if a rebuild leaves more than one rectangle.
        /// </summary>
        private Button[] Buttons => Dock.Children.OfType<Button>().ToArray();
        private Rectangle Background => Dock.Children.OfType<Rectangle>().Single();
        private double[] Sizes => Round(Buttons.Select(b => b.Width).ToArray());
        /// <summary>
        /// Value ignores the unit, so a default star track would read as 1 rather than failing.
        /// </summary>
        private double[] Columns => Round(Dock.ColumnDefinitions.Select(c => c.Width.Value).ToArray());
        private double[] Rows => Round(Dock.RowDefinitions.Select(r => r.Height.Value).ToArray());

        /// <summary>
        /// Four places let sums such as 80.16 equal their literals despite floating-point error.
        /// </summary>
        private static double[] Round(params double[] values) => values.Select(v => Math.Round(v, 4)).ToArray();
        private static double[] Ten(double value) => Enumerable.Repeat(value, 10).ToArray();
        /// <summary>
        /// Hover on button 4: the peak is 144, three times the resting 48, with 96, 80.16 and 64.32
        /// on each side; shared by the hover, orientation and error tests.
        /// </summary>
        private static readonly double[] HoverOnFour = Round(48, 64.32, 80.16, 96, 144, 96, 80.16, 64.32, 48, 48);

        private void AssertBottomStart()
        {
            Assert.Equal((HorizontalAlignment.Center, VerticalAlignment.Bottom), (Dock.HorizontalAlignment, Dock.VerticalAlignment));
            Assert.Single(Dock.RowDefinitions);
            Assert.Equal(Ten(48), Columns);
            Assert.Equal(Enumerable.Range(0, 10), Buttons.Select(b => (int)b.GetValue(Grid.ColumnProperty)));
            // Every button is bottom-aligned in row 0 and 48 square at rest.
            Assert.All(Buttons, b => Assert.Equal((0, VerticalAlignment.Bottom, 48.0, 48.0),
                ((int)b.GetValue(Grid.RowProperty), b.VerticalAlignment, b.Width, b.Height)));
            // The shelf spans all ten columns, is 58 high, hangs 24 below the grid through a
            // negative bottom margin and is tilted by −65 degrees about X.
            Assert.Equal((10, 58.0, -24.0, 1.0, -65.0), ((int)Background.GetValue(Grid.ColumnSpanProperty), Background.Height,
                Background.Margin.Bottom, Background.Opacity, ((PlaneProjection)Background.Projection).RotationX));
            // NaN is an auto width, so the rectangle stretches across its span.
            Assert.True(double.IsNaN(Background.Width));
            var brush = (LinearGradientBrush)Background.Fill;
            Assert.Equal((new Point(0.5, 0), new Point(0.5, 1)), (brush.StartPoint, brush.EndPoint));
            // The stops are compared in stored order, so offsets 0, 1, 0 must appear exactly so.
            Assert.Equal(new[] { "#FF000000@0", "#FF4D4D4D@1", "#FF232323@0" }, brush.GradientStops.Select(s => $"{s.Color}@{s.Offset}"));
            Assert.Equal(("#FFE8E8E8", 1.0), (((SolidColorBrush)Background.Stroke).Color.ToString(), Background.StrokeThickness));
        }

        private void AssertSide(HorizontalAlignment side)
        {
            // Eleven children after every rebuild: ten buttons and one background, none added
            // twice.
            Assert.Equal((side, VerticalAlignment.Center, 11), (Dock.HorizontalAlignment, Dock.VerticalAlignment, Dock.Children.Count));
            Assert.Single(Dock.ColumnDefinitions);
            Assert.Equal(Ten(48), Rows);
            Assert.Equal(Enumerable.Range(0, 10), Buttons.Select(b => (int)b.GetValue(Grid.RowProperty)));
            Assert.All(Buttons, b => Assert.Equal((0, side), ((int)b.GetValue(Grid.ColumnProperty), b.HorizontalAlignment)));
            // On a side the background is a 58-wide bar over all ten rows, gray at 0.3 opacity.
            Assert.Equal((10, 58.0, 0.3, "#FF808080"), ((int)Background.GetValue(Grid.RowSpanProperty), Background.Width,
                Background.Opacity, ((SolidColorBrush)Background.Fill).Color.ToString()));
            Assert.True(double.IsNaN(Background.Height));
            Assert.Null(Background.Projection);
        }

        [Fact]
        public void StartShowsTenButtonsOnAShelfAtTheBottom()
        {
            Assert.Equal(11, Dock.Children.Count);
            Assert.Equal(new[] { 1, 2, 3, 4, 5, 6, 7, 1, 2, 3 }.Select(n => $"images/image{n}.png"),
                Buttons.Select(b => ((BitmapImage)((Image)b.Content).Source).UriSource.OriginalString));
            // Same checks identity: every button uses the one template object stored under
            // "TransparentButton".
            Assert.All(Buttons, b => Assert.Same(Application.Current.Resources["TransparentButton"], b.Template));
            Assert.All(Buttons, b => Assert.Equal(1, b.GetValue(Canvas.ZIndexProperty)));
            AssertBottomStart();
            Assert.DoesNotContain("MISSING", output.ToString());
        }

        [Fact]
        public void HoverGrowsTheButtonAndItsNeighboursWithTheirColumns()
        {
            host.Run("enter Dock 4");
            // Width, height and column width must agree for every button.
            Assert.Equal(HoverOnFour, Sizes);
            Assert.Equal(HoverOnFour, Round(Buttons.Select(b => b.Height).ToArray()));
            Assert.Equal(HoverOnFour, Columns);
            host.Run("enter Dock 0");
            // With the peak on the first button, the fall-off runs one way only and the last six
            // stay 48.
            Assert.Equal(Round(144, 96, 80.16, 64.32, 48, 48, 48, 48, 48, 48), Sizes);
            Assert.Equal(Sizes, Columns);
        }

        [Fact]
        public void LeavingTheDockPutsEveryButtonBack()
        {
            host.Run("enter Dock 4");
            host.Run("leave Dock");
            Assert.Equal(Ten(48), Sizes);
            Assert.Equal(Ten(48), Columns);
        }

        [Fact]
        public void ClickingAButtonSaysHello()
        {
            host.Run("click Dock 3");
            // Dropping carriage returns keeps the check independent of the line ending WriteLine
            // uses.
            Assert.Contains("MessageBox: Hello\n", output.ToString().Replace("\r", ""));
        }

        [Fact]
        public void OrientationRadioButtonsRebuildTheTracksAndTheBackground()
        {
            host.Run("check LeftOrientation");
            AssertSide(HorizontalAlignment.Left);
            host.Run("enter Dock 4");
            // On a side the rows take the hover sizes instead of the columns.
            Assert.Equal(HoverOnFour, Rows);
            Assert.Equal(HoverOnFour, Sizes);

            host.Run("check RightOrientation");
            AssertSide(HorizontalAlignment.Right);
            host.Run("check BottomOrientation");
            // Returning to the bottom restores the shelf's gradient and projection, not only the
            // tracks.
            AssertBottomStart();
            host.Run("check LeftOrientation");
            AssertSide(HorizontalAlignment.Left);
        }

        [Fact]
        public void ResizeClipsTheRootGridToItsSize()
        {
            // The dock keeps the size its buttons give it, and the page's next resize leaves it so.
            Dock.Width = 480;
            Dock.Height = 144;
            host.Run("size 600 400");
            var layoutRoot = (Grid)page.FindName("LayoutRoot");
            Assert.Equal(new Rect(0, 0, 600, 400), ((RectangleGeometry)layoutRoot.Clip).Rect);
            // A second resize shows the clip follows every size change.
            host.Run("size 1000 700");
            Assert.Equal(new Rect(0, 0, 1000, 700), ((RectangleGeometry)layoutRoot.Clip).Rect);
        }

        [Fact]
        public void UnhandledErrorIsReportedToThePageAndTheDockKeepsRunning()
        {
            ((RadioButton)page.FindName("RightOrientation")).Content = 1;
            // The int content makes OnChangeOrientation throw a NullReferenceException, as the
            // expected message shows.
            host.Run("check RightOrientation");
            var script = output.ToString().Split('\n').Single(l => l.StartsWith("Eval: "));
            Assert.StartsWith("Eval: throw new Error(\"Unhandled Error in Silverlight Application Object reference not set to an instance of an object.   at YAOSXDockWannabe.MainPage.OnChangeOrientation(", script);
            Assert.Contains(@"\n   at ", script);
            Assert.EndsWith("\");", script);
            // The exception counted as handled, so hover still works on the next command.
            Assert.False(host.Stopped);
            host.Run("enter Dock 4");
            Assert.Equal(HoverOnFour, Sizes);

            // Backslashes are doubled, double quotes become single ones, and every line break becomes \n.
            output.GetStringBuilder().Clear();
            // The test expects this resize to raise SizeChanged on Dock, so this handler throws
            // quotes, a backslash and all three kinds of line break.
            Dock.SizeChanged += (sender, e) => throw new Exception("say \"hi\" at C:\\dock\r\nline\rend\nnext");
            host.Run("size 700 500");
            script = output.ToString().Split('\n').Single(l => l.StartsWith("Eval: "));
            Assert.StartsWith(@"Eval: throw new Error(""Unhandled Error in Silverlight Application say 'hi' at C:\\dock\nline\nend\nnext   at ", script);
            // Both \r\n and a lone \r become a single \n.
            Assert.DoesNotContain('\r', script);
        }
    }
}
