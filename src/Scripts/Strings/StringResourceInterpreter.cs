/*
 * Loads a per-language XML string table from Resources once, at construction, and looks up texts
 * in it by name.
 */
using UnityEngine;
using System;
using System.IO;

namespace Scripts.Strings {
	public class StringResourceInterpreter {
		
		private XMLNode levelXML = null;
		private string filePath = String.Empty;
		private string ELEMENT_KEY = "string";
		
		public StringResourceInterpreter (string filename) {
			string langStr = Scripts.Utilities.Language.LanguageSupport.GetResourcesLanguageFolderName(Application.systemLanguage);
			
			// The path is relative to a Resources folder; ButtonStrings, for example, passes
			// Dialog and gets Strings/<language folder>/Dialog.
			filePath = "Strings/" + langStr + "/" + filename;
			LoadContentXML ();	
		}
		
		private void LoadContentXML () {
			StringReader str_reader = null;
			try {
				// If the asset is missing, the cast or .text throws; the error is logged, levelXML
				// stays null, and every lookup returns String.Empty.
				var textAsset = (TextAsset)Resources.Load(filePath, typeof(TextAsset));
				str_reader = new StringReader(textAsset.text);
				
				var parser= new XMLParser();
				levelXML = parser.Parse (textAsset.text);
					
			}
			
			catch(Exception ex) {
				Debug.LogError(ex.Message);
			}
			
			finally	{
				
				if (str_reader != null) 
					str_reader.Close();
			}
		}
		
		public string GetTextByName (string keyValue) {
			if(levelXML != null) {
				// Linear scan over the string children of the first strings element. The first
				// entry whose name attribute matches wins, and when nothing matches or no XML was
				// loaded the result is String.Empty.
				XMLNodeList elements = levelXML.GetNodeList("strings>0>string");
				foreach (XMLNode element in elements) {
					string key = element.GetValue("@name");
					
					if(key.Equals(keyValue)) {
						return element.GetValue("@text");
					}
				}
			}
			return String.Empty;
		}
	}
}
