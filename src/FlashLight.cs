/*
 * Turns the required Light into a brief flash. Flash switches the light on, aims it opposite the
 * main camera's forward direction and starts a countdown; Update runs the countdown down with
 * scaled frame time and switches the light off at zero. Calling Flash again restarts the full
 * duration.
 */
using UnityEngine;

[RequireComponent(typeof(Light))]
public class FlashLight : MonoBehaviour
{
    public float m_flashTime = 0.1f;

    private Light m_light = null;
    private float m_flashTimeLeft = 0f;

    private void Awake()
    {
        m_light = gameObject.GetComponent<Light>();

        // Отключаем вспышку
        m_light.enabled = false;

        m_flashTimeLeft = 0;
    }

    // Вспышка
    public void Flash()
    {
        m_flashTimeLeft = m_flashTime;

        m_light.enabled = true;

        // Ориентируем свет по направлению камеры
        transform.rotation = Quaternion.LookRotation(-Camera.main.transform.forward);  
    }

	/// <summary>
	/// With the default 0.1 s at 60 frames per second, the light stays on for about six frames.
	/// </summary>
	private void Update ()
	{
        // Если вспышка не активна, ничего не делаем
        if (m_flashTimeLeft <= 0f)
            return;

        // Уменьшаем оставшееся время вспышки
        m_flashTimeLeft -= Time.deltaTime;

        // Выключаем
        if (m_flashTimeLeft <= 0f)
            m_light.enabled = false;
	}
}
