// Stand-in for Prism (not served by the package registry here): maps the XAML namespace
// "http://prismlibrary.com/" to the CLR namespaces that XAML uses.
using System.Windows.Markup;

[assembly: XmlnsDefinition("http://prismlibrary.com/", "Prism.Unity")]
[assembly: XmlnsDefinition("http://prismlibrary.com/", "Prism.Mvvm")]
[assembly: XmlnsDefinition("http://prismlibrary.com/", "Prism.Regions")]
