/*
 * Shows one named frame of a texture atlas on this object's shared material and sizes the object
 * to match. Start looks up the frame rect and atlas size from the BackWork object, whose Awake has
 * parsed the atlases before any Start runs.
 */
using UnityEngine;

public class SpriteSheet : MonoBehaviour
{
	public Material material;
	public string atlasFilePath;
	public string imageFileName;
	public float scaleDownFactor = 1.0f;
	
	private Vector2 offset;
	private Vector2 size;
	private Vector2 textureAtlasSize;
	private Vector2 convertedSize;
	private Vector2 convertedOffset;
	
	void Start()
	{
		if (imageFileName.Length > 0)
		{
			doWork();
		}
	}
	
	public void doWork() 
	{
		createOffsetsAndSizes ();
		GetComponent<Renderer>().sharedMaterial.SetTextureOffset("_MainTex", convertedOffset);
		GetComponent<Renderer>().sharedMaterial.SetTextureScale("_MainTex", convertedSize);
	}
	
	void createOffsetsAndSizes() 
	{
		BackWork work = GameObject.Find("BackWork").GetComponent<BackWork>();
		textureAtlasSize = work.GetMetaDataFor(atlasFilePath);
		Rect frameRect	= work.GetRectFor(imageFileName, atlasFilePath);
			
		offset 			= new Vector2( frameRect.x, frameRect.y);
		
		size 			= new Vector2(frameRect.width, frameRect.height);
	
		// At scaleDownFactor 1, each 100 pixels become one unit, so a 128x64 frame gives a scale
		// of 1.28 by 0.64.
		transform.localScale = new Vector3(size.x / (scaleDownFactor*100.0f), size.y / (scaleDownFactor*100.0f), transform.localScale.z);
		convertedSize 	= new Vector2(size.x / textureAtlasSize.x, size.y / textureAtlasSize.y);
		
		// UV y is flipped. For a 512x256 atlas and a frame at x=64, y=32, w=128, h=64, the scale
		// is (0.25, 0.25) and the offset is (0.125, 1 - 0.125 - 0.25 = 0.625).
		convertedOffset = new Vector2(offset.x / textureAtlasSize.x, 1.0f - offset.y / textureAtlasSize.y - convertedSize.y);
	}
}
