// The start: plays Unity's part. It builds the map scene's root objects, then reads commands from stdin, one a line.
using System;
using System.IO;
using System.Globalization;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Builds the three root objects a map scene starts with, then turns each stdin line into held
/// keys, field changes, presses, messages or a text dump of what is shown.
/// </summary>
public static class HostScene
{
	public static void build(string c_map)
	{
		GameObject cam=new GameObject();
		cam.name="Main Camera";
		cam.tag="MainCamera";
		cam.transform.position=new Vector3(0.0f,0.0f,-10.0f);
		cam.AddComponent<Camera>();
		cam.AddComponent<CameraConMainScript>();
		GameObject map=new GameObject();
		map.name="MapEditor";
		map.AddComponent<ResManagerScript>();
		map.AddComponent<AutoMapShowScript>();
		GameObject info=new GameObject();
		info.name="DefSceneInfo";
		info.AddComponent<SceneLoadConfigScript>().m_mapName=c_map;
		// as Unity does before any input: Start, then AutoMapShowScript's DoLoad builds the map
		EngineLoop.Step(2);
	}

	public static void run(string c_line,TextWriter c_out)
	{
		// Splitting on null separators breaks on any whitespace and drops empty entries, so "
		// frames   3 " gives the two words "frames" and "3".
		string[] w=c_line.Split((char[])null,StringSplitOptions.RemoveEmptyEntries);
		int n;
		if(w.Length==0)return;
		// A count that is not an int falls through to "unknown command".
		if(w[0]=="frames" && w.Length==2 && int.TryParse(w[1],out n))
		{
			EngineLoop.Step(n);
		}
		else if(w[0]=="key" && w.Length==3 && w[1].Length==1 && "ADWS".Contains(w[1]) && (w[2]=="down" || w[2]=="up"))
		{
			// The letter names the KeyCode, so "key A down" sets KeyCode.A held and "key A up"
			// clears it.
			Input.SetKeyHeld((KeyCode)Enum.Parse(typeof(KeyCode),w[1]),w[2]=="down");
		}
		else if(w[0]=="set" && w.Length==4)
		{
			GameObject obj=GameObject.Find(w[1]);
			if(obj==null)
			{
				c_out.WriteLine("no object: "+w[1]);
			}
			else if(!set(obj,w[2],w[3]))
			{
				c_out.WriteLine("can't set: "+w[1]+" "+w[2]+" "+w[3]);
			}
		}
		else if(w[0]=="screen" && w.Length==1)
		{
			screen(c_out);
		}
		else if((w[0]=="press" || w[0]=="release") && w.Length==2 || w[0]=="call" && (w.Length==3 || w.Length==4))
		{
			// && binds tighter than ||, so press and release take exactly two words and call takes
			// three or four.
			GameObject obj=GameObject.Find(w[1]);
			if(obj==null)
			{
				c_out.WriteLine("no object: "+w[1]);
			}
			else if(w[0]=="press")
			{
				EngineLoop.Press(obj);
			}
			else if(w[0]=="release")
			{
				EngineLoop.Release(obj);
			}
			else if(w.Length==3)
			{
				obj.SendMessage(w[2],SendMessageOptions.RequireReceiver);
			}
			else
			{
				// The fourth word is sent as a string argument, unconverted.
				obj.SendMessage(w[2],w[3]);
			}
		}
		else
		{
			c_out.WriteLine("unknown command: "+c_line);
		}
	}

	// as Unity's inspector or an earlier scene would: a public number, bool or string field of a script on c_obj
	static bool set(GameObject c_obj,string c_field,string c_value)
	{
		foreach(MonoBehaviour mb in c_obj.GetComponents<MonoBehaviour>())
		{
			FieldInfo f=mb.GetType().GetField(c_field);
			// Only primitive and string fields are set, and the first script on the object with a
			// public field of that name takes the value.
			if(f!=null && (f.FieldType.IsPrimitive || f.FieldType==typeof(string)))
			{
				try
				{
					// InvariantCulture makes "0.5" read the same in any locale; "abc" for an int
					// throws FormatException and "300" for a byte throws OverflowException, and
					// both give false.
					f.SetValue(mb,Convert.ChangeType(c_value,f.FieldType,CultureInfo.InvariantCulture));
					return true;
				}
				catch(Exception e) when(e is FormatException || e is OverflowException)
				{
					return false;
				}
			}
		}
		return false;
	}

	static void screen(TextWriter c_out)
	{
		foreach(GameObject go in EngineLoop.AllObjects())
		{
			if(!go.activeInHierarchy)continue;
			Text t=go.GetComponent<Text>();
			if(t && t.enabled)
			{
				c_out.WriteLine("text "+go.name+": "+t.text);
			}
			SpriteRenderer sr=go.GetComponent<SpriteRenderer>();
			if(sr && sr.enabled)
			{
				// "0.##" prints at most two decimals without trailing zeros, so x 1.5 prints "1.5"
				// and 2.0 prints "2".
				c_out.WriteLine(string.Format(CultureInfo.InvariantCulture,"sprite {0} {1:0.##} {2:0.##}",go.name,go.transform.position.x,go.transform.position.y));
			}
		}
	}
}

public static class Program
{
	public static void Main(string[] args)
	{
		HostScene.build(args.Length>0?args[0]:"default");
		string line;
		// ReadLine gives null at the end of input, which ends the program.
		while((line=Console.In.ReadLine())!=null)
		{
			HostScene.run(line,Console.Out);
		}
	}
}
