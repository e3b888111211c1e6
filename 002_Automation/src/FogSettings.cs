using UnityEngine;

public class FogSettings : MonoBehaviour {

	//Возможность включить и выключить туман
	public bool fog = false;

	//Цвет тумана
	public Color fogColor;

	//Сила гало
	public float haloStrength;

	//Сила бликов
	public float flareStrength;

	//Режим тумана
	public FogMode mode = FogMode.Linear;

	//Означает растояние начала для линейного тумана
	public int start = 12;

	//Означает растояние конца для линейного тумана
	public int end = 185;

	


	void Start ()
	{
		RenderSettings.fog = true;
		RenderSettings.fogColor = fogColor;
		RenderSettings.haloStrength = haloStrength;
		RenderSettings.flareStrength = flareStrength;

		RenderSettings.fogMode = FogMode.Linear;
		RenderSettings.fogStartDistance = 12f; //расстояние где будет включен туман от камеры
		RenderSettings.fogEndDistance = 185f; //на какое расстояние будет виден туман
	}

}
