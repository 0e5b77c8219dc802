using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using System.Text;
using UnityEngine;

/// <summary>
/// Reads a CSV table from Resources: a header row names the columns, which fill the row class's public
/// fields of the same name (any case), converted by field type; rows are keyed on the named column.
/// </summary>
public static class DataReader
{
	public static Dictionary<TKey, TValue> LoadTable<TKey, TValue> (string tableName, string keyColumn) where TValue : new()
	{
		Dictionary<TKey, TValue> table = new Dictionary<TKey, TValue> ();
		TextAsset textAsset = Resources.Load (tableName) as TextAsset;
		if (textAsset == null) {
			Debug.LogWarning ("DataReader: no table " + tableName);
			return table;
		}
		string[] lines = textAsset.text.Split ('\n');
		FieldInfo[] fields = null;
		int keyIndex = -1;
		for (int i = 0; i < lines.Length; i++) {
			string line = lines [i].TrimEnd ('\r');
			if (line.Trim ().Length == 0)
				continue;
			List<string> cells = SplitLine (line);
			if (fields == null) {
				// header row
				fields = new FieldInfo[cells.Count];
				for (int c = 0; c < cells.Count; c++) {
					string name = cells [c].Trim ().TrimStart ('\uFEFF');
					fields [c] = typeof(TValue).GetField (name, BindingFlags.Public | BindingFlags.Instance | BindingFlags.IgnoreCase);
					if (string.Equals (name, keyColumn, StringComparison.OrdinalIgnoreCase))
						keyIndex = c;
				}
				continue;
			}
			TValue row = new TValue ();
			for (int c = 0; c < cells.Count && c < fields.Length; c++) {
				if (fields [c] != null)
					fields [c].SetValue (row, ConvertCell (cells [c], fields [c].FieldType));
			}
			TKey key = (TKey)ConvertCell (keyIndex >= 0 && keyIndex < cells.Count ? cells [keyIndex] : "", typeof(TKey));
			table [key] = row;
		}
		return table;
	}

	/// <summary>
	/// The row with that key, or default (null) when the table has none.
	/// </summary>
	public static TValue GetTableRow<TKey, TValue> (Dictionary<TKey, TValue> table, TKey key)
	{
		TValue row;
		table.TryGetValue (key, out row);
		return row;
	}

	// Splits on commas outside double quotes; "" inside quotes is a quote.
	static List<string> SplitLine (string line)
	{
		List<string> cells = new List<string> ();
		StringBuilder cell = new StringBuilder ();
		bool quoted = false;
		for (int i = 0; i < line.Length; i++) {
			char c = line [i];
			if (c == '"') {
				if (quoted && i + 1 < line.Length && line [i + 1] == '"') {
					cell.Append ('"');
					i++;
				} else {
					quoted = !quoted;
				}
			} else if (c == ',' && !quoted) {
				cells.Add (cell.ToString ());
				cell.Length = 0;
			} else {
				cell.Append (c);
			}
		}
		cells.Add (cell.ToString ());
		return cells;
	}

	static object ConvertCell (string cell, Type type)
	{
		if (type == typeof(string))
			return cell;
		cell = cell.Trim ();
		if (cell.Length == 0)
			return Activator.CreateInstance (type);	// empty cell: 0 / false / first enum value
		if (type.IsEnum)
			return Enum.Parse (type, cell, true);
		if (type == typeof(bool))
			return cell == "1" || cell.Equals ("true", StringComparison.OrdinalIgnoreCase);
		return Convert.ChangeType (cell, type, CultureInfo.InvariantCulture);
	}
}
