/*
 * Turns sketch source into a compiled program: the code is wrapped in a class Running deriving
 * from Kernel, with a Main that opens it, and compiled against the Kernel assembly. Parse builds a
 * local executable; Export also copies the Kernel assembly next to the output and can emit a DLL
 * with an HTML page.
 */
using System.CodeDom.Compiler;
using System.IO;
using System.Text.RegularExpressions;
using Microsoft.CSharp;
using Microsoft.VisualBasic;
using DotNetProcessing.Common;

namespace DotNetProcessing.Parsing
{
	public class Parser
	{
		private string sketch;
		private string syn;
		private string kernel = typeof(Kernel.Kernel).Assembly.Location;

		public Parser(string sketch, string syn, string sketchName)
		{
			this.sketch = sketch;
			this.syn = syn;
		}

		public void Parse()
		{
			Compile("DotNetProcessing.Canvas.exe", true);
		}

		public void Export(int type, string dir, string name)
		{
			Directory.CreateDirectory(dir);
			File.Copy(kernel, Path.Combine(dir, Path.GetFileName(kernel)), true);
			Compile(Path.Combine(dir, name + (type == 0 ? ".exe" : ".dll")), type == 0);
			if (type == 1)
				File.WriteAllText(Path.Combine(dir, name + ".html"), "<object classid=\"" + name + ".dll#Running\"></object>");
		}

		private void Compile(string output, bool exe)
		{
			CodeDomProvider provider = new CSharpCodeProvider();
			string code = sketch;
			int header = 0;
			if (syn == "vb")
			{
				provider = new VBCodeProvider();
				// The three prepended lines are subtracted from error line numbers so they match
				// the sketch's own lines.
				header = 3;
				code = "Imports System\nPublic Class Running\nInherits DotNetProcessing.Kernel.Kernel\n" + code + "\nShared Sub Main()\nOpen(New Running())\nEnd Sub\nEnd Class";
			}
			else
			{
				if (syn != "csharp")
					code = Regex.Replace(Regex.Replace(code, @"\bboolean\b", "bool"), @"\b(\d+\.\d+)(?!\w)", "$1f");
				code = "using System; public class Running : DotNetProcessing.Kernel.Kernel { " + code + "\npublic static void Main() { Open(new Running()); } }";
			}
			CompilerParameters cp = new CompilerParameters(new string[] { "System.dll", "System.Drawing.dll", "System.Windows.Forms.dll", kernel }, output);
			cp.GenerateExecutable = exe;
			string errors = "";
			// Warnings are ignored; any error aborts with all messages joined.
			foreach (CompilerError e in provider.CompileAssemblyFromSource(cp, code).Errors)
				if (!e.IsWarning)
					errors += "Line " + (e.Line - header) + ": " + e.ErrorText + "\n";
			if (errors != "")
				throw new DNPParseException(errors.TrimEnd());
		}
	}
}
