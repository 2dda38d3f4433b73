/*
 * Loads sprite-atlas descriptions from JSON text assets and answers lookups of frame rectangles
 * and atlas sizes. Awake passes every resource path in atlasJSONs through MiniJSON and turns each
 * one into a TextureAtlasInfo record. Each record holds the atlas size and one TextureFileInfo per
 * frame. Sprite components later query by that same path string, so they depend on parsing having
 * already run, and a lookup miss yields zero values.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.IO;

public class BackWork:MonoBehaviour
{
	public string[] atlasJSONs;
	
	private ArrayList m_atlasDatas = new ArrayList();
		
	void Awake ()
	{
		ParseAtlasJSONs();
	}
	
	public void	ParseAtlasJSONs()
	{
		// Parsing runs at most once while any atlas is stored, so repeated calls add no
		// duplicates.
		if (m_atlasDatas.Count > 0)
		{
			return;
		}
		
		for (int nAtlasIndex = 0; nAtlasIndex < atlasJSONs.Length; nAtlasIndex++)
		{
			string 		strData 			= string.Empty;
			TextAsset	itemDescriptionsText= (TextAsset)Resources.Load(atlasJSONs[nAtlasIndex], typeof(TextAsset));
			// A path that Resources cannot load as a TextAsset is logged and skipped, and no entry
			// is added for it.
			var 		file 				= itemDescriptionsText == null ? null : new StringReader(itemDescriptionsText.text);
			
			
			if (file == null) 
			{
				Debug.Log("puzzles.txt not found or not readable");
				continue;
			}
			
	
			while (true) 
			{
				string line = file.ReadLine();
				
				if (line == null) 
				{
					break;
				}
				
				// Lines are joined with no separator, which JSON tolerates because line breaks
				// between tokens are only whitespace.
				strData += line;
			}
			
			TextureAtlasInfo atlasData = new TextureAtlasInfo();
			atlasData.m_atlasName			= atlasJSONs[nAtlasIndex];
			IDictionary dict 		= (IDictionary)MiniJSON.Json.Deserialize( strData );
				
			if (dict != null)
			{
				IList listFrames = (IList)dict[ "frames" ];
				
				if (listFrames != null)
				{
					for(int nIndex = 0; nIndex < listFrames.Count; nIndex++)
					{
						IDictionary dictFrame = (IDictionary)listFrames[nIndex];
						TextureFileInfo fileInfo = new TextureFileInfo();
						fileInfo.m_fileName = (string)dictFrame[ "filename" ];
						
		        		IDictionary dictOfFrame = (IDictionary)dictFrame[ "frame" ];
		            	
		            	if (dictOfFrame != null)
		            	{
			            	// Unboxing to long needs each coordinate stored as a long, so each
			            	// must be a whole number in the JSON. The rect keeps the pixel
			            	// coordinates exactly as written.
			            	long xValue = (long)dictOfFrame["x"];
					        long yValue = (long)dictOfFrame["y"];
					        long wValue = (long)dictOfFrame["w"];
					        long hValue = (long)dictOfFrame["h"];
					        fileInfo.m_frame = new Rect(xValue, yValue, wValue, hValue);
					    }
		            	
		            	atlasData.m_files.Add(fileInfo);
					}
				}
			
				IDictionary dictMeta = (IDictionary)dict[ "meta" ];
				if (dictMeta != null)
				{
					IDictionary dictSize = (IDictionary)dictMeta[ "size" ];
					if (dictSize != null)
					{
			            long wValue = (long)dictSize["w"];
			            long hValue = (long)dictSize["h"];
			            
			            atlasData.m_size = new Vector2(wValue, hValue);
					}
				}
			}
			
			// An entry is still added when the JSON fails to parse, leaving it with no frames and
			// its size unset.
			m_atlasDatas.Add(atlasData);
		}
	}
	
	/// <summary>
	/// Linear search by the resource path used at load time; an unknown path gives Vector2.zero.
	/// </summary>
	public Vector2 GetMetaDataFor(string jsonFileName)
	{
		for (int nIndex = 0; nIndex < m_atlasDatas.Count; nIndex++)
		{
			TextureAtlasInfo item = (TextureAtlasInfo)m_atlasDatas[nIndex];
			if (item.m_atlasName == jsonFileName)
			{
				return item.m_size;
			}
		}
		
		return Vector2.zero;
	}
	
	/// <summary>
	/// Checks every atlas stored under jsonFileName and returns the first frame named
	/// imageFileName; no match gives an all-zero rect.
	/// </summary>
	public Rect GetRectFor(string imageFileName, string jsonFileName)
	{
		for (int nIndex = 0; nIndex < m_atlasDatas.Count; nIndex++)
		{
			TextureAtlasInfo item = (TextureAtlasInfo)m_atlasDatas[nIndex];
			if (item.m_atlasName == jsonFileName)
			{
				for (int fileIndex = 0; fileIndex < item.m_files.Count; fileIndex++)
				{
					TextureFileInfo fileItem = (TextureFileInfo)item.m_files[fileIndex];
					if (fileItem.m_fileName == imageFileName)
					{
						return fileItem.m_frame;
					}
				}
			}
		}
	
		return new Rect(0.0f,0.0f,0.0f,0.0f);
	}
}
