// Stand-in for the Windows Phone SDK's XAML markup compiler (the part writing *.g.cs): for each .xaml with x:Class, a
// partial class with one field per x:Name and InitializeComponent(), which loads the XAML through
// System.Windows.Application.LoadComponent and assigns the fields with FindName. No base class is written.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Xml;
using System.Xml.Linq;
using Microsoft.CodeAnalysis;
using Microsoft.CodeAnalysis.CSharp;
using Microsoft.CodeAnalysis.Diagnostics;
using Microsoft.CodeAnalysis.Text;

namespace XamlGenerator
{
    [Generator(LanguageNames.CSharp)]
    public sealed class XamlClassGenerator : IIncrementalGenerator
    {
        private const string XamlNs = "http://schemas.microsoft.com/winfx/2006/xaml";
        private const string PresentationNs = "http://schemas.microsoft.com/winfx/2006/xaml/presentation";

        private static readonly string[] DefaultNamespaces =
        {
            "System.Windows", "System.Windows.Controls", "System.Windows.Controls.Primitives", "System.Windows.Documents",
            "System.Windows.Shapes", "System.Windows.Media", "System.Windows.Media.Animation", "System.Windows.Media.Imaging",
            "System.Windows.Navigation", "System.Windows.Input"
        };

        private static readonly DiagnosticDescriptor BadXaml = new DiagnosticDescriptor(
            "XG001", "XAML cannot be read", "{0}: {1}", "XamlGenerator", DiagnosticSeverity.Error, true);

        private sealed class XamlFile
        {
            public string Path;
            public string Error;
            public string ClassName;
            public string Component;
            public XName Root;
            public List<KeyValuePair<string, XName>> Names = new List<KeyValuePair<string, XName>>();
        }

        public void Initialize(IncrementalGeneratorInitializationContext context)
        {
            IncrementalValuesProvider<XamlFile> files = context.AdditionalTextsProvider
                .Where(t => t.Path.EndsWith(".xaml", StringComparison.OrdinalIgnoreCase))
                .Combine(context.AnalyzerConfigOptionsProvider)
                .Select((p, ct) => Read(p.Left, p.Right.GlobalOptions))
                .Where(f => f != null);
            context.RegisterSourceOutput(files.Combine(context.CompilationProvider), (spc, p) => Emit(spc, p.Left, p.Right));
        }

        private static XamlFile Read(AdditionalText text, AnalyzerConfigOptions options)
        {
            XamlFile file = new XamlFile { Path = text.Path };
            XElement root;
            try
            {
                root = XDocument.Parse(text.GetText()?.ToString() ?? "").Root;
            }
            catch (XmlException ex)
            {
                file.Error = ex.Message;
                return file;
            }
            XAttribute cls = root.Attribute(XName.Get("Class", XamlNs));
            if (cls == null)
            {
                return null;
            }
            file.ClassName = cls.Value.Trim();
            file.Root = root.Name;
            file.Component = ComponentPath(text.Path, options);
            Collect(root, file.Names);
            return file;
        }

        // the file's path under the project's src/ folder, e.g. Action/Logon.xaml
        private static string ComponentPath(string path, AnalyzerConfigOptions options)
        {
            string rel = path.Replace('\\', '/');
            string dir;
            if (options.TryGetValue("build_property.projectdir", out dir) && !string.IsNullOrEmpty(dir))
            {
                dir = dir.Replace('\\', '/').TrimEnd('/') + "/";
                if (rel.StartsWith(dir, StringComparison.OrdinalIgnoreCase))
                {
                    rel = rel.Substring(dir.Length);
                }
            }
            if (rel.StartsWith("src/", StringComparison.Ordinal))
            {
                return rel.Substring(4);
            }
            int i = rel.LastIndexOf("/src/", StringComparison.Ordinal);
            return i >= 0 ? rel.Substring(i + 5) : rel.Substring(rel.LastIndexOf('/') + 1);
        }

        // x:Name of object elements, anywhere (resources and storyboards too) except inside templates (own name scope)
        private static void Collect(XElement e, List<KeyValuePair<string, XName>> names)
        {
            bool objectElement = e.Name.LocalName.IndexOf('.') < 0;
            if (objectElement && e.Name.LocalName.EndsWith("Template", StringComparison.Ordinal))
            {
                return;
            }
            XAttribute name = e.Attribute(XName.Get("Name", XamlNs));
            if (objectElement && name != null && name.Value.Length > 0 && !names.Any(n => n.Key == name.Value))
            {
                names.Add(new KeyValuePair<string, XName>(name.Value, e.Name));
            }
            foreach (XElement child in e.Elements())
            {
                Collect(child, names);
            }
        }

        private static INamedTypeSymbol Resolve(Compilation compilation, XName element)
        {
            string ns = element.NamespaceName;
            IEnumerable<string> candidates;
            if (ns.StartsWith("clr-namespace:", StringComparison.Ordinal))
            {
                string clr = ns.Substring("clr-namespace:".Length);
                int semi = clr.IndexOf(';');
                candidates = new[] { (semi >= 0 ? clr.Substring(0, semi) : clr).Trim() };
            }
            else if (ns == PresentationNs)
            {
                candidates = DefaultNamespaces;
            }
            else
            {
                return null;
            }
            foreach (string c in candidates)
            {
                INamedTypeSymbol t = compilation.GetTypeByMetadataName(c + "." + element.LocalName);
                if (t != null && compilation.IsSymbolAccessibleWithin(t, compilation.Assembly))
                {
                    return t;
                }
            }
            return null;
        }

        private static bool IsApplication(INamedTypeSymbol t)
        {
            for (; t != null; t = t.BaseType)
            {
                if (t.ToDisplayString() == "System.Windows.Application")
                {
                    return true;
                }
            }
            return false;
        }

        private static void Emit(SourceProductionContext spc, XamlFile file, Compilation compilation)
        {
            if (file.Error != null)
            {
                spc.ReportDiagnostic(Diagnostic.Create(BadXaml, Location.None, file.Path, file.Error));
                return;
            }
            INamedTypeSymbol own = compilation.GetTypeByMetadataName(file.ClassName);
            bool app = IsApplication(own) || IsApplication(Resolve(compilation, file.Root));
            int dot = file.ClassName.LastIndexOf('.');
            string ns = dot > 0 ? file.ClassName.Substring(0, dot) : null;
            string name = file.ClassName.Substring(dot + 1);
            string uri = "/" + compilation.AssemblyName + ";component/" + file.Component;

            string p = ns == null ? "" : "    ";
            StringBuilder fields = new StringBuilder();
            StringBuilder finds = new StringBuilder();
            if (!app)
            {
                foreach (KeyValuePair<string, XName> n in file.Names)
                {
                    if (own != null && own.GetMembers(n.Key).Length > 0)
                    {
                        continue;
                    }
                    INamedTypeSymbol t = Resolve(compilation, n.Value);
                    string type = t == null ? "object" : t.ToDisplayString(SymbolDisplayFormat.FullyQualifiedFormat);
                    string id = SyntaxFacts.IsReservedKeyword(SyntaxFacts.GetKeywordKind(n.Key)) ? "@" + n.Key : n.Key;
                    fields.AppendLine(p + "    internal " + type + " " + id + ";");
                    finds.AppendLine(p + "        this." + id + " = (" + type + ")this.FindName(\"" + n.Key + "\");");
                }
            }

            StringBuilder sb = new StringBuilder();
            sb.AppendLine("// <auto-generated/> by XamlGenerator from " + file.Component);
            if (ns != null)
            {
                sb.AppendLine("namespace " + ns).AppendLine("{");
            }
            sb.AppendLine(p + "partial class " + name).AppendLine(p + "{");
            sb.Append(fields);
            sb.AppendLine(p + "    private bool _contentLoaded;").AppendLine();
            sb.AppendLine(p + "    public void InitializeComponent()").AppendLine(p + "    {");
            sb.AppendLine(p + "        if (_contentLoaded) return;");
            sb.AppendLine(p + "        _contentLoaded = true;");
            sb.AppendLine(p + "        global::System.Windows.Application.LoadComponent(this, new global::System.Uri(\"" + uri + "\", global::System.UriKind.Relative));");
            sb.Append(finds);
            sb.AppendLine(p + "    }").AppendLine(p + "}");
            if (ns != null)
            {
                sb.AppendLine("}");
            }
            spc.AddSource(file.Component.Replace('/', '.') + ".g.cs", SourceText.From(sb.ToString(), Encoding.UTF8));
        }
    }
}
