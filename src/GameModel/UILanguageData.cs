/*
 * Loads the interface text tables for the configured language from a binary asset inside an asset
 * bundle. It stores the text per interface name so that GetUILanByName can look it up after
 * Initialize.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Tableload;
using UnityEngine;

namespace GameModel
{
	public class UILan
	{
		public List<UILanLabelItem> listLabelItem = null;
		public List<UILanPopItem> listPopItem = null;
	    public UILan()
	    {
	    }
	}

	/// <summary>
	/// Initialize must run before GetUILanByName, because the dictionary is created only during
	/// parsing.
	/// </summary>
	class UILanguageData : ModelData
	{
		private Dictionary<string, UILan> m_dictAllUILan;

		public override bool Initialize()
		{
			ParseUILan();
			return true;
		}

		/// <summary>
		/// 解析UILan.
		/// </summary>
		private void ParseUILan()
		{
			string strPath = string.Format("gamedata/uilanguage/{0}.unity3d", GameConfig.strLanguage.ToLower());
			strPath = FileSystem.Instance().GetResDirByPath(strPath) + strPath;
            AssetBundle bundle = AssetBundle.LoadFromFile(strPath);
            // A missing bundle leaves the dictionary empty, so GetUILanByName returns null.
            if (bundle == null)
            {
                m_dictAllUILan = new Dictionary<string, UILan>();
                return;
            }

            MemoryStream mstream = new MemoryStream(bundle.LoadAsset<TextAsset>(GameConfig.strLanguage.ToLower()).bytes);
			BinaryReader br = new BinaryReader(mstream);

			int nLanCount = br.ReadInt32();
			string key = null;
			List<UILanLabelItem> lstLabelItem = null;
			List<UILanPopItem> lstPopItem = null;
			m_dictAllUILan = new Dictionary<string, UILan>(nLanCount);

			for (int i = 0; i < nLanCount; ++i)
			{
				key = br.ReadString();
				int nLabelItem = br.ReadInt32();
				lstLabelItem = new List<UILanLabelItem>(nLabelItem);

				UILanLabelItem labelItem;
				for (int k = 0; k < nLabelItem; k++)
				{
					// The same item variable is refilled on every pass, and each Add stores the
					// values it holds at that moment.
					labelItem.strPath = br.ReadString();
					labelItem.strDes = br.ReadString();
					lstLabelItem.Add(labelItem);
				}

				nLabelItem = br.ReadInt32();
				lstPopItem = new List<UILanPopItem>(nLabelItem);
                UILanPopItem pop;
				Queue<string> queDesItem = null;
                for (int k = 0; k < nLabelItem; k++)
				{
                    pop.strPath = br.ReadString();
					int nDesCount = br.ReadInt32();
					// A new queue per popup keeps each popup's texts separate.
					queDesItem = new Queue<string>(nDesCount);
					for (int index = 0; index < nDesCount; index++)
						queDesItem.Enqueue(br.ReadString());
					pop.queDesItem = queDesItem;
					lstPopItem.Add(pop);
				}
				UILan uiLan = new UILan();
				uiLan.listLabelItem = lstLabelItem;
				uiLan.listPopItem = lstPopItem;
				m_dictAllUILan.Add(key, uiLan);
			}
		}

		// 根据UI资源名称获取所有文字
		public UILan GetUILanByName(string strUIName)
		{
			UILan lan = null;
			m_dictAllUILan.TryGetValue(strUIName, out lan);
			return lan;
		}
	}
}
