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
		RenderSettings.fog = fog;
		RenderSettings.fogColor = fogColor;
		RenderSettings.haloStrength = haloStrength;
		RenderSettings.flareStrength = flareStrength;

		RenderSettings.fogMode = mode;
		RenderSettings.fogStartDistance = start; //расстояние где будет включен туман от камеры
		RenderSettings.fogEndDistance = end; //на какое расстояние будет виден туман
	}

}
