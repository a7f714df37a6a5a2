using UnityEngine;
using System;
using System.Collections.Generic;

namespace OwlDataAssetComponent
{
	/// <summary>
	/// The game's data tables ("db_*"), read from the database asset bundle. Each table is a
	/// TextAsset named after the table: tab-separated text, the first row the column names, one
	/// record per line. Every cell stays text.
	/// Results hand out a fresh copy of each row, so callers may add keys to the rows they get.
	/// A table that is not loaded has no rows.
	/// </summary>
	public class OwlDataAssetManager
	{
		private class Table
		{
			public List<Dictionary<string, string>> rows = new List<Dictionary<string, string>>();
		}

		private static OwlDataAssetManager instance;

		private Dictionary<string, Table> tables = new Dictionary<string, Table>();

		// The text table is built in (Resources), so messages can be shown before the database bundle is loaded.
		private OwlDataAssetManager()
		{
			TextAsset builtIn = Resources.Load<TextAsset>("db_text");
			if (builtIn != null)
			{
				tables["db_text"] = ParseTable(builtIn.text);
			}
		}

		public static OwlDataAssetManager Instance
		{
			get
			{
				if (instance == null)
				{
					instance = new OwlDataAssetManager();
				}
				return instance;
			}
		}

		/// <summary>
		/// Loads (or reloads) table tableName from the bundle. A missing asset leaves the table as
		/// it was.
		/// </summary>
		public void UpdateDB(AssetBundle bundle, string tableName)
		{
			TextAsset asset = (bundle != null) ? bundle.LoadAsset<TextAsset>(tableName) : null;
			if (asset == null)
			{
				Debug.Log(string.Format("OwlDataAssetManager: table {0} not found in bundle", tableName));
				return;
			}

			tables[tableName] = ParseTable(asset.text);
		}

		/// <summary>
		/// Every row of the table, keyed 0..n-1 in table order; empty when the table is not loaded.
		/// </summary>
		public Dictionary<int, Dictionary<string, string>> FindData(string tableName)
		{
			Dictionary<int, Dictionary<string, string>> result = new Dictionary<int, Dictionary<string, string>>();
			Table table;
			if (tableName != null && tables.TryGetValue(tableName, out table))
			{
				for (int i = 0; i < table.rows.Count; i++)
				{
					result.Add(i, new Dictionary<string, string>(table.rows[i]));
				}
			}
			return result;
		}

		/// <summary>
		/// The rows whose cell in column equals value, keyed 0..n-1 in table order; null when no row
		/// matches (or the table is not loaded).
		/// </summary>
		public Dictionary<int, Dictionary<string, string>> FindData(string tableName, string column, string value)
		{
			Dictionary<int, Dictionary<string, string>> result = null;
			Table table;
			if (tableName != null && tables.TryGetValue(tableName, out table))
			{
				int index = 0;
				for (int i = 0; i < table.rows.Count; i++)
				{
					string cell;
					if (column != null && table.rows[i].TryGetValue(column, out cell) && cell == value)
					{
						if (result == null)
						{
							result = new Dictionary<int, Dictionary<string, string>>();
						}
						result.Add(index, new Dictionary<string, string>(table.rows[i]));
						index++;
					}
				}
			}
			return result;
		}

		/// <summary>
		/// A copy of the first row whose "id" is id; null when there is none.
		/// </summary>
		public Dictionary<string, string> GetDataRow(string tableName, string id)
		{
			Dictionary<string, string> row = FindRowById(tableName, id);
			return (row != null) ? new Dictionary<string, string>(row) : null;
		}

		/// <summary>
		/// The cell in column of the first row whose "id" is id; null when there is no such row or
		/// column.
		/// </summary>
		public string GetDataById(string tableName, string column, string id)
		{
			Dictionary<string, string> row = FindRowById(tableName, id);
			string cell;
			if (row != null && column != null && row.TryGetValue(column, out cell))
			{
				return cell;
			}
			return null;
		}

		/// <summary>
		/// The cell in column of the row at rowIndex (table order); null when out of range.
		/// </summary>
		public string GetStringData(string tableName, string column, int rowIndex)
		{
			Table table;
			if (tableName != null && tables.TryGetValue(tableName, out table) && rowIndex >= 0 && rowIndex < table.rows.Count)
			{
				string cell;
				if (column != null && table.rows[rowIndex].TryGetValue(column, out cell))
				{
					return cell;
				}
			}
			return null;
		}

		/// <summary>
		/// The whole column in table order; empty when the table is not loaded.
		/// </summary>
		public List<string> GetStringDataAll(string tableName, string column)
		{
			List<string> result = new List<string>();
			Table table;
			if (tableName != null && tables.TryGetValue(tableName, out table))
			{
				for (int i = 0; i < table.rows.Count; i++)
				{
					string cell;
					if (column != null && table.rows[i].TryGetValue(column, out cell))
					{
						result.Add(cell);
					}
				}
			}
			return result;
		}

		public int GetDBDataCount(string tableName)
		{
			Table table;
			if (tableName != null && tables.TryGetValue(tableName, out table))
			{
				return table.rows.Count;
			}
			return 0;
		}

		private Dictionary<string, string> FindRowById(string tableName, string id)
		{
			Table table;
			if (tableName != null && tables.TryGetValue(tableName, out table))
			{
				for (int i = 0; i < table.rows.Count; i++)
				{
					string cell;
					if (table.rows[i].TryGetValue("id", out cell) && cell == id)
					{
						return table.rows[i];
					}
				}
			}
			return null;
		}

		// Tab-separated text: first non-empty line the column names, then one row per line. Cells
		// are kept verbatim; a short line leaves its missing cells empty, extra cells are dropped.
		private static Table ParseTable(string text)
		{
			Table table = new Table();
			if (text == null)
			{
				return table;
			}

			string[] columns = null;
			string[] lines = text.Split('\n');
			for (int i = 0; i < lines.Length; i++)
			{
				string line = lines[i].TrimEnd('\r');
				if (line.Length == 0)
				{
					continue;
				}

				string[] cells = line.Split('\t');
				if (columns == null)
				{
					if (cells.Length > 0 && cells[0].Length > 0 && cells[0][0] == '\uFEFF')
					{
						cells[0] = cells[0].Substring(1);
					}
					columns = cells;
					continue;
				}

				Dictionary<string, string> row = new Dictionary<string, string>();
				for (int c = 0; c < columns.Length; c++)
				{
					row[columns[c]] = (c < cells.Length) ? cells[c] : string.Empty;
				}
				table.rows.Add(row);
			}

			return table;
		}
	}
}
