/*
 * Loads the "sceneInfo" XML resource into rootElement and, per scene, fills the icon names, their
 * blurred variants and the background, reel, wild and bonus image names. It also passes the wild
 * and bonus names to BonusManager. FetchSceneInfo must run for a scene before any of these fields
 * are read for it.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Xml;
using System.Xml.Linq;
using ZBTexasPoker;
/*
 * 處理各場景xml的讀取
 */
public class SceneInfoManager : MonoBehaviour {

	public XElement rootElement;  //总的element入口
	public string bgImg;          //背景图
	public string bonusIcon;      //bonus图片名称
	public string wildIcon;       //wild图片名称
	public string reelBgImg;      //轮盘的背景名称

	//各个普通图片列表 模糊的图片
	public List<string> iconList = new List<string>();
	public List<string> blurIconList = new List<string>();

	//实现单利
	private static SceneInfoManager mInstance;
    public static SceneInfoManager Instance
    {
        get
        {
            if (mInstance == null)
			{
				var monoSingletionRoot = GameObject.Find("MonoSingletionRoot");

			    mInstance = monoSingletionRoot.AddComponent<SceneInfoManager>();
				// The instance is added to the MonoSingletionRoot object and parses the XML at
				// once.
				mInstance.initRoot();
			}
			return mInstance;
        }
    }


    private void initRoot()
	{
		var textasset=Resources.Load("sceneInfo") as TextAsset;//加载XML文件 TextAsset --文本资源
		var reader = XmlReader.Create(new System.IO.StringReader(textasset.text));
		rootElement = XElement.Load (reader);
	}

	//取出对应场景的图片和资讯
	public void FetchSceneInfo(string scene)
	{
		//先清除上一个场景的资料
		iconList.Clear ();
		blurIconList.Clear ();
		if (rootElement == null) {
			initRoot ();
		}
		var sceneElement=rootElement.Element (scene);  //取出此场景的element

		//从element中取出scene的icon 
		for (int i = 1; i <= 8; i++) {
			string tag = "icon" + i.ToString ();
			//从scene字段下依照標籤取出icon名稱
			string imgname=sceneElement.Element (tag).Value;
			iconList.Add (imgname);
		}
			
		//从scene字段下依照標籤取出wild圖片名稱
		wildIcon=sceneElement.Element ("wild").Value;
		iconList.Add (wildIcon);

		//从scene字段下依照標籤取出bonus圖片名稱
		bonusIcon=sceneElement.Element ("bonus").Value;
		iconList.Add (bonusIcon);

		//背景圖
		bgImg=sceneElement.Element ("background").Value;
		//轮盘的背景准备的名称
		reelBgImg=sceneElement.Element("reel").Value;

		//初始化模糊圖的列表 blurIconList
		for (int i = 0; i <iconList.Count; i++) {
			// iconList holds icon1 to icon8, then wild, then bonus; blurIconList gets the same ten
			// names at matching indexes with "_blur" appended, so "x" becomes "x_blur".
			var blurImgName=iconList [i] + "_blur";
			blurIconList.Add (blurImgName);
		}

		//修改bonus和wild的图片信息
		BonusManager.BonusImgName = this.bonusIcon;
		BonusManager.WildImgName = this.wildIcon;

	}

}
