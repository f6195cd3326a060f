/*
 * Keeps a list of loading tips read from an XML text resource, with a Text field for showing them.
 */
using UnityEngine;

using System.Xml;
using System.Xml.Linq;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;

public class loadingHandler : MonoBehaviour {
    public Text loadingTips;
	private const int WAIT_TIME = 2;
	
	public List<string>_tips = new List<string>();
	/// <summary>
	/// Each string element under the root's dict element is appended in order, without clearing
	/// earlier entries.
	/// </summary>
	void loadXML(){
		TextAsset target = (TextAsset)Resources.Load("loadingtips");
		XmlReader reader = XmlReader.Create(new StringReader(target.text));
		XElement root = XElement.Load(reader);
		XElement arrayNodes = root.Element("dict");
		IEnumerable<XElement> arrays = arrayNodes.Elements("string");
		
		foreach(var tip in arrays){
			_tips.Add(tip.Value);
		}
	}
}
