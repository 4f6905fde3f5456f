/*
 * Changes scene when its object is clicked. As a dispatcher it opens sceneName1 when
 * GameController.Language is "en" and sceneName2 otherwise; as a language button it sets "en" or
 * "id" on the controller, saves it to PlayerPrefs under "Language" and opens the matching scene.
 */
using UnityEngine;

public class SceneLauncher : MonoBehaviour {
	private GameController gameController;  

	public bool isDispatcher = true;
    public bool isEnglish = true;
    public string sceneName1 = string.Empty;
	public string sceneName2 = string.Empty;

	void Awake() {
		GameObject pGameObject = GameObject.FindWithTag ("GameController");
		if (pGameObject != null) {
			this.gameController = pGameObject.GetComponent<GameController>();
		}else{
			this.gameController = new GameController();
		}
	}

	/// <summary>
	/// OnMouseDown needs a collider on this object.
	/// </summary>
	void OnMouseDown() {
        if (this.isDispatcher) {
            if (this.gameController.Language == "en") {
                Application.LoadLevel(sceneName1);
            }else{
                Application.LoadLevel(sceneName2);
            }
        }else{
            if (this.isEnglish) {
                this.gameController.Language = "en";
                PlayerPrefs.SetString ("Language", "en");
                Application.LoadLevel(sceneName1);
            }else{
                this.gameController.Language = "id";
                PlayerPrefs.SetString ("Language", "id");
                Application.LoadLevel(sceneName2);
            }
        }
	}
}
