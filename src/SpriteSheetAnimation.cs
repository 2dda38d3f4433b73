/*
 * Plays frames from a texture atlas by moving the UV offset and scale on this object's own
 * material. Start clones the assigned material, precomputes one UV offset and size per name in
 * imageFileName via BackWork, then selects range 0. Each entry of m_animationIndexRanges holds the
 * first frame in x, the last frame in y and a frame rate in z. Update loops that range while
 * enableAnimation is set, optionally stopping after one pass. ChangeToImageIndex sets a frame
 * directly, and SetAnimationIndex restarts timing on another range.
 */
using UnityEngine;
using System.Collections;

public class SpriteSheetAnimation : MonoBehaviour
{
	public Material material;
	public string atlasFilePath;
	public string[] imageFileName;
	public float scaleDownFactor = 1.0f;
	public bool enableAnimation;
	public int fps;
	public bool m_BSliding;
	
	private Vector2 offset;
	private Vector2 size;
	private Vector2 textureAtlasSize;
	private ArrayList	convertedSizes = new ArrayList();
	private ArrayList 	convertedOffsets = new ArrayList();
	public Vector3[]	m_animationIndexRanges;
	public bool			m_bAnimateOnce;
	private int			m_currentAnimationIndex;
	private int			lastFrameIndex = -1;
	private float		m_timeForLastChange;
	private int			m_nTimes;
	
	void Start()
	{
		if (imageFileName.Length > 0)
		{
			// Assigning a copy means the later sharedMaterial writes affect only this renderer.
			gameObject.GetComponent<Renderer>().material = new Material(material);
			
			doWork();
		}
		
		SetAnimationIndex(0);
	}
	
	void Update()
	{
		if (enableAnimation)
		{
			changeToNextImage();
		}
	}
	
	public void doWork() 
	{
		createOffsetsAndSizes ();
		// Frame 0 is shown first, so at least one image name is needed here.
		GetComponent<Renderer>().sharedMaterial.SetTextureOffset("_MainTex", (Vector2)convertedOffsets[0]);
		GetComponent<Renderer>().sharedMaterial.SetTextureScale("_MainTex", (Vector2)convertedSizes[0]);
	}
	
	void createOffsetsAndSizes() 
	{
		BackWork work = GameObject.Find("BackWork").GetComponent<BackWork>();
		textureAtlasSize = work.GetMetaDataFor(atlasFilePath);
		
		for (int imageIndex = 0; imageIndex < imageFileName.Length; imageIndex++)
		{

			Rect frameRect	= work.GetRectFor(imageFileName[imageIndex], atlasFilePath);
			offset 			= new Vector2( frameRect.x, frameRect.y);
			size 			= new Vector2(frameRect.width, frameRect.height);
		
			// Scale is rewritten for every frame, so the last frame's pixel size decides the
			// object's size.
			transform.localScale = new Vector3(size.x / (scaleDownFactor*100.0f), size.y / (scaleDownFactor*100.0f), transform.localScale.z);
			
			Vector2 _convertedSize 	= new Vector2(size.x / textureAtlasSize.x, size.y / textureAtlasSize.y);	
			Vector2 _convertedOffset = new Vector2(offset.x / textureAtlasSize.x, 1.0f - offset.y / textureAtlasSize.y - _convertedSize.y);

		
			convertedSizes.Add(_convertedSize);		
			convertedOffsets.Add(_convertedOffset);
		}
	}
	
	void changeToNextImage()
	{
		// Example: range (4, 7, 10) after 0.65 s gives 6 elapsed frames; 6 % 4 = 2, plus 4 gives
		// frame 6.
		int imageIndex = (int)((Time.time - m_timeForLastChange) * m_animationIndexRanges[m_currentAnimationIndex].z);
		if (m_animationIndexRanges[m_currentAnimationIndex].y + 1.0f - m_animationIndexRanges[m_currentAnimationIndex].x > 0.0f)
		{
			imageIndex %= (int)(m_animationIndexRanges[m_currentAnimationIndex].y + 1.0f - m_animationIndexRanges[m_currentAnimationIndex].x);
		}
		else
		{
			// A range whose last frame is below its first stays on its first frame.
			imageIndex = 0;
		}
		imageIndex += (int)m_animationIndexRanges[m_currentAnimationIndex].x;
		
		// Returning on an unchanged frame keeps one showing of the last frame from being counted
		// more than once.
		if (lastFrameIndex == imageIndex)
		{
			return;
		}		
		
		lastFrameIndex = imageIndex;
		
		// m_nTimes counts each time the range's last frame is shown.
		if (imageIndex == (int)m_animationIndexRanges[m_currentAnimationIndex].y)
		{
			m_nTimes++;
		}
		
		// In play-once mode the animation stops and holds the range's last frame.
		if (m_bAnimateOnce && m_nTimes >= 1)
		{
			enableAnimation = false;		
			imageIndex = (int)m_animationIndexRanges[m_currentAnimationIndex].y;
		}		
		
		GetComponent<Renderer>().sharedMaterial.SetTextureOffset("_MainTex", (Vector2)convertedOffsets[imageIndex]);
		GetComponent<Renderer>().sharedMaterial.SetTextureScale("_MainTex", (Vector2)convertedSizes[imageIndex]);
	}
	
	public void	ChangeToImageIndex(int index)
	{
		// Shares lastFrameIndex with the timed loop, so a frame set here is not applied again when
		// the timer reaches it.
		if (lastFrameIndex == index)
		{
			return;
		}		
		
		lastFrameIndex = index;
		GetComponent<Renderer>().sharedMaterial.SetTextureOffset("_MainTex", (Vector2)convertedOffsets[index]);
		GetComponent<Renderer>().sharedMaterial.SetTextureScale("_MainTex", (Vector2)convertedSizes[index]);
	}
	
	public void SetAnimationIndex(int index)
	{
		// An out-of-range index is ignored. A valid one restarts timing from frame x and clears
		// the play count, but does not turn enableAnimation back on.
		if (index < m_animationIndexRanges.Length)
		{
			m_currentAnimationIndex = index;
			m_timeForLastChange = Time.time;
			m_nTimes = 0;
		}
	}
}
