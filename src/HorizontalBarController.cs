using UnityEngine;

//ЛИНИИ МОНЕТКИ ЭНЕРГЕТИЧЕСКОГО БАЛАНСА
[RequireComponent(typeof(MeshRenderer))]
public class HorizontalBarController : MonoBehaviour {

	//объекты свойств, кэширование Ид+
	private MaterialPropertyBlock m_matProps;
	private int m_valueTagId;
	private int m_colorTagId;
	private int m_paddingTagId;
	//переменные параметров заливки баланса и индикатор изменения заливки
	[SerializeField]
	private Color m_color = Color.white;
	private Color m_lastColor = Color.white;
	//значение по умолчанию = 0.5
	public float m_lastValue = 0.5f;

	//кэширование, закрепление объектных полей и ид
	private void InitMaterialBlock(){
		if (m_matProps == null) {
			m_matProps = new MaterialPropertyBlock();
			m_valueTagId = Shader.PropertyToID("_Value");
			m_colorTagId = Shader.PropertyToID("_Color");
			m_paddingTagId = Shader.PropertyToID("_Padding");
		}
	}
	public void SetValue(float newValue){
		SetValueAndColor (newValue, m_lastColor);
	}

	//изменение цвета (заливки) параметр величины от 0-1
	public void SetColor(Color newColor){
		SetValueAndColor (m_lastValue, newColor);
	}
	// изменение прорисовки по размеру баланса удотетрений
	public Bounds GetFillBounds(){
		InitMaterialBlock ();
		MeshRenderer meshRenderer = GetComponent<MeshRenderer> ();
		float padding = meshRenderer.sharedMaterial.GetFloat (m_paddingTagId);
		Bounds bounds = meshRenderer.bounds;
		bounds.Expand (Vector3.left * 2f * padding * transform.lossyScale.x);
		return bounds;
	}

	//ИЗМЕНЕНИЕ ВСЕХ ПАРАМЕТРОВ + ДИНАМИКА
	public void SetValueAndColor(float newValue, Color newColor){
		InitMaterialBlock ();
		m_lastValue = newValue;
		m_lastColor = newColor;

		m_matProps.Clear ();
		m_matProps.AddFloat (m_valueTagId, Mathf.Clamp(newValue, 0f, 1f));
		m_matProps.AddVector (m_colorTagId, newColor);
		GetComponent<MeshRenderer> ().SetPropertyBlock (m_matProps);
	}

	void OnWillRenderObject (){
		if (m_lastColor != m_color) {
			SetColor (m_color);
		}
	}

	//ВЕКТОРЫ В РЕДАКТОРЕ
	void OnDrawGizmos (){
		if (!Application.isPlaying) {
			OnWillRenderObject ();
		}
		Bounds fillBounds = GetFillBounds ();
		Gizmos.DrawWireCube (fillBounds.center, fillBounds.size);
	}
}
