/*
 * Plays a 0.3-second attack: the trigger collider and the "attacking" animator flag are on only
 * for that window, and the first Gorgon touching the trigger in that time takes 25 damage.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class AttackBox : MonoBehaviour {
	Collider col;
	Animator anim;

	bool canDamage = false;

	void Awake() {
		col = GetComponent<Collider>();
		anim = GetComponent<Animator>();
	}

	/// <summary>
	/// Run this with StartCoroutine. The collider is turned off again at the end, so OnTriggerEnter
	/// can only fire during the window.
	/// </summary>
	public IEnumerator Attack() {
		col.enabled = true;
		canDamage = true;
		anim.SetBool("attacking", true);
		yield return new WaitForSeconds(0.3f);
		anim.SetBool("attacking", false);
		col.enabled = false;
		canDamage = false;
	}

	void OnTriggerEnter(Collider other) {
		if(canDamage && other.GetComponent<Gorgon>()) {
			other.GetComponent<Gorgon>().TakeDamage(25);
			canDamage = false;
		}
	}
}
