/*
 * Rescales an orthographic camera once at Start so that the width of the base aspect ratio stays
 * in view, and stores the result in Global.fCamScale.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class ScalableCamera : MonoBehaviour
{
	public float baseWidth;
	public float baseHeight;
	
	private float baseRatio;
	private float currentSize;
	private float aspectRatio;
	private float differSize;
	private float resultSize;

	private Scene scene;

	void Start()
	{
		baseRatio = baseWidth / baseHeight;
		currentSize = transform.GetComponent<Camera>().orthographicSize;
		
		Scailing();
		scene = SceneManager.GetActiveScene();
	}
	
	void Scailing()
	{
		aspectRatio = (float)Screen.width / Screen.height;
		differSize = currentSize / aspectRatio;
		// Example: base 720x1280 gives 0.5625; with size 5 on a 1080x2340 screen (0.4615), the
		// result is 5 / 0.4615 * 0.5625 ≈ 6.09.
		resultSize = differSize * baseRatio;
		transform.GetComponent<Camera>().orthographicSize = resultSize;

		Global.fCamScale = resultSize;
	}
}
