using UnityEngine;

/// <summary>
/// The menu scene's controller; a help screen over it resumes it when closed.
/// </summary>
public class MenuController : MonoBehaviour
{
    public bool m_bPause = false;

    public void ContinueFromPausedState()
    {
        m_bPause = false;
    }
}
