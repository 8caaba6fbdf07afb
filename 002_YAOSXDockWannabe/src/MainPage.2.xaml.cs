/*
 * Builds a row of icon buttons that magnify around the pointer, in the style of a desktop dock.
 * The constructor calls InitializeDock, which adds ten image buttons and a translucent background
 * rectangle to the Dock grid and then sets Orientation. The Orientation setter rebuilds the grid
 * tracks so the buttons sit in one row or one column. When the pointer enters a button, that
 * button and its neighbours grow according to their distance from it, and each grid track is
 * resized to match. When the pointer leaves the dock, every button returns to DefaultWidthHeight.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Media.Imaging;
using System.Windows.Shapes;

namespace YAOSXDockWannabe
{
    public partial class MainPage : UserControl
    {
        #region Properties

        /// <summary>
        /// Set only through Orientation, so every change also rebuilds the grid layout.
        /// </summary>
        private DockOrientation _orientation;
        public double DefaultWidthHeight { get; set; }
        /// <summary>
        /// Indexed by a button's distance in cells from the hovered button; distances past the end
        /// use 1. With the default of 32, the sizes are 96, 64, 53.44 and 42.88.
        /// </summary>
        public double[] ScaleMultipliers { get; set; }
        /// <summary>
        /// The setter rebuilds the layout even when the value is unchanged. It requires Dock and
        /// DockBackground to exist already, because ResetOrientation uses both.
        /// </summary>
        public DockOrientation Orientation
        {
            get
            {
                return _orientation;
            }
            set
            {
                _orientation = value;
                ResetOrientation();
            }
        }
        /// <summary>
        /// A Rectangle, not a Button, so the layout and scaling loops skip it and it only sits
        /// behind the icons.
        /// </summary>
        private Rectangle DockBackground { get; set; }
        public Color DockBackgroundColor { get; set; }
        public Color DockBackgroundStroke { get; set; }
        public double DockBackgroundStrokeThickness { get; set; }
        #endregion
        
        #region Dock Methods

        /// <summary>
        /// Adds ten buttons whose images cycle through image1 to image7, so the last three buttons
        /// reuse image1 to image3.
        /// </summary>
        private void LoadImages()
        {
            Color transparent = new Color()
            {
                A = 0,
                R = 255,
                G = 255,
                B = 255
            };
            int imageIndex = 0;
            for (int x = 0; x < 10; x++)
            {
                Image image = new Image();
                imageIndex++;
                // imageIndex runs 1..7 and then wraps to 1, giving the sequence
                // 1,2,3,4,5,6,7,1,2,3.
                if (imageIndex > 7)
                    imageIndex = 1;
                Uri imgurl = new Uri(string.Format("images/image{0}.png", imageIndex), UriKind.Relative);
                image.Source = new BitmapImage(imgurl);
                Button btn = new Button();
                btn.Background = new SolidColorBrush(transparent);
                btn.Content = image;
                btn.Template = new ControlTemplate();
                btn.Template = Application.Current.Resources["TransparentButton"] as ControlTemplate;
                btn.Click += OnClick;
                btn.MouseEnter += OnMouseEnter;
                // Z-index 1 places the buttons above DockBackground, which uses 0.
                btn.SetValue(Canvas.ZIndexProperty, 1);
                Dock.Children.Add(btn);
            }
        }
        /// <summary>
        /// The order matters: LoadImages and DockBackground must be in place before Orientation is
        /// set, because the setter lays out both.
        /// </summary>
        private void InitializeDock()
        {
            DockBackgroundStrokeThickness = 2;
            Color transparent = new Color()
            {
                A = 0,
                R = 255,
                G = 255,
                B = 255
            };
            DefaultWidthHeight = 32;
            ScaleMultipliers = new double[] { 3, 2, 1.67, 1.34 };
            Dock.MouseLeave += OnMouseLeave;
            // A transparent brush, unlike no brush, makes the empty areas of the grid
            // hit-testable.
            Dock.Background = new SolidColorBrush(transparent);
            Dock.SizeChanged += OnSizeChanged;
            // Both size events re-clip LayoutRoot to its current bounds.
            LayoutRoot.SizeChanged += OnSizeChanged;
            LoadImages();
            Color background = new Color()
            {
                A= 255,
                R= 128,
                G= 128,
                B= 128
            };
            DockBackgroundColor = background;
            DockBackground = new Rectangle();
            DockBackground.Fill = new SolidColorBrush(DockBackgroundColor);
            DockBackground.Opacity = .3;
            DockBackground.SetValue(Canvas.ZIndexProperty, 0);
            Color stroke = new Color()
            {
                A = 255,
                R = 232,
                G = 232,
                B = 232
            };
            DockBackground.Stroke = new SolidColorBrush(stroke);
            DockBackground.StrokeThickness = DockBackgroundStrokeThickness;
            Dock.Children.Add(DockBackground);
            Orientation = DockOrientation.Bottom;
        }
        /// <summary>
        /// Bottom gives one row with one 32-wide column per button. Left and Right give one column
        /// with one 32-high row per button. The background spans every track and is
        /// DefaultWidthHeight+10 thick.
        /// </summary>
        private void ResetOrientation()
        {
            // Each call adds a fresh set of tracks, so clearing prevents tracks from earlier
            // orientations from piling up.
            Dock.RowDefinitions.Clear();
            Dock.ColumnDefinitions.Clear();
            switch (Orientation)
            {
                case DockOrientation.Bottom:
                    Dock.HorizontalAlignment = HorizontalAlignment.Center;
                    Dock.VerticalAlignment = VerticalAlignment.Bottom;
                    Dock.RowDefinitions.Add(new RowDefinition());
                    DockBackground.VerticalAlignment = VerticalAlignment.Bottom;
                    DockBackground.HorizontalAlignment = HorizontalAlignment.Stretch;
                    DockBackground.SetValue(Grid.RowProperty, 0);
                    break;
                case DockOrientation.Left:
                case DockOrientation.Right:
                    Dock.HorizontalAlignment = Orientation == DockOrientation.Right ? HorizontalAlignment.Right : HorizontalAlignment.Left;
                    Dock.VerticalAlignment = VerticalAlignment.Center;
                    Dock.ColumnDefinitions.Add(new ColumnDefinition());
                    DockBackground.VerticalAlignment = VerticalAlignment.Stretch;
                    DockBackground.HorizontalAlignment = Orientation == DockOrientation.Right ? HorizontalAlignment.Right : HorizontalAlignment.Left;
                    DockBackground.SetValue(Grid.ColumnProperty, 0);
                    break;
            }
            // sharedTrackIndex stays 0 and acts as the single cross-axis row or column; index counts
            // buttons and becomes each one's cell index along the dock.
            int sharedTrackIndex = 0;
            int index = 0;
            foreach (var item in Dock.Children)
            {
                // The exact type check skips DockBackground, and it would also skip any subclass
                // of Button.
                if (item.GetType() != typeof(Button)) continue;
                Button btn = (Button)item;
                // Resets any magnified size left over from hovering.
                btn.Width =btn.Height = DefaultWidthHeight;
                switch (Orientation)
                {
                    case DockOrientation.Bottom:
                        btn.VerticalAlignment = VerticalAlignment.Bottom;
                        btn.HorizontalAlignment = HorizontalAlignment.Stretch;
                        btn.SetValue(Grid.RowProperty, sharedTrackIndex);
                        btn.SetValue(Grid.ColumnProperty, index);
                        ColumnDefinition column= new ColumnDefinition();
                        column.SetValue(ColumnDefinition.WidthProperty,new GridLength(DefaultWidthHeight));
                        Dock.ColumnDefinitions.Add(column);
                        break;
                    case DockOrientation.Left:
                    case DockOrientation.Right:
                        btn.HorizontalAlignment = Orientation==DockOrientation.Right? HorizontalAlignment.Right:HorizontalAlignment.Left;
                        btn.VerticalAlignment = VerticalAlignment.Stretch;
                        btn.SetValue(Grid.RowProperty, index);
                        btn.SetValue(Grid.ColumnProperty, sharedTrackIndex);
                        RowDefinition row = new RowDefinition();
                        row.SetValue(RowDefinition.HeightProperty, new GridLength(DefaultWidthHeight));
                        Dock.RowDefinitions.Add(row);
                        break;
                }
                index++;
            }
            if (Orientation == DockOrientation.Bottom)
            {
                DockBackground.SetValue(Grid.RowSpanProperty, 1);
                // After the loop index equals the button count, so the background spans every cell,
                // 10 with the current icon set.
                DockBackground.SetValue(Grid.ColumnSpanProperty, index);
                // 32+10 gives 42. A NaN width means the rectangle has no fixed width, so its
                // Stretch alignment fills all the spanned columns.
                DockBackground.Height = DefaultWidthHeight+10;
                DockBackground.Width = double.NaN;
            }
            else
            {
                DockBackground.SetValue(Grid.RowSpanProperty, index);
                DockBackground.SetValue(Grid.ColumnSpanProperty, 1);
                DockBackground.Width = DefaultWidthHeight+10;
                DockBackground.Height = double.NaN;
            }
            // Brings every track into line with the now-default button sizes.
            RenderInactiveDock(null, null);
        }
        // RENDER ONLY EVENTS
        private void RenderInactiveDock(object sender, RoutedEventArgs e)
        {
            // Passes null as the sender, so RenderActiveDock takes its default-size branch.
            RenderActiveDock(null, e);
        }
        /// <summary>
        /// A null sender resets every button to DefaultWidthHeight. Otherwise, sender must be a
        /// Button in Dock, and each button is scaled by its cell distance from that button.
        /// </summary>
        private void RenderActiveDock(object sender, RoutedEventArgs e)
        {
            int idx = int.MinValue;
            // The attached property that holds a button's position along the dock's length, which
            // is the column for Bottom and the row for Left or Right.
            DependencyProperty scaleOn = Orientation == DockOrientation.Bottom ? Grid.ColumnProperty : Grid.RowProperty;
            if (sender != null)
                idx = (int)((Button)sender).GetValue(scaleOn);
            foreach (var item in Dock.Children)
            {
                if (item.GetType() != typeof(Button)) continue;
                Button btn = (Button)item;
                if (sender != null)
                {
                    // For example, with the hovered button in column 4, a button in column 6 gets
                    // r=2 and a size of 32×1.67=53.44, while one in column 9 gets r=5, which is
                    // past the table, and stays at 32.
                    int r = Math.Abs(idx - (int)btn.GetValue(scaleOn));
                    btn.Height = btn.Width = DefaultWidthHeight * (r < ScaleMultipliers.Length ? ScaleMultipliers[r] : 1);
                }
                else
                    btn.Height = btn.Width = DefaultWidthHeight;
                if (Orientation == DockOrientation.Bottom)
                {
                    // The track is given the button's new size, so magnified buttons push their
                    // neighbours apart instead of overlapping them.
                    ColumnDefinition column = Dock.ColumnDefinitions[(int)btn.GetValue(scaleOn)];
                    column.SetValue(ColumnDefinition.WidthProperty, new GridLength(btn.Width));
                }
                else
                {
                    RowDefinition row = Dock.RowDefinitions[(int)btn.GetValue(scaleOn)];
                    row.SetValue(RowDefinition.HeightProperty, new GridLength(btn.Height));
                }
            }
        }

        #endregion

        #region Event Handlers
        private void OnMouseEnter(object sender, MouseEventArgs e)
        {
            RenderActiveDock(sender, e);
        }
        private void OnMouseLeave(object sender, MouseEventArgs e)
        {
            // The sender here is the Dock grid, and RenderInactiveDock ignores it.
            RenderInactiveDock(sender, e);
        }
        private void OnClick(object sender, RoutedEventArgs e)
        {
            MessageBox.Show("Hello");
        }
        private void OnSizeChanged(object sender, SizeChangedEventArgs e)
        {
            // Clips drawing to LayoutRoot's bounds, so magnified icons cannot render outside them.
            RectangleGeometry r = new RectangleGeometry();
            r.Rect = new Rect(0, 0, LayoutRoot.ActualWidth, LayoutRoot.ActualHeight);
            LayoutRoot.Clip = r;
        }
        private void OnChangeOrientation(object sender, RoutedEventArgs e)
        {
            // Expects the RadioButton's Content to be a string. Labels other than Left, Right or
            // Bottom leave the orientation unchanged.
            if (((string)((RadioButton)sender).Content).CompareTo("Left") == 0)
                Orientation = DockOrientation.Left;
            else if (((string)((RadioButton)sender).Content).CompareTo("Right") == 0)
                Orientation = DockOrientation.Right;
            else if (((string)((RadioButton)sender).Content).CompareTo("Bottom") == 0)
                Orientation = DockOrientation.Bottom;
        }
        #endregion

        /// <summary>
        /// InitializeComponent must run first, because it creates the Dock and LayoutRoot elements
        /// that InitializeDock uses.
        /// </summary>
        public MainPage()
        {
            InitializeComponent();
            InitializeDock();
        }
    }

    /// <summary>
    /// Bottom lays the buttons out horizontally, and Left and Right lay them out vertically against
    /// that side.
    /// </summary>
    public enum DockOrientation
    {
        Left,
        Bottom,
        Right
    }
}
