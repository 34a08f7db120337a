/*
 * Marks an object as usable by the centre-screen ray; displayText follows "Press E to" in the
 * prompt.
 */
using UnityEngine;

public class Interactable : MonoBehaviour {
	public string displayText;
}
