/*
 * Lays out a row of ten icons along the left, right or bottom edge over a translucent background
 * shape, and magnifies the icons nearest the mouse pointer. The constructor sets sizing constants
 * and colours, loads the icons and draws the resting layout. Each mouse move checks whether the
 * pointer is within the icon canvas plus a margin, finds the closest icon and lays the row out
 * again with that icon largest and its neighbours shrinking with distance. Leaving that area
 * restores the resting layout. Both layout methods size the icon canvas from the icon sizes and
 * resize the background to follow it.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;

namespace YAOSXDockWannabe
{
    public enum DockOrientation { Left, Bottom, Right }

    public partial class MainPage : UserControl
    {
        /// <summary>
        /// True until the pointer enters the dock area and set back to true when it leaves;
        /// OnMouseMove uses it to tell the first move inside from later ones.
        /// </summary>
        private bool outOfDock = true;

        public double DefaultWidthHeight { get; set; }
        public Thickness ImageMargin { get; set; }
        public double DoubleMargin { get; set; }
        public double SpaceForOpenIndicator { get; set; }
        public double SpaceFromDockBackgroundEdge { get; set; }
        /// <summary>
        /// Size factors indexed by distance in icons from the magnified icon, from index 0 for the
        /// icon itself to index 3 for three icons away; the layout reads all four entries, so the
        /// array needs at least four.
        /// </summary>
        public double[] ScaleMultipliers { get; set; }
        /// <summary>
        /// The setter realigns DockImages and DockBackground at once, so it can only run after
        /// InitializeComponent has created them; it does not redo sizes or positions, so callers
        /// rerender afterwards.
        /// </summary>
        public DockOrientation Orientation {
            get { return _orientation; }
            set {
                _orientation = value;
                ResetOrientation();
            }
        }
        public Color DockBackgroundColor { get; set; }
        public Color DockBackgroundStroke { get; set; }
        public double DockBackgroundStrokeThickness { get; set; }

        public MainPage()
        {
            InitializeComponent();
            this.InitializeDock();

            // imageNumber cycles from 1 to 7, so the ten icons load image1 to image7 and then
            // image1 to image3 again.
            int imageNumber = 0;
            for (int i = 0; i < 10; i++)
            {
                var image = new Image();

                imageNumber++;
                if (imageNumber > 7) imageNumber = 1;

                var uri = new Uri(String.Format("images/image{0}.png", imageNumber), UriKind.Relative);

                image.Source = new System.Windows.Media.Imaging.BitmapImage(uri);
                this.DockImages.Children.Add(image);
            }

            this.RerenderDockToInitialState();
        }

        private void InitializeDock() {
            // Defaults of 24-pixel icons, 8 pixels between icons and 8 pixels each for the
            // indicator strip and the background edge; the layout examples below use these
            // numbers.
            this.DefaultWidthHeight = 24;
            this.ImageMargin = new Thickness(4);
            this.DoubleMargin = 8;
            this.SpaceForOpenIndicator = DoubleMargin;
            this.SpaceFromDockBackgroundEdge = DoubleMargin;
            this.ScaleMultipliers = new double[] { 4, 3, 2, 1.34 };
            // Setting Orientation here runs ResetOrientation, which is why this method must come
            // after InitializeComponent.
            this.Orientation = DockOrientation.Right;

            // The icon canvas gets a fully transparent white fill and z-index 1, so it is drawn
            // above the background shape.
            var tempColor = new Color();
            tempColor.A = 0;
            tempColor.R = tempColor.G = tempColor.B = 255;
            this.DockImages.Background = new SolidColorBrush(tempColor);
            this.DockImages.SetValue(Canvas.ZIndexProperty, 1);

            // The background shape gets a mid-grey fill at 30% opacity and a light-grey 2-pixel
            // stroke, and stays underneath at z-index 0.
            tempColor = new Color();
            tempColor.A = 255;
            tempColor.R = tempColor.G = tempColor.B = 128;
            this.DockBackground.Fill = new SolidColorBrush(tempColor);
            this.DockBackground.Opacity = 0.3;
            this.DockBackground.SetValue(Canvas.ZIndexProperty, 0);

            tempColor = new Color();
            tempColor.A = 255;
            tempColor.R = tempColor.G = tempColor.B = 232;
            this.DockBackground.Stroke = new SolidColorBrush(tempColor);
            this.DockBackground.StrokeThickness = 2;
        }

        /// <summary>
        /// Only alignments change here; icon sizes and positions are recalculated by the rerender
        /// methods.
        /// </summary>
        private void ResetOrientation() {
            switch (this.Orientation)
            {
                case DockOrientation.Bottom:
                    this.DockImages.HorizontalAlignment = HorizontalAlignment.Center;
                    this.DockImages.VerticalAlignment = VerticalAlignment.Bottom;
                    this.DockBackground.HorizontalAlignment = HorizontalAlignment.Center;
                    this.DockBackground.VerticalAlignment = VerticalAlignment.Bottom;
                    break;
                case DockOrientation.Right:
                    this.DockImages.HorizontalAlignment = HorizontalAlignment.Right;
                    this.DockImages.VerticalAlignment = VerticalAlignment.Center;
                    this.DockBackground.HorizontalAlignment = HorizontalAlignment.Right;
                    this.DockBackground.VerticalAlignment = VerticalAlignment.Center;
                    break;
                case DockOrientation.Left:
                    this.DockImages.HorizontalAlignment = HorizontalAlignment.Left;
                    this.DockImages.VerticalAlignment = VerticalAlignment.Center;
                    this.DockBackground.HorizontalAlignment = HorizontalAlignment.Left;
                    this.DockBackground.VerticalAlignment = VerticalAlignment.Center;
                    break;
            }
        }

        private void RerenderDockWithMouseIn(int index) {
            // Keeps the clip rectangle matched to the current LayoutRoot size, as OnSizeChanged
            // also does.
            this.LayoutRootClipRectangleGeometry.Rect = new Rect(0, 0, this.LayoutRoot.ActualWidth, this.LayoutRoot.ActualHeight);

            int imageIndex = 0;

            double totalDistanceImages = 0;
            double maxWidthHeight = this.DefaultWidthHeight;
            foreach (Image image in this.DockImages.Children) {
                // With index 4, icon 4 becomes 24×4=96, icons 3 and 5 become 72, icons 2 and 6
                // become 48, icons 1 and 7 become about 32.16, and icons 0, 8 and 9 stay at 24.
                int sideFactor = Math.Abs(imageIndex - index);
                if (sideFactor > 3) {
                    image.Height = this.DefaultWidthHeight;
                    image.Width = this.DefaultWidthHeight;
                }
                else {
                    switch (sideFactor)
                    {
                        case 3:
                            image.Height = this.DefaultWidthHeight * this.ScaleMultipliers[3];
                            image.Width = this.DefaultWidthHeight * this.ScaleMultipliers[3];
                            break;
                        case 2:
                            image.Height = this.DefaultWidthHeight * this.ScaleMultipliers[2];
                            image.Width = this.DefaultWidthHeight * this.ScaleMultipliers[2];
                            break;
                        case 1:
                            image.Height = this.DefaultWidthHeight * this.ScaleMultipliers[1];
                            image.Width = this.DefaultWidthHeight * this.ScaleMultipliers[1];
                            break;
                        default:
                            image.Height = this.DefaultWidthHeight * this.ScaleMultipliers[0];
                            image.Width = this.DefaultWidthHeight * this.ScaleMultipliers[0];
                            break;
                    }
                }

                imageIndex++;
                // Length along the dock axis adds each icon plus its margin; maxWidthHeight tracks
                // the thickest icon across the axis and starts at the default size, so it never
                // drops below 24.
                totalDistanceImages += (this.Orientation == DockOrientation.Bottom ? image.Width : image.Height) + this.DoubleMargin;
                maxWidthHeight = Math.Max(maxWidthHeight, 
                    (this.Orientation == DockOrientation.Bottom ? image.Height : image.Width));
            }

            if (this.Orientation == DockOrientation.Bottom) {
                this.DockImages.Width = totalDistanceImages + this.DefaultWidthHeight;
                this.DockImages.Height = maxWidthHeight + this.DoubleMargin + 
                    this.SpaceForOpenIndicator + this.SpaceFromDockBackgroundEdge;

                // The first icon starts (24+8)/2=16 pixels in from the canvas edge.
                double currentLeft = (this.DefaultWidthHeight + this.DoubleMargin)/2;
                // All icons share a baseline at maxWidthHeight + 8, so each icon's top is that
                // line minus its height and magnified icons grow upward.
                double currentTop = maxWidthHeight + this.DoubleMargin;
                foreach (Image image in this.DockImages.Children) {
                    image.SetValue(Canvas.LeftProperty, currentLeft);
                    image.SetValue(Canvas.TopProperty, currentTop - image.Height);
                    currentLeft += image.Width + this.DoubleMargin;
                }

                this.DockBackground.Width = this.DockImages.Width;
            }
            else {
                // With a 96-pixel icon, the canvas is 96+8+8+8=120 wide.
                this.DockImages.Width = maxWidthHeight + this.DoubleMargin +
                    this.SpaceForOpenIndicator + this.SpaceFromDockBackgroundEdge;
                this.DockImages.Height = totalDistanceImages + this.DefaultWidthHeight + this.DoubleMargin;

                double currentLeft = this.SpaceForOpenIndicator;
                double currentTop = (this.DefaultWidthHeight + this.DoubleMargin) / 2;
                foreach (Image image in this.DockImages.Children)
                {
                    if(this.Orientation == DockOrientation.Right)
                        currentLeft = this.DockImages.Width - image.Width - this.SpaceForOpenIndicator;

                    image.SetValue(Canvas.LeftProperty, currentLeft);
                    image.SetValue(Canvas.TopProperty, currentTop);
                    currentTop += image.Height + this.DoubleMargin;
                }
            }

            // This sets only the height for every orientation; the background width is set only in
            // the Bottom branch above.
            this.DockBackground.Height = this.DockImages.Height;
        }

        private void RerenderDockWithMouseOut(int index) {
            // Runs the same layout as a move within the dock; OnMouseMove calls it for the first
            // move after the pointer enters.
            this.RerenderDockWithMouseIn(index);
        }

        /// <summary>
        /// Resets every icon to the default size. For Right with ten icons, the canvas is
        /// 10×32+24+8=352 high and 24+8+8+8=48 wide, and icons sit at x=8 starting at y=16 in
        /// 32-pixel steps.
        /// </summary>
        private void RerenderDockToInitialState() {
            double totalDistanceImages = 0;
            foreach (Image image in this.DockImages.Children) {
                image.Height = this.DefaultWidthHeight;
                image.Width = this.DefaultWidthHeight;

                totalDistanceImages += (this.Orientation == DockOrientation.Bottom ? image.Width : image.Height) + this.DoubleMargin;
            }

            if (this.Orientation == DockOrientation.Bottom)
            {
                this.DockImages.Width = totalDistanceImages + this.DefaultWidthHeight + this.DoubleMargin;
                this.DockImages.Height = this.DefaultWidthHeight + this.DoubleMargin +
                    this.SpaceForOpenIndicator + this.SpaceFromDockBackgroundEdge;

                double currentLeft = (this.DefaultWidthHeight + this.DoubleMargin) / 2;
                // For Bottom, the canvas is 48 high and the baseline is at 48-8-8=32, so each
                // 24-pixel icon's top is at 8.
                double currentTop = this.DockImages.Height - this.SpaceForOpenIndicator - this.DoubleMargin;
                foreach (Image image in this.DockImages.Children) {
                    image.SetValue(Canvas.LeftProperty, currentLeft);
                    image.SetValue(Canvas.TopProperty, currentTop - image.Height);
                    currentLeft += image.Width + this.DoubleMargin;
                }                
            }
            else
            {
                this.DockImages.Width = this.DefaultWidthHeight + this.DoubleMargin +
                    this.SpaceForOpenIndicator + this.SpaceFromDockBackgroundEdge;
                this.DockImages.Height = totalDistanceImages + this.DefaultWidthHeight + this.DoubleMargin;

                double currentLeft = this.SpaceForOpenIndicator;
                double currentTop = (this.DefaultWidthHeight + this.DoubleMargin) / 2;
                foreach (Image image in this.DockImages.Children)
                {
                    image.SetValue(Canvas.LeftProperty, currentLeft);
                    image.SetValue(Canvas.TopProperty, currentTop);
                    currentTop += image.Height + this.DoubleMargin;
                }
            }

            this.DockBackground.Width = this.DockImages.Width;
            this.DockBackground.Height = this.DockImages.Height;
        }

        private void OnMouseMove(object sender, MouseEventArgs e) {
            var imagesTransform = this.DockImages.TransformToVisual(Application.Current.RootVisual);
            var imagesPosition = imagesTransform.Transform(new System.Windows.Point(0, 0));

            // The hit area reaches half a default icon, 12 pixels, beyond each side of the icon
            // canvas.
            var halfWH = this.DefaultWidthHeight / 2;

            double minX = imagesPosition.X - halfWH;
            double maxX = imagesPosition.X + this.DockImages.Width + halfWH;
            double minY = imagesPosition.Y - halfWH;
            double maxY = imagesPosition.Y + this.DockImages.Height + halfWH;

            var mousePosition = e.GetPosition(Application.Current.RootVisual);
            
            bool isInsideDock = (minX <= mousePosition.X) && (mousePosition.X <= maxX) && 
                                (minY <= mousePosition.Y) && (mousePosition.Y <= maxY);

            double minDistance = Double.MaxValue;
            Image minDistanceImage = null;
            int minDistanceImageIndex = Int32.MinValue;
            if (isInsideDock) {
                double currentDistance = 0;
                int imageIndex = 0;
                foreach (Image image in this.DockImages.Children) {
                    var currentTransform = image.TransformToVisual(Application.Current.RootVisual);
                    var currentPosition = currentTransform.Transform(new System.Windows.Point(0, 0));

                    // Distance is measured to each icon's top-left corner in root coordinates, not
                    // to its centre; on a tie the earlier icon wins because only a strictly
                    // smaller distance replaces it.
                    currentDistance = Math.Sqrt(Math.Pow(currentPosition.X - mousePosition.X, 2) +
                        Math.Pow(currentPosition.Y - mousePosition.Y, 2));

                    if (currentDistance < minDistance) {
                        minDistance = currentDistance;
                        minDistanceImage = image;
                        minDistanceImageIndex = imageIndex;
                    }

                    imageIndex++;
                }

                // minDistanceImage is null only when the canvas has no icons; then nothing is
                // redrawn and outOfDock keeps its value.
                if (minDistanceImage != null) {
                    bool wasOutOfDock = outOfDock;
                    outOfDock = false;
                    if(wasOutOfDock)
                        this.RerenderDockWithMouseOut(minDistanceImageIndex);
                    else
                        this.RerenderDockWithMouseIn(minDistanceImageIndex);
                }
            }
            else {
                // Every move outside the hit area resets the layout again, even when it is already
                // at rest.
                this.outOfDock = true;
                this.RerenderDockToInitialState();
            }
        }

        private void OnSizeChanged(object sender, SizeChangedEventArgs e) {
            // Clips drawing to the new LayoutRoot size.
            this.LayoutRootClipRectangleGeometry.Rect = new Rect(0, 0, this.LayoutRoot.ActualWidth, this.LayoutRoot.ActualHeight);
        }

        private DockOrientation _orientation;

        private void OnChangeOrientation(object sender, RoutedEventArgs e) {
            // Reads the clicked RadioButton's Content as a string; the casts throw if the sender
            // is not a RadioButton or its Content is not a string, and unmatched text leaves the
            // orientation unchanged.
            if (((string)((RadioButton)sender).Content).CompareTo("Left") == 0)
                this.Orientation = DockOrientation.Left;
            else if (((string)((RadioButton)sender).Content).CompareTo("Right") == 0)
                this.Orientation = DockOrientation.Right;
            else if (((string)((RadioButton)sender).Content).CompareTo("Bottom") == 0)
                this.Orientation = DockOrientation.Bottom;

            // Needed because setting Orientation only realigns the elements; this lays the icons
            // out again at rest for the new edge.
            this.RerenderDockToInitialState();
        }
    }
}
