/*
 * Loads localized strings into a name-to-text table, either from an XML text asset under
 * Resources/Languages or from XML text passed in directly, as chosen by the constructor's web
 * flag. Both loaders rebuild the table from the children of the document's second top-level node,
 * keyed by each child's name attribute, and getString reads from it.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Xml;
using System.Xml.XPath;
using System.Xml.Schema;
using System.IO;


public class MultipleLanguage {
	private Hashtable Strings;



	public MultipleLanguage (string language,bool web = false) {

		if (!web)
			setLanguage (language);
		else
			setLanguageWeb (language);
	
	}
	public void setLanguage(string language) {

		TextAsset archivoTexto = (TextAsset) Resources.Load ("Languages/" + language, typeof(TextAsset));


		// Creates a new XmlDocument.
		XmlDocument doc = new XmlDocument( );

		// Loads an XML document from a string.
		doc.LoadXml(archivoTexto.text);

		Strings = new Hashtable ();


		// Gets the root element.
		XmlNode xmlNode=doc.ChildNodes[1];
		if (xmlNode!=null){
			IEnumerator enumerator= xmlNode.GetEnumerator();

			while (enumerator.MoveNext()) {
				try{
					XmlElement item = (XmlElement)enumerator.Current;

					// Non-element children fail the cast and repeated names fail Add; both are
					// swallowed, so the first entry for a name wins.
					Strings.Add(item.GetAttribute("name"),item.InnerText);
				}catch (Exception){
				
				}
			}

		}
			
	}

	public void setLanguageWeb(string xmlText) {



		// Creates a new XmlDocument.
		XmlDocument doc = new XmlDocument( );
		doc.XmlResolver = null;

		// Loads an XML document from a string.
		doc.Load(new StringReader(xmlText));


		Strings = new Hashtable ();


		// Gets the root element.
		XmlNode xmlNode=doc.ChildNodes[1];
		if (xmlNode!=null){
			IEnumerator enumerator= xmlNode.GetEnumerator();

			while (enumerator.MoveNext()) {

				XmlElement item = enumerator.Current as XmlElement;

				// Skips non-elements and keeps the first value for a repeated name without relying
				// on exceptions.
				if (item != null && !Strings.ContainsKey(item.GetAttribute("name")))
					Strings.Add(item.GetAttribute("name"),item.InnerText);
			}
		}else{

			Debug.LogError("The specified language does not exist.");
		}

	}

	public string getString(string name) {

		// Unknown names yield an empty string rather than null.
		if (!(Strings.ContainsKey (name)))
			return string.Empty;
		return (string) Strings [name]; 
	}
}
