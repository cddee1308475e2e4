using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The language table (Resources/language.json): tables of key -> text. getStr looks in the "text" table;
/// a key with no entry comes back as it is.
/// </summary>
public class LanguageScript
{
	Dictionary<string, Dictionary<string, string>> m_tables = new Dictionary<string, Dictionary<string, string>>();

	public LanguageScript(){
		TextAsset ta = (TextAsset)Resources.Load("language");
		if (ta) {
			m_tables = LitJson.JsonMapper.ToObject<Dictionary<string, Dictionary<string, string>>>(ta.text);
		}
	}

	public string getStr(string c_key, string c_table = "text"){
		Dictionary<string, string> table;
		string str;
		if (c_key != null && m_tables.TryGetValue(c_table, out table) && table.TryGetValue(c_key, out str)) {
			return str;
		}
		return c_key;
	}
}
