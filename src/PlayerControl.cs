using UnityEngine;

/// <summary>
/// Drives the player car forward along z and slides it to the lane GameController picks; touching
/// an enemy car ends the round.
/// </summary>
public class PlayerControl : MonoBehaviour
{
    public float m_speed = 20;
    public float m_maxSpeed = 40;
    public float m_speedIncreasePerSecond = 0.5f;
    public float m_sideSpeed = 20;
    public bool m_bPause = false;
    public bool m_bMoveToNextPosition = false;
    public float m_nextXPosition = 0;

    bool m_bIncreaseSpeed = false;

    public void SetIncreaseSpeedMode()
    {
        m_bIncreaseSpeed = true;
    }

    public void SetNewXPosition(float x)
    {
        m_nextXPosition = x;
        m_bMoveToNextPosition = true;
    }

    // Update is called once per frame
    void Update()
    {
        if (m_bPause)
            return;

        if (m_bIncreaseSpeed)
        {
            m_speed += m_speedIncreasePerSecond * Time.deltaTime;
            if (m_speed > m_maxSpeed)
                m_speed = m_maxSpeed;
        }

        float x = transform.position.x;
        if (m_bMoveToNextPosition)
        {
            // The last step lands exactly on the lane, so the lane checks in GameController match.
            float step = m_sideSpeed * Time.deltaTime;
            if (System.Math.Abs(m_nextXPosition - x) <= step)
            {
                x = m_nextXPosition;
                m_bMoveToNextPosition = false;
            }
            else
            {
                x += (m_nextXPosition > x) ? step : -step;
            }
        }
        transform.position = new Vector3(x, transform.position.y, transform.position.z + m_speed * Time.deltaTime);
    }

    void OnTriggerEnter(Collider other)
    {
        if (other.GetComponent<EnemyCar>() != null)
        {
            GameObject.FindGameObjectWithTag("GameController").GetComponent<GameController>().ShowGameover();
        }
    }
}
