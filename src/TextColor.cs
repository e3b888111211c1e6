using UnityEngine;
using UnityEngine.UI;


public class TextColor : MonoBehaviour 
{
	Text	m_pText;
	Color	m_kOldColor;
	public Color	textColor = Color.white;

	// Use this for initialization
	void Start () 
	{
		m_pText = GetComponent<Text>();
	}
	
	// Update is called once per frame
	void Update () 
	{
		// Set every frame, so textColor wins over any other write.
		m_pText.color=textColor;
		return;
	}
	
}
