using System.Collections.Generic;
using System.IO;
using UnityEngine;
using MsgPack;

namespace Rtools
{
	/// <summary>
	/// Handles one server message body; CNetWorkingHandler dispatches message id N to handler[N - 1000].
	/// </summary>
	public delegate void HandlerDelegate(byte[] msg);

	public enum RequestID
	{
		GM_CONSOLE = 1000,
	}

	public class Register
	{
		public static void Regist(ref List<HandlerDelegate> handler)
		{
			handler.Clear();
			handler.Add(GmConsoleRes);	//1000
		}

		static void GmConsoleRes(byte[] msg)
		{
			GmConsole_Req res = new GmConsole_Req();
			if(CNetWorkingHandler.MsgUnpack(ref res, ref msg))
			{
				Debug.Log("GM_CONSOLE: " + res.command);
			}
		}
	}

	public class ResUpdate
	{
		/// <summary>
		/// A downloaded image at persistentDataPath/url.png, or null when there is none.
		/// </summary>
		public static Sprite loadImg(string url)
		{
			string path = Application.persistentDataPath + "/" + url + ".png";
			if(!File.Exists(path))
			{
				return null;
			}
			Texture2D tex = new Texture2D(2, 2);
			tex.LoadImage(File.ReadAllBytes(path));
			return Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height), new Vector2(0.5f, 0.5f));
		}
	}
}
