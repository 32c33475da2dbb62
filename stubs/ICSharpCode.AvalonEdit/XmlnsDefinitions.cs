// Stand-in for the AvalonEdit text editor: maps its XAML namespace, which CompareFuncBlockViewModel.xaml uses for TextEditor.
using System.Windows.Markup;

[assembly: XmlnsDefinition("http://icsharpcode.net/sharpdevelop/avalonedit", "ICSharpCode.AvalonEdit")]
