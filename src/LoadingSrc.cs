/*
 * Shows a loading screen for the current slot's saved level while that scene loads in the
 * background. Start turns the stored level name into a label and a number, saves a slot summary,
 * lays out the level map and starts the marker blinking. LoadScene then drives the bar and stops
 * the blink.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class LoadingSrc : MonoBehaviour {
	public Slider bar;

	public GameObject here;
	public List<string> levels;
	public List<GameObject> points;
	public List<GameObject> marks;
	public List<GameObject> paths;
	public GameObject path2ex;

	public Text txlevel;

	void Start() {
		string s = PlayerPrefs.GetInt("SLOT").ToString();
		string level = PlayerPrefs.GetString("LEVEL" + s);
		int index = 0;
		string lvl = string.Empty;
		lvl = level;
		lvl = lvl.ToUpper();
		// Suffix letters become numbers, so LEVEL_C becomes LEVEL 3 and parses as 3. _X maps to
		// 23, _Y to 24 and _W to 25.
		lvl = lvl.Replace("_A", " 1");
		lvl = lvl.Replace("_B", " 2");
		lvl = lvl.Replace("_C", " 3");
		lvl = lvl.Replace("_D", " 4");
		lvl = lvl.Replace("_E", " 5");
		lvl = lvl.Replace("_F", " 6");
		lvl = lvl.Replace("_G", " 7");
		lvl = lvl.Replace("_H", " 8");
		lvl = lvl.Replace("_I", " 9");
		lvl = lvl.Replace("_J", " 10");
		lvl = lvl.Replace("_K", " 11");
		lvl = lvl.Replace("_L", " 12");
		lvl = lvl.Replace("_M", " 13");
		lvl = lvl.Replace("_N", " 14");
		lvl = lvl.Replace("_O", " 15");
		lvl = lvl.Replace("_P", " 16");
		lvl = lvl.Replace("_Q", " 17");
		lvl = lvl.Replace("_R", " 18");
		lvl = lvl.Replace("_S", " 19");
		lvl = lvl.Replace("_T", " 20");
		lvl = lvl.Replace("_U", " 21");
		lvl = lvl.Replace("_V", " 22");
		lvl = lvl.Replace("_X", " 23");
		lvl = lvl.Replace("_Y", " 24");
		lvl = lvl.Replace("_W", " 25");
		lvl = lvl.Replace("_Z", " 26");
		index = int.Parse(lvl.Replace("LEVEL ", string.Empty));

		string data = System.DateTime.Now.ToString("MM/dd/yyyy hh:mm tt") + " - ";
		// The summary holds the time, the player count and the label, then the player-one value,
		// the player-two value (0 with one player) and the scene name, split by semicolons.
		if (PlayerPrefs.GetInt("PLAYERS_" + s) == 1)
			data += "1 PLAYER - " + lvl + ";" + PlayerPrefs.GetInt("PLAYER1_" + s) + ";0;" + level;
		else if (PlayerPrefs.GetInt("PLAYERS_" + s) == 2)
			data += "2 PLAYERS - " + lvl + ";" + PlayerPrefs.GetInt("PLAYER1_" + s) + ";" + PlayerPrefs.GetInt("PLAYER2_" + s) + ";" + level;
		PlayerPrefs.SetString("SLOT_DATA_" + s, data);

		for (int p=0; p<=points.Count-1; p++) {
			// Earlier levels show their mark and path. The current point turns green with here
			// placed beside it, and later levels show bare points. Only paths below index 8 are
			// hidden.
			if (p < index - 1) {
				marks[p].SetActive(true);
				points[p].SetActive(false);
				paths[p].SetActive(true);
			}
			else if (p == index - 1) {
				marks[p].SetActive(false);
				points[p].SetActive(true);
				points[p].GetComponent<Image>().color = Color.green;
				here.transform.position = points[p].transform.position + new Vector3(8, -25, 0);
				if (p < 8)
					paths[p].SetActive(false);
			}
			else {
				marks[p].SetActive(false);
				points[p].SetActive(true);
				if (p < 8)
					paths[p].SetActive(false);
			}
		}
		path2ex.SetActive(paths[2].activeSelf);
		// levels is read 1-based here, so an index of 0 throws.
		txlevel.text = levels[index - 1];

		InvokeRepeating("Piscar", 0.4f, 0.4f);

		StartCoroutine(LoadScene(level));
	}

	IEnumerator LoadScene(string scene) {
		AsyncOperation load = SceneManager.LoadSceneAsync(scene);
		while (!load.isDone) {
			// Load progress stops at 0.9 until the scene activates, so dividing by 0.9 fills the
			// bar.
			float progress = Mathf.Clamp01(load.progress / 0.9f);
			bar.value = progress;
			if (bar.value == 0.9f)
				break;
			yield return new WaitForSeconds(0.1f);
		}
		CancelInvoke("Piscar");
		here.SetActive(true);
		bar.value = 1f;
	}

	void Piscar() {
		here.SetActive(!here.activeSelf);
	}
}
