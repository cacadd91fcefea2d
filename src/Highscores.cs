/*
 * Shows a loading box until a coroutine fetches up to 20 high-score entries from the server, then
 * draws them as a grid of rank, name and formatted score. results is static and is reset to null
 * at Start.
 */
using UnityEngine;
using System.Collections;

public class Highscores : MonoBehaviour
{
	public static string[,]  results = null; 
	public static string location = Location.site + "com.php";
	public int[]  columnWidth = new int[3];

	void Start() {
		results = null;
		StartCoroutine( GetScores(20));  
	}


	/// <summary>
	/// Requests the top entries from the server and fills results from the reply
	/// {"scores":[{"rank":1,"name":"...","score":83.52},...]}; errors are ignored.
	/// </summary>
	public static IEnumerator GetScores( int number)
	{
		WWWForm  form = new WWWForm();
		        form.AddField("amount", number);
		WWW  subm = new WWW(location + "?action=gethighscorelist", form);
		yield return subm;
		// On error results stays null, so the loading box remains.
		if (subm.error != null) // error
		{
		}
		else
		{
			ArrayList rows = (ArrayList)JSONReader.SearchValueForKey(SimpleJSON.JSON.JsonDecode(subm.text), "scores");
			results = new string[rows.Count, 3];
			for (int i = 0; i < rows.Count; i++)
			{
				results[i, 0] = "" + JSONReader.SearchValueForKey(rows[i], "rank");
				results[i, 1] = (string)JSONReader.SearchValueForKey(rows[i], "name");
				// JSON numbers decode as double, so the score is unboxed as double before it is
				// narrowed to float.
				results[i, 2] = Utils.FormatTime((float)(double)JSONReader.SearchValueForKey(rows[i], "score"));
			}
		}
	}

	void OnGUI ()
	{
    if ( results != null) {  
	for ( int i=0; i < results.GetLength(0); i++) {
        float x = 0;
        for ( int j=0; j < results.GetLength(1); j++) {
        // Rows are 20 px tall, and each column starts where the previous column's width ends.
        GUI.Box( new Rect( x, i*20, columnWidth[j], 20), results[i,j]); 
        x += columnWidth[j];  
      }  
      } 
      } else {
      GUI.Box( new Rect(0, 0, 200, 100), "Loading...");  
      }
	}
}
