/*
 * Builds parallax and foreground sprites from PNG files when the object wakes. Each name list is
 * paired with a sprite list, and ImportParalax appends one sprite per name in the same order.
 * Files come from persistent data on Android and iOS and from the data path elsewhere. Sizes come
 * from SnapshotManager, which must exist.
 */
using UnityEngine;
using System.Collections.Generic;
using System.IO; 

public class ParalaxManager : Singleton<ParalaxManager> 
{

	public List<string> m_ParalaxTopString;
	public List<string> m_ParalaxBottomString;
	public List<string> m_ForegroundString;

	public List<Sprite> m_ParalaxTopSprite;
	public List<Sprite> m_ParalaxBottomSprite;
	public List<Sprite> m_ForegroundSprite;

	public override void Awake()
	{
		base.Awake();
			ImportParalax();
	}

	public void ImportParalax()
	{
		for (int i = 0; i < m_ParalaxTopString.Count; i++)
		{
			CreateSprite(m_ParalaxTopString[i], m_ParalaxTopSprite);
		}

		for (int i = 0; i < m_ParalaxBottomString.Count; i++)
		{
			CreateSprite(m_ParalaxBottomString[i], m_ParalaxBottomSprite);
		}

		for (int i = 0; i < m_ForegroundString.Count; i++)
		{
			CreateSprite(m_ForegroundString[i], m_ForegroundSprite);
		}
	}

	/// <summary>
	/// Example: name "Top_0" on Android reads persistentDataPath/Top_0.png. LoadImage replaces the
	/// texture's pixels and size with the PNG's, but the sprite rect still uses the snapshot size,
	/// so the PNG is expected to match that size. The pivot is centred.
	/// </summary>
	public void CreateSprite(string mName, List<Sprite> _list)
	{
		string path;
		if(Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer)
		{
			path = Path.Combine(Application.persistentDataPath, mName + ".png");
		}
		else
		{
			path = Path.Combine(Application.dataPath, mName + ".png");
		}
		
		byte[] pngBytes = File.ReadAllBytes(path);
		Texture2D SpriteTexture = new Texture2D(SnapshotManager.Instance.m_ImageWidth, SnapshotManager.Instance.m_ImageHeight);
		
		SpriteTexture.LoadImage(pngBytes);
		
		_list.Add(Sprite.Create(SpriteTexture, new Rect(0, 0, SnapshotManager.Instance.m_ImageWidth, SnapshotManager.Instance.m_ImageHeight), new Vector2(0.5f, 0.5f)));
	}
}
