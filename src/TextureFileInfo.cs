using UnityEngine;

/// <summary>
/// One frame of an atlas: its file name and its pixel rectangle, y counted from the top.
/// </summary>
public class TextureFileInfo
{
    public string m_fileName;
    public Rect m_frame;
}
