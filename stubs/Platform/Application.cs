// Stands in for the phone's Application and its XAML reader: LoadComponent reads the page's XAML from the
// assembly's resources, creates its elements, records each x:Name, sets attributes, hooks Click="Method" to
// the page's method and binds {Binding Path} to the page's DataContext.
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Controls;
using System.Xml.Linq;
using Microsoft.Phone.Controls;
using Microsoft.Phone.Shell;

namespace System.Windows
{
    public class Application
    {
        public static void LoadComponent(object component, Uri resourceLocator)
        {
            string[] parts = resourceLocator.OriginalString.TrimStart('/').Split(new[] { ";component/" }, StringSplitOptions.None);
            Assembly assembly = Assembly.Load(new AssemblyName(parts[0]));
            string resource = assembly.GetManifestResourceNames().First(n => n.EndsWith("." + parts[1].Replace('/', '.')));
            using (Stream stream = assembly.GetManifestResourceStream(resource))
                Fill((PhoneApplicationPage)component, component, XElement.Load(stream));
        }

        static void Fill(PhoneApplicationPage page, object target, XElement element)
        {
            foreach (XAttribute attribute in element.Attributes().Where(a => !a.IsNamespaceDeclaration))
            {
                string name = attribute.Name.LocalName, value = attribute.Value;
                PropertyInfo property = target.GetType().GetProperty(name);
                EventInfo handler = target.GetType().GetEvent(name);
                // A {Binding} value is read only for its path and always resolves one way against
                // the page's DataContext; Silverlight also honours Mode, Source, ElementName and
                // Converter.
                if (name == "Name")
                    page.Names[value] = target;
                else if (value.StartsWith("{Binding"))
                    page.Bind(target, property, value.Substring(8).TrimEnd('}').Replace("Path=", "").Trim());
                else if (property != null)
                    property.SetValue(target, property.PropertyType == typeof(Uri) ? new Uri(value, UriKind.RelativeOrAbsolute)
                        : property.PropertyType.IsEnum ? Enum.Parse(property.PropertyType, value) : Convert.ChangeType(value, property.PropertyType));
                else if (handler != null)
                    handler.AddEventHandler(target, Delegate.CreateDelegate(handler.EventHandlerType, page,
                        page.GetType().GetMethod(value, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)));
            }
            foreach (XElement child in element.Elements())
            {
                string[] name = child.Name.LocalName.Split('.');
                if (name.Length == 2)
                    target.GetType().GetProperty(name[1]).SetValue(target, Create(page, child.Elements().First()));
                else if (target is Grid grid)
                    grid.Children.Add((UIElement)Create(page, child));
                else if (target is ApplicationBar bar)
                    bar.Buttons.Add((ApplicationBarIconButton)Create(page, child));
                else
                    page.Content = (UIElement)Create(page, child);
            }
        }

        static object Create(PhoneApplicationPage page, XElement element)
        {
            string ns = element.Name.NamespaceName;
            // Any assembly= part of a clr-namespace is dropped and the type is looked up only in
            // this stub's assembly, unlike the phone's XAML reader, which loads the named
            // assembly.
            ns = ns.StartsWith("clr-namespace:") ? ns.Substring(14).Split(';')[0] : "System.Windows.Controls";
            object created = Activator.CreateInstance(typeof(Application).Assembly.GetType(ns + "." + element.Name.LocalName, true));
            Fill(page, created, element);
            return created;
        }
    }
}
