using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Shapes;
using System.Windows.Controls.Primitives;

namespace YAOSXDockWannabe
{
    public partial class MainPage : UserControl
    {
        

        public MainPage()
        {
            InitializeComponent();
            // This needs the Dock grid that InitializeComponent creates from the XAML.
            InitializeDock();
        }

        public double DefaultWidthHeight
        {
            get;

            set;
        }

        public double[] ScaleMultipliers
        {
            get;

            set;
        }

        private DockOrientation _orientation;

        /// <summary>
        /// Represents the dock orientation.
        /// If you set this property then a call to <see cref="ResetOrientation"/> is also made.
        /// </summary>
        public DockOrientation Orientation
        {
            get { return _orientation; }
            // Every assignment rebuilds the layout, even when the value is unchanged, and clears
            // all magnification.
            set
            {
                _orientation = value;
                ResetOrientation();
            }
        }
        Rectangle DockBackground
        {
            get; set;
        }

        /// <summary>
        /// Holds colour of the background.
        /// </summary>
        public Color DockBackgroundColor
        {
            get;
            set;
        }

        /// <summary>
        /// Holds the dock background stroke colour.
        /// </summary>
        public Color DockBackgroundStroke
        {
            get;
            set;
        }

        /// <summary>
        /// Holds the dock background stroke thickness.
        /// </summary>
        public double DockBackgroundStrokeThickness
        {
            get;
            set;
        }

        /// <summary>
        /// Loads the images and adds them to the dock.
        /// </summary>
        private void LoadImages()
        {
            // The colour is fully transparent but still a brush, so each button takes the pointer
            // over its whole square, not only where the image is opaque.
            Color c = new Color();
            c.A = 0;
            c.B = c.G = c.R = 255;

            int imageNumber = 0;
            for (int i = 0; i < 10; i++)
            {

                Image image = new Image();
                // imageNumber cycles 1 to 7, so the ten buttons show image1 to image7, then image1
                // to image3.
                imageNumber++;
                if (imageNumber > 7) imageNumber = 1;
                Uri uri = new Uri(string.Format("images/image{0}.png", imageNumber), UriKind.Relative);
                image.Source = new System.Windows.Media.Imaging.BitmapImage(uri);

                Button button = new Button();
                button.Background = new SolidColorBrush(c);
                button.Content = image;
                button.Template = new ControlTemplate();
                button.Template = (ControlTemplate)(Application.Current.Resources["TransparentButton"]);
                button.Click += OnClick;
                button.MouseEnter += OnMouseEnter;
                button.SetValue(Canvas.ZIndexProperty, 1);
                Dock.Children.Add(button);
            }
        }

        /// <summary>
        /// Performs the actual initialization of the dock component.
        /// </summary>
        private void InitializeDock()
        {
            /// Color
            Color c = new Color();
            c.A = 0;
            c.B = c.G = c.R = 255;


            DockBackgroundStrokeThickness = 1;

            /// Width and height per item
            DefaultWidthHeight = 48;

            /// The multiplier for each item's width-height to represent magnification.
            ScaleMultipliers = new double[] { 3, 2, 1.67, 1.34 };

            /// Adding mouse leave to just reset the state of all items.
            Dock.MouseLeave += OnMouseLeave;

            /// Set the background to negligible opacity value just so that the mouse move, enter, leave events are triggered.
            Dock.Background = new SolidColorBrush(c);

            Dock.SizeChanged += OnSizeChanged;
            LayoutRoot.SizeChanged += OnSizeChanged;
            LoadImages();

            
            // Set the initial orientation to bottom.
            DockBackgroundColor = Color.FromArgb(255, 128, 128, 128);
            // This is set last because the setter lays out the dock at once. The buttons must
            // already be loaded and DockBackgroundColor set, or the background would be built from
            // a default Color.
            Orientation = DockOrientation.Bottom;
        }

        /// <summary>
        /// Called by <see cref="Orientation"/> setter. Resets the orientation parameters of the dock.
        /// </summary>
        private void ResetOrientation()
        {
            // Orientation can change at run time, so the old track definitions and background
            // rectangle are removed first. Otherwise tracks and rectangles would pile up with each
            // change.
            Dock.RowDefinitions.Clear();
            Dock.ColumnDefinitions.Clear();

            if (DockBackground != null)
            {
                if (Dock.Children.Contains(DockBackground))
                {
                    Dock.Children.Remove(DockBackground);
                }
            }

            // A new rectangle is made each time. ZIndex 0 keeps it under the buttons, which sit at
            // 1.
            DockBackground = new Rectangle();
            DockBackground.Fill = new SolidColorBrush(DockBackgroundColor);
            DockBackground.Opacity = 0.3;
            DockBackground.SetValue(Canvas.ZIndexProperty, 0);
            Color c = Color.FromArgb(255, 232, 232, 232);

            DockBackground.Stroke = new SolidColorBrush(c);
            DockBackground.StrokeThickness = DockBackgroundStrokeThickness;
            Dock.Children.Add(DockBackground);
            switch (Orientation)
            {
                case DockOrientation.Bottom:
                    Dock.HorizontalAlignment = HorizontalAlignment.Center;
                    Dock.VerticalAlignment = VerticalAlignment.Bottom;
                    Dock.RowDefinitions.Add(new RowDefinition());
                    DockBackground.VerticalAlignment = VerticalAlignment.Bottom;
                    DockBackground.HorizontalAlignment = HorizontalAlignment.Stretch;
                    DockBackground.SetValue(Grid.RowProperty, 0);
                    LinearGradientBrush lgb = new LinearGradientBrush();
                    lgb.StartPoint = new Point(0.5, 0);
                    lgb.EndPoint = new Point(0.5, 1);
                    lgb.GradientStops = new GradientStopCollection();
                    GradientStop stop = new GradientStop();
                    stop.Color = Color.FromArgb(255, 0, 0, 0);
                    lgb.GradientStops.Add(stop);
                    stop = new GradientStop();
                    stop.Color = Color.FromArgb(255, 77, 77, 77);
                    stop.Offset = 1;
                    lgb.GradientStops.Add(stop);
                    stop = new GradientStop();
                    stop.Color = Color.FromArgb(255, 35, 35, 35);
                    lgb.GradientStops.Add(stop);
                    DockBackground.Fill = lgb;
                    // Tilting the rectangle back about the X axis gives the bottom dock its shelf
                    // look. The side docks use a flat translucent rectangle instead.
                    System.Windows.Media.PlaneProjection p = new System.Windows.Media.PlaneProjection();
                    p.RotationX = -65;
                    DockBackground.Projection = p;
                    DockBackground.Opacity = 1;
                    break;
                case DockOrientation.Left:
                case DockOrientation.Right:
                    Dock.HorizontalAlignment = Orientation == DockOrientation.Right ? HorizontalAlignment.Right : HorizontalAlignment.Left;
                    Dock.VerticalAlignment = VerticalAlignment.Center;
                    Dock.ColumnDefinitions.Add(new ColumnDefinition());
                    DockBackground.VerticalAlignment = VerticalAlignment.Stretch;
                    DockBackground.HorizontalAlignment = Orientation == DockOrientation.Right ? HorizontalAlignment.Right : HorizontalAlignment.Left;
                    DockBackground.SetValue(Grid.ColumnProperty, 0);
                    DockBackground.Projection = null;
                    DockBackground.Fill = new SolidColorBrush(DockBackgroundColor);
                    DockBackground.Opacity = 0.3;
                    break;
            }
            // sharedTrackIndex stays 0, so every button shares the single row (bottom) or column
            // (sides). index counts buttons only, because the background rectangle is skipped
            // before the increment, and it becomes each button's position along the dock.
            int sharedTrackIndex = 0, 
                index = 0;          
            foreach (var child in Dock.Children)
            {
                // We want to set only the buttons for the dock's orientation
                if (child.GetType() != typeof(Button))
                {
                    continue;
                }

                Button button = (Button)child;

                // Every button starts square at the default size. Magnification only comes with a
                // later MouseEnter.
                button.Width = button.Height = DefaultWidthHeight;

                switch (Orientation)
                {
                    case DockOrientation.Bottom:
                        button.VerticalAlignment = VerticalAlignment.Bottom;
                        button.HorizontalAlignment = HorizontalAlignment.Center;
                        button.SetValue(Grid.RowProperty, sharedTrackIndex);
                        button.SetValue(Grid.ColumnProperty, index);
                        // Each button gets one fixed 48-wide column, added in index order, so
                        // column i belongs to the button whose Grid.Column is i.
                        ColumnDefinition cd = new ColumnDefinition();
                        cd.SetValue(ColumnDefinition.WidthProperty, new GridLength(DefaultWidthHeight));
                        Dock.ColumnDefinitions.Add(cd);
                        break;
                    case DockOrientation.Left:
                    case DockOrientation.Right:
                        button.HorizontalAlignment = Orientation == DockOrientation.Right ? HorizontalAlignment.Right : HorizontalAlignment.Left;
                        button.VerticalAlignment = VerticalAlignment.Center;
                        button.SetValue(Grid.RowProperty, index);
                        button.SetValue(Grid.ColumnProperty, sharedTrackIndex);
                        RowDefinition rd = new RowDefinition();
                        rd.SetValue(RowDefinition.HeightProperty, new GridLength(DefaultWidthHeight));
                        
                        Dock.RowDefinitions.Add(rd);
                        break;
                }
                index ++;
            }
            if (Orientation == DockOrientation.Bottom)
            {
                DockBackground.SetValue(Grid.RowSpanProperty, 1);
                DockBackground.SetValue(Grid.ColumnSpanProperty, index);
                DockBackground.Height = DefaultWidthHeight + 10;
                DockBackground.Width = double.NaN;
                // The shelf is 58 tall for 48-pixel buttons. The bottom margin of -24 lets half a
                // button's height of the tilted rectangle extend below the dock's lower edge.
                DockBackground.Margin = new Thickness(0, 0, 0, -0.5 * DefaultWidthHeight);
            }
            else
            {
                DockBackground.SetValue(Grid.RowSpanProperty, index);
                DockBackground.SetValue(Grid.ColumnSpanProperty, 1);                
                DockBackground.Width = DefaultWidthHeight + 10;
                DockBackground.Height = double.NaN;
            }

            // Render the dock as per its original state.
            RenderInactiveDock(null, null);
        }

        /// <summary>
        /// Renders the dock in its original state i.e. without any items magnified.
        /// </summary>
        private void RenderInactiveDock(object sender, RoutedEventArgs e)
        {
            // A null sender makes RenderActiveDock reset every button and track to
            // DefaultWidthHeight.
            RenderActiveDock(null, e);
        }

        /// <summary>
        /// Render dock items assuming item as given by <paramref name="sender"/>
        /// was the one in focus.
        /// </summary>
        /// <param name="sender">Item that was in focus.</param>
        private void RenderActiveDock(object sender, RoutedEventArgs e)
        {
            const int NOT_SET = Int32.MinValue;

            /// Get the property in consideration.
            DependencyProperty prop = Orientation == DockOrientation.Bottom ? Grid.ColumnProperty : Grid.RowProperty;

            // This stays NOT_SET for a null sender. It is then never read, because every button
            // just returns to the default size.
            int focusIndex = NOT_SET;

            /// If the call is made from <see cref="OnMouseEnter"/> or anything else but NULL then perform
            /// magnification.
            if (sender != null) focusIndex = (int)((Button)sender).GetValue(prop);

            foreach (var child in Dock.Children)
            {
                // Again, the orientation.
                if (child.GetType() != typeof(Button))
                {
                    continue;
                }

                Button button = (Button)child;

                /// Perform these changes only if the call was made from 
                /// the MouseEnter event.
                if (sender != null)
                {
                    // Get the index of the current item in consideration.
                    // The closer the index of the current item to the index of the item in focus
                    // the more is the magnification.
                    int ix = (int)button.GetValue(prop);
                    ix = Math.Abs(focusIndex - ix);

                    // The distance from the hovered button picks the multiplier, and past the end
                    // of ScaleMultipliers the factor is 1. With 48 and the hovered button at index
                    // 4, index 4 becomes 144, indexes 3 and 5 become 96, 2 and 6 about 80.2, 1 and
                    // 7 about 64.3, and the rest stay 48.
                    button.Height = button.Width = DefaultWidthHeight * (ix < ScaleMultipliers.Length ? ScaleMultipliers[ix] : 1);
                }
                else
                {
                    button.Height = button.Width = DefaultWidthHeight;
                }

                if (Orientation == DockOrientation.Bottom)
                {
                    // Resizing the grid track along with the button is what pushes the neighbours
                    // apart. The lookup assumes a button's Grid.Column equals the index of its
                    // ColumnDefinition, as ResetOrientation assigns them.
                    ColumnDefinition cd = Dock.ColumnDefinitions[(int)button.GetValue(prop)];
                    cd.SetValue(ColumnDefinition.WidthProperty, new GridLength(button.Width));
                }
                else
                {
                    RowDefinition rd = Dock.RowDefinitions[(int)button.GetValue(prop)];
                    rd.SetValue(RowDefinition.HeightProperty, new GridLength(button.Height));
                }
            }
        }

        private void OnMouseEnter(object sender, MouseEventArgs e)
        {
            RenderActiveDock(sender, e);
        }

        /// <summary>
        /// Called on dock's Mouse leave event.
        /// </summary>
        private void OnMouseLeave(object sender, MouseEventArgs e)
        {
            RenderInactiveDock(sender, e);
        }

        /// <summary>
        /// Called on any of the dock item's click event.
        /// </summary>
        private void OnClick(object sender, RoutedEventArgs e)
        {
            MessageBox.Show("Hello");

        }

        /// <summary>
        /// Used to mimic the behavior of overflow content in dock.
        /// </summary>
        private void OnSizeChanged(object sender, SizeChangedEventArgs e)
        {
            // Clipping LayoutRoot to its own bounds cuts off magnified buttons that would spill
            // past its edges. The clip is rebuilt whenever the dock's or the root's size changes.
            RectangleGeometry geometry = new RectangleGeometry();
            geometry.Rect = new Rect(0, 0, LayoutRoot.ActualWidth, LayoutRoot.ActualHeight);
            LayoutRoot.Clip = geometry;
        }

        /// <summary>
        /// Called on radio button check event. (Oh-my-god, I have to hard code this!!!)
        /// </summary>
        private void OnChangeOrientation(object sender, RoutedEventArgs e)
        {
            // sender must be a RadioButton whose Content is exactly "Left", "Right" or "Bottom".
            // Any other text leaves the orientation unchanged.
            if (((sender as RadioButton).Content as string).CompareTo("Left") == 0) Orientation = DockOrientation.Left;
            else if (((sender as RadioButton).Content as string).CompareTo("Right") == 0) Orientation = DockOrientation.Right;
            else if (((sender as RadioButton).Content as string).CompareTo("Bottom") == 0) Orientation = DockOrientation.Bottom;
        }
    }

    /// <summary>
    /// Represents the orientation of the dock on the stage.
    /// </summary>
    public enum DockOrientation
    {
        Left, Bottom, Right
    };
}
