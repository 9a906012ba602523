// Stands in for the engine's standard-asset character controllers (not a copy of them).
using System;
using UnityEngine;

namespace UnityStandardAssets.Characters.ThirdPerson {
	public class ThirdPersonCharacter : MonoBehaviour {
		// Turns toward move's horizontal direction and moves by move, cut to at most one unit.
		public void Move(Vector3 move, bool crouch, bool jump) {
			if (move.x != 0 || move.z != 0)
				transform.rotation = Quaternion.Euler(0, (float)(Math.Atan2(move.x, move.z) * 180 / Math.PI), 0);
			float length = move.magnitude;
			transform.position = transform.position + (length > 1 ? move * (1 / length) : move);
		}
	}
}

namespace UnityStandardAssets.Characters.FirstPerson {
	public class FirstPersonController : MonoBehaviour {
		float walkSpeed = 5;

		// Walks by the held w/a/s/d keys along the world's axes, with no collision.
		void Update() {
			var step = new Vector3((Input.GetKey("d") ? 1 : 0) - (Input.GetKey("a") ? 1 : 0), 0, (Input.GetKey("w") ? 1 : 0) - (Input.GetKey("s") ? 1 : 0));
			transform.position = transform.position + step * (walkSpeed * Time.deltaTime);
		}
	}
}
