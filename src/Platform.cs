using UnityEngine;

/// <summary>
/// One road platform; it gets a new look each time GameController moves it to the front.
/// </summary>
public class Platform : MonoBehaviour
{
    public Material[] m_materials;

    public void SetMaterial()
    {
        GetComponent<Renderer>().material = m_materials[TGUnityUtilities.RandomNumber(0, m_materials.Length - 1)];
    }
}
