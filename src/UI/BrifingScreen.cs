/*
 * Steps through briefing slides in a loop, showing only the current one.
 */
using UnityEngine;
using UnityEngine.UI;

namespace UI {
public class BrifingScreen : MonoBehaviour {

	public Transform[] m_arSlides;

	int m_iCurrSlide = 0;

	public void OnPressNext()
	{
		m_iCurrSlide++;
		// Wraps both ways: with 3 slides, Next from index 2 goes to 0 and Prev from 0 goes to 2;
		// the array needs at least one slide.
		if (m_iCurrSlide >= m_arSlides.Length)
			m_iCurrSlide = 0;
		
		foreach (Transform cur in m_arSlides)
		{
			cur.gameObject.SetActive(false);
		}
		
		m_arSlides[m_iCurrSlide].gameObject.SetActive(true);
	}

	public void OnPressPrev()
	{
		m_iCurrSlide--;
		if (m_iCurrSlide < 0)
			m_iCurrSlide = m_arSlides.Length - 1;
		
		foreach (Transform cur in m_arSlides)
		{
			cur.gameObject.SetActive(false);
		}
		
		m_arSlides[m_iCurrSlide].gameObject.SetActive(true);
	}
}

} // UI
