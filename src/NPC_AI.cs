/*
 * Sets a character's "emote" animator integer. It writes 0 first, waits one frame, then writes the
 * configured value, so the animator sees a change even when the value was already set.
 */
using System.Collections;
using UnityEngine;

public class NPC_AI : MonoBehaviour
{
	public int emote;

	// Use this for initialization
	void Start()
	{
		StartCoroutine (EditorOnChange());
		
	}


	public IEnumerator EditorOnChange()
	{
		Animator anim = GetComponentInChildren<Animator>();
		int emoteHash = Animator.StringToHash("emote");
		anim.SetInteger(emoteHash, 0);
		
		yield return null;
		anim.SetInteger(emoteHash, emote);
	}

}
