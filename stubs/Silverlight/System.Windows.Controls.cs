// Stand-in for Silverlight's controls, panels and shapes (System.Windows.Controls, .Primitives and
// System.Windows.Shapes): only the members that the dock applications, their XAML and the generated
// code use. Templates are kept, not applied: nothing renders.
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Controls.Primitives;
using System.Windows.Media;

namespace System.Windows.Controls
{
    public enum Orientation { Vertical, Horizontal }

    public class UIElementCollection : Collection<UIElement>
    {
        private readonly FrameworkElement owner;
        internal UIElementCollection(FrameworkElement owner) { this.owner = owner; }

        protected override void InsertItem(int index, UIElement item)
        {
            // Silverlight throws when the element already has a parent; this stub just reassigns
            // Parent, leaving the element in its old collection as well.
            item.Parent = owner;
            base.InsertItem(index, item);
        }

        protected override void RemoveItem(int index)
        {
            this[index].Parent = null;
            base.RemoveItem(index);
        }
    }

    public class Panel : FrameworkElement
    {
        public Panel() { Children = new UIElementCollection(this); }
        public Brush Background { get; set; }
        public UIElementCollection Children { get; }
        internal override IEnumerable<FrameworkElement> VisualChildren => Children.Cast<FrameworkElement>();
    }

    public class Canvas : Panel
    {
        public static readonly DependencyProperty LeftProperty = new DependencyProperty(0.0);
        public static readonly DependencyProperty TopProperty = new DependencyProperty(0.0);
        public static readonly DependencyProperty ZIndexProperty = new DependencyProperty(0);
    }

    public class StackPanel : Panel
    {
        public Orientation Orientation { get; set; }
    }

    public class Grid : Panel
    {
        public static readonly DependencyProperty RowProperty = new DependencyProperty(0);
        public static readonly DependencyProperty ColumnProperty = new DependencyProperty(0);
        public static readonly DependencyProperty RowSpanProperty = new DependencyProperty(1);
        public static readonly DependencyProperty ColumnSpanProperty = new DependencyProperty(1);
        public List<RowDefinition> RowDefinitions { get; } = new List<RowDefinition>();
        public List<ColumnDefinition> ColumnDefinitions { get; } = new List<ColumnDefinition>();
    }

    public class RowDefinition : DependencyObject
    {
        public static readonly DependencyProperty HeightProperty = new DependencyProperty(new GridLength(1, true));
        /// <summary>
        /// There is no setter here, unlike Silverlight's settable RowDefinition.Height;
        /// ColumnDefinition.Width below is the same.
        /// </summary>
        public GridLength Height => (GridLength)GetValue(HeightProperty);
    }

    public class ColumnDefinition : DependencyObject
    {
        public static readonly DependencyProperty WidthProperty = new DependencyProperty(new GridLength(1, true));
        public GridLength Width => (GridLength)GetValue(WidthProperty);
    }

    public class Image : FrameworkElement
    {
        public ImageSource Source { get; set; }
    }

    public class ControlTemplate { }

    public class Control : FrameworkElement
    {
        public Brush Background { get; set; }
        public ControlTemplate Template { get; set; }
    }

    public class ContentControl : Control
    {
        private object content;
        public object Content
        {
            get => content;
            set
            {
                content = value;
                if (value is UIElement element) element.Parent = this;
            }
        }
        internal override IEnumerable<FrameworkElement> VisualChildren => Content is FrameworkElement child ? new[] { child } : Array.Empty<FrameworkElement>();
    }

    public class UserControl : Control
    {
        private UIElement content;
        public UIElement Content
        {
            get => content;
            set
            {
                content = value;
                // A null value throws a NullReferenceException here, whereas Silverlight accepts
                // null Content.
                value.Parent = this;
            }
        }
        internal override IEnumerable<FrameworkElement> VisualChildren => new[] { (FrameworkElement)Content };
    }

    public class Button : ButtonBase { }

    public class RadioButton : ToggleButton
    {
        public string GroupName { get; set; }

        /// <summary>Unchecks the others of the group: the same GroupName in this tree, or without one, the same parent.</summary>
        internal override void OnChecked()
        {
            var root = (FrameworkElement)this;
            while (root.Parent != null) root = root.Parent;
            foreach (var other in root.Tree().OfType<RadioButton>())
                if (other != this && other.GroupName == GroupName && (GroupName != null || other.Parent == Parent))
                    other.IsChecked = false;
        }
    }
}

namespace System.Windows.Controls.Primitives
{
    public class ButtonBase : ContentControl
    {
        public event EventHandler<RoutedEventArgs> Click;
        internal void RaiseClick() => Click?.Invoke(this, new RoutedEventArgs());
    }

    public class ToggleButton : ButtonBase
    {
        private bool? isChecked = false;
        public event EventHandler<RoutedEventArgs> Checked;

        public bool? IsChecked
        {
            get => isChecked;
            set
            {
                if (isChecked == value) return;
                isChecked = value;
                // Unchecking raises no event in this stub, while Silverlight raises Unchecked.
                if (value != true) return;
                OnChecked();
                Checked?.Invoke(this, new RoutedEventArgs());
            }
        }

        internal virtual void OnChecked() { }
    }
}

namespace System.Windows.Shapes
{
    public class Shape : FrameworkElement
    {
        public Brush Fill { get; set; }
        public Brush Stroke { get; set; }
        /// <summary>
        /// This defaults to 0 here; Silverlight's Shape.StrokeThickness defaults to 1.
        /// </summary>
        public double StrokeThickness { get; set; }
    }

    public class Rectangle : Shape { }
}
