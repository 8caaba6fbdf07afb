/*
 * Checks the dock laid out on a Canvas. Each test starts a fresh host on the application's
 * assembly, with its output captured, and drives it through Run. It then reads the layout back
 * from the DockImages canvas, that canvas's Image children and the DockBackground rectangle. The
 * expected points follow from the 800 × 600 area that Start sets.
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
    /// <summary>Each test starts 001's dock in the stand-in plug-in host and drives it by the host's commands.</summary>
    public class DockTests
    {
        /// <summary>
        /// Collects everything the host prints, including page dumps and error reports; the tests
        /// search it for "MISSING" and "Eval: ".
        /// </summary>
        private readonly StringWriter output = new StringWriter();
        private readonly PluginHost host;
        private readonly MainPage page;

        public DockTests()
        {
            // Start raises Startup before returning, so RootVisual is already the page on the next
            // line; xUnit builds a new instance for each test, so no test sees another's dock.
            host = PluginHost.Start(typeof(App).Assembly, output);
            page = (MainPage)Application.Current.RootVisual;
        }

        /// <summary>
        /// Looked up on each use, so the values reflect the page after every command.
        /// </summary>
        private Canvas DockImages => (Canvas)page.FindName("DockImages");
        private Rectangle DockBackground => (Rectangle)page.FindName("DockBackground");
        /// <summary>
        /// Cast throws if the canvas holds anything but images.
        /// </summary>
        private Image[] Icons => DockImages.Children.Cast<Image>().ToArray();

        /// <summary>
        /// Four places let a computed value such as 88.16 (48 + 32.16 + 8) equal its literal
        /// despite floating-point error.
        /// </summary>
        private static double[] Round(params double[] values) => values.Select(v => Math.Round(v, 4)).ToArray();
        private double[] Sizes => Round(Icons.Select(i => i.Width).ToArray());
        private double[] Lefts => Round(Icons.Select(i => (double)i.GetValue(Canvas.LeftProperty)).ToArray());
        private double[] Tops => Round(Icons.Select(i => (double)i.GetValue(Canvas.TopProperty)).ToArray());
        /// <summary>
        /// Steps(16) gives 16, 48, …, 304: tops 32 apart, a 24-pixel icon plus 8 of space.
        /// </summary>
        private static double[] Steps(double first) => Enumerable.Range(0, 10).Select(i => first + 32 * i).ToArray();
        private static double[] Ten(double value) => Enumerable.Repeat(value, 10).ToArray();
        /// <summary>
        /// Top-left corner in plug-in area coordinates; the move commands below reuse such corners
        /// as pointer positions.
        /// </summary>
        private static Point Corner(UIElement element) => element.TransformToVisual(null).Transform(new Point(0, 0));

        private void AssertAligned(HorizontalAlignment horizontal, VerticalAlignment vertical, double width, double height)
        {
            foreach (var element in new FrameworkElement[] { DockImages, DockBackground })
                Assert.Equal((horizontal, vertical, width, height), (element.HorizontalAlignment, element.VerticalAlignment, element.Width, element.Height));
        }

        private void AssertSideStart(HorizontalAlignment side)
        {
            // At rest a side dock is 48 × 352 and vertically centred, with every icon 24 square at
            // left 8.
            AssertAligned(side, VerticalAlignment.Center, 48, 352);
            Assert.Equal(Ten(24), Sizes);
            Assert.Equal(Ten(8), Lefts);
            Assert.Equal(Steps(16), Tops);
        }

        [Fact]
        public void StartShowsTenIconsAtTheRight()
        {
            Assert.Equal(new[] { 1, 2, 3, 4, 5, 6, 7, 1, 2, 3 }.Select(n => $"images/image{n}.png"),
                Icons.Select(i => ((BitmapImage)i.Source).UriSource.OriginalString));
            Assert.All(Icons, i => Assert.Equal(24, i.Height));
            AssertSideStart(HorizontalAlignment.Right);
            // The icons' canvas sits above the background (ZIndex 1 over 0) and has a fully
            // transparent background, not a null one.
            Assert.Equal((1, "#00FFFFFF"), ((int)DockImages.GetValue(Canvas.ZIndexProperty), ((SolidColorBrush)DockImages.Background).Color.ToString()));
            Assert.Equal((0, "#FF808080", 0.3, "#FFE8E8E8", 2.0), ((int)DockBackground.GetValue(Canvas.ZIndexProperty),
                ((SolidColorBrush)DockBackground.Fill).Color.ToString(), DockBackground.Opacity,
                ((SolidColorBrush)DockBackground.Stroke).Color.ToString(), DockBackground.StrokeThickness));
            // The host appends "(MISSING)" to an image whose file is not beside the assembly.
            Assert.DoesNotContain("MISSING", output.ToString());
        }

        [Fact]
        public void HoverGrowsTheIconNearestThePointerAndItsNeighbours()
        {
            // Right-aligned and centred: 800 − 48 = 752 and (600 − 352) / 2 = 124; icon 4 is then
            // at 752 + 8 and 124 + 144 = 268.
            Assert.Equal(new Point(752, 124), Corner(DockImages));
            Assert.Equal(new Point(760, 268), Corner(Icons[4]));
            host.Run("move 760 268");
            // The hovered icon reaches 96 and the growth falls off over three icons on each side.
            Assert.Equal(Round(24, 32.16, 48, 72, 96, 72, 48, 32.16, 24, 24), Sizes);
            // The height is the icon sizes plus 8 between icons, 16 before the first and 24 after
            // the last: 472.32 + 72 + 40 = 584.32; the width is 96 + 24.
            Assert.Equal(Round(120, 584.32, 584.32), Round(DockImages.Width, DockImages.Height, DockBackground.Height));
            // Icons keep their right edges at 112, so left = 112 − size, e.g. 112 − 96 = 16.
            Assert.Equal(Round(88, 79.84, 64, 40, 16, 40, 64, 79.84, 88, 88), Lefts);
            // Each top is the previous top plus the previous size plus 8, e.g. 144.16 + 72 + 8 =
            // 224.16.
            Assert.Equal(Round(16, 48, 88.16, 144.16, 224.16, 328.16, 408.16, 464.16, 504.32, 536.32), Tops);
            Assert.Equal(new Rect(0, 0, 800, 600), ((RectangleGeometry)page.FindName("LayoutRootClipRectangleGeometry")).Rect);

            // y 24 is above the resting dock but inside the grown one, whose top is now 7.84, so
            // the pointer lands on icon 0 at 7.84 + 16.
            host.Run("move 768 24");
            Assert.Equal(Round(96, 72, 48, 32.16, 24, 24, 24, 24, 24, 24), Sizes);
            // The same sum with the peak at icon 0: 392.16 + 72 + 40.
            Assert.Equal(504.16, DockImages.Height, 4);
        }

        [Fact]
        public void MoveOutsideTheHitAreaPutsEveryIconBack()
        {
            host.Run("move 760 268");
            // 800 − 120 = 680 and (600 − 584.32) / 2 = 7.84.
            Assert.Equal(new Point(680, 7.84), new Point(Corner(DockImages).X, Math.Round(Corner(DockImages).Y, 4)));
            // x 668 still counts as over the grown dock, though it lies left of the dock's edge at
            // 680; 667 resets it.
            host.Run("move 668 300");
            Assert.Equal(120, DockImages.Width);
            host.Run("move 667 300");
            AssertSideStart(HorizontalAlignment.Right);
            host.Run("move 760 268");
            host.Run("move 100 100");
            AssertSideStart(HorizontalAlignment.Right);
        }

        [Fact]
        public void OrientationRadioButtonsLayTheDockOutOnTheirSide()
        {
            host.Run("check BottomOrientation");
            AssertAligned(HorizontalAlignment.Center, VerticalAlignment.Bottom, 352, 48);
            Assert.Equal(Steps(16), Lefts);
            Assert.Equal(Ten(8), Tops);
            // (800 − 352) / 2 + 144 = 368 across and 600 − 48 + 8 = 560 down.
            Assert.Equal(new Point(368, 560), Corner(Icons[4]));
            host.Run("move 368 560");
            Assert.Equal(Round(576.32, 120), Round(DockImages.Width, DockImages.Height));
            // Icons keep their bottom edges at 104: top = 104 − size.
            Assert.Equal(Round(80, 71.84, 56, 32, 8, 32, 56, 71.84, 80, 80), Tops);

            host.Run("check LeftOrientation");
            AssertSideStart(HorizontalAlignment.Left);
            host.Run("move 8 268");
            Assert.Equal(96, Icons[4].Width);
            Assert.Equal(120, DockImages.Width);
            // On the left, grown icons keep their left edge at 8.
            Assert.Equal(Ten(8), Lefts);

            host.Run("check RightOrientation");
            AssertSideStart(HorizontalAlignment.Right);
        }

        [Fact]
        public void ResizeKeepsTheClipEqualToTheRootGrid()
        {
            host.Run("size 1000 500");
            Assert.Equal(new Rect(0, 0, 1000, 500), ((RectangleGeometry)page.FindName("LayoutRootClipRectangleGeometry")).Rect);
        }

        [Fact]
        public void UnhandledErrorIsReportedToThePageAndTheDockKeepsRunning()
        {
            ((RadioButton)page.FindName("LeftOrientation")).Content = 1;
            host.Run("check LeftOrientation");
            // Single requires exactly one Eval line, so the failure is reported once.
            var script = output.ToString().Split('\n').Single(l => l.StartsWith("Eval: "));
            Assert.StartsWith("Eval: throw new Error(\"Unhandled Error in Silverlight Application Unable to cast object of type 'System.Int32' to type 'System.String'.   at YAOSXDockWannabe.MainPage.OnChangeOrientation(", script);
            Assert.Contains(@"\n   at ", script);
            Assert.EndsWith("\");", script);
            // The exception counted as handled, so later commands are still delivered.
            Assert.False(host.Stopped);
            host.Run("move 760 268");
            Assert.Equal(96, Icons[4].Width);

            // Backslashes are doubled, double quotes become single ones, and every line break becomes \n.
            output.GetStringBuilder().Clear();
            ((Grid)page.FindName("LayoutRoot")).SizeChanged += (sender, e) => throw new Exception("say \"hi\" at C:\\dock\r\nline\rend\nnext");
            host.Run("size 700 500");
            script = output.ToString().Split('\n').Single(l => l.StartsWith("Eval: "));
            Assert.StartsWith(@"Eval: throw new Error(""Unhandled Error in Silverlight Application say 'hi' at C:\\dock\nline\nend\nnext   at ", script);
            // Both \r\n and a lone \r become a single \n.
            Assert.DoesNotContain('\r', script);
        }
    }
}
