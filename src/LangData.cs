using UnityEngine;
using System.Xml;
using System.Collections;
using System.Collections.Generic;

public static class LangData
{
	// PUBLIC
	public static void LangStart( string language )
	{
		SetLanguage( language, "language" );
	}
	public static void SetLanguage( string language, string flName )
	{
		XmlDocument xmlDoc = new XmlDocument();
		// With no resolver the parser does not fetch external entities or DTDs.
		xmlDoc.XmlResolver = null;

		TextAsset tempSourceText = Resources.Load( "Language/"+flName ) as TextAsset;

		xmlDoc.LoadXml( tempSourceText.text );

		Hashtable tempTextStrings = new Hashtable();

		XmlNodeList stringList = xmlDoc.DocumentElement.GetElementsByTagName( language );

		if( stringList != null && stringList.Count > 0 )
		{
			IEnumerator iEnum = stringList[0].GetEnumerator();

			while( iEnum.MoveNext() )
			{
				XmlElement xmlString = ( iEnum.Current as XmlElement );
				// Hashtable.Add throws on a duplicate name, which ends the load before the old
				// table is replaced.
				tempTextStrings.Add( xmlString.GetAttribute( "name" ), xmlString.InnerText );
			}

			// Commit change
			textStrings = null;
			textStrings = tempTextStrings;
		}
		else
		{
			// If the language file does not contain the selected language.
			Debug.LogError("The specified language does not exist: "+language);
		}
	}
	public static string GetStringText( string name )
	{
		// textStrings is empty until SetLanguage has succeeded once.
		if ( !textStrings.ContainsKey(name) )
		{
			Debug.Log( "The specified string does not exist: " + name );
			// The first invocation it hasn't been generated yet.
			return string.Empty;
		}
		return textStrings[name].ToString();
	}
	public static string GetStringSpeech( string name )
	{
		if ( !textStrings.ContainsKey(name) )
		{
			Debug.Log( "The specified string does not exist: " + name );
			// The first invocation it hasn't been generated yet.
			return string.Empty;
		}
		List<string> tempList = GetListSpeech( name );
		if( tempList.Count > 0 )
		{
			// Only the first variant is returned; e.g. "Hello;Hi" gives "Hello".
			return tempList[0];
		}
		return string.Empty;
	}
	/// <summary>
	/// Splits on ';', keeping empty pieces between separators but dropping a trailing empty one;
	/// e.g. "a;;b;" gives "a", "", "b". An unknown name yields an empty list.
	/// </summary>
	public static List<string> GetListSpeech( string name )
	{
		List<string> tempList = new List<string>();

		string newSpeechLoad = string.Empty;
		string newSpeechData = string.Empty;

		if ( textStrings.ContainsKey(name) )
		{
			newSpeechLoad = textStrings[name].ToString(); 
		}
			
		for( int i=0; i<newSpeechLoad.Length; i++ )
		{
			string analizeStr = newSpeechLoad.Substring( i, 1 );
			if( analizeStr != ";" )
			{
				newSpeechData += analizeStr;
			}
			else
			{
				tempList.Add( newSpeechData );
				newSpeechData = string.Empty;
			}
		}
		if( newSpeechData != string.Empty )
		{
			tempList.Add( newSpeechData );
		}

		return tempList;
	}

	// PRIVATE
	// Text Information
	static Hashtable textStrings = new Hashtable();
}
