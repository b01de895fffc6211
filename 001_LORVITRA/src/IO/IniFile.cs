using System;
using System.Collections;
using System.IO;
using System.Reflection;

namespace LORVITRA.IO
{
	/// <summary>
	/// Reads and writes "key=value" lines under "[section]" headers in the program's INI file,
	/// which lies beside the program and is named after it (Program.exe: Program.ini).
	/// Section and key names are matched ignoring case.
	/// </summary>
	public class IniFile
	{
		private string _Filename;

		public IniFile()
		{
			Assembly program = Assembly.GetEntryAssembly();

			if (program != null)
			{
				_Filename = Path.ChangeExtension(program.Location, ".ini");
			}
			else
			{
				_Filename = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, AppDomain.CurrentDomain.FriendlyName + ".ini");
			}
		}

		public string ReadString(string section, string key, string defaultValue)
		{
			ArrayList lines = ReadLines();
			int index = FindKey(lines, FindSection(lines, section), key);

			if (index < 0)
			{
				return defaultValue;
			}

			string line = (string)lines[index];

			return line.Substring(line.IndexOf('=') + 1).Trim();
		}

		/// <summary>
		/// Replaces the key's line, or adds it at the end of its section; a missing section is
		/// added at the end of the file.
		/// </summary>
		public void WriteString(string section, string key, string value)
		{
			ArrayList lines = ReadLines();
			int sectionIndex = FindSection(lines, section);
			int index = FindKey(lines, sectionIndex, key);
			string line = key + "=" + value;

			if (index >= 0)
			{
				lines[index] = line;
			}
			else if (sectionIndex >= 0)
			{
				index = sectionIndex + 1;

				while (index < lines.Count && !IsSection((string)lines[index]))
				{
					index++;
				}

				lines.Insert(index, line);
			}
			else
			{
				lines.Add("[" + section + "]");
				lines.Add(line);
			}

			using (StreamWriter writer = new StreamWriter(_Filename, false))
			{
				foreach (string text in lines)
				{
					writer.WriteLine(text);
				}
			}
		}

		private ArrayList ReadLines()
		{
			ArrayList lines = new ArrayList();

			if (File.Exists(_Filename))
			{
				lines.AddRange(File.ReadAllLines(_Filename));
			}

			return lines;
		}

		private static bool IsSection(string line)
		{
			line = line.Trim();

			return line.StartsWith("[") && line.EndsWith("]");
		}

		private static int FindSection(ArrayList lines, string section)
		{
			for (int i = 0; i < lines.Count; i++)
			{
				string line = ((string)lines[i]).Trim();

				if (IsSection(line) && String.Compare(line.Substring(1, line.Length - 2).Trim(), section, true) == 0)
				{
					return i;
				}
			}

			return -1;
		}

		private static int FindKey(ArrayList lines, int sectionIndex, string key)
		{
			if (sectionIndex < 0)
			{
				return -1;
			}

			for (int i = sectionIndex + 1; i < lines.Count && !IsSection((string)lines[i]); i++)
			{
				string line = (string)lines[i];
				int equals = line.IndexOf('=');

				if (equals > 0 && String.Compare(line.Substring(0, equals).Trim(), key, true) == 0)
				{
					return i;
				}
			}

			return -1;
		}
	}
}
