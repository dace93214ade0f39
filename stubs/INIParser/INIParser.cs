// Stand-in for the INIParser plug-in (class INIParser): reads and writes its ini file through ini-parser-netstandard.
using System.IO;
using System.Text;
using IniParser;
using IniParser.Model;

public class INIParser
{
	readonly string path;
	readonly FileIniDataParser parser = new FileIniDataParser();
	readonly IniData data;

	/// <summary>Opens the file at path; a missing file starts empty and is created by the first save.</summary>
	public INIParser(string path)
	{
		this.path = path;
		data = File.Exists(path) ? parser.ReadFile(path, Encoding.UTF8) : new IniData();
	}

	public string ReadValue(string section, string key, string defaultValue)
	{
		KeyDataCollection keys = data[section];
		string value = keys == null ? null : keys[key];
		return value ?? defaultValue;
	}

	public void WriteValueAndSave(string section, string key, string value)
	{
		data.Sections.AddSection(section);
		data[section][key] = value;
		parser.WriteFile(path, data, Encoding.UTF8);
	}
}
