/*
 * Applies one material to all seven cube parts of a car model: the body, front, back and four
 * tyres. Every part reference must be assigned, since each one's Renderer is fetched and used
 * without a null check.
 */
using UnityEngine;

public class Car : MonoBehaviour
{
    public GameObject m_mainCube;
    public GameObject m_frontCube;
    public GameObject m_backCube;
    public GameObject m_frontLeftTyreCube;
    public GameObject m_frontRightTyreCube;
    public GameObject m_rearLeftTyreCube;
    public GameObject m_rearRightTyreCube;

    void SetMaterial(Material mat)
    {
        m_mainCube.GetComponent<Renderer>().material = mat;
        m_frontCube.GetComponent<Renderer>().material = mat;
        m_backCube.GetComponent<Renderer>().material = mat;
        m_frontLeftTyreCube.GetComponent<Renderer>().material = mat;
        m_frontRightTyreCube.GetComponent<Renderer>().material = mat;
        m_rearLeftTyreCube.GetComponent<Renderer>().material = mat;
        m_rearRightTyreCube.GetComponent<Renderer>().material = mat;
    }

}
