/*
 * Localized UI strings. Init loads, once, every text file listed in the TextLocalizationFiles asset
 * (Resources path "TextLocalizationFiles"). Each file is a comma-separated table: the first row is
 * `key,<language>,<language>...` (e.g. key,en,pt,fr), each further row a key and its text per
 * language; a cell holding a comma, quote or line break is written in double quotes, with "" for a
 * quote. Later files add keys to earlier ones. Localize returns the text in the selected language,
 * else the English text, else the key itself (labels type their key as their text).
 */
using System.Collections.Generic;
using System.Text;
using UnityEngine;

public static class TextLocalization
{
	private const string FILES_ASSET_PATH = "TextLocalizationFiles";
	private const string DEFAULT_LANGUAGE = "en";

	private static Dictionary<string, Dictionary<string, string>> m_tables;
	private static Dictionary<string, string> m_current;
	private static string m_currentLanguage = DEFAULT_LANGUAGE;

	public static string CurrentLanguage
	{
		get { return m_currentLanguage; }
	}

	public static void Init()
	{
		if (m_tables != null)
		{
			return;
		}

		m_tables = new Dictionary<string, Dictionary<string, string>>();

		TextLocalizationFiles files = Resources.Load(FILES_ASSET_PATH) as TextLocalizationFiles;
		if (files == null)
		{
			Debug.LogError("[TextLocalization] Couldn't load the asset " + FILES_ASSET_PATH);
			return;
		}

		for (int i = 0; i < files.files.Length; i++)
		{
			if (files.files[i] != null)
			{
				AddTable(files.files[i].text);
			}
		}

		m_tables.TryGetValue(m_currentLanguage, out m_current);
	}

	public static void SelectLanguage(string p_code)
	{
		Init();

		Dictionary<string, string> table;
		if (!m_tables.TryGetValue(p_code, out table))
		{
			Debug.LogError("[TextLocalization] Unknown language: " + p_code);
			return;
		}

		m_currentLanguage = p_code;
		m_current = table;
	}

	public static string Localize(string p_key)
	{
		Init();

		string text;
		if (m_current != null && m_current.TryGetValue(p_key, out text))
		{
			return text;
		}

		Dictionary<string, string> fallback;
		if (m_tables.TryGetValue(DEFAULT_LANGUAGE, out fallback) && fallback.TryGetValue(p_key, out text))
		{
			return text;
		}

		return p_key;
	}

	private static void AddTable(string p_text)
	{
		List<List<string>> rows = ParseRows(p_text);
		if (rows.Count == 0)
		{
			return;
		}

		List<string> header = rows[0];
		for (int r = 1; r < rows.Count; r++)
		{
			List<string> row = rows[r];
			if (row[0].Length == 0)
			{
				continue;
			}

			for (int c = 1; c < header.Count && c < row.Count; c++)
			{
				// An empty cell leaves the key untranslated in that language.
				if (row[c].Length == 0)
				{
					continue;
				}

				Dictionary<string, string> table;
				if (!m_tables.TryGetValue(header[c], out table))
				{
					table = new Dictionary<string, string>();
					m_tables.Add(header[c], table);
				}
				table[row[0]] = row[c];
			}
		}
	}

	private static List<List<string>> ParseRows(string p_text)
	{
		var rows = new List<List<string>>();
		var row = new List<string>();
		var cell = new StringBuilder();
		bool quoted = false;

		for (int i = 0; i < p_text.Length; i++)
		{
			char ch = p_text[i];

			if (quoted)
			{
				if (ch != '"')
				{
					cell.Append(ch);
				}
				else if (i + 1 < p_text.Length && p_text[i + 1] == '"')
				{
					cell.Append('"');
					i++;
				}
				else
				{
					quoted = false;
				}
			}
			else if (ch == '"')
			{
				quoted = true;
			}
			else if (ch == ',')
			{
				row.Add(cell.ToString());
				cell.Length = 0;
			}
			else if (ch == '\n')
			{
				EndRow(rows, row, cell);
				row = new List<string>();
			}
			else if (ch != '\r')
			{
				cell.Append(ch);
			}
		}
		EndRow(rows, row, cell);

		return rows;
	}

	private static void EndRow(List<List<string>> p_rows, List<string> p_row, StringBuilder p_cell)
	{
		p_row.Add(p_cell.ToString());
		p_cell.Length = 0;

		// Blank lines hold no row.
		if (p_row.Count > 1 || p_row[0].Length > 0)
		{
			p_rows.Add(p_row);
		}
	}
}
