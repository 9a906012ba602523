/*
 * A pickup that updates the player's sword, shield or coin count when the player's capsule
 * collider enters it, then destroys itself.
 */
using UnityEngine;

public class Loot : MonoBehaviour {
	public enum Type { None, Sword, Shield, Coin }

	[SerializeField]
	Loot.Type _type;

	public Loot.Type type { get { return _type; } }
	bool blasted = false;
	float blastedTimer = 0f;
	float timerThreshold = 50f;

	void OnTriggerEnter(Collider other) {
		// Only the player's CapsuleCollider counts, so other colliders pass through. The None type
		// changes nothing but the pickup is still destroyed.
		if (other == Player.instance.GetComponent<CapsuleCollider>()) {
			switch (_type) {
				case Type.Sword:
					Player.instance.hasSword = true;
					break;
				case Type.Shield:
					Player.instance.hasShield = true;
					break;
				case Type.Coin:
					Player.instance.coins++;
					break;
			}
			Destroy(gameObject);
		}
	}
}
