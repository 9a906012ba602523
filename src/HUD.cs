/*
 * Shows the coin count, health and sword and shield icons. It finds its child objects by name in
 * Awake and exposes a static instance.
 */
using UnityEngine;
using UnityEngine.UI;

public class HUD : MonoBehaviour {
	public static HUD instance;

	Text coinCount;
	Text health;
	GameObject sword;
	GameObject shield;

	void Awake() {
		instance = this;

		// These look up "Coins/Value" and "Health/Value" by child path. Awake must run before any
		// setter is called.
		coinCount = transform.FindChild("Coins").FindChild("Value").GetComponent<Text>();
		health = transform.FindChild("Health").FindChild("Value").GetComponent<Text>();

		sword = transform.FindChild("Sword").gameObject;
		shield = transform.FindChild("Shield").gameObject;
	}

	public void SetCoinCount(int count) {
		coinCount.text = count.ToString();
	}

	public void UpdateHealth(int val) {
		health.text = val.ToString();
	}

	public void SetSword(bool vis) {
		sword.SetActive(vis);
	}

	public void SetShield(bool vis) {
		shield.SetActive(vis);
	}
}
