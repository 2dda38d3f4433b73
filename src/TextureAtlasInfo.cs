using UnityEngine;
using System.Collections;

/// <summary>
/// One atlas as BackWork parses it: its name, its frames (TextureFileInfo) and its size in pixels.
/// </summary>
public class TextureAtlasInfo
{
    public string m_atlasName;
    public ArrayList m_files = new ArrayList();
    public Vector2 m_size;
}
