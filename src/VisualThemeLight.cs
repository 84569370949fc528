/*
 * Fades the attached Light from its current color to a new one over 0.25 s, one step per frame.
 */
using UnityEngine;
using System.Collections;

public class VisualThemeLight : MonoBehaviour
{
	private Color m_color;
	
	public void BlendColor(Color newColor)
	{
		m_color = GetComponent<Light>().color;	
		StartCoroutine(UpdateColor(0.25f, newColor));
	}
	
	private IEnumerator UpdateColor(float duration, Color colorTo)
	{
	    // Progress t advances by frame time over duration, so 0.25 s at 60 fps takes about 15
	    // frames.
	    Light light = GetComponent<Light>();
	    float t = 0.0f;
	    while (t < 1.0f)
		{
	       Color temp = Color.Lerp (m_color, colorTo, t);
	       light.color = temp;
	       yield return null;
	       t += Time.deltaTime / duration;
	    }
	}
}
