using UnityEngine;
using System.Xml;			//Xml的模組
using System.Collections.Generic;
using System.IO;
using System.Security;
/*获取xml 关于概率的数据： 
 * */
public class BonusXML : MonoBehaviour {
	
	private static BonusXML mInstance = null;		//实现单利

	/// <summary>
	/// Lazily added to MonoSingletionRoot; later calls return the same component.
	/// </summary>
	public static BonusXML getInstance() {
		//如果实例为空
		if (mInstance == null) {
			var root=GameObject.Find ("MonoSingletionRoot");
			mInstance = root.AddComponent<BonusXML> ();
		}
		return mInstance;
	}

	private Dictionary<int, AwardsData> mNeedleDic;

	//导入xml配置文件
	Dictionary<int,AwardsData> LoadXML(string xmlFile) {
		// The file is loaded and parsed again on every call; mNeedleDic is overwritten each time.
		var textasset=Resources.Load(xmlFile) as TextAsset;//加载XML文件 TextAsset --文本资源
		var reader = XmlReader.Create(new StringReader(textasset.text));//使用StringReader读取文本
		var dic = new Dictionary<int,AwardsData>();//对应的下标放转盘大区域的信息
		while (reader.Read())//读取XML文件的节点信息
		{
			//XmlNodeType.Element元素类型   reader.LocalName返回于公共语言运行库中使用的文件开始标记
			if (reader.NodeType == XmlNodeType.Element && reader.LocalName == "RECORD")
			{
				var data = new AwardsData();
				//reader.AttributeCount:获取当前节点上的属性数
				for (var i = 0; i < reader.AttributeCount;i++)
				{
					reader.MoveToAttribute (i);			//移动到第几个属性
					//data的属性赋值
					if (reader.Name == "Top") {
						// Attributes missing from a record stay zero; a non-numeric value makes
						// Parse throw.
						data.top = int.Parse (reader.Value);
					} else if (reader.Name == "Name") {
						data.name = int.Parse (reader.Value);
					} else if (reader.Name == "Max") {
						data.max = float.Parse (reader.Value);
					} else if (reader.Name == "Min") {
						data.min = float.Parse (reader.Value);
					}else if (reader.Name == "Probability") {
						data.probability = float.Parse (reader.Value);
					}
				}
				//加入字典
				if (!dic.ContainsKey (data.top)) {
					dic.Add (data.top, data);
				}
			}
		}
		return dic;
	}

	//获取中奖信息
	public AwardsData GetTopInfo(int top,string xml) {
		//调用方法导xml配置文件
		mNeedleDic = LoadXML (xml);
		//从字典里获取AwardsData
		// The lookup throws KeyNotFoundException when no record has this top, for example a
		// rank of 0.
		return mNeedleDic [top];
	}

	//对应的概率
	public float[] GetProbabilityAll(string xml) {
		//调用方法导xml配置文件
		mNeedleDic = LoadXML (xml);
		float[] mAreas = new float[mNeedleDic.Count];
		//遍历字典中的每个AwardsData
		int i = 0;
		// Probabilities follow key enumeration order, and the rank built from index i+1 is later
		// looked up as a Top key, so the two only line up when Top values run 1, 2, 3 in record
		// order.
		foreach(int key in mNeedleDic.Keys) {
			//获取AwardsData里面的概率
			mAreas [i] = mNeedleDic [key].probability;
			i++;
		}
		return mAreas;
	}
}

//创建xml的数据结构
public class AwardsData {
	public int top;					//转盘区域编号
	public int name;				//中奖数
	/// <summary>
	/// min and max bound the wheel stop angle that DailyBonusController draws from.
	/// </summary>
	public float max;				//对应数的最大值
	public float min;				//对应数的最小值
	public float probability;		//转盘数据的概率
}
