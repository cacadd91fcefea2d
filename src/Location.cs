/*
 * Builds the base path the game loads files from, chosen by platform.
 */
using UnityEngine;
using System.IO;

public class Location
{	
	//returns the current game folder (file path)
	public static string site
	{
		get
		{
			string thisString = string.Empty;

			// In the web player the data path is cut at the first segment named "beta", keeping
			// each earlier segment with a trailing slash; e.g. a/b/beta/c gives a/b/, while a/b/c
			// gives a/b/c/.
			if (Application.platform == RuntimePlatform.OSXWebPlayer || Application.platform == RuntimePlatform.WindowsWebPlayer )
			{
				string fullPath = Application.dataPath;
				string[] splitstring = fullPath.Split('/');
				bool otherlanguage = false;
				string pathstring = string.Empty;
				
				for (int i=0; i<splitstring.Length; i++)
				{
					string cell = splitstring[i];
					
					if (cell == "beta")
					{
						otherlanguage = true;
						break;
					}
					
					pathstring += cell + "/";
				}
				
				thisString = pathstring;
			}
			else if(Application.platform == RuntimePlatform.OSXEditor || Application.platform == RuntimePlatform.WindowsEditor)
			{
				// In the editor the result is the folder containing the data folder, as a file
				// URL; any other platform returns string.Empty.
				thisString = "file://" + Path.GetDirectoryName(Application.dataPath) + "/";
			}
			Debug.Log (thisString);
			return thisString;
		}
	}
}
