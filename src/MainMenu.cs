/*
 * Runs the main menu. It loads the saved monster count and maze width and length into sliders and
 * writes slider changes back to PlayerPrefs. It starts one of three lighting scenes and sends a
 * menu sound blast at a fixed interval.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class MainMenu : MonoBehaviour {

	[SerializeField]
	float blastSpeed = 10f;

	float blastTimer = 0f;
	[SerializeField]
	Vector3 blastPos;

	Slider numGorgons, mazeWidth, mazeLength;
	Text numGorgonsText, mazeWidthText, mazeLengthText;

	bool initialized = false;

	/// <summary>
	/// Every lookup uses fixed child names under the Canvas's "Settings" object. Defaults are 1
	/// monster and a 10 by 10 maze when nothing is saved yet.
	/// </summary>
	void Awake() {
		var settings = GetComponentInChildren<Canvas>().transform.FindChild("Settings");

		Transform gorgons = settings.FindChild("Gorgons");
		numGorgons = gorgons.GetComponentInChildren<Slider>(true);
		numGorgons.value = PlayerPrefs.GetInt("NumGorgons", 1);

		numGorgonsText = gorgons.FindChild("Value").GetComponent<Text>();
		numGorgonsText.text = numGorgons.value.ToString();

		//Width = How many tiles across
		Transform mw = settings.FindChild("MazeWidth");
		mazeWidth = mw.GetComponentInChildren<Slider>(true);
		mazeWidth.value = PlayerPrefs.GetInt("MazeWidth", 10);

		mazeWidthText = mw.FindChild("Value").GetComponent<Text>();
		mazeWidthText.text = mazeWidth.value.ToString();

		//Length = How many tiles in
		Transform ml = settings.FindChild("MazeLength");
		mazeLength = ml.GetComponentInChildren<Slider>(true);
		mazeLength.value = PlayerPrefs.GetInt("MazeLength", 10);

		mazeLengthText = ml.FindChild("Value").GetComponent<Text>();
		mazeLengthText.text = mazeLength.value.ToString();

		// Setting a Slider's value raises its change event, so the setters could run during Awake.
		// The flag makes them return until every text field has been assigned.
		initialized = true;
	}

	void Update() {
		// blastTimer starts at 0, so the first blast fires on the first frame and then every
		// blastSpeed seconds.
		blastTimer -= Time.deltaTime;

		if (blastTimer <= 0f) {
			//Light sound blast
			StartCoroutine(SoundBlastGenerator.instance.PerformClap(blastPos, SoundBlast.Type.Menu, false));
			blastTimer = blastSpeed;
		}
	}

	/// <summary>
	/// The clear, fog and dark buttons differ only in the scene they load. Each scene reads the
	/// saved settings when it starts.
	/// </summary>
	public void BeginClear() {
		SceneManager.LoadScene("clear");
	}

	public void BeginFog() {
		SceneManager.LoadScene("fog");
	}

	public void BeginDarkness() {
		SceneManager.LoadScene("dark");
	}

	public void SetNumGorgons() {
		if (!initialized) return;

		// The slider value is a float, so it is cast to an int before saving. This value is what
		// Gorgon.Awake compares ids against.
		PlayerPrefs.SetInt("NumGorgons", (int)numGorgons.value);
		numGorgonsText.text = numGorgons.value.ToString();
	}

	public void SetMazeWidth() {
		if (!initialized) return;

		PlayerPrefs.SetInt("MazeWidth", (int)mazeWidth.value);
		mazeWidthText.text = mazeWidth.value.ToString();
	}

	public void SetMazeLength() {
		if (!initialized) return;

		PlayerPrefs.SetInt("MazeLength", (int)mazeLength.value);
		mazeLengthText.text = mazeLength.value.ToString();
	}

	public void Quit() {
		Application.Quit();
	}
}
