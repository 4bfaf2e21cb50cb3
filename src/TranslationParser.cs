/*
 * Reads translation text line by line into a dictionary, skipping comment and blank lines and
 * logging malformed lines and repeated keys.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography;
using UnityEngine;

// Each line:  key=translation
public class TranslationParser
{
	// returns with dictionary of <key, translation> entries 
	internal static Dictionary<string, string> parse(string text) 
	{
		Dictionary<string, string> translations = new Dictionary<string, string>();
		
		StringReader rdr = new StringReader(text);
		
		while (true) 
		{
			string line = rdr.ReadLine();
			if (line == null) { break; }
			
			// Only lines that begin with a comment marker are skipped; an indented marker is
			// parsed as an entry.
			if (line.StartsWith("#") || line.StartsWith("//"))
			{
				// ignore comments
				continue;
			}
			
			if (line.Trim().Length == 0)
			{
				// ignore empty lines
				continue;
			}
			
			string[] items = SplitLine(line);
			if (items.Length != 2)
			{
				Debug.Log("Failed to parse <" + line + ">");
				continue;
			}
			
			// The first occurrence of a key wins; later ones are logged and ignored.
			if (translations.ContainsKey(items[0]))
			{
				Debug.Log("Key already in dictionnary : " + items[0]);
				continue;
			}
			
			// A backslash followed by n in a value becomes a real newline.
			translations.Add(items[0], items[1].Replace("\\n", "\n"));
			
		}
		
		return translations;
	}
	
	internal static string[] SplitLine(string str) {
		char[] separator = new char[]{'='}; // split on '='
		// Splitting into at most two parts lets values contain '=': "title=a=b" gives key "title"
		// and value "a=b"; neither part is trimmed.
		return str.Split(separator, 2);
	}

} // class
