/*
 * Keeps the high-score table in a static list shared across scenes. init loads it from a JSON file
 * in the persistent data path, and save writes it back. RowList wraps the list because JsonUtility
 * cannot serialize a top-level list.
 */
using System.Collections.Generic;

using System.IO;

using UnityEngine;

public static class scoreHolder {

	public static List<Row> rows=new List<Row>();

	[System.Serializable]
	public struct Row
	{
		public string name;
		public int score;
		public int level;

		public Row(string n, int s, int l)
		{
			name=n;
			score=s;
			level=l;
		}
	}

	[System.Serializable]
	private class RowList
	{
		public List<Row> rows;
	}

	public static void init()
	{
		if(File.Exists(Application.persistentDataPath+"/savedGames.gd"))
		{
			RowList saved=null;
			try
			{
				saved=JsonUtility.FromJson<RowList>(File.ReadAllText(Application.persistentDataPath+"/savedGames.gd"));
			}
			catch(System.ArgumentException)
			{
			}
			// If the JSON is invalid or has no rows, saved or its rows stay null and the three
			// default rows are used.
			if(saved!=null && saved.rows!=null)
			{
				rows=saved.rows;
				return;
			}
		}
		//primo start, metto dei dati di default
		rows.Clear();
		rows.Add(new Row("ACE",300,3));
		rows.Add(new Row("JET",200,2));
		rows.Add(new Row("SKY",100,1));
	}

	public static void save()
	{
		RowList saved=new RowList();
		saved.rows=rows;
		File.WriteAllText(Application.persistentDataPath+"/savedGames.gd",JsonUtility.ToJson(saved));
	}

}
