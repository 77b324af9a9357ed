/*
 * Loads the English string table from Resources, one entry per line, turning a literal "\n" into a
 * newline; getString looks entries up by index.
 */
using UnityEngine;
using System.IO;
using System.Collections.Generic;
using GameData;
using SystemInterface;

public partial class StringTable
{
	protected static string[] m_stringTable;
	protected static List<string> m_Strings;
	
	public static void init()
	{
		m_Strings = new List<string>();
		TextAsset stringsTable = Resources.Load( "Language/en/stringtable" ) as TextAsset;
		StringReader textReader = new StringReader(stringsTable.text);

		string lineText;		
		// Stops at the first empty line as well as at the end, so any lines after a blank one are
		// never loaded.
		do
		{
			lineText = textReader.ReadLine();
			if( lineText != null && lineText != string.Empty )
			{
				m_Strings.Add( lineText.Replace( "\\n", "\n" ) );
			}
			else
			{
				break;
			}
		} while( lineText != null );
		
		textReader.Close();
		Debug.Log( "StringTable Count: " + m_Strings.Count );	
	}

    /// <summary>
    /// Indexes at or past the count return "Unknown".
    /// </summary>
    public static string getString(int index)
    {
		if( m_Strings.Count > index )
        	return m_Strings[index];
		else
	        return "Unknown";
    }
}
