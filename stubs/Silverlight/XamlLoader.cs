// Stand-in for Silverlight's XAML parser behind Application.LoadComponent: reads the XAML that the
// build put into the application's assembly and builds its elements onto the component.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Xml.Linq;

namespace Silverlight
{
    internal static class XamlLoader
    {
        private static readonly XNamespace X = "http://schemas.microsoft.com/winfx/2006/xaml";

        /// <summary>Loads "/Assembly;component/Path.xaml" from the component's assembly onto the component.</summary>
        internal static void Load(object component, Uri resourceLocator)
        {
            var uri = resourceLocator.OriginalString;
            var resource = uri.Substring(uri.IndexOf(";component/", StringComparison.Ordinal) + ";component/".Length);
            using var stream = component.GetType().Assembly.GetManifestResourceStream(resource)
                ?? throw new InvalidOperationException("No XAML resource " + resource);
            var names = new Dictionary<string, object>();
            if (component is FrameworkElement element) element.Names = names;
            Fill(component, XElement.Load(stream), component, names);
        }

        private static object Create(XElement xaml, object root, Dictionary<string, object> names)
        {
            var type = typeof(Application).Assembly.GetTypes()
                .First(t => t.IsPublic && t.Name == xaml.Name.LocalName && t.Namespace.StartsWith("System.Windows", StringComparison.Ordinal));
            var created = Activator.CreateInstance(type);
            // A ControlTemplate is created empty and its XAML content is ignored, while
            // Silverlight's parser builds the template's visual tree.
            if (!(created is ControlTemplate)) Fill(created, xaml, root, names);
            return created;
        }

        /// <summary>Attributes become property values or handlers on the root; child elements become content, children or property values.</summary>
        private static void Fill(object target, XElement xaml, object root, Dictionary<string, object> names)
        {
            var type = target.GetType();
            foreach (var attribute in xaml.Attributes().Where(a => !a.IsNamespaceDeclaration))
            {
                if (attribute.Name == X + "Name") names[attribute.Value] = target;
                if (attribute.Name.Namespace != XNamespace.None) continue;
                var handledEvent = type.GetEvent(attribute.Name.LocalName);
                if (handledEvent != null)
                {
                    handledEvent.AddEventHandler(target, Delegate.CreateDelegate(handledEvent.EventHandlerType, root, attribute.Value));
                    continue;
                }
                var property = type.GetProperty(attribute.Name.LocalName);
                // An attribute that names no event or property of the type leaves property null
                // and fails with a NullReferenceException, while Silverlight reports a
                // XamlParseException.
                property.SetValue(target, FromString(property.PropertyType, attribute.Value));
            }
            foreach (var child in xaml.Elements())
            {
                var dot = child.Name.LocalName.IndexOf('.');
                if (dot < 0)
                {
                    var element = (UIElement)Create(child, root, names);
                    if (target is Panel panel) panel.Children.Add(element);
                    else ((UserControl)target).Content = element;
                    continue;
                }
                var property = type.GetProperty(child.Name.LocalName.Substring(dot + 1));
                foreach (var item in child.Elements())
                {
                    var value = Create(item, root, names);
                    if (property.GetValue(target) is IDictionary dictionary) dictionary[(string)item.Attribute(X + "Key")] = value;
                    else property.SetValue(target, value);
                }
            }
        }

        private static object FromString(Type type, string text)
        {
            if (type.IsEnum) return Enum.Parse(type, text);
            if (type == typeof(double)) return double.Parse(text, CultureInfo.InvariantCulture);
            if (type == typeof(Thickness))
            {
                var sides = text.Split(',').Select(s => double.Parse(s, CultureInfo.InvariantCulture)).ToArray();
                return sides.Length == 1 ? new Thickness(sides[0]) : new Thickness(sides[0], sides[1], sides[2], sides[3]);
            }
            if (type == typeof(Brush))
            {
                var known = System.Drawing.Color.FromName(text);
                // Only known colour names become brushes here. Silverlight also accepts hex forms
                // such as #AARRGGBB, which throw a FormatException in this stub.
                if (!known.IsKnownColor) throw new FormatException("Not a named colour: " + text);
                return new SolidColorBrush(Color.FromArgb(known.A, known.R, known.G, known.B));
            }
            return text;
        }
    }
}
